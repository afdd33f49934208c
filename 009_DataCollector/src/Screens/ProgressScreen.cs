/*
 * Collection Progress: one status line per running collector, filled from the collectors'
 * messages ("AD:...", "NET:...", "INTERNET:...", "LDC:...", "SDC:...") that MainForm.WndProc
 * passes on, and the buttons that ask MainForm to cancel the run or to wrap it up early.
 */
using System;
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class ProgressScreen : UserControl
    {
        private MainForm _mainForm;

        public ProgressScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// Shows a status line only for the collectors this run starts; both network scan types
        /// run the network collector.
        /// </summary>
        public void SetScreen(bool ndc, bool ldc, bool sdc, bool sdcNet, bool wantMbsa)
        {
            ndcLabel.Visible = ndcStatusLabel.Visible = ndc || sdcNet;
            ndcLabel.Text = wantMbsa ? "Network (with MBSA):" : "Network:";
            ldcLabel.Visible = ldcStatusLabel.Visible = ldc;
            sdcLabel.Visible = sdcStatusLabel.Visible = sdc;
        }

        public void SetNdfGeneration()
        {
            msgLabel.Text = "Generating the output files, please wait...";
            cancelButton.Enabled = false;
            wrapButton.Enabled = false;
        }

        public void Reset()
        {
            ndcStatusLabel.Text = ldcStatusLabel.Text = sdcStatusLabel.Text = "";
            msgLabel.Text = "";
            cancelButton.Enabled = true;
            wrapButton.Enabled = true;
        }

        /// <summary>
        /// Shows the text of a WM_COPYDATA message on the line of the collector its prefix names;
        /// the network collector's parts (AD, NET, INTERNET, ...) share the network line.
        /// </summary>
        public void UpdateProgressWithMessage(Message m)
        {
            if (m.Msg != MainForm.WM_COPYDATA) return;
            MainForm.COPYDATASTRUCT cds = (MainForm.COPYDATASTRUCT)m.GetLParam(typeof(MainForm.COPYDATASTRUCT));
            string text = cds.lpData;
            if (text == null) return;
            if (text.StartsWith("SDC:")) sdcStatusLabel.Text = text.Substring(4);
            else if (text.StartsWith("LDC:")) ldcStatusLabel.Text = text.Substring(4);
            else ndcStatusLabel.Text = text;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            _mainForm.cancelCollection = true;
            cancelButton.Enabled = false;
            wrapButton.Enabled = false;
        }

        private void wrapButton_Click(object sender, EventArgs e)
        {
            _mainForm.wrapItUp = true;
            cancelButton.Enabled = false;
            wrapButton.Enabled = false;
        }
    }
}
