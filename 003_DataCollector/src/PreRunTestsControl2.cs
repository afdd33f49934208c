/*
 * Runs the pre-collection checks on background threads and shows their results in a grid that a UI
 * timer refreshes. StartTests launches three independent threads: an internet ping check, a
 * directory search that feeds AddComputer, and an address-range walk that hands out addresses
 * through GetNextIP and waits on FinishedIp. Every computer lands in the shared computerList;
 * GetNextComputer claims untested entries and UpdateComputer stores their access results and
 * recomputes the totals. Background threads only write the static status strings, colors and
 * counters. timer1_Tick copies them onto the labels on the UI thread and merges computerList into
 * the grid. Access to computerList is serialized by locking the list itself, and the address
 * counters use requestLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Net.NetworkInformation;
using System.Management;
using System.Threading;
using System.Diagnostics;
using Utility;
using Utility.DomainScanner;
using DomainController = Utility.DomainController;
using Utility.Network;
using System.DirectoryServices;

namespace DataCollector
{
    public partial class PreRunTestsControl : UserControl
    {
        /// <summary>
        /// Ranges as "start - end" text, replaced by SetIpRangeList and walked in order by
        /// NetThread.
        /// </summary>
        public static List<string> ipRangeList = new List<string>();
        /// <summary>
        /// Lower-case OU or CN names that WantedOu accepts; an empty list accepts every computer.
        /// </summary>
        private static List<string> wantedOuList = new List<string>();
        /// <summary>
        /// Set only after NetThread has walked every range, so FinishedIp can switch netStatus to
        /// "Finished".
        /// </summary>
        private static bool netFinished = false;
        /// <summary>
        /// When true, AdThread returns at once with "N/A" and the timer keeps the directory scan
        /// button disabled.
        /// </summary>
        private static bool noDc = false;

        #region Private Variables
        public static List<string> domainList = new List<string>();
        public static List<DomainController.DcDomain> advDomainList = new List<DomainController.DcDomain>();

        /// <summary>
        /// The host's status strip label, which receives the selected row count on mouse up.
        /// </summary>
        private ToolStripStatusLabel _statusLabel;
        private static int goodComputers = 0;
        private static int badComputers = 0;
        /// <summary>
        /// Guards startIp, endIp and totalIpsFinished, which GetNextIP and FinishedIp change from
        /// several threads.
        /// </summary>
        private static object requestLock = new object();
        private static int totalIps = 0;
        private static int totalIpsFinished = 0;
        private static string currentRange = "";
        private static int totalComputers = 0;
        private static int computersTested = 0;
        private static int wmiIssue = 0;
        private static int regIssue = 0;
        /// <summary>
        /// Next address to hand out, as an unsigned integer; zero or a value past endIp means
        /// nothing is left.
        /// </summary>
        private static uint startIp;
        private static uint endIp;

        /// <summary>
        /// The worker pools are static, so every instance of the control shares them and Stop ends
        /// all of them.
        /// </summary>
        private static List<IpWorkerThread> ipThreadPool = new List<IpWorkerThread>();
        private static List<TestWorkerThread> testThreadPool = new List<TestWorkerThread>();
        /// <summary>
        /// The single list of discovered computers. It is also the lock object for every read or
        /// write of the list or of a ComputerStatus in it.
        /// </summary>
        private static List<ComputerStatus> computerList = new List<ComputerStatus>();

        /// <summary>
        /// Status text and colors are written by background threads and only copied onto labels by
        /// timer1_Tick on the UI thread.
        /// </summary>
        private static String internetStatus = "";
        private static String adStatus = "";
        private static String netStatus = "";
        private static String testStatus = "<none>";
        private static Color internetColor = Color.Black;
        private static Color adColor = Color.Black;
        private static Color netColor = Color.Black;
        private static Color testColor = Color.Black;
        private static bool internetRunning = false;
        private static bool adRunning = false;
        private static bool netRunning = false;
        private static string aduser = "";
        private static string adpwd = "";
        public static string credsUser = "", credsPwd = "", credsDomain = "";

        /// <summary>
        /// Row index under the last mouse down, set by MyUtility.DgvHitTest; -1 means no row.
        /// </summary>
        private int selectedRow = -1;

        /// <summary>
        /// Stops a nested RefreshTable call while the grid is being rebuilt.
        /// </summary>
        private bool refreshing = false;
        private bool fullRadio = false;
        private bool notFullRadio = false;
        private bool doAllDomains = false;
        /// <summary>
        /// The green and red styles use 20-point Wingdings so that SetCellSymbol can turn "yes" and
        /// "no" into single glyphs.
        /// </summary>
        private DataGridViewCellStyle greenStyle = new DataGridViewCellStyle();
        private DataGridViewCellStyle redStyle = new DataGridViewCellStyle();
        private DataGridViewCellStyle blueStyle = new DataGridViewCellStyle();

        private Thread internetThread;
        private Thread adThread;
        private Thread netThread;
        private int ipWorkers = 10;
        private int testWorkers = 20;
        #endregion
        #region Start / Initialize Routines
        /// <summary>
        /// Builds the styles, starts the refresh timer, starts 10 address workers and 20 test
        /// workers as background threads so they never keep the process alive. The host starts the
        /// three checks with StartTests once it has set the ranges and credentials.
        /// </summary>
        public PreRunTestsControl(ToolStripStatusLabel statusLabel)
        {
            InitializeComponent();

            _statusLabel = statusLabel;

            totalLabel.Text = "0";
            goodLabel.Text = "0";
            badLabel.Text = "0";
            wmiLabel.Text = "0";
            regLabel.Text = "0";
            greenStyle.ForeColor = Color.DarkGreen;
            greenStyle.Font = new Font("Wingdings", 20);
            greenStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            redStyle.ForeColor = Color.DarkRed;
            redStyle.Font = new Font("Wingdings", 20);
            redStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            blueStyle.ForeColor = Color.DarkBlue;
            blueStyle.Font = new Font("Wingdings", 12);
            blueStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Starts before any background status exists. The labels show whatever the statics
            // hold until the threads write to them.
            timer1.Start();

            for (int k = 0; k < ipWorkers; k++)
            {
                IpWorkerThread wt = new IpWorkerThread(k + 1);
                wt.myThread = new Thread(new ThreadStart(wt.DoWork));
                wt.myThread.IsBackground = true;
                wt.myThread.Start();
                ipThreadPool.Add(wt);
            }

            for (int k = 0; k < testWorkers; k++)
            {
                TestWorkerThread wt = new TestWorkerThread(k + 1);
                wt.myThread = new Thread(new ThreadStart(wt.DoWork));
                wt.myThread.IsBackground = true;
                wt.myThread.Start();
                testThreadPool.Add(wt);
            }
        }

        public void SetStatusLabel(Label label, string msg, Color foreColor)
        {
            label.Text = msg;
            label.ForeColor = foreColor;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Also true at start, when both counts are 0, so the test status reads "Finished"
                // until a computer is added.
                if (computersTested >= totalComputers)
                {
                    testStatus = "Finished";
                    testColor = Color.DarkGreen;
                }
                else testColor = Color.DarkOrange;

                SetStatusLabel(internetStatusLabel, internetStatus, internetColor);
                SetStatusLabel(adStatusLabel, adStatus, adColor);
                SetStatusLabel(netStatusLabel, netStatus, netColor);
                SetStatusLabel(testStatusLabel, testStatus, testColor);

                internetScanButton.Enabled = !internetRunning;
                netScanButton.Enabled = !netRunning;
                // With noDc set, the directory scan button stays disabled whatever adRunning says.
                if (noDc) adScanButton.Enabled = false;
                else adScanButton.Enabled = !adRunning;

                // Runs on every tick so that rows added or updated by background threads appear
                // without a separate event.
                UpdateComputerList();

                totalLabel.Text = "" + totalComputers;
                goodLabel.Text = "" + goodComputers;
                badLabel.Text = "" + badComputers;
                wmiLabel.Text = "" + wmiIssue;
                regLabel.Text = "" + regIssue;

            }
            catch
            {
            }
        }

        private void PreRunTestsControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets every status to an orange "initializing" before the threads start, so the first
        /// tick shows progress. The three checks then run at the same time.
        /// </summary>
        public void StartTests()
        {
            internetStatus = "initializing";
            internetColor = Color.DarkOrange;
            adStatus = "initializing";
            adColor = Color.DarkOrange;
            netStatus = "initializing";
            netColor = Color.DarkOrange;
            testStatus = "";
            testColor = Color.DarkOrange;

            TestInternet();
            ScanAd();
            ScanNet();
        }
        #endregion

        #region Internet Access Functions
        /// <summary>
        /// Tries up to tries times, each with a fresh Ping, and returns the round trip in
        /// milliseconds on the first success. It returns -1 when every try fails or Send throws,
        /// for example when the name does not resolve. With 10000 ms and 3 tries, one host can take
        /// about 30 seconds.
        /// </summary>
        private static long PingHostname(string hostname, int timeoutInMs, int tries)
        {
            try
            {
                for (int k = 0; k < tries; k++)
                {

                    Ping sender = new Ping();

                    PingReply reply = sender.Send(hostname, timeoutInMs);

                    if (reply.Status == IPStatus.Success) return reply.RoundtripTime;

                }
            }
            catch
            {
            }
            return -1;
        }

        /// <summary>
        /// Waits one second, then tries the first host and falls back to the second. Each branch
        /// clears internetRunning so the Scan Again button comes back.
        /// </summary>
        private static void InternetThread()
        {
            internetStatus = "Checking internet access";
            internetColor = Color.DarkOrange;
            internetRunning = true;

            Thread.Sleep(1000);

            long report = PingHostname("www.google.com", 10000, 3);
            if (report != -1)
            {
                internetStatus = "Success";
                internetColor = Color.DarkGreen;
                internetRunning = false;
                return;
            }

            report = PingHostname("www.yahoo.com", 10000, 3);
            if (report != -1)
            {
                internetStatus = "Success";
                internetColor = Color.DarkGreen;
                internetRunning = false;
                return;
            }

            internetStatus = "Failed";
            internetColor = Color.DarkRed;
            internetRunning = false;
        }

        private void internetLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TestInternet();
        }

        private void TestInternet()
        {
            internetThread = new Thread(new ThreadStart(InternetThread));
            internetThread.Start();
        }
        #endregion

        #region Scan AD Functions
        private void adLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ScanAd();
        }
        #endregion

        #region Scan Net Functions
        private void netLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ScanNet();
        }
        #endregion

        #region active directory thread
        /// <summary>
        /// Plain domain filter: names are stored in lower case to match the lower-cased dnsroot in
        /// AdThread. Both overloads clear the other list, so only one filter mode is ever active;
        /// this one also drops the OU list an earlier OU-filtered scan left.
        /// </summary>
        public void UpdateValues(string user, string pwd, bool skipDc, bool allDomains, List<string> selectedDomains)
        {
            aduser = user;
            adpwd = pwd;
            noDc = skipDc;
            doAllDomains = allDomains;
            advDomainList.Clear();
            domainList.Clear();
            wantedOuList = new List<string>();

            foreach (string str in selectedDomains) domainList.Add(str.ToLower());
        }

        /// <summary>
        /// Filter by domain and OU: each DcDomain carries the OU list that AdThread copies into
        /// wantedOuList when that domain is scanned.
        /// </summary>
        public void UpdateValues(string user, string pwd, bool skipDc, bool allDomains, List<DomainController.DcDomain> selectedDomains)
        {
            aduser = user;
            adpwd = pwd;
            noDc = skipDc;
            doAllDomains = allDomains;
            advDomainList.Clear();
            domainList.Clear();
            advDomainList = new List<DomainController.DcDomain>(selectedDomains);
        }

        private void ScanAd()
        {
            adThread = new Thread(new ThreadStart(AdThread));
            adThread.Start();
        }

        private void ScanNet()
        {
            netThread = new Thread(new ThreadStart(NetThread));
            netThread.Start();
        }

        /// <summary>
        /// Reads the configuration naming context from rootDSE and searches it for partition
        /// entries that have a NETBIOSName. It then lists every computer object in each domain that
        /// passes the filters. Domains are scanned one after another, and each computer goes
        /// through WantedOu before AddComputer.
        /// </summary>
        private static void AdThread()
        {

            if (noDc)
            {
                adStatus = "N/A";
                adColor = Color.Black;
                return;
            }

            string errMsg = "";

            try
            {
                adStatus = "Connecting to Active Directory";
                adColor = Color.DarkOrange;
                adRunning = true;

                Thread.Sleep(1000);

                // Through the credentials' domain when one is given, as the credential test binds
                // (a serverless bind finds no controller under Mono).
                string server = credsDomain == "" ? "" : credsDomain + "/";
                DirectoryEntry rootDse = new DirectoryEntry("LDAP://" + server + "rootDSE");
                string ncName = (string) rootDse.Properties["configurationNamingContext"].Value;

                DirectoryEntry de = null;
                // An empty user name binds with the current credentials; otherwise the given user
                // and password are used with secure authentication.
                if (aduser == "") de = new DirectoryEntry("LDAP://" + server + ncName);
                else de = new DirectoryEntry("LDAP://" + server + ncName, aduser, adpwd, AuthenticationTypes.Secure);

                DirectorySearcher dssAD = new DirectorySearcher(de);
                dssAD.Filter = "(NETBIOSName=*)";
                dssAD.PropertiesToLoad.Add("dnsroot");
                dssAD.PropertiesToLoad.Add("ncname");

                SearchResultCollection srcAD = dssAD.FindAll();

                foreach (SearchResult srAD in srcAD)
                {

                    string domainName = srAD.Properties["dnsroot"][0].ToString();

                    // Plain filter: domains not named in domainList are skipped.
                    if (domainList.Count > 0)
                    {
                        if (!domainList.Contains(domainName.ToLower())) continue;
                    }

                    // OU filter: a domain that matches a DcDomain loads that entry's OU list, and
                    // a domain with no match is skipped. useDomain is set to false on a match, and
                    // the continue fires only when it stays true.
                    if (advDomainList.Count > 0)
                    {
                        bool useDomain = true;
                        foreach (DomainController.DcDomain dcDomain in advDomainList)
                        {
                            if (domainName.ToLower() == dcDomain.domainName.ToLower())
                            {
                                wantedOuList = dcDomain.ouList;
                                useDomain = false;
                                break;
                            }
                        }
                        if (useDomain) continue;
                    }
                    adStatus = "Getting computers from domain " + domainName;
                    // Pauses two seconds so the per-domain status stays readable on the label.
                    Thread.Sleep(2000);

                    string ncName2 = srAD.Properties["ncname"][0].ToString();

                    string myDomain = "LDAP://" + domainName + "/" + ncName2;

                    DirectoryEntry deAD = aduser == "" ? new DirectoryEntry(myDomain) : new DirectoryEntry(myDomain, aduser, adpwd, AuthenticationTypes.Secure);

                    DirectorySearcher dss = new DirectorySearcher(deAD);
                    dss.Filter = "(objectClass=computer)";
                    dss.PropertiesToLoad.Add("name");
                    dss.PropertiesToLoad.Add("description");
                    dss.PropertiesToLoad.Add("location");
                    dss.PropertiesToLoad.Add("distinguishedname");
                    SearchResultCollection src = dss.FindAll();

                    foreach (SearchResult sr in src)
                    {
                        string distinguished = MyUtility.GetStringFromProperty(sr.Properties, "distinguishedname");

                        if (!WantedOu(distinguished)) continue;

                        string name = MyUtility.GetStringFromProperty(sr.Properties, "name");
                        string description = MyUtility.GetStringFromProperty(sr.Properties, "description");
                        string location = MyUtility.GetStringFromProperty(sr.Properties, "location");
                        // Joins description and location with " | ". "Front desk" and "Floor 2"
                        // give "Front desk | Floor 2"; when only one is set, that one is used
                        // alone.
                        string information = "";
                        if (description != "")
                            information = description;

                        if (location != "")
                        {
                            if (information == "") information = location;
                            else information = information + " | " + location;
                        }

                        AddComputer(name, information);
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            if (errMsg == "")
            {
                adStatus = "Finished";
                adColor = Color.DarkGreen;
            }
            else
            {
                adStatus = "Failed: " + errMsg;
                adColor = Color.DarkRed;
            }
            adRunning = false;
        }

        #endregion

        /// <summary>
        /// Stores names in upper case and ignores a name that is already listed whatever its case,
        /// so a computer found both in the directory and elsewhere appears once and keeps its first
        /// information text. The total and the test status text are refreshed even for a duplicate.
        /// </summary>
        public static void AddComputer(string name, string information)
        {
            lock (computerList)
            {
                bool foundIt = false;
                foreach (ComputerStatus comp in computerList)
                {
                    if (comp.name == name.ToUpper())
                    {
                        foundIt = true;
                        break;
                    }
                }
                if (!foundIt)
                {
                    ComputerStatus status = new ComputerStatus();
                    status.name = name.ToUpper();
                    status.information = information;
                    computerList.Add(status);
                }

                totalComputers = computerList.Count;
                testStatus = "Tested " + computersTested + " of " + totalComputers;
            }
        }



        /// <summary>
        /// Merges computerList into the grid on the UI thread. Each entry is matched to a row by
        /// the ComputerStatus reference kept in the row's Tag. Matched rows get fresh values, and
        /// unmatched entries go through AddComputerToTable. An entry hidden by the current filter
        /// stays unmatched and is offered again on every tick.
        /// </summary>
        private void UpdateComputerList()
        {
            lock (computerList)
            {
                int selectedRows = dgv.SelectedRows.Count;
                foreach (ComputerStatus status in computerList)
                {
                    bool foundIt = false;
                    foreach (DataGridViewRow dgvRow in dgv.Rows)
                    {
                        ComputerStatus comp = (ComputerStatus)dgvRow.Tag;
                        if (comp == status)
                        {
                            // fullAccess is derived here and in AddComputerToTable, and
                            // UpdateComputer counts good and bad from it. The counters therefore
                            // follow what the table last computed. TestWorkerThread tests the
                            // registry only where WMI fails ("-" otherwise).
                            status.fullAccess = "no";
                            if (status.wmiAccess == "yes" && status.registryAccess != "no") status.fullAccess = "yes";
                            // Starts at 1 to skip the name column. The order follows the grid
                            // columns: Info, Full Access, ICMP, Port Scan, WMI, Remote Registry,
                            // Status. ICMP and Port Scan are always "yes".
                            int k = 1;
                            dgvRow.Cells[k++].Value = status.information;
                            dgvRow.Cells[k++].Value = status.fullAccess;
                            dgvRow.Cells[k++].Value = "yes";
                            dgvRow.Cells[k++].Value = "yes";
                            dgvRow.Cells[k++].Value = status.wmiAccess;
                            dgvRow.Cells[k++].Value = status.registryAccess;
                            dgvRow.Cells[k++].Value = status.status;
                            foundIt = true;
                            break;
                        }

                    }
                    if (!foundIt)
                    {
                        AddComputerToTable(status);
                        // Keeps the grid unselected after rows are added if nothing was selected
                        // before the update.
                        if (selectedRows == 0) dgv.ClearSelection();
                    }
                }
            }
        }

        /// <summary>
        /// Hands out the next address under requestLock and advances the counter, so no two callers
        /// get the same address. Sets ip to "" once the range is used up or none has been loaded.
        /// The value goes through NetUtilities.ReverseBytesArray before IPAddress is built from it.
        /// </summary>
        public static void GetNextIP(ref string ip)
        {
            ip = "";

            lock (requestLock)
            {
                if (startIp == 0 || startIp > endIp) return;

                IPAddress test = new IPAddress(NetUtilities.ReverseBytesArray(startIp));
                ip = test.ToString();

                startIp++;
            }
        }

        /// <summary>
        /// Counts one more finished address. DoRange waits on this count, so it must be called
        /// exactly once for every address GetNextIP handed out.
        /// </summary>
        public static void FinishedIp()
        {
            lock (requestLock)
            {
                try
                {
                    totalIpsFinished++;
                    if (!netFinished)
                        netStatus = "Scanning Range " + currentRange + ", Finished " + totalIpsFinished + " of " + totalIps;
                    else
                    {
                        netStatus = "Finished";
                        netColor = Color.DarkGreen;
                    }
                }
                catch
                {

                }
            }
        }

        public static void DoRange(string range)
        {
            currentRange = range;
            totalIpsFinished = 0;
            netStatus = "Scanning Range " + range + ", Getting IP Count";
            totalIps = NetUtilities.GetIpCount(range);
            netStatus = "Scanning Range " + range + ", Finished 0 of " + totalIps;
            
            string[] items = range.Split('-');
            if (items.Length != 2) return;

            string start = items[0].Trim();
            string end = items[1].Trim();

            IPAddress ipaddr = IPAddress.Parse(start);

            IPAddress ipaddr2 = IPAddress.Parse(end);

            startIp = NetUtilities.IpToUint(ipaddr.GetAddressBytes());
            endIp = NetUtilities.IpToUint(ipaddr2.GetAddressBytes());

            while (totalIpsFinished < totalIps) Thread.Sleep(250);
        }

        /// <summary>
        /// Walks the ranges one by one, because DoRange returns only when its range is done.
        /// netFinished is set only after the last range.
        /// </summary>
        private static void NetThread()
        {
            netStatus = "Starting";
            netColor = Color.DarkOrange;
            netRunning = true;
            netFinished = false;

            foreach (string range in ipRangeList) DoRange(range);

            netFinished = true;

            netStatus = "Finished";
            netColor = Color.DarkGreen;
            netRunning = false;
        }

        /// <summary>
        /// Claims the first entry that is neither tested nor being tested and marks it running
        /// under the list lock, so two callers never get the same computer. Sets name to "" when
        /// nothing is waiting.
        /// </summary>
        public static void GetNextComputer(ref string name)
        {
            name = "";
            lock (computerList)
            {
                foreach (ComputerStatus comp in computerList)
                {
                    if (!comp.tested && !comp.testRunning)
                    {
                        comp.tested = false;
                        comp.testRunning = true;
                        comp.status = "Test in progress...";
                        name = comp.name;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the results for the named computer and recounts every total in the same pass.
        /// Callers pass "" to recount without changing any entry. A computer without full access
        /// (working WMI), including one not tested yet, counts as bad.
        /// </summary>
        public static void UpdateComputer(string name, string ping, string wmiAccess, string registryAccess, string status)
        {
            lock (computerList)
            {
                int tested = 0;
                int good = 0;
                int bad = 0;
                int wmi = 0;
                int reg = 0;

                foreach (ComputerStatus comp in computerList)
                {
                    if (comp.name == name)
                    {
                        if (comp.wmiAccess != wmiAccess)
                        {
                            comp.wmiAccess = wmiAccess;
                        }
                        if (comp.registryAccess != registryAccess)
                        {
                            comp.registryAccess = registryAccess;
                        }
                        if (comp.status != status)
                        {
                            comp.status = status;
                        }
                        comp.tested = true;
                        comp.testRunning = false;
                    }
                    if (comp.tested) tested++;
                    // from the results themselves: fullAccess is refreshed only later, on the UI thread
                    if (comp.wmiAccess == "yes" && comp.registryAccess != "no") good++;
                    else bad++;
                    if (comp.wmiAccess == "no") wmi++;
                    if (comp.registryAccess == "no") reg++;
                }
                totalComputers = computerList.Count;
                computersTested = tested;
                testStatus = "Tested " + computersTested + " of " + totalComputers;
                goodComputers = good;
                badComputers = bad;
                wmiIssue = wmi;
                regIssue = reg;

            }
        }

        /// <summary>
        /// Only "yes" and "no", in any case, are changed. The display value becomes one Wingdings
        /// glyph in green or red. Any other value, and null, is left as it is.
        /// </summary>
        private void SetCellSymbol(DataGridViewCell cell, DataGridViewCellFormattingEventArgs e)
        {
            String strValue = e.Value as String;

            if (strValue == null) return;

            switch (strValue.ToLower())
            {
                case "yes":
                    e.Value = "ü";
                    cell.Style = greenStyle;
                    break;
                case "no":
                    e.Value = "û";
                    cell.Style = redStyle;
                    break;
            }
        }

        private void dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {

                DataGridViewCell cell = dgv[e.ColumnIndex, e.RowIndex];

                // Only the five yes/no columns get glyphs; the name, information and status
                // columns show plain text.
                if (dgv.Columns[e.ColumnIndex].Name.Equals("FullyColumn") ||
                    dgv.Columns[e.ColumnIndex].Name.Equals("WmiColumn") ||
                    dgv.Columns[e.ColumnIndex].Name.Equals("IcmpColumn") ||
                    dgv.Columns[e.ColumnIndex].Name.Equals("PortScanColumn") ||
                    dgv.Columns[e.ColumnIndex].Name.Equals("RegistryColumn"))
                {
                    SetCellSymbol(cell, e);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Queues the selected rows again by clearing tested, so GetNextComputer hands them out
        /// again; rows being tested are left alone. The nested lock inside UpdateComputer is taken
        /// again by the same thread, which Monitor allows.
        /// </summary>
        private void testSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lock (computerList)
            {
                try
                {
                    foreach (DataGridViewRow row in dgv.SelectedRows)
                    {
                        ComputerStatus status = (ComputerStatus)row.Tag;

                        if (status.testRunning)
                        {
                        }
                        else
                        {
                            status.tested = false;
                            status.status = "queued for testing";
                        }
                    }
                    UpdateComputer("", "", "", "", "");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same as testing the selected rows but for every visible row, so rows hidden by the
        /// filter are not queued again.
        /// </summary>
        private void TestAll()
        {
            lock (computerList)
            {
                try
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        ComputerStatus status = (ComputerStatus)row.Tag;

                        if (status.testRunning)
                        {
                        }
                        else
                        {
                            status.tested = false;
                            status.status = "queued for testing";
                        }
                    }
                    UpdateComputer("", "", "", "", "");
                }
                catch
                {
                }
            }
        }
        #region Event Handlers

        private void dgv_MouseDown(object sender, MouseEventArgs e)
        {
            MyUtility.DgvHitTest(dgv, e, ref selectedRow);

        }

        /// <summary>
        /// Test Selected needs a selection. Each search item is enabled only when the clicked row
        /// reports "no" for that protocol.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            googleRemoteRegistryErrorToolStripMenuItem.Enabled = false;
            googleWMIErrorToolStripMenuItem.Enabled = false;
            testSelectedToolStripMenuItem.Enabled = false;

            if (dgv.SelectedRows.Count > 0)
            {
                testSelectedToolStripMenuItem.Enabled = true;
            }

            if (selectedRow != -1)
            {
                DataGridViewRow row = dgv.Rows[selectedRow];

                string wmiAccess = (string)row.Cells["WmiColumn"].Value;
                string registryAccess = (string)row.Cells["RegistryColumn"].Value;

                if (wmiAccess == "no") googleWMIErrorToolStripMenuItem.Enabled = true;
                if (registryAccess == "no") googleRemoteRegistryErrorToolStripMenuItem.Enabled = true;

            }
        }

        /// <summary>
        /// Signals and then aborts every worker and check thread. Each one is in its own try, so a
        /// failure on one thread does not skip the rest.
        /// </summary>
        public void Stop()
        {
            try
            {
                foreach (IpWorkerThread wt in ipThreadPool)
                {
                    try
                    {
                        wt.StopWork();
                        wt.myThread.Abort();
                    }
                    catch
                    {
                    }
                }

                foreach (TestWorkerThread wt in testThreadPool)
                {
                    try
                    {
                        wt.StopWork();
                        wt.myThread.Abort();
                    }
                    catch
                    {
                    }
                }

                try
                {
                    if (internetThread != null) internetThread.Abort();
                }
                catch
                {
                }
                try
                {
                    if (adThread != null) adThread.Abort();
                }
                catch
                {
                }
                try
                {
                    if (netThread != null) netThread.Abort();
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        private void dgv_MouseUp(object sender, MouseEventArgs e)
        {
            int Selected = dgv.SelectedRows.Count;
            if (Selected < 1) _statusLabel.Text = "";
            else _statusLabel.Text = Selected + " Selected";
        }
        #endregion

        #region Table Routines

        //ALL 
        private void allRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RefreshTable();
        }


        //FULL
        private void fullRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RefreshTable();
        }

        //NOT FULL
        private void notFullRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RefreshTable();
        }

        /// <summary>
        /// Reads the radio buttons into fullRadio and notFullRadio and rebuilds every row from
        /// computerList. AddComputerToTable applies the filter.
        /// </summary>
        private void RefreshTable()
        {
            if (refreshing) return;

            refreshing = true;

            fullRadio = false;
            notFullRadio = false;

            if (fullRadioButton.Checked) fullRadio = true;
            else
                if (notFullRadioButton.Checked) notFullRadio = true;

            lock (computerList)
            {
                dgv.Rows.Clear();
                foreach (ComputerStatus status in computerList)
                {
                    AddComputerToTable(status);
                }
            }
            refreshing = false;
        }

        /// <summary>
        /// Recomputes fullAccess, then skips the row if the filter excludes it. The ComputerStatus
        /// itself goes into the row's Tag, and UpdateComputerList matches rows by that reference.
        /// </summary>
        private void AddComputerToTable(ComputerStatus computer)
        {
            computer.fullAccess = "no";
            if (computer.wmiAccess == "yes" && computer.registryAccess != "no") computer.fullAccess = "yes";

            //FULL ONLY
            if (fullRadio && computer.fullAccess == "no") return;
            if (notFullRadio && computer.fullAccess == "yes") return;

            dgv.Rows.Add(computer.name, computer.information, computer.fullAccess, "yes", "yes", computer.wmiAccess, computer.registryAccess, computer.status);
            dgv.Rows[dgv.Rows.Count - 1].Tag = computer;

        }
        #endregion

        private void downloadLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.evlatro.com/download");
        }

        private void internetScanButton_Click(object sender, EventArgs e)
        {
            TestInternet();
        }

        private void adScanButton_Click(object sender, EventArgs e)
        {
            ScanAd();
        }

        private void netScanButton_Click(object sender, EventArgs e)
        {
            ScanNet();
        }

        /// <summary>
        /// Asks for columns, headers and delimiter first, then a file name. A cancel at either step
        /// writes nothing. The grid itself is passed, not computerList.
        /// </summary>
        public void SaveData()
        {
            var form = new SaveForm(dgv,false);
            form.ShowDialog();

            if (form.DialogResult != DialogResult.OK) return;
            var excHeaders = form.GetExcludedColumns();

            var sfd = new SaveFileDialog { FileName = "NetworkDetective - Protocol Availability Scan.txt", Filter = "txt Files (*.txt)|*.txt", FilterIndex = 1, RestoreDirectory = true };

            if (sfd.ShowDialog() != DialogResult.OK) return;

            string filepath = sfd.FileName;

            FileInfo fi = new FileInfo(filepath);
            StreamWriter log = fi.CreateText();

            MyUtility.DgvSaveData(dgv, log, excHeaders, form.IncludeHeaders(), form.GetDelimiter());
            log.Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            TestAll();
        }

        /// <summary>
        /// Without a clicked row it searches the base query. Otherwise it takes the text after "WMI
        /// ERROR:" in the status, up to a ';' when there is one, and appends it as a quoted,
        /// URL-escaped phrase.
        /// </summary>
        private void googleWMIErrorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedRow < 0) Process.Start("http://www.google.com/#q=wmi+access+denied");
            else
            {
                DataGridViewRow row = dgv.Rows[selectedRow];

                string status = (string)row.Cells["StatusColumn"].Value;

                //WMI ERROR: Access is denied. (Exception from HRESULT: 0x80070005 (E_ACCESSDENIED)); REC
                string parseError = "";

                if (status.Contains(";")) parseError = MyUtility.GetStringBetween(status, "WMI ERROR:", ";").Trim();
                else parseError = MyUtility.GetStringAfter(status, "WMI ERROR:").Trim();

                string url = "http://www.google.com/#q=wmi+access+denied";

                if (parseError != "") url = url + "+%22" + Uri.EscapeDataString(parseError) + "%22";

                Process.Start(url);
            }
        }

        /// <summary>
        /// Takes everything after "REG ERROR:" in the row status and adds it to the base query as a
        /// quoted, escaped phrase; empty text leaves the base query alone.
        /// </summary>
        private void googleRemoteRegistryErrorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedRow < 0) Process.Start("http://www.google.com/#q=%22remote+registry%22+access+denied");
            else
            {
                DataGridViewRow row = dgv.Rows[selectedRow];

                string status = (string)row.Cells["StatusColumn"].Value;

                string parseError = "";

                parseError = MyUtility.GetStringAfter(status, "REG ERROR:").Trim();

                string url = "http://www.google.com/#q=%22remote+registry%22+access+denied";

                if (parseError != "") url = url + "+%22" + Uri.EscapeDataString(parseError) + "%22";

                Process.Start(url);
            }
        }

        private void copySelectedRowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyUtility.CopySelectedCellsToClipboard(dgv);
        }

        /// <summary>
        /// Copies the caller's items, so later changes to the caller's list do not reach NetThread.
        /// </summary>
        public void SetIpRangeList(List<string> list)
        {
            ipRangeList.Clear();
            foreach(string str in list) ipRangeList.Add(str);
        }

        /// <summary>
        /// Builds the lower-cased path of the computer's container from the cn= and ou= parts
        /// above its own name, outermost first, and keeps the computer only if that path is a
        /// wantedOuList entry or lies under one: "CN=PC1,OU=East,OU=Sales,DC=corp,DC=local" yields
        /// "sales/east", which "sales" and "sales/east" take. A name with no container part is
        /// always kept, and so is every name when the list is empty.
        /// </summary>
        public static bool WantedOu(string distinguishedname)
        {
            if (wantedOuList.Count > 0)
            {
                string computerOu = "";
                string[] items2 = distinguishedname.Split(',');
                for (int k = items2.Length - 1; k >= 1; k--)
                {
                    string item2 = items2[k].ToLower();
                    if (item2.StartsWith("cn=") || item2.StartsWith("ou="))
                    {
                        computerOu += (computerOu == "" ? "" : "/") + item2.Substring(3);
                    }
                }

                if (computerOu != "")
                {
                    if (!wantedOuList.Exists(s => computerOu == s || computerOu.StartsWith(s + "/"))) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Empties the list and the grid together under the list lock, so the timer does not add
        /// the removed rows back.
        /// </summary>
        private void clearinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lock (computerList)
            {
                computerList.Clear();
                dgv.Rows.Clear();
            }
        }

    }
}
