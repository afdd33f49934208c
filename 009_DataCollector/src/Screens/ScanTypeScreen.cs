/*
 * Wizard screen where the user picks which collectors to run. The public ndc, ldc, sdc and sdcNet
 * flags hold the choices only after ValidateControls copies them from the check boxes. Every check
 * box change goes through SetControls, which ties the network-scan box to sdc and tells MainForm
 * which wizard buttons to enable. Choices round-trip through a flag list: AddFlags writes
 * -scantype with a comma-separated value, and LoadSettings(List) reads it back. In HIPAA mode the
 * sdc controls are hidden and sdc follows ldc.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class ScanTypeScreen : UserControl
    {
        /// <summary>
        /// Snapshot of the selections, written by ValidateControls and read by AddFlags; it is not
        /// updated on each click.
        /// </summary>
        public bool ndcChecked = false;
        public bool ldcChecked = false;
        public bool sdcChecked = false;
        public bool sdcNetChecked = false;

        MainForm _mainForm;
        /// <summary>
        /// Re-entry guard: SetControls changes sdcNetCheckBox.Checked, which raises CheckedChanged
        /// and would call SetControls again.
        /// </summary>
        bool settingControls = false;

        public ScanTypeScreen(MainForm mainForm)
        {
            InitializeComponent();

            _mainForm = mainForm;

            BackColor = SystemColors.Window;

            // The handler is already attached, so this already runs SetControls. ndcChecked is set
            // directly because ValidateControls has not run yet.
            ndcCheckBox.Checked = true;
            SetControls();
            ndcChecked = true; 

            if (MainForm.forHipaa)
            {
                sdcCheckBox.Visible = false;
                sdcLabel.Visible = false;
                sdcNetCheckBox.Visible = false;
                ndcCheckBox.Text = "HIPAA Network Data Collector";
                ldcCheckBox.Text = "HIPAA Local Computer Data Collector";
                ndcCheckBox.Checked = true;
                ldcCheckBox.Checked = true;
            }
        }



        private void ndcCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        private void ldcCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        private void sdcCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        private void SetControls()
        {
            if (settingControls)
                return;
            settingControls = true;

            // The network-scan box is usable only while sdc is checked and is cleared otherwise.
            // When both ndc and sdc are checked, it is forced on and locked.
            sdcNetCheckBox.Enabled = sdcCheckBox.Checked;
            if (!sdcCheckBox.Checked)
            {
                sdcNetCheckBox.Enabled = false;
                sdcNetCheckBox.Checked = false;
            }
            if (ndcCheckBox.Checked && sdcCheckBox.Checked)
            {
                sdcNetCheckBox.Enabled = false;
                sdcNetCheckBox.Checked = true;
            }
            
            // The last SetWizardButtons argument is true only when ndc, ldc or sdc is checked;
            // sdcNet alone does not count.
            if (ndcCheckBox.Checked || ldcCheckBox.Checked || sdcCheckBox.Checked)
                _mainForm.SetWizardButtons(false, true, true, true);
            else
                _mainForm.SetWizardButtons(false, true, true, false);

            settingControls = false;
        }

        private void sdcNetCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }


        public bool ValidateControls()
        {
            ndcChecked = ndcCheckBox.Checked;
            ldcChecked = ldcCheckBox.Checked;
            sdcChecked = sdcCheckBox.Checked;
            // In HIPAA mode the hidden sdc box is ignored and sdc mirrors ldc.
            if (MainForm.forHipaa)
                sdcChecked = ldcChecked;
            sdcNetChecked = sdcNetCheckBox.Checked;
            return true;
        }

        /// <summary>
        /// Lets the user pick a .settings file and passes its path to MainForm.LoadSettingFromFile;
        /// cancelling does nothing.
        /// </summary>
        private void LoadSettings()
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "ND Settings files (*.settings)|*.settings";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string settingsFile = openFileDialog.FileName;

                    _mainForm.LoadSettingFromFile(settingsFile);
  
                }
            }
        }

        public void LoadSettings(List<string> flags)
        {
            // If reading or splitting the flag throws, the exception is swallowed and SetControls
            // still runs to reapply the box rules.
            try
            {
                string scanType = MainForm.GetFlagValue(flags, "-scantype");
                // The match is exact and case-sensitive, so "ndc,sdc" checks ndc and sdc and
                // clears ldc and sdcnet.
                List<string> scanTypeList = new List<string>(scanType.Split(','));

                if (scanTypeList.Contains("ndc"))
                    ndcCheckBox.Checked = true;
                else
                    ndcCheckBox.Checked = false;

                if (scanTypeList.Contains("ldc"))
                    ldcCheckBox.Checked = true;
                else
                    ldcCheckBox.Checked = false;

                if (scanTypeList.Contains("sdc"))
                    sdcCheckBox.Checked = true;
                else
                    sdcCheckBox.Checked = false;

                if (scanTypeList.Contains("sdcnet"))
                    sdcNetCheckBox.Checked = true;
                else
                    sdcNetCheckBox.Checked = false;
            }
            catch { }
            // This can override the loaded sdcnet value; for example, ndc with sdc forces it on.
            SetControls();
        }

        private void wifiCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            LoadSettings();
        }

        /// <summary>
        /// Appends the flag name and then its value, for example "-scantype" followed by "ndc,sdc".
        /// With nothing selected, the value is empty.
        /// </summary>
        public void AddFlags(List<string> flags)
        {
            List<string> scantypes = new List<string>();
            if (ndcChecked)
                scantypes.Add("ndc");
            if (ldcChecked)
                scantypes.Add("ldc");
            if (sdcChecked)
                scantypes.Add("sdc");
            if (sdcNetChecked)
                scantypes.Add("sdcnet");

            flags.Add("-scantype");
            flags.Add(String.Join(",", scantypes.ToArray()));
        }

       
 
    }
}
