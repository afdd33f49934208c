namespace DataCollector
{
    partial class AdvancedForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedForm));
            this.OkButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.skipAdComputersCheckBox = new System.Windows.Forms.CheckBox();
            this.skipDhcpCheckBox = new System.Windows.Forms.CheckBox();
            this.skipWhoIsCheckBox = new System.Windows.Forms.CheckBox();
            this.skipSpeedChecksCheckBox = new System.Windows.Forms.CheckBox();
            this.skipInternetCheckBox = new System.Windows.Forms.CheckBox();
            this.skipEventlogsCheckBox = new System.Windows.Forms.CheckBox();
            this.skipSqlCheckBox = new System.Windows.Forms.CheckBox();
            this.skipNetworkCheckBox = new System.Windows.Forms.CheckBox();
            this.skipDcCheckBox = new System.Windows.Forms.CheckBox();
            this.ExcludeLogCheckBox = new System.Windows.Forms.CheckBox();
            this.skipLogonEventsCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.OkButton.Location = new System.Drawing.Point(124, 380);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 131;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(294, 43);
            this.label1.TabIndex = 132;
            this.label1.Text = "The options on this screen are used for advanced troubleshooting. They are usually only used when working with a DalbeTro support engineer.";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.skipLogonEventsCheckBox);
            this.groupBox1.Controls.Add(this.skipAdComputersCheckBox);
            this.groupBox1.Controls.Add(this.skipDhcpCheckBox);
            this.groupBox1.Controls.Add(this.skipWhoIsCheckBox);
            this.groupBox1.Controls.Add(this.skipSpeedChecksCheckBox);
            this.groupBox1.Controls.Add(this.skipInternetCheckBox);
            this.groupBox1.Controls.Add(this.skipEventlogsCheckBox);
            this.groupBox1.Controls.Add(this.skipSqlCheckBox);
            this.groupBox1.Controls.Add(this.skipNetworkCheckBox);
            this.groupBox1.Controls.Add(this.skipDcCheckBox);
            this.groupBox1.Controls.Add(this.ExcludeLogCheckBox);
            this.groupBox1.Location = new System.Drawing.Point(49, 72);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(225, 280);
            this.groupBox1.TabIndex = 133;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Options";
            // 
            // skipAdComputersCheckBox
            // 
            this.skipAdComputersCheckBox.AutoSize = true;
            this.skipAdComputersCheckBox.Location = new System.Drawing.Point(11, 234);
            this.skipAdComputersCheckBox.Name = "skipAdComputersCheckBox";
            this.skipAdComputersCheckBox.Size = new System.Drawing.Size(204, 17);
            this.skipAdComputersCheckBox.TabIndex = 141;
            this.skipAdComputersCheckBox.Text = "Skip Active Directory Computer Query";
            this.skipAdComputersCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipDhcpCheckBox
            // 
            this.skipDhcpCheckBox.AutoSize = true;
            this.skipDhcpCheckBox.Location = new System.Drawing.Point(11, 189);
            this.skipDhcpCheckBox.Name = "skipDhcpCheckBox";
            this.skipDhcpCheckBox.Size = new System.Drawing.Size(76, 17);
            this.skipDhcpCheckBox.TabIndex = 140;
            this.skipDhcpCheckBox.Text = "Skip Dhcp";
            this.skipDhcpCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipWhoIsCheckBox
            // 
            this.skipWhoIsCheckBox.AutoSize = true;
            this.skipWhoIsCheckBox.Location = new System.Drawing.Point(11, 166);
            this.skipWhoIsCheckBox.Name = "skipWhoIsCheckBox";
            this.skipWhoIsCheckBox.Size = new System.Drawing.Size(87, 17);
            this.skipWhoIsCheckBox.TabIndex = 139;
            this.skipWhoIsCheckBox.Text = "Skip WHOIS";
            this.skipWhoIsCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipSpeedChecksCheckBox
            // 
            this.skipSpeedChecksCheckBox.AutoSize = true;
            this.skipSpeedChecksCheckBox.Location = new System.Drawing.Point(11, 143);
            this.skipSpeedChecksCheckBox.Name = "skipSpeedChecksCheckBox";
            this.skipSpeedChecksCheckBox.Size = new System.Drawing.Size(159, 17);
            this.skipSpeedChecksCheckBox.TabIndex = 138;
            this.skipSpeedChecksCheckBox.Text = "Skip Internet Speed Checks";
            this.skipSpeedChecksCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipInternetCheckBox
            // 
            this.skipInternetCheckBox.AutoSize = true;
            this.skipInternetCheckBox.Location = new System.Drawing.Point(11, 120);
            this.skipInternetCheckBox.Name = "skipInternetCheckBox";
            this.skipInternetCheckBox.Size = new System.Drawing.Size(117, 17);
            this.skipInternetCheckBox.TabIndex = 137;
            this.skipInternetCheckBox.Text = "Skip Internet Trace";
            this.skipInternetCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipEventlogsCheckBox
            // 
            this.skipEventlogsCheckBox.AutoSize = true;
            this.skipEventlogsCheckBox.Location = new System.Drawing.Point(11, 97);
            this.skipEventlogsCheckBox.Name = "skipEventlogsCheckBox";
            this.skipEventlogsCheckBox.Size = new System.Drawing.Size(97, 17);
            this.skipEventlogsCheckBox.TabIndex = 136;
            this.skipEventlogsCheckBox.Text = "Skip Eventlogs";
            this.skipEventlogsCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipSqlCheckBox
            // 
            this.skipSqlCheckBox.AutoSize = true;
            this.skipSqlCheckBox.Location = new System.Drawing.Point(11, 74);
            this.skipSqlCheckBox.Name = "skipSqlCheckBox";
            this.skipSqlCheckBox.Size = new System.Drawing.Size(110, 17);
            this.skipSqlCheckBox.TabIndex = 135;
            this.skipSqlCheckBox.Text = "Skip SQL Servers";
            this.skipSqlCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipNetworkCheckBox
            // 
            this.skipNetworkCheckBox.AutoSize = true;
            this.skipNetworkCheckBox.Location = new System.Drawing.Point(11, 51);
            this.skipNetworkCheckBox.Name = "skipNetworkCheckBox";
            this.skipNetworkCheckBox.Size = new System.Drawing.Size(90, 17);
            this.skipNetworkCheckBox.TabIndex = 134;
            this.skipNetworkCheckBox.Text = "Skip Network";
            this.skipNetworkCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipDcCheckBox
            // 
            this.skipDcCheckBox.AutoSize = true;
            this.skipDcCheckBox.Location = new System.Drawing.Point(11, 28);
            this.skipDcCheckBox.Name = "skipDcCheckBox";
            this.skipDcCheckBox.Size = new System.Drawing.Size(125, 17);
            this.skipDcCheckBox.TabIndex = 132;
            this.skipDcCheckBox.Text = "Skip Active Directory";
            this.skipDcCheckBox.UseVisualStyleBackColor = true;
            // 
            // ExcludeLogCheckBox
            // 
            this.ExcludeLogCheckBox.AutoSize = true;
            this.ExcludeLogCheckBox.Location = new System.Drawing.Point(11, 212);
            this.ExcludeLogCheckBox.Name = "ExcludeLogCheckBox";
            this.ExcludeLogCheckBox.Size = new System.Drawing.Size(151, 17);
            this.ExcludeLogCheckBox.TabIndex = 131;
            this.ExcludeLogCheckBox.Text = "Exclude Log In Output File";
            this.ExcludeLogCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipLogonEventsCheckBox
            // 
            this.skipLogonEventsCheckBox.AutoSize = true;
            this.skipLogonEventsCheckBox.Location = new System.Drawing.Point(11, 257);
            this.skipLogonEventsCheckBox.Name = "skipLogonEventsCheckBox";
            this.skipLogonEventsCheckBox.Size = new System.Drawing.Size(116, 17);
            this.skipLogonEventsCheckBox.TabIndex = 142;
            this.skipLogonEventsCheckBox.Text = "Skip Logon Events";
            this.skipLogonEventsCheckBox.UseVisualStyleBackColor = true;
            // 
            // AdvancedForm
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(323, 405);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Troubleshooting Options";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox skipSqlCheckBox;
        private System.Windows.Forms.CheckBox skipNetworkCheckBox;
        private System.Windows.Forms.CheckBox skipDcCheckBox;
        private System.Windows.Forms.CheckBox ExcludeLogCheckBox;
        private System.Windows.Forms.CheckBox skipEventlogsCheckBox;
        private System.Windows.Forms.CheckBox skipInternetCheckBox;
        private System.Windows.Forms.CheckBox skipSpeedChecksCheckBox;
        private System.Windows.Forms.CheckBox skipWhoIsCheckBox;
        private System.Windows.Forms.CheckBox skipDhcpCheckBox;
        private System.Windows.Forms.CheckBox skipAdComputersCheckBox;
        private System.Windows.Forms.CheckBox skipLogonEventsCheckBox;
    }
}
