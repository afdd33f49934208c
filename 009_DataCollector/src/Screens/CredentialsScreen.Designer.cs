namespace DataCollector.Screens {
    partial class CredentialsScreen {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CredentialsScreen));
            this.label11 = new System.Windows.Forms.Label();
            this.radioButtonNoDomain = new System.Windows.Forms.RadioButton();
            this.label12 = new System.Windows.Forms.Label();
            this.credsUserTextBox = new System.Windows.Forms.TextBox();
            this.labelUser = new System.Windows.Forms.Label();
            this.credsPwdTextBox = new System.Windows.Forms.TextBox();
            this.labelPwd = new System.Windows.Forms.Label();
            this.radioButtonDomain = new System.Windows.Forms.RadioButton();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.msgLabel = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showCheckBox = new System.Windows.Forms.CheckBox();
            this.credsDomainTextBox = new System.Windows.Forms.TextBox();
            this.labelDomain = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(12, 76);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(381, 30);
            this.label11.TabIndex = 136;
            this.label11.Text = "If in a domain, clicking the Next button will test a connection to the local Dom" +
    "ain Controller and Active Directory to verify your credentials.";
            // 
            // radioButtonNoDomain
            // 
            this.radioButtonNoDomain.AutoSize = true;
            this.radioButtonNoDomain.Location = new System.Drawing.Point(198, 17);
            this.radioButtonNoDomain.Name = "radioButtonNoDomain";
            this.radioButtonNoDomain.Size = new System.Drawing.Size(136, 17);
            this.radioButtonNoDomain.TabIndex = 141;
            this.radioButtonNoDomain.Text = "Workgroup (no domain)";
            this.radioButtonNoDomain.UseVisualStyleBackColor = true;
            this.radioButtonNoDomain.CheckedChanged += new System.EventHandler(this.radioButtonCredsSpecify_CheckedChanged);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(12, 14);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(381, 55);
            this.label12.TabIndex = 135;
            this.label12.Text = resources.GetString("label12.Text");
            // 
            // credsUserTextBox
            // 
            this.credsUserTextBox.Location = new System.Drawing.Point(83, 20);
            this.credsUserTextBox.Name = "credsUserTextBox";
            this.credsUserTextBox.Size = new System.Drawing.Size(214, 20);
            this.credsUserTextBox.TabIndex = 142;
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new System.Drawing.Point(19, 23);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new System.Drawing.Size(58, 13);
            this.labelUser.TabIndex = 133;
            this.labelUser.Text = "Username:";
            // 
            // credsPwdTextBox
            // 
            this.credsPwdTextBox.Location = new System.Drawing.Point(83, 46);
            this.credsPwdTextBox.Name = "credsPwdTextBox";
            this.credsPwdTextBox.Size = new System.Drawing.Size(214, 20);
            this.credsPwdTextBox.TabIndex = 143;
            this.credsPwdTextBox.UseSystemPasswordChar = true;
            // 
            // labelPwd
            // 
            this.labelPwd.AutoSize = true;
            this.labelPwd.Location = new System.Drawing.Point(21, 49);
            this.labelPwd.Name = "labelPwd";
            this.labelPwd.Size = new System.Drawing.Size(56, 13);
            this.labelPwd.TabIndex = 134;
            this.labelPwd.Text = "Password:";
            // 
            // radioButtonDomain
            // 
            this.radioButtonDomain.AutoSize = true;
            this.radioButtonDomain.Checked = true;
            this.radioButtonDomain.Location = new System.Drawing.Point(22, 17);
            this.radioButtonDomain.Name = "radioButtonDomain";
            this.radioButtonDomain.Size = new System.Drawing.Size(137, 17);
            this.radioButtonDomain.TabIndex = 140;
            this.radioButtonDomain.TabStop = true;
            this.radioButtonDomain.Text = "Active Directory domain";
            this.radioButtonDomain.UseVisualStyleBackColor = true;
            this.radioButtonDomain.CheckedChanged += new System.EventHandler(this.radioButtonCredsCurrent_CheckedChanged);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // msgLabel
            // 
            this.msgLabel.AutoSize = true;
            this.msgLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.msgLabel.Location = new System.Drawing.Point(12, 283);
            this.msgLabel.Name = "msgLabel";
            this.msgLabel.Size = new System.Drawing.Size(378, 12);
            this.msgLabel.TabIndex = 145;
            this.msgLabel.Text = "Testing credentials and gathering Domain/OU listings, please be patient...";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // showCheckBox
            // 
            this.showCheckBox.AutoSize = true;
            this.showCheckBox.Location = new System.Drawing.Point(305, 48);
            this.showCheckBox.Name = "showCheckBox";
            this.showCheckBox.Size = new System.Drawing.Size(51, 17);
            this.showCheckBox.TabIndex = 146;
            this.showCheckBox.Text = "show";
            this.showCheckBox.UseVisualStyleBackColor = true;
            this.showCheckBox.CheckedChanged += new System.EventHandler(this.showCheckBox_CheckedChanged);
            // 
            // credsDomainTextBox
            // 
            this.credsDomainTextBox.Location = new System.Drawing.Point(83, 72);
            this.credsDomainTextBox.Name = "credsDomainTextBox";
            this.credsDomainTextBox.Size = new System.Drawing.Size(214, 20);
            this.credsDomainTextBox.TabIndex = 148;
            // 
            // labelDomain
            // 
            this.labelDomain.AutoSize = true;
            this.labelDomain.Location = new System.Drawing.Point(21, 75);
            this.labelDomain.Name = "labelDomain";
            this.labelDomain.Size = new System.Drawing.Size(46, 13);
            this.labelDomain.TabIndex = 147;
            this.labelDomain.Text = "Domain:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonDomain);
            this.groupBox1.Controls.Add(this.radioButtonNoDomain);
            this.groupBox1.Location = new System.Drawing.Point(15, 115);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(360, 38);
            this.groupBox1.TabIndex = 149;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "I want to scan";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelUser);
            this.groupBox2.Controls.Add(this.labelPwd);
            this.groupBox2.Controls.Add(this.credsDomainTextBox);
            this.groupBox2.Controls.Add(this.credsPwdTextBox);
            this.groupBox2.Controls.Add(this.labelDomain);
            this.groupBox2.Controls.Add(this.credsUserTextBox);
            this.groupBox2.Controls.Add(this.showCheckBox);
            this.groupBox2.Location = new System.Drawing.Point(15, 159);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(360, 96);
            this.groupBox2.TabIndex = 150;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "My credentials";
            // 
            // CredentialsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.msgLabel);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Name = "CredentialsScreen";
            this.Size = new System.Drawing.Size(412, 303);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.RadioButton radioButtonNoDomain;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox credsUserTextBox;
        private System.Windows.Forms.Label labelUser;
        private System.Windows.Forms.TextBox credsPwdTextBox;
        private System.Windows.Forms.Label labelPwd;
        private System.Windows.Forms.RadioButton radioButtonDomain;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label msgLabel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.CheckBox showCheckBox;
        private System.Windows.Forms.TextBox credsDomainTextBox;
        private System.Windows.Forms.Label labelDomain;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
    }
}
