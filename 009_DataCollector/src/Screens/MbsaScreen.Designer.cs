namespace DataCollector.Screens
{
    partial class MbsaScreen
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
            this.mbsaCheckBox = new System.Windows.Forms.CheckBox();
            this.updatesCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(381, 42);
            this.label1.TabIndex = 0;
            this.label1.Text = "The Microsoft Baseline Security Analyzer (MBSA) scan collects the security settings and update status of each computer. It adds to the run time.";
            // 
            // mbsaCheckBox
            // 
            this.mbsaCheckBox.AutoSize = true;
            this.mbsaCheckBox.Location = new System.Drawing.Point(15, 66);
            this.mbsaCheckBox.Name = "mbsaCheckBox";
            this.mbsaCheckBox.Size = new System.Drawing.Size(140, 17);
            this.mbsaCheckBox.TabIndex = 1;
            this.mbsaCheckBox.Text = "Collect MBSA data";
            this.mbsaCheckBox.UseVisualStyleBackColor = true;
            this.mbsaCheckBox.CheckedChanged += new System.EventHandler(this.mbsaCheckBox_CheckedChanged);
            // 
            // updatesCheckBox
            // 
            this.updatesCheckBox.AutoSize = true;
            this.updatesCheckBox.Location = new System.Drawing.Point(34, 89);
            this.updatesCheckBox.Name = "updatesCheckBox";
            this.updatesCheckBox.Size = new System.Drawing.Size(200, 17);
            this.updatesCheckBox.TabIndex = 2;
            this.updatesCheckBox.Text = "Include missing security updates";
            this.updatesCheckBox.UseVisualStyleBackColor = true;
            // 
            // MbsaScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.updatesCheckBox);
            this.Controls.Add(this.mbsaCheckBox);
            this.Controls.Add(this.label1);
            this.Name = "MbsaScreen";
            this.Size = new System.Drawing.Size(412, 303);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox mbsaCheckBox;
        private System.Windows.Forms.CheckBox updatesCheckBox;
    }
}
