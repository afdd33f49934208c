/*
 * Runs a step-by-step collection wizard. A column of step labels is rebuilt from the chosen scan
 * type, and screenIndex walks that list. Each label's text decides which of the stacked screens in
 * WizardPanel is shown and validated. The screens' settings become argument lists for the network
 * and security collectors, which are written to an .ndp file that CollectionManager is started
 * with. A 250 ms timer then polls collector status and, on completion, cancel or early wrap-up,
 * packages the output and moves to Finish. The early wrap-up runs on a background thread and
 * reports back only through the static wrapUpFinished flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using System.Management;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Xml;
using System.Drawing;
using System.Linq;

using Microsoft.Win32;

using DataCollector;
using DataCollector.Screens;
using NetworkDetective2Dll;
using SecurityDetectiveDll;
using Utility;
using VersionCheck;

using System.Xml.Serialization;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;

namespace DataCollector
{
    /// <summary>
    /// Holds all wizard state: the step list, the current index, the run flags shared with the
    /// timer, and the static argument lists handed to the collectors.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Passed unchanged to every VersionCheckForm opened from the version link.
        /// </summary>
        private const int ipCountForWarning = 2000;
        /// <summary>
        /// Window message ids that WndProc forwards, together with WM_COPYDATA, to the progress
        /// screen.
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
        /// <summary>
        /// The standard Win32 WM_COPYDATA message id, by which another process can pass a block of
        /// data to this window.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Static so the chosen mode is visible to static helpers; both flags must be set before
        /// InitializeAll runs, because it reads them to pick the title and the step list.
        /// </summary>
        public static bool forXpMigration = false;
        public static bool forHipaa = false;
        /// <summary>
        /// Chooses advancedDomainsScreen over localDomainsScreen for validation, navigation,
        /// argument building and the pre-test; nothing in this class assigns it after
        /// initialisation.
        /// </summary>
        private bool useAdvDomainScreen = true;

        public static string dbpwd = NetworkDetectiveHelper.SqliteHelper.dbpwd; // the password the collectors write with
        public static string extraDbParams = "FailIfMissing=True; Connection Timeout=120;Version=3;Pooling=True;Max Pool Size=200; Journal Mode=Off; Synchronous=Full;UTF16Encoding=True;Password=" + dbpwd;

        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT layout that travels with WM_COPYDATA, with the payload
        /// marshalled as an ANSI string.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;	// Specifies data to be passed

            public int cbData;		// The length, in bytes, of the string pointed to by the lpData member

            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;	// Points to a string that is to be passed to the receiving application
            // This member can be NULL.
        }

        // intialize strings for data mining and updating
        private static bool ndcChecked = false;
        /// <summary>
        /// Together with ndcChecked, these are snapshots of the scan-type choices taken in
        /// StartCollectionWrapper; they are static so the static WrapItUp thread can read which
        /// collectors to wait for.
        /// </summary>
        private static bool ldcChecked = false;
        private static bool sdcChecked = false;
        private static bool sdcNetChecked = false;

        /// <summary>
        /// Per-collector error flags; when any is true on reaching Finish, a ValidationErrorForm is
        /// shown, and Restart clears them.
        /// </summary>
        private static bool ndcError = false;
        private static bool ldcError = false;
        private static bool sdcError = false;

        /// <summary>
        /// Collector argument lists, static and reused between runs. GetNdfFlags and GetSdfFlags
        /// clear and refill them, and SaveRuntimeSettingToFile writes them out. A switch's value is
        /// the next element, which GetFlagValue relies on.
        /// </summary>
        private static List<string> ndfFlags = new List<string>();
        private static List<string> ldfFlags = new List<string>();
        private static List<string> sdfFlags = new List<string>();

        public static string comment = "";
        public static string folderBase = "";
        public static string localName = "";

        /// <summary>
        /// Read by collectionTimer_Tick on every poll: cancelCollection ends the run without
        /// packaging, wrapItUp ends it early and packages after the collectors finish, and
        /// wrapUpInProgress marks that the timer has entered its wrap-up phase.
        /// </summary>
        public bool cancelCollection = false;
        public bool wrapItUp = false;
        public bool wrapUpInProgress = false;

        /// <summary>
        /// Set only by the static WrapItUp method on its background thread and polled by the timer
        /// on the UI thread; Restart clears it.
        /// </summary>
        public static bool wrapUpFinished = false;

        /// <summary>
        /// Index into optionLabels of the current step; Next and Back move it by one, and SetScreen
        /// may move it again to skip a step marked N/A.
        /// </summary>
        private int screenIndex = 0;
        /// <summary>
        /// The visible step labels in display order, rebuilt by SetOptions. A label's Text is what
        /// SetScreen and nextButton_Click match on, so renaming a label changes navigation.
        /// </summary>
        private List<Label> optionLabels = new List<Label>();
        /// <summary>
        /// Direction of the last move. SetScreen uses it to skip an N/A step the same way, and to
        /// avoid rebuilding the list or restarting collection when going back.
        /// </summary>
        private bool movingBackwards = false;
        private int lcdProgress = 0;

        private AdvancedForm advancedForm;
        private PreTestForm preTestForm;

        private System.ComponentModel.IContainer components = null;

        public MainForm()
        {
            InitializeAll();
        }

        public MainForm(bool setForHipaa, bool setForXpMigration)
        {
            forHipaa = setForHipaa;
            forXpMigration = setForXpMigration;
            InitializeAll();
        }

        /// <summary>
        /// The build order matters. Designer controls come first so WizardPanel exists,
        /// advancedForm is created before SetSkipMsg reads its skip list, and all screens exist
        /// before SetOptions reads scanTypeScreen. The admin prompt comes last, and answering No
        /// ends the process.
        /// </summary>
        public void InitializeAll()
        {

            InitializeComponent();

            advancedForm = new AdvancedForm(this);
            NdSettings.cwd = Path.GetDirectoryName(Application.ExecutablePath);

            this.Text = "Network Detective Data Collector - " + Version.version + " (running on .NET version " + Environment.Version.ToString() + ")";

            // The version link is offered only for builds whose version string does not contain
            // "beta".
            if (Version.version.Contains("beta") == false)
                versionLinkLabel.Visible = true;

            if (forXpMigration == true)
            {
                this.Text = "XP Migration Data Collector - " + Version.version + " (running on .NET version " + Environment.Version.ToString() + ")";
            }
            else if (forHipaa == true)
            {
                this.Text = "HIPAA Data Collector - " + Version.version + " (running on .NET version " + Environment.Version.ToString() + ")";
            }

            SetLocalName();

            // Every screen is docked to fill WizardPanel, so they lie on top of each other;
            // HideAllScreens plus a single Visible = true decides which one shows.
            scanTypeScreen = new ScanTypeScreen(this);
            scanTypeScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(scanTypeScreen);

            credentialsScreen = new CredentialsScreen(this);
            credentialsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(credentialsScreen);

            localDomainsScreen = new LocalDomainsScreen(this);
            localDomainsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(localDomainsScreen);

            externalDomainsScreen = new ExternalDomainsScreen(this);
            externalDomainsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(externalDomainsScreen);

            ipRangesScreen = new IpRangesScreen(this);
            ipRangesScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(ipRangesScreen);

            mbsaScreen = new MbsaScreen(this);
            mbsaScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(mbsaScreen);

            snmpScreen = new SnmpScreen(this);
            snmpScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(snmpScreen);

            progressScreen = new ProgressScreen(this);
            progressScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(progressScreen);

            runScreen = new RunScreen(this);
            runScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(runScreen);

            userControlTestsScreen = new UserControlTestsScreen(this);
            userControlTestsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(userControlTestsScreen);

            canceledScreen = new CanceledScreen(this);
            canceledScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(canceledScreen);

            finishedScreen = new FinishedScreen(this);
            finishedScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(finishedScreen);

            wrapItUpScreen = new WrapItUpScreen(this);
            wrapItUpScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(wrapItUpScreen);

            advancedDomainsScreen = new AdvancedDomainsScreen(this);
            advancedDomainsScreen.Dock = DockStyle.Fill;
            WizardPanel.Controls.Add(advancedDomainsScreen);

            // HIPAA mode forces speed checks off before any settings are loaded, and SetSkipMsg
            // passes the current skip list to runScreen.
            if (forHipaa == true)
            {
                NdSettings.skipSpeedChecks = true;
                SetSkipMsg();
            }

            SetOptions();

            bool admin = false;
            string tip = "";
            // CheckAdminRights fills both ref values; only admin is used here.
            MyUtility.CheckAdminRights(ref admin, ref tip);
            if (admin == false)
            {
                DialogResult dr = MessageBox.Show("Attention: Running without Admin rights!" + Environment.NewLine + Environment.NewLine + "It appears you are running this without Admin rights, which may limit the information that will be collected, including the ability to gather information from MBSA." + Environment.NewLine + Environment.NewLine + "Are you sure you wish to continue?", "Warning",
                    MessageBoxButtons.YesNo);

                if (dr == DialogResult.No)
                    Environment.Exit(0);
            }

            // XP migration has no Scan Type step, so the wizard opens straight on Credentials,
            // which SetOptions placed at index 0.
            if (forXpMigration == true)
            {
                HideAllScreens();
                credentialsScreen.Visible = true;
                titleLabel.Text = "Credentials";
            }
        }

        public void ShowError(string title, string message)
        {
            MessageBox.Show(this, message, title);
        }

        /// <summary>
        /// Rebuilds optionLabels and stacks the visible labels 20 pixels apart from y = 32. On step
        /// 0 the list is a short placeholder: Scan Type, Scan Options, Verify and Run, Collection
        /// Progress, Finish. The real steps are inserted once the user moves to step 1. Example for
        /// a network scan outside HIPAA and XP mode with no security scan: Scan Type 32,
        /// Credentials 52, Local Domains 72, External Domains 92, IP Ranges 112, SNMP 132, MBSA
        /// 152, Verify and Run 172, Collection Progress 192, Finish 212.
        /// </summary>
        public void SetOptions()
        {
            optionLabels.Clear();
            int start = 32;
            int add = 20;

            HideAllOptions();

            if (forXpMigration == false)
            {
                scanTypeLabel.Location = new Point(16, start);
                scanTypeLabel.Visible = true;
                optionLabels.Add(scanTypeLabel);
                start += add;
            }

            // Greys every step label except Scan Type. SetScreen re-enables each label as it is
            // reached, so enabled labels mark steps already visited.
            if (screenIndex==0 && forXpMigration == false)
            {
                DisableAllOptions();

                scanOptionsLabel.Location = new Point(16, start);
                scanOptionsLabel.Visible = true;
                optionLabels.Add(scanOptionsLabel);
                start += add;
            }
            else if (screenIndex == 1 || forXpMigration == true)
            {
                // A network scan, or XP mode, gets all six settings steps; a network-security scan
                // alone gets only Credentials, Local Domains and IP Ranges.
                if (forXpMigration == true || scanTypeScreen.ndcChecked == true)
                {
                    credentialsLabel.Location = new Point(16, start);
                    credentialsLabel.Visible = true;
                    optionLabels.Add(credentialsLabel);
                    start += add;

                    localDomainLabel.Location = new Point(16, start);
                    localDomainLabel.Visible = true;
                    optionLabels.Add(localDomainLabel);
                    start += add;

                    externalDomainsLabel.Location = new Point(16, start);
                    externalDomainsLabel.Visible = true;
                    optionLabels.Add(externalDomainsLabel);
                    start += add;

                    ipRangeLabel.Location = new Point(16, start);
                    ipRangeLabel.Visible = true;
                    optionLabels.Add(ipRangeLabel);
                    start += add;

                    snmpLabel.Location = new Point(16, start);
                    snmpLabel.Visible = true;
                    optionLabels.Add(snmpLabel);
                    start += add;

                    mbsaLabel.Location = new Point(16, start);
                    mbsaLabel.Visible = true;
                    optionLabels.Add(mbsaLabel);
                    start += add;
                }
                else if (scanTypeScreen.sdcNetChecked == true)
                {
                    credentialsLabel.Location = new Point(16, start);
                    credentialsLabel.Visible = true;
                    optionLabels.Add(credentialsLabel);
                    start += add;

                    localDomainLabel.Location = new Point(16, start);
                    localDomainLabel.Visible = true;
                    optionLabels.Add(localDomainLabel);
                    start += add;

                    ipRangeLabel.Location = new Point(16, start);
                    ipRangeLabel.Visible = true;
                    optionLabels.Add(ipRangeLabel);
                    start += add;
                }

                // User Control Tests is added for a security scan only outside HIPAA mode.
                if (forHipaa == false)
                {
                    if (scanTypeScreen.sdcChecked == true)
                    {
                        userControlTestsLabel.Location = new Point(16, start);
                        userControlTestsLabel.Visible = true;
                        optionLabels.Add(userControlTestsLabel);
                        start += add;
                    }
                }
            }

            // These last three steps are always added, so optionLabels always has at least three
            // entries and its last entry is always Finish.
            runLabel.Location = new Point(16, start);
            runLabel.Visible = true;
            optionLabels.Add(runLabel);
            start += add;

            progressLabel.Location = new Point(16, start);
            progressLabel.Visible = true;
            optionLabels.Add(progressLabel);
            start += add;

            finishLabel.Location = new Point(16, start);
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

        /// <summary>
        /// Lets the screens set the shared Back and Next buttons.
        /// </summary>
        public void SetWizardButtons(bool backButtonVisible, bool backButtonEnabled, bool nextButtonVisible, bool nextButtonEnabled)
        {
            backButton.Visible = backButtonVisible;
            backButton.Enabled = backButtonEnabled;
            nextButton.Visible = nextButtonVisible;
            nextButton.Enabled = nextButtonEnabled;
        }

        /// <summary>
        /// Validates the current step's screen, found by its label text, and moves forward only if
        /// it passes. Steps with no check here, such as MBSA, advance freely. On Finish the button
        /// reads "Done" and ends the process.
        /// </summary>
        private void nextButton_Click(object sender, EventArgs e)
        {
            if (nextButton.Text == "Done")
                Environment.Exit(0);

            // With Finish as the last label, this keeps the index from running past the end of
            // optionLabels.
            if (screenIndex >= optionLabels.Count - 1)
                return;

            // The step is identified by the text of its label, so these strings must match the
            // label texts set in the designer code and by SetDomainLabel.
            Label selectedOption = optionLabels[screenIndex];
            if (selectedOption.Text == "Scan Type")
            {
                // validate control
                if (!scanTypeScreen.ValidateControls())
                    return;
            }
            else if (selectedOption.Text == "Credentials")
            {
                if (!credentialsScreen.ValidateControls())
                    return;

            }
            else if (selectedOption.Text == "Local Domains")
            {
                // validate control

                if (useAdvDomainScreen == true)
                {
                    if (!advancedDomainsScreen.ValidateControls())
                        return;

                    // show OU confirmation screen
                    if (!advancedDomainsScreen.WantAllDomains())
                    {
                        // When only part of the domain tree is selected, the user confirms the OU
                        // list in a modal dialog; cancelling keeps the wizard on this step.
                        OuConfirmationForm ouForm = new OuConfirmationForm();
                        ouForm.LoadValues(advancedDomainsScreen.GetOuList());
                        ouForm.ShowDialog();
                        if (ouForm.DialogResult == DialogResult.Cancel)
                            return;
                    }
                }
                else
                {
                    if (!localDomainsScreen.ValidateControls())
                        return;
                }
            }
            else if (selectedOption.Text == "External Domains")
            {
                if (!externalDomainsScreen.ValidateControls())
                    return;
            }
            else if (selectedOption.Text == "IP Ranges")
            {
                if (!ipRangesScreen.ValidateControls())
                    return;
            }
            else if (selectedOption.Text == "SNMP Information")
            {
                if (!snmpScreen.ValidateControls())
                    return;
            }
            else if (selectedOption.Text == "User Control Tests")
            {
                if (!userControlTestsScreen.ValidateControls())
                    return;
            }
            else if (selectedOption.Text == "Verify and Run")
            {
                if (!runScreen.ValidateControls())
                    return;
            }

            screenIndex++;
            movingBackwards = false;
            SetScreen();
        }

        /// <summary>
        /// Steps back one label. At index 0 there is nothing to do, and SetScreen hides the button
        /// there anyway.
        /// </summary>
        private void backButton_Click(object sender, EventArgs e)
        {
            if (screenIndex > 0)
            {
                screenIndex--;
                movingBackwards = true;
                SetScreen();
            }
        }

        /// <summary>
        /// Hides every screen in WizardPanel so the next SetScreen can show exactly one.
        /// </summary>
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
        /// Shows the screen for optionLabels[screenIndex] after hiding the others, moves the marker
        /// to its label and sets the title. The step list is rebuilt only on step 0 and when first
        /// moving forward onto step 1, so going back keeps the list built from the scan type.
        /// Several branches prepare the next screen from data entered on earlier ones.
        /// </summary>
        private void SetScreen()
        {
            // Reset to "Next" first; Verify and Run and Finish replace the text afterwards.
            SetNextButtonText("Next");
            HideAllScreens();

            if (screenIndex == 0)
                backButton.Visible = false;
            else
                backButton.Visible = true;

            if (screenIndex == 0 || (screenIndex == 1 && !movingBackwards))
                SetOptions();

            Label selectedOption = optionLabels[screenIndex];
            // Aligns the marker glyph 2 pixels below the selected label's top; for example, a
            // label at y = 52 puts the marker at y = 54.
            dotLabel.Location = new Point(4, selectedOption.Location.Y + 2);
            selectedOption.Enabled = true;
            titleLabel.Text = selectedOption.Text;

            // The two side panels share one position. Only Scan Type shows the load and version
            // panel, and only Verify and Run shows the save panel.
            wizardFirstPanel.Visible = false;
            wizardRunPanel.Visible = false;

            if (selectedOption.Text == "Scan Type")
            {
                wizardFirstPanel.Visible = true;
                scanTypeScreen.Visible = true;
            }
            else if (selectedOption.Text == "Credentials")
            {
                credentialsScreen.Visible = true;
                credentialsScreen.SetFirstTime();
            }
            else if (selectedOption.Text == "Local Domains")
            {
                if (useAdvDomainScreen == true)
                {
                    // The domain screen is refilled from the credentials screen's domain list
                    // every time it is shown.
                    advancedDomainsScreen.SetDomains(credentialsScreen.domainList);
                    advancedDomainsScreen.Visible = true;
                }
                else
                {
                    localDomainsScreen.SetDomains(credentialsScreen.domains);
                    localDomainsScreen.Visible = true;
                }

            }
            else if (selectedOption.Text == "Local Domains (N/A)")
            {
                // A Local Domains step marked N/A by SetDomainLabel(false) is passed over in the
                // direction of travel by recursing. For example, moving forward from Credentials
                // at 1 lands on External Domains at 3.
                if (movingBackwards)
                    screenIndex--;
                else
                    screenIndex++;
                SetScreen();
            }
            else if (selectedOption.Text == "External Domains")
            {
                externalDomainsScreen.Visible = true;
            }
            else if (selectedOption.Text == "IP Ranges")
            {
                ipRangesScreen.Visible = true;
            }
            else if (selectedOption.Text == "SNMP Information")
            {
                snmpScreen.Visible = true;
            }
            else if (selectedOption.Text == "MBSA")
            {
                mbsaScreen.Visible = true;
            }
            else if (selectedOption.Text == "User Control Tests")
            {
                userControlTestsScreen.Visible = true;
            }
            else if (selectedOption.Text == "Verify and Run")
            {
                wizardRunPanel.Visible = true;
                SetNextButtonText("Start");

                // Builds the default output name. networkScan comes from the two network scan
                // boxes (ndcChecked or sdcNetChecked) and selects the domain-based name.
                bool ndc = scanTypeScreen.ndcChecked;

                bool networkScan = false;

                if (scanTypeScreen.ndcChecked == true || scanTypeScreen.sdcNetChecked == true)
                    networkScan = true;

                DateTime dt = DateTime.Now;
                string d = String.Format("{0:yyyyMMdd}", dt);

                // The default folder is the desktop; it is handed with the name to
                // runScreen.SetButtonsAndOutput along with the OU filter.
                string outputPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                // Network scans are named "NetworkDetective-<domain>-<yyyyMMdd>.zip" from the
                // first selected domain, or use "nodomain" when the credentials screen reports no
                // domain.
                string outputBase = "NetworkDetective-nodomain-" + d + ".zip";
                if (ndc || networkScan)
                {
                    if (useAdvDomainScreen == true)
                    {
                        if (credentialsScreen.noDomain == true)
                            outputBase = "NetworkDetective-nodomain-" + d + ".zip";
                        else
                            outputBase = "NetworkDetective-" + advancedDomainsScreen.firstDomain + "-" + d + ".zip";
                    }
                    else
                    {
                        if (localDomainsScreen.domain == "")
                            outputBase = "NetworkDetective-nodomain-" + d + ".zip";
                        else
                            outputBase = "NetworkDetective-" + localDomainsScreen.domain + "-" + d + ".zip";
                    }
                }
                else
                {
                    // A local-only scan is named "<machine>-<mac>-<yyyyMMdd>.zip"; if reading the
                    // MAC address throws, the name is the machine name alone.
                    outputBase = Environment.MachineName;
                    try
                    {
                        string mac = MyUtility.GetMacAddress();
                        outputBase = outputBase + "-" + mac + "-" + d + ".zip";
                    }
                    catch { }
                }

                runScreen.SetButtonsAndOutput(ndc, networkScan, outputPath, outputBase, advancedDomainsScreen.GetOuFilter());
                runScreen.Visible = true;
            }
            else if (selectedOption.Text == "Collection Progress")
            {
                // Wrap-up keeps this step but swaps in the wrap-up screen; the timer moves on to
                // Finish when the background wrap-up ends.
                if (wrapItUp == true)
                {
                    titleLabel.Text = "Wrapping up data collection…";
                    wrapItUpScreen.Visible = true;
                }
                else
                {
                    // Navigation is locked while collecting; only the timer advances the step once
                    // collection stops.
                    nextButton.Enabled = false;
                    backButton.Enabled = false;
                    progressScreen.SetScreen(scanTypeScreen.ndcChecked, scanTypeScreen.ldcChecked, scanTypeScreen.sdcChecked, scanTypeScreen.sdcNetChecked, mbsaScreen.wantMbsa);
                    progressScreen.Visible = true;
                    // Collection starts only on a forward move onto this step, and
                    // StartCollectionWrapper also starts the poll timer.
                    if (!movingBackwards)
                        StartCollectionWrapper();
                }
            }
            else if (selectedOption.Text == "Finish")
            {
                backButton.Visible = false;
                SetNextButtonText("Done");

                // A canceled run shows the canceled screen. Otherwise finishedScreen gets the
                // output folder, whether a network scan ran, and whether the run ended by wrap-up.
                if (cancelCollection == true)
                {
                    titleLabel.Text = "Collection Canceled";
                    canceledScreen.Visible = true;
                }
                else
                {
                    finishedScreen.SetControls(runScreen.outfolder, scanTypeScreen.ndcChecked, wrapItUp);
                    finishedScreen.Visible = true;
                }
                nextButton.Enabled = true;

                // show errors if needed
                if (ndcError == true || ldcError == true || sdcError == true)
                {
                    // Shown modally on top of the Finish step whenever any collector error flag is
                    // set.
                    ValidationErrorForm form = new ValidationErrorForm(this, ndcError, ldcError, sdcError);
                    form.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Switches the Local Domains label between its live and N/A text. SetScreen treats the N/A
        /// text as a step to skip, so the text itself carries that rule.
        /// </summary>
        public void SetDomainLabel(bool withDomain)
        {
            if (withDomain)
            {
                localDomainLabel.Text = "Local Domains";
                localDomainLabel.Font = new Font("Microsoft Sans Serif", 10, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            }
            else
            {
                localDomainLabel.Text = "Local Domains (N/A)";
                localDomainLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            }
        }

        public void SetNextButtonText(string text)
        {
            nextButton.Text = text;
        }

        /// <summary>
        /// Opens advancedForm modally and copies its skip choices into NdSettings only on OK, so
        /// Cancel leaves the current settings; GetNdfFlags reads them later.
        /// </summary>
        public void ShowAdvancedOptionsForm()
        {


            advancedForm.SetChecks();
            advancedForm.ShowDialog();
            if (advancedForm.DialogResult == DialogResult.OK)
            {
                NdSettings.skipAdComputers = advancedForm.skipAdComputers;
                NdSettings.skipAd = advancedForm.skipAd;
                NdSettings.skipDhcp = advancedForm.skipDhcp;
                NdSettings.skipEventlogs = advancedForm.skipEventlogs;
                NdSettings.skipInternet = advancedForm.skipInternet;
                NdSettings.skipLogonEvents = advancedForm.skipLogonEvents;
                NdSettings.skipNetwork = advancedForm.skipNetwork;
                NdSettings.skipSpeedChecks = advancedForm.skipSpeedChecks;
                NdSettings.skipSqlServers = advancedForm.skipSqlServers;
                NdSettings.skipWhoIs = advancedForm.skipWhoIs;
            }
            this.Focus();
            this.BringToFront();
        }

        public static bool pingableOnly = true;
        /// <summary>
        /// Reuses one PreTestForm across calls and refreshes its IP ranges, credentials and domains
        /// from the current screens each time, with pingableOnly set to true.
        /// </summary>
        public void ShowPreTestForm()
        {
            if (preTestForm == null)
                preTestForm = new PreTestForm();

            // always only pingable addresses
            pingableOnly = true;

            preTestForm.SetIpRangeList(ipRangesScreen.ipRangeList, pingableOnly);

            if (useAdvDomainScreen == true)
                preTestForm.UpdateValues(credentialsScreen.credsUser, credentialsScreen.credsPwd, credentialsScreen.credsDomain, credentialsScreen.noDomain, advancedDomainsScreen.treeControl.allDomains, advancedDomainsScreen.treeControl.selectedDomainList);
            else
                preTestForm.UpdateValues(credentialsScreen.credsUser, credentialsScreen.credsPwd, credentialsScreen.credsDomain, credentialsScreen.noDomain, localDomainsScreen.allDomains, localDomainsScreen.selectedDomains);
            preTestForm.ShowDialog();
        }

        /// <summary>
        /// Runs every 250 ms in two phases. While collecting, it polls CollectionManager and acts
        /// once all collectors have stopped, the user cancels, or wrap-up is requested. During
        /// wrap-up (wrapUpInProgress), it only waits for cancel or for wrapUpFinished. It then
        /// packages the output unless the run was cancelled, moves to Finish and stops the
        /// collectors.
        /// </summary>
        private void collectionTimer_Tick(object sender, EventArgs e)
        {

            if (wrapUpInProgress == true)
            {
                if (cancelCollection == true || wrapUpFinished == true)
                {
                    // Stopped before SetScreen, which can open a modal error dialog whose message
                    // loop would otherwise keep delivering ticks into this handler.
                    collectionTimer.Stop();
                    if (cancelCollection == false)
                    {
                        CheckForCollectionErrors();
                        // An archive that cannot be written is reported before Finish.
                        try
                        {
                            CollectionManager.FinalZipAndCopy(runScreen.outfolder, runScreen.outfile, localName, scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked,
                            scanTypeScreen.ldcChecked, scanTypeScreen.sdcChecked, forHipaa);
                        }
                        catch (Exception ex) { ShowError("Network Detective", ex.Message); }
                    }
                    screenIndex++;
                    SetScreen();
                    CollectionManager.StopEverything();
                }
                return;
            }

            // Any of these conditions ends polling; a cancel or wrap-up request acts even while
            // collectors are still running.
            CollectionStatus status = CollectionManager.GetCollectionStatus();
            if (((status.ndcRunning == false && status.ldcRunning == false && status.sdcRunning == false) || cancelCollection == true) || wrapItUp == true)
            {
                // Stopped before the DoEvents and SetScreen calls below, which pump messages and
                // would otherwise let further ticks re-enter this handler.
                collectionTimer.Stop();


                // let things happen as tasks finish before Generating output file
                progressScreen.SetNdfGeneration();
                this.Refresh();
                System.Windows.Forms.Application.DoEvents();
                this.Refresh();

                if (wrapItUp == true)
                    wrapUpInProgress = true;

                // Only a normal finish packages here. After a wrap-up, packaging waits for the
                // wrap-up phase, and a cancel packages nothing. Both network scan types share the
                // first collector argument.
                if (cancelCollection == false && wrapItUp == false)
                {
                    CheckForCollectionErrors();
                    try
                    {
                        CollectionManager.FinalZipAndCopy(runScreen.outfolder, runScreen.outfile, localName, scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked,
                            scanTypeScreen.ldcChecked, scanTypeScreen.sdcChecked, forHipaa);
                    }
                    catch (Exception ex) { ShowError("Network Detective", ex.Message); }
                }
                // On wrap-up the index stays on Collection Progress, so SetScreen shows the
                // wrap-up screen instead of advancing.
                if (wrapItUp == false)
                    screenIndex++;
                SetScreen();
                // The wrap-up thread starts first, and the timer is then restarted; with
                // wrapUpInProgress now set, later ticks take the wrap-up branch at the top.
                if (wrapItUp == true)
                    WrapItUpWrapper();
                else
                    CollectionManager.StopEverything();

                // start timer here for later
                if (wrapItUp == true)
                    collectionTimer.Start();
            }
        }

        /// <summary>
        /// Clears the error and run-state flags, resets the progress screen and returns to step 0,
        /// where SetScreen rebuilds the step list.
        /// </summary>
        public void Restart()
        {
            // reset stuff
            ndcError = false;
            ldcError = false;
            sdcError = false;
            cancelCollection = false;
            wrapItUp = false;
            wrapUpFinished = false;
            wrapUpInProgress = false;
            progressScreen.Reset();
            // Collection Progress disabled it
            backButton.Enabled = true;

            screenIndex = 0;
            SetScreen();
        }

        public void OpenFolder()
        {
            // Opens the output folder chosen on runScreen in the shell.
            Process.Start(runScreen.outfolder);
        }

        private static void StartNdcCollection()
        {
            try
            {
                NetworkDetective.Run(ndfFlags, NdSettings.cwd);
            }
            catch (Exception e) { Console.WriteLine(e.ToString()); }
        }

        /// <summary>
        /// Snapshots the scan choices into the static fields, clears the argument lists and writes
        /// them to run.ndp in the working folder. It then starts CollectionManager with that file
        /// name and starts the poll timer. The file is written before StartCollections, which is
        /// given only its name.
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

            // let's just save the runtime settings for debugging
            // Without the file the collectors would read a stale or missing one, so none starts
            // and the timer ends the run as cancelled.
            if (!SaveRuntimeSettingToFile("run.ndp"))
            {
                cancelCollection = true;
                CollectionManager.StartCollections(false, false, false, "run.ndp", runScreen.comment, forHipaa);
                collectionTimer.Start();
                return;
            }

            // Both network scan types are passed as one value; the comment text from runScreen and
            // the HIPAA mode are passed alongside.
            CollectionManager.StartCollections(scanTypeScreen.ndcChecked || scanTypeScreen.sdcNetChecked,
                scanTypeScreen.ldcChecked, scanTypeScreen.sdcChecked, "run.ndp", runScreen.comment, forHipaa);

            // setup a timer to periodically update the labels based on status
            collectionTimer.Start();
        }

        /// <summary>
        /// Forwards the collector progress messages and WM_COPYDATA to the progress screen, then
        /// passes every message on to the base handler. Exceptions from either step are swallowed
        /// so message handling carries on.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            try
            {
                if ((message.Msg == RF_PROGRESSBAR_AD || message.Msg == RF_PROGRESSBAR_NET || message.Msg == RF_PROGRESSBAR_NET2 || message.Msg == RF_PROGRESSBAR_MBSA || message.Msg == RF_PROGRESSBAR_MBSA2 || message.Msg == RF_PROGRESSBAR_SQL || message.Msg == RF_PROGRESSBAR_EL || message.Msg == RF_PROGRESSBAR_INTERNET || message.Msg == RF_PROGRESSBAR_SD) || message.Msg == MainForm.WM_COPYDATA)
                {
                    progressScreen.UpdateProgressWithMessage(message);
                }
            }
            catch { }

            // This runs for every message, including the forwarded ones, so the form keeps its
            // normal window behaviour.
            try
            {
                // Allow the form to process the window message
                base.WndProc(ref message);
            }
            catch { }
        }

        private static void StartLdcCollection()
        {
            NetworkDetective.RunLocal(NdSettings.cwd, folderBase, localName, comment, forHipaa);
        }

        private static void StartSdcCollection()
        {
            SecurityDetective.Run(sdfFlags, NdSettings.cwd);
        }

        /// <summary>
        /// Stops all collectors when the window closes; any error is ignored so closing still
        /// proceeds.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                CollectionManager.StopEverything();
            }
            catch { }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // check location of .exe, exit if we are not on a local drive
            string exepath = Path.GetDirectoryName(Application.ExecutablePath);
            // A directory path beginning with a backslash, such as a UNC share, ends the process
            // after a message.
            if (exepath.StartsWith("\\") == true)
            {
                System.Windows.Forms.MessageBox.Show(this, "The Data Collector cannot be run from a UNC path. Please copy the files to a local drive or map a drive letter to the desired path.", "Network Detective");
                Environment.Exit(0);
            }
        }

        // finish up the data collection by wrapping it all into a zip file
        private void FinalZipAndCopyOld()
        {
            CheckForCollectionErrors();

            // ziping out
            string ndpath = "";
            List<string> filestozip = new List<string>();

            string outpath = runScreen.outfolder + @"\" + runScreen.outfile;
            if (forHipaa == true)
            {
                if (outpath.ToLower().EndsWith(".hdf") == false) outpath = outpath + ".hdf";
            }
            else
            {
                if (outpath.ToLower().EndsWith(".zip") == false) outpath = outpath + ".zip";
            }

            ndpath = outpath.Substring(0, outpath.Length - 4) + ".ndf";

            filestozip.Clear();

            if (scanTypeScreen.ndcChecked == true || scanTypeScreen.sdcNetChecked == true)
                filestozip.Add(ndpath);

            if (scanTypeScreen.ldcChecked == true)
                filestozip.Add(localName + ".cdf");

            if (scanTypeScreen.sdcChecked == true)
                filestozip.Add(localName + ".sdf");

            filestozip.Add(localName + ".wdf");

            Utility.Zip.Compress(outpath, filestozip, "ziptmp");

            File.Delete(ndpath);
        }



        /// <summary>
        /// Runs WrapItUp on a background thread so the UI keeps pumping messages; being a
        /// background thread, it does not keep the process alive on exit.
        /// </summary>
        private void WrapItUpWrapper()
        {
            Thread th = new Thread(WrapItUp);
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// Asks each chosen collector to wrap up, then polls every 250 ms until each one reports
        /// done. A local scan also triggers the network wrap-up call, and both network scan types
        /// wait for the network collector.
        /// </summary>
        public static void WrapItUp()
        {
            try
            {
                if (ndcChecked == true || sdcNetChecked == true || ldcChecked == true)
                {
                    NetworkDetective.WrapItUp();
                }
                if (sdcChecked == true) SecurityDetective.WrapItUp();

                while ((ndcChecked || sdcNetChecked) && NetworkDetective.allDone == false) { Thread.Sleep(250); };
                while (ldcChecked && NetworkDetective.allDoneLocalRun == false) { Thread.Sleep(250); };
                while (sdcChecked && SecurityDetective.allDone == false) { Thread.Sleep(250); };
            
            }
            catch { }
            // Set after the try block, so an exception still releases the timer that waits on this
            // flag.
            wrapUpFinished = true;
        }

        /// <summary>
        /// Shows a comma-separated list of skipped items on runScreen, e.g. "The following will be
        /// SKIPPED: A, B", or clears the message when the list is empty.
        /// </summary>
        public void SetSkipMsg()
        {
            if (advancedForm.skipList.Count < 1)
            {
                runScreen.SetSkipMsg("");
                return;
            }
            string msg = "The following will be SKIPPED: " + string.Join(", ", advancedForm.skipList.ToArray());
            runScreen.SetSkipMsg(msg);
        }


        /// <summary>
        /// Reads the .ndp text and hands the same full list of lines to every screen and to
        /// advancedForm in turn. A missing or empty file yields a single empty line. settingLoaded
        /// is set only when every LoadSettings call returns without throwing, because any exception
        /// jumps to the empty catch.
        /// </summary>
        public void LoadSettingFromFile(string filename)
        {
            try
            {
                string fileText = QuickRead2(filename, "");
                List<string> lines = new List<string>();
                string[] parts = fileText.Replace("\r", string.Empty).Split('\n');
                // Carriage returns are dropped so CRLF and LF files split alike.
                foreach (string part in parts)
                {
                    string line = part;
                    // Trimming lets indented lines or lines with trailing spaces still match in
                    // the screens' LoadSettings.
                    string trimmedLine = line.Trim();
                    lines.Add(trimmedLine);
                }
                scanTypeScreen.LoadSettings(lines);
                credentialsScreen.LoadSettings(lines);
                advancedDomainsScreen.LoadSettings(lines);
                externalDomainsScreen.LoadSettings(lines);
                ipRangesScreen.LoadSettings(lines);
                snmpScreen.LoadSettings(lines);
                mbsaScreen.LoadSettings(lines);
                runScreen.LoadSettings(lines);
                advancedForm.LoadSettings(lines);
                userControlTestsScreen.LoadSettings(lines);

                // mark run as loaded
                NdSettings.settingLoaded = true;

            }
            catch { }
        }

        public static bool HaveFlag(List<string> flags, string flag)
        {
            if (flags.Contains(flag)) return true;
            return false;
        }
        /// <summary>
        /// Returns the element right after the first occurrence of flag, following the
        /// switch-then-value layout; for ["-logfile", "ndfRun.log"] and "-logfile" it gives
        /// "ndfRun.log". An absent flag gives "".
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
        /// Fills sdfFlags with the fixed security test switches and "-nozip", then the user control
        /// tests, then "-comment" and its text as two elements when a comment was entered.
        /// </summary>
        public void GetSdfFlags()
        {
            // localName is filled first if it is still empty.
            if (localName == "") SetLocalName();
            sdfFlags.Clear();

            sdfFlags.Add("-testports");
            sdfFlags.Add("-testurls");
            sdfFlags.Add("-wifi");
            sdfFlags.Add("-policies");
            sdfFlags.Add("-screensaver");
            sdfFlags.Add("-usb");
            sdfFlags.Add("-nozip");
            userControlTestsScreen.AddFlags(sdfFlags);
            if (runScreen.comment != "")
            {
                sdfFlags.Add("-comment");
                sdfFlags.Add(runScreen.comment);
            }
        }

        /// <summary>
        /// Rebuilds ndfFlags from the skip settings and each screen. A switch is added for every
        /// part not skipped, and speed checks are always left out in HIPAA mode. The list always
        /// ends with "-logfile" and "ndfRun.log".
        /// </summary>
        public void GetNdfFlags()
        {
            ndfFlags.Clear();
            // With nothing skipped outside HIPAA mode, the list starts "-eventlogs", "-sql",
            // "-internet", "-net", "-speedchecks", "-dhcp".
            if (NdSettings.skipEventlogs == false) ndfFlags.Add("-eventlogs");
            if (NdSettings.skipSqlServers == false) ndfFlags.Add("-sql");
            if (NdSettings.skipInternet == false) ndfFlags.Add("-internet");
            if (NdSettings.skipNetwork == false) ndfFlags.Add("-net");
            if (NdSettings.skipSpeedChecks == false && forHipaa == false) ndfFlags.Add("-speedchecks");
            if (NdSettings.skipDhcp == false) ndfFlags.Add("-dhcp");
            credentialsScreen.AddFlags(ndfFlags);
            if (NdSettings.skipAdComputers == true) ndfFlags.Add("-skipadcomputers");

            // Domain and OU switches are added only when credentialsScreen has put "-ad" in the
            // list, so the credentials screen must run first.
            if (ndfFlags.Contains("-ad"))
            {
                if (useAdvDomainScreen == true)
                    advancedDomainsScreen.AddFlags(ndfFlags);
                else
                    localDomainsScreen.AddFlags(ndfFlags);
            }

            externalDomainsScreen.AddFlags(ndfFlags);
            // Each screen appends its own switches, so this call order is the order written to the
            // settings file.
            ipRangesScreen.AddFlags(ndfFlags);
            snmpScreen.AddFlags(ndfFlags);
            mbsaScreen.AddFlags(ndfFlags);
            runScreen.AddFlags(ndfFlags);

            // Test mode appends two extra switches.
            if (NdSettings.testmode)
            {
                ndfFlags.Add("-force");
                ndfFlags.Add("-savexml");
            }

            // The log file name goes in as its own element after the switch.
            ndfFlags.Add("-logfile");
            ndfFlags.Add("ndfRun.log");
        }
        /// <summary>
        /// Writes the run settings as plain lines in sections: "# NDC START" … "# NDC END" with the
        /// network switches, the same for SDC, then "# GUI START" … "# GUI END" with the scan-type
        /// and advanced-form choices. Each switch and each value is a line of its own, which
        /// LoadSettingFromFile relies on when it splits by line. A failed runScreen check leaves the
        /// file unwritten; any other failure is reported in a message box. Returns whether the file
        /// was written.
        /// </summary>
        public bool SaveRuntimeSettingToFile(string filename)
        {
            try
            {
                // Setting the current directory first makes a relative name such as run.ndp land
                // in the working folder.
                Directory.SetCurrentDirectory(NdSettings.cwd);

                if (!runScreen.ValidateControls())
                    return false;
                // a scan type unticked since an earlier save leaves no section behind
                ndfFlags.Clear();
                sdfFlags.Clear();

                // the NDC flags (including OUs) get updated in the GetNdfFlags() call - call that before
                //  we setup the global flags and collect the lists for saving
                if (scanTypeScreen.ndcChecked == true || scanTypeScreen.sdcNetChecked == true || scanTypeScreen.ldcChecked == true)
                    GetNdfFlags();

                // Placed after GetNdfFlags, which clears ndfFlags. With a security scan and no
                // network scan, "-securityonly" is appended.
                if (scanTypeScreen.sdcChecked == true && scanTypeScreen.ndcChecked == false)
                    ndfFlags.Add("-securityonly");

                if (scanTypeScreen.sdcChecked == true)
                    GetSdfFlags();

                List<string> lines = new List<string>();
                // A section is written only when its list has entries.
                if (ndfFlags.Count > 0)
                {
                    lines.Add("# NDC START");
                    lines.AddRange(ndfFlags);
                    lines.Add("# NDC END");
                    lines.Add("");
                }
                if (sdfFlags.Count > 0)
                {
                    lines.Add("# SDC START");
                    lines.AddRange(sdfFlags);
                    lines.Add("# SDC END");
                    lines.Add("");
                }

                lines.Add("# GUI START");
                scanTypeScreen.AddFlags(lines);
                advancedForm.AddFlags(lines);
                lines.Add("# GUI END");

                File.WriteAllLines(filename, lines.ToArray());
                return true;
            }
            catch (Exception ex)
            {
                ShowError("Network Detective", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Opens a version check for the current mode; each mode has its own title and update
        /// locations.
        /// </summary>
        private void versionLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            VersionCheckForm form;

            if (forXpMigration == true)
            {
                form = new VersionCheckForm("XP Migration Data Collector - Version Check", "https://www.collector-updates.example/download/nd/xpma/XPMigrationDataCollector.txt", "https://www.collector-updates.example/download/nd/xpma/XPMigrationDataCollector.exe", Version.version, ipCountForWarning);
                form.ShowDialog();
            }
            else if (forHipaa == true)
            {
                form = new VersionCheckForm("HIPAA Data Collector - Version Check", "https://www.collector-updates.example/download/HIPAADataCollector.txt", "https://www.collector-updates.example/download/HIPAADataCollector.exe", Version.version, ipCountForWarning);
                form.ShowDialog();
            }
            else
            {
                form = new VersionCheckForm("Network Detective Data Collector - Version Check", "https://www.collector-updates.example/download/NetworkDetectiveDataCollector.txt", "https://www.collector-updates.example/download/NetworkDetectiveDataCollector.exe", Version.version, ipCountForWarning);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Lets the user pick an .ndp file and applies it to all screens; cancelling the dialog
        /// changes nothing.
        /// </summary>
        private void LoadSettings()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "ND Parameter files (*.ndp)|*.ndp";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

                string ndp = openFileDialog.FileName;
                LoadSettingFromFile(ndp);




        }

        private void loadLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LoadSettings();
        }

        private void openLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the working folder, the executable's folder set in InitializeAll, in the
            // shell.
            Process.Start(NdSettings.cwd);
        }

        private void saveRuntimeLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SaveRuntimeSettings();
        }

        /// <summary>
        /// Suggests ndc.ndp as the name and writes to the full path the user picks; cancelling
        /// writes nothing.
        /// </summary>
        private void SaveRuntimeSettings()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "ndc.ndp";
            saveFileDialog.Filter = "ND Parameter Files (*.ndp)|*.ndp";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

                string ndp = saveFileDialog.FileName;
                SaveRuntimeSettingToFile(ndp);
        }



        /// <summary>
        /// Builds the machine identifier used for local output names,
        /// "&lt;machine&gt;-&lt;mac&gt;"; if the MAC lookup throws, only the machine name is
        /// returned.
        /// </summary>
        public static string GetLocalName()
        {
            string localName = Environment.MachineName;
            try
            {
                string macid = MyUtility.GetMacAddress();
                localName = localName + "-" + macid;
            }
            catch { }
            return localName;
        }
        private void SetLocalName()
        {
            localName = GetLocalName();
        }

        private void DoFipsCheck()
        {
            try
            {
                RegistryKey nck = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Lsa\FIPSAlgorithmPolicy");
                if (nck != null)
                {
                    object vmdCheck = nck.GetValue("Enabled");
                    int vint = 0;
                    if (int.TryParse(String.Format("{0}", vmdCheck), out vint))
                    {
                        if (vint != 0)  // seems to have int equal 1 when it's there
                        { }
                    }
                }
            }
            catch { }
        }

        private void CheckForCollectionErrors()
        {
            // check for error conditions - no Domain Users from NDC
            if (ndcChecked == true)
            {
                ndcError = true;
                try
                {
                    string outfile = GetFlagValue(ndfFlags, "-outbase") + ".s3db"; // the name the collector was given (no .zip)
                    string connstr = "Data Source=" + outfile + ";";
                    SQLiteHelper.SQLiteDatabase mSQLiteDB = new SQLiteHelper.SQLiteDatabase(connstr + MainForm.extraDbParams);
                    mSQLiteDB.Open();

                    int rowCount = 0;
                    string err = mSQLiteDB.GetCountFromTable("computers", "", ref rowCount);
                    if (err == "" && rowCount > 0)
                        ndcError = false;

                    mSQLiteDB.Close();
                }
                catch { }
            }
            if (ldcChecked == true)
            {
                ldcError = true;
                try
                {
                    string outfile = localName + ".s3db";
                    string connstr = "Data Source=" + outfile + ";";
                    SQLiteHelper.SQLiteDatabase mSQLiteDB = new SQLiteHelper.SQLiteDatabase(connstr + MainForm.extraDbParams);
                    mSQLiteDB.Open();

                    int rowCount = 0;
                    string err = mSQLiteDB.GetCountFromTable("computers", "", ref rowCount);
                    if (err == "" && rowCount > 0)
                        ldcError = false;

                    mSQLiteDB.Close();
                }
                catch { }
            }
            if (sdcChecked == true)
            {
                sdcError = true;
                try
                {
                    string outfile = localName + ".sdf";

                    string xml = File.ReadAllText(outfile);
                    byte[] bites = GetNDFBytes(xml);
                    MemoryStream stm = new MemoryStream();
                    stm.Write(bites, 0, bites.Length);
                    stm.Seek(0, SeekOrigin.Begin);
                    XmlTextReader xr = new XmlTextReader(stm);
                    XmlDocument xd = new XmlDocument();
                    xd.Load(xr);

                    sdcError = false;
                }
                catch { }
            }
        }

		/// <summary>
		/// Disposes the designer component container, which owns collectionTimer, before the base
		/// form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Builds the designer layout. SetOptions later overwrites the step labels' positions here.
		/// collectionTimer gets a 250 ms interval and is wired to collectionTimer_Tick, and the two
		/// side panels sit at the same spot so SetScreen can swap them.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.WizardPanel = new System.Windows.Forms.Panel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.backButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.userControlTestsLabel = new System.Windows.Forms.Label();
            this.snmpLabel = new System.Windows.Forms.Label();
            this.finishLabel = new System.Windows.Forms.Label();
            this.progressLabel = new System.Windows.Forms.Label();
            this.runLabel = new System.Windows.Forms.Label();
            this.mbsaLabel = new System.Windows.Forms.Label();
            this.ipRangeLabel = new System.Windows.Forms.Label();
            this.externalDomainsLabel = new System.Windows.Forms.Label();
            this.localDomainLabel = new System.Windows.Forms.Label();
            this.credentialsLabel = new System.Windows.Forms.Label();
            this.scanTypeLabel = new System.Windows.Forms.Label();
            this.dotLabel = new System.Windows.Forms.Label();
            this.scanOptionsLabel = new System.Windows.Forms.Label();
            this.collectionTimer = new System.Windows.Forms.Timer(this.components);
            this.versionLinkLabel = new System.Windows.Forms.LinkLabel();
            this.loadLinkLabel = new System.Windows.Forms.LinkLabel();
            this.openLinkLabel = new System.Windows.Forms.LinkLabel();
            this.wizardFirstPanel = new System.Windows.Forms.Panel();
            this.wizardRunPanel = new System.Windows.Forms.Panel();
            this.saveRuntimeLinkLabel = new System.Windows.Forms.LinkLabel();
            this.wizardFirstPanel.SuspendLayout();
            this.wizardRunPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // WizardPanel
            // 
            this.WizardPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WizardPanel.BackColor = System.Drawing.SystemColors.Window;
            this.WizardPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.WizardPanel.Location = new System.Drawing.Point(178, 30);
            this.WizardPanel.Name = "WizardPanel";
            this.WizardPanel.Size = new System.Drawing.Size(412, 303);
            this.WizardPanel.TabIndex = 0;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.BackColor = System.Drawing.Color.Transparent;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(175, 6);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(85, 17);
            this.titleLabel.TabIndex = 302;
            this.titleLabel.Text = "Scan Type";
            // 
            // backButton
            // 
            this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.backButton.Location = new System.Drawing.Point(434, 343);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(75, 23);
            this.backButton.TabIndex = 303;
            this.backButton.Text = "Back";
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nextButton.Location = new System.Drawing.Point(515, 342);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(75, 23);
            this.nextButton.TabIndex = 301;
            this.nextButton.Text = "Next";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // userControlTestsLabel
            // 
            this.userControlTestsLabel.AutoSize = true;
            this.userControlTestsLabel.BackColor = System.Drawing.Color.Transparent;
            this.userControlTestsLabel.Enabled = false;
            this.userControlTestsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userControlTestsLabel.Location = new System.Drawing.Point(16, 192);
            this.userControlTestsLabel.Name = "userControlTestsLabel";
            this.userControlTestsLabel.Size = new System.Drawing.Size(144, 17);
            this.userControlTestsLabel.TabIndex = 321;
            this.userControlTestsLabel.Text = "User Control Tests";
            // 
            // snmpLabel
            // 
            this.snmpLabel.AutoSize = true;
            this.snmpLabel.BackColor = System.Drawing.Color.Transparent;
            this.snmpLabel.Enabled = false;
            this.snmpLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.snmpLabel.Location = new System.Drawing.Point(16, 152);
            this.snmpLabel.Name = "snmpLabel";
            this.snmpLabel.Size = new System.Drawing.Size(137, 17);
            this.snmpLabel.TabIndex = 320;
            this.snmpLabel.Text = "SNMP Information";
            // 
            // finishLabel
            // 
            this.finishLabel.AutoSize = true;
            this.finishLabel.BackColor = System.Drawing.Color.Transparent;
            this.finishLabel.Enabled = false;
            this.finishLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.finishLabel.Location = new System.Drawing.Point(16, 252);
            this.finishLabel.Name = "finishLabel";
            this.finishLabel.Size = new System.Drawing.Size(51, 17);
            this.finishLabel.TabIndex = 319;
            this.finishLabel.Text = "Finish";
            // 
            // progressLabel
            // 
            this.progressLabel.AutoSize = true;
            this.progressLabel.BackColor = System.Drawing.Color.Transparent;
            this.progressLabel.Enabled = false;
            this.progressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressLabel.Location = new System.Drawing.Point(16, 232);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(149, 17);
            this.progressLabel.TabIndex = 318;
            this.progressLabel.Text = "Collection Progress";
            // 
            // runLabel
            // 
            this.runLabel.AutoSize = true;
            this.runLabel.BackColor = System.Drawing.Color.Transparent;
            this.runLabel.Enabled = false;
            this.runLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.runLabel.Location = new System.Drawing.Point(16, 212);
            this.runLabel.Name = "runLabel";
            this.runLabel.Size = new System.Drawing.Size(116, 17);
            this.runLabel.TabIndex = 317;
            this.runLabel.Text = "Verify and Run";
            // 
            // mbsaLabel
            // 
            this.mbsaLabel.AutoSize = true;
            this.mbsaLabel.BackColor = System.Drawing.Color.Transparent;
            this.mbsaLabel.Enabled = false;
            this.mbsaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mbsaLabel.Location = new System.Drawing.Point(16, 172);
            this.mbsaLabel.Name = "mbsaLabel";
            this.mbsaLabel.Size = new System.Drawing.Size(50, 17);
            this.mbsaLabel.TabIndex = 316;
            this.mbsaLabel.Text = "MBSA";
            // 
            // ipRangeLabel
            // 
            this.ipRangeLabel.AutoSize = true;
            this.ipRangeLabel.BackColor = System.Drawing.Color.Transparent;
            this.ipRangeLabel.Enabled = false;
            this.ipRangeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ipRangeLabel.Location = new System.Drawing.Point(16, 132);
            this.ipRangeLabel.Name = "ipRangeLabel";
            this.ipRangeLabel.Size = new System.Drawing.Size(82, 17);
            this.ipRangeLabel.TabIndex = 315;
            this.ipRangeLabel.Text = "IP Ranges";
            // 
            // externalDomainsLabel
            // 
            this.externalDomainsLabel.AutoSize = true;
            this.externalDomainsLabel.BackColor = System.Drawing.Color.Transparent;
            this.externalDomainsLabel.Enabled = false;
            this.externalDomainsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.externalDomainsLabel.Location = new System.Drawing.Point(16, 112);
            this.externalDomainsLabel.Name = "externalDomainsLabel";
            this.externalDomainsLabel.Size = new System.Drawing.Size(134, 17);
            this.externalDomainsLabel.TabIndex = 314;
            this.externalDomainsLabel.Text = "External Domains";
            // 
            // localDomainLabel
            // 
            this.localDomainLabel.AutoSize = true;
            this.localDomainLabel.BackColor = System.Drawing.Color.Transparent;
            this.localDomainLabel.Enabled = false;
            this.localDomainLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.localDomainLabel.Location = new System.Drawing.Point(16, 92);
            this.localDomainLabel.Name = "localDomainLabel";
            this.localDomainLabel.Size = new System.Drawing.Size(111, 16);
            this.localDomainLabel.TabIndex = 313;
            this.localDomainLabel.Text = "Local Domains";
            // 
            // credentialsLabel
            // 
            this.credentialsLabel.AutoSize = true;
            this.credentialsLabel.BackColor = System.Drawing.Color.Transparent;
            this.credentialsLabel.Enabled = false;
            this.credentialsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.credentialsLabel.Location = new System.Drawing.Point(16, 52);
            this.credentialsLabel.Name = "credentialsLabel";
            this.credentialsLabel.Size = new System.Drawing.Size(90, 17);
            this.credentialsLabel.TabIndex = 312;
            this.credentialsLabel.Text = "Credentials";
            // 
            // scanTypeLabel
            // 
            this.scanTypeLabel.AutoSize = true;
            this.scanTypeLabel.BackColor = System.Drawing.Color.Transparent;
            this.scanTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scanTypeLabel.Location = new System.Drawing.Point(16, 32);
            this.scanTypeLabel.Name = "scanTypeLabel";
            this.scanTypeLabel.Size = new System.Drawing.Size(85, 17);
            this.scanTypeLabel.TabIndex = 323;
            this.scanTypeLabel.Text = "Scan Type";
            // 
            // dotLabel
            // 
            this.dotLabel.AutoSize = true;
            this.dotLabel.BackColor = System.Drawing.Color.Transparent;
            this.dotLabel.Font = new System.Drawing.Font("Wingdings", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.dotLabel.ForeColor = System.Drawing.Color.MediumBlue;
            this.dotLabel.Location = new System.Drawing.Point(4, 34);
            this.dotLabel.Name = "dotLabel";
            this.dotLabel.Size = new System.Drawing.Size(17, 15);
            this.dotLabel.TabIndex = 324;
            this.dotLabel.Text = "\uF06C";
            // 
            // scanOptionsLabel
            // 
            this.scanOptionsLabel.AutoSize = true;
            this.scanOptionsLabel.BackColor = System.Drawing.Color.Transparent;
            this.scanOptionsLabel.Enabled = false;
            this.scanOptionsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scanOptionsLabel.Location = new System.Drawing.Point(16, 72);
            this.scanOptionsLabel.Name = "scanOptionsLabel";
            this.scanOptionsLabel.Size = new System.Drawing.Size(105, 17);
            this.scanOptionsLabel.TabIndex = 325;
            this.scanOptionsLabel.Text = "Scan Options";
            // 
            // collectionTimer
            // 
            this.collectionTimer.Interval = 250;
            this.collectionTimer.Tick += new System.EventHandler(this.collectionTimer_Tick);
            // 
            // versionLinkLabel
            // 
            this.versionLinkLabel.AutoSize = true;
            this.versionLinkLabel.Location = new System.Drawing.Point(0, 0);
            this.versionLinkLabel.Name = "versionLinkLabel";
            this.versionLinkLabel.Size = new System.Drawing.Size(146, 13);
            this.versionLinkLabel.TabIndex = 326;
            this.versionLinkLabel.TabStop = true;
            this.versionLinkLabel.Text = "Check Data Collector Version";
            this.versionLinkLabel.Visible = false;
            this.versionLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.versionLinkLabel_LinkClicked);
            // 
            // loadLinkLabel
            // 
            this.loadLinkLabel.AutoSize = true;
            this.loadLinkLabel.Location = new System.Drawing.Point(0, 18);
            this.loadLinkLabel.Name = "loadLinkLabel";
            this.loadLinkLabel.Size = new System.Drawing.Size(114, 13);
            this.loadLinkLabel.TabIndex = 327;
            this.loadLinkLabel.TabStop = true;
            this.loadLinkLabel.Text = "Load Settings from File";
            this.loadLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.loadLinkLabel_LinkClicked);
            // 
            // openLinkLabel
            // 
            this.openLinkLabel.AutoSize = true;
            this.openLinkLabel.Location = new System.Drawing.Point(0, 36);
            this.openLinkLabel.Name = "openLinkLabel";
            this.openLinkLabel.Size = new System.Drawing.Size(108, 13);
            this.openLinkLabel.TabIndex = 328;
            this.openLinkLabel.TabStop = true;
            this.openLinkLabel.Text = "Open Working Folder";
            this.openLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.openLinkLabel_LinkClicked);
            // 
            // wizardFirstPanel
            // 
            this.wizardFirstPanel.BackColor = System.Drawing.Color.Transparent;
            this.wizardFirstPanel.Controls.Add(this.versionLinkLabel);
            this.wizardFirstPanel.Controls.Add(this.loadLinkLabel);
            this.wizardFirstPanel.Controls.Add(this.openLinkLabel);
            this.wizardFirstPanel.Location = new System.Drawing.Point(19, 280);
            this.wizardFirstPanel.Name = "wizardFirstPanel";
            this.wizardFirstPanel.Size = new System.Drawing.Size(147, 55);
            this.wizardFirstPanel.TabIndex = 329;
            // 
            // wizardRunPanel
            // 
            this.wizardRunPanel.BackColor = System.Drawing.Color.Transparent;
            this.wizardRunPanel.Controls.Add(this.saveRuntimeLinkLabel);
            this.wizardRunPanel.Location = new System.Drawing.Point(19, 280);
            this.wizardRunPanel.Name = "wizardRunPanel";
            this.wizardRunPanel.Size = new System.Drawing.Size(147, 55);
            this.wizardRunPanel.TabIndex = 330;
            this.wizardRunPanel.Visible = false;
            // 
            // saveRuntimeLinkLabel
            // 
            this.saveRuntimeLinkLabel.AutoSize = true;
            this.saveRuntimeLinkLabel.Location = new System.Drawing.Point(0, 36);
            this.saveRuntimeLinkLabel.Name = "saveRuntimeLinkLabel";
            this.saveRuntimeLinkLabel.Size = new System.Drawing.Size(104, 13);
            this.saveRuntimeLinkLabel.TabIndex = 328;
            this.saveRuntimeLinkLabel.TabStop = true;
            this.saveRuntimeLinkLabel.Text = "Save Settings to File";
            this.saveRuntimeLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.saveRuntimeLinkLabel_LinkClicked);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(605, 372);
            this.Controls.Add(this.scanOptionsLabel);
            this.Controls.Add(this.scanTypeLabel);
            this.Controls.Add(this.userControlTestsLabel);
            this.Controls.Add(this.snmpLabel);
            this.Controls.Add(this.finishLabel);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.runLabel);
            this.Controls.Add(this.mbsaLabel);
            this.Controls.Add(this.ipRangeLabel);
            this.Controls.Add(this.externalDomainsLabel);
            this.Controls.Add(this.localDomainLabel);
            this.Controls.Add(this.credentialsLabel);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.backButton);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.WizardPanel);
            this.Controls.Add(this.dotLabel);
            this.Controls.Add(this.wizardFirstPanel);
            this.Controls.Add(this.wizardRunPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Network Detective Data Collector";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.wizardFirstPanel.ResumeLayout(false);
            this.wizardFirstPanel.PerformLayout();
            this.wizardRunPanel.ResumeLayout(false);
            this.wizardRunPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        /// <summary>
        /// Returns the file's text, or def when the file cannot be read or is empty; callers get no
        /// error.
        /// </summary>
        public static string QuickRead2(string file, string def)
        {
            string text = "";
            try
            {
                text = System.IO.File.ReadAllText(file);
            }
            catch { }
            if (text == "")
                text = def;

            return text;
        }
        /// <summary>
        /// Cuts anything after the last '=' when that '=' is neither the first nor the last
        /// character, dropping text that follows base64 padding: "abc=xyz" becomes "abc=". A string
        /// with no '=' is returned unchanged.
        /// </summary>
        public static string RemoveExtraCharacters(string base64String)
        {
            string b64s = base64String;
            int lastEqualCharacterIndex = b64s.LastIndexOf('=');
            if (lastEqualCharacterIndex > 0 && lastEqualCharacterIndex != base64String.Length - 1)
            {
                b64s = base64String.Substring(0, lastEqualCharacterIndex + 1);
            }
            return b64s;
        }
        /// <summary>
        /// Turns saved output text into bytes by trying formats in order. Text containing
        /// "&lt;Root&gt;" is taken as plain XML. Otherwise EncryptionUtil.Decrypt is tried on the
        /// original text, then a base64 decode of the trimmed text, and finally the original text's
        /// ASCII bytes. A failed decode falls through to the next format instead of throwing, so
        /// bad content surfaces only when the result is parsed.
        /// </summary>
        public static byte[] GetNDFBytes(string xmlString)
        {
            string b64s = RemoveExtraCharacters(xmlString);

            byte[] ndfBytes;
            // The plain-XML test is made on the trimmed text, while decryption and the last
            // fallback use the original string.
            if (b64s.Contains("<Root>"))
            {
                ndfBytes = Encoding.ASCII.GetBytes(b64s);
            }
            else
            {
                // AES decrypt + B64
                try
                {
                    b64s = EncryptionUtil.Decrypt(xmlString);
                    ndfBytes = Encoding.ASCII.GetBytes(b64s);
                }
                catch (Exception)
                {
                    try
                    {
                        // Base64 is decoded from the trimmed text, so trailing characters after
                        // the padding do not break the decode.
                        ndfBytes = Convert.FromBase64String(b64s);
                        string str1 = Encoding.UTF8.GetString(ndfBytes, 0, ndfBytes.Length);
                    }
                    catch (Exception)
                    {
                        ndfBytes = Encoding.ASCII.GetBytes(xmlString); //Fallback for ND2 scans
                    }
                }
            }
            return ndfBytes;
        }

        /// <summary>
        /// The wizard screens are created and added to WizardPanel in InitializeAll, not in the
        /// designer code.
        /// </summary>
        private Label scanTypeLabel;
        private Label dotLabel;
        private ScanTypeScreen scanTypeScreen;
        public CredentialsScreen credentialsScreen;
        private LocalDomainsScreen localDomainsScreen;
        private ExternalDomainsScreen externalDomainsScreen;
        private IpRangesScreen ipRangesScreen;
        private MbsaScreen mbsaScreen;
        private SnmpScreen snmpScreen;
        private ProgressScreen progressScreen;
        public RunScreen runScreen;
        private UserControlTestsScreen userControlTestsScreen;
        private CanceledScreen canceledScreen;
        private FinishedScreen finishedScreen;
        private WrapItUpScreen wrapItUpScreen;
        private AdvancedDomainsScreen advancedDomainsScreen;

        private LinkLabel versionLinkLabel;
        private LinkLabel loadLinkLabel;
        private LinkLabel openLinkLabel;
        private LinkLabel saveRuntimeLinkLabel;

        /// <summary>
        /// Controls created and laid out in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Panel WizardPanel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Label userControlTestsLabel;
        private System.Windows.Forms.Label snmpLabel;
        private System.Windows.Forms.Label finishLabel;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.Label runLabel;
        private System.Windows.Forms.Label mbsaLabel;
        private System.Windows.Forms.Label ipRangeLabel;
        private System.Windows.Forms.Label externalDomainsLabel;
        private System.Windows.Forms.Label localDomainLabel;
        private System.Windows.Forms.Label credentialsLabel;
        private System.Windows.Forms.Label scanOptionsLabel;
        private System.Windows.Forms.Timer collectionTimer;
        private System.Windows.Forms.Panel wizardFirstPanel;
        private System.Windows.Forms.Panel wizardRunPanel;
    }
}
