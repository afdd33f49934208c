/*
 * Shows the last wizard page. SetControls fills in the output folder, shows or hides the summary
 * button and, for a run that was ended early, puts in a longer partial-data message. The Open
 * Folder button and the summary button both go through the owning MainForm: the first calls its
 * OpenFolder, and the second reads the output archive's path from its runScreen.
 */
using System;
using System.Windows.Forms;
using DataCollector.Screens;

namespace DataCollector.Screens
{
    public partial class FinishedScreen : UserControl
    {
        private MainForm _mainForm;
        public FinishedScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            _mainForm.OpenFolder();
        }

        public void SetControls(String folder, Boolean summaryButtonVisible, Boolean wrapItUp)
        {
            labelFinalOutput.Text = folder;
            summaryButton.Visible = summaryButtonVisible;
            // The early-end message needs a taller label, growing from 38 to 58 pixels, so the
            // output panel moves down from 55 to 88 to stay clear of it.
            if (wrapItUp)
            {
                outputPanel.Location = new System.Drawing.Point(15, 88);
                msgLabel.Text = "The data collection process has been successfully ended, and file(s) with the partial data have been generated. Please be aware that reports created from this data may have missing sections or may otherwise contain incomplete information as the collection process did not fully finish.";
                msgLabel.Size = new System.Drawing.Size(381, 58);
            }
        }

        private void summaryButton_Click(object sender, EventArgs e)
        {
            string report = "";
            ResultsSummaryForm form = new ResultsSummaryForm();
            // The archive FinalZipAndCopy made: the chosen name in the chosen folder, with .zip
            // (.hdf for HIPAA) put on unless the name ends so.
            string ext = MainForm.forHipaa ? ".hdf" : ".zip";
            string file = System.IO.Path.Combine(_mainForm.runScreen.outfolder, _mainForm.runScreen.outfile);
            if (!file.ToLower().EndsWith(ext)) file += ext;
            form.LoadNdf(file, ref report);
            // The summary dialog opens only when LoadNdf leaves report empty; otherwise nothing is
            // shown.
            if (report == "")
            {
                form.BringToFront();
                SendToBack();
                form.ShowDialog();
            }
        }
    }
}
