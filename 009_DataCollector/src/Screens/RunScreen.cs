/*
 * Verify and Run: the output folder and file name of the archive, a comment for the run, the
 * skipped areas and the OU filter, and the buttons for the troubleshooting options and the pre-run
 * tests. ValidateControls copies the fields into outfolder, outfile and comment; AddFlags gives the
 * network collector the same folder and base name (so its .ndf lands where the packaging looks for
 * it) and the comment, and LoadSettings reads them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class RunScreen : UserControl
    {
        private MainForm _mainForm;
        public string outfolder = "";
        public string outfile = "";
        public string comment = "";

        public RunScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// Suggests the output name, and the folder unless one was already chosen or loaded. The
        /// troubleshooting options concern the network scan and the pre-run tests both network
        /// scans, so each button shows only for those.
        /// </summary>
        public void SetButtonsAndOutput(bool ndc, bool sdc, string outputPath, string outputBase, string ouFilter)
        {
            if (folderTextBox.Text == "") folderTextBox.Text = outputPath;
            fileTextBox.Text = outputBase;
            advancedButton.Visible = ndc;
            preTestButton.Visible = ndc || sdc;
            ouFilterLabel.Text = (ndc || sdc) && ouFilter != "" ? "Only these domains and OUs: " + ouFilter : "";
        }

        public void SetSkipMsg(string msg)
        {
            skipLabel.Text = msg;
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
        /// Copies the fields and returns an error message, or "" when the folder exists and the
        /// file name is usable on Windows.
        /// </summary>
        public string CheckFields()
        {
            outfolder = folderTextBox.Text.Trim();
            outfile = fileTextBox.Text.Trim();
            comment = commentTextBox.Text.Trim();
            if (outfolder == "")
                return "Enter the output folder.";
            if (!Directory.Exists(outfolder))
                return "The output folder '" + outfolder + "' does not exist.";
            if (outfile == "")
                return "Enter the output file name.";
            if (outfile.IndexOfAny("\\/:*?\"<>|".ToCharArray()) != -1)
                return "The output file name cannot contain any of these characters: \\ / : * ? \" < > |";
            return "";
        }

        public void AddFlags(List<string> flags)
        {
            // The packaging puts .zip (.hdf for HIPAA) on the name unless it ends so, and looks
            // for the .ndf under the name without it.
            string outbase = outfile;
            if (outbase.ToLower().EndsWith(MainForm.forHipaa ? ".hdf" : ".zip"))
                outbase = outbase.Substring(0, outbase.Length - 4);
            flags.Add("-outdir");
            flags.Add(outfolder);
            flags.Add("-outbase");
            flags.Add(outbase);
            if (comment != "")
            {
                flags.Add("-comment");
                flags.Add(comment);
            }
        }

        public void LoadSettings(List<string> flags)
        {
            folderTextBox.Text = MainForm.GetFlagValue(flags, "-outdir");
            fileTextBox.Text = MainForm.GetFlagValue(flags, "-outbase");
            commentTextBox.Text = MainForm.GetFlagValue(flags, "-comment");
        }

        private void advancedButton_Click(object sender, EventArgs e)
        {
            _mainForm.ShowAdvancedOptionsForm();
            _mainForm.SetSkipMsg();
        }

        private void preTestButton_Click(object sender, EventArgs e)
        {
            _mainForm.ShowPreTestForm();
        }
    }
}
