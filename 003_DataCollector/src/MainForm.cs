/*
 * Runs the collector wizard. A column of step labels maps each screen index to one of the screen
 * controls docked in WizardPanel, and Next/Back move through that list, validating the current
 * screen before advancing. When the Collection Progress step is reached, the chosen options are
 * written to run.ndp and up to three background threads start the network, local and security
 * collectors. A 250 ms timer polls those threads, and WndProc hands progress window messages to
 * the progress screen. When the threads end, the operator cancels, or a wrap-up completes, the
 * outputs are zipped or copied to the chosen folder and the Finish step is shown. Static fields
 * carry the options to the static thread entry points and to the wrap-up thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Threading;

using System.Xml.Serialization;

using NetworkDetectiveDll;
using Utility.DomainController;
using Utility;

namespace DataCollector
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Only passed to the version check form, as its last argument.
        /// </summary>
        private const int ipCountForWarning = 2000;

        /// <summary>
        /// Picks which screen handles the Local Domains step. With true, advancedDomainsScreen and
        /// its OU confirmation dialog are used; otherwise localDomainsScreen is used.
        /// </summary>
        private bool useAdvDomainScreen = true;
        private AdvancedForm advancedForm;
        private PreTestForm preTestForm;

		/// <summary>
		/// Copies of the scan-type choices, taken in StartCollectionWrapper. They are static so the
		/// static WrapItUp method, running on its own thread, can decide which collectors to wait
		/// for.
		/// </summary>
		private static bool ndcChecked = false;
		private static bool ldcChecked = false;
		private static bool sdcChecked = false;
		private static bool sdcNetChecked = false;
		private static bool wifiChecked = false;
		/// <summary>
		/// Argument lists for the collectors, static because the static thread entry points read
		/// them. Each holds the full option list while run.ndp is written, then is replaced by a
		/// short -file/-guipid list before its thread starts.
		/// </summary>
		private static List<string> ndfFlags = new List<string>();
		private static List<string> ldfFlags = new List<string>();
        private static List<string> sdfFlags = new List<string>();
		private string updatePage = "";
        public static string comment = "";

        /// <summary>
        /// Read by StartLdcCollection on the local collector thread. folderBase is set to empty
        /// before that thread starts. localName is the machine name plus, when it could be read, a
        /// MAC address, as built by SetLocalName.
        /// </summary>
        public static string folderBase = "";
        public static string localName = "";

		/// <summary>
		/// Read by the collection timer: cancelCollection skips the final zip and ends the run, and
		/// wrapItUp switches it to the wrap-up path. Restart clears all four.
		/// </summary>
		public bool cancelCollection = false;
        public bool wrapItUp = false;
        public bool wrapUpInProgress = false;
        /// <summary>
        /// Static because the background WrapItUp sets it when it returns, and the collection timer
        /// polls it.
        /// </summary>
        public static bool wrapUpFinished = false;
		private Thread ndcThread;
		private Thread ldcThread;
        private Thread sdcThread;

        /// <summary>
        /// Window message ids that WndProc forwards, together with WM_COPYDATA, to the progress
        /// screen. Any other id goes only to the base handler.
        /// </summary>
        public const int RF_PROGRESSBAR_AD = 41251;
        public const int RF_PROGRESSBAR_MBSA = 41253;
        public const int RF_PROGRESSBAR_WHOIS = 41254;
        public const int RF_PROGRESSBAR_SQL = 41255;
        public const int RF_PROGRESSBAR_EL = 41256;
        public const int RF_PROGRESSBAR_MBSA2 = 41257;
        public const int RF_PROGRESSBAR_NET = 41264;

        public const int RF_PROGRESSBAR_NET2 = 41265;
        public const int RF_PROGRESSBAR_INTERNET = 41266;
        public const int RF_PROGRESSBAR_SD = 41267;

        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Managed layout of the Win32 COPYDATASTRUCT carried by WM_COPYDATA. The Ansi charset and
        /// the LPStr marshalling of lpData mean the payload is read as a narrow null-terminated
        /// string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// Builds every screen once and keeps them all in WizardPanel, docked to fill it. SetScreen
        /// later shows only one by toggling visibility, so each screen keeps its entered values
        /// while the operator moves back and forth.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // Set before any screen is built; the network and security collectors are later given
            // this folder as their working folder.
            NdSettings.cwd = Path.GetDirectoryName(Application.ExecutablePath);

            // localName must exist before output file names are formed.
            SetLocalName();

            scanTypeScreen = new Screens.ScanTypeScreen(this);
            scanTypeScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(scanTypeScreen);

            credentialsScreen = new Screens.CredentialsScreen(this);
            credentialsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(credentialsScreen);

            localDomainsScreen = new Screens.LocalDomainsScreen(this);
            localDomainsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(localDomainsScreen);

            externalDomainsScreen = new Screens.ExternalDomainsScreen(this);
            externalDomainsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(externalDomainsScreen);

            ipRangesScreen = new Screens.IpRangesScreen(this);
            ipRangesScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(ipRangesScreen);

            mbsaScreen = new Screens.MbsaScreen(this);
            mbsaScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(mbsaScreen);

            snmpScreen = new Screens.SnmpScreen(this);
            snmpScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(snmpScreen);

            progressScreen = new Screens.ProgressScreen(this);
            progressScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(progressScreen);

            runScreen = new Screens.RunScreen(this);
            runScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(runScreen);

            userControlTestsScreen = new Screens.UserControlTestsScreen(this);
            userControlTestsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(userControlTestsScreen);

            canceledScreen = new Screens.CanceledScreen(this);
            canceledScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(canceledScreen);

            finishedScreen = new Screens.FinishedScreen(this);
            finishedScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(finishedScreen);

            wrapItUpScreen = new Screens.WrapItUpScreen(this);
            wrapItUpScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(wrapItUpScreen);

            advancedDomainsScreen = new Screens.AdvancedDomainsScreen(this);
            advancedDomainsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(advancedDomainsScreen);

            advancedForm = new AdvancedForm(this);

            this.Text = "Network Detective Data Collector - " + Version.version + " (running on .NET version " + Environment.Version.ToString() + ")";
            // The version check link is shown only for builds whose version string does not
            // contain "beta".
            bool test = Version.version.Contains("beta");
            if (!test)
            {
                versionLinkLabel.Visible = true;
            }
            // Builds the initial step list so that screenIndex 0 has a label to show.
            SetOptions();

            bool isAdmin = false;
            string message = "";
            // Without admin rights the operator may still continue; answering No ends the process
            // immediately.
            MyUtility.CheckAdminRights(ref isAdmin, ref message);

            if (!isAdmin)
            {
                DialogResult result = MessageBox.Show("Attention:  Running without Admin rights!" + Environment.NewLine
                    + Environment.NewLine
                    + "It appears you are running this without Admin rights, which may limit the information that will be collected, including the ability to gather information from MBSA."
                    + Environment.NewLine 
                    + Environment.NewLine
                    + "Are you sure you wish to continue?", "Warning", MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                    Environment.Exit(0);
                    
            }
        }

        public void ShowError(string title, string message)
        {
            MessageBox.Show(this, message, title);
        }

        /// <summary>
        /// Rebuilds optionLabels, the list that screenIndex indexes, and lays the visible labels
        /// out 20 pixels apart starting at y = 32. On screen 0 the list is only Scan Type, Scan
        /// Options, Verify and Run, Collection Progress and Finish, because the middle steps depend
        /// on scan types not yet chosen. On screen 1 it is rebuilt from those choices. Example with
        /// ndcChecked: scanTypeLabel 32, credentialsLabel 52, localDomainLabel 72,
        /// externalDomainsLabel 92, ipRangeLabel 112, snmpLabel 132, mbsaLabel 152, runLabel 172,
        /// progressLabel 192, finishLabel 212.
        /// </summary>
        public void SetOptions()
        {
            optionLabels.Clear();
            int yLoc = 32;
            int inc = 20;

            HideAllOptions();

            scanTypeLabel.Location = new Point(16, yLoc);
            scanTypeLabel.Visible = true;
            optionLabels.Add(scanTypeLabel);
            yLoc += inc;

            if (screenIndex == 0)
            {
                // Every step label except Scan Type is greyed here. SetScreen enables each label
                // as its step is reached, so enabled labels mark the steps already visited.
                DisableAllOptions();

                scanOptionsLabel.Location = new Point(16, yLoc);
                scanOptionsLabel.Visible = true;
                optionLabels.Add(scanOptionsLabel);
                yLoc += inc;
            }
            else if (screenIndex == 1)
            {
                if (scanTypeScreen.ndcChecked)
                {
                    credentialsLabel.Location = new Point(16, yLoc);
                    credentialsLabel.Visible = true;
                    optionLabels.Add(credentialsLabel);
                    yLoc += inc;

                    localDomainLabel.Location = new Point(16, yLoc);
                    localDomainLabel.Visible = true;
                    optionLabels.Add(localDomainLabel);
                    yLoc += inc;

                    externalDomainsLabel.Location = new Point(16, yLoc);
                    externalDomainsLabel.Visible = true;
                    optionLabels.Add(externalDomainsLabel);
                    yLoc += inc;

                    ipRangeLabel.Location = new Point(16, yLoc);
                    ipRangeLabel.Visible = true;
                    optionLabels.Add(ipRangeLabel);
                    yLoc += inc;

                    snmpLabel.Location = new Point(16, yLoc);
                    snmpLabel.Visible = true;
                    optionLabels.Add(snmpLabel);
                    yLoc += inc;

                    mbsaLabel.Location = new Point(16, yLoc);
                    mbsaLabel.Visible = true;
                    optionLabels.Add(mbsaLabel);
                    yLoc += inc;
                }
                else if (scanTypeScreen.sdcNetChecked)
                {
                    credentialsLabel.Location = new Point(16, yLoc);
                    credentialsLabel.Visible = true;
                    optionLabels.Add(credentialsLabel);
                    yLoc += inc;

                    localDomainLabel.Location = new Point(16, yLoc);
                    localDomainLabel.Visible = true;
                    optionLabels.Add(localDomainLabel);
                    yLoc += inc;

                    ipRangeLabel.Location = new Point(16, yLoc);
                    ipRangeLabel.Visible = true;
                    optionLabels.Add(ipRangeLabel);
                    yLoc += inc;
                }

                // Checked after either branch, so a security scan combined with a network scan
                // shows its user control tests last, just before Verify and Run.
                if (scanTypeScreen.sdcChecked)
                {
                    userControlTestsLabel.Location = new Point(16, yLoc);
                    userControlTestsLabel.Visible = true;
                    optionLabels.Add(userControlTestsLabel);
                    yLoc += inc;
                }
            }

            runLabel.Location = new Point(16, yLoc);
            runLabel.Visible = true;
            optionLabels.Add(runLabel);
            yLoc += inc;

            progressLabel.Location = new Point(16, yLoc);
            progressLabel.Visible = true;
            optionLabels.Add(progressLabel);
            yLoc += inc;

            finishLabel.Location = new Point(16, yLoc);
            finishLabel.Visible = true;
            optionLabels.Add(finishLabel);
        }

        public void HideAllOptions()
        {
            scanTypeLabel.Visible = false;
            scanOptionsLabel.Visible = false;

            credentialsLabel.Visible = false;
            localDomainLabel.Visible = false;
            externalDomainsLabel.Visible = false;
            ipRangeLabel.Visible = false;
            snmpLabel.Visible = false;
            mbsaLabel.Visible = false;
            userControlTestsLabel.Visible = false;

            runLabel.Visible = false;

            progressLabel.Visible = false;
            finishLabel.Visible = false;
        }

        public void DisableAllOptions()
        {
            scanOptionsLabel.Enabled = false;

            credentialsLabel.Enabled = false;
            localDomainLabel.Enabled = false;
            externalDomainsLabel.Enabled = false;
            ipRangeLabel.Enabled = false;
            snmpLabel.Enabled = false;
            mbsaLabel.Enabled = false;
            userControlTestsLabel.Enabled = false;

            runLabel.Enabled = false;

            progressLabel.Enabled = false;
            finishLabel.Enabled = false;
        }

        public void SetWizardButtons(bool backButtonVisible, bool backButtonEnabled, bool nextButtonVisible, bool nextButtonEnabled)
        {
            backButton.Visible = backButtonVisible;
            backButton.Enabled = backButtonEnabled;
            nextButton.Visible = nextButtonVisible;
            nextButton.Enabled = nextButtonEnabled;
        }

        /// <summary>
        /// Validates the current step, identified by the text of its label in optionLabels, and
        /// only then advances screenIndex. A failed validation or a declined dialog returns without
        /// moving. Once the button reads Done, the click exits the process.
        /// </summary>
        private void nextButton_Click(object sender, EventArgs e)
        {
            if (nextButton.Text == "Done")
            {
                Environment.Exit(0);
            }

            // The last entry is Finish, which has no step after it.
            if (screenIndex >= optionLabels.Count - 1)
                return;

            Label optionLabel = optionLabels[screenIndex];

            if (optionLabel.Text == "Scan Type")
            {
                if (!scanTypeScreen.ValidateControls())
                    return;

                if (scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked)
                {
                    // The domain controller warning applies only to scans run on the network
                    // collector thread, and it is skipped in NdSettings.testmode.
                    if (!DcUtilities.CheckIfDomainController() && !NdSettings.testmode)
                    {
                        DialogResult result = MessageBox.Show("Attention:  This system is not a Domain Controller!" + Environment.NewLine
                        + Environment.NewLine
                        + "The DalbeTro Network Detective Data Collector works best when run from the primary Domain Controller with administrative access to Active Directory."
                        + Environment.NewLine
                        + "Running from this system may return limited information."
                        + Environment.NewLine
                        + Environment.NewLine
                        + "Are you sure you wish to continue?", "Warning", MessageBoxButtons.YesNo);
                        if (result == DialogResult.No)
                            return;
                    }
                }
            }
            else if (optionLabel.Text == "Credentials")
            {
                if (!credentialsScreen.ValidateControls())
                    return;
            }
            else if (optionLabel.Text == "Local Domains")
            {
                if (useAdvDomainScreen)
                {
                    if (!advancedDomainsScreen.ValidateControls())
                        return;
                    // When not every domain is selected, the operator must confirm the OU list;
                    // cancelling that dialog keeps the wizard on this step.
                    if (!advancedDomainsScreen.WantAllDomains())
                    {
                        OuConfirmationForm ouConfirmationForm = new OuConfirmationForm();
                        ouConfirmationForm.LoadValues(advancedDomainsScreen.GetOuList());
                        ouConfirmationForm.ShowDialog();
                        if (ouConfirmationForm.DialogResult == DialogResult.Cancel)
                            return;
                    }
                }
                else
                {
                    if (!localDomainsScreen.ValidateControls())
                        return;
                }
            }
            else if (optionLabel.Text == "External Domains")
            {
                if (!externalDomainsScreen.ValidateControls())
                    return;
            }
            else if (optionLabel.Text == "IP Ranges")
            {
                if (!ipRangesScreen.ValidateControls())
                    return;
            }
            else if (optionLabel.Text == "User Control Tests")
            {
                if (!userControlTestsScreen.ValidateControls())
                    return;
            }
            else if (optionLabel.Text == "Verify and Run")
            {
                if (!runScreen.ValidateControls())
                    return;
            }
            else if (optionLabel.Text == "Collection Progress")
            {
            }

            // movingBackwards is cleared so that SetScreen skips an N/A step forward and starts
            // collection on reaching Collection Progress.
            screenIndex += 1;
            movingBackwards = false;
            SetScreen();
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            // Back never validates and cannot go below screen 0.
            if (screenIndex <= 0)
                return;

            screenIndex -= 1;
            movingBackwards = true;
            SetScreen();
        }

        private void HideAllScreens()
        {
            advancedDomainsScreen.Visible = false;
            scanTypeScreen.Visible = false;
            credentialsScreen.Visible = false;
            localDomainsScreen.Visible = false;
            externalDomainsScreen.Visible = false;
            ipRangesScreen.Visible = false;
            mbsaScreen.Visible = false;
            snmpScreen.Visible = false;
            progressScreen.Visible = false;
            runScreen.Visible = false;
            userControlTestsScreen.Visible = false;
            canceledScreen.Visible = false;
            finishedScreen.Visible = false;
            wrapItUpScreen.Visible = false;
        }

        /// <summary>
        /// Shows the screen for screenIndex and sets the title, marker dot and buttons from its
        /// label. The label list is rebuilt only at screen 0 and on a forward arrival at screen 1.
        /// Going back to screen 1 therefore keeps the steps chosen earlier, while a changed scan
        /// type takes effect on the next forward move from screen 0.
        /// </summary>
        private void SetScreen()
        {
            // Reset on every call because Verify and Run and Finish change the text, and
            // nextButton_Click exits when the text is Done.
            SetNextButtonText("Next");

            HideAllScreens();

            if (screenIndex == 0)
                backButton.Visible = false;
            else
                backButton.Visible = true;

            if (screenIndex == 0 || (screenIndex == 1 && !movingBackwards))	
                SetOptions();

            Label optionLabel = optionLabels[screenIndex];
            // The marker dot is placed 2 pixels below the top of the current label.
            dotLabel.Location = new Point(4, optionLabel.Location.Y + 2);
            optionLabel.Enabled = true;

            titleLabel.Text = optionLabel.Text;

            wizardFirstPanel.Visible = false;
            wizardRunPanel.Visible = false;

            if (optionLabel.Text == "Scan Type")
            {
                wizardFirstPanel.Visible = true;
                scanTypeScreen.Visible = true;
            }
            else if (optionLabel.Text == "Credentials")
            {
                credentialsScreen.Visible = true;
            }
            else if (optionLabel.Text == "Local Domains")
            {
                if (useAdvDomainScreen)
                {
                    advancedDomainsScreen.SetDomains(credentialsScreen.domainList);
                    advancedDomainsScreen.Visible = true;
                }
                else
                {
                    localDomainsScreen.SetDomains(credentialsScreen.domains);
                    localDomainsScreen.Visible = true;
                }
            }
            else if (optionLabel.Text == "Local Domains (N/A)")
            {
                // A step turned off by SetDomainLabel is skipped in the direction of travel by
                // recursing. For example, moving forward from Credentials at index 1 lands on
                // index 2, which is N/A, so index 3, External Domains, is shown instead.
                if (movingBackwards)
                    screenIndex -= 1;
                else
                    screenIndex += 1;

                SetScreen();
            }
            else if (optionLabel.Text == "External Domains")
            {
                externalDomainsScreen.Visible = true;
            }
            else if (optionLabel.Text == "IP Ranges")
            {
                ipRangesScreen.Visible = true;
            }
            else if (optionLabel.Text == "SNMP Information")
            {
                snmpScreen.Visible = true;
            }
            else if (optionLabel.Text == "MBSA")
            {
                mbsaScreen.Visible = true;
            }
            else if (optionLabel.Text == "User Control Tests")
            {
                userControlTestsScreen.Visible = true;
            }
            else if (optionLabel.Text == "Verify and Run")
            {
                wizardRunPanel.Visible = true;
                SetNextButtonText("Start");

                // oldWayMakeZip is true only for the network scan, while newWayMakeZip is also
                // true for sdcNet. RunScreen receives both, along with the suggested output path.
                bool oldWayMakeZip = scanTypeScreen.ndcChecked;
                bool newWayMakeZip = false;
                if (scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked)
                    newWayMakeZip = true;

                string cwd = NdSettings.cwd;
                // The suggested output is a zip on the desktop, named from the first selected
                // domain (or a no-domain marker) and the current date formatted as yyyyMMdd.
                string financialFile = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                DateTime now = DateTime.Now;
                string secondPart = string.Format("{0:yyyyMMdd}", now);

                if (scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked)
                {
                    if (useAdvDomainScreen)
                    {
                        if (credentialsScreen.noDomain)
                            financialFile = financialFile + "\\NetworkDetective-nodomain-" + secondPart + ".zip";
                        else
                            financialFile = financialFile + "\\NetworkDetective-" + advancedDomainsScreen.firstDomain + "-" + secondPart + ".zip";
                    }
                    else
                    {
                        if (localDomainsScreen.domain == "")
                            financialFile = financialFile + "\\NetworkDetective-nodomain-" + secondPart + ".zip";
                        else
                            financialFile = financialFile + "\\NetworkDetective-" + localDomainsScreen.domain + "-" + secondPart + ".zip";
                    }
                }
                else
                {
                    // Without a network scan, the name is built from the machine name, the MAC
                    // address and the date. If GetMacAddress throws, the catch leaves only the
                    // desktop path plus the machine name, with no date or extension.
                    financialFile = financialFile + "\\" + Environment.MachineName;
                    try
                    {
                        string address = GetMacAddress();
                        financialFile = financialFile + "-" + address + "-" + secondPart + ".zip";
                    }
                    catch { }
                }

                runScreen.SetButtonsAndOutput(oldWayMakeZip, newWayMakeZip, cwd, financialFile);

                runScreen.Visible = true;
            }
            else if (optionLabel.Text == "Collection Progress")
            {
                // After a wrap-up request, this same step shows the wrap-up screen instead;
                // collectionTimer_Tick calls SetScreen to get here.
                if (wrapItUp)
                {
                    titleLabel.Text = "Wrapping up data collection…";
                    wrapItUpScreen.Visible = true;
                }
                else
                {
                    nextButton.Enabled = false;
                    backButton.Enabled = false;

                    progressScreen.SetScreen(scanTypeScreen.ndcChecked, scanTypeScreen.ldcChecked, scanTypeScreen.sdcChecked, scanTypeScreen.sdcNetChecked, mbsaScreen.wantMbsa);
                    progressScreen.Visible = true;

                    // Collection starts only on a forward arrival, and Back and Next are disabled
                    // for the duration of the run.
                    if (!movingBackwards)
                        StartCollectionWrapper();
                }
            }
            else if (optionLabel.Text == "Finish")
            {
                backButton.Visible = false;
                SetNextButtonText("Done");

                // cancelCollection selects the canceled screen. Otherwise the finished screen
                // receives the output folder, the network scan choice and the wrapItUp flag.
                if (cancelCollection)
                {
                    titleLabel.Text = "Collection Canceled";
                    canceledScreen.Visible = true;
                }
                else
                {
                    finishedScreen.SetControls(runScreen.folderBase, scanTypeScreen.ndcChecked, wrapItUp);
                    finishedScreen.Visible = true;
                }

                nextButton.Enabled = true;
            }
        }

        /// <summary>
        /// Changes the label text, which is the key that SetScreen and nextButton_Click dispatch
        /// on. Without a domain, the step therefore becomes Local Domains (N/A) and is skipped.
        /// </summary>
        public void SetDomainLabel(bool withDomain)
        {
            if (withDomain)
            {
                localDomainLabel.Text = "Local Domains";
                localDomainLabel.Font = new Font("Microsoft Sans Serif", 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
            }
            else
            {
                localDomainLabel.Text = "Local Domains (N/A)";
                localDomainLabel.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Italic, GraphicsUnit.Point, 0);
            }
        }

        public void SetNextButtonText(string text)
        {
            nextButton.Text = text;
        }


        /// <summary>
        /// Settings are copied into NdSettings only when the dialog closes with OK. GetNdfFlags
        /// reads them later, when the collector arguments are built.
        /// </summary>
        public void ShowAdvancedOptionsForm()
        {
            advancedForm.SetChecks();
            advancedForm.ShowDialog();

            if (advancedForm.DialogResult == DialogResult.OK)
            {
                NdSettings.nolog = advancedForm.nolog;
                NdSettings.skipDc = advancedForm.skipDc;
                NdSettings.skipAdComputers = advancedForm.skipAdComputers;
                NdSettings.skipEventlogs = advancedForm.skipEventlogs;
                NdSettings.skipInternet = advancedForm.skipInternet;
                NdSettings.skipNetwork = advancedForm.skipNetwork;
                NdSettings.skipSpeedChecks = advancedForm.skipSpeedChecks;
                NdSettings.skipSqlServers = advancedForm.skipSqlServers;
                NdSettings.skipWhoIs = advancedForm.skipWhoIs;
            }

            this.Focus();
            this.BringToFront();
        }

        /// <summary>
        /// One dialog instance is created on first use and then reused. The IP ranges and
        /// credentials are pushed into it again before every showing, so it always sees the current
        /// values.
        /// </summary>
        public void ShowPreTestForm()
        {
            if (preTestForm == null)
                preTestForm = new PreTestForm();

            preTestForm.SetIpRangeList(ipRangesScreen.ipRangeList);

            if (useAdvDomainScreen)
                preTestForm.UpdateValues(credentialsScreen.user, credentialsScreen.pwd, credentialsScreen.noDomain, advancedDomainsScreen.treeControl.allDomains, advancedDomainsScreen.treeControl.selectedDomainList);
            else
                preTestForm.UpdateValues(credentialsScreen.user, credentialsScreen.pwd, credentialsScreen.noDomain, localDomainsScreen.allDomains, localDomainsScreen.selectedDomains);

            preTestForm.ShowDialog();
        }

        /// <summary>
        /// Ticks every 250 ms during collection or wrap-up and decides when to leave the progress
        /// step. On the normal path it waits until no collector thread is alive, then zips or
        /// copies the output, advances to Finish and stops the threads; a cancel skips the zip. A
        /// wrap-up request leaves this path: it shows the wrap-up screen, starts WrapItUp on its
        /// own thread and restarts the timer, so later ticks take the first branch and wait for
        /// wrapUpFinished.
        /// </summary>
        private void collectionTimer_Tick(object sender, EventArgs e)
        {
            if (wrapUpInProgress)
            {
                if (cancelCollection || wrapUpFinished)
                {
                    collectionTimer.Stop();

                    if (!cancelCollection) FinalZipAndCopy();
                    screenIndex += 1;
                    SetScreen();
                    StopEverything();
                }
            }
            else
            {
                // The local collector's progress bar counts up on ldcTimer. As soon as that thread
                // ends, the bar is forced to 100 and the counting stops.
                if (ldcTimer.Enabled && !ldcThread.IsAlive)
                {
                    progressScreen.SetLdcProgressBar(100);
                    ldcTimer.Stop();
                }

                // Threads that were never started report IsAlive as false, so only the chosen
                // collectors hold the wizard on this step.
                if (!(ndcThread.IsAlive || ldcThread.IsAlive || sdcThread.IsAlive) || cancelCollection || wrapItUp)
                {
                    collectionTimer.Stop();

                    if (wrapItUp)  wrapUpInProgress = true;
                    if (!cancelCollection && !wrapItUp)
                    {
                        FinalZipAndCopy();
                    }
                    // screenIndex is not advanced for a wrap-up, so SetScreen redraws Collection
                    // Progress, which then shows the wrap-up screen.
                    if (!wrapItUp) screenIndex += 1;
                    SetScreen();
                    if (wrapItUp) WrapItUpWrapper();
                    else StopEverything();
                    if (wrapItUp) collectionTimer.Start();

                }
            }
        }

        /// <summary>
        /// Returns to screen 0 with all run flags cleared. The collector threads are created again
        /// by the next StartCollectionWrapper.
        /// </summary>
        public void Restart()
        {
            cancelCollection = false;
            wrapItUp = false;
            wrapUpFinished = false;
            wrapUpInProgress = false;
            progressScreen.Reset();
            screenIndex = 0;
            SetScreen();
        }

        public void OpenFolder()
        {
            Process.Start(runScreen.folderBase);
        }

        /// <summary>
        /// Thread entry point for the network collector. Any exception is only written to the
        /// console; the thread then ends, and the timer treats the collector as finished.
        /// </summary>
        static void StartNdcCollection()
        {
            try
            {
                NetworkDetective2Dll.NetworkDetective.Run(ndfFlags, NdSettings.cwd);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Direction of the last navigation. SetScreen uses it to skip N/A steps, to avoid
        /// rebuilding the labels when going back to screen 1, and to start collection only on a
        /// forward arrival.
        /// </summary>
        bool movingBackwards = false;
        /// <summary>
        /// Counter shown as the local collector's progress; ldcTimer_Tick advances it by one per
        /// tick.
        /// </summary>
        int lcdProgress = 0;
        /// <summary>
        /// Set by SaveRuntimeSettingToFile when the options file was written.
        /// </summary>
        private bool runtimeSettingsSaved = false;
        /// <summary>
        /// Snapshots the scan choices into the static fields, writes every option to run.ndp
        /// through SaveRuntimeSettingToFile, then starts a background thread for each chosen
        /// collector and the polling timer. The order matters: SaveRuntimeSettingToFile fills
        /// ndfFlags and sdfFlags with the full options, and only after the file is written are they
        /// cleared and replaced with -file run.ndp -guipid and this process id. The network and
        /// security collectors therefore get their options through the file. The local collector
        /// takes no flags; it reads folderBase, localName and comment instead.
        /// </summary>
        public void StartCollectionWrapper()
        {
            ndcChecked = scanTypeScreen.ndcChecked;
            ldcChecked = scanTypeScreen.ldcChecked;
            sdcChecked = scanTypeScreen.sdcChecked;
            sdcNetChecked = scanTypeScreen.sdcNetChecked;
			ndfFlags.Clear();
			ldfFlags.Clear();
            sdfFlags.Clear();

            // Background threads do not keep the process alive after the form closes.
            ndcThread = new Thread(new ThreadStart(StartNdcCollection));
            ndcThread.IsBackground = true;
            ldcThread = new Thread(new ThreadStart(StartLdcCollection));
            ldcThread.IsBackground = true;
            sdcThread = new Thread(new ThreadStart(StartSdcCollection));
            sdcThread.IsBackground = true;


            SaveRuntimeSettingToFile("run.ndp");
            if (!runtimeSettingsSaved)
            {
                cancelCollection = true;
                collectionTimer.Start();
                return;
            }
            
            // The sdcNet scan also runs on the network collector thread.
            if (scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked)
            {
                ndfFlags.Clear();
                ndfFlags.Add("-file");
                ndfFlags.Add("run.ndp");
                ndfFlags.Add("-guipid");
                ndfFlags.Add(Process.GetCurrentProcess().Id.ToString());
                
                ndcThread.Start();
            }
            if (scanTypeScreen.ldcChecked)
            {
                folderBase = "";
                comment = runScreen.comment;
                ldcThread.Start();
                lcdProgress = 0;
                ldcTimer.Start();
            }

            if (scanTypeScreen.sdcChecked)
            {
                sdfFlags.Clear();
                sdfFlags.Add("-file");
                sdfFlags.Add("run.ndp");
                sdfFlags.Add("-guipid");
                sdfFlags.Add(Process.GetCurrentProcess().Id.ToString());

                sdcThread.Start();
            }

            collectionTimer.Start();
        }

        /// <summary>
        /// Progress ids are handed to the progress screen, and every message, including those, then
        /// goes to the base handler. Both calls are wrapped so that an exception is dropped instead
        /// of escaping the message loop.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            try
            {
                if (message.Msg == RF_PROGRESSBAR_AD || message.Msg == RF_PROGRESSBAR_NET || message.Msg == RF_PROGRESSBAR_NET2
                    || message.Msg == RF_PROGRESSBAR_MBSA || message.Msg == RF_PROGRESSBAR_MBSA2 || message.Msg == RF_PROGRESSBAR_SQL
                    || message.Msg == RF_PROGRESSBAR_EL || message.Msg == RF_PROGRESSBAR_INTERNET || message.Msg == RF_PROGRESSBAR_SD
                    || message.Msg == WM_COPYDATA)
                {
                    progressScreen.UpdateProgressWithMessage(message);
                }
            }
            catch { }

            try
            {
                base.WndProc(ref message);
            } catch { }
        }

        /// <summary>
        /// Thread entry point for the local collector. It reads the static folderBase, localName
        /// and comment, which are set before the thread starts.
        /// </summary>
        static void StartLdcCollection()
        {
            NetworkDetective2Dll.NetworkDetective.RunLocal(folderBase, localName, comment);
        }

        /// <summary>
        /// Thread entry point for the security collector, reading sdfFlags as
        /// StartCollectionWrapper left them.
        /// </summary>
        static void StartSdcCollection()
        {
            SecurityDetectiveDll.SecurityDetective.Run(sdfFlags, NdSettings.cwd);
        }

        /// <summary>
        /// Takes the first adapter's address as a fallback, then replaces it with the address of
        /// the first adapter whose status is Up and stops there. With no adapters, the result is
        /// empty. PhysicalAddress.ToString gives hex digits with no separators.
        /// </summary>
        private static string GetMacAddress()
        {
            string macAddress = "";

            NetworkInterface[] networkAdapters = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in networkAdapters)
            {
                if (macAddress == "")
                    macAddress = adapter.GetPhysicalAddress().ToString();

                if (adapter.OperationalStatus == OperationalStatus.Up)
                {
                    macAddress = adapter.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return macAddress;
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                StopEverything();
            } catch {}
        }

        /// <summary>
        /// For each collector thread still alive, the network and security libraries are first
        /// asked to stop and then the thread is aborted; the local collector thread is only
        /// aborted. Abort failures are ignored. Also called when the form closes.
        /// </summary>
        private void StopEverything()
        {
            ldcTimer.Stop();
            if (ndcThread != null && ndcThread.IsAlive)
            {
                NetworkDetective2Dll.NetworkDetective.StopEverything();
                try
                {
                    ndcThread.Abort();
                } catch { }
            }
            if (ldcThread != null && ldcThread.IsAlive)
            {
                try
                {
                    ldcThread.Abort();
                }
                catch { }
            }
            if (sdcThread != null && sdcThread.IsAlive)
            {
                SecurityDetectiveDll.SecurityDetective.StopEverything();
                try
                {
                    sdcThread.Abort();
                }
                catch { }
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // A path beginning with a backslash is treated as a UNC path, and the process exits.
            if (Path.GetDirectoryName(Application.ExecutablePath).StartsWith("\\"))
            {
                MessageBox.Show(this, "The Data Collector cannot be run from a UNC path. Please copy the files to a local drive or map a drive letter to the desired path.", "Network Detective");
                Environment.Exit(0);
            }
        }

        private void ldcTimer_Tick(object sender, EventArgs e)
        {
            progressScreen.SetLdcProgressBar(lcdProgress++);
        }

        /// <summary>
        /// Gathers the collector outputs after a run. With zipping, the files of the scans that
        /// ran, plus localName.wdf in every case, are compressed into runScreen.outfile, and the
        /// zip is copied under runScreen.folderBase. Without zipping, each scan's own file is
        /// copied there. The network file name comes from outfile with .zip replaced by .ndf, so
        /// "x.zip" gives "x.ndf".
        /// </summary>
        private void FinalZipAndCopy()
        {
            if (runScreen.wantZip)
            {
                string outfile = runScreen.outfile;

                // When the network scan is combined with the local or security scan, any existing
                // outfile is deleted first; a failed delete is ignored.
                if ((scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked) && (scanTypeScreen.ldcChecked || scanTypeScreen.sdcChecked))
                {
                    try
                    {
                        if (File.Exists(outfile))
                            File.Delete(outfile);
                    }
                    catch { }
                }

                //create collection of files to add to master outfile
                List<string> files = new List<string>();
                if (scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked)
                    files.Add(runScreen.outfile.Replace(".zip", ".ndf"));
                if (scanTypeScreen.ldcChecked)
                    files.Add(localName + ".cdf");
                if (scanTypeScreen.sdcChecked)
                    files.Add(localName + ".sdf");
                files.Add(localName + ".wdf");

                NetworkDetective2Dll.Zip.Compress(outfile, files, "ziptmp");

                MyUtility.CopyFileWithCreateDir(outfile, runScreen.folderBase + "\\" + outfile);

            }
            else
            {
                //copy raw files
                string filename = "";
                if (scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked)
                {
                    filename = runScreen.outfile.Replace(".zip", ".ndf");
                    MyUtility.CopyFileWithCreateDir(filename, runScreen.folderBase + "\\" + filename);
                }
                if (scanTypeScreen.ldcChecked)
                {
                    filename = localName + ".cdf";
                    MyUtility.CopyFileWithCreateDir(filename, runScreen.folderBase + "\\" + filename);
                }
                if (scanTypeScreen.sdcChecked)
                {
                    filename = localName + ".sdf";
                    MyUtility.CopyFileWithCreateDir(filename, runScreen.folderBase + "\\" + filename);
                }
            }
        }


        /// <summary>
        /// The wrap-up waits by sleeping, so it runs on a background thread to keep the form's
        /// timer and message handling running.
        /// </summary>
        private void WrapItUpWrapper()
        {
            Thread wrapUpThread = new Thread(new ThreadStart(WrapItUp));
            wrapUpThread.IsBackground = true;
            wrapUpThread.Start();
        }

        /// <summary>
        /// Asks the running collector libraries to wrap up, then polls each chosen collector's done
        /// flag every 250 ms until it is set. Any exception ends the waiting early. wrapUpFinished
        /// is set in every case, and collectionTimer_Tick then finishes the run.
        /// </summary>
        public static void WrapItUp()
        {
            try
            {
                if (ndcChecked || sdcNetChecked || ldcChecked)
                {
                    NetworkDetective2Dll.NetworkDetective.WrapItUp();
                }
                if (sdcChecked)
                    SecurityDetectiveDll.SecurityDetective.WrapItUp();

                while ((ndcChecked || sdcNetChecked) && !NetworkDetective2Dll.NetworkDetective.allDone)
                    Thread.Sleep(250);
                while (ldcChecked && !NetworkDetective2Dll.NetworkDetective.allDoneLocalRun)
                    Thread.Sleep(250);
                while (sdcChecked && !SecurityDetectiveDll.SecurityDetective.allDone)
                    Thread.Sleep(250);

            }
            catch { }
            wrapUpFinished = true;
        }

        /// <summary>
        /// An empty skip list clears the run screen's message; otherwise the message lists the
        /// skipped items joined by commas.
        /// </summary>
        public void SetSkipMsg()
        {
            if (advancedForm.skipList.Count < 1)
            {
                runScreen.SetSkipMsg("");
            }
            else
            {
                string skipMsg = "The following will be SKIPPED: " + String.Join(", ", advancedForm.skipList.ToArray());
                runScreen.SetSkipMsg(skipMsg);
            }
        }

        /// <summary>
        /// Reads the file, removes carriage returns, splits on line feeds and trims each line. It
        /// then hands the same full list to every screen and to the advanced form, and each picks
        /// out its own settings. Any exception silently stops the remaining loads, so the screens
        /// after a failing one are left unchanged.
        /// </summary>
        public void LoadSettingFromFile(string filename)
        {
            try
            {
                string output = NetworkDetective2Dll.Utility.QuickRead2(filename, "");
                List<string> linesIn = new List<string>();
                foreach (string line in output.Replace("\r", string.Empty).Split('\n'))
                {
                    string temp = line.Trim();
                    linesIn.Add(temp);
                }

                scanTypeScreen.LoadSettings(linesIn);
                credentialsScreen.LoadSettings(linesIn);
                advancedDomainsScreen.LoadSettings(linesIn);
                externalDomainsScreen.LoadSettings(linesIn);
                ipRangesScreen.LoadSettings(linesIn);
                snmpScreen.LoadSettings(linesIn);
                mbsaScreen.LoadSettings(linesIn);
                runScreen.LoadSettings(linesIn);
                advancedForm.LoadSettings(linesIn);
                userControlTestsScreen.LoadSettings(linesIn);


            }
            catch { }
        }

        /// <summary>
        /// True when the flag appears anywhere in the list.
        /// </summary>
        public static bool HaveFlag(List<string> flags, string flag)
        {
            if (flags.Contains(flag))
                return true;
            return false;
        }

        /// <summary>
        /// Returns the element after the first occurrence of the flag, or "" when the flag is
        /// absent. For example, ["-file", "run.ndp"] with "-file" returns "run.ndp".
        /// </summary>
        public static string GetFlagValue(List<string> flags, string flag)
        {
            if (flags.Contains(flag))
            {
                int index = flags.IndexOf(flag);
                return flags[index + 1];
            }
            return "";
        }

        /// <summary>
        /// Builds the security collector's options. -wifi, -policies, -screensaver and -usb are
        /// always added, and port and URL tests only with sdcChecked. The user control tests screen
        /// adds its own flags, and a non-empty run comment adds -comment followed by its text.
        /// </summary>
        public void GetSdfFlags()
        {
            if (localName == "")
                SetLocalName();

            sdfFlags.Clear();

            if (scanTypeScreen.sdcChecked)
            {
                sdfFlags.Add("-testports");
                sdfFlags.Add("-testurls");
            }

            sdfFlags.Add("-wifi");
            sdfFlags.Add("-policies");
            sdfFlags.Add("-screensaver");
            sdfFlags.Add("-usb");

            userControlTestsScreen.AddFlags(sdfFlags);

            if (runScreen.comment != "")
            {
                sdfFlags.Add("-comment");
                sdfFlags.Add(runScreen.comment);
            }

        }


        /// <summary>
        /// Builds the network collector's options. Each NdSettings skip setting omits its flag,
        /// except skipAdComputers, which adds one. The screens then append their own flags in
        /// order, and -logfile ndfRun.log always comes last.
        /// </summary>
        public void GetNdfFlags()
        {
            ndfFlags.Clear();

            if (!NdSettings.skipEventlogs)
                ndfFlags.Add("-eventlogs");

            if (!NdSettings.skipSqlServers)
                ndfFlags.Add("-sql");

            if (!NdSettings.skipInternet)
                ndfFlags.Add("-internet");

            if (!NdSettings.skipNetwork)
                ndfFlags.Add("-net");

            if (!NdSettings.skipSpeedChecks)
                ndfFlags.Add("-speedchecks");

            if (!NdSettings.skipDhcp)
                ndfFlags.Add("-dhcp");

            if (!NdSettings.skipDc)
                credentialsScreen.AddFlags(ndfFlags);

            if (NdSettings.skipAdComputers)
                ndfFlags.Add("-skipadcomputers");
            
            // Domain selection flags are added only when -dc is already present. Among the steps
            // above, only credentialsScreen.AddFlags can have added it, and that call is skipped
            // when skipDc is set.
            if (ndfFlags.Contains("-dc"))
            {
                if (useAdvDomainScreen)
                    advancedDomainsScreen.AddFlags(ndfFlags);
                else
                    localDomainsScreen.AddFlags(ndfFlags);
            }

            externalDomainsScreen.AddFlags(ndfFlags);
            ipRangesScreen.AddFlags(ndfFlags);
            snmpScreen.AddFlags(ndfFlags);
            mbsaScreen.AddFlags(ndfFlags);
            runScreen.AddFlags(ndfFlags);

            if (NdSettings.testmode)
            {
                ndfFlags.Add("-force");
                ndfFlags.Add("-savexml");
            }

            ndfFlags.Add("-logfile");
            ndfFlags.Add("ndfRun.log");
        }

        /// <summary>
        /// Writes the options in sections: "# NDC START", the network flags one per line, "# NDC
        /// END" and a blank line; then the same with SDC for the security flags; then a GUI section
        /// filled by scanTypeScreen. A section with no flags is left out. Nothing is written if the
        /// run screen fails validation, and any exception is reported in a message box.
        /// </summary>
        public void SaveRuntimeSettingToFile(string filename)
        {
            runtimeSettingsSaved = false;
            try
            {
                bool wasValid = runScreen.ValidateControls();
                if (!wasValid)
                    return;

                if (scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked || scanTypeScreen.ldcChecked)
                    GetNdfFlags();
                // A local scan without the network scan adds -securityonly to the network flags.
                if (scanTypeScreen.ldcChecked && !scanTypeScreen.ndcChecked)
                    ndfFlags.Add("-securityonly");
                if (scanTypeScreen.sdcChecked)
                    GetSdfFlags();

                List<string> allOutput = new List<string>();
                if (ndfFlags.Count > 0)
                {
                    allOutput.Add("# NDC START");
                    allOutput.AddRange(ndfFlags);
                    allOutput.Add("# NDC END");
                    allOutput.Add("");
                }

                if (sdfFlags.Count > 0)
                {
                    allOutput.Add("# SDC START");
                    allOutput.AddRange(sdfFlags);
                    allOutput.Add("# SDC END");
                    allOutput.Add("");
                }

                allOutput.Add("# GUI START");
                scanTypeScreen.AddFlags(allOutput);

                allOutput.Add("# GUI END");
                File.WriteAllLines(filename, allOutput.ToArray());
                runtimeSettingsSaved = true;
            } catch (Exception ex)
            {
                ShowError("Network Detective", ex.Message);
            }
        }

        private void versionLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            VersionCheck.VersionCheckForm vcForm = new VersionCheck.VersionCheckForm("Network Detective Data Collector - Version Check", "https://updates.example/download/NetworkDetectiveNdSettings.txt", "https://updates.example/download/NetworkDetectiveNdSettings.exe", Version.version, ipCountForWarning);
            vcForm.ShowDialog();
        }

        /// <summary>
        /// Only .ndp files are offered; a cancelled dialog changes nothing.
        /// </summary>
        private void LoadSettings()
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.Filter = "ND Parameter files (*.ndp)|*.ndp";
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() != DialogResult.OK)
                return;
            
            string filename = ofd.FileName;
            LoadSettingFromFile(filename);
        }

        private void loadLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LoadSettings();
        }

        private void openLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(NdSettings.cwd);
        }

        private void saveRuntimeLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SaveRuntimeSettings();
        }

        /// <summary>
        /// Uses the same writer that produces run.ndp at the start of a run, with ndc.ndp offered
        /// as the default name.
        /// </summary>
        private void SaveRuntimeSettings()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.FileName = "ndc.ndp";
            sfd.Filter = "ND Parameter Files (*.ndp)|*.ndp";
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;

            if (sfd.ShowDialog() != DialogResult.OK)
                return;

            string filename = sfd.FileName;

			SaveRuntimeSettingToFile(filename);
        }

        /// <summary>
        /// Forms the machine name plus "-" and the MAC address; if reading the address throws, the
        /// name is the machine name alone. FinalZipAndCopy uses it as the base name of the .cdf,
        /// .sdf and .wdf outputs.
        /// </summary>
        private void SetLocalName()
        {
            localName = Environment.MachineName;

            try
            {
                string address = GetMacAddress();
                localName = localName + "-" + address;
            }
            catch { }
        }
    }
}
