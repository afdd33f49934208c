namespace DataCollector
{
    partial class SaveForm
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.excludeListBox = new System.Windows.Forms.ListBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.headersCheckBox = new System.Windows.Forms.CheckBox();
            this.delimitedTextBox = new System.Windows.Forms.TextBox();
            this.delmititedRadioButton = new System.Windows.Forms.RadioButton();
            this.autoRadioButton = new System.Windows.Forms.RadioButton();
            this.saveButton = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.generalCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.excludeListBox);
            this.groupBox1.Location = new System.Drawing.Point(8, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(198, 207);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select Any Columns to EXCLUDE";
            // 
            // excludeListBox
            // 
            this.excludeListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.excludeListBox.FormattingEnabled = true;
            this.excludeListBox.Location = new System.Drawing.Point(3, 16);
            this.excludeListBox.Name = "excludeListBox";
            this.excludeListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.excludeListBox.Size = new System.Drawing.Size(192, 186);
            this.excludeListBox.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.generalCheckBox);
            this.groupBox2.Controls.Add(this.headersCheckBox);
            this.groupBox2.Controls.Add(this.delimitedTextBox);
            this.groupBox2.Controls.Add(this.delmititedRadioButton);
            this.groupBox2.Controls.Add(this.autoRadioButton);
            this.groupBox2.Location = new System.Drawing.Point(6, 225);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(201, 112);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Save Options";
            // 
            // headersCheckBox
            // 
            this.headersCheckBox.AutoSize = true;
            this.headersCheckBox.Checked = true;
            this.headersCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.headersCheckBox.Location = new System.Drawing.Point(6, 19);
            this.headersCheckBox.Name = "headersCheckBox";
            this.headersCheckBox.Size = new System.Drawing.Size(142, 17);
            this.headersCheckBox.TabIndex = 3;
            this.headersCheckBox.Text = "Include Column Headers";
            this.headersCheckBox.UseVisualStyleBackColor = true;
            // 
            // delimitedTextBox
            // 
            this.delimitedTextBox.Enabled = false;
            this.delimitedTextBox.Location = new System.Drawing.Point(78, 64);
            this.delimitedTextBox.Name = "delimitedTextBox";
            this.delimitedTextBox.Size = new System.Drawing.Size(94, 20);
            this.delimitedTextBox.TabIndex = 2;
            // 
            // delmititedRadioButton
            // 
            this.delmititedRadioButton.AutoSize = true;
            this.delmititedRadioButton.Location = new System.Drawing.Point(6, 65);
            this.delmititedRadioButton.Name = "delmititedRadioButton";
            this.delmititedRadioButton.Size = new System.Drawing.Size(68, 17);
            this.delmititedRadioButton.TabIndex = 1;
            this.delmititedRadioButton.Text = "Delimited";
            this.delmititedRadioButton.UseVisualStyleBackColor = true;
            this.delmititedRadioButton.CheckedChanged += new System.EventHandler(this.delmititedRadioButton_CheckedChanged);
            // 
            // autoRadioButton
            // 
            this.autoRadioButton.AutoSize = true;
            this.autoRadioButton.Checked = true;
            this.autoRadioButton.Location = new System.Drawing.Point(6, 42);
            this.autoRadioButton.Name = "autoRadioButton";
            this.autoRadioButton.Size = new System.Drawing.Size(166, 17);
            this.autoRadioButton.TabIndex = 0;
            this.autoRadioButton.TabStop = true;
            this.autoRadioButton.Text = "Auto-space to create columns";
            this.autoRadioButton.UseVisualStyleBackColor = true;
            this.autoRadioButton.CheckedChanged += new System.EventHandler(this.autoRadioButton_CheckedChanged);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.saveButton.Location = new System.Drawing.Point(55, 340);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(103, 23);
            this.saveButton.TabIndex = 2;
            this.saveButton.Text = "Save to File...";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 366);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(213, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(118, 17);
            this.statusLabel.Text = "toolStripStatusLabel1";
            // 
            // generalCheckBox
            // 
            this.generalCheckBox.AutoSize = true;
            this.generalCheckBox.Checked = true;
            this.generalCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.generalCheckBox.Location = new System.Drawing.Point(6, 90);
            this.generalCheckBox.Name = "generalCheckBox";
            this.generalCheckBox.Size = new System.Drawing.Size(156, 17);
            this.generalCheckBox.TabIndex = 4;
            this.generalCheckBox.Text = "Include General Information";
            this.generalCheckBox.UseVisualStyleBackColor = true;
            // 
            // SaveForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(213, 388);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SaveForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Network Detective - Save Options";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ListBox excludeListBox;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton autoRadioButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.TextBox delimitedTextBox;
        private System.Windows.Forms.RadioButton delmititedRadioButton;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.CheckBox headersCheckBox;
        private System.Windows.Forms.CheckBox generalCheckBox;
    }
}
