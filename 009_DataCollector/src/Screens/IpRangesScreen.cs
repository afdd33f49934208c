/*
 * Address ranges for the network scan, one "start - end" a line. ValidateControls turns them into
 * ipRangeList ("start-end" entries, the form the pre-run tests and the network collector split on
 * '-'); AddFlags writes them as -ipranges with a comma-separated value, and LoadSettings reads that
 * value back.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using Utility.Network;

namespace DataCollector.Screens
{
    public partial class IpRangesScreen : UserControl
    {
        private MainForm _mainForm;
        public List<string> ipRangeList = new List<string>();

        public IpRangesScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
        }

        public bool ValidateControls()
        {
            string msg = ReadRanges();
            if (msg != "")
            {
                _mainForm.ShowError("Invalid Input", msg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills ipRangeList from the box and returns an error message, or "" when every line is a
        /// valid range whose start is not above its end and there is at least one.
        /// </summary>
        public string ReadRanges()
        {
            ipRangeList.Clear();
            foreach (string line in rangesTextBox.Lines)
            {
                if (line.Trim() == "") continue;
                string[] ends = line.Split('-');
                if (ends.Length != 2 || !NetUtilities.IsValidIP(ends[0].Trim()) || !NetUtilities.IsValidIP(ends[1].Trim()))
                    return "'" + line.Trim() + "' is not a valid IP range. Enter each range as start - end, for example 192.168.1.1 - 192.168.1.254.";
                string start = ends[0].Trim();
                string end = ends[1].Trim();
                if (NetUtilities.IpToUint(IPAddress.Parse(start).GetAddressBytes()) > NetUtilities.IpToUint(IPAddress.Parse(end).GetAddressBytes()))
                    return "In the IP range '" + line.Trim() + "' the start address is above the end address.";
                ipRangeList.Add(start + "-" + end);
            }
            if (ipRangeList.Count == 0)
                return "Enter at least one IP range.";
            return "";
        }

        public void AddFlags(List<string> flags)
        {
            if (ipRangeList.Count == 0) return;
            flags.Add("-ipranges");
            flags.Add(String.Join(",", ipRangeList.ToArray()));
        }

        public void LoadSettings(List<string> flags)
        {
            rangesTextBox.Lines = MainForm.GetFlagValue(flags, "-ipranges").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            ReadRanges();
        }
    }
}
