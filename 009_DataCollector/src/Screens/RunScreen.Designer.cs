namespace DataCollector.Screens
{
    partial class RunScreen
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
            this.folderLabel = new System.Windows.Forms.Label();
            this.folderTextBox = new System.Windows.Forms.TextBox();
            this.fileLabel = new System.Windows.Forms.Label();
            this.fileTextBox = new System.Windows.Forms.TextBox();
            this.commentLabel = new System.Windows.Forms.Label();
            this.commentTextBox = new System.Windows.Forms.TextBox();
            this.ouFilterLabel = new System.Windows.Forms.Label();
            this.skipLabel = new System.Windows.Forms.Label();
            this.advancedButton = new System.Windows.Forms.Button();
            this.preTestButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(381, 30);
            this.label1.TabIndex = 0;
            this.label1.Text = "Check the output location and click Start to begin the data collection.";
            // 
            // folderLabel
            // 
            this.folderLabel.AutoSize = true;
            this.folderLabel.Location = new System.Drawing.Point(12, 53);
            this.folderLabel.Name = "folderLabel";
            this.folderLabel.Size = new System.Drawing.Size(74, 13);
            this.folderLabel.TabIndex = 1;
            this.folderLabel.Text = "Output folder:";
            // 
            // folderTextBox
            // 
            this.folderTextBox.Location = new System.Drawing.Point(100, 50);
            this.folderTextBox.Name = "folderTextBox";
            this.folderTextBox.Size = new System.Drawing.Size(298, 20);
            this.folderTextBox.TabIndex = 2;
            // 
            // fileLabel
            // 
            this.fileLabel.AutoSize = true;
            this.fileLabel.Location = new System.Drawing.Point(12, 79);
            this.fileLabel.Name = "fileLabel";
            this.fileLabel.Size = new System.Drawing.Size(55, 13);
            this.fileLabel.TabIndex = 3;
            this.fileLabel.Text = "File name:";
            // 
            // fileTextBox
            // 
            this.fileTextBox.Location = new System.Drawing.Point(100, 76);
            this.fileTextBox.Name = "fileTextBox";
            this.fileTextBox.Size = new System.Drawing.Size(298, 20);
            this.fileTextBox.TabIndex = 4;
            // 
            // commentLabel
            // 
            this.commentLabel.AutoSize = true;
            this.commentLabel.Location = new System.Drawing.Point(12, 105);
            this.commentLabel.Name = "commentLabel";
            this.commentLabel.Size = new System.Drawing.Size(54, 13);
            this.commentLabel.TabIndex = 5;
            this.commentLabel.Text = "Comment:";
            // 
            // commentTextBox
            // 
            this.commentTextBox.Location = new System.Drawing.Point(100, 102);
            this.commentTextBox.Name = "commentTextBox";
            this.commentTextBox.Size = new System.Drawing.Size(298, 20);
            this.commentTextBox.TabIndex = 6;
            // 
            // ouFilterLabel
            // 
            this.ouFilterLabel.Location = new System.Drawing.Point(12, 132);
            this.ouFilterLabel.Name = "ouFilterLabel";
            this.ouFilterLabel.Size = new System.Drawing.Size(386, 52);
            this.ouFilterLabel.TabIndex = 7;
            // 
            // skipLabel
            // 
            this.skipLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.skipLabel.Location = new System.Drawing.Point(12, 190);
            this.skipLabel.Name = "skipLabel";
            this.skipLabel.Size = new System.Drawing.Size(386, 52);
            this.skipLabel.TabIndex = 8;
            // 
            // advancedButton
            // 
            this.advancedButton.Location = new System.Drawing.Point(15, 265);
            this.advancedButton.Name = "advancedButton";
            this.advancedButton.Size = new System.Drawing.Size(150, 23);
            this.advancedButton.TabIndex = 9;
            this.advancedButton.Text = "Troubleshooting Options";
            this.advancedButton.UseVisualStyleBackColor = true;
            this.advancedButton.Click += new System.EventHandler(this.advancedButton_Click);
            // 
            // preTestButton
            // 
            this.preTestButton.Location = new System.Drawing.Point(175, 265);
            this.preTestButton.Name = "preTestButton";
            this.preTestButton.Size = new System.Drawing.Size(120, 23);
            this.preTestButton.TabIndex = 10;
            this.preTestButton.Text = "Pre-Run Tests";
            this.preTestButton.UseVisualStyleBackColor = true;
            this.preTestButton.Click += new System.EventHandler(this.preTestButton_Click);
            // 
            // RunScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.preTestButton);
            this.Controls.Add(this.advancedButton);
            this.Controls.Add(this.skipLabel);
            this.Controls.Add(this.ouFilterLabel);
            this.Controls.Add(this.commentTextBox);
            this.Controls.Add(this.commentLabel);
            this.Controls.Add(this.fileTextBox);
            this.Controls.Add(this.fileLabel);
            this.Controls.Add(this.folderTextBox);
            this.Controls.Add(this.folderLabel);
            this.Controls.Add(this.label1);
            this.Name = "RunScreen";
            this.Size = new System.Drawing.Size(412, 303);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label folderLabel;
        private System.Windows.Forms.TextBox folderTextBox;
        private System.Windows.Forms.Label fileLabel;
        private System.Windows.Forms.TextBox fileTextBox;
        private System.Windows.Forms.Label commentLabel;
        private System.Windows.Forms.TextBox commentTextBox;
        private System.Windows.Forms.Label ouFilterLabel;
        private System.Windows.Forms.Label skipLabel;
        private System.Windows.Forms.Button advancedButton;
        private System.Windows.Forms.Button preTestButton;
    }
}
