/*
 * Shows domains and their OU paths as a checkable tree, and turns the operator's ticks into a list
 * of selected domains and OUs. Each node's ForeColor is also its selection state: black means
 * unselected, selectedColor means checked, partialColor marks an ancestor of a checked node, and
 * gray marks a locked descendant of a checked node. ValidateControls reads these colors, not the
 * Checked flags. The usual order is LoadSettings, then SetDomains, then ValidateControls once the
 * operator is done, then AddFlags or GetOuList. The check handlers ignore check changes made by
 * code, so any code that sets Checked must set colors itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace DataCollector
{
    public partial class DominTreeControl : UserControl
    {
        // data returned new
        public string domain = "";
        /// <summary>
        /// Filled by LoadSettings for SetDomains to re-apply, and rebuilt by ValidateControls from
        /// the tree; an entry with an empty ouList stands for the whole domain.
        /// </summary>
        public List<Utility.DomainController.DcDomain> selectedDomainList = new List<Utility.DomainController.DcDomain>();
        /// <summary>
        /// Set only by ValidateControls: true when every domain was chosen, in which case
        /// selectedDomainList is left empty.
        /// </summary>
        public bool allDomains = false;

        // colors
        public Color selectedColor = Color.DarkGreen;
        /// <summary>
        /// Both colors are state markers that ValidateControls and GetSelectedOuEndPoints compare
        /// against. They must differ from each other, from Black and from GrayText, and must not
        /// change while nodes carry them.
        /// </summary>
        public Color partialColor = Color.DarkOrange;

        // constructor
        public DominTreeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the tree from domainList, which is sorted in place so the caller's list is
        /// reordered too. It then re-applies selectedDomainList, skipping domains and OUs that are
        /// not in the new tree. A domain with no OUs is checked whole and its subtree locked; each
        /// listed OU is checked and its ancestors are marked partial.
        /// </summary>
        public void SetDomains(List<Utility.DomainController.DcDomain> domainList)
        {
            // sort domains by name
            Utility.DomainController.DomainComparer dc = new Utility.DomainController.DomainComparer();
            domainList.Sort(dc);
            
            // clear any existing domains
            treeView1.Nodes.Clear();
            disabledNodes.Clear();

            // populate tree
            TreeNode tn;
            foreach (Utility.DomainController.DcDomain dcd in domainList)
            {
                tn = treeView1.Nodes.Add(dcd.domainName);
                tn.ForeColor = Color.Black;
                // Domain tags hold the bare domain name and OU tags hold the path below the
                // domain; FindNodeByTag matches saved selections against these tags.
                tn.Tag = dcd.domainName;

                // add OUs
                foreach (string ou in dcd.ouList)
                {
                    AddNodeToTree(tn, ou);
                }
            }

            
            // set check boxes for selected OUs
            TreeNode domainNode, ouNode;
            foreach (Utility.DomainController.DcDomain selectedDcd in selectedDomainList)
            {
                domainNode = FindNodeByTag(treeView1, selectedDcd.domainName);
                if (domainNode == null)
                {
                    // no knowledge of domain
                    continue;
                }

                if (selectedDcd.ouList.Count == 0)
                {
                    domainNode.ForeColor = selectedColor;
                    // Setting Checked here raises AfterCheck with an Unknown action, which the
                    // handler ignores, so the colors and locking are set by hand.
                    domainNode.Checked = true;

                    // disable all child nodes
                    CheckAndDisableAllChildNodes(domainNode);
                }

                foreach (string ou in selectedDcd.ouList)
                {
                    ouNode = FindNodeByTag(domainNode, ou);
                    if (ouNode == null)
                        continue;
                    ouNode.ForeColor = selectedColor;

                    ouNode.Checked = true;
                    // The parent is passed so that the OU itself keeps selectedColor while every
                    // ancestor up to the domain gets partialColor.
                    SetPartialParentNode(ouNode.Parent);
                }
            }

            // expand all parent ous with checked nodes
            ExpandAllSelectedNodes();
        }


        /// <summary>
        /// Searches only the top-level domain nodes, comparing tags case-insensitively, and returns
        /// null when none matches.
        /// </summary>
        private TreeNode FindNodeByTag(TreeView tv, string tag)
        {
            foreach (TreeNode tn2 in tv.Nodes)
            {
                if (tn2.Tag.ToString().ToLower() == tag.ToLower())
                    return tn2;
            }
            return null;
        }

        /// <summary>
        /// Searches depth-first through every descendant of parentNode, not just its direct
        /// children, comparing tags case-insensitively; returns null when nothing matches.
        /// </summary>
        private TreeNode FindNodeByTag(TreeNode parentNode, string tag)
        {
            TreeNode tn = null;
            foreach (TreeNode cn in parentNode.Nodes)
            {
                if (cn.Tag.ToString().ToLower() == tag.ToLower())
                    return cn;

                tn = FindNodeByTag(cn, tag);
                if (tn != null)
                    return tn;
            }
            return null;
        }

        /// <summary>
        /// Adds an OU path as nested nodes, reusing any level that already exists. For
        /// "sales/east", the first pass looks for tag "sales" and the second for "sales/east",
        /// creating each missing node under the previous one. Returns the deepest node.
        /// </summary>
        private TreeNode AddNodeToTree(TreeNode domainNode, string ou)
        {
            string[] ouList = ou.Split('/');
            TreeNode tn = null;
            string fullNext = "";
            TreeNode addTo = domainNode;
            for (int ouCount = 0; ouCount < ouList.Length; ouCount++)
            {
                if (ouCount == 0)
                    fullNext = ouList[ouCount];
                else
                    fullNext = fullNext + "/" + ouList[ouCount];

                // locate next node
                tn = FindNodeByTag(addTo, fullNext);
                if (tn == null)
                {
                    // not found, add it
                    tn = new TreeNode(ouList[ouCount]);
                    tn.ForeColor = Color.Black;
                    tn.Tag = fullNext;
                    addTo.Nodes.Add(tn);
                    addTo = tn;
                }
                else
                {
                    addTo = tn;
                }
            }
            return tn;
        }

        /// <summary>
        /// Checks and locks every descendant: each gets gray text, a tooltip and an entry in
        /// disabledNodes, which BeforeCheck uses to refuse clicks. GetSelectedOuEndPoints skips
        /// gray nodes, so only the checked parent is reported.
        /// </summary>
        private void CheckAndDisableAllChildNodes(TreeNode treeNode)
        {
            foreach (TreeNode tn in treeNode.Nodes)
            {
                tn.Checked = true;
                // The Contains test keeps a node from entering disabledNodes twice when a subtree
                // is locked again.
                if (!disabledNodes.Contains(tn))
                {
                    tn.ForeColor = SystemColors.GrayText;
                    tn.ToolTipText = "Cannot modify the child of a selected parent node.";
                    tn.ImageIndex = 1;
                    disabledNodes.Add(tn);
                }
                if (tn.Nodes.Count > 0) CheckAndDisableAllChildNodes(tn);
            }
        }

        private void CheckAllChildNodes(TreeNode treeNode)
        {
            foreach (TreeNode tn in treeNode.Nodes)
            {
                tn.Checked = true;
                if (tn.Nodes.Count > 0) CheckAllChildNodes(tn);
            }
        }
        
        private void UnCheckAllChildNodes(TreeNode treeNode)
        {
            foreach (TreeNode tn in treeNode.Nodes)
            {
                tn.Checked = false;
                if (tn.Nodes.Count > 0) UnCheckAllChildNodes(tn);
            }
        }

        /// <summary>
        /// Reverses CheckAndDisableAllChildNodes over the whole subtree; unlocked nodes go back to
        /// black, which reads as unselected.
        /// </summary>
        private void UnCheckAndEnableAllChildNodes(TreeNode treeNode)
        {
            foreach (TreeNode tn in treeNode.Nodes)
            {
                tn.Checked = false;
                if (disabledNodes.Contains(tn))
                {
                    tn.ForeColor = Color.Black;
                    tn.ToolTipText = "";
                    tn.ImageIndex = 2;
                    disabledNodes.Remove(tn);
                }
                if (tn.Nodes.Count > 0) UnCheckAndEnableAllChildNodes(tn);
            }
        }

        private void CheckParentNode(TreeNode node)
        {
            if (node == null) return;
            node.Checked = true;
            if (node.Parent != null) CheckParentNode(node.Parent);

        }

        /// <summary>
        /// Colors the node and every ancestor up to the root with partialColor, so
        /// GetSelectedOuEndPoints descends into them.
        /// </summary>
        private void SetPartialParentNode(TreeNode node)
        {
            if (node == null) return;
            node.ForeColor = partialColor;
            node.ToolTipText = "Has sub-nodes checked.";
            SetPartialParentNode(node.Parent);
        }

        private void ClearPartialParentNodes(TreeNode node)
        {
            if (node == null || node.ForeColor != partialColor) return;
            foreach (TreeNode tn in node.Nodes)
            {
                if (tn.ForeColor == selectedColor || tn.ForeColor == partialColor) return;
            }
            node.ForeColor = Color.Black;
            node.ToolTipText = "";
            ClearPartialParentNodes(node.Parent);
        }

        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Only user clicks are handled here. The check changes made below and in
                // SetDomains arrive with an Unknown action and are ignored, which also keeps this
                // handler from re-entering itself.
                if (e.Action != TreeViewAction.Unknown)
                {
                    if (e.Node.Nodes.Count > 0)
                    {
                        if (e.Node.Checked)
                            CheckAndDisableAllChildNodes(e.Node);
                        else
                            UnCheckAndEnableAllChildNodes(e.Node);
                    }

                    if (e.Node.Checked)
                    {
                        e.Node.ForeColor = selectedColor;
                        // Ancestors are marked partial only when the parent is not itself checked,
                        // since a checked parent already covers this node.
                        if (e.Node.Parent != null && !e.Node.Parent.Checked) SetPartialParentNode(e.Node.Parent);
                    }
                    else
                    {
                        e.Node.ForeColor = Color.Black;
                        ClearPartialParentNodes(e.Node.Parent);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Unchecks the node when none of its direct children is checked, then repeats on its
        /// parent. It stops at the first node that still has a checked child, and a node with no
        /// children counts as having none checked.
        /// </summary>
        private void UncheckParentNodesIfNoChildrenChecked(TreeNode node)
        {
            if (node == null) return;
            bool foundChecked = false;
            foreach (TreeNode tn in node.Nodes)
            {
                if (tn.Checked)
                {
                    foundChecked = true;
                    break;
                }
            }
            if (!foundChecked)
            {
                node.Checked = false;
                UncheckParentNodesIfNoChildrenChecked(node.Parent);
            }
        }
        #region behavior_methods
        /// <summary>
        /// Returns an error message, or an empty string when the choice is usable. It also
        /// refreshes domain, allDomains and selectedDomainList, which AddFlags and GetOuList read,
        /// so it must run before them.
        /// </summary>
        public string ValidateControls(bool specifyDomains)
        {
            if (treeView1.Nodes.Count < 1)
                return "No domains found!";
            allDomains = false;
            selectedDomainList.Clear();
            if (specifyDomains)
            {
                foreach (TreeNode dnode in treeView1.Nodes)
                {
                    // A black domain has nothing checked under it; any other color means the
                    // domain is checked or partial.
                    if (dnode.ForeColor == Color.Black)
                        continue; // domain not selected

                    // add domain
                    Utility.DomainController.DcDomain dc = new Utility.DomainController.DcDomain();
                    dc.domainName = dnode.Text;

                    // For a checked domain the children are gray, so ouList stays empty, meaning
                    // the whole domain.
                    GetSelectedOuEndPoints(dnode, ref dc.ouList);
                    // A domain left partial after its last OU was unticked has nothing selected.
                    if (dnode.ForeColor == partialColor && dc.ouList.Count == 0) continue;
                    selectedDomainList.Add(dc);

                }
                if (selectedDomainList.Count < 1)
                {
                    return "No OUs selected!";
                }
                domain = selectedDomainList[0].domainName;
            }
            else
            {
                allDomains = true;
                domain = treeView1.Nodes[0].Text; // select a domain. use first one
            }
            return "";
        }

        /// <summary>
        /// Appends -adous with a value that separates domains by ';' and lists each domain's OUs
        /// after it, separated by ','. Example: corp with OUs "sales" and "it/east", plus lab
        /// selected whole, gives "corp,sales,it/east;lab". Nothing is added when all domains were
        /// chosen or the list is empty.
        /// </summary>
        public void AddFlags(List<string> flags, bool specifyDomains)
        {
            if (specifyDomains)
            {
                if (selectedDomainList.Count < 1)
                {
                    return;
                }
                string adous = "";
                for (int x = 0; x < selectedDomainList.Count; x++)
                {
                    Utility.DomainController.DcDomain dc = selectedDomainList[x];

                    if (x == 0)
                        adous = dc.domainName;
                    else
                        adous = adous + ";" + dc.domainName;

                    for (int y = 0; y < dc.ouList.Count; y++)
                    {
                        adous = adous + "," + dc.ouList[y];
                    }
                }
                if (adous != "")
                {
                    flags.Add("-adous");
                    flags.Add(adous);
                }
            }
        }

        /// <summary>
        /// Parses the -adous value format back into selectedDomainList and checks the matching
        /// radio button; an empty string means all domains. OU names are lowercased and
        /// de-duplicated, while domain names keep their case and are matched case-insensitively
        /// later. Parse errors are swallowed, leaving whatever was added so far.
        /// </summary>
        public void LoadSettings(string data, ref RadioButton radioButtonDomainsAll, ref RadioButton radioButtonDomainsSpecify)
        {
            try
            {
                selectedDomainList.Clear();

                if (data == "")
                {
                    radioButtonDomainsAll.Checked = true;
                    return;
                }
                else
                {
                    radioButtonDomainsSpecify.Checked = true;
                    // create selected domain list from data
                    string[] adous = data.Split(';');
                    foreach (string ad in adous)
                    {
                        string[] specified_ad = ad.Split(',');
                        Utility.DomainController.DcDomain d = new Utility.DomainController.DcDomain();
                        d.domainName = specified_ad[0];
                        for (int x = 1; x < specified_ad.Length; x++)
                        {
                            if (!d.ouList.Contains(specified_ad[x].ToLower()))
                                d.ouList.Add(specified_ad[x].ToLower());
                        }
                        selectedDomainList.Add(d);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Locked descendants of checked nodes; BeforeCheck refuses user clicks on these.
        /// </summary>
        private List<TreeNode> disabledNodes = new List<TreeNode>();

        /// <summary>
        /// Snapshot filled by GetExpandedNodes and replayed by SetExpandedNodes; it holds node
        /// objects, not paths.
        /// </summary>
        private List<TreeNode> expandedNodes = new List<TreeNode>();

        private void GetExpandedNodes(TreeNode node)
        {
            if (node.IsExpanded)
                expandedNodes.Add(node);
            foreach (TreeNode tn in node.Nodes)
            {
                GetExpandedNodes(tn);
            }
        }
        /// <summary>
        /// Records every expanded node in the tree, clearing the previous snapshot first.
        /// </summary>
        public void GetExpandedNodes()
        {
            expandedNodes.Clear();
            foreach (TreeNode tn in treeView1.Nodes)
            {
                GetExpandedNodes(tn);
            }
        }

        /// <summary>
        /// Re-expands each recorded node; a failure on one node is ignored so the remaining nodes
        /// are still expanded.
        /// </summary>
        public void SetExpandedNodes()
        {
            foreach (TreeNode tn in expandedNodes)
            {
                try
                {
                    tn.Expand();
                }
                catch { }
            }
        }
        #endregion

        #region general_methods

        private void expandLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            treeView1.ExpandAll();
        }

        private void collapseLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            treeView1.CollapseAll();
        }

        /// <summary>
        /// Returns the first top-level node's text, or "nodomain" when the tree is empty.
        /// </summary>
        public string GetFirstDomain()
        {
            try
            {
                return treeView1.Nodes[0].Text;
            }
            catch
            {
                return "nodomain";
            }
        }

        private void ExpandAllSelectedNodes()
        {
            foreach (TreeNode tn in treeView1.Nodes)
            {
                ExpandAllSelectedNodes(tn);
            }
        }

        private void ExpandAllParentNodes(TreeNode node)
        {
            if (node == null) return;
            node.Expand();
            ExpandAllParentNodes(node.Parent);
        }

        /// <summary>
        /// Walks the whole subtree and expands every checked node together with all its ancestors,
        /// so each checked node is visible.
        /// </summary>
        private void ExpandAllSelectedNodes(TreeNode treeNode)
        {
            if (treeNode == null) return;
            
            if (treeNode.Checked)
            {
                treeNode.Expand();
                ExpandAllParentNodes(treeNode.Parent);
            }
            
            foreach (TreeNode tn in treeNode.Nodes)
            {
                ExpandAllSelectedNodes(tn);
            }
        }

        /// <summary>
        /// Returns true only when the node and every descendant are checked, stopping at the first
        /// unchecked one; a checked leaf gives true.
        /// </summary>
        private bool AllChildrenChecked(TreeNode node)
        {
            bool checkedNodes;
            if (!node.Checked) return false;

            checkedNodes = true;
            foreach (TreeNode tn in node.Nodes)
            {
                checkedNodes = AllChildrenChecked(tn);
                if (!checkedNodes) break;
            }

            return checkedNodes;
        }

        /// <summary>
        /// Collects OU tags for the selection under node. Checked nodes add their own lowercased
        /// path and stop there, partial nodes are searched deeper, and black or gray nodes are
        /// skipped. Example: a partial "sales" node with a checked child "sales/east" adds
        /// "sales/east".
        /// </summary>
        private void GetSelectedOuEndPoints(TreeNode node, ref List<string> ouList)
        {
            foreach (TreeNode tn in node.Nodes)
            {
                if (tn.ForeColor == Color.Black)
                    continue;
                else if (tn.ForeColor == selectedColor)
                    ouList.Add(tn.Tag.ToString().ToLower());
                else if (tn.ForeColor == partialColor)
                    GetSelectedOuEndPoints(tn, ref ouList);
            }
        }

        private bool NodeIsDisabled(TreeNode node)
        {
            return disabledNodes.Contains(node);
        }

        private void treeView1_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Action == TreeViewAction.Unknown)
            {
                // do nothing because this is programmatic
            }
            else
            {
                // Changes made by code always pass; a user click on a locked node is cancelled.
                e.Cancel = NodeIsDisabled(e.Node);
            }
        }

        private void selectedLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExpandAllSelectedNodes();
        }
        #endregion


        /// <summary>
        /// Builds full paths from selectedDomainList: corp with OU "sales/east" gives
        /// "corp/sales/east", and a whole domain gives just "corp".
        /// </summary>
        public List<string> GetOuList()
        {
            List<string> ouFullPaths = new List<string>();
            foreach (Utility.DomainController.DcDomain d in selectedDomainList)
            {
                if (d.ouList.Count == 0)
                {
                    ouFullPaths.Add(d.domainName);
                }
                foreach (string ou in d.ouList)
                {
                    ouFullPaths.Add(d.domainName + "/" + ou);
                }
            }

            return ouFullPaths;
        }
    }
}
