namespace DataCollector.Screens
{
    partial class ExternalDomainsScreen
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
            this.domainsTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(381, 42);
            this.label1.TabIndex = 0;
            this.label1.Text = "Enter the organization's internet domain names, one per line (for example: example.com). They are looked up in WhoIs and DNS. Leave empty to skip.";
            // 
            // domainsTextBox
            // 
            this.domainsTextBox.Location = new System.Drawing.Point(15, 62);
            this.domainsTextBox.Multiline = true;
            this.domainsTextBox.Name = "domainsTextBox";
            this.domainsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.domainsTextBox.Size = new System.Drawing.Size(383, 220);
            this.domainsTextBox.TabIndex = 1;
            // 
            // ExternalDomainsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.domainsTextBox);
            this.Controls.Add(this.label1);
            this.Name = "ExternalDomainsScreen";
            this.Size = new System.Drawing.Size(412, 303);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox domainsTextBox;
    }
}
