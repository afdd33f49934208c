/*
 * Tests OU selection in two places. The first test fills PreRunTestsControl's static wantedOuList
 * through reflection and checks WantedOu against distinguished names. It then checks that
 * UpdateValues, given no OUs, lets every computer through again. The second test builds a
 * DominTreeControl with one domain and a nested OU and calls its private AfterCheck handler by
 * hand. It then reads what ValidateControls and selectedDomainList report after a tick and an
 * untick.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DataCollector;
using Utility.DomainController;
using Xunit;

namespace Tests
{
    // The OU choice of the wizard (DominTreeControl) and the pre-run tests' OU filter (PreRunTestsControl).
    [Collection("DataCollector GUI")]
    public class OuSelectionTests
    {
        [Fact]
        public void PreRunTestsKeepComputersInAChosenOuAndItsNestedOus()
        {
            // The list is static, so it is emptied in finally to keep these paths away from other
            // tests.
            FieldInfo list = typeof(PreRunTestsControl).GetField("wantedOuList", BindingFlags.NonPublic | BindingFlags.Static);
            list.SetValue(null, new List<string> { "sales/east", "staff" });
            try
            {
                // OU=East,OU=Sales, read from the outermost OU inward, gives Sales/East; it
                // matches the lowercase list entry, so case is ignored.
                Assert.True(PreRunTestsControl.WantedOu("CN=PC1,OU=East,OU=Sales,DC=corp,DC=example"));
                // Desk sits under Staff, so the listed staff also covers its nested OU.
                Assert.True(PreRunTestsControl.WantedOu("CN=PC2,OU=Desk,OU=Staff,DC=corp,DC=example"));
                // Same parent as the first name, but West is not listed and Sales itself is not
                // chosen.
                Assert.False(PreRunTestsControl.WantedOu("CN=PC3,OU=West,OU=Sales,DC=corp,DC=example"));
                // Staffing starts with the same letters as staff but is a different OU, so
                // matching goes by whole OU names.
                Assert.False(PreRunTestsControl.WantedOu("CN=PC4,OU=Staffing,DC=corp,DC=example"));

                // Plain domain filtering after that OU-filtered scan keeps every computer again.
                using (PreRunTestsControl tests = new PreRunTestsControl(new ToolStripStatusLabel()))
                    tests.UpdateValues("", "", false, true, new List<string>());
                // PC3 was refused above; it passes now because the empty OU list given to
                // UpdateValues replaced the wanted list.
                Assert.True(PreRunTestsControl.WantedOu("CN=PC3,OU=West,OU=Sales,DC=corp,DC=example"));
            }
            finally { list.SetValue(null, new List<string>()); }
        }

        [Fact]
        public void UntickingTheLastChosenOuLeavesTheDomainUnselected()
        {
            DominTreeControl tree = new DominTreeControl();
            DcDomain domain = new DcDomain { domainName = "corp.example" };
            domain.ouList.AddRange(new[] { "Sales", "Sales/East" });
            tree.SetDomains(new List<DcDomain> { domain });
            TreeView view = (TreeView)typeof(DominTreeControl).GetField("treeView1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tree);
            MethodInfo afterCheck = typeof(DominTreeControl).GetMethod("treeView1_AfterCheck", BindingFlags.NonPublic | BindingFlags.Instance);
            // The path runs domain, Sales, then Sales/East; the tree nests the slash-separated OU
            // under its parent.
            TreeNode east = view.Nodes[0].Nodes[0].Nodes[0];

            east.Checked = true;
            // The private handler is called directly with a ByMouse action, the way a user's click
            // arrives.
            afterCheck.Invoke(tree, new object[] { view, new TreeViewEventArgs(east, TreeViewAction.ByMouse) });
            Assert.Equal("", tree.ValidateControls(true));
            // Only the ticked child is selected, not its parent Sales, and the path comes back
            // lowercase.
            Assert.Equal(new[] { "sales/east" }, tree.selectedDomainList[0].ouList);

            east.Checked = false;
            afterCheck.Invoke(tree, new object[] { view, new TreeViewEventArgs(east, TreeViewAction.ByMouse) });
            // With nothing ticked the check returns this message instead of an empty string.
            Assert.Equal("No OUs selected!", tree.ValidateControls(true));
            // The domain node's text is black again once none of its OUs is chosen.
            Assert.Equal(Color.Black, view.Nodes[0].ForeColor);
        }
    }
}
