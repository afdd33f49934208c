/*
 * The plain domain choice that MainForm uses in place of AdvancedDomainsScreen when
 * useAdvDomainScreen is off: a check list of the domains named in a comma-separated string.
 * ValidateControls fills domain, allDomains and selectedDomains, and AddFlags writes the chosen
 * domains as -adous (domains separated by ';') unless all are chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class LocalDomainsScreen : UserControl
    {
        private MainForm _mainForm;
        public string domain = "";
        public bool allDomains = false;
        public List<string> selectedDomains = new List<string>();

        public LocalDomainsScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
        }

        public void SetDomains(string domains)
        {
            domainsListBox.Items.Clear();
            foreach (string d in domains.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                domainsListBox.Items.Add(d.Trim(), selectedDomains.Contains(d.Trim()));
        }

        public bool ValidateControls()
        {
            string msg = "";
            if (domainsListBox.Items.Count < 1) msg = "No domains found!";
            else if (domainsListBox.CheckedItems.Count < 1) msg = "No domains selected!";
            if (msg != "")
            {
                _mainForm.ShowError("Invalid Input", msg);
                return false;
            }
            selectedDomains.Clear();
            foreach (object item in domainsListBox.CheckedItems) selectedDomains.Add(item.ToString());
            allDomains = selectedDomains.Count == domainsListBox.Items.Count;
            domain = selectedDomains[0];
            return true;
        }

        public void AddFlags(List<string> flags)
        {
            if (allDomains || selectedDomains.Count == 0) return;
            flags.Add("-adous");
            flags.Add(String.Join(";", selectedDomains.ToArray()));
        }
    }
}
