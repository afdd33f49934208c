/*
 * Internet domain names of the organisation, one a line, that the network collector looks up
 * (WhoIs, DNS). ValidateControls keeps the well-formed names; AddFlags writes them as -whois with a
 * comma-separated value unless WhoIs is skipped, and LoadSettings reads that value back.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class ExternalDomainsScreen : UserControl
    {
        private MainForm _mainForm;
        private List<string> domainList = new List<string>();

        public ExternalDomainsScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
        }

        public bool ValidateControls()
        {
            string msg = ReadDomains();
            if (msg != "")
            {
                _mainForm.ShowError("Invalid Input", msg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills domainList from the box and returns an error message, or "" when every line is a
        /// domain name such as example.com. Blank lines are skipped; no domain at all is allowed.
        /// </summary>
        public string ReadDomains()
        {
            domainList.Clear();
            foreach (string line in domainsTextBox.Lines)
            {
                string domain = line.Trim();
                if (domain == "") continue;
                if (!Regex.IsMatch(domain, @"^([a-z0-9]([a-z0-9-]*[a-z0-9])?\.)+[a-z]{2,}$", RegexOptions.IgnoreCase))
                    return "'" + domain + "' is not a valid domain name (for example: example.com).";
                domainList.Add(domain);
            }
            return "";
        }

        public void AddFlags(List<string> flags)
        {
            if (NdSettings.skipWhoIs || domainList.Count == 0) return;
            flags.Add("-whois");
            flags.Add(String.Join(",", domainList.ToArray()));
        }

        public void LoadSettings(List<string> flags)
        {
            domainsTextBox.Lines = MainForm.GetFlagValue(flags, "-whois").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            ReadDomains();
        }
    }
}
