/*
 * Whether the network collector also gathers MBSA (security update) data. wantMbsa follows the
 * check box; AddFlags writes -mbsa and, with missing updates, -updates after it, and LoadSettings
 * reads both back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class MbsaScreen : UserControl
    {
        private MainForm _mainForm;
        public bool wantMbsa = false;

        public MbsaScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
            SetControls();
        }

        private void mbsaCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        private void SetControls()
        {
            wantMbsa = mbsaCheckBox.Checked;
            updatesCheckBox.Enabled = mbsaCheckBox.Checked;
        }

        public void AddFlags(List<string> flags)
        {
            if (!wantMbsa) return;
            flags.Add("-mbsa");
            if (updatesCheckBox.Checked) flags.Add("-updates");
        }

        public void LoadSettings(List<string> flags)
        {
            mbsaCheckBox.Checked = MainForm.HaveFlag(flags, "-mbsa");
            updatesCheckBox.Checked = MainForm.HaveFlag(flags, "-updates");
            SetControls();
        }
    }
}
