namespace DataCollector.Screens
{
    partial class ProgressScreen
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
            this.ndcLabel = new System.Windows.Forms.Label();
            this.ndcStatusLabel = new System.Windows.Forms.Label();
            this.ldcLabel = new System.Windows.Forms.Label();
            this.ldcStatusLabel = new System.Windows.Forms.Label();
            this.sdcLabel = new System.Windows.Forms.Label();
            this.sdcStatusLabel = new System.Windows.Forms.Label();
            this.msgLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.wrapButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(381, 30);
            this.label1.TabIndex = 0;
            this.label1.Text = "The data collection is running. Wrap It Up ends it early and keeps the data collected so far; Cancel ends it without output.";
            // 
            // ndcLabel
            // 
            this.ndcLabel.AutoSize = true;
            this.ndcLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ndcLabel.Location = new System.Drawing.Point(12, 50);
            this.ndcLabel.Name = "ndcLabel";
            this.ndcLabel.Size = new System.Drawing.Size(120, 13);
            this.ndcLabel.TabIndex = 1;
            this.ndcLabel.Text = "Network:";
            // 
            // ndcStatusLabel
            // 
            this.ndcStatusLabel.Location = new System.Drawing.Point(12, 66);
            this.ndcStatusLabel.Name = "ndcStatusLabel";
            this.ndcStatusLabel.Size = new System.Drawing.Size(386, 36);
            this.ndcStatusLabel.TabIndex = 2;
            // 
            // ldcLabel
            // 
            this.ldcLabel.AutoSize = true;
            this.ldcLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ldcLabel.Location = new System.Drawing.Point(12, 110);
            this.ldcLabel.Name = "ldcLabel";
            this.ldcLabel.Size = new System.Drawing.Size(120, 13);
            this.ldcLabel.TabIndex = 3;
            this.ldcLabel.Text = "Local computer:";
            // 
            // ldcStatusLabel
            // 
            this.ldcStatusLabel.Location = new System.Drawing.Point(12, 126);
            this.ldcStatusLabel.Name = "ldcStatusLabel";
            this.ldcStatusLabel.Size = new System.Drawing.Size(386, 36);
            this.ldcStatusLabel.TabIndex = 4;
            // 
            // sdcLabel
            // 
            this.sdcLabel.AutoSize = true;
            this.sdcLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sdcLabel.Location = new System.Drawing.Point(12, 170);
            this.sdcLabel.Name = "sdcLabel";
            this.sdcLabel.Size = new System.Drawing.Size(120, 13);
            this.sdcLabel.TabIndex = 5;
            this.sdcLabel.Text = "Security:";
            // 
            // sdcStatusLabel
            // 
            this.sdcStatusLabel.Location = new System.Drawing.Point(12, 186);
            this.sdcStatusLabel.Name = "sdcStatusLabel";
            this.sdcStatusLabel.Size = new System.Drawing.Size(386, 36);
            this.sdcStatusLabel.TabIndex = 6;
            // 
            // msgLabel
            // 
            this.msgLabel.Location = new System.Drawing.Point(12, 232);
            this.msgLabel.Name = "msgLabel";
            this.msgLabel.Size = new System.Drawing.Size(386, 20);
            this.msgLabel.TabIndex = 7;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(323, 265);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // wrapButton
            // 
            this.wrapButton.Location = new System.Drawing.Point(232, 265);
            this.wrapButton.Name = "wrapButton";
            this.wrapButton.Size = new System.Drawing.Size(85, 23);
            this.wrapButton.TabIndex = 8;
            this.wrapButton.Text = "Wrap It Up";
            this.wrapButton.UseVisualStyleBackColor = true;
            this.wrapButton.Click += new System.EventHandler(this.wrapButton_Click);
            // 
            // ProgressScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wrapButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.msgLabel);
            this.Controls.Add(this.ndcStatusLabel);
            this.Controls.Add(this.ndcLabel);
            this.Controls.Add(this.ldcStatusLabel);
            this.Controls.Add(this.ldcLabel);
            this.Controls.Add(this.sdcStatusLabel);
            this.Controls.Add(this.sdcLabel);
            this.Controls.Add(this.label1);
            this.Name = "ProgressScreen";
            this.Size = new System.Drawing.Size(412, 303);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label ndcLabel;
        private System.Windows.Forms.Label ndcStatusLabel;
        private System.Windows.Forms.Label ldcLabel;
        private System.Windows.Forms.Label ldcStatusLabel;
        private System.Windows.Forms.Label sdcLabel;
        private System.Windows.Forms.Label sdcStatusLabel;
        private System.Windows.Forms.Label msgLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button wrapButton;
    }
}
