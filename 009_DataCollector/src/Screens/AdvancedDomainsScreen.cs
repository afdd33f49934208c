/*
 * Local Domains step: all domains, or the domains and OUs ticked in a DominTreeControl filled from
 * the credentials screen's domain list. The tree control does the checking and the -adous
 * switch; this screen passes it the radio choice and keeps the first chosen domain for the output
 * name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utility.DomainController;

namespace DataCollector.Screens
{
    public partial class AdvancedDomainsScreen : UserControl
    {
        private MainForm _mainForm;
        public string firstDomain = "";

        public AdvancedDomainsScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
            SetControls();
        }

        private void radioButtonDomainsSpecify_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        private void SetControls()
        {
            treeControl.Enabled = radioButtonDomainsSpecify.Checked;
        }

        public void SetDomains(List<DcDomain> domainList)
        {
            treeControl.SetDomains(domainList);
        }

        public bool ValidateControls()
        {
            string msg = treeControl.ValidateControls(radioButtonDomainsSpecify.Checked);
            if (msg != "")
            {
                _mainForm.ShowError("Invalid Input", msg);
                return false;
            }
            firstDomain = treeControl.domain;
            return true;
        }

        public bool WantAllDomains()
        {
            return radioButtonDomainsAll.Checked;
        }

        public List<string> GetOuList()
        {
            return treeControl.GetOuList();
        }

        /// <summary>
        /// The chosen domains and OUs as one line for the Verify and Run step, or "" for all.
        /// </summary>
        public string GetOuFilter()
        {
            if (WantAllDomains()) return "";
            return String.Join(", ", GetOuList().ToArray());
        }

        public void AddFlags(List<string> flags)
        {
            treeControl.AddFlags(flags, radioButtonDomainsSpecify.Checked);
        }

        public void LoadSettings(List<string> flags)
        {
            treeControl.LoadSettings(MainForm.GetFlagValue(flags, "-adous"), ref radioButtonDomainsAll, ref radioButtonDomainsSpecify);
            SetControls();
        }
    }
}
