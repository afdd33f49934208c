/*
 * Options of the security collector's user control tests: which web site categories the URL
 * filter test tries, extra URLs to try, and the server the outbound port test connects to. AddFlags
 * writes the switches SecurityDetective.Run reads (-skip<category>, -customurls, -portserver) and
 * LoadSettings reads them back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class UserControlTestsScreen : UserControl
    {
        private MainForm _mainForm;

        public UserControlTestsScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
        }

        public bool ValidateControls()
        {
            string msg = CheckFields();
            if (msg != "")
            {
                _mainForm.ShowError("Invalid Input", msg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns an error message, or "" when every custom URL (optionally followed by
        /// |category, as the collector reads it) is a web address and the port server, if given,
        /// is a host name or IP address.
        /// </summary>
        public string CheckFields()
        {
            foreach (string line in urlsTextBox.Lines)
            {
                string url = line.Split('|')[0].Trim();
                if (url == "") continue;
                if (!url.StartsWith("http://") && !url.StartsWith("https://")) url = "http://" + url;
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Host == "" || line.Trim().Contains(" "))
                    return "'" + line.Trim() + "' is not a valid web address.";
            }
            string server = portServerTextBox.Text.Trim();
            if (server != "" && Uri.CheckHostName(server) == UriHostNameType.Unknown)
                return "'" + server + "' is not a valid host name or IP address.";
            return "";
        }

        public void AddFlags(List<string> flags)
        {
            if (!entertainmentCheckBox.Checked) flags.Add("-skipentertainment");
            if (!socialMediaCheckBox.Checked) flags.Add("-skipsocialmedia");
            if (!pornCheckBox.Checked) flags.Add("-skipporn");
            if (!warezCheckBox.Checked) flags.Add("-skipwarez");
            if (!webmailCheckBox.Checked) flags.Add("-skipwebmail");
            if (!sharewareCheckBox.Checked) flags.Add("-skipshareware");

            List<string> urls = new List<string>();
            foreach (string line in urlsTextBox.Lines)
                if (line.Trim() != "") urls.Add(line.Trim());
            if (urls.Count > 0)
            {
                flags.Add("-customurls");
                flags.Add(String.Join(" ", urls.ToArray()));
            }
            if (portServerTextBox.Text.Trim() != "")
            {
                flags.Add("-portserver");
                flags.Add(portServerTextBox.Text.Trim());
            }
        }

        public void LoadSettings(List<string> flags)
        {
            entertainmentCheckBox.Checked = !MainForm.HaveFlag(flags, "-skipentertainment");
            socialMediaCheckBox.Checked = !MainForm.HaveFlag(flags, "-skipsocialmedia");
            pornCheckBox.Checked = !MainForm.HaveFlag(flags, "-skipporn");
            warezCheckBox.Checked = !MainForm.HaveFlag(flags, "-skipwarez");
            webmailCheckBox.Checked = !MainForm.HaveFlag(flags, "-skipwebmail");
            sharewareCheckBox.Checked = !MainForm.HaveFlag(flags, "-skipshareware");
            urlsTextBox.Lines = MainForm.GetFlagValue(flags, "-customurls").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            portServerTextBox.Text = MainForm.GetFlagValue(flags, "-portserver");
        }
    }
}
