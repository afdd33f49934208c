/*
 * Fetches the published version text ("version: X", the form -v writes) from versionTxtUrl,
 * compares it with the running version and offers the download link when it is newer. When the
 * text cannot be fetched it says that the check could not be made.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;

namespace VersionCheck
{
    public partial class VersionCheckForm : Form
    {
        private string _exeUrl;
        private string _currentVersion;

        public VersionCheckForm(string title, string versionTxtUrl, string exeUrl, string currentVersion, int ipCountForWarning)
        {
            InitializeComponent();
            Text = title;
            _exeUrl = exeUrl;
            _currentVersion = currentVersion;
            msgLabel.Text = "Checking for a newer version...";

            WebClient client = new WebClient();
            client.DownloadStringCompleted += client_DownloadStringCompleted;
            client.DownloadStringAsync(new Uri(versionTxtUrl));
        }

        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                msgLabel.Text = "Could not check for a newer version: " + e.Error.Message;
                return;
            }
            string latest = e.Result.Replace("version:", "").Trim();
            Version latestVersion, currentVersion;
            bool newer = Version.TryParse(latest, out latestVersion) && Version.TryParse(_currentVersion, out currentVersion) ? latestVersion > currentVersion : latest != _currentVersion;
            if (newer)
            {
                msgLabel.Text = "A newer version (" + latest + ") is available. You are running version " + _currentVersion + ".";
                downloadLinkLabel.Visible = true;
            }
            else
                msgLabel.Text = "You are running the latest version (" + _currentVersion + ").";
        }

        private void downloadLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(_exeUrl);
        }
    }
}
