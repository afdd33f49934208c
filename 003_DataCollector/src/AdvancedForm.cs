/*
 * Holds the troubleshooting options as public flags that mirror the form's checkboxes. Checkbox
 * state becomes field state only through SetValues, which runs when OK is pressed or after
 * LoadSettings reads saved command-line style flags. SetChecks goes the other way and restores the
 * boxes from the last committed fields. LoadSettings also copies the committed values into the
 * static NdSettings and asks MainForm to refresh its skip message, so callers read the fields or
 * NdSettings rather than the checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataCollector
{
    /**
     * Used in troubleshooting
     * Allows custom options that provide extra data, or very fine control over the network detective tool
     */
    public partial class AdvancedForm : Form
    {
        private MainForm _mainForm;
        /// <summary>
        /// Committed option values; they change only in SetValues, so checkbox edits that were
        /// never confirmed never reach them.
        /// </summary>
        public Boolean nolog = false;
        public Boolean skipDc = false;
        public Boolean skipNetwork = false;
        public Boolean skipSqlServers = false;
        public Boolean skipEventlogs = false;
        public Boolean skipInternet = false;
        public Boolean skipSpeedChecks = false;
        public Boolean skipWhoIs = false;
        public Boolean skipDhcp = false;
        public Boolean skipAdComputers = false;
        public Boolean skipLogonEvents = false;
        /// <summary>
        /// The newer name of skipDc, which 009's MainForm reads.
        /// </summary>
        public Boolean skipAd { get { return skipDc; } }
        /// <summary>
        /// Display names of the skipped areas in a fixed order, rebuilt from scratch on each
        /// SetValues; nolog is never listed.
        /// </summary>
        public List<string> skipList = new List<string>();
        public AdvancedForm(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            Icon = mainForm.Icon;
        }
        private void OkButton_Click(object sender, EventArgs e)
        {
            SetValues();
            // Setting OK before hiding lets a caller of ShowDialog tell a confirmed change from a
            // dismissal, and hiding keeps the instance and its fields for the next time it is
            // opened.
            DialogResult = DialogResult.OK;
            Hide();
        }

        private void SetValues()
        {
            nolog = ExcludeLogCheckBox.Checked;
            skipDc = skipDcCheckBox.Checked;
            skipNetwork = skipNetworkCheckBox.Checked;
            skipSqlServers = skipSqlCheckBox.Checked;
            skipEventlogs = skipEventlogsCheckBox.Checked;
            skipInternet = skipInternetCheckBox.Checked;
            skipSpeedChecks = skipSpeedChecksCheckBox.Checked;
            skipWhoIs = skipWhoIsCheckBox.Checked;
            skipDhcp = skipDhcpCheckBox.Checked;
            skipAdComputers = skipAdComputersCheckBox.Checked;
            skipLogonEvents = skipLogonEventsCheckBox.Checked;

            //Report
            skipList.Clear();
            // Example: with Network and DHCP checked, the list ends as Network, DHCP in that
            // order, no matter which box was clicked first.
            if (skipDc) skipList.Add("Active Directory");
            if (skipNetwork) skipList.Add("Network");
            if (skipSqlServers) skipList.Add("SQL Servers");
            if (skipEventlogs) skipList.Add("Eventlogs");
            if (skipInternet) skipList.Add("Internet Trace");
            if (skipSpeedChecks) skipList.Add("Internet Speed Checks");
            if (skipWhoIs) skipList.Add("WhoIs");
            if (skipDhcp) skipList.Add("DHCP");
            if (skipAdComputers) skipList.Add("AD Computer Query");
            if (skipLogonEvents) skipList.Add("Logon Events");
        }
        /// <summary>
        /// Reverses SetValues so that a reopened dialog shows the last committed state, throwing
        /// away edits made before an earlier cancel.
        /// </summary>
        public void SetChecks()
        {
            ExcludeLogCheckBox.Checked = nolog;
            skipDcCheckBox.Checked = skipDc;
            skipNetworkCheckBox.Checked = skipNetwork;
            skipSqlCheckBox.Checked = skipSqlServers;
            skipEventlogsCheckBox.Checked = skipEventlogs;
            skipInternetCheckBox.Checked = skipInternet;
            skipSpeedChecksCheckBox.Checked = skipSpeedChecks;
            skipWhoIsCheckBox.Checked = skipWhoIs;
            skipDhcpCheckBox.Checked = skipDhcp;
            skipAdComputersCheckBox.Checked = skipAdComputers;
            skipLogonEventsCheckBox.Checked = skipLogonEvents;

            // Presets the result to Cancel, so closing the dialog any way other than OK reports
            // Cancel and leaves the fields as they were.
            DialogResult = DialogResult.Cancel;
        }
        /**
         * Load any saved settings
         */
        public void LoadSettings(List<string> flags)
        {
            // Each flag sets or clears its box, so state left by an earlier load or edit is
            // overwritten; if a lookup throws, the catch leaves the remaining boxes as they were
            // and loading carries on.
            try
            {
                if (MainForm.HaveFlag(flags, "-nolog")) ExcludeLogCheckBox.Checked = true; else ExcludeLogCheckBox.Checked = false;

                if (MainForm.HaveFlag(flags, "-skipadcomputers")) skipAdComputersCheckBox.Checked = true; else skipAdComputersCheckBox.Checked = false;
                if (MainForm.HaveFlag(flags, "-skiplogonevents")) skipLogonEventsCheckBox.Checked = true; else skipLogonEventsCheckBox.Checked = false;
                if (MainForm.HaveFlag(flags, "-skipdc")) skipDcCheckBox.Checked = true; else skipDcCheckBox.Checked = false;
                if (MainForm.HaveFlag(flags, "-skipnetwork")) skipNetworkCheckBox.Checked = true; else skipNetworkCheckBox.Checked = false;
                if (MainForm.HaveFlag(flags, "-skipsqlservers")) skipSqlCheckBox.Checked = true; else skipSqlCheckBox.Checked = false;
                if (MainForm.HaveFlag(flags, "-skipeventlogs")) skipEventlogsCheckBox.Checked = true; else skipEventlogsCheckBox.Checked = false;
                if (MainForm.HaveFlag(flags, "-skipinternet")) skipInternetCheckBox.Checked = true; else skipInternetCheckBox.Checked = false;
                if (MainForm.HaveFlag(flags, "-skipspeedchecks")) skipSpeedChecksCheckBox.Checked = true; else skipSpeedChecksCheckBox.Checked = false;
                if (MainForm.HaveFlag(flags, "-skipwhois")) skipWhoIsCheckBox.Checked = true; else skipWhoIsCheckBox.Checked = false;
                if (MainForm.HaveFlag(flags, "-skipdhcp")) skipDhcpCheckBox.Checked = true; else skipDhcpCheckBox.Checked = false;
            }
            catch { }

            // Commits the boxes to the fields here because the NdSettings copies below read the
            // fields, not the checkboxes.
            SetValues();

            NdSettings.skipDc = skipDc;
            NdSettings.skipAdComputers = skipAdComputers;
            NdSettings.skipLogonEvents = skipLogonEvents;
            NdSettings.skipEventlogs = skipEventlogs;
            NdSettings.skipInternet = skipInternet;
            NdSettings.skipNetwork = skipNetwork;
            NdSettings.skipSpeedChecks = skipSpeedChecks;
            NdSettings.skipSqlServers = skipSqlServers;
            NdSettings.skipWhoIs = skipWhoIs;
            NdSettings.skipDhcp = skipDhcp;
            // Called only after every field and NdSettings value has been updated.
            _mainForm.SetSkipMsg();
        }
        /**
         * Write the committed options as the switches LoadSettings reads back
         */
        public void AddFlags(List<string> flags)
        {
            if (nolog) flags.Add("-nolog");
            if (skipAdComputers) flags.Add("-skipadcomputers");
            if (skipLogonEvents) flags.Add("-skiplogonevents");
            if (skipDc) flags.Add("-skipdc");
            if (skipNetwork) flags.Add("-skipnetwork");
            if (skipSqlServers) flags.Add("-skipsqlservers");
            if (skipEventlogs) flags.Add("-skipeventlogs");
            if (skipInternet) flags.Add("-skipinternet");
            if (skipSpeedChecks) flags.Add("-skipspeedchecks");
            if (skipWhoIs) flags.Add("-skipwhois");
            if (skipDhcp) flags.Add("-skipdhcp");
        }
    }
}
