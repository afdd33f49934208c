namespace DataCollector
{
    partial class PreRunTestsControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreRunTestsControl));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.button3 = new System.Windows.Forms.Button();
            this.netScanButton = new System.Windows.Forms.Button();
            this.adScanButton = new System.Windows.Forms.Button();
            this.internetScanButton = new System.Windows.Forms.Button();
            this.testStatusLabel = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.netStatusLabel = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.adStatusLabel = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.internetStatusLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.stepInternetLabel = new System.Windows.Forms.Label();
            this.stepTestLabel = new System.Windows.Forms.Label();
            this.stepComputersLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.regLabel = new System.Windows.Forms.Label();
            this.wmiLabel = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.notFullRadioButton = new System.Windows.Forms.RadioButton();
            this.fullRadioButton = new System.Windows.Forms.RadioButton();
            this.allRadioButton = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.badLabel = new System.Windows.Forms.Label();
            this.goodLabel = new System.Windows.Forms.Label();
            this.totalLabel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label44 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.ComputerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InfoColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FullyColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IcmpColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PortScanColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WmiColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RegistryColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copySelectedRowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.googleWMIErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.googleRemoteRegistryErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.downloadLinkLabel = new System.Windows.Forms.LinkLabel();
            this.clearinkLabel = new System.Windows.Forms.LinkLabel();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.button3);
            this.groupBox2.Controls.Add(this.netScanButton);
            this.groupBox2.Controls.Add(this.adScanButton);
            this.groupBox2.Controls.Add(this.internetScanButton);
            this.groupBox2.Controls.Add(this.testStatusLabel);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.netStatusLabel);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.adStatusLabel);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.internetStatusLabel);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.stepInternetLabel);
            this.groupBox2.Controls.Add(this.stepTestLabel);
            this.groupBox2.Controls.Add(this.stepComputersLabel);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(3, 106);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(681, 183);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Tasks";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(11, 137);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(70, 23);
            this.button3.TabIndex = 30;
            this.button3.Text = "Scan Again";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // netScanButton
            // 
            this.netScanButton.Location = new System.Drawing.Point(11, 99);
            this.netScanButton.Name = "netScanButton";
            this.netScanButton.Size = new System.Drawing.Size(70, 23);
            this.netScanButton.TabIndex = 29;
            this.netScanButton.Text = "Scan Again";
            this.netScanButton.UseVisualStyleBackColor = true;
            this.netScanButton.Click += new System.EventHandler(this.netScanButton_Click);
            // 
            // adScanButton
            // 
            this.adScanButton.Location = new System.Drawing.Point(11, 61);
            this.adScanButton.Name = "adScanButton";
            this.adScanButton.Size = new System.Drawing.Size(70, 23);
            this.adScanButton.TabIndex = 28;
            this.adScanButton.Text = "Scan Again";
            this.adScanButton.UseVisualStyleBackColor = true;
            this.adScanButton.Click += new System.EventHandler(this.adScanButton_Click);
            // 
            // internetScanButton
            // 
            this.internetScanButton.Location = new System.Drawing.Point(11, 23);
            this.internetScanButton.Name = "internetScanButton";
            this.internetScanButton.Size = new System.Drawing.Size(70, 23);
            this.internetScanButton.TabIndex = 27;
            this.internetScanButton.Text = "Scan Again";
            this.internetScanButton.UseVisualStyleBackColor = true;
            this.internetScanButton.Click += new System.EventHandler(this.internetScanButton_Click);
            // 
            // testStatusLabel
            // 
            this.testStatusLabel.AutoSize = true;
            this.testStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.testStatusLabel.Location = new System.Drawing.Point(153, 154);
            this.testStatusLabel.Name = "testStatusLabel";
            this.testStatusLabel.Size = new System.Drawing.Size(84, 13);
            this.testStatusLabel.TabIndex = 22;
            this.testStatusLabel.Text = "No tests running";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(112, 154);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(40, 13);
            this.label10.TabIndex = 21;
            this.label10.Text = "Status:";
            // 
            // netStatusLabel
            // 
            this.netStatusLabel.AutoSize = true;
            this.netStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.netStatusLabel.Location = new System.Drawing.Point(153, 112);
            this.netStatusLabel.Name = "netStatusLabel";
            this.netStatusLabel.Size = new System.Drawing.Size(153, 13);
            this.netStatusLabel.TabIndex = 20;
            this.netStatusLabel.Text = "Finished 0 of 100 IP Addresses";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(112, 112);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(40, 13);
            this.label8.TabIndex = 19;
            this.label8.Text = "Status:";
            // 
            // adStatusLabel
            // 
            this.adStatusLabel.AutoSize = true;
            this.adStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.adStatusLabel.Location = new System.Drawing.Point(153, 74);
            this.adStatusLabel.Name = "adStatusLabel";
            this.adStatusLabel.Size = new System.Drawing.Size(151, 13);
            this.adStatusLabel.TabIndex = 18;
            this.adStatusLabel.Text = "Connecting to Active Directory";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(112, 74);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(40, 13);
            this.label6.TabIndex = 17;
            this.label6.Text = "Status:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(87, 99);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(279, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "3. Check for additional computers using given IP range(s).";
            // 
            // internetStatusLabel
            // 
            this.internetStatusLabel.AutoSize = true;
            this.internetStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.internetStatusLabel.Location = new System.Drawing.Point(153, 36);
            this.internetStatusLabel.Name = "internetStatusLabel";
            this.internetStatusLabel.Size = new System.Drawing.Size(127, 13);
            this.internetStatusLabel.TabIndex = 15;
            this.internetStatusLabel.Text = "Checking internet access";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(112, 36);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Status:";
            // 
            // stepInternetLabel
            // 
            this.stepInternetLabel.AutoSize = true;
            this.stepInternetLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stepInternetLabel.Location = new System.Drawing.Point(87, 23);
            this.stepInternetLabel.Name = "stepInternetLabel";
            this.stepInternetLabel.Size = new System.Drawing.Size(207, 13);
            this.stepInternetLabel.TabIndex = 13;
            this.stepInternetLabel.Text = "1. Test internet access from this computer.";
            // 
            // stepTestLabel
            // 
            this.stepTestLabel.AutoSize = true;
            this.stepTestLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stepTestLabel.Location = new System.Drawing.Point(87, 137);
            this.stepTestLabel.Name = "stepTestLabel";
            this.stepTestLabel.Size = new System.Drawing.Size(223, 13);
            this.stepTestLabel.TabIndex = 10;
            this.stepTestLabel.Text = "4. Test for WMI and Remote Registry access.";
            // 
            // stepComputersLabel
            // 
            this.stepComputersLabel.AutoSize = true;
            this.stepComputersLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stepComputersLabel.Location = new System.Drawing.Point(87, 61);
            this.stepComputersLabel.Name = "stepComputersLabel";
            this.stepComputersLabel.Size = new System.Drawing.Size(256, 13);
            this.stepComputersLabel.TabIndex = 5;
            this.stepComputersLabel.Text = "2. Retrieve listing of computers from Active Directory.";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.clearinkLabel);
            this.groupBox1.Controls.Add(this.regLabel);
            this.groupBox1.Controls.Add(this.wmiLabel);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.notFullRadioButton);
            this.groupBox1.Controls.Add(this.fullRadioButton);
            this.groupBox1.Controls.Add(this.allRadioButton);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.badLabel);
            this.groupBox1.Controls.Add(this.goodLabel);
            this.groupBox1.Controls.Add(this.totalLabel);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label44);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.dgv);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(1, 295);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(684, 232);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Protocol Availability";
            // 
            // regLabel
            // 
            this.regLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.regLabel.Location = new System.Drawing.Point(628, 72);
            this.regLabel.Name = "regLabel";
            this.regLabel.Size = new System.Drawing.Size(37, 13);
            this.regLabel.TabIndex = 18;
            this.regLabel.Text = "000";
            this.regLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // wmiLabel
            // 
            this.wmiLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.wmiLabel.Location = new System.Drawing.Point(628, 59);
            this.wmiLabel.Name = "wmiLabel";
            this.wmiLabel.Size = new System.Drawing.Size(37, 13);
            this.wmiLabel.TabIndex = 17;
            this.wmiLabel.Text = "000";
            this.wmiLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(503, 72);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(119, 13);
            this.label11.TabIndex = 16;
            this.label11.Text = "Remote Registry Failed:";
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(558, 59);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(64, 13);
            this.label9.TabIndex = 15;
            this.label9.Text = "WMI Failed:";
            // 
            // notFullRadioButton
            // 
            this.notFullRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.notFullRadioButton.AutoSize = true;
            this.notFullRadioButton.Location = new System.Drawing.Point(232, 208);
            this.notFullRadioButton.Name = "notFullRadioButton";
            this.notFullRadioButton.Size = new System.Drawing.Size(115, 17);
            this.notFullRadioButton.TabIndex = 14;
            this.notFullRadioButton.Text = "Partially Accessible";
            this.notFullRadioButton.UseVisualStyleBackColor = true;
            this.notFullRadioButton.CheckedChanged += new System.EventHandler(this.notFullRadioButton_CheckedChanged);
            // 
            // fullRadioButton
            // 
            this.fullRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.fullRadioButton.AutoSize = true;
            this.fullRadioButton.Location = new System.Drawing.Point(112, 208);
            this.fullRadioButton.Name = "fullRadioButton";
            this.fullRadioButton.Size = new System.Drawing.Size(103, 17);
            this.fullRadioButton.TabIndex = 13;
            this.fullRadioButton.Text = "Full Access Only";
            this.fullRadioButton.UseVisualStyleBackColor = true;
            this.fullRadioButton.CheckedChanged += new System.EventHandler(this.fullRadioButton_CheckedChanged);
            // 
            // allRadioButton
            // 
            this.allRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.allRadioButton.AutoSize = true;
            this.allRadioButton.Checked = true;
            this.allRadioButton.Location = new System.Drawing.Point(59, 208);
            this.allRadioButton.Name = "allRadioButton";
            this.allRadioButton.Size = new System.Drawing.Size(36, 17);
            this.allRadioButton.TabIndex = 12;
            this.allRadioButton.TabStop = true;
            this.allRadioButton.Text = "All";
            this.allRadioButton.UseVisualStyleBackColor = true;
            this.allRadioButton.CheckedChanged += new System.EventHandler(this.allRadioButton_CheckedChanged);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 210);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(37, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Show:";
            // 
            // badLabel
            // 
            this.badLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.badLabel.Location = new System.Drawing.Point(628, 46);
            this.badLabel.Name = "badLabel";
            this.badLabel.Size = new System.Drawing.Size(37, 13);
            this.badLabel.TabIndex = 10;
            this.badLabel.Text = "000";
            this.badLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // goodLabel
            // 
            this.goodLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.goodLabel.Location = new System.Drawing.Point(628, 33);
            this.goodLabel.Name = "goodLabel";
            this.goodLabel.Size = new System.Drawing.Size(37, 13);
            this.goodLabel.TabIndex = 9;
            this.goodLabel.Text = "0000";
            this.goodLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // totalLabel
            // 
            this.totalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.totalLabel.Location = new System.Drawing.Point(628, 20);
            this.totalLabel.Name = "totalLabel";
            this.totalLabel.Size = new System.Drawing.Size(37, 13);
            this.totalLabel.TabIndex = 8;
            this.totalLabel.Text = "00000";
            this.totalLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(522, 46);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 13);
            this.label7.TabIndex = 5;
            this.label7.Text = "Partially Accessible:";
            // 
            // label44
            // 
            this.label44.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(537, 33);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(85, 13);
            this.label44.TabIndex = 4;
            this.label44.Text = "Fully Accessible:";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(483, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(139, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Total Number of Computers:";
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AllowUserToDeleteRows = false;
            this.dgv.AllowUserToResizeRows = false;
            this.dgv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ComputerColumn,
            this.InfoColumn,
            this.FullyColumn,
            this.IcmpColumn,
            this.PortScanColumn,
            this.WmiColumn,
            this.RegistryColumn,
            this.StatusColumn});
            this.dgv.ContextMenuStrip = this.contextMenuStrip1;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv.Location = new System.Drawing.Point(6, 93);
            this.dgv.Name = "dgv";
            this.dgv.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv.RowHeadersVisible = false;
            this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv.ShowCellToolTips = false;
            this.dgv.Size = new System.Drawing.Size(672, 109);
            this.dgv.TabIndex = 1;
            this.dgv.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgv_MouseDown);
            this.dgv.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgv_CellFormatting);
            this.dgv.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dgv_MouseUp);
            // 
            // ComputerColumn
            // 
            this.ComputerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ComputerColumn.HeaderText = "Computer Name";
            this.ComputerColumn.Name = "ComputerColumn";
            this.ComputerColumn.ReadOnly = true;
            this.ComputerColumn.Width = 150;
            // 
            // InfoColumn
            // 
            this.InfoColumn.HeaderText = "Information";
            this.InfoColumn.Name = "InfoColumn";
            this.InfoColumn.ReadOnly = true;
            // 
            // FullyColumn
            // 
            this.FullyColumn.HeaderText = "Full Access";
            this.FullyColumn.Name = "FullyColumn";
            this.FullyColumn.ReadOnly = true;
            this.FullyColumn.Width = 55;
            // 
            // IcmpColumn
            // 
            this.IcmpColumn.HeaderText = "ICMP";
            this.IcmpColumn.Name = "IcmpColumn";
            this.IcmpColumn.ReadOnly = true;
            this.IcmpColumn.Width = 55;
            // 
            // PortScanColumn
            // 
            this.PortScanColumn.HeaderText = "Port Scan";
            this.PortScanColumn.Name = "PortScanColumn";
            this.PortScanColumn.ReadOnly = true;
            this.PortScanColumn.Width = 55;
            // 
            // WmiColumn
            // 
            this.WmiColumn.HeaderText = "WMI";
            this.WmiColumn.Name = "WmiColumn";
            this.WmiColumn.ReadOnly = true;
            this.WmiColumn.Width = 55;
            // 
            // RegistryColumn
            // 
            this.RegistryColumn.HeaderText = "Remote Registry";
            this.RegistryColumn.Name = "RegistryColumn";
            this.RegistryColumn.ReadOnly = true;
            this.RegistryColumn.Width = 55;
            // 
            // StatusColumn
            // 
            this.StatusColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.StatusColumn.HeaderText = "Status";
            this.StatusColumn.Name = "StatusColumn";
            this.StatusColumn.ReadOnly = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copySelectedRowsToolStripMenuItem,
            this.testSelectedToolStripMenuItem,
            this.googleWMIErrorToolStripMenuItem,
            this.googleRemoteRegistryErrorToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(230, 92);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // copySelectedRowsToolStripMenuItem
            // 
            this.copySelectedRowsToolStripMenuItem.Name = "copySelectedRowsToolStripMenuItem";
            this.copySelectedRowsToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.copySelectedRowsToolStripMenuItem.Text = "Copy Selected Row(s)";
            this.copySelectedRowsToolStripMenuItem.Click += new System.EventHandler(this.copySelectedRowsToolStripMenuItem_Click);
            // 
            // testSelectedToolStripMenuItem
            // 
            this.testSelectedToolStripMenuItem.Name = "testSelectedToolStripMenuItem";
            this.testSelectedToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.testSelectedToolStripMenuItem.Text = "Test Selected";
            this.testSelectedToolStripMenuItem.Click += new System.EventHandler(this.testSelectedToolStripMenuItem_Click);
            // 
            // googleWMIErrorToolStripMenuItem
            // 
            this.googleWMIErrorToolStripMenuItem.Name = "googleWMIErrorToolStripMenuItem";
            this.googleWMIErrorToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.googleWMIErrorToolStripMenuItem.Text = "Google WMI Error";
            this.googleWMIErrorToolStripMenuItem.Click += new System.EventHandler(this.googleWMIErrorToolStripMenuItem_Click);
            // 
            // googleRemoteRegistryErrorToolStripMenuItem
            // 
            this.googleRemoteRegistryErrorToolStripMenuItem.Name = "googleRemoteRegistryErrorToolStripMenuItem";
            this.googleRemoteRegistryErrorToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.googleRemoteRegistryErrorToolStripMenuItem.Text = "Google Remote Registry Error";
            this.googleRemoteRegistryErrorToolStripMenuItem.Click += new System.EventHandler(this.googleRemoteRegistryErrorToolStripMenuItem_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(16, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(461, 70);
            this.label1.TabIndex = 2;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Location = new System.Drawing.Point(6, 6);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(660, 107);
            this.descriptionLabel.TabIndex = 32;
            this.descriptionLabel.Text = resources.GetString("descriptionLabel.Text");
            // 
            // downloadLinkLabel
            // 
            this.downloadLinkLabel.AutoSize = true;
            this.downloadLinkLabel.Location = new System.Drawing.Point(439, 83);
            this.downloadLinkLabel.Name = "downloadLinkLabel";
            this.downloadLinkLabel.Size = new System.Drawing.Size(170, 13);
            this.downloadLinkLabel.TabIndex = 34;
            this.downloadLinkLabel.TabStop = true;
            this.downloadLinkLabel.Text = "www.evlatro.com/download.";
            this.downloadLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.downloadLinkLabel_LinkClicked);
            // 
            // clearinkLabel
            // 
            this.clearinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.clearinkLabel.AutoSize = true;
            this.clearinkLabel.Location = new System.Drawing.Point(633, 210);
            this.clearinkLabel.Name = "clearinkLabel";
            this.clearinkLabel.Size = new System.Drawing.Size(45, 13);
            this.clearinkLabel.TabIndex = 35;
            this.clearinkLabel.TabStop = true;
            this.clearinkLabel.Text = "Clear All";
            this.clearinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.clearinkLabel_LinkClicked);
            // 
            // PreRunTestsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.downloadLinkLabel);
            this.Controls.Add(this.descriptionLabel);
            this.Name = "PreRunTestsControl";
            this.Size = new System.Drawing.Size(687, 527);
            this.Load += new System.EventHandler(this.PreRunTestsControl_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label stepInternetLabel;
        private System.Windows.Forms.Label stepTestLabel;
        private System.Windows.Forms.Label stepComputersLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label internetStatusLabel;
        private System.Windows.Forms.Label testStatusLabel;
        private System.Windows.Forms.Label netStatusLabel;
        private System.Windows.Forms.Label adStatusLabel;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label badLabel;
        private System.Windows.Forms.Label goodLabel;
        private System.Windows.Forms.Label totalLabel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem testSelectedToolStripMenuItem;
        private System.Windows.Forms.RadioButton fullRadioButton;
        private System.Windows.Forms.RadioButton allRadioButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton notFullRadioButton;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button netScanButton;
        private System.Windows.Forms.Button adScanButton;
        private System.Windows.Forms.Button internetScanButton;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.LinkLabel downloadLinkLabel;
        private System.Windows.Forms.Label regLabel;
        private System.Windows.Forms.Label wmiLabel;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.DataGridViewTextBoxColumn ComputerColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn InfoColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn FullyColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn IcmpColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PortScanColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn WmiColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn RegistryColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn StatusColumn;
        private System.Windows.Forms.ToolStripMenuItem googleWMIErrorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem googleRemoteRegistryErrorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copySelectedRowsToolStripMenuItem;
        private System.Windows.Forms.LinkLabel clearinkLabel;
    }
}
