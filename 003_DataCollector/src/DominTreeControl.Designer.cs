namespace DataCollector
{
    partial class DominTreeControl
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("OU 1-1");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("OU 1-2");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Domain 1", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("OU 2-1");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("OU 2-2");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Domain 2", new System.Windows.Forms.TreeNode[] {
            treeNode4,
            treeNode5});
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.expandLinkLabel = new System.Windows.Forms.LinkLabel();
            this.collapseLinkLabel = new System.Windows.Forms.LinkLabel();
            this.selectedLinkLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.CheckBoxes = true;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            treeNode1.Name = "Node2";
            treeNode1.Text = "OU 1-1";
            treeNode2.Name = "Node3";
            treeNode2.Text = "OU 1-2";
            treeNode3.Name = "Node0";
            treeNode3.Text = "Domain 1";
            treeNode4.Name = "Node4";
            treeNode4.Text = "OU 2-1";
            treeNode5.Name = "Node5";
            treeNode5.Text = "OU 2-2";
            treeNode6.Name = "Node1";
            treeNode6.Text = "Domain 2";
            this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode3,
            treeNode6});
            this.treeView1.ShowNodeToolTips = true;
            this.treeView1.Size = new System.Drawing.Size(347, 169);
            this.treeView1.TabIndex = 138;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            this.treeView1.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeCheck);
            // 
            // expandLinkLabel
            // 
            this.expandLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.expandLinkLabel.AutoSize = true;
            this.expandLinkLabel.Location = new System.Drawing.Point(0, 172);
            this.expandLinkLabel.Name = "expandLinkLabel";
            this.expandLinkLabel.Size = new System.Drawing.Size(57, 13);
            this.expandLinkLabel.TabIndex = 139;
            this.expandLinkLabel.TabStop = true;
            this.expandLinkLabel.Text = "Expand All";
            this.expandLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.expandLinkLabel_LinkClicked);
            // 
            // collapseLinkLabel
            // 
            this.collapseLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.collapseLinkLabel.AutoSize = true;
            this.collapseLinkLabel.Location = new System.Drawing.Point(68, 172);
            this.collapseLinkLabel.Name = "collapseLinkLabel";
            this.collapseLinkLabel.Size = new System.Drawing.Size(61, 13);
            this.collapseLinkLabel.TabIndex = 140;
            this.collapseLinkLabel.TabStop = true;
            this.collapseLinkLabel.Text = "Collapse All";
            this.collapseLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.collapseLinkLabel_LinkClicked);
            // 
            // selectedLinkLabel
            // 
            this.selectedLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.selectedLinkLabel.AutoSize = true;
            this.selectedLinkLabel.Location = new System.Drawing.Point(140, 172);
            this.selectedLinkLabel.Name = "selectedLinkLabel";
            this.selectedLinkLabel.Size = new System.Drawing.Size(88, 13);
            this.selectedLinkLabel.TabIndex = 141;
            this.selectedLinkLabel.TabStop = true;
            this.selectedLinkLabel.Text = "Expand Selected";
            this.selectedLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.selectedLinkLabel_LinkClicked);
            // 
            // DominTreeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.selectedLinkLabel);
            this.Controls.Add(this.collapseLinkLabel);
            this.Controls.Add(this.expandLinkLabel);
            this.Controls.Add(this.treeView1);
            this.Name = "DominTreeControl";
            this.Size = new System.Drawing.Size(347, 185);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.LinkLabel expandLinkLabel;
        private System.Windows.Forms.LinkLabel collapseLinkLabel;
        private System.Windows.Forms.LinkLabel selectedLinkLabel;
    }
}
