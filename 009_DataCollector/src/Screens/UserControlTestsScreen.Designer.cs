namespace DataCollector.Screens
{
    partial class UserControlTestsScreen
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
            this.entertainmentCheckBox = new System.Windows.Forms.CheckBox();
            this.socialMediaCheckBox = new System.Windows.Forms.CheckBox();
            this.pornCheckBox = new System.Windows.Forms.CheckBox();
            this.warezCheckBox = new System.Windows.Forms.CheckBox();
            this.webmailCheckBox = new System.Windows.Forms.CheckBox();
            this.sharewareCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.urlsTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.portServerTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(381, 42);
            this.label1.TabIndex = 0;
            this.label1.Text = "The URL filter test tries to open web sites of the categories checked below, and the port test tries outbound connections to a test server.";
            // 
            // entertainmentCheckBox
            // 
            this.entertainmentCheckBox.AutoSize = true;
            this.entertainmentCheckBox.Checked = true;
            this.entertainmentCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.entertainmentCheckBox.Location = new System.Drawing.Point(15, 62);
            this.entertainmentCheckBox.Name = "entertainmentCheckBox";
            this.entertainmentCheckBox.Size = new System.Drawing.Size(150, 17);
            this.entertainmentCheckBox.TabIndex = 1;
            this.entertainmentCheckBox.Text = "Entertainment";
            this.entertainmentCheckBox.UseVisualStyleBackColor = true;
            // 
            // socialMediaCheckBox
            // 
            this.socialMediaCheckBox.AutoSize = true;
            this.socialMediaCheckBox.Checked = true;
            this.socialMediaCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.socialMediaCheckBox.Location = new System.Drawing.Point(15, 85);
            this.socialMediaCheckBox.Name = "socialMediaCheckBox";
            this.socialMediaCheckBox.Size = new System.Drawing.Size(150, 17);
            this.socialMediaCheckBox.TabIndex = 2;
            this.socialMediaCheckBox.Text = "Social media";
            this.socialMediaCheckBox.UseVisualStyleBackColor = true;
            // 
            // pornCheckBox
            // 
            this.pornCheckBox.AutoSize = true;
            this.pornCheckBox.Checked = true;
            this.pornCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.pornCheckBox.Location = new System.Drawing.Point(15, 108);
            this.pornCheckBox.Name = "pornCheckBox";
            this.pornCheckBox.Size = new System.Drawing.Size(150, 17);
            this.pornCheckBox.TabIndex = 3;
            this.pornCheckBox.Text = "Adult content";
            this.pornCheckBox.UseVisualStyleBackColor = true;
            // 
            // warezCheckBox
            // 
            this.warezCheckBox.AutoSize = true;
            this.warezCheckBox.Checked = true;
            this.warezCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.warezCheckBox.Location = new System.Drawing.Point(200, 62);
            this.warezCheckBox.Name = "warezCheckBox";
            this.warezCheckBox.Size = new System.Drawing.Size(150, 17);
            this.warezCheckBox.TabIndex = 4;
            this.warezCheckBox.Text = "Warez / file sharing";
            this.warezCheckBox.UseVisualStyleBackColor = true;
            // 
            // webmailCheckBox
            // 
            this.webmailCheckBox.AutoSize = true;
            this.webmailCheckBox.Checked = true;
            this.webmailCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.webmailCheckBox.Location = new System.Drawing.Point(200, 85);
            this.webmailCheckBox.Name = "webmailCheckBox";
            this.webmailCheckBox.Size = new System.Drawing.Size(150, 17);
            this.webmailCheckBox.TabIndex = 5;
            this.webmailCheckBox.Text = "Web mail";
            this.webmailCheckBox.UseVisualStyleBackColor = true;
            // 
            // sharewareCheckBox
            // 
            this.sharewareCheckBox.AutoSize = true;
            this.sharewareCheckBox.Checked = true;
            this.sharewareCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.sharewareCheckBox.Location = new System.Drawing.Point(200, 108);
            this.sharewareCheckBox.Name = "sharewareCheckBox";
            this.sharewareCheckBox.Size = new System.Drawing.Size(150, 17);
            this.sharewareCheckBox.TabIndex = 6;
            this.sharewareCheckBox.Text = "Shareware downloads";
            this.sharewareCheckBox.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 136);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(250, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Additional URLs to test, one per line:";
            // 
            // urlsTextBox
            // 
            this.urlsTextBox.Location = new System.Drawing.Point(15, 152);
            this.urlsTextBox.Multiline = true;
            this.urlsTextBox.Name = "urlsTextBox";
            this.urlsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.urlsTextBox.Size = new System.Drawing.Size(383, 90);
            this.urlsTextBox.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 255);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(190, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Port test server (empty for the default):";
            // 
            // portServerTextBox
            // 
            this.portServerTextBox.Location = new System.Drawing.Point(210, 252);
            this.portServerTextBox.Name = "portServerTextBox";
            this.portServerTextBox.Size = new System.Drawing.Size(188, 20);
            this.portServerTextBox.TabIndex = 10;
            // 
            // UserControlTestsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.portServerTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.urlsTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.entertainmentCheckBox);
            this.Controls.Add(this.socialMediaCheckBox);
            this.Controls.Add(this.pornCheckBox);
            this.Controls.Add(this.warezCheckBox);
            this.Controls.Add(this.webmailCheckBox);
            this.Controls.Add(this.sharewareCheckBox);
            this.Controls.Add(this.label1);
            this.Name = "UserControlTestsScreen";
            this.Size = new System.Drawing.Size(412, 303);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox entertainmentCheckBox;
        private System.Windows.Forms.CheckBox socialMediaCheckBox;
        private System.Windows.Forms.CheckBox pornCheckBox;
        private System.Windows.Forms.CheckBox warezCheckBox;
        private System.Windows.Forms.CheckBox webmailCheckBox;
        private System.Windows.Forms.CheckBox sharewareCheckBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox urlsTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox portServerTextBox;
    }
}
