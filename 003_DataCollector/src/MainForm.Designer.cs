namespace DataCollector
{
    partial class MainForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.WizardPanel = new System.Windows.Forms.Panel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.backButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.userControlTestsLabel = new System.Windows.Forms.Label();
            this.snmpLabel = new System.Windows.Forms.Label();
            this.finishLabel = new System.Windows.Forms.Label();
            this.progressLabel = new System.Windows.Forms.Label();
            this.runLabel = new System.Windows.Forms.Label();
            this.mbsaLabel = new System.Windows.Forms.Label();
            this.ipRangeLabel = new System.Windows.Forms.Label();
            this.externalDomainsLabel = new System.Windows.Forms.Label();
            this.localDomainLabel = new System.Windows.Forms.Label();
            this.credentialsLabel = new System.Windows.Forms.Label();
            this.scanTypeLabel = new System.Windows.Forms.Label();
            this.dotLabel = new System.Windows.Forms.Label();
            this.scanOptionsLabel = new System.Windows.Forms.Label();
            this.collectionTimer = new System.Windows.Forms.Timer(this.components);
            this.ldcTimer = new System.Windows.Forms.Timer(this.components);
            this.versionLinkLabel = new System.Windows.Forms.LinkLabel();
            this.loadLinkLabel = new System.Windows.Forms.LinkLabel();
            this.openLinkLabel = new System.Windows.Forms.LinkLabel();
            this.wizardFirstPanel = new System.Windows.Forms.Panel();
            this.wizardRunPanel = new System.Windows.Forms.Panel();
            this.saveRuntimeLinkLabel = new System.Windows.Forms.LinkLabel();
            this.wizardFirstPanel.SuspendLayout();
            this.wizardRunPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // WizardPanel
            // 
            this.WizardPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WizardPanel.BackColor = System.Drawing.SystemColors.Window;
            this.WizardPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.WizardPanel.Location = new System.Drawing.Point(178, 30);
            this.WizardPanel.Name = "WizardPanel";
            this.WizardPanel.Size = new System.Drawing.Size(412, 303);
            this.WizardPanel.TabIndex = 0;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.BackColor = System.Drawing.Color.Transparent;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(175, 6);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(85, 17);
            this.titleLabel.TabIndex = 302;
            this.titleLabel.Text = "Scan Type";
            // 
            // backButton
            // 
            this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.backButton.Location = new System.Drawing.Point(434, 343);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(75, 23);
            this.backButton.TabIndex = 303;
            this.backButton.Text = "Back";
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nextButton.Location = new System.Drawing.Point(515, 342);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(75, 23);
            this.nextButton.TabIndex = 301;
            this.nextButton.Text = "Next";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // userControlTestsLabel
            // 
            this.userControlTestsLabel.AutoSize = true;
            this.userControlTestsLabel.BackColor = System.Drawing.Color.Transparent;
            this.userControlTestsLabel.Enabled = false;
            this.userControlTestsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userControlTestsLabel.Location = new System.Drawing.Point(16, 192);
            this.userControlTestsLabel.Name = "userControlTestsLabel";
            this.userControlTestsLabel.Size = new System.Drawing.Size(144, 17);
            this.userControlTestsLabel.TabIndex = 321;
            this.userControlTestsLabel.Text = "User Control Tests";
            // 
            // snmpLabel
            // 
            this.snmpLabel.AutoSize = true;
            this.snmpLabel.BackColor = System.Drawing.Color.Transparent;
            this.snmpLabel.Enabled = false;
            this.snmpLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.snmpLabel.Location = new System.Drawing.Point(16, 152);
            this.snmpLabel.Name = "snmpLabel";
            this.snmpLabel.Size = new System.Drawing.Size(137, 17);
            this.snmpLabel.TabIndex = 320;
            this.snmpLabel.Text = "SNMP Information";
            // 
            // finishLabel
            // 
            this.finishLabel.AutoSize = true;
            this.finishLabel.BackColor = System.Drawing.Color.Transparent;
            this.finishLabel.Enabled = false;
            this.finishLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.finishLabel.Location = new System.Drawing.Point(16, 252);
            this.finishLabel.Name = "finishLabel";
            this.finishLabel.Size = new System.Drawing.Size(51, 17);
            this.finishLabel.TabIndex = 319;
            this.finishLabel.Text = "Finish";
            // 
            // progressLabel
            // 
            this.progressLabel.AutoSize = true;
            this.progressLabel.BackColor = System.Drawing.Color.Transparent;
            this.progressLabel.Enabled = false;
            this.progressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressLabel.Location = new System.Drawing.Point(16, 232);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(149, 17);
            this.progressLabel.TabIndex = 318;
            this.progressLabel.Text = "Collection Progress";
            // 
            // runLabel
            // 
            this.runLabel.AutoSize = true;
            this.runLabel.BackColor = System.Drawing.Color.Transparent;
            this.runLabel.Enabled = false;
            this.runLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.runLabel.Location = new System.Drawing.Point(16, 212);
            this.runLabel.Name = "runLabel";
            this.runLabel.Size = new System.Drawing.Size(116, 17);
            this.runLabel.TabIndex = 317;
            this.runLabel.Text = "Verify and Run";
            // 
            // mbsaLabel
            // 
            this.mbsaLabel.AutoSize = true;
            this.mbsaLabel.BackColor = System.Drawing.Color.Transparent;
            this.mbsaLabel.Enabled = false;
            this.mbsaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mbsaLabel.Location = new System.Drawing.Point(16, 172);
            this.mbsaLabel.Name = "mbsaLabel";
            this.mbsaLabel.Size = new System.Drawing.Size(50, 17);
            this.mbsaLabel.TabIndex = 316;
            this.mbsaLabel.Text = "MBSA";
            // 
            // ipRangeLabel
            // 
            this.ipRangeLabel.AutoSize = true;
            this.ipRangeLabel.BackColor = System.Drawing.Color.Transparent;
            this.ipRangeLabel.Enabled = false;
            this.ipRangeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ipRangeLabel.Location = new System.Drawing.Point(16, 132);
            this.ipRangeLabel.Name = "ipRangeLabel";
            this.ipRangeLabel.Size = new System.Drawing.Size(82, 17);
            this.ipRangeLabel.TabIndex = 315;
            this.ipRangeLabel.Text = "IP Ranges";
            // 
            // externalDomainsLabel
            // 
            this.externalDomainsLabel.AutoSize = true;
            this.externalDomainsLabel.BackColor = System.Drawing.Color.Transparent;
            this.externalDomainsLabel.Enabled = false;
            this.externalDomainsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.externalDomainsLabel.Location = new System.Drawing.Point(16, 112);
            this.externalDomainsLabel.Name = "externalDomainsLabel";
            this.externalDomainsLabel.Size = new System.Drawing.Size(134, 17);
            this.externalDomainsLabel.TabIndex = 314;
            this.externalDomainsLabel.Text = "External Domains";
            // 
            // localDomainLabel
            // 
            this.localDomainLabel.AutoSize = true;
            this.localDomainLabel.BackColor = System.Drawing.Color.Transparent;
            this.localDomainLabel.Enabled = false;
            this.localDomainLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.localDomainLabel.Location = new System.Drawing.Point(16, 92);
            this.localDomainLabel.Name = "localDomainLabel";
            this.localDomainLabel.Size = new System.Drawing.Size(111, 16);
            this.localDomainLabel.TabIndex = 313;
            this.localDomainLabel.Text = "Local Domains";
            // 
            // credentialsLabel
            // 
            this.credentialsLabel.AutoSize = true;
            this.credentialsLabel.BackColor = System.Drawing.Color.Transparent;
            this.credentialsLabel.Enabled = false;
            this.credentialsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.credentialsLabel.Location = new System.Drawing.Point(16, 52);
            this.credentialsLabel.Name = "credentialsLabel";
            this.credentialsLabel.Size = new System.Drawing.Size(90, 17);
            this.credentialsLabel.TabIndex = 312;
            this.credentialsLabel.Text = "Credentials";
            // 
            // scanTypeLabel
            // 
            this.scanTypeLabel.AutoSize = true;
            this.scanTypeLabel.BackColor = System.Drawing.Color.Transparent;
            this.scanTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scanTypeLabel.Location = new System.Drawing.Point(16, 32);
            this.scanTypeLabel.Name = "scanTypeLabel";
            this.scanTypeLabel.Size = new System.Drawing.Size(85, 17);
            this.scanTypeLabel.TabIndex = 323;
            this.scanTypeLabel.Text = "Scan Type";
            // 
            // dotLabel
            // 
            this.dotLabel.AutoSize = true;
            this.dotLabel.BackColor = System.Drawing.Color.Transparent;
            this.dotLabel.Font = new System.Drawing.Font("Wingdings", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.dotLabel.ForeColor = System.Drawing.Color.MediumBlue;
            this.dotLabel.Location = new System.Drawing.Point(4, 34);
            this.dotLabel.Name = "dotLabel";
            this.dotLabel.Size = new System.Drawing.Size(17, 15);
            this.dotLabel.TabIndex = 324;
            this.dotLabel.Text = "\uF06C";
            // 
            // scanOptionsLabel
            // 
            this.scanOptionsLabel.AutoSize = true;
            this.scanOptionsLabel.BackColor = System.Drawing.Color.Transparent;
            this.scanOptionsLabel.Enabled = false;
            this.scanOptionsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scanOptionsLabel.Location = new System.Drawing.Point(16, 72);
            this.scanOptionsLabel.Name = "scanOptionsLabel";
            this.scanOptionsLabel.Size = new System.Drawing.Size(105, 17);
            this.scanOptionsLabel.TabIndex = 325;
            this.scanOptionsLabel.Text = "Scan Options";
            // 
            // collectionTimer
            // 
            this.collectionTimer.Interval = 250;
            this.collectionTimer.Tick += new System.EventHandler(this.collectionTimer_Tick);
            // 
            // ldcTimer
            // 
            this.ldcTimer.Interval = 250;
            this.ldcTimer.Tick += new System.EventHandler(this.ldcTimer_Tick);
            // 
            // versionLinkLabel
            // 
            this.versionLinkLabel.AutoSize = true;
            this.versionLinkLabel.Location = new System.Drawing.Point(0, 0);
            this.versionLinkLabel.Name = "versionLinkLabel";
            this.versionLinkLabel.Size = new System.Drawing.Size(146, 13);
            this.versionLinkLabel.TabIndex = 326;
            this.versionLinkLabel.TabStop = true;
            this.versionLinkLabel.Text = "Check Data Collector Version";
            this.versionLinkLabel.Visible = false;
            this.versionLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.versionLinkLabel_LinkClicked);
            // 
            // loadLinkLabel
            // 
            this.loadLinkLabel.AutoSize = true;
            this.loadLinkLabel.Location = new System.Drawing.Point(0, 18);
            this.loadLinkLabel.Name = "loadLinkLabel";
            this.loadLinkLabel.Size = new System.Drawing.Size(114, 13);
            this.loadLinkLabel.TabIndex = 327;
            this.loadLinkLabel.TabStop = true;
            this.loadLinkLabel.Text = "Load Settings from File";
            this.loadLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.loadLinkLabel_LinkClicked);
            // 
            // openLinkLabel
            // 
            this.openLinkLabel.AutoSize = true;
            this.openLinkLabel.Location = new System.Drawing.Point(0, 36);
            this.openLinkLabel.Name = "openLinkLabel";
            this.openLinkLabel.Size = new System.Drawing.Size(108, 13);
            this.openLinkLabel.TabIndex = 328;
            this.openLinkLabel.TabStop = true;
            this.openLinkLabel.Text = "Open Working Folder";
            this.openLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.openLinkLabel_LinkClicked);
            // 
            // wizardFirstPanel
            // 
            this.wizardFirstPanel.BackColor = System.Drawing.Color.Transparent;
            this.wizardFirstPanel.Controls.Add(this.versionLinkLabel);
            this.wizardFirstPanel.Controls.Add(this.loadLinkLabel);
            this.wizardFirstPanel.Controls.Add(this.openLinkLabel);
            this.wizardFirstPanel.Location = new System.Drawing.Point(19, 280);
            this.wizardFirstPanel.Name = "wizardFirstPanel";
            this.wizardFirstPanel.Size = new System.Drawing.Size(147, 55);
            this.wizardFirstPanel.TabIndex = 329;
            // 
            // wizardRunPanel
            // 
            this.wizardRunPanel.BackColor = System.Drawing.Color.Transparent;
            this.wizardRunPanel.Controls.Add(this.saveRuntimeLinkLabel);
            this.wizardRunPanel.Location = new System.Drawing.Point(19, 280);
            this.wizardRunPanel.Name = "wizardRunPanel";
            this.wizardRunPanel.Size = new System.Drawing.Size(147, 55);
            this.wizardRunPanel.TabIndex = 330;
            this.wizardRunPanel.Visible = false;
            // 
            // saveRuntimeLinkLabel
            // 
            this.saveRuntimeLinkLabel.AutoSize = true;
            this.saveRuntimeLinkLabel.Location = new System.Drawing.Point(0, 36);
            this.saveRuntimeLinkLabel.Name = "saveRuntimeLinkLabel";
            this.saveRuntimeLinkLabel.Size = new System.Drawing.Size(104, 13);
            this.saveRuntimeLinkLabel.TabIndex = 328;
            this.saveRuntimeLinkLabel.TabStop = true;
            this.saveRuntimeLinkLabel.Text = "Save Settings to File";
            this.saveRuntimeLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.saveRuntimeLinkLabel_LinkClicked);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(605, 372);
            this.Controls.Add(this.scanOptionsLabel);
            this.Controls.Add(this.scanTypeLabel);
            this.Controls.Add(this.userControlTestsLabel);
            this.Controls.Add(this.snmpLabel);
            this.Controls.Add(this.finishLabel);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.runLabel);
            this.Controls.Add(this.mbsaLabel);
            this.Controls.Add(this.ipRangeLabel);
            this.Controls.Add(this.externalDomainsLabel);
            this.Controls.Add(this.localDomainLabel);
            this.Controls.Add(this.credentialsLabel);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.backButton);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.WizardPanel);
            this.Controls.Add(this.dotLabel);
            this.Controls.Add(this.wizardRunPanel);
            this.Controls.Add(this.wizardFirstPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Network Detective Data Collector";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.wizardFirstPanel.ResumeLayout(false);
            this.wizardFirstPanel.PerformLayout();
            this.wizardRunPanel.ResumeLayout(false);
            this.wizardRunPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();


        }

        #endregion

        private System.Windows.Forms.Panel WizardPanel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Label userControlTestsLabel;
        private System.Windows.Forms.Label snmpLabel;
        private System.Windows.Forms.Label finishLabel;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.Label runLabel;
        private System.Windows.Forms.Label mbsaLabel;
        private System.Windows.Forms.Label ipRangeLabel;
        private System.Windows.Forms.Label externalDomainsLabel;
        private System.Windows.Forms.Label localDomainLabel;
        private System.Windows.Forms.Label credentialsLabel;
        private System.Windows.Forms.Label scanTypeLabel;
        private System.Windows.Forms.Label dotLabel;
        private System.Windows.Forms.Label scanOptionsLabel;

        Screens.ScanTypeScreen scanTypeScreen;
        public Screens.CredentialsScreen credentialsScreen;
        Screens.LocalDomainsScreen localDomainsScreen;
        Screens.ExternalDomainsScreen externalDomainsScreen;
        Screens.IpRangesScreen ipRangesScreen;
        Screens.MbsaScreen mbsaScreen;
        Screens.SnmpScreen snmpScreen;
        Screens.ProgressScreen progressScreen;
        public Screens.RunScreen runScreen;
        Screens.UserControlTestsScreen userControlTestsScreen;
        Screens.CanceledScreen canceledScreen;
        Screens.FinishedScreen finishedScreen;
        Screens.WrapItUpScreen wrapItUpScreen;
        Screens.AdvancedDomainsScreen advancedDomainsScreen;

        System.Collections.Generic.List<System.Windows.Forms.Label> optionLabels = new System.Collections.Generic.List<System.Windows.Forms.Label>();
        private System.Windows.Forms.Timer collectionTimer;
        int screenIndex = 0;
        private System.Windows.Forms.Timer ldcTimer;
        private System.Windows.Forms.LinkLabel versionLinkLabel;
        private System.Windows.Forms.LinkLabel loadLinkLabel;
        private System.Windows.Forms.LinkLabel openLinkLabel;
        private System.Windows.Forms.Panel wizardFirstPanel;
        private System.Windows.Forms.Panel wizardRunPanel;
        private System.Windows.Forms.LinkLabel saveRuntimeLinkLabel;
    }
}
