/*
 * Collects and checks the sign-in details for the scan on a wizard page. ValidateControls trims
 * the inputs, enforces the fields each mode needs and copies them into the public creds fields. In
 * domain mode it then runs a directory lookup on a BackgroundWorker, pumping UI messages until the
 * worker reports completion; an empty domain list means the sign-in failed. AddFlags and
 * LoadSettings write and read the same flag names, with the password stored encrypted, so a saved
 * run can restore the page. SetFirstTime fills defaults from the logon environment only if no
 * settings were loaded first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Utility;
using System.Management;
using System.Drawing;
using Utility.DomainController;
using System.IO;


namespace DataCollector.Screens {


    public partial class CredentialsScreen : UserControl {

        #region -----===== OBJECTS =====-----


        // parent container
        private MainForm _mainForm;


        #endregion


        #region -----===== VARIABLES =====-----


        /// <summary>
        /// Filled by ValidateControls from the trimmed text boxes once its field checks pass;
        /// credsDomain is emptied in workgroup mode.
        /// </summary>
        public string  credsUser   = "";
        public string  credsPwd    = "";
        public string  credsDomain = ""; 
        public string  domains     = "";
        /// <summary>
        /// Mirrors the workgroup radio button as of the last ValidateControls call.
        /// </summary>
        public bool    noDomain    = false;


        /// <summary>
        /// Replaced by DoWork on the worker thread and read by ValidateControls after its wait
        /// loop; an empty list is treated as a failed sign-in.
        /// </summary>
        public List<DcDomain> domainList = new List<DcDomain>();


        /// <summary>
        /// workRunning is set by the UI thread before the worker starts and cleared only in
        /// RunWorkerCompleted; workError holds the exception message from DoWork, and is empty when
        /// nothing was thrown.
        /// </summary>
        private bool   workRunning = false;
        private string workError   = "";


        // just a flag to track first time the screen is viewed
        private bool firstTime     = true;


        #endregion

        public CredentialsScreen(MainForm mainForm) {
            InitializeComponent();
            this._mainForm = mainForm;

            this.BackColor = SystemColors.Window;
            // Clears the message label's initial text, so the progress message only appears during
            // a credentials test.
            SetMsg("", Color.Black);
        }

        // radio button changes
        private void radioButtonCredsSpecify_CheckedChanged(object sender, EventArgs e) {
            SetDomain();
        }
        private void radioButtonNoDc_CheckedChanged(object sender, EventArgs e) {
            SetDomain();
        }
        /// <summary>
        /// The domain box is enabled only in domain mode, and the main form is told which mode is
        /// active. This runs on every radio change and after settings load, so the controls always
        /// follow the radio buttons.
        /// </summary>
        private void SetDomain(){
            labelDomain.Enabled = radioButtonDomain.Checked;
            credsDomainTextBox.Enabled = radioButtonDomain.Checked;
            _mainForm.SetDomainLabel(radioButtonDomain.Checked);
        }


        // validate
        public bool ValidateControls() {
            // Trimming writes back into the boxes, so a password of only spaces counts as empty.
            credsUserTextBox.Text = credsUserTextBox.Text.Trim();
            credsPwdTextBox.Text = credsPwdTextBox.Text.Trim();
            credsDomainTextBox.Text = credsDomainTextBox.Text.Trim();
            noDomain = radioButtonNoDomain.Checked;


            string msg;
            DialogResult dlgResult;


            // if have domain, check against requirements
            if (radioButtonDomain.Checked) {
                // these are required to proceed
                if (credsUserTextBox.Text == "" || credsPwdTextBox.Text == "" || credsDomainTextBox.Text == "") {
                    msg = "Username, Password, and Domain are required fields!";
                    _mainForm.ShowError("Invalid Input", msg);
                    return false;
                } // if missing
            } else {  // no domain, check differently
                // Workgroup mode needs only a username; a blank password is accepted once the user
                // answers Yes.
                if (credsUserTextBox.Text == "") {
                    msg = "Username is a required field!";
                    _mainForm.ShowError("Invalid Input", msg);
                    return false;
                } // if missing

                if (credsPwdTextBox.Text == "") {
                    dlgResult = MessageBox.Show("You did not enter a password. Are you sure you wish to proceed?", 
                        "No Password Specified", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (dlgResult == System.Windows.Forms.DialogResult.No) return false;
                }
            } // if-else credentials specific


            // fix common user error
            if (credsUserTextBox.Text.Contains(@"\")) {
                msg = @"Username should not contain a \ (backslash)." + Environment.NewLine +
                    @"Removing everything before the backslash.";
                _mainForm.ShowError("Invalid Input", msg);
                // Re-runs the whole validation on the shortened name, so the required-field and
                // credential checks apply to it too; that call's result is returned as is.
                this.credsUserTextBox.Text = MyUtility.GetStringAfter(credsUserTextBox.Text, @"\");
                return ValidateControls();
            }


            // save for use
            credsUser = credsUserTextBox.Text;
            credsPwd = credsPwdTextBox.Text;
            credsDomain = credsDomainTextBox.Text;


            // From here on credsPwd is never empty, even when a blank password was accepted in
            // workgroup mode.
            if (credsPwd == "") credsPwd = "boguspwd";
            if (radioButtonNoDomain.Checked) credsDomain = ""; 


            // validate credentials
            if (radioButtonDomain.Checked) {
                SetMsg("Testing credentials and gathering Domain/OU listings, please be patient...", Color.RoyalBlue); 
                workRunning = true;
                workError = "";

                // Changes the wizard buttons while the test runs; all four are passed true again
                // once the worker finishes.
                _mainForm.SetWizardButtons(true, false, true, false);
                this.backgroundWorker1.RunWorkerAsync();
                // RunWorkerCompleted is delivered through the UI message queue and is the only
                // place that clears workRunning. Without Application.DoEvents this loop would
                // never end. Polling every 250 ms keeps the screen responsive during the lookup.
                while (workRunning) {
                    System.Threading.Thread.Sleep(250);
                    Application.DoEvents();
                }
                SetMsg("", Color.Black);
                _mainForm.SetWizardButtons(true, true, true, true);

                // No domains returned means failure: the exception text from DoWork is shown when
                // there was one, otherwise a generic credentials message.
                if (domainList.Count < 1) {
                    if (workError == "") {
                        _mainForm.ShowError("Authentication Error", "The specified credentials are not valid to access the Domain Controller and Active Directory!");
                    } else {
                        _mainForm.ShowError("Authentication Error", this.workError);
                    }
                    return false;
                } // if nodomain count
            } // if domain checked


            return true;
        } // method : ValidateControls


        private void SetMsg(string msg, Color foreColor) {
            msgLabel.Text = msg;
            msgLabel.ForeColor = foreColor;
        }


        /// <summary>
        /// Appends flag/value pairs: the user name, the password passed through EncryptionUtil, and
        /// the domain (also as the collector's -addc) only in domain mode. -ad is added only when
        /// domain mode is on and NdSettings.skipAd is not set.
        /// </summary>
        public void AddFlags(List<string> flags) {
            flags.Add("-credsuser");
            flags.Add(credsUserTextBox.Text);

            flags.Add("-credsepwd");
            string encrypted = EncryptionUtil.Encrypt(credsPwdTextBox.Text);
            flags.Add(encrypted);

            if (radioButtonDomain.Checked) {
                flags.Add("-credsdomain");
                flags.Add(credsDomainTextBox.Text);
                // the collector reaches the directory where the credential test did, through the
                // typed domain (a serverless bind finds no controller under Mono)
                flags.Add("-addc");
                flags.Add(credsDomainTextBox.Text);
            } // if

            if (radioButtonDomain.Checked && !NdSettings.skipAd) flags.Add("-ad");
        }


        // save / load on change to dc
        private void radioButtonCredsCurrent_CheckedChanged(object sender, EventArgs e) {
            SetDomain();
        }
        /// <summary>
        /// Restores the page from saved flags. Clearing firstTime first keeps SetFirstTime from
        /// later overwriting these values with environment defaults.
        /// </summary>
        public void LoadSettings(List<string> flags) {
            try {
                firstTime = false;

                string credsuser = MainForm.GetFlagValue(flags, "-credsuser");
                string credsepwd = MainForm.GetFlagValue(flags, "-credsepwd");
                string credspwd = MainForm.GetFlagValue(flags, "-credspwd");
                string credsdomain = MainForm.GetFlagValue(flags, "-credsdomain");


                credsUserTextBox.Text = credsuser;
                credsDomainTextBox.Text = credsdomain;
                // An encrypted password takes priority over the plain -credspwd value; if
                // decryption throws, the password box keeps its earlier text.
                if (credsepwd != "") {
                    try {
                        credsPwdTextBox.Text = EncryptionUtil.Decrypt(credsepwd);                        
                    } catch {
                    }
                } else credsPwdTextBox.Text = credspwd;


                // An empty saved domain selects workgroup mode and any other value selects domain
                // mode. Any exception in this block is ignored, and SetDomain still runs
                // afterwards.
                if (credsdomain == "") radioButtonNoDomain.Checked = true; else radioButtonDomain.Checked = true;
            } catch {
            }


            SetDomain();
        }



        /// <summary>
        /// Runs on a thread-pool thread, so it must not touch controls; DoWork uses only the fields
        /// copied in ValidateControls.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e) {
            DoWork();
        }


        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            workRunning = false;
        }


        /// <summary>
        /// Clears the previous results, then replaces domainList with what the lookup returns. If
        /// the lookup throws, the list stays empty and the message is kept in workError for
        /// ValidateControls to show.
        /// </summary>
        private void DoWork() {
            this.workError = "";
            domainList.Clear();

            #region test connection and get list of domains
            try {
                domainList = DcUtilities.GetDomainsAndOus(credsUser, credsPwd, credsDomain, false, true);
            } catch (Exception ex) {
                workError = ex.Message;
            } // try-catch ds test
            #endregion
        } // method : DoWork


        /// <summary>
        /// Toggling only masks or reveals the characters; the text itself is unchanged.
        /// </summary>
        private void showCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (showCheckBox.Checked) credsPwdTextBox.UseSystemPasswordChar = false; else credsPwdTextBox.UseSystemPasswordChar = true;
        }

        /// <summary>
        /// Applies its defaults once, and not at all after LoadSettings. A non-empty USERDNSDOMAIN
        /// environment variable selects domain mode and fills the domain box with its value;
        /// otherwise workgroup mode is chosen.
        /// </summary>
        public void SetFirstTime() {
            if (!firstTime) return;
            firstTime = false;

            string udd = Environment.GetEnvironmentVariable("USERDNSDOMAIN");
            if (!string.IsNullOrEmpty(udd)) {
                radioButtonDomain.Checked = true;
                labelDomain.Text = "Domain:";
                credsDomainTextBox.Text = udd;
            } else {
                radioButtonNoDomain.Checked = true;
            }
        } // method: SetFirstTime


        // helpers
        public static string GetWorkGroup() {
            #region workgroup from system logic
            try {
                // Reads the Workgroup property of this machine's Win32_ComputerSystem WMI
                // instance; a WMI failure or a null value falls through to the default below.
                ManagementObject computerSystem = new ManagementObject(string.Format("Win32_ComputerSystem.Name='{0}'", Environment.MachineName));
                object prop = computerSystem["Workgroup"];
                if (prop != null) return prop.ToString().Trim();
            } catch { }
            #endregion


            return "WORKGROUP"; // fallback is WORKGROUP
        } // method: GetWorkGroup


    } // class : CredentialsScreen
} // namespace : DataCollector.Screens
