namespace DataCollector.Screens
{
    partial class AdvancedDomainsScreen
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
            this.radioButtonDomainsAll = new System.Windows.Forms.RadioButton();
            this.radioButtonDomainsSpecify = new System.Windows.Forms.RadioButton();
            this.treeControl = new DataCollector.DominTreeControl();
            this.SuspendLayout();
            // 
            // radioButtonDomainsAll
            // 
            this.radioButtonDomainsAll.AutoSize = true;
            this.radioButtonDomainsAll.Checked = true;
            this.radioButtonDomainsAll.Location = new System.Drawing.Point(15, 12);
            this.radioButtonDomainsAll.Name = "radioButtonDomainsAll";
            this.radioButtonDomainsAll.Size = new System.Drawing.Size(100, 17);
            this.radioButtonDomainsAll.TabIndex = 0;
            this.radioButtonDomainsAll.TabStop = true;
            this.radioButtonDomainsAll.Text = "All domains";
            this.radioButtonDomainsAll.UseVisualStyleBackColor = true;
            // 
            // radioButtonDomainsSpecify
            // 
            this.radioButtonDomainsSpecify.AutoSize = true;
            this.radioButtonDomainsSpecify.Location = new System.Drawing.Point(140, 12);
            this.radioButtonDomainsSpecify.Name = "radioButtonDomainsSpecify";
            this.radioButtonDomainsSpecify.Size = new System.Drawing.Size(220, 17);
            this.radioButtonDomainsSpecify.TabIndex = 1;
            this.radioButtonDomainsSpecify.Text = "Only the domains and OUs checked below";
            this.radioButtonDomainsSpecify.UseVisualStyleBackColor = true;
            this.radioButtonDomainsSpecify.CheckedChanged += new System.EventHandler(this.radioButtonDomainsSpecify_CheckedChanged);
            // 
            // treeControl
            // 
            this.treeControl.Location = new System.Drawing.Point(15, 36);
            this.treeControl.Name = "treeControl";
            this.treeControl.Size = new System.Drawing.Size(383, 255);
            this.treeControl.TabIndex = 2;
            // 
            // AdvancedDomainsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeControl);
            this.Controls.Add(this.radioButtonDomainsSpecify);
            this.Controls.Add(this.radioButtonDomainsAll);
            this.Name = "AdvancedDomainsScreen";
            this.Size = new System.Drawing.Size(412, 303);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioButtonDomainsAll;
        private System.Windows.Forms.RadioButton radioButtonDomainsSpecify;
        public DataCollector.DominTreeControl treeControl;
    }
}
