/*
 * Window of the pre-run tests. Each opening builds a new PreRunTestsControl, hands it the IP
 * ranges, the credentials and the chosen domains, and only then starts its tests; closing the
 * window stops the tests' threads. Save writes the grid to a text file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utility.DomainController;
using Utility.DomainScanner;

namespace DataCollector
{
    public partial class PreTestForm : Form
    {
        private PreRunTestsControl preRunTestsControl;
        private List<string> ipRangeList = new List<string>();

        public PreTestForm()
        {
            InitializeComponent();
        }

        public void SetIpRangeList(List<string> ranges, bool pingableOnly)
        {
            IpWorkerThread.pingableOnly = pingableOnly;
            ipRangeList = new List<string>(ranges);
        }

        public void UpdateValues(string user, string pwd, string domain, bool noDomain, bool allDomains, List<DcDomain> selectedDomains)
        {
            NewTests(user, pwd, domain).UpdateValues(user, pwd, noDomain, allDomains, selectedDomains);
            preRunTestsControl.StartTests();
        }

        public void UpdateValues(string user, string pwd, string domain, bool noDomain, bool allDomains, List<string> selectedDomains)
        {
            NewTests(user, pwd, domain).UpdateValues(user, pwd, noDomain, allDomains, selectedDomains);
            preRunTestsControl.StartTests();
        }

        private PreRunTestsControl NewTests(string user, string pwd, string domain)
        {
            // The WMI test of TestWorkerThread reads the credentials from these.
            PreRunTestsControl.credsUser = user;
            PreRunTestsControl.credsPwd = pwd;
            PreRunTestsControl.credsDomain = domain;

            preRunTestsControl = new PreRunTestsControl(statusLabel);
            preRunTestsControl.Dock = DockStyle.Fill;
            testsPanel.Controls.Add(preRunTestsControl);
            preRunTestsControl.SetIpRangeList(ipRangeList);
            return preRunTestsControl;
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            preRunTestsControl.SaveData();
        }

        private void PreTestForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (preRunTestsControl == null) return;
            preRunTestsControl.Stop();
            testsPanel.Controls.Remove(preRunTestsControl);
            preRunTestsControl.Dispose();
            preRunTestsControl = null;
        }
    }
}
