/*
 * Runs one collection pass. Run merges the command line with an optional parameter file and an
 * optional encrypted config file, decides which checks to run, starts one background thread per
 * enabled check, and then polls until every thread has stopped. After that it writes the .sdf and
 * .wdf result files and zips them unless told not to. The check classes share state through the
 * public static fields here, and they report per-item progress through UpdatePorts and UpdateUrls.
 * AllFinished reads those counters under guiLock to build status messages for the front end.
 * StopEverything and WrapItUp can be called from another thread while Run is polling. Only
 * wrapItUp, allDone, cancelCollection, silent and nozip are reset at the start of Run, so other
 * flags keep their values from any earlier run in the same process.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading;
using Utility;

namespace SecurityDetectiveDll
{
    public static partial class SecurityDetective
    {
        /// <summary>
        /// Copied once from DataCollector.Version.version when the type is initialised; GetVersion
        /// and the -v switch both return this copy.
        /// </summary>
        public static string version = DataCollector.Version.version;
        public static string protocol = "1.0";

        /// <summary>
        /// Set by StopEverything and cleared when Run starts. The port and URL workers poll it and
        /// stop at once when it is set, signalling their done events.
        /// </summary>
        public static bool cancelCollection = false;
        /// <summary>
        /// Set by WrapItUp; after the poll loop ends, Run then waits 30 seconds before writing
        /// output.
        /// </summary>
        public static bool wrapItUp = false;
        /// <summary>
        /// Set at the end of Run even when the try block failed, so a caller polling it sees
        /// completion; it is not set on the -v early return.
        /// </summary>
        public static bool allDone = false;

        /// <summary>
        /// Default worker counts; only positive values of -portthreads and -urlthreads replace
        /// them.
        /// </summary>
        public static int portThreads = 10;
        public static int urlThreads = 10;
        public static string guid;
        public static string fullIdentity;
        public static bool hasAdminRights;
        public static bool nolog;
        public static bool nozip;
        public static bool silent;
        public static string externalServer = "";
        /// <summary>
        /// Totals are fixed in Run before the threads start, and the Finished counters rise through
        /// UpdateUrls and UpdatePorts; AllFinished shows the difference as the number remaining.
        /// </summary>
        public static int urlsTotal = 0;
        public static int urlsFinished = 0;
        public static int portsTotal = 0;
        public static int portsFinished = 0;
        /// <summary>
        /// Fallback for -portserver when testing ports.
        /// </summary>
        public static string defaultExternalServer = "203.0.113.10";
        /// <summary>
        /// Space-separated defaults, used only when -tcpports or -udpports yields no entries: 21
        /// TCP and 8 UDP ports, so portsTotal is 29 with both defaults.
        /// </summary>
        public static string defaultTcp = "21 25 53 80 123 135 137 138 139 443 445 6660 6661 6662 6663 6664 6665 6666 6667 6668 6669";
        public static string defaultUdp = "69 135 137 138 139 161 162 514";
        /// <summary>
        /// Each space-separated entry is location|code; BuildUrlList matches the codes EN, SM, PN,
        /// WZ, WM and SW against the skip flags.
        /// </summary>
        public static string defaultUrls = "http://www.facebook.com|SM https://plus.google.com|SM http://www.myspace.com|SM http://www.youtube.com|SM http://mail.yahoo.com|WM http://gmail.google.com|WM http://espn.go.com|EN http://thepiratebay.sx|WZ http://isohunt.com|WZ http://www.playboy.com|PN http://www.youporn.com|PN http://www.cnet.com|SW http://www.tucows.com|SW";
        /// <summary>
        /// Becomes true only when the trial encryption in Run throws an error whose text mentions
        /// FIPS validation.
        /// </summary>
        public static bool b64Only = false;

        public static string workdir = "";
        public static string pfile = "";
        public static string cwd;
        public static Utility.Log log;
        public static string windir = "";
        /// <summary>
        /// Holds the current process, obtained by id; every "SDC:" progress message is sent to it.
        /// </summary>
        public static Process _guiProcess = null;

        public static bool localRun = false;
        public static bool savexml = false;

        public static bool testPorts = false;
        public static bool testUrls = false;
        public static bool wifi = false;
        public static bool policies = false;
        public static bool screensaver = false;
        public static bool usb = false;
        public static bool getGpos = false;
        public static string runDescription = "";

        /// <summary>
        /// Only positive values of -portto and -urlto replace these defaults.
        /// </summary>
        public static int outboundPortTimeout = 30;
        public static int urlTimeout = 30;

        /// <summary>
        /// Both lists are sorted ascending after parsing in Run.
        /// </summary>
        public static List<int> outboundTcpList = new List<int>();
        public static List<int> outboundUdpList = new List<int>();

        public static List<Url> urlList = new List<Url>();

        public static List<string> customUrlList = new List<string>();
        public static bool skipentertainment = false;
        public static bool skipsocialmedia = false;
        public static bool skipporn = false;
        public static bool skipwarez = false;
        public static bool skipwebmail = false;
        public static bool skipshareware = false;

        public static Thread portsThread = null;
        public static Thread urlsThread = null;
        public static Thread wifiThread = null;
        public static Thread policiesThread = null;
        public static Thread screensaverThread = null;
        public static Thread usbThread = null;

        /// <summary>
        /// Guards the finished counters, so concurrent increments from worker threads are not lost
        /// and AllFinished reads them consistently.
        /// </summary>
        static object guiLock = new object();
        
        public static string GetVersion()
        {
            return version;
        }

        public static string os = "";
        public static string ipaddresses = "";

        /// <summary>
        /// Runs the whole collection on the caller's thread and returns only after output is
        /// written. An exception anywhere in the try block skips every later step, but the
        /// Completed message and allDone still follow.
        /// </summary>
        public static void Run(List<string> args, string _cwd)
        {
            try
            {
                cwd = _cwd;
                // The parameter file, log, .sdf, .wdf and .zip names below are relative, so the
                // working directory must be set before any file is touched.
                Directory.SetCurrentDirectory(cwd);

                // This callback applies process-wide, including to the URL tests, and accepts a
                // server certificate only when there are no SSL policy errors.
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    delegate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain,
                        System.Net.Security.SslPolicyErrors sslPolicyErrors)
                    {
                        return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                    };

                wrapItUp = false;
                allDone = false;
                cancelCollection = false;
                // Names this run; the policy sections are filled only once it is set.
                guid = Guid.NewGuid().ToString();
                string logFile = "";

                string targetBase = "";
                string logdir = "";
                string sdfdir = "";

                
                silent = false;
                nozip = false;
                string v;
                // A copy, so LoadParamFile can append to it; the "Cmd Line Args" line later logs
                // the original args, and "Full List of Args" logs the merged list.
                List<string> argList = new List<string>(args);

                if (MyUtility.ArgHave(argList, "-v"))
                {
                    Console.WriteLine(version);
                    return;
                }
                

                // -workdir only prefixes the parameter file path, and -file takes precedence over
                // -f.
                workdir = MyUtility.ArgGetString(argList, "-workdir", workdir);
                pfile = MyUtility.ArgGetString(argList, "-file", "");
                if (pfile == "")
                    pfile = MyUtility.ArgGetString(argList, "-f", "");

                if (pfile != "")
                {
                    if (workdir != "")
                        pfile = workdir + "\\" + pfile;
                    // Lines from the parameter file are appended to argList, so every later option
                    // lookup sees them together with the command-line arguments.
                    LoadParamFile(pfile, ref argList);
                }

                DateTime dt = DateTime.Now;
                string timestamp = String.Format("{0:yyyyMMddHHmmss}", dt);

                logdir = MyUtility.ArgGetString(argList, "-logdir", "");
                sdfdir = MyUtility.ArgGetString(argList, "-sdfdir", "");
                targetBase = MyUtility.ArgGetString(argList, "-sdfbase", "");

                // The default base name is the machine name plus "-" plus the MAC address, for
                // example "WS01-" followed by the MAC; if the MAC lookup throws, the machine name
                // alone is used.
                if (targetBase == "")
                {

                    targetBase = Environment.MachineName;

                    try
                    {
                        string mac = MyUtility.GetMacAddress();
                        targetBase = targetBase + "-" + mac;
                    }
                    catch
                    {
                        //we are just going to not format the path
                    }

                }

                // Removes every ".sdf" from the base, so "-sdfbase run1.sdf" gives "run1"; the
                // .sdf, .wdf, .zip and .log extensions are added later.
                targetBase = targetBase.Replace(".sdf", "");

                // -logdir only changes the log file name here; the log is still created in cwd.
                if (logdir == "")
                {
                    logFile = "securityDetectiveMain.log";
                }
                else
                {
                    logFile = targetBase + ".log";
                }

                windir = Environment.GetEnvironmentVariable("windir");
                _guiProcess = Process.GetProcessById(Process.GetCurrentProcess().Id);
                MyUtility.SendMessageToGUI(_guiProcess, "SDC:Starting security collection...");

                // No log.Write call may happen before this Open; earlier steps report only through
                // the front-end message.
                if (log != null) log.Close(); // left open by a cancelled run
                log = new Utility.Log(cwd, logFile);
                log.Open();

                log.Write("Version: " + version, 0, true, true);

                log.Write(".NET Version running this app: " + Environment.Version.ToString(), 0, true, true);
                log.Write("Culture: " + System.Globalization.CultureInfo.CurrentCulture.Name, 0, true, true);
        
                // A trial encryption of a fixed string. Only a failure mentioning FIPS validation
                // switches to the alternate encoding; any other failure is ignored, and the
                // encrypted value is never used.
                try
                {
                    v = Utility.EncryptionUtil.Encrypt("teststring");
                }
                catch (Exception e4)
                {
                    if (e4.ToString().Contains("FIPS validated"))
                    {
                        log.Write("FIPS turned on, enabling alternate encoding.", 0, true, true);
                        b64Only = true;
                    }
                }

                runDescription = MyUtility.ArgGetString(argList, "-description", "");
                // The first lookup serves as the default for the second, so -comment wins when
                // both are given; a comment key in the config file can still replace it.
                runDescription = MyUtility.ArgGetString(argList, "-comment", runDescription);

                if (runDescription != "")
                    log.Write("Run Description: " + runDescription, 0, true, true);

                string s = "";

                foreach (string a in args)
                {
                    v = a;
                    s = s + " " + v;
                }

                log.Write("Cmd Line Args: " + s, 0, true, true);

                log.Write("Full List of Args: ", 0, true, true);
                foreach (string t in argList)
                {
                    log.Write(t, 3, true, true);
                }

                

                // Fills hasAdminRights and fullIdentity through ref parameters.
                MyUtility.CheckAdminRights(ref hasAdminRights, ref fullIdentity);
                
                // Loading a config file turns on testPorts and testUrls. The switches below only
                // ever set flags to true, so nothing on the command line can disable what the
                // config enabled.
                string cfgFile = MyUtility.ArgGetString(argList, "-cfg", "");
                if (cfgFile != "")
                {
                    LoadConfigFile(cfgFile);
                }

                if (MyUtility.ArgHave(argList, "-savexml"))
                    savexml = true;

                if (MyUtility.ArgHave(argList, "-nolog"))
                    nolog = true;

                if (MyUtility.ArgHave(argList, "-nozip"))
                    nozip = true;

                if (MyUtility.ArgHave(argList, "-wifi"))
                    wifi = true;

                if (MyUtility.ArgHave(argList, "-policies"))
                    policies = true;
                
                if (MyUtility.ArgHave(argList, "-screensaver"))
                    screensaver = true;
                
                if (MyUtility.ArgHave(argList, "-usb"))
                    usb = true;

                if (MyUtility.ArgHave(argList, "-testports"))
                    testPorts = true;

                if (MyUtility.ArgHave(argList, "-testurls"))
                    testUrls = true;

                if (MyUtility.ArgHave(argList, "-skipentertainment"))
                    skipentertainment = true;
                
                if (MyUtility.ArgHave(argList, "-skipsocialmedia"))
                    skipsocialmedia = true;

                if (MyUtility.ArgHave(argList, "-skipporn"))
                    skipporn = true;

                if (MyUtility.ArgHave(argList, "-skipwarez"))
                    skipwarez = true;

                if (MyUtility.ArgHave(argList, "-skipwebmail"))
                    skipwebmail = true;

                if (MyUtility.ArgHave(argList, "-skipshareware"))
                    skipshareware = true;
                

                // Turns on all six checks; the -skip switches still filter URL categories.
                if (MyUtility.ArgHave(argList, "-common"))
                {
                    policies = true;
                    usb = true;
                    wifi = true;
                    screensaver = true;
                    testPorts = true;
                    testUrls = true;
                }

                //dependency checks

                if (policies)
                {
                    log.Write("Getting list of assembies on machine...", 0, true, true);
                    Dictionary<string, string> assemblies =null;
                    GetAssemblies(ref assemblies);

                    // Group policy object collection needs both DLLs in the GAC. If either is
                    // missing, only getGpos is cleared and the policies thread still runs.
                    log.Write("Checking for Microsoft.GroupPolicy.Management...", 0, true, true);
                    if (!assemblies.ContainsKey("Microsoft.GroupPolicy.Management.Interop.dll") || !assemblies.ContainsKey("Microsoft.GroupPolicy.ServerAdminTools.GpmgmtLib.dll"))
                    {
                        log.Write("It is missing. Disabling the collection of group policy objects.", 0, true, true);
                        getGpos = false;
                    }
                    else
                    {
                        log.Write("We have it. Enabling the collection of group policy objects.", 0, true, true);
                        getGpos = true;
                    }
                }

                if (wifi)
                {
                    log.Write("Checking for wlanapi.dll...", 0, true, true);
                    // Without wlanapi.dll under windir\system32, wifi is cleared before any thread
                    // starts, so AllFinished ignores wifi and no .wdf file is written.
                    if (!File.Exists(windir + "\\system32\\wlanapi.dll"))
                    {
                        log.Write("It is missing. Disabling wifi collection", 0, true, true);
                        wifi = false;

                    }
                    else
                    {
                        log.Write("We have it.", 0, true, true);
                    }
                }

                if (testPorts)
                {
                    externalServer = MyUtility.ArgGetString(argList, "-portserver", defaultExternalServer);
                    int tvalue = MyUtility.ArgGetInt(argList, "-portto", 0);
                    if (tvalue > 0)
                        outboundPortTimeout = tvalue;

                    int tvalue2 = MyUtility.ArgGetInt(argList, "-portthreads", 0);
                    if (tvalue2 > 0)
                        portThreads = tvalue2;

                    List<string> tarr1 = new List<string>();
                    string tQuickRead;


                    //load tcp
                    tQuickRead = MyUtility.ArgGetString(argList, "-tcpports", "");
                    // An empty or missing -tcpports falls back to defaultTcp; any non-empty list
                    // fully replaces the defaults rather than adding to them.
                    tarr1 = MyUtility.StringToList(tQuickRead, true);
                    if (tarr1.Count == 0)
                        tarr1 = MyUtility.StringToList(defaultTcp, true);

                    outboundTcpList = MyUtility.StringListToIntList(tarr1);
                    outboundTcpList.Sort();

                    //load udp
                    tQuickRead = MyUtility.ArgGetString(argList, "-udpports", "");
                    tarr1 = MyUtility.StringToList(tQuickRead, true);
                    if (tarr1.Count == 0)
                        tarr1 = MyUtility.StringToList(defaultUdp, true);

                    outboundUdpList = MyUtility.StringListToIntList(tarr1);
                    outboundUdpList.Sort();

                    // Fixed before the ports thread starts, so the remaining count shown by
                    // AllFinished is relative to this total.
                    portsTotal = outboundTcpList.Count + outboundUdpList.Count;
                    portsFinished = 0;
                }

                if (testUrls)
                {
                    int tvalue = MyUtility.ArgGetInt(argList, "-urlto", 0);
                    if (tvalue > 0)
                        urlTimeout = tvalue;


                    int tvalue2 = MyUtility.ArgGetInt(argList, "-urlthreads", 0);
                    if (tvalue2 > 0)
                        urlThreads = tvalue2;

                    string tQuickRead = MyUtility.ArgGetString(argList, "-urls", "");

                    // A non-empty -urls replaces the defaults; -customurls entries, or those from
                    // the config "urls" key if the switch is absent, are then appended unless the
                    // exact string is already present.
                    List<string> tUrlList1 = MyUtility.StringToList(tQuickRead, true);
                    if (tUrlList1.Count == 0)
                        tUrlList1 = MyUtility.StringToList(defaultUrls, true);

                    tQuickRead = MyUtility.ArgGetString(argList, "-customurls", "");
                    if (tQuickRead != "")
                        customUrlList = MyUtility.StringToList(tQuickRead, false);

                    foreach (string a in customUrlList)
                    {
                        v = a;
                        if(!tUrlList1.Contains(v))
                            tUrlList1.Add(v);
                    }

                    // BuildUrlList drops skipped categories and duplicate locations, so urlsTotal
                    // can be lower than the number of entries: the 13 defaults with -skipporn give
                    // 11.
                    BuildUrlList(tUrlList1);
                    urlsTotal = urlList.Count;
                    urlsFinished = 0;
                }

                ipaddresses = MyUtility.GetIpAddresses();
                os = MyUtility.GetOperatingSystem();

                log.Write("IP Addresses: " + ipaddresses, 0, true, true);
                log.Write("OS: " + os, 0, true, true);


                //run it
                if (testPorts)
                {
                    // Each enabled check runs on its own background thread, which does not keep
                    // the process alive; AllFinished detects completion through IsAlive.
                    portsThread = new Thread(new ThreadStart(PortsWrapper));
                    portsThread.IsBackground = true;
                    portsThread.Start();
                }

                if (testUrls)
                {
                    urlsThread = new Thread(new ThreadStart(UrlsWrapper));
                    urlsThread.IsBackground = true;
                    urlsThread.Start();
                }

                if (wifi)
                {
                    wifiThread = new Thread(new ThreadStart(WifiWrapper));
                    wifiThread.IsBackground = true;
                    wifiThread.Start();
                }

                if (policies)
                {
                    policiesThread = new Thread(new ThreadStart(PoliciesWrapper));
                    policiesThread.IsBackground = true;
                    policiesThread.Start();
                }

                if (screensaver)
                {
                    screensaverThread = new Thread(new ThreadStart(ScreenSaverWrapper));
                    screensaverThread.IsBackground = true;
                    screensaverThread.Start();
                }

                if (usb)
                {
                    usbThread = new Thread(new ThreadStart(UsbWrapper));
                    usbThread.IsBackground = true;
                    usbThread.Start();
                }

                //wait for threads to finish or for the gui to call the wrapitup method or the cancel method
                while (!AllFinished())
                {
                    // AllFinished itself sleeps 5 seconds while anything is still running, so each
                    // poll cycle takes about 6 seconds.
                    Thread.Sleep(1000);
                }

                if (wrapItUp)
                {
                    //give a little time for the threads to finish after wrap it up is called.
                    log.Write("Wrap It Up was called. Pausing 30 seconds to allow threads to finish.", 0, true, true);
                    // By this point WrapItUp has already aborted the threads through
                    // StopEverything; the pause comes before output generation starts.
                    Thread.Sleep(30000);
                }

                if (wifi)
                {
                    if (WifiDetection.wifiList.Count < 1)
                        log.Write("Either no Wifi adapters or no networks detected.", 0, true, true);
                }

                MyUtility.SendMessageToGUI(_guiProcess, "SDC:Creating SDF file...");

                log.Write("Start of SDF generation...", 0, true, true);

                // The log is closed before output is generated, and its file name is passed to
                // OutputXml.
                log.Close();

                string t_sdf = "";
                string t_wdf = "";

                // The .sdf file is produced only when a non-wifi check ran; wifi results go to a
                // separate .wdf file, and only when at least one network was found.
                if (testPorts || testUrls || policies || screensaver || usb)
                {

                    t_sdf = targetBase + ".sdf";

                    OutputXml.DoOutput(sdfdir, targetBase, logFile);
                }

                if (wifi && WifiDetection.wifiList.Count > 0)
                {
                    t_wdf = targetBase + ".wdf";
                    OutputXml.DoOutputForWifi(sdfdir, targetBase, logFile);
                }

                // The zip is named after targetBase and written in cwd, holding whichever of the
                // two files were produced. It is copied into sdfdir, overwriting any existing
                // file, only when sdfdir is set, and copy errors are ignored.
                if (!nozip)
                {
                    string tzip = targetBase + ".zip";
                    List<string> theList = new List<string>();
                    
                    if (t_sdf != "")
                        theList.Add(t_sdf);

                    if (t_wdf != "")
                        theList.Add(t_wdf);

                    Utility.Zip.Compress(tzip, theList, "ziptmp");
                    try
                    {
                        if (sdfdir != "")
                            File.Copy(tzip, sdfdir + "\\" + tzip, true);
                    }
                    catch
                    {

                    }
                }

            }
            catch (Exception ex)
            {
                try
                {
                    log.Write("Run failed: " + ex.ToString(), 0, true, true);
                }
                catch { }
                MyUtility.SendMessageToGUI(_guiProcess, "SDC:Error: " + ex.Message);
            }

            // Reached after both normal completion and any exception in the try block.
            MyUtility.SendMessageToGUI(_guiProcess, "SDC:Completed.");
            allDone = true;
        }

        /// <summary>
        /// Each wrapper brackets one collector's GetData call with start and finish log lines. The
        /// thread ends when GetData returns, which is what AllFinished sees through IsAlive.
        /// </summary>
        static void PortsWrapper()
        {
            log.Write("Ports Wrapper: Start", 0, true, true);
            TestOutboundPorts.GetData();
            log.Write("Ports Wrapper: Finished", 0, true, true);
        }

        static void UrlsWrapper()
        {
            log.Write("URLs Wrapper: Start", 0, true, true);
            TestUrls.GetData();
            log.Write("URLs Wrapper: Finished", 0, true, true);
        }

        static void WifiWrapper()
        {
            log.Write("Wifi Wrapper: Start", 0, true, true);
            WifiDetection.GetData();
            log.Write("Wifi Wrapper: Finished", 0, true, true);
        }

        static void PoliciesWrapper()
        {
            log.Write("Policies Wrapper: Start", 0, true, true);
            PoliciesDetection.GetData();
            log.Write("Policies Wrapper: Finished", 0, true, true);
        }

        static void ScreenSaverWrapper()
        {
            log.Write("Screen Saver Wrapper: Start", 0, true, true);
            ScreenSaverDetection.GetData();
            log.Write("Screen Saver Wrapper: Finished", 0, true, true);
        }

        static void UsbWrapper()
        {
            log.Write("Usb Wrapper: Start", 0, true, true);
            UsbDetection.GetData();
            log.Write("Usb Wrapper: Finished", 0, true, true);
        }

        static void BuildUrlList(List<string> list)
        {
            if (skipentertainment || skipsocialmedia || skipporn || skipwarez || skipwebmail || skipshareware)
            {
                log.Write("URL Categories to Skip:", 0, true, true);
                if (skipentertainment) log.Write("Entertainment", 3, true, true);
                if (skipsocialmedia) log.Write("Social Media", 3, true, true);
                if (skipporn) log.Write("Porn", 3, true, true);
                if (skipwarez) log.Write("Warez", 3, true, true);
                if (skipwebmail) log.Write("Web Mail", 3, true, true);
                if (skipshareware) log.Write("Shareware", 3, true, true);
            }

            log.Write("Building URL List...", 0, true, true);
            urlList.Clear();
            List<string> tempList = new List<string>();

            foreach (string x in list)
            {


                // Any parts after the second are ignored, and the code is upper-cased before it is
                // compared.
                string[] arr = x.Split('|');

                string location = arr[0];
                string cat = "EN";
                if (arr.Length > 1)
                {
                    cat = arr[1].ToUpper();
                }

                if ((skipentertainment && cat == "EN") ||
                    (skipsocialmedia && cat == "SM") ||
                    (skipporn && cat == "PN") ||
                    (skipwarez && cat == "WZ") ||
                    (skipwebmail && cat == "WM") ||
                    (skipshareware && cat == "SW"))
                {
                    log.Write("Skipping URL: "+ location, 3, true, true);
                    continue;
                }
                   

                if (!location.StartsWith("http://") && !location.StartsWith("https://"))
                    location = "http://" + location;

                if (!tempList.Contains(location))
                {
                    tempList.Add(location);

                    Url newU = new Url();
                    newU.location = location;
                    newU.category = cat;

                    urlList.Add(newU);
                }

            }
        }

        /// <summary>
        /// Called by the URL collector once per finished URL.
        /// </summary>
        public static void UpdateUrls()
        {
            lock (guiLock)
            {
                urlsFinished++;
            }
        }

        /// <summary>
        /// Called by the port collector once per finished port; see TestOutboundPorts.UpdateStatus
        /// in PortCheckThread.DoWork.
        /// </summary>
        public static void UpdatePorts()
        {
            lock (guiLock)
            {
                portsFinished++;
            }
        }

        /// <summary>
        /// Sets cancelCollection first so that workers polling it stop picking up new items. The
        /// ports and URL collectors are asked to stop before their threads are aborted; the other
        /// threads are aborted directly. Exceptions from each step are ignored.
        /// </summary>
        public static void StopEverything()
        {
            cancelCollection = true;

            if (portsThread != null && portsThread.IsAlive)
            {
                try
                {
                    TestOutboundPorts.StopEverything();
                    portsThread.Abort();
                }
                catch { }
            }

            if (urlsThread != null && urlsThread.IsAlive)
            {
                try
                {
                    TestUrls.StopEverything();
                    urlsThread.Abort();
                }
                catch { }
            }

            if (wifiThread != null && wifiThread.IsAlive)
            {
                try
                {
                    wifiThread.Abort();
                }
                catch { }
            }

            if (policiesThread != null && policiesThread.IsAlive)
            {
                try
                {
                    policiesThread.Abort();
                }
                catch { }
            }

            if (screensaverThread != null && screensaverThread.IsAlive)
            {
                try
                {
                    screensaverThread.Abort();
                }
                catch { }
            }

            if (usbThread != null && usbThread.IsAlive)
            {
                try
                {
                    usbThread.Abort();
                }
                catch { }
            }

        }

        /// <summary>
        /// Unlike calling StopEverything directly, this also sets wrapItUp, so Run pauses 30
        /// seconds and still writes output from whatever was collected.
        /// </summary>
        public static void WrapItUp()
        {
            log.Write("Wrap It Up was signaled.", 0, true, true);
            wrapItUp = true;
            StopEverything();
            
        }

        public static Dictionary<string, string> GetSettingsFromSection(string data, string section)
        {
            Dictionary<string, string> r = new Dictionary<string, string>();

            try
            {

                string v = data;
                string[] arr1 = v.Split('\n');
                foreach (string a1 in arr1)
                {
                    string b = a1.Trim();

                    //all sections are optional, so there is nothing to check for (it takes all)

                    string[] arr = b.Split(':');
                    if (arr.Length < 2)
                        continue;

                    if (!r.ContainsKey(arr[0].ToLower()))
                    {
                        
                        string tvalue = arr[1];
                        for (int i = 2; i < arr.Length; i++)
                            tvalue = tvalue + ":" + arr[i];

                        r.Add(arr[0].ToLower(), tvalue);
                    }

                }

            }
            catch
            {

            }

            return r;

        }

        /// <summary>
        /// The file is read, decrypted, then base64-decoded before parsing. A failure here
        /// propagates into Run's try block and ends the run.
        /// </summary>
        static void LoadConfigFile(string cfgFile)
        {
            string t = Utility.MyUtility.QuickRead2(cfgFile, "");
            string encToken = Utility.EncryptionUtil.Decrypt(t);
            string theText = Utility.MyUtility.DecodeFrom64(encToken);

            Dictionary<string, string> sets = GetSettingsFromSection(theText, "");
            testPorts = true;
            testUrls = true;

            // Values are compared whole after lower-casing, so "nolog:true" matches, but "nolog:
            // true" keeps its leading space and does not.
            if (sets.ContainsKey("nolog"))
            {
                if (sets["nolog"].ToLower() == "true")
                    nolog = true;
            }

            if (sets.ContainsKey("comment"))
            {
                runDescription = sets["comment"];
            }

            // For each category key, only a value of "false" sets the matching skip flag; any
            // other value leaves it as it was.
            if (sets.ContainsKey("entertainment"))
            {
                if (sets["entertainment"].ToLower() == "false")
                    skipentertainment = true;
            }

            if (sets.ContainsKey("socialmedial"))
            {
                if (sets["socialmedial"].ToLower() == "false")
                    skipsocialmedia = true;
            }

            if (sets.ContainsKey("porn"))
            {
                if (sets["porn"].ToLower() == "false")
                    skipporn = true;
            }

            if (sets.ContainsKey("warez"))
            {
                if (sets["warez"].ToLower() == "false")
                    skipwarez = true;
            }

            if (sets.ContainsKey("shareware"))
            {
                if (sets["shareware"].ToLower() == "false")
                    skipshareware = true;
            }

            if (sets.ContainsKey("webmail"))
            {
                if (sets["webmail"].ToLower() == "false")
                    skipwebmail = true;
            }

            // Replaces customUrlList; a later -customurls argument in Run replaces it again.
            if (sets.ContainsKey("urls"))
            {
                customUrlList = Utility.MyUtility.StringToList(sets["urls"], false);                
            }
        }

        /// <summary>
        /// Merges the GAC, GAC_32 and GAC_64 folders under windir\assembly into one map from DLL
        /// file name to full path; for a name found in several places, the first path found wins.
        /// </summary>
        static void GetAssemblies(ref Dictionary<string, string> assemblies)
        {

            GetAssemblies(ref assemblies, "GAC");
            GetAssemblies(ref assemblies, "GAC_32");
            GetAssemblies(ref assemblies, "GAC_64");
        }

        public static void GetAssemblies(ref Dictionary<string, string> assemblies, string gac)
        {

            // Created here, so the caller always gets a non-null dictionary even when every folder
            // is missing; the ContainsKey checks in Run depend on this.
            if (assemblies == null)
                assemblies = new Dictionary<string, string>();

            try
            {
                string tDir = windir + "\\assembly\\" + gac;

                // Walks two directory levels below the GAC folder and then lists the *.dll files;
                // a missing or unreadable folder only leaves that folder's entries out.
                string[] a1 = Directory.GetDirectories(tDir);
                foreach (string b in a1)
                {
                    string[] c = Directory.GetDirectories(b);
                    foreach (string d in c)
                    {
                        string[] e = Directory.GetFiles(d, "*.dll");
                        foreach (string e1 in e)
                        {

                            try
                            {
                                string[] f2 = e1.Split('\\');
                                string f = f2[f2.Length - 1];

                                if (!assemblies.ContainsKey(f))
                                    assemblies.Add(f, e1);


                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each line of the file becomes one argument, added as read without trimming. A missing
        /// file or a read error leaves argList as it was.
        /// </summary>
        static void LoadParamFile(string pfile, ref List<String> argList)
        {
            //parameter file name is relative to current directory.
            if (!File.Exists(pfile))
                return;

            try
            {
                argList.AddRange(File.ReadAllLines(pfile));
            }
            catch
            {
                //we could not read the file for some reason,so we will use whatever files 
                //from the command line
            }
        }

        /// <summary>
        /// Returns true only when no enabled check still has a live thread. The flags are final
        /// before the threads start, and wifi is cleared before its thread would be created, so
        /// each thread checked here exists.
        /// </summary>
        static bool AllFinished()
        {
            bool r = true;

            List<string> pOut = new List<string>();

            lock (guiLock)
            {

                if (testPorts && portsThread.IsAlive)
                {
                    // For example, portsTotal 29 with 21 finished gives "8 Port(s) Remaining"; the
                    // messages are joined with "; " after the lock is released.
                    pOut.Add((portsTotal - portsFinished) + " Port(s) Remaining");
                    r = false;
                }

                if (testUrls && urlsThread.IsAlive)
                {
                    pOut.Add((urlsTotal - urlsFinished) + " URL(s) Remaining");
                    r = false;
                }

                if (wifi && wifiThread.IsAlive)
                {
                    pOut.Add("Wifi Scanning");
                    r = false;
                }

                if (policies && policiesThread.IsAlive)
                {
                    pOut.Add("Policies Scanning");
                    r = false;
                }

                if (screensaver && screensaverThread.IsAlive)
                {
                    pOut.Add("Screen Saver Scanning");
                    r = false;
                }

                if (usb && usbThread.IsAlive)
                {
                    pOut.Add("USB Scanning");
                    r = false;
                }
                

            }

            if (pOut.Count > 0)
            {
                MyUtility.SendMessageToGUI(_guiProcess, "SDC:" + string.Join("; ", pOut.ToArray()));
                System.Threading.Thread.Sleep(5000);
            }

            
            return r;
        }

        
    }
}
