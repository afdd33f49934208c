/*
 * Starts and joins the network collection (Run) and the local computer collection (RunLocal).
 * Run reads its switches from the arguments and from the lines of a -file run file, opens the main
 * log and the run's database (<outbase>.s3db, made from blank-database.s3db), starts one thread
 * per enabled collector (AD, network sweep, SQL servers, internet, event logs, whois), polls them
 * until they end or WrapItUp/StopEverything stops them, writes the report files and the collection
 * details, and packs <outdir>\<outbase>.ndf, a zip holding the database (and the log unless
 * -nolog). RunLocal collects this computer into <localName>.s3db and packs <localName>.cdf.
 * allDone and allDoneLocalRun are set last, also after a failure. All state is static, shared by
 * every collector class of this library.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Utility;
using NetworkDetectiveHelper;

namespace NetworkDetective2Dll
{
    public static class NetworkDetective
    {
        public static string version = DataCollector.Version.version;

        /// <summary>
        /// Set as the last step of Run and RunLocal, even after an exception; reset when they start.
        /// </summary>
        public static bool allDone = false;
        public static bool allDoneLocalRun = false;
        public static bool cancelCollection = false;
        /// <summary>
        /// Set by WrapItUp: the collectors are stopped but the output is still written, and the
        /// collection details record it.
        /// </summary>
        public static bool wrapItUp = false;

        public static bool saveToDb = true;
        /// <summary>
        /// -savexml: the collectors also write their XML fragments under ndf\, which the .ndf then
        /// holds beside the database.
        /// </summary>
        public static bool saveToNdf = false;

        // Collectors and options (switch names in ParseArgs).
        public static bool getDc = false;
        public static bool getEventlogs = false;
        public static bool getNet = false;
        public static bool getSql = false;
        public static bool getWhoIs = false;
        public static bool getMbsa = false;
        public static bool updates = false;
        public static bool getInternet = false;
        public static bool getSpeedChecks = false;
        public static bool getDhcp = false;
        public static bool securityOnly = false;
        public static bool nolog = false;
        public static bool skipAdComputers = false;
        public static bool skipLogonEvents = false;
        public static bool ouTest = false;
        public static bool localRun = false;
        public static bool adComputersFinished = false;

        // The account and machine this runs as.
        public static bool hasAdminRights = false;
        public static bool weAreDc = false;
        public static bool applianceRun = false;
        public static string fullIdentity = "";

        public static int computerThreads = 10;
        public static int netThreads = 20;
        public static int ipCount = 0;
        /// <summary>
        /// Minutes allowed for one internet speed test and for the SQL server search.
        /// </summary>
        public static int ndtTimeout = 2;
        public static int sqlTimeout = 10;

        public static string credsUser = "";
        public static string credsPwd = "";
        public static string credsDomain = "";
        /// <summary>
        /// The domain controller the AD collection asks (-addc); empty means the one the domain
        /// name leads to.
        /// </summary>
        public static string adDc = "";
        public static string workdir = "";
        public static string ouresults = "ouresults.txt";
        /// <summary>
        /// Lower-case, as ComputerWorker compares it with a computer's lower-cased name.
        /// </summary>
        public static string localComputerName = "";
        public static string guid = "";
        public static string protocol = "";
        public static string runDescription = "";

        public static Process _guiProcess = null;
        public static Process _guiProcessLocal = null;

        public static List<string> adComputers = new List<string>();
        public static List<string> adDomainList = new List<string>();
        public static List<WantedDomain> wantedDomains = new List<WantedDomain>();
        public static List<string> ipRangeList = new List<string>();
        public static List<string> snmpCommunities = new List<string>();
        public static List<string> localIpList = new List<string>();
        public static List<string> dnsServerList = new List<string>();
        /// <summary>
        /// The organisation's internet domains (-whois "a.com,b.org"), looked up in whois and DNS.
        /// </summary>
        public static List<string> externalDomains = new List<string>();

        // What the HIPAA local run searches for: mail files by extension, medical documents by
        // extension whose path matches a pattern, browser history addresses matching a pattern.
        public static List<string> hipaaMailExts = new List<string>(new string[] { "pst", "ost", "eml", "msg", "mbox", "nsf", "dbx" });
        public static List<string> hipaaMedicalDocExts = new List<string>(new string[] { "doc", "docx", "pdf", "xls", "xlsx", "rtf", "txt", "csv" });
        public static List<Regex> hipaaMedicalDocRegexs = new List<Regex>(new Regex[] {
            new Regex("patient|medical|health|diagnos|prescription|insurance|hipaa|phi", RegexOptions.IgnoreCase) });
        public static List<Regex> hipaaUrlRegexs = new List<Regex>(new Regex[] {
            new Regex("patient|medical|health|clinic|hospital|pharmacy|ehr|emr", RegexOptions.IgnoreCase) });

        public static SQLiteOutput ndfSql = null;

        private static Log mainLog = null;
        private static Log localLog = null;
        private static Thread adThread = null;
        private static Thread netThread = null;
        private static Thread sqlThread = null;
        private static Thread internetThread = null;
        private static Thread eventlogThread = null;
        private static Thread whoisThread = null;

        #region Run

        /// <summary>
        /// The network collection. Blocks until every enabled collector has ended (or WrapItUp or
        /// StopEverything stopped them) and the .ndf is written.
        /// </summary>
        public static void Run(List<string> args, string cwd)
        {
            allDone = false;
            wrapItUp = false;
            cancelCollection = false;
            localRun = false;
            try
            {
                Directory.SetCurrentDirectory(cwd);
                List<string> argList = new List<string>(args);
                if (MyUtility.ArgHave(argList, "-v"))
                {
                    Console.WriteLine(version);
                    return;
                }
                ParseArgs(argList);

                string logFile = MyUtility.ArgGetString(argList, "-logfile", "ndfRun.log");
                mainLog = new Log(cwd, logFile);
                mainLog.Open();
                WriteToMainLog("Version: " + version);
                WriteToMainLog("Full List of Args: " + string.Join(" ", argList.ToArray()));
                MyUtility.SendMessageToGUI(_guiProcess, "NDC:Starting network collection...");

                GetRunIdentity();

                string outdir = MyUtility.ArgGetString(argList, "-outdir", "");
                string outbase = GetOutbase(MyUtility.ArgGetString(argList, "-outbase", ""));
                // the .ndf holds only the XML this run writes, none left from an earlier run
                if (Directory.Exists(Path.Combine(workdir, "ndf")))
                    Directory.Delete(Path.Combine(workdir, "ndf"), true);
                if (saveToNdf)
                    Directory.CreateDirectory(Path.Combine(workdir, "ndf"));
                string err = OpenDatabase(outbase);
                if (err != "")
                    WriteToMainLog("Database: " + err);

                StartCollectors();
                WaitForCollectors();

                if (getDc)
                    Domains.CreateReportFiles();
                if (getNet)
                {
                    NetLoop.Log2();
                    NetLoop.CreateReportFiles();
                }
                ndfSql.CollectionDetailsToDatabase();
                ndfSql.CloseLog();

                WriteToMainLog("Creating NDF file...");
                MyUtility.SendMessageToGUI(_guiProcess, "NDC:Creating NDF file...");
                List<string> files = new List<string>();
                files.Add(outbase + ".s3db");
                if (saveToNdf)
                    files.Add(Path.Combine(workdir, "ndf"));
                string ndfName = Path.Combine(outdir, outbase + ".ndf");
                WriteToMainLog("Output: " + Path.GetFullPath(ndfName));
                if (!nolog)
                {
                    // The log goes into the archive as it stands now; it is closed after that.
                    mainLog.Close();
                    files.Add(Path.Combine(cwd, logFile));
                }
                PackFiles(ndfName, files);
            }
            catch (Exception ex)
            {
                WriteToMainLog("Run: " + ex.ToString());
            }
            finally
            {
                MyUtility.SendMessageToGUI(_guiProcess, "NDC:Completed.");
                WriteToMainLog("Completed.");
                if (mainLog != null)
                    mainLog.Close();
                allDone = true;
            }
        }

        /// <summary>
        /// Merges the run file's lines (-file or -f, relative to -workdir when that is given) into
        /// argList and sets the fields from the switches. Each line of the run file is one
        /// argument, so a switch and its value stand on lines of their own.
        /// </summary>
        public static void ParseArgs(List<string> argList)
        {
            workdir = MyUtility.ArgGetString(argList, "-workdir", "");
            string runFile = MyUtility.ArgGetString(argList, "-file", "");
            if (runFile == "")
                runFile = MyUtility.ArgGetString(argList, "-f", "");
            if (runFile != "")
            {
                if (workdir != "")
                    runFile = workdir + "\\" + runFile;
                if (File.Exists(runFile))
                    argList.AddRange(File.ReadAllLines(runFile));
            }

            _guiProcess = Process.GetCurrentProcess();
            string guipid = MyUtility.ArgGetString(argList, "-guipid", "");
            if (guipid != "")
            {
                try
                {
                    _guiProcess = Process.GetProcessById(int.Parse(guipid));
                }
                catch
                {
                    _guiProcess = null;
                }
            }

            credsUser = MyUtility.ArgGetString(argList, "-credsuser", "");
            credsPwd = MyUtility.ArgGetString(argList, "-credspwd", "");
            string epwd = MyUtility.ArgGetString(argList, "-credsepwd", "");
            if (epwd != "")
            {
                try
                {
                    credsPwd = EncryptionUtil.Decrypt(epwd);
                }
                catch
                {
                }
            }
            credsDomain = MyUtility.ArgGetString(argList, "-credsdomain", "");

            getDc = MyUtility.ArgHave(argList, "-ad") || MyUtility.ArgHave(argList, "-dc");
            adDc = MyUtility.ArgGetString(argList, "-addc", "");
            wantedDomains = ParseAdous(MyUtility.ArgGetString(argList, "-adous", ""));
            skipAdComputers = MyUtility.ArgHave(argList, "-skipadcomputers");
            securityOnly = MyUtility.ArgHave(argList, "-securityonly");
            skipLogonEvents = MyUtility.ArgHave(argList, "-skiplogonevents");
            getEventlogs = MyUtility.ArgHave(argList, "-eventlogs");
            getSql = MyUtility.ArgHave(argList, "-sql");
            getInternet = MyUtility.ArgHave(argList, "-internet");
            getSpeedChecks = MyUtility.ArgHave(argList, "-speedchecks");
            getDhcp = MyUtility.ArgHave(argList, "-dhcp");
            getNet = MyUtility.ArgHave(argList, "-net");
            // -ipranges "a.b.c.d-e.f.g.h,..." (each range as NetLoop reads it); -snmp "public,private"
            ipRangeList = new List<string>(MyUtility.ArgGetString(argList, "-ipranges", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            snmpCommunities = MyUtility.StringToList(MyUtility.ArgGetString(argList, "-snmp", ""), false);
            getMbsa = MyUtility.ArgHave(argList, "-mbsa");
            updates = MyUtility.ArgHave(argList, "-updates");
            getWhoIs = MyUtility.ArgHave(argList, "-whois");
            externalDomains = MyUtility.StringToList(MyUtility.ArgGetString(argList, "-whois", ""), true);
            nolog = MyUtility.ArgHave(argList, "-nolog");
            saveToNdf = MyUtility.ArgHave(argList, "-savexml");
            // -outest: the OU test of Tests.RunOuTest, AD without DNS, printers, time servers, DCs
            // and Exchange, each OU decision written to ouresults.
            ouTest = MyUtility.ArgHave(argList, "-outest");
            if (ouTest)
                getDc = true;
            ouresults = MyUtility.ArgGetString(argList, "-ouresults", "ouresults.txt");
            runDescription = MyUtility.ArgGetString(argList, "-comment", "");
        }

        /// <summary>
        /// "corp.local,sales,it/east;lab.local" gives corp.local with the OUs sales and it/east, and
        /// lab.local with every OU; names and OUs are lower-cased as Domains compares them.
        /// </summary>
        public static List<WantedDomain> ParseAdous(string adous)
        {
            List<WantedDomain> list = new List<WantedDomain>();
            foreach (string d in adous.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = d.Split(',');
                WantedDomain wd = new WantedDomain();
                wd.domainName = parts[0].Trim().ToLower();
                for (int i = 1; i < parts.Length; i++)
                    if (parts[i].Trim() != "")
                        wd.ouList.Add(parts[i].Trim().ToLower());
                if (wd.domainName != "")
                    list.Add(wd);
            }
            return list;
        }

        /// <summary>
        /// Without -outbase: NetworkDetective-yyyyMMdd. An extension the GUI adds (.zip, .hdf,
        /// .ndf) is dropped, as the .ndf and the database get their own.
        /// </summary>
        private static string GetOutbase(string outbase)
        {
            if (outbase == "")
                outbase = "NetworkDetective-" + String.Format("{0:yyyyMMdd}", DateTime.Now);
            foreach (string ext in new string[] { ".zip", ".hdf", ".ndf" })
                if (outbase.ToLower().EndsWith(ext))
                    outbase = outbase.Substring(0, outbase.Length - ext.Length);
            return outbase;
        }

        /// <summary>
        /// The run's guid, the account's rights and identity, whether this machine is a domain
        /// controller, and this machine's lower-case name and IP addresses.
        /// </summary>
        private static void GetRunIdentity()
        {
            guid = Guid.NewGuid().ToString();
            MyUtility.CheckAdminRights(ref hasAdminRights, ref fullIdentity);
            localComputerName = Environment.MachineName.ToLower();
            localIpList = new List<string>(mpDNS.GetIps(Environment.MachineName).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            weAreDc = false;
            try
            {
                // Win32_ComputerSystem.DomainRole 4 and 5 are backup and primary domain controllers.
                foreach (System.Management.ManagementObject cs in new System.Management.ManagementObjectSearcher("root\\CIMV2", "SELECT DomainRole FROM Win32_ComputerSystem").Get())
                {
                    string role = MyUtility.GetProperty(cs, "DomainRole", "0");
                    weAreDc = role == "4" || role == "5";
                }
            }
            catch
            {
            }
            WriteToMainLog("Identity: " + fullIdentity + ", admin rights: " + hasAdminRights + ", domain controller: " + weAreDc);
        }

        /// <summary>
        /// Opens the SQLiteOutput log (<outbase>-sqlite.log) and creates <outbase>.s3db from the
        /// blank database; returns "" or the error.
        /// </summary>
        private static string OpenDatabase(string outbase)
        {
            ndfSql = new SQLiteOutput();
            ndfSql.OpenLog(".", outbase + "-sqlite", "log");
            ndfSql.connectionString = "Data Source=" + outbase + ".s3db;" + SqliteHelper.extraDbParams;
            return ndfSql.CopyBlankDatabase(outbase + ".s3db", true);
        }

        private static Thread StartThread(ThreadStart start)
        {
            Thread t = new Thread(start);
            t.IsBackground = true;
            t.Start();
            return t;
        }

        private static void StartCollectors()
        {
            adThread = netThread = sqlThread = internetThread = eventlogThread = whoisThread = null;
            adComputersFinished = false;
            if (getDc)
            {
                WriteToMainLog("Starting AD collection...");
                adThread = StartThread(delegate
                {
                    if (ouTest)
                        Tests.RunOuTest();
                    else
                        Domains.GetData();
                    if (getDhcp)
                        Domains.GetDhcpServerInfo();
                });
            }
            if (getNet)
            {
                WriteToMainLog("Starting network collection...");
                ipCount = Utility.Network.NetUtilities.GetIpCount(ipRangeList);
                netThread = StartThread(delegate
                {
                    NetLoop.GetArpTable();
                    NetLoop.GetData();
                });
            }
            if (getSql)
                sqlThread = StartThread(delegate { new SqlServers().GetData(); });
            if (getInternet || getSpeedChecks)
                internetThread = StartThread(delegate { new Internet().GetData(); });
            if (getEventlogs)
                eventlogThread = StartThread(GetEventLogs);
            if (getWhoIs)
                whoisThread = StartThread(GetExternalDomains);
        }

        /// <summary>
        /// The event logs of the domain controller: the last 30 days of each log, to ndf\eventlog
        /// and the database. The controller -addc names is read over WMI; without it, the machine
        /// this runs on (a domain controller in a normal run) through the EventLog API.
        /// </summary>
        private static void GetEventLogs()
        {
            System.Management.ManagementScope scope = null;
            System.Management.ConnectionOptions co = null;
            string err = "";
            if (adDc != "" && !Domains.GetWmiScope("\\\\" + adDc + "\\root\\CIMV2", ref scope, ref co, ref err))
            {
                WriteToMainLog("Event logs of " + adDc + ": " + err);
                return;
            }
            foreach (string logName in new string[] { "Application", "System", "Security", "Directory Service", "DNS Server" })
            {
                if (cancelCollection)
                    return;
                try
                {
                    WriteToMainLog("Getting event log " + logName + "...");
                    pwEventLog eventLog = null;
                    if (scope != null)
                        EventlogsViaWmi.GetEventLogEntriesLastDays(scope, ref eventLog, logName, -30);
                    else
                        EventLogs.GetEventLogEntriesLastDays(logName, ref eventLog, -30);
                    EventLogs.EventLogXmlToDisk(eventLog);
                    ndfSql.EventLogToDatabase(eventLog);
                }
                catch (Exception ex)
                {
                    WriteToMainLog("GetEventLogs(" + logName + "): " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Each external domain's whois record (from the whois server of its top-level domain,
        /// following referrals) and MX records, to the externalDomains and mxRecords tables.
        /// </summary>
        private static void GetExternalDomains()
        {
            foreach (string domain in externalDomains)
            {
                if (cancelCollection)
                    return;
                WriteToMainLog("Getting whois and MX records of " + domain + "...");
                WhoIs whois = new WhoIs();
                string server;
                whois.whoisServerList.TryGetValue(domain.Substring(domain.LastIndexOf('.') + 1), out server);
                if (!whois.GetData(server ?? "", 43, domain))
                    WriteToMainLog("WhoIs " + domain + ": no answer from " + server);
                ndfSql.ExternalDomainToDatabase(domain, whois.result, mpDNS.GetMxRecords(domain));
            }
        }

        /// <summary>
        /// Polls the collector threads every half second until all have ended or the run is wrapped
        /// up or cancelled; stopped collectors are aborted.
        /// </summary>
        private static void WaitForCollectors()
        {
            Thread[] threads = new Thread[] { adThread, netThread, sqlThread, internetThread, eventlogThread, whoisThread };
            while (true)
            {
                bool alive = false;
                foreach (Thread t in threads)
                    if (t != null && t.IsAlive)
                        alive = true;
                if (!alive)
                    break;
                if (wrapItUp || cancelCollection)
                {
                    WriteToMainLog("Stopping the collectors (" + (wrapItUp ? "wrap up" : "cancel") + ")...");
                    StopCollectors();
                    foreach (Thread t in threads)
                        CleanThreadAbort(t);
                    break;
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Packs the files (and folders) into a zip archive of exactly this name.
        /// </summary>
        private static void PackFiles(string zipName, List<string> files)
        {
            if (File.Exists(zipName))
                File.Delete(zipName);
            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(zipName))
            {
                foreach (string f in files)
                {
                    if (File.Exists(f))
                        zip.AddFile(f, "");
                    else if (Directory.Exists(f))
                        zip.AddDirectory(f, Path.GetFileName(f));
                }
                zip.Save();
            }
        }

        #endregion

        #region RunLocal

        /// <summary>
        /// This machine's name, "-" and its MAC address, as the other collectors name their files;
        /// the name alone when the MAC cannot be read.
        /// </summary>
        public static string GetLocalRunOutbase()
        {
            string localName = Environment.MachineName;
            try
            {
                localName = localName + "-" + MyUtility.GetMacAddress();
            }
            catch
            {
            }
            return localName;
        }

        public static void RunLocal(string folderBase, string localName, string comment)
        {
            RunLocal(Directory.GetCurrentDirectory(), folderBase, localName, comment, false);
        }

        /// <summary>
        /// Collects this computer (with forHipaa also its local accounts, profiles, encrypted
        /// drives and the HIPAA file and URL search) into localName.s3db in cwd and packs it as
        /// localName.cdf. An empty localName means GetLocalRunOutbase().
        /// </summary>
        public static void RunLocal(string cwd, string folderBase, string localName, string comment, bool forHipaa)
        {
            allDoneLocalRun = false;
            wrapItUp = false;
            cancelCollection = false;
            SQLiteOutput localSql = null;
            try
            {
                Directory.SetCurrentDirectory(cwd);
                if (localName == "")
                    localName = GetLocalRunOutbase();
                _guiProcessLocal = Process.GetCurrentProcess();
                localLog = new Log(cwd, localName + ".log");
                localLog.Open();
                WriteToLocalLog("Version: " + version, 0, true, true);
                MyUtility.SendMessageToGUI(_guiProcessLocal, "LDC:Starting local collection...");
                if (guid == "")
                    guid = Guid.NewGuid().ToString();
                localComputerName = Environment.MachineName.ToLower();
                MyUtility.CheckAdminRights(ref hasAdminRights, ref fullIdentity);
                runDescription = comment;

                // The local run has its own database; ndfSql stays the network run's.
                localSql = new SQLiteOutput();
                localSql.OpenLog(".", localName + "-sqlite", "log");
                localSql.connectionString = "Data Source=" + localName + ".s3db;" + SqliteHelper.extraDbParams;
                string err = localSql.CopyBlankDatabase(localName + ".s3db", true);
                if (err != "")
                    WriteToLocalLog("Database: " + err, 0, true, true);

                ComputerWorker cw = new ComputerWorker();
                cw.Name = Environment.MachineName;
                cw.localRun = true;
                cw.cdfrun = true;
                cw.hipaarun = forHipaa;
                Thread worker = StartThread(cw.GetData);
                while (!cw._localDoneEvent.WaitOne(250, false))
                {
                    if (wrapItUp || cancelCollection)
                    {
                        WriteToLocalLog("Local collection stopped.", 0, true, true);
                        CleanThreadAbort(worker);
                        break;
                    }
                }
                localSql.ComputerToDatabase(cw);
                localSql.CollectionDetailsToDatabase();
                localSql.CloseLog();

                MyUtility.SendMessageToGUI(_guiProcessLocal, "LDC:Creating CDF file...");
                List<string> files = new List<string>();
                files.Add(localName + ".s3db");
                PackFiles(localName + ".cdf", files);
                WriteToLocalLog("Output: " + Path.GetFullPath(localName + ".cdf"), 0, true, true);
            }
            catch (Exception ex)
            {
                WriteToLocalLog("RunLocal: " + ex.ToString(), 0, true, true);
                if (localSql != null)
                    localSql.CloseLog();
            }
            finally
            {
                MyUtility.SendMessageToGUI(_guiProcessLocal, "LDC:Completed.");
                if (localLog != null)
                    localLog.Close();
                allDoneLocalRun = true;
            }
        }

        #endregion

        #region Stop

        /// <summary>
        /// Finish now with what has been collected: the collectors stop, Run and RunLocal still
        /// write their output and then set allDone and allDoneLocalRun.
        /// </summary>
        public static void WrapItUp()
        {
            wrapItUp = true;
            StopCollectors();
        }

        /// <summary>
        /// Cancel: the collectors stop handing out work and are aborted.
        /// </summary>
        public static void StopEverything()
        {
            cancelCollection = true;
            StopCollectors();
            CleanThreadAbort(adThread);
            CleanThreadAbort(netThread);
            CleanThreadAbort(sqlThread);
            CleanThreadAbort(internetThread);
            CleanThreadAbort(eventlogThread);
            CleanThreadAbort(whoisThread);
        }

        private static void StopCollectors()
        {
            try
            {
                Domains.StopEverything();
                NetLoop.StopEverything();
            }
            catch
            {
            }
        }

        public static void CleanThreadAbort(Thread t)
        {
            try
            {
                if (t != null && t.IsAlive)
                    t.Abort();
            }
            catch
            {
            }
        }

        public static void SafeSet(ManualResetEvent e)
        {
            try
            {
                e.Set();
            }
            catch
            {
            }
        }

        #endregion

        #region Output

        public static void WriteToMainLog(string s)
        {
            WriteToMainLog(s, 0, true, true);
        }

        public static void WriteToMainLog(string s, int indent)
        {
            WriteToMainLog(s, indent, true, true);
        }

        public static void WriteToMainLog(string s, int indent, bool withNewline, bool withTimestamp)
        {
            if (mainLog != null)
                mainLog.Write(s, indent, withNewline, withTimestamp);
        }

        public static void WriteToMainLog(string s, LogEntryType type, bool withNewline, bool withTimestamp)
        {
            WriteToMainLog((type == LogEntryType.Error ? "ERROR: " : "") + s, 0, withNewline, withTimestamp);
        }

        public static void WriteToLocalLog(string s, int indent, bool withNewline, bool withTimestamp)
        {
            if (localLog != null)
                localLog.Write(s, indent, withNewline, withTimestamp);
        }

        /// <summary>
        /// Writes one XML fragment to relativePath (under workdir when set), making its folder;
        /// nothing is written without -savexml.
        /// </summary>
        public static void WriteData(string relativePath, string xml)
        {
            if (!saveToNdf)
                return;
            try
            {
                string path = workdir == "" ? relativePath : workdir + "\\" + relativePath;
                string dir = Path.GetDirectoryName(path);
                if (dir != "")
                    Directory.CreateDirectory(dir);
                File.WriteAllText(path, xml);
            }
            catch (Exception ex)
            {
                WriteToMainLog("WriteData(" + relativePath + "): " + ex.Message);
            }
        }

        #endregion
    }
}
