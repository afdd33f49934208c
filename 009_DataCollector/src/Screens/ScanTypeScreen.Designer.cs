namespace DataCollector.Screens
{
    partial class ScanTypeScreen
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
            this.label2 = new System.Windows.Forms.Label();
            this.ndcCheckBox = new System.Windows.Forms.CheckBox();
            this.ndcLabel = new System.Windows.Forms.Label();
            this.ldcCheckBox = new System.Windows.Forms.CheckBox();
            this.ldcLabel = new System.Windows.Forms.Label();
            this.sdcCheckBox = new System.Windows.Forms.CheckBox();
            this.sdcLabel = new System.Windows.Forms.Label();
            this.sdcNetCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(184, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select type of scans to perform";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(380, 33);
            this.label2.TabIndex = 1;
            this.label2.Text = "Select one or more of the data collection processes below to run.  The amount of collectors to run will affect run-time.";
            // 
            // ndcCheckBox
            // 
            this.ndcCheckBox.AutoSize = true;
            this.ndcCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ndcCheckBox.Location = new System.Drawing.Point(15, 80);
            this.ndcCheckBox.Name = "ndcCheckBox";
            this.ndcCheckBox.Size = new System.Drawing.Size(136, 17);
            this.ndcCheckBox.TabIndex = 2;
            this.ndcCheckBox.Text = "Network Data Collector";
            this.ndcCheckBox.UseVisualStyleBackColor = true;
            this.ndcCheckBox.CheckedChanged += new System.EventHandler(this.ndcCheckBox_CheckedChanged);
            // 
            // ndcLabel
            // 
            this.ndcLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ndcLabel.Location = new System.Drawing.Point(34, 98);
            this.ndcLabel.Name = "ndcLabel";
            this.ndcLabel.Size = new System.Drawing.Size(347, 29);
            this.ndcLabel.TabIndex = 3;
            this.ndcLabel.Text = "Collect network-wide data using remote protocols. Required for Network Assessments.";
            // 
            // ldcCheckBox
            // 
            this.ldcCheckBox.AutoSize = true;
            this.ldcCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ldcCheckBox.Location = new System.Drawing.Point(15, 134);
            this.ldcCheckBox.Name = "ldcCheckBox";
            this.ldcCheckBox.Size = new System.Drawing.Size(170, 17);
            this.ldcCheckBox.TabIndex = 4;
            this.ldcCheckBox.Text = "Local Computer Data Collector";
            this.ldcCheckBox.UseVisualStyleBackColor = true;
            this.ldcCheckBox.CheckedChanged += new System.EventHandler(this.ldcCheckBox_CheckedChanged);
            // 
            // ldcLabel
            // 
            this.ldcLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ldcLabel.Location = new System.Drawing.Point(34, 152);
            this.ldcLabel.Name = "ldcLabel";
            this.ldcLabel.Size = new System.Drawing.Size(340, 29);
            this.ldcLabel.TabIndex = 5;
            this.ldcLabel.Text = "Collect data on the current computer. Typically, used to augment data collection when remote protocols are not available from this computer.";
            // 
            // sdcCheckBox
            // 
            this.sdcCheckBox.AutoSize = true;
            this.sdcCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sdcCheckBox.Location = new System.Drawing.Point(15, 188);
            this.sdcCheckBox.Name = "sdcCheckBox";
            this.sdcCheckBox.Size = new System.Drawing.Size(134, 17);
            this.sdcCheckBox.TabIndex = 6;
            this.sdcCheckBox.Text = "Security Data Collector";
            this.sdcCheckBox.UseVisualStyleBackColor = true;
            this.sdcCheckBox.CheckedChanged += new System.EventHandler(this.sdcCheckBox_CheckedChanged);
            // 
            // sdcLabel
            // 
            this.sdcLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sdcLabel.Location = new System.Drawing.Point(34, 206);
            this.sdcLabel.Name = "sdcLabel";
            this.sdcLabel.Size = new System.Drawing.Size(347, 27);
            this.sdcLabel.TabIndex = 7;
            this.sdcLabel.Text = "Collect security data from the current computer perspective. Required for Security Assessments.";
            // 
            // sdcNetCheckBox
            // 
            this.sdcNetCheckBox.AutoSize = true;
            this.sdcNetCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sdcNetCheckBox.Location = new System.Drawing.Point(37, 239);
            this.sdcNetCheckBox.Name = "sdcNetCheckBox";
            this.sdcNetCheckBox.Size = new System.Drawing.Size(289, 17);
            this.sdcNetCheckBox.TabIndex = 8;
            this.sdcNetCheckBox.Text = "Perform Network Scan. Required for Share Permissions.";
            this.sdcNetCheckBox.UseVisualStyleBackColor = true;
            this.sdcNetCheckBox.CheckedChanged += new System.EventHandler(this.sdcNetCheckBox_CheckedChanged);
            // 
            // ScanTypeScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sdcNetCheckBox);
            this.Controls.Add(this.sdcCheckBox);
            this.Controls.Add(this.sdcLabel);
            this.Controls.Add(this.ldcCheckBox);
            this.Controls.Add(this.ldcLabel);
            this.Controls.Add(this.ndcCheckBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ndcLabel);
            this.Name = "ScanTypeScreen";
            this.Size = new System.Drawing.Size(412, 303);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox ndcCheckBox;
        private System.Windows.Forms.Label ndcLabel;
        private System.Windows.Forms.CheckBox ldcCheckBox;
        private System.Windows.Forms.Label ldcLabel;
        private System.Windows.Forms.CheckBox sdcCheckBox;
        private System.Windows.Forms.Label sdcLabel;
        private System.Windows.Forms.CheckBox sdcNetCheckBox;
    }
}
