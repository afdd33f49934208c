namespace DataCollector
{
    partial class ResultsSummaryForm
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
            this.fileLabel = new System.Windows.Forms.Label();
            this.summaryListView = new System.Windows.Forms.ListView();
            this.tableColumn = new System.Windows.Forms.ColumnHeader();
            this.countColumn = new System.Windows.Forms.ColumnHeader();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // fileLabel
            // 
            this.fileLabel.Location = new System.Drawing.Point(12, 9);
            this.fileLabel.Name = "fileLabel";
            this.fileLabel.Size = new System.Drawing.Size(360, 30);
            this.fileLabel.TabIndex = 0;
            // 
            // summaryListView
            // 
            this.summaryListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.tableColumn,
            this.countColumn});
            this.summaryListView.Location = new System.Drawing.Point(15, 42);
            this.summaryListView.Name = "summaryListView";
            this.summaryListView.Size = new System.Drawing.Size(357, 250);
            this.summaryListView.TabIndex = 1;
            this.summaryListView.View = System.Windows.Forms.View.Details;
            // 
            // tableColumn
            // 
            this.tableColumn.Text = "Data";
            this.tableColumn.Width = 200;
            // 
            // countColumn
            // 
            this.countColumn.Text = "Count";
            this.countColumn.Width = 130;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(297, 300);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // ResultsSummaryForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 335);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.summaryListView);
            this.Controls.Add(this.fileLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ResultsSummaryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Results Summary";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label fileLabel;
        private System.Windows.Forms.ListView summaryListView;
        private System.Windows.Forms.ColumnHeader tableColumn;
        private System.Windows.Forms.ColumnHeader countColumn;
        private System.Windows.Forms.Button okButton;
    }
}
