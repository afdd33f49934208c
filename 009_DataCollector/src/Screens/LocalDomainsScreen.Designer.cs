namespace DataCollector.Screens
{
    partial class LocalDomainsScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.domainsListBox = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(381, 30);
            this.label1.TabIndex = 0;
            this.label1.Text = "Check the domains to scan.";
            // 
            // domainsListBox
            // 
            this.domainsListBox.CheckOnClick = true;
            this.domainsListBox.Location = new System.Drawing.Point(15, 50);
            this.domainsListBox.Name = "domainsListBox";
            this.domainsListBox.Size = new System.Drawing.Size(383, 229);
            this.domainsListBox.TabIndex = 1;
            // 
            // LocalDomainsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.domainsListBox);
            this.Controls.Add(this.label1);
            this.Name = "LocalDomainsScreen";
            this.Size = new System.Drawing.Size(412, 303);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckedListBox domainsListBox;
    }
}
