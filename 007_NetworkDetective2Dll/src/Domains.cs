/*
 * Walks every domain partition listed in the forest's configuration partition. For each wanted
 * domain it writes numbered XML .dat files under ndf\ad\<dns name> and database rows keyed by a
 * per-domain id. GetData first resolves the computers of all wanted domains to host names and
 * addresses. It then takes one domain at a time: it stores that domain's LDAP path, naming
 * context, directory context and id in static fields, and starts one background thread per object
 * kind, each reading those statics. It polls every thread to its end before the next domain
 * overwrites the statics. GetNextComputer hands the shared computer search results, one at a time
 * under a lock, to the worker pool that GetComputers starts.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices;
using System.Management;
using System.Xml;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Net;
using System.Threading;

using Utility;

using NetworkDetectiveHelper;

namespace NetworkDetective2Dll
{
    /// <summary>
    /// All state is static, so only one collection can run at a time. The current-domain fields are
    /// meaningful only from the point GetData sets them until every thread started for that domain
    /// has ended.
    /// </summary>
    public static class Domains
    {
        /// <summary>
        /// The [Flags] attribute makes ToString list the names of the set members separated by
        /// commas, and CheckAdsFlag relies on that. For example, a userAccountControl value of
        /// 0x0202 prints as "AccountDisabled, NormalAccount".
        /// </summary>
        [Flags]
        internal enum AdsUserFlags
        {
            Script = 0x0001,
            AccountDisabled = 0x0002,
            HomeDirectoryRequired = 0x0008,
            AccountLockedOut = 0x0010,
            PasswordNotRequired = 0x0020,
            PasswordCannotChange = 0x0040,
            EncryptedTextPasswordAllowed = 0x0080,
            TempDuplicateAccount = 0x0100,
            NormalAccount = 0x0200,
            InterDomainTrustAccount = 0x0800,
            WorkstationTrustAccount = 0x1000,
            ServerTrustAccount = 0x2000,
            PasswordDoesNotExpire = 0x10000,
            MnsLogonAccount = 0x20000,
            SmartCardRequired = 0x40000,
            TrustedForDelegation = 0x80000,
            AccountNotDelegated = 0x100000,
            UseDesKeyOnly = 0x200000,
            DontRequirePreauth = 0x400000,
            PasswordExpired = 0x800000,
            TrustedToAuthenticateForDelegation = 0x1000000,
            NoAuthDataRequired = 0x2000000
        };

        /// <summary>
        /// Same bit as AdsUserFlags.PasswordDoesNotExpire. GetUsers and GetServiceAccounts test it
        /// with a bitwise AND on the raw integer: 0x10200 &amp; 0x10000 is non-zero, while 0x0200
        /// &amp; 0x10000 is zero.
        /// </summary>
        private const int UF_DONT_EXPIRE_PASSWD = 0x10000;

        /// <summary>
        /// Held by WantedOu for the whole match, so the debug lines that many collector threads
        /// append to the OU results file are written one whole line at a time.
        /// </summary>
        private static readonly object ouLock = new object();
        /// <summary>
        /// Guards computersFinished and the status text built from it. GetNextComputer calls
        /// UpdateAdStatusBar while already holding _requestLock, so any code that takes both locks
        /// has to take _requestLock first to keep the same order.
        /// </summary>
        private static readonly object _lockerAd = new object();
        /// <summary>
        /// computersTotal is the raw size of the current domain's computer search, set by
        /// GetComputers. computersFinished counts computers skipped by the OU filter plus computers
        /// reported done. Both only feed the "n of total" status message.
        /// </summary>
        private static int computersTotal = 0;
        private static int computersFinished = 0;
        /// <summary>
        /// OU paths wanted for the domain being processed, in the lowercase top-down slash form
        /// that WantedOu compares against, e.g. "east/desk". An empty list means every object is
        /// wanted. It is replaced from NetworkDetective.wantedDomains whenever a domain passes the
        /// wanted-domain check.
        /// </summary>
        private static List<string> wantedOuList = new List<string>();

        /// <summary>
        /// Search results shared with the computer workers. BuildDomainComputerList first fills it
        /// with results that carry only dnshostname. GetComputers then replaces it with the full
        /// per-domain search before any worker starts, and GetNextComputer indexes it through
        /// nextComputer.
        /// </summary>
        private static SearchResultCollection computersCollection = null;
        /// <summary>
        /// ComputerThread workers created by GetComputers. They are kept so GetComputers can wait
        /// on each one's DoneEvent and StopEverything can call StopWork on each.
        /// </summary>
        private static List<ComputerThread> _threadPool = new List<ComputerThread>();
        /// <summary>
        /// Serializes GetNextComputer, so each index of computersCollection is handed out once even
        /// when many workers ask at the same moment.
        /// </summary>
        private static readonly object _requestLock = new object();
        private static readonly object _guiLock = new object();
        /// <summary>
        /// Index of the next search result GetNextComputer will look at. GetComputers resets it to
        /// 0, and it is only advanced inside _requestLock.
        /// </summary>
        private static int nextComputer = 0;
        /// <summary>
        /// NetBIOS short name of the current domain, used only to prefix GUI status messages such
        /// as "AD:CORP: 12 of 40 computers finished".
        /// </summary>
        private static string currentDomainShortName = "";

        /// <summary>
        /// Credentials and preferred controller, copied from NetworkDetective at the start of
        /// GetData and passed to every MyUtility.GetDirectoryEntry call. The DirectoryContext
        /// receives the credentials only when user and password are both non-empty.
        /// </summary>
        private static string adUser = "";
        private static string adPwd = "";
        private static string adDc = "";
        /// <summary>
        /// Per-domain state set by GetData (and also by BuildDomainComputerList and TestAd) before
        /// any collector thread starts. The collectors read these instead of taking parameters, so
        /// they must not change while any of that domain's threads are alive.
        /// </summary>
        public static string currentDomainLdapServer;
        public static MyDomain currentDomain;
        public static string currentNcName;
        public static DirectoryContext currentContext;

        /// <summary>
        /// Thread handles are fields so that StopEverything can abort them from another thread and
        /// GetData can poll them. A handle may still point at a finished thread from an earlier
        /// domain; IsAlive reports such a thread as not alive.
        /// </summary>
        private static Thread passwordSettingsThread = null;
        private static Thread gpThread = null;
        private static Thread ouThread = null;
        private static Thread networkThread = null;
        private static Thread computersThread = null;
        private static Thread usersThread = null;
        private static Thread serviceThread = null;
        private static Thread exThread = null;
        private static Thread tsThread = null;
        private static Thread groupsThread = null;
        private static Thread dcThread = null;

        private static string dpath = "";

        /// <summary>
        /// Database id of the current domain. It is filled by reference in DomainBaseToDatabase and
        /// attached as domainId to every row written for the domain; a value below 1 after that
        /// call makes GetData skip the domain.
        /// </summary>
        private static int currentDomainId = -1;

        /// <summary>
        /// Domains that passed the wanted checks, in discovery order. HaveIp and CreateReportFiles
        /// walk the computerList of each one.
        /// </summary>
        private static List<MyDomain> domainList = null;

        /// <summary>
        /// Converts an IADsLargeInteger COM object into a 64-bit number by reading its HighPart and
        /// LowPart properties through late-bound reflection. The low half is cast to UInt32 so it
        /// is added unsigned: high 1 and low -1 (0xFFFFFFFF) give 4294967296 + 4294967295 =
        /// 8589934591, whereas adding the signed low half would give 4294967295.
        /// </summary>
        internal static long ConvertLargeIntegerToInt64(object largeInteger)
        {
            // Mono's DirectoryEntry gives the value as its text.
            if (largeInteger is IConvertible) return Convert.ToInt64(largeInteger);
            Int32 highPart = (Int32)largeInteger.GetType().InvokeMember("HighPart", System.Reflection.BindingFlags.GetProperty, null, largeInteger, null);
            Int32 lowPart = (Int32)largeInteger.GetType().InvokeMember("LowPart", System.Reflection.BindingFlags.GetProperty, null, largeInteger, null);
            var result = ((Int64)highPart << 32) + (UInt32)lowPart;
            return result;
        }

        /// <summary>
        /// Collects each wanted domain in turn. The domain's database id is needed by every row, so
        /// the base record is inserted before any object thread starts. The collector threads then
        /// run in parallel and are all polled to an end before the loop overwrites the shared
        /// current-domain fields. An exception that escapes the inner steps ends the whole walk, so
        /// later domains are not collected.
        /// </summary>
        public static void GetData()
        {
            // Counters and the AD computer list are reset so that a second call starts clean.
            // domainList is replaced too, so domains from an earlier run drop out of HaveIp and
            // CreateReportFiles, and so is the OU filter an earlier run's -adous left.
            computersFinished = 0;
            computersTotal = 0;
            domainList = new List<MyDomain>();
            wantedOuList = new List<string>();
            NetworkDetective.adComputers = new List<string>();

            adUser = NetworkDetective.credsUser;
            adPwd = NetworkDetective.credsPwd;
            adDc = NetworkDetective.adDc;

            try
            {
                // There are two ways to restrict the run. adDomainList holds bare DNS names;
                // wantedDomains pairs a domain name with its OU list. Both are only logged here
                // and are applied again to every partition below.
                if (NetworkDetective.adDomainList.Count > 0)
                {
                    NetworkDetective.WriteToMainLog("List of Wanted Domains:");
                    foreach (string s in NetworkDetective.adDomainList)
                    {
                        string wantedDomain = s;
                        NetworkDetective.WriteToMainLog(wantedDomain, 3);
                    }
                }
                if (NetworkDetective.wantedDomains.Count > 0)
                {
                    NetworkDetective.WriteToMainLog("List of Wanted Domains and OUs:");
                    foreach (WantedDomain wd in NetworkDetective.wantedDomains)
                    {
                        WantedDomain wantedDomain = wd;

                        NetworkDetective.WriteToMainLog(wantedDomain.domainName + ":", 3);
                        foreach (string s in wantedDomain.ouList)
                        {
                            string o = s;
                            NetworkDetective.WriteToMainLog(o, 6);
                        }
                    }
                }

                if (string.IsNullOrEmpty(adDc))
                    NetworkDetective.WriteToMainLog("Getting domains...");
                else
                    NetworkDetective.WriteToMainLog("Getting domains (" + adDc + ")...");

                string confignc = "";

                // The root DSE gives the configuration partition. The crossRef entries in that
                // partition that carry a NETBIOSName supply each domain's DNS root, naming context
                // and NetBIOS short name.
                DirectoryEntry rootDse = Utility.DomainController.DcUtilities.GetDirectoryEntry("LDAP://rootDSE", adDc, adUser, adPwd);
            
                  
                confignc = (string)rootDse.Properties["configurationNamingContext"].Value;
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(confignc, adDc, adUser, adPwd);
                DirectorySearcher s2 = new DirectorySearcher(root);
                s2.Filter = "(NETBIOSName=*)";
                s2.PropertiesToLoad.Add("dnsroot");
                s2.PropertiesToLoad.Add("ncname");
                s2.PropertiesToLoad.Add("name");
                SearchResultCollection r = s2.FindAll();

                // Runs over the same partitions before the per-domain loop, so
                // NetworkDetective.adComputers holds the host names and addresses of all wanted
                // domains before any detail collection starts. It also leaves computersCollection
                // and the current-domain fields set for the last wanted domain; the loop below
                // overwrites them.
                BuildDomainComputerList(r);

                foreach (SearchResult domain in r)
                {
                    string dnsRoot = domain.Properties["dnsroot"][0].ToString();
                    string ncName = domain.Properties["ncname"][0].ToString();
                    string ldapServer = "LDAP://" + (adDc != "" ? adDc : dnsRoot) + "/" + ncName;

                    string shortName = domain.Properties["name"][0].ToString();
                    NetworkDetective.WriteToMainLog("Found domain '" + dnsRoot + "'.");
                    NetworkDetective.WriteToMainLog("LDAP Server: '" + ldapServer + "'.");

                    // The DNS root is lowercased before the lookup, so adDomainList entries match
                    // only when they are stored in lowercase.
                    if (NetworkDetective.adDomainList.Count > 0)
                    {
                        if (!NetworkDetective.adDomainList.Contains(dnsRoot.ToLower()))
                        {
                            NetworkDetective.WriteToMainLog("This domain is not in our wanted list. Skipping.");
                            continue;
                        }
                    }

                    // With wantedDomains in use, the matching entry's OU list becomes
                    // wantedOuList, the filter applied by every collector for this domain, and
                    // unlisted domains are skipped. The comparison uses the lowercased DNS root,
                    // so domainName has to be lowercase as well.
                    if (NetworkDetective.wantedDomains.Count > 0)
                    {
                        bool skip = true;
                        foreach (WantedDomain w in NetworkDetective.wantedDomains)
                        {
                            WantedDomain wantedDomain = w;
                            if (dnsRoot.ToLower() == wantedDomain.domainName)
                            {
                                wantedOuList = wantedDomain.ouList;
                                skip = false;
                                break;
                            }
                        }
                        if (skip)
                        {
                            NetworkDetective.WriteToMainLog("This domain is not in our wanted list. Skipping.");
                            continue;
                        }
                    }

                    MyDomain dd = new MyDomain();
                    dd.name = dnsRoot;
                    dd.shortName = shortName;

                    // Status lines sent to the GUI are prefixed "AD:<short name>:", which is how
                    // messages for different domains are told apart.
                    MyUtility.SendMessageToGUI(NetworkDetective._guiProcess, "AD:" + shortName + ": Connecting to domain...");

                    // The domain joins domainList before its database id is known, so it stays in
                    // the list even when the insert below fails and the domain is skipped.
                    domainList.Add(dd);

                    // Every thread started below reads these statics. They are set only here,
                    // between domains, after the previous domain's threads have all been polled to
                    // an end.
                    currentDomainLdapServer = ldapServer;
                    currentDomain = dd;
                    currentNcName = ncName;
                    currentDomainShortName = shortName;

                    // Explicit credentials are used only when both user and password are given.
                    // Otherwise the context runs as the current Windows identity.
                    try
                    {
                        if (adUser != "" && adPwd != "")
                            currentContext = new DirectoryContext(DirectoryContextType.Domain, dnsRoot, adUser, adPwd);
                        else
                            currentContext = new DirectoryContext(DirectoryContextType.Domain, dnsRoot);
                    }
                    catch (Exception e)
                    {
                        // Mono has no System.DirectoryServices.ActiveDirectory. The context's only
                        // users, the controller and time-server threads, then log their own errors.
                        currentContext = null;
                        NetworkDetective.WriteToMainLog("DirectoryContext: " + e.Message);
                    }

                    // Every .dat path for this domain hangs off dpath, so it has to be set before
                    // the first DomainXmlToDisk call and before any collector starts.
                    dpath = "ndf\\ad\\" + dnsRoot;

                    // When writing to an ndf tree, one subfolder per object kind is created under
                    // the domain folder, prefixed by workdir when that is set. Each subfolder
                    // matches the folder one collector writes its numbered .dat files into.
                    if (NetworkDetective.saveToNdf)
                    {
                        // could be a raw ndf folder or ndf that has been unzipped
                        string tempPath = dpath;
                        if (NetworkDetective.workdir != "")
                            tempPath = NetworkDetective.workdir + "\\" + dpath;

                        // make sure folders exist						
                        MyUtility.CreateDir(tempPath);
                        MyUtility.CreateDir(tempPath + "\\computers", 0);
                        MyUtility.CreateDir(tempPath + "\\users", 0);
                        MyUtility.CreateDir(tempPath + "\\dnsArecords", 0);
                        MyUtility.CreateDir(tempPath + "\\dnsCrecords", 0);
                        MyUtility.CreateDir(tempPath + "\\dnsNSrecords", 0);
                        MyUtility.CreateDir(tempPath + "\\ous", 0);
                        MyUtility.CreateDir(tempPath + "\\grouppolicies", 0);
                        MyUtility.CreateDir(tempPath + "\\serviceaccounts", 0);
                        MyUtility.CreateDir(tempPath + "\\exchangeservers", 0);
                        MyUtility.CreateDir(tempPath + "\\timeservers", 0);
                        MyUtility.CreateDir(tempPath + "\\groups", 0);
                        MyUtility.CreateDir(tempPath + "\\printers", 0);
                        MyUtility.CreateDir(tempPath + "\\passwordsettings", 0);
                        MyUtility.CreateDir(tempPath + "\\dcs");
                    }

                    NetworkDetective.WriteToMainLog("Current Directory Context: " + dnsRoot, 0);
                    // base.dat is rewritten several times as domain data arrives: here with only
                    // the name, again after maxPwdAge, again from EnumDomainControllers once FSMO
                    // roles are known, and finally after all collector threads end.
                    DomainXmlToDisk();

                    MyUtility.SendMessageToGUI(NetworkDetective._guiProcess, "AD:" + shortName + ": Getting maxPwdAge...");

                    // get domain max password age

                    try
                    {
                        // maxPwdAge on the domain head is a large integer of negative
                        // 100-nanosecond ticks, so it is negated: -36288000000000 becomes
                        // 36288000000000 ticks, which is 42 days. If the read fails, the domain
                        // keeps its default maxPwdAge and collection continues.
                        DirectoryEntry de = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                        var maxpwdage = ConvertLargeIntegerToInt64(de.Properties["maxPwdAge"].Value);
                        dd.maxPwdAge = TimeSpan.FromTicks(-maxpwdage);
                        TimeSpan span = TimeSpan.Parse(dd.maxPwdAge.ToString());
                    }
                    catch (Exception e)
                    {
                        NetworkDetective.WriteToMainLog("GetMaxPwdAge: " + e.ToString());
                    }

                    DomainXmlToDisk();

                    // Inserts the domain's base row and sets currentDomainId, which every later
                    // row for this domain carries as domainId.
                    NetworkDetective.ndfSql.DomainBaseToDatabase(dd, ref currentDomainId);

                    if (currentDomainId < 1)
                    {
                        NetworkDetective.WriteToMainLog("Failed to get domain id from database. Skipping.");
                        continue;
                    }

                    MyUtility.SendMessageToGUI(NetworkDetective._guiProcess, "AD:" + shortName + ": Getting wanted objects...");

                    // Security-only mode collects just computers and users, polling both threads
                    // once a second. It then rewrites base.dat and moves to the next domain
                    // without starting the other collectors.
                    if (NetworkDetective.securityOnly)
                    {
                        NetworkDetective.WriteToMainLog("Getting computers...");
                        computersThread = new Thread(GetComputers);
                        computersThread.IsBackground = true;
                        computersThread.Start();

                        NetworkDetective.WriteToMainLog("Getting users...");
                        usersThread = new Thread(GetUsers);
                        usersThread.IsBackground = true;
                        usersThread.Start();

                        while (computersThread.IsAlive)
                            Thread.Sleep(1000);

                        while (usersThread.IsAlive)
                            Thread.Sleep(1000);

                        DomainXmlToDisk();
                        continue;
                    }

                    // ouTest skips DNS records, printers, the time server, domain controllers and
                    // Exchange servers, leaving only the collectors that apply the OU filter. DNS
                    // records are fetched on this thread, so the threads below start only after
                    // mpDNS.GetData returns.
                    if (! NetworkDetective.ouTest)
                    {
                        NetworkDetective.WriteToMainLog("Getting DNS records...");
                        mpDNS.GetData(dnsRoot, NetworkDetective.dnsServerList, currentDomainId);

                        NetworkDetective.WriteToMainLog("Getting network printers...");
                        networkThread = new Thread(GetNetworkPrinters);
                        networkThread.IsBackground = true;
                        networkThread.Start();

                        NetworkDetective.WriteToMainLog("Getting Time Servers...");
                        tsThread = new Thread(GetTimeServer);
                        tsThread.IsBackground = true;
                        tsThread.Start();

                        NetworkDetective.WriteToMainLog("Getting DCs...");
                        dcThread = new Thread(EnumDomainControllers);
                        dcThread.IsBackground = true;
                        dcThread.Start();

                        // The Exchange collector walks currentDomain.dcList, which
                        // EnumDomainControllers clears and refills, so it is started only after
                        // the controller thread has ended.
                        while (dcThread.IsAlive)
                            Thread.Sleep(1000);

                        NetworkDetective.WriteToMainLog("Getting Exchange Servers...");
                        exThread = new Thread(GetExchangeServers);
                        exThread.IsBackground = true;
                        exThread.Start();
                    }

                    // Computers, users, service accounts, groups, policies, OUs and password
                    // settings always run, in parallel with each other and with any printer,
                    // time-server and Exchange threads still going.
                    NetworkDetective.WriteToMainLog("Getting computers...");
                    computersThread = new Thread(GetComputers);
                    computersThread.IsBackground = true;
                    computersThread.Start();

                    NetworkDetective.WriteToMainLog("Getting users...");
                    usersThread = new Thread(GetUsers);
                    usersThread.IsBackground = true;
                    usersThread.Start();

                    NetworkDetective.WriteToMainLog("Getting service accounts...");
                    serviceThread = new Thread(GetServiceAccounts);
                    serviceThread.IsBackground = true;
                    serviceThread.Start();



                    NetworkDetective.WriteToMainLog("Getting Groups...");
                    groupsThread = new Thread(GetGroups);
                    groupsThread.IsBackground = true;
                    groupsThread.Start();

                    NetworkDetective.WriteToMainLog("Getting group policies...");
                    gpThread = new Thread(GetGroupPolicy);
                    gpThread.IsBackground = true;
                    gpThread.Start();

                    NetworkDetective.WriteToMainLog("Getting OUs...");
                    ouThread = new Thread(GetOUsAndContainers);
                    ouThread.IsBackground = true;
                    ouThread.Start();

                    NetworkDetective.WriteToMainLog("Getting Password Settings...");
                    passwordSettingsThread = new Thread(GetPasswordSettingContainer);
                    passwordSettingsThread.IsBackground = true;
                    passwordSettingsThread.Start();


                    // Each loop polls once a second until its thread ends. The order of the loops
                    // does not change the outcome, since every thread must end before the next
                    // domain starts. The null checks cover handles that were never started, such
                    // as printers and Exchange when ouTest is set.
                    while (networkThread != null && networkThread.IsAlive)
                        Thread.Sleep(1000);

                    while (computersThread != null && computersThread.IsAlive)
                        Thread.Sleep(1000);

                    while (usersThread != null && usersThread.IsAlive)
                        Thread.Sleep(1000);

                    while (serviceThread != null && serviceThread.IsAlive)
                        Thread.Sleep(1000);

                    while (exThread != null && exThread.IsAlive)
                        Thread.Sleep(1000);

                    while (tsThread != null && tsThread.IsAlive)
                        Thread.Sleep(1000);

                    while (groupsThread != null && groupsThread.IsAlive)
                        Thread.Sleep(1000);

                    while (ouThread != null && ouThread.IsAlive)
                        Thread.Sleep(1000);

                    while (gpThread != null && gpThread.IsAlive)
                        Thread.Sleep(1000);

                    while (passwordSettingsThread != null && passwordSettingsThread.IsAlive)
                        Thread.Sleep(1000);

                    // Final write of base.dat, including everything the collector threads added to
                    // currentDomain.
                    DomainXmlToDisk();
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("Exception Domains.GetData: " + e.ToString());
            }
        }

        /// <summary>
        /// Runs as its own thread. It queries every computer object of the current domain,
        /// publishes the results for GetNextComputer, then starts NetworkDetective.computerThreads
        /// background workers and blocks until each one in _threadPool has set its DoneEvent.
        /// PageSize turns on paged retrieval, so domains larger than one server page still come
        /// back whole.
        /// </summary>
        private static void GetComputers()
        {
            try
            {
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                s.Filter = "(objectClass=computer)";
                s.PropertiesToLoad.Add("name");
                s.PropertiesToLoad.Add("operatingsystem");
                s.PropertiesToLoad.Add("lastlogon");
                s.PropertiesToLoad.Add("lastlogontimestamp");
                s.PropertiesToLoad.Add("description");
                s.PropertiesToLoad.Add("location");
                s.PropertiesToLoad.Add("distinguishedname");
                s.PageSize = 1000;
                s.ClientTimeout = new TimeSpan(0, 30, 0);

                computersCollection = s.FindAll();

                NetworkDetective.WriteToMainLog("Getting computer details...");
                NetworkDetective.WriteToMainLog("Computers in Domain: " + computersCollection.Count.ToString() + " computers.");
                NetworkDetective.WriteToMainLog("This count does not represent those that will be filtered by OU if that parameter was given.");

                // Index, counters and collection are reset together, before any worker starts, so
                // the status messages and GetNextComputer begin at entry 0 of this domain's
                // results.
                nextComputer = 0;
                computersFinished = 0;
                computersTotal = computersCollection.Count;

                // The skip flag is only logged here; the workers are still started.
                if (NetworkDetective.skipAdComputers)
                {
                    NetworkDetective.WriteToMainLog("GetComputers: Asked to skip computer queries from Active Directory.");
                }

                // Workers are numbered from 1. Each runs on a background thread, so an unfinished
                // worker does not keep the process alive on exit.
                for (int i = 0; i < NetworkDetective.computerThreads; i++)
                {
                    ComputerThread ct = new ComputerThread(i + 1);
                    new Thread(ct.StartThread) { IsBackground = true }.Start();
                    _threadPool.Add(ct);
                }

                // block until threads are completed
                NetworkDetective.WriteToMainLog("Waiting on all computers to finish.");
                // Waits on each worker in turn with no timeout, so this thread ends only when
                // every worker in the pool has set its DoneEvent.
                foreach (ComputerThread ct in _threadPool)
                {
                    ct.DoneEvent.WaitOne(-1, false);
                }

            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetComputers: " + e.ToString());
            }

            NetworkDetective.WriteToMainLog("DC Computers thread finished.");
        }

        /// <summary>
        /// method retrieves the non-computer object from the current domain.
        /// </summary>
        private static void GetUsers()
        {
            try
            {
                // Finds user objects that are not computers, sorted by name. Each one in a wanted
                // OU becomes a users\N.dat file and a users database row. Files are numbered only
                // over written users, so skipped accounts leave no gaps: the first kept user is
                // 1.dat.
                XmlDocument xmlDoc = new XmlDocument();
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                // Computer objects also list user in their objectClass, so they are excluded
                // explicitly. Setting Sort.PropertyName asks the server to return the results
                // ordered by name.
                s.Filter = "(&(objectClass=user)(!(objectClass=computer)))";
                s.PropertiesToLoad.Add("name");
                s.PropertiesToLoad.Add("userAccountControl");
                s.PropertiesToLoad.Add("SAMAccountName");
                s.PropertiesToLoad.Add("lastlogon");
                s.PropertiesToLoad.Add("lastlogontimestamp");
                s.PropertiesToLoad.Add("distinguishedname");
                s.PropertiesToLoad.Add("pwdLastSet");
                s.PropertiesToLoad.Add("memberof");
                s.PropertiesToLoad.Add("primarygroupid");
                s.PageSize = 1000;
                s.ClientTimeout = new TimeSpan(0, 30, 0);
                // Mono's DirectorySearcher has no server-side sort (NotImplementedException); the
                // results then come in the server's order.
                try { s.Sort.PropertyName = "name"; } catch (NotImplementedException) { }

                SearchResultCollection userCollection = s.FindAll();
                int count2 = 1;
                foreach (SearchResult r in userCollection)
                {
                    string name = MyUtility.GetStringFromProperty(r.Properties, "name");
                    // krbtgt is left out of both the files and the database.
                    if (name == "krbtgt") continue;

                    string distinguishedName = MyUtility.GetStringFromProperty(r.Properties, "distinguishedname");
                    if (!WantedOu(distinguishedName, "User"))
                        continue;

                    string sam_account = MyUtility.GetStringFromProperty(r.Properties, "SAMAccountName");
                    string full_name = name;
                    // An account without a sAMAccountName falls back to its name, so User_Name is
                    // filled whenever name is.
                    if (sam_account == "") sam_account = full_name;
                    string memberof = MyUtility.GetStringFromProperty(r.Properties, "memberof");
                    string primarygroupid = MyUtility.GetStringFromProperty(r.Properties, "primarygroupid");

                    string pwdExpires = "FALSE";
                    string access = "";

                    // The full entry is fetched to read userAccountControl. A missing or
                    // unreadable value is logged, leaving Enabled empty and PwdExpires at FALSE.
                    DirectoryEntry dirEntry = r.GetDirectoryEntry();

                    if (dirEntry != null)
                    {
                        try
                        {
                            // CheckAdsFlag returns true when AccountDisabled is absent, so true
                            // here means the account is enabled.
                            if (CheckAdsFlag(AdsUserFlags.AccountDisabled, dirEntry))
                                access = "enabled";
                            else
                                access = "disabled";

                            int flags = Convert.ToInt32(dirEntry.Properties["userAccountControl"][0]);

                            // The value written as PwdExpires is TRUE when the don't-expire bit is
                            // clear: 0x0200 gives TRUE and 0x10200 gives FALSE.
                            if (Convert.ToBoolean(flags & UF_DONT_EXPIRE_PASSWD))
                                pwdExpires = "FALSE";
                            else
                                pwdExpires = "TRUE";


                        }
                        catch (Exception e)
                        {
                            NetworkDetective.WriteToMainLog(e.Message);
                        }
                    }
                    // "<never>" goes into the file when the attribute is missing. The DateTime
                    // keeps its default value, which leaves the matching database field out
                    // entirely.
                    string last_logon = "<never>";
                    DateTime last_dt = new DateTime();
                    if (r.Properties.Contains("lastLogon"))
                    {
                        // FromFileTime reads the value as 100-nanosecond intervals since 1601 UTC
                        // and returns local time, so the file text follows the collecting
                        // machine's time zone and culture.
                        last_logon = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastLogon"][0])).ToString();
                        last_dt = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastLogon"][0]));
                    }
                    string last_logon_ts = "<never>";
                    DateTime last_ts_dt = new DateTime();
                    if (r.Properties.Contains("lastlogontimestamp"))
                    {
                        last_logon_ts = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastlogontimestamp"][0])).ToString();
                        last_ts_dt = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastlogontimestamp"][0]));
                    }
                    string pwd_last_set = "";
                    DateTime pwd_last_set_dt = new DateTime();

                    // A pwdLastSet that is not a number throws in the conversion. The catch keeps the
                    // user with an empty PwdLastSet instead of dropping the account.
                    try
                    {
                        if (r.Properties.Contains("pwdLastSet"))
                        {
                            pwd_last_set = DateTime.FromFileTime(Convert.ToInt64(r.Properties["pwdLastSet"][0])).ToString();
                            pwd_last_set_dt = DateTime.FromFileTime(Convert.ToInt64(r.Properties["pwdLastSet"][0]));
                        }
                    }
                    catch
                    {
                        // sometimes this value is a string
                    }


                    // One XmlDocument serves as a node factory for every user. The elements are
                    // never added to it, only serialized through OuterXml.
                    XmlElement el = xmlDoc.CreateElement("user");
                    XmlElement el2 = xmlDoc.CreateElement("User_Name");
                    el.AppendChild(el2);
                    XmlText t = xmlDoc.CreateTextNode(sam_account);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("Display_Name");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(full_name);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("Enabled");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(access);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("LastLogon");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(last_logon);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("LastLogonTimestamp");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(last_logon_ts);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("DistinguishedName");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(distinguishedName);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("PwdLastSet");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(pwd_last_set);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("PwdExpires");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(pwdExpires);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("memberof");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(memberof);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("primarygroupid");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(primarygroupid);
                    el2.AppendChild(t);

                    // count2++ numbers the files from 1, in the order the users are written.
                    NetworkDetective.WriteData(dpath + "\\users\\" + count2++ + ".dat", el.OuterXml);


                    Dictionary<string, string> fields = new Dictionary<string, string>();
                    fields.Add("domainId", currentDomainId.ToString());
                    fields.Add("access", access);
                    fields.Add("displayname", full_name);
                    fields.Add("distinguishedName", distinguishedName);
                    fields.Add("pwdexpires", pwdExpires);
                    fields.Add("name", sam_account);
                    fields.Add("memberof", memberof);
                    fields.Add("primarygroupid", primarygroupid);
                    // The default DateTime marks a value that was never read, so only real dates
                    // are added to the row, in SqliteHelper's date format.
                    if (last_dt != new DateTime()) fields.Add("lastLogon", SqliteHelper.SQLiteDateTime(last_dt));
                    if (last_ts_dt != new DateTime()) fields.Add("lastLogonTimestamp", SqliteHelper.SQLiteDateTime(last_ts_dt));
                    if (pwd_last_set_dt != new DateTime()) fields.Add("pwdlastset", SqliteHelper.SQLiteDateTime(pwd_last_set_dt));

                    NetworkDetective.ndfSql.FieldsToDatabase("users", fields);
                }
                userCollection.Dispose();
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetUsers: " + e.ToString());
            }

            NetworkDetective.WriteToMainLog("DC Users thread finished.");

        }

        /// <summary>
        /// Returns true when the flag's name does not appear in the string form of the entry's
        /// userAccountControl, so callers read true as "flag not set". For example, 0x0202 prints
        /// as "AccountDisabled, NormalAccount", so a check for AccountDisabled returns false. The
        /// test compares member names as substrings rather than bits.
        /// </summary>
        private static bool CheckAdsFlag(AdsUserFlags flagToCheck, DirectoryEntry user)
        {
            AdsUserFlags userFlags = (AdsUserFlags)Convert.ToInt32(user.Properties["userAccountControl"].Value);

            if (userFlags.ToString().Contains(flagToCheck.ToString()))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Asks the locator for one controller of the current domain that advertises the time
        /// service, and records its name and IP as timeservers\1.dat plus one timeServers row.
        /// FindOne throws when none is found; the catch logs that, and the domain gets no
        /// time-server file.
        /// </summary>
        public static void GetTimeServer()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                int count2 = 1;

                DomainController dc = DomainController.FindOne(currentContext, LocatorOptions.TimeServerRequired);
                NetworkDetective.WriteToMainLog("Time Server: " + dc.Name + " (" + dc.IPAddress + ")");


                string name = dc.Name;
                string ip = dc.IPAddress;

                XmlElement el = xmlDoc.CreateElement("timeserver");
                XmlElement el2 = xmlDoc.CreateElement("name");
                el.AppendChild(el2);
                XmlText t = xmlDoc.CreateTextNode(name);
                el2.AppendChild(t);

                el2 = xmlDoc.CreateElement("ipaddress");
                el.AppendChild(el2);
                t = xmlDoc.CreateTextNode(ip);
                el2.AppendChild(t);

                NetworkDetective.WriteData(dpath + "\\timeservers\\" + count2++ + ".dat", el.OuterXml);

                MyTimeServer ts = new MyTimeServer();
                ts.name = name;
                ts.ip = ip;

                // The row is built from a MyTimeServer object, with domainId passed separately as
                // the extra column.
                NetworkDetective.ndfSql.ObjectToDatabase("timeServers", ts, "domainId", currentDomainId);
            }
            catch (Exception)
            {
                NetworkDetective.WriteToMainLog("No time server was found.");
            }

            NetworkDetective.WriteToMainLog("DC TimeServer thread finished.");
        }

        /// <summary>
        /// Records dc as a holder of role and marks it online in currentDomain.dcList, adding it
        /// when it is not listed yet. The name is uppercased first so it matches the names stored
        /// by EnumDomainControllers and GetRolesWithDsquery. A second holder of the same role is
        /// appended after a comma: PdcRole held by DC1 and then DC2 reads "DC1,DC2".
        /// </summary>
        public static void AddToFsmoRole(string dc, string role)
        {
            try
            {
                dc = dc.ToUpper();

                if (!currentDomain.fsmoRoles.ContainsKey(role))
                    currentDomain.fsmoRoles[role] = dc;
                else
                    currentDomain.fsmoRoles[role] = currentDomain.fsmoRoles[role] + "," + dc;

                bool found = false;
                foreach (MyDc de in currentDomain.dcList)
                {
                    MyDc mydc = de;
                    if (mydc.name == dc)
                    {
                        mydc.status = "online";
                        found = true;
                        break;
                    }
                }

                // A role holder that was not listed, e.g. one named only by dsquery, is added as
                // an online controller with an empty forest.
                if (!found)
                {
                    MyDc mydc = new MyDc();
                    mydc.name = dc;
                    mydc.status = "online";
                    mydc.forest = "";
                    NetworkDetective.WriteToMainLog("Adding DC (fmso): " + mydc.name);
                    currentDomain.dcList.Add(mydc);
                }

            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("AddToFsmoRole Exception: " + e.ToString());
            }
        }

        /// <summary>
        /// Same steps as GetUsers, applied to msDS-ManagedServiceAccount objects: OU filter,
        /// sAMAccountName fallback, enabled and password-expiry flags, logon and password dates.
        /// Each account becomes a serviceaccounts\N.dat file and a serviceAccounts row. Unlike
        /// GetUsers, it loads no group membership and has no krbtgt exclusion.
        /// </summary>
        private static void GetServiceAccounts()
        {
            try
            {
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                s.Filter = "(objectClass=msDS-ManagedServiceAccount)";
                s.PropertiesToLoad.Add("name");
                s.PropertiesToLoad.Add("userAccountControl");
                s.PropertiesToLoad.Add("SAMAccountName");
                s.PropertiesToLoad.Add("lastlogon");
                s.PropertiesToLoad.Add("lastlogontimestamp");
                s.PropertiesToLoad.Add("distinguishedname");
                s.PropertiesToLoad.Add("pwdLastSet");
                s.PropertiesToLoad.Add("primarygroupid");
                s.PageSize = 1000;
                s.ClientTimeout = new TimeSpan(0, 30, 0);
                try { s.Sort.PropertyName = "name"; } catch (NotImplementedException) { }

                SearchResultCollection userCollection = s.FindAll();
                int count2 = 1;
                foreach (SearchResult r in userCollection)
                {
                    string name = MyUtility.GetStringFromProperty(r.Properties, "name");
                    string distinguishedName = MyUtility.GetStringFromProperty(r.Properties, "distinguishedname");
                    if (!WantedOu(distinguishedName, "User"))
                        continue;

                    string sam_account = MyUtility.GetStringFromProperty(r.Properties, "SAMAccountName");
                    string full_name = name;
                    if (sam_account == "") sam_account = full_name;
                    string primarygroupid = MyUtility.GetStringFromProperty(r.Properties, "primarygroupid");

                    string pwdExpires = "FALSE";
                    string access = "";

                    DirectoryEntry dirEntry = r.GetDirectoryEntry();

                    if (dirEntry != null)
                    {
                        try
                        {
                            if (CheckAdsFlag(AdsUserFlags.AccountDisabled, dirEntry))
                                access = "enabled";
                            else
                                access = "disabled";

                            int flags = Convert.ToInt32(dirEntry.Properties["userAccountControl"][0]);

                            // Same meaning as in GetUsers: TRUE when the don't-expire bit is
                            // clear.
                            if (Convert.ToBoolean(flags & UF_DONT_EXPIRE_PASSWD))
                                pwdExpires = "FALSE";
                            else
                                pwdExpires = "TRUE";


                        }
                        catch (Exception e)
                        {
                            NetworkDetective.WriteToMainLog(e.Message);
                        }
                    }
                    string last_logon = "<never>";
                    DateTime last_dt = new DateTime();
                    if (r.Properties.Contains("lastLogon"))
                    {
                        last_logon = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastLogon"][0])).ToString();
                        last_dt = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastLogon"][0]));
                    }
                    string last_logon_ts = "<never>";
                    DateTime last_ts_dt = new DateTime();
                    if (r.Properties.Contains("lastlogontimestamp"))
                    {
                        last_logon_ts = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastlogontimestamp"][0])).ToString();
                        last_ts_dt = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastlogontimestamp"][0]));
                    }
                    string pwd_last_set = "";
                    DateTime pwd_last_set_dt = new DateTime();
                    try
                    {
                        if (r.Properties.Contains("pwdLastSet"))
                        {
                            pwd_last_set = DateTime.FromFileTime(Convert.ToInt64(r.Properties["pwdLastSet"][0])).ToString();
                            pwd_last_set_dt = DateTime.FromFileTime(Convert.ToInt64(r.Properties["pwdLastSet"][0]));
                        }
                    }
                    catch
                    {
                        // sometimes this isn't a date
                    }
                    // A new XmlDocument is made for each account, unlike GetUsers; the output is
                    // the same, because only OuterXml is kept.
                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement el = xmlDoc.CreateElement("ServiceAccount");
                    XmlElement el2 = xmlDoc.CreateElement("User_Name");
                    el.AppendChild(el2);
                    XmlText t = xmlDoc.CreateTextNode(sam_account);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("Display_Name");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(full_name);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("Enabled");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(access);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("LastLogon");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(last_logon);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("LastLogonTimestamp");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(last_logon_ts);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("DistinguishedName");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(distinguishedName);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("PwdLastSet");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(pwd_last_set);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("PwdExpires");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(pwdExpires);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("primarygroupid");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(primarygroupid);
                    el2.AppendChild(t);

                    NetworkDetective.WriteData(dpath + "\\serviceaccounts\\" + count2++ + ".dat", el.OuterXml);

                    Dictionary<string, string> fields = new Dictionary<string, string>();
                    fields.Add("domainId", currentDomainId.ToString());
                    fields.Add("access", access);
                    fields.Add("displayname", full_name);
                    fields.Add("distinguishedName", distinguishedName);
                    fields.Add("pwdexpires", pwdExpires);
                    fields.Add("name", sam_account);
                    if (last_dt != new DateTime()) fields.Add("lastLogon", SqliteHelper.SQLiteDateTime(last_dt));
                    if (last_ts_dt != new DateTime()) fields.Add("lastLogonTimestamp", SqliteHelper.SQLiteDateTime(last_ts_dt));
                    if (pwd_last_set_dt != new DateTime()) fields.Add("pwdlastset", SqliteHelper.SQLiteDateTime(pwd_last_set_dt));

                    NetworkDetective.ndfSql.FieldsToDatabase("serviceAccounts", fields);
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetServiceAccounts: " + e.ToString());
            }

            NetworkDetective.WriteToMainLog("DC Services thread finished.");
        }

        /// <summary>
        /// Records every OU, container and builtinDomain object in a wanted OU with its gPLink and
        /// advanced-view flag. GetContainerCounts adds the number of objects of each kind beneath
        /// it. Each object becomes an ous\N.dat file and an ous row built from the MyOu object.
        /// </summary>
        private static void GetOUsAndContainers()
        {
            try
            {
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                s.Filter = "(|(objectClass=organizationalUnit)(objectClass=builtinDomain)(objectClass=container))";
                s.PropertiesToLoad.Add("name");
                s.PropertiesToLoad.Add("gplink");
                s.PropertiesToLoad.Add("showinadvancedviewonly");
                s.PropertiesToLoad.Add("objectclass");
                s.PropertiesToLoad.Add("distinguishedname");
                s.PageSize = 1000;
                s.ClientTimeout = new TimeSpan(0, 30, 0);

                SearchResultCollection ouCollection = s.FindAll();
                int count2 = 1;
                foreach (SearchResult r in ouCollection)
                {
                    string distinguishedName = MyUtility.GetStringFromProperty(r.Properties, "distinguishedname");
                    if (!WantedOu(distinguishedName, "OU/Container"))
                        continue;


                    MyOu ou = new MyOu();
                    ou.distinguishedname = distinguishedName;

                    string showinadvancedviewonly = MyUtility.GetStringFromProperty(r.Properties, "showinadvancedviewonly");
                    // The attribute arrives as text. Anything other than a case-insensitive
                    // "true", including a missing value, leaves the flag false.
                    if (showinadvancedviewonly.ToLower() == "true")
                        ou.showinadvancedviewonly = true;

                    ou.name = MyUtility.GetStringFromProperty(r.Properties, "name");
                    ou.gplink = MyUtility.GetStringFromProperty(r.Properties, "gplink");

                    // objectClass is multi-valued, so the lowercased string holds the whole class
                    // chain and a substring test is enough to tell an OU from a container.
                    string oc = MyUtility.GetStringFromProperty(r.Properties, "objectclass").ToLower();

                    if (oc.IndexOf("organizationalunit") != -1)
                        ou.isOU = true;
                    else
                        ou.isOU = false;

                    // GetContainerCounts runs a separate subtree search for each object, so this
                    // thread makes one extra LDAP query for every object it keeps.
                    GetContainerCounts(ref ou);

                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement el = xmlDoc.CreateElement("row");

                    XmlElement el2 = xmlDoc.CreateElement("name");
                    el.AppendChild(el2);
                    XmlText t = xmlDoc.CreateTextNode(ou.name);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("distinguishedname");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.distinguishedname);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("showinadvancedviewonly");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.showinadvancedviewonly.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("isou");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.isOU.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("gplink");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.gplink);
                    el2.AppendChild(t);

                    // grouppolicies is written as an empty element; the links themselves are only
                    // in gplink.
                    el2 = xmlDoc.CreateElement("grouppolicies");
                    el.AppendChild(el2);

                    el2 = xmlDoc.CreateElement("numComputer");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.numComputer.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("numContact");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.numContact.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("numGroup");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.numGroup.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("numInetOrgPerson");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.numInetOrgPerson.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("numMsExchDynamicDistributionList");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.numMsExchDynamicDistributionList.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("numMsmqQueueAlias");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.numMsmqQueueAlias.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("numPrinter");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.numPrinter.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("numSharedFolder");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.numSharedFolder.ToString());
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("numUser");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou.numUser.ToString());
                    el2.AppendChild(t);

                    // File numbers count only the objects that passed the OU filter, starting at
                    // 1.
                    NetworkDetective.WriteData(dpath + "\\ous\\" + count2++ + ".dat", el.OuterXml);

                    NetworkDetective.ndfSql.ObjectToDatabase("ous", ou, "domainId", currentDomainId);
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetOUsAndContainers: " + e.ToString());
            }

            NetworkDetective.WriteToMainLog("DC OUs thread finished.");
        }

        /// <summary>
        /// Rebuilds base.dat for currentDomain from scratch on each call. It writes the name,
        /// maxPwdAge as TimeSpan text (42 days prints as 42.00:00:00), and one child of fsmo_roles
        /// per role key holding the comma-separated holder names. It reads the shared currentDomain
        /// and dpath, so it must run while the domain it describes is still current.
        /// </summary>
        public static void DomainXmlToDisk()
        {
            MyDomain domain = currentDomain;

            XmlDocument xmlDoc = new XmlDocument();
            XmlElement el = xmlDoc.CreateElement("domain");
            XmlElement el2 = xmlDoc.CreateElement("name");
            el.AppendChild(el2);
            XmlText t = xmlDoc.CreateTextNode(domain.name);
            el2.AppendChild(t);

            el2 = xmlDoc.CreateElement("maxpwdage");
            el.AppendChild(el2);
            t = xmlDoc.CreateTextNode(domain.maxPwdAge.ToString());
            el2.AppendChild(t);

            XmlElement el3 = xmlDoc.CreateElement("fsmo_roles");
            el.AppendChild(el3);
            IDictionaryEnumerator en = domain.fsmoRoles.GetEnumerator();
            while (en.MoveNext())
            {
                // Role keys become element names, so they must be valid XML names. The keys
                // written by both the API path and the dsquery path are the ActiveDirectoryRole
                // member names, such as PdcRole.
                el2 = xmlDoc.CreateElement(en.Key.ToString());
                el3.AppendChild(el2);
                t = xmlDoc.CreateTextNode(en.Value.ToString());
                el2.AppendChild(t);
            }
            NetworkDetective.WriteData(dpath + "\\base.dat", el.OuterXml);
        }

        /// <summary>
        /// returns list of network shares visible on a given computer.
        /// </summary>
        /// <param name="computer"></param>
        /// <returns></returns>
        public static List<MyNetworkShare> GetNetworkShares(string computer)
        {
            // Lists the shares ShareCollection reports for the computer as type, name and path. A
            // null collection gives an empty list.
            List<MyNetworkShare> list = new List<MyNetworkShare>();
            ShareCollection shi = ShareCollection.GetShares(computer);

            if (shi != null)
            {
                foreach (Share share in shi)
                {
                    MyNetworkShare n = new MyNetworkShare();
                    n.type = share.ShareType.ToString();
                    n.name = share.ToString();
                    n.path = share.Path;
                    list.Add(n);
                }
            }


            NetworkDetective.WriteToMainLog("DC Network Printers thread finished.");
            return list;
        }

        /// <summary>
        /// Reads every printQueue published in the current domain and turns names of the form
        /// server-share into printer records. It asks the server over WMI for the printer's comment
        /// and location. Each printer becomes printers\N.dat and a printers row whose scanRecordId
        /// and computerId are both -1.
        /// </summary>
        public static void GetNetworkPrinters()
        {
            try
            {
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                s.Filter = "(objectClass=printQueue)";
                s.PropertiesToLoad.Add("name");
                s.PageSize = 1000;
                s.ClientTimeout = new TimeSpan(0, 30, 0);

                SearchResultCollection printCollection = s.FindAll();
                int count2 = 1;
                foreach (SearchResult r in printCollection)
                {
                    string pname = MyUtility.GetStringFromProperty(r.Properties, "name");
                    // The text before the first hyphen is the server; the rest, with its own
                    // hyphens restored, is the share. PRNSRV-HP-4050 gives server PRNSRV and share
                    // HP-4050. Names without a hyphen are skipped.
                    string[] split = pname.Split('-');
                    if (split.Length > 1)
                    {
                        string share = split[1];
                        for (int i = 2; i < split.Length; i++) share += "-" + split[i];
                        string comment = "";
                        string location = "";
                        try
                        {
                            ManagementScope ms = null;
                            ConnectionOptions co = null;
                            string errMsg = "";
                            // When no WMI scope can be made for the server, continue skips this
                            // printer entirely. Only failures after connecting reach the catch,
                            // which keeps the printer with an empty comment and location.
                            if (!GetWmiScope("\\\\" + split[0] + "\\root\\CIMV2", ref ms, ref co, ref errMsg))
                                continue;

                            // Backslashes are doubled and single quotes get a backslash so the
                            // name survives inside the WQL string literal: a share named Lab's is
                            // queried as Lab\'s.
                            string escapedShare = share.Replace("\\", "\\\\").Replace("'", "\\'");
                            ObjectQuery oquery = new ObjectQuery("SELECT * FROM Win32_Printer where Name = '" + escapedShare + "'");
                            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(ms, oquery);
                            // The 10-second query timeout stops an unresponsive print server from
                            // holding up the printer thread for long.
                            moSearcher.Options.Timeout = new TimeSpan(0, 0, 10); // can't wait for things to timeout..
                            ManagementObjectCollection moc = moSearcher.Get();
                            foreach (ManagementObject mo in moc)
                            {
                                // If several printers match the name, the last one's comment and
                                // location win.
                                if (mo["Comment"] != null)
                                    comment = (string)mo["Comment"];
                                if (mo["Location"] != null)
                                    location = (string)mo["Location"];

                            }
                        }
                        catch
                        {
                            // sometimes the host can't be connected to use wmi and we still want to print the network printer....
                        }

                        MyPrinter p = new MyPrinter();
                        p.name = share;
                        p.server = split[0];
                        p.location = location;
                        p.comment = comment;

                        // File numbers count only printers that reached this point, so skipped
                        // queue names leave no gaps.
                        PrinterXmlToDisk(dpath + "\\printers\\" + count2++ + ".dat", p, "printer");

                        Dictionary<string, string> extras = new Dictionary<string, string>();
                        extras.Add("scanRecordId", "-1");
                        extras.Add("computerId", "-1");
                        NetworkDetective.ndfSql.ObjectToDatabase("printers", p, "domainId", currentDomainId, extras);
                    }
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetNetworkPrinters: " + e.ToString());
            }

            NetworkDetective.WriteToMainLog("DC Network printer threads finished.");
        }

        /// <summary>
        /// Tries each known controller of the current domain in order and stops at the first where
        /// the search completes without an exception. A controller that answers with zero Exchange
        /// servers still counts as success, so no further controllers are asked.
        /// </summary>
        public static void GetExchangeServers()
        {
            foreach (MyDc mydc in currentDomain.dcList)
            {
                NetworkDetective.WriteToMainLog("Getting Exchange servers from DC " + mydc.name + "...");
                if (GetExchangeServers(mydc.name))
                    break;
            }
            NetworkDetective.WriteToMainLog("DC Exchange thread finished.");
        }

        /// <summary>
        /// Searches the configuration partition through the given controller for Exchange server
        /// objects, writing an exchangeservers\N.dat file and an exchangeServers row for each.
        /// Returns false on any exception so the caller moves on to the next controller; files and
        /// rows written before the exception remain.
        /// </summary>
        public static bool GetExchangeServers(string dc)
        {
            try
            {
                // The configuration partition is the forest's, named by the controller's root DSE
                // (in a child domain it is not CN=Configuration under the domain's own DN).
                DirectoryEntry rootDse = Utility.DomainController.DcUtilities.GetDirectoryEntry("LDAP://rootDSE", dc, adUser, adPwd);
                string configNc = (string)rootDse.Properties["configurationNamingContext"].Value;

                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry("LDAP://" + configNc, dc, adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                s.Filter = "(objectCategory=msExchExchangeServer)";
                s.PropertiesToLoad.Add("name");
                s.PropertiesToLoad.Add("serialNumber");
                s.PropertiesToLoad.Add("distinguishedname");
                s.SearchScope = SearchScope.Subtree;

                SearchResultCollection exchangeServerCollection = s.FindAll();
                int count2 = 1;
                foreach (SearchResult r in exchangeServerCollection)
                {
                    string distinguishedName = MyUtility.GetStringFromProperty(r.Properties, "distinguishedname");
                    string version = "unknown";

                    string serialNumber = r.Properties["SerialNumber"][0].ToString();
                    // The major version is cut from serialNumber two characters before the opening
                    // parenthesis. "Version 8.3 (Build 83.6)" gives "Version 8." and "Version 14.3
                    // (Build ...)" gives "Version 14.". Text that matches none of the cases leaves
                    // version as "unknown".
                    switch (serialNumber.Substring(0, serialNumber.IndexOf("(") - 2))
                    {
                        case "Version 14.":
                            version = "Exchange 2010";
                            break;
                        case "Version 8.":
                            version = "Exchange 2007";
                            break;
                        case "Version 6.":
                            version = "Exchange 2003";
                            break;
                    }

                    // Numbering restarts at 1 for each controller tried, so a retry on the next
                    // controller writes over files left by a failed attempt.
                    string name = r.Properties["name"][0].ToString();

                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement el = xmlDoc.CreateElement("exchangeserver");
                    XmlElement el2 = xmlDoc.CreateElement("name");
                    el.AppendChild(el2);
                    XmlText t = xmlDoc.CreateTextNode(name);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("version");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(version);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("distinguishedname");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(distinguishedName);
                    el2.AppendChild(t);

                    NetworkDetective.WriteData(dpath + "\\exchangeservers\\" + count2++ + ".dat", el.OuterXml);

                    MyExchangeServer es = new MyExchangeServer();
                    es.name = name;
                    es.version = version;
                    es.distinguishedname = distinguishedName;

                    NetworkDetective.ndfSql.ObjectToDatabase("exchangeServers", es, "domainId", currentDomainId);
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetExchangeServers: " + e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// The DHCP servers authorised in the forest, after GetData (it runs with GetData's
        /// controller and credentials). Each dHCPClass object under CN=NetServices,CN=Services of
        /// the configuration partition, except DhcpRoot that lists them all, is one server, named as
        /// the object; its dhcpServers values ("i&lt;ip&gt;$rcn=&lt;name&gt;$...") give its addresses.
        /// The DHCP entries of its System log of the last 30 days, read over WMI, go with it to
        /// dhcpservers\N.dat of the last domain collected and to the dhcpServers tables.
        /// </summary>
        public static void GetDhcpServerInfo()
        {
            NetworkDetective.WriteToMainLog("Getting DHCP servers...");
            try
            {
                DirectoryEntry rootDse = Utility.DomainController.DcUtilities.GetDirectoryEntry("LDAP://rootDSE", adDc, adUser, adPwd);
                string confignc = (string)rootDse.Properties["configurationNamingContext"].Value;
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry("LDAP://CN=NetServices,CN=Services," + confignc, adDc, adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root, "(objectClass=dHCPClass)", new string[] { "name", "dhcpServers" });
                int count = 1;
                foreach (SearchResult r in s.FindAll())
                {
                    MyDhcpServer dhcp = new MyDhcpServer();
                    dhcp.hostname = MyUtility.GetStringFromProperty(r.Properties, "name");
                    if (dhcp.hostname == "DhcpRoot")
                        continue;
                    foreach (string v in MyUtility.GetStringListFromProperty(r.Properties, "dhcpServers"))
                        if (v.StartsWith("i") && v.IndexOf('$') > 1)
                            dhcp.ipList.Add(v.Substring(1, v.IndexOf('$') - 1));
                    NetworkDetective.WriteToMainLog("DHCP server: " + dhcp.hostname + " (" + string.Join(", ", dhcp.ipList.ToArray()) + ")");

                    pwEventLog elog = new pwEventLog();
                    elog.logName = "System";
                    ManagementScope ms = null;
                    ConnectionOptions co = null;
                    string errMsg = "";
                    if (GetWmiScope("\\\\" + dhcp.hostname + "\\root\\CIMV2", ref ms, ref co, ref errMsg))
                        EventlogsViaWmi.GetEventLogEntriesLastDays(ms, ref elog, "System", -30, "(SourceName = 'DhcpServer' or SourceName = 'Microsoft-Windows-DHCP-Server')");
                    else
                        NetworkDetective.WriteToMainLog("DHCP server " + dhcp.hostname + " event log: " + errMsg);

                    string entries = "";
                    foreach (pwEventLogEntry e in elog.entriesDictionary.Values)
                        entries += e.Date + " " + e.Time + " " + e.Eventid + " " + e.Msg + "\n";
                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement el = xmlDoc.CreateElement("dhcpserver");
                    OutputXml.AddXmlElement(xmlDoc, el, "name", dhcp.hostname);
                    OutputXml.AddXmlElement(xmlDoc, el, "ip", string.Join(", ", dhcp.ipList.ToArray()));
                    OutputXml.AddXmlElement(xmlDoc, el, "eventlogentries", entries);
                    NetworkDetective.WriteData(dpath + "\\dhcpservers\\" + count++ + ".dat", el.OuterXml);
                    NetworkDetective.ndfSql.DdcpServerToDatabase("dhcpServers", dhcp, elog);
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetDhcpServerInfo: " + e.ToString());
            }
        }

        /// <summary>
        /// Waits for each handle in array order with no timeout, so it returns only after every
        /// handle has been signalled. A null array throws ArgumentNullException before any wait.
        /// </summary>
        public static void WaitAll(WaitHandle[] handles)
        {
            if (handles == null)
            {
                throw new ArgumentNullException("handles");
            }

            foreach (WaitHandle handle in handles)
            {
                handle.WaitOne(-1, false);
            }
        }

        /// <summary>
        /// Records every group in a wanted OU with its name, the parent name parsed from its DN,
        /// group type, SID, and members both raw and reduced to common names. Each becomes
        /// groups\N.dat and a groups row. A failure while reading or formatting members is logged,
        /// and the group is kept with empty member fields.
        /// </summary>
        public static void GetGroups()
        {
            try
            {
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                s.Filter = "(objectClass=group)";
                s.PropertiesToLoad.Add("name");
                s.PropertiesToLoad.Add("distinguishedname");
                s.PropertiesToLoad.Add("member");
                s.PropertiesToLoad.Add("grouptype");
                s.PropertiesToLoad.Add("objectsid");
                s.PageSize = 1000;
                s.ClientTimeout = new TimeSpan(0, 30, 0);
                try { s.Sort.PropertyName = "name"; } catch (NotImplementedException) { }

                SearchResultCollection groupCollection = s.FindAll();
                int count2 = 1;
                foreach (SearchResult r in groupCollection)
                {
                    string distinguishedName = MyUtility.GetStringFromProperty(r.Properties, "distinguishedname");
                    if (!WantedOu(distinguishedName, "Group"))
                        continue;

                    string groupName = MyUtility.GetStringFromProperty(r.Properties, "name");
                    // GetOu returns "" unless the DN starts with CN=<group name>, so a group whose
                    // CN differs from its name gets an empty OU.
                    string ou = GetOu(MyUtility.GetStringFromProperty(r.Properties, "distinguishedname"), groupName);
                    string objectSid = MyUtility.GetStringFromProperty(r.Properties, "objectsid");
                    string groupType = MyUtility.GetStringFromProperty(r.Properties, "grouptype");
                    string members = "";
                    string membersFormatted = "";
                    try
                    {
                        members = MyUtility.GetStringFromProperty(r.Properties, "member");
                        // MembersRaw keeps the text exactly as GetStringFromProperty returned it;
                        // Members holds only the CN of each member.
                        membersFormatted = FormatMembers(members);
                    }
                    catch (Exception e)
                    {
                        NetworkDetective.WriteToMainLog(MethodBase.GetCurrentMethod().Name + ": " + e.ToString());
                    }

                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement el = xmlDoc.CreateElement("group");
                    XmlElement el2 = xmlDoc.CreateElement("Group_Name");
                    el.AppendChild(el2);
                    XmlText t = xmlDoc.CreateTextNode(groupName);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("OU");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(ou);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("Type");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(groupType);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("Members");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(membersFormatted);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("MembersRaw");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(members);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("distinguishedname");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(distinguishedName);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("objectsid");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(objectSid);
                    el2.AppendChild(t);

                    NetworkDetective.WriteData(dpath + "\\groups\\" + count2++ + ".dat", el.OuterXml);

                    MyGroup g = new MyGroup();
                    g.members = membersFormatted;
                    g.membersRaw = members;
                    g.name = groupName;
                    g.ou = ou;
                    g.type = groupType;
                    g.objectSid = objectSid;

                    NetworkDetective.ndfSql.ObjectToDatabase("groups", g, "domainId", currentDomainId);
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetGroups: " + e.ToString());
            }

            NetworkDetective.WriteToMainLog("DC Groups thread finished.");
        }

        /// <summary>
        /// Returns the value of the second RDN of s when s starts with "CN=" + n + ",", and ""
        /// otherwise. For s = CN=Admins,OU=IT,DC=corp,DC=local and n = Admins, the remainder
        /// OU=IT,DC=corp,DC=local is cut at its first comma to OU=IT. The three-character prefix is
        /// then dropped, giving IT; a CN= parent yields its name the same way.
        /// </summary>
        public static string GetOu(string s, string n)
        {
            string t = "";

            string srch = "CN=" + n + ",";

            int i = s.IndexOf(srch);
            // The match must start at index 0, not just be found, so n has to be the DN's first
            // RDN.
            if (i != 0)
            {
                return "";
            }
            int l = s.Length;
            int m = srch.Length;
            t = s.Substring(m, l - m);

            i = t.IndexOf(",");
            t = t.Substring(0, i);
            t = t.Substring(3);

            return t;
        }

        /// <summary>
        /// Reduces a member list to comma-joined names. The text is split on comma-space, each
        /// piece is taken as one DN, and the part between CN= and the next comma is kept.
        /// "CN=Ann,OU=IT,DC=x, CN=Bob,DC=x" gives "Ann,Bob". Null or empty input gives "".
        /// </summary>
        public static string FormatMembers(string s)
        {
            string t = "";
            if (string.IsNullOrEmpty(s)) return "";
            string[] split = Regex.Split(s, ", ");
            foreach (string str in split)
            {
                string substr = MyUtility.GetStringBetween(str, "CN=", ",");
                if (t.Length < 1)
                    t = substr;
                else
                    t = t + "," + substr;
            }
            return t;
        }

        /// <summary>
        /// This method enumerates the domain controllers of the current domain and their FSMO roles.
        /// </summary>
        private static void EnumDomainControllers()
        {
            // fsmo_flag records whether any controller returned at least one role through the API.
            // If none did, dsquery is tried instead.
            bool fsmo_flag = false;
            try
            {
                // The list is rebuilt from scratch, so controllers found for an earlier domain do
                // not carry over into this one.
                currentDomain.dcList.Clear();
                foreach (DomainController dc in DomainController.FindAll(currentContext))
                {
                    MyDc mydc = new MyDc();
                    // Each controller is listed as offline first. Reading its forest and roles
                    // needs the controller to answer, so the entry switches to online only when
                    // that succeeds; a failure leaves it offline.
                    mydc.name = dc.Name.ToUpper();
                    mydc.forest = "";
                    mydc.status = "offline";
                    NetworkDetective.WriteToMainLog("Adding DC (api): " + mydc.name);
                    currentDomain.dcList.Add(mydc);

                    try
                    {
                        NetworkDetective.WriteToMainLog("Got DC '" + dc.Name + "'. Checking FSMO roles to see if DC is online...");
                        mydc.forest = dc.Forest.ToString();

                        mydc.status = "online";

                        //get the fsmo roles from each dc.  can't hurt
                        foreach (ActiveDirectoryRole role in dc.Roles)
                        {
                            NetworkDetective.WriteToMainLog("Role: " + role.ToString());
                            // AddToFsmoRole uppercases dc.Name, so it finds the entry added above
                            // and marks it online rather than adding a duplicate. role.ToString()
                            // yields names such as SchemaRole or PdcRole, which become the
                            // fsmo_roles keys.
                            AddToFsmoRole(dc.Name, role.ToString());
                            fsmo_flag = true;
                        }
                    }
                    catch (Exception e)
                    {
                        NetworkDetective.WriteToMainLog("EnumDomainControllers: " + e.ToString());
                    }
                }

            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("DC DomainControllers Exception: " + e.ToString());
            }

            try
            {
                if (!fsmo_flag)
                {
                    NetworkDetective.WriteToMainLog("Failed to get roles from API calls. Trying Dsquery...");
                    // The dsquery fallback uses the same role key names as ActiveDirectoryRole's
                    // members, so fsmo_roles ends up with the same keys whichever path supplied
                    // them.
                    GetRolesWithDsquery();
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetRolesWithDsquery Exception: " + e.ToString());
            }

            // One dcs\N.dat is written per listed controller, with its name and status, after both
            // the API and any dsquery fallback have filled the list.
            int count2 = 1;
            foreach (MyDc mydc in currentDomain.dcList)
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement el = xmlDoc.CreateElement("dc");
                XmlElement el2 = xmlDoc.CreateElement("name");
                el.AppendChild(el2);
                XmlText t = xmlDoc.CreateTextNode(mydc.name);
                el2.AppendChild(t);

                el2 = xmlDoc.CreateElement("status");
                el.AppendChild(el2);
                t = xmlDoc.CreateTextNode(mydc.status);
                el2.AppendChild(t);

                NetworkDetective.WriteData(dpath + "\\dcs\\" + count2++ + ".dat", el.OuterXml);
            }

            // base.dat is rewritten now that roles are known. Database errors here are logged and
            // not rethrown, so the thread still reaches its finish log.
            try
            {
                DomainXmlToDisk();

                NetworkDetective.ndfSql.DomainControllersToDatabase(currentDomain, currentDomainId);
                NetworkDetective.ndfSql.FsmoRolesToDatabase(currentDomain, currentDomainId);
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("EnumDomainControllers (save): " + e.ToString());
            }

            NetworkDetective.WriteToMainLog("DC DomainControllers thread finished.");
        }

        public static bool HaveIp(string ip)
        {
            foreach (MyDomain d in domainList)
            {
                foreach (ComputerWorker e in d.computerList)
                {
                    string[] list = e.IpAddresses.Split(',');
                    foreach (string s in list)
                    {
                        if (s.ToLower() == ip.ToLower())
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Records each group policy container in a wanted OU with its display name, ADs path,
        /// creation time, file system path, and the GUID that forms its name. Each becomes
        /// grouppolicies\N.dat and a groupPolicies row built from a MyGroupPolicy object.
        /// </summary>
        private static void GetGroupPolicy()
        {
            try
            {
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                s.Filter = "(objectClass=groupPolicyContainer)";
                s.PropertiesToLoad.Add("displayname");
                s.PropertiesToLoad.Add("whencreated");
                s.PropertiesToLoad.Add("gpcfilesyspath");
                s.PropertiesToLoad.Add("adspath");
                s.PropertiesToLoad.Add("name");
                s.PropertiesToLoad.Add("distinguishedname");
                s.PageSize = 1000;
                s.ClientTimeout = new TimeSpan(0, 30, 0);

                SearchResultCollection gpoCollection = s.FindAll();

                int count2 = 1;
                foreach (SearchResult r in gpoCollection)
                {
                    string distinguishedName = MyUtility.GetStringFromProperty(r.Properties, "distinguishedname");
                    if (!WantedOu(distinguishedName, "Group Policy"))
                        continue;

                    string adspath = MyUtility.GetStringFromProperty(r.Properties, "adspath");
                    string displayname = MyUtility.GetStringFromProperty(r.Properties, "displayname");
                    string gpcfilesyspath = MyUtility.GetStringFromProperty(r.Properties, "gpcfilesyspath");
                    string whencreated = MyUtility.GetStringFromProperty(r.Properties, "whencreated");
                    // The name attribute of a policy container is its GUID, so it is stored as
                    // guid.
                    string guid = MyUtility.GetStringFromProperty(r.Properties, "name");

                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement el = xmlDoc.CreateElement("grouppolicy");
                    XmlElement el2 = xmlDoc.CreateElement("displayname");
                    el.AppendChild(el2);
                    XmlText t = xmlDoc.CreateTextNode(displayname);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("adspath");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(adspath);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("whencreated");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(whencreated);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("gpcfilesyspath");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(gpcfilesyspath);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("guid");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(guid);
                    el2.AppendChild(t);

                    NetworkDetective.WriteData(dpath + "\\grouppolicies\\" + count2++ + ".dat", el.OuterXml);

                    MyGroupPolicy mgp = new MyGroupPolicy();
                    mgp.adspath = adspath;
                    mgp.displayname = displayname;
                    mgp.gpcfilesyspath = gpcfilesyspath;
                    mgp.guid = guid;
                    mgp.whencreated = whencreated;
                    NetworkDetective.ndfSql.ObjectToDatabase("groupPolicies", mgp, "domainId", currentDomainId);
                }

            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetGroupPolicy: " + e.ToString());
            }

            NetworkDetective.WriteToMainLog("DC Group Policy thread finished.");
        }

        /// <summary>
        /// Counts one more computer as finished and sends "AD:&lt;short name&gt;: n of total
        /// computers finished" to the GUI. Both steps happen under _lockerAd, so concurrent callers
        /// never report the same n.
        /// </summary>
        public static void UpdateAdStatusBar()
        {
            lock (_lockerAd)
            {
                computersFinished++;
                MyUtility.SendMessageToGUI(NetworkDetective._guiProcess, "AD:" + currentDomainShortName + ": " + computersFinished + " of " + computersTotal + " computers finished");
            }
        }

        /// <summary>
        /// Console diagnostic. For each domain in the forest it runs a caller-supplied LDAP filter,
        /// prints every property of every match, then prints the count. Like GetData, it overwrites
        /// currentDomainLdapServer, currentNcName and currentContext, so it must not run alongside
        /// a collection.
        /// </summary>
        public static void TestAd(string[] args)
        {
            try
            {
                List<string> lp = new List<string>(args);
                string filter = MyUtility.ArgGetString(lp, "-filter", "");
                string ldap = MyUtility.ArgGetString(lp, "-ldap", "");

                if (filter == "")
                {
                    Console.WriteLine("Missing -filter option.");
                    Environment.Exit(0);
                }

                // A bare class name becomes an objectClass filter: -filter printQueue searches
                // (objectClass=printQueue). Anything containing "=" is used as written.
                if (filter.IndexOf('=') == -1)
                {
                    filter = "(objectClass=" + filter + ")";
                }

                DirectoryEntry rootDse = null;
                string confignc = "";
                DirectoryEntry root = null;

                // With no credsDomain, the current logon's domain and identity are used. Otherwise
                // the root DSE and configuration partition are read through that domain, the
                // configuration partition with the stored credentials and secure binding.
                if (NetworkDetective.credsDomain == "")
                {
                    rootDse = new DirectoryEntry("LDAP://rootDSE");
                    confignc = (string)rootDse.Properties["configurationNamingContext"].Value;
                    root = new DirectoryEntry("LDAP://" + confignc);
                }
                else
                {
                    rootDse = new DirectoryEntry("LDAP://" + NetworkDetective.credsDomain + "/rootDSE");
                    confignc = (string)rootDse.Properties["configurationNamingContext"].Value;
                    root = new DirectoryEntry("LDAP://" + NetworkDetective.credsDomain + "/" + confignc, NetworkDetective.credsUser, NetworkDetective.credsPwd, AuthenticationTypes.Secure);
                }
                DirectorySearcher s2 = new DirectorySearcher(root);
                s2.Filter = "(NETBIOSName=*)";
                s2.PropertiesToLoad.Add("dnsroot");
                s2.PropertiesToLoad.Add("ncname");
                SearchResultCollection r = s2.FindAll();
                foreach (SearchResult domain in r)
                {
                    string dnsRoot = domain.Properties["dnsroot"][0].ToString();
                    string ncName = domain.Properties["ncname"][0].ToString();
                    string ldapServer = "LDAP://" + dnsRoot + "/" + ncName;
                    Console.WriteLine("Found domain '" + dnsRoot + "'.");
                    if (ldap != "")
                    {
                        ldapServer = "LDAP://" + dnsRoot + "/" + ldap + "," + ncName;
                    }

                    currentDomainLdapServer = ldapServer;
                    currentNcName = ncName;

                    currentContext = new DirectoryContext(DirectoryContextType.Domain, dnsRoot);

                    // The search itself binds without credentials, as the current user, even when
                    // credsDomain was used to reach the configuration partition.
                    DirectoryEntry root2 = new DirectoryEntry(currentDomainLdapServer);
                    DirectorySearcher s = new DirectorySearcher(root2);
                    s.Filter = filter;
                    s.PageSize = 1000;
                    s.ClientTimeout = new TimeSpan(0, 30, 0);
                    SearchResultCollection colResults = s.FindAll();
                    int count = 0;
                    foreach (SearchResult r2 in colResults)
                    {
                        MyUtility.ListAllProperties(r2);
                        Console.WriteLine("");
                        Console.WriteLine("------------------------");
                        Console.WriteLine("");
                        count++;
                    }

                    Console.WriteLine("LDAP Server: " + ldapServer);
                    Console.WriteLine("Total for filter " + filter + ": " + count);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Counts objects of each kind under the OU's DN with a subtree search, the
        /// DirectorySearcher default. Nested objects therefore count toward every ancestor, and the
        /// container itself is included in the results. The tests are substring matches on the
        /// lowercased objectClass chain, so one object can raise several counts. Any failure is
        /// swallowed, keeping the counts reached so far.
        /// </summary>
        public static void GetContainerCounts(ref MyOu ou)
        {
            string fullQuery = "";
            fullQuery = "LDAP://" + (adDc != "" ? adDc : currentDomain.name) + "/" + ou.distinguishedname;

            try
            {
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(fullQuery, "", adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                // ou is passed by reference, so the counters incremented below land in the
                // caller's MyOu before it is written to file and database.
                s.Filter = "(objectclass=*)";
                s.PropertiesToLoad.Add("name");
                s.PropertiesToLoad.Add("objectclass");
                s.PageSize = 1000;
                s.ClientTimeout = new TimeSpan(0, 30, 0);

                SearchResultCollection os = s.FindAll();
                string oc = "";

                foreach (SearchResult r in os)
                {
                    oc = MyUtility.GetStringFromProperty(r.Properties, "objectclass").ToLower();
                    string name = MyUtility.GetStringFromProperty(r.Properties, "name").ToLower();

                    if (oc.IndexOf("computer") != -1) ou.numComputer++;
                    if (oc.IndexOf("contact") != -1) ou.numContact++;
                    if (oc.IndexOf("group") != -1) ou.numGroup++;
                    if (oc.IndexOf("inetorgperson") != -1) ou.numInetOrgPerson++;
                    if (oc.IndexOf("msexchdynamicdistributionlist") != -1) ou.numMsExchDynamicDistributionList++;
                    if (oc.IndexOf("printqueue") != -1) ou.numPrinter++;
                    if (oc.IndexOf("sharedfolder") != -1) ou.numSharedFolder++;

                    // Computer objects carry user in their class chain, so they are kept out of
                    // numUser. krbtgt is left out to match GetUsers.
                    if (oc.IndexOf("user") != -1 && oc.IndexOf("computer") == -1)
                    {
                        if (name != "krbtgt")
                            ou.numUser++;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs "dsquery server -hasfsmo &lt;role&gt;" and credits the first name between "=" and
        /// "," in its output with tag. For output "CN=DC1,CN=Servers,..." the holder is DC1.
        /// Standard output is read to the end before WaitForExit, so a large output cannot stall
        /// the child on a full pipe.
        /// </summary>
        public static void RunDsquery(string role, string tag)
        {
            /*
            FSMORoleOwner                                                DomainRole
               CN=AD,CN=Servers,CN=Default-First-Site-Name,CN=Sites,CN   SchemaFsmoRole
               CN=AD,CN=Servers,CN=Default-First-Site-Name,CN=Sites,CN   DomainNamingFsmoRole
               CN=AD,CN=Servers,CN=Default-First-Site-Name,CN=Sites,CN   PdcFsmoRole             (pdc emulator)
               CN=AD,CN=Servers,CN=Default-First-Site-Name,CN=Sites,CN   RidFsmoRole
               CN=AD,CN=Servers,CN=Default-First-Site-Name,CN=Sites,CN   InfrastructureFsmoRole
            */
            try
            {
                NetworkDetective.WriteToMainLog("Dsquery for role: " + role);
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.FileName = "dsquery.exe";
                process.StartInfo.Arguments = " server -hasfsmo " + role;
                process.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
                process.Start();
                string str = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                NetworkDetective.WriteToMainLog("Dsquery output: " + str);
                string srv = MyUtility.GetStringBetween(str, "=", ",");
                // The tags passed by GetRolesWithDsquery match the ActiveDirectoryRole member
                // names, so these roles land under the same keys the API path uses.
                AddToFsmoRole(srv, tag);
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("Exception (RunDsqueryDC): " + e.ToString());
            }
        }

        /// <summary>
        /// Fallback used when no controller returned roles through the API. It lists every server
        /// dsquery reports, one per output line, as an offline controller, then runs one -hasfsmo
        /// query per role; AddToFsmoRole marks each role holder online. Lines from which no name is
        /// extracted are skipped.
        /// </summary>
        public static void GetRolesWithDsquery()
        {
            try
            {
                NetworkDetective.WriteToMainLog("Dsquery for Dcs...");
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.FileName = "dsquery.exe";
                process.StartInfo.Arguments = " server";
                process.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
                process.Start();
                string str = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                NetworkDetective.WriteToMainLog("Dsquery output: " + str);
                // Output is split on newline only, so a trailing carriage return can stay on each
                // line; names are taken from between "=" and "," and are not affected by it.
                string[] split = str.Split(new char[] { '\n' });
                foreach (string s in split)
                {
                    string srv = MyUtility.GetStringBetween(s, "=", ",");
                    if (string.IsNullOrEmpty(srv)) continue;

                    MyDc mydc = new MyDc();
                    mydc.name = srv.ToUpper();
                    mydc.forest = "";
                    mydc.status = "offline";
                    NetworkDetective.WriteToMainLog("Adding DC (dsquery): " + mydc.name);
                    currentDomain.dcList.Add(mydc);
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("Exception (Dsquery for DCs): " + e.ToString());
            }

            // dsquery's role keywords schema, rid, name, infr and pdc are mapped to the role keys
            // used everywhere else.
            RunDsquery("schema", "SchemaRole");
            RunDsquery("rid", "RidRole");
            RunDsquery("name", "NamingRole");
            RunDsquery("infr", "InfrastructureRole");
            RunDsquery("pdc", "PdcRole");
        }

        /// <summary>
        /// Serializes everything collected for one computer into a parent element. With an empty
        /// tag the fields go straight into parent; otherwise a child named tag is created first.
        /// Each collection is written as a wrapper element with one child per item, and the wrapper
        /// appears even when the collection is empty.
        /// </summary>
        public static void AddComputerToXml(XmlDocument xmlDoc, XmlElement parent, ComputerWorker e, string tag)
        {
            XmlElement computerElement = parent;
            if (tag != "")
            {
                computerElement = xmlDoc.CreateElement(tag);
                parent.AppendChild(computerElement);
            }
            OutputXml.AddXmlElement(xmlDoc, computerElement, "Computer_Name", e.Name);
            // localrun comes from NetworkDetective rather than the computer, so it has the same
            // value on every computer of a run.
            OutputXml.AddXmlElement(xmlDoc, computerElement, "localrun", NetworkDetective.localRun);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "wmiRegistryWorks", e.WmiRegistryWorks);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "wmiWorks", e.WmiWorks);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "remoteRegistryWorks", e.RemoteRegistryWorks);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "LocalDomain", e.LocalDomain);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "DomainRole", e.DomainRole);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "Workgroup", e.Workgroup);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "IP_Addresses", e.IpAddresses);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "DNS_Entries", e.DnsEntries);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "Operating_Systems", e.Os);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "AutoUpdateNotificationLevel", e.WinUpdate);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "LastLogon", e.LastLogon);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "LastLogonTimestamp", e.LastLogonTimestamp);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "ServiceTag", e.ServiceTag);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "WindowsKey", e.WindowsKey);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "OsVersionFromRegistry", e.OsVersionFromRegistry);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "MakeModel", e.MakeModel);

            // The operating system details are children of OperatingSystem, as the parser reads them.
            XmlElement osElement = xmlDoc.CreateElement("OperatingSystem");
            computerElement.AppendChild(osElement);
            OutputXml.AddXmlElement(xmlDoc, osElement, "Caption", e.OperatingSystem.caption);
            OutputXml.AddXmlElement(xmlDoc, osElement, "DEP", e.OperatingSystem.dep);
            OutputXml.AddXmlElement(xmlDoc, osElement, "Manufacturer", e.OperatingSystem.manufacturer);
            OutputXml.AddXmlElement(xmlDoc, osElement, "OsVersion", e.OperatingSystem.osVersion);
            OutputXml.AddXmlElement(xmlDoc, osElement, "SystemDir", e.OperatingSystem.systemDir);
            OutputXml.AddXmlElement(xmlDoc, osElement, "WindowsDir", e.OperatingSystem.windowsDir);
            OutputXml.AddXmlElement(xmlDoc, osElement, "VirtualMemory", e.OperatingSystem.virtualMemory);
            OutputXml.AddXmlElement(xmlDoc, osElement, "InstallDate", e.OperatingSystem.installDate);
            OutputXml.AddXmlElement(xmlDoc, osElement, "OSArchitecture", e.OperatingSystem.osArchitecture);
            OutputXml.AddXmlElement(xmlDoc, osElement, "PAEEnabled", e.OperatingSystem.paeEnabled);
            OutputXml.AddXmlElement(xmlDoc, osElement, "depavailable", e.OperatingSystem.depAvailable);
            OutputXml.AddXmlElement(xmlDoc, osElement, "lastBootUpTime", e.OperatingSystem.lastBootUpTime);

            // Each share carries two nested lists, trustees and folder security entries, each with
            // its own wrapper inside the share element.
            XmlElement sharesNode = xmlDoc.CreateElement("shares");
            computerElement.AppendChild(sharesNode);

            foreach (MyNetworkShare n in e.Shares)
            {
                XmlElement shareNode = xmlDoc.CreateElement("share");
                sharesNode.AppendChild(shareNode);

                OutputXml.AddXmlElement(xmlDoc, shareNode, "type", n.type);
                OutputXml.AddXmlElement(xmlDoc, shareNode, "name", n.name);
                OutputXml.AddXmlElement(xmlDoc, shareNode, "path", n.path);

                XmlElement trusteesNode = xmlDoc.CreateElement("trustees");
                shareNode.AppendChild(trusteesNode);

                foreach (MyTrustee un in n.trusteeList)
                {
                    XmlElement trusteeNode = xmlDoc.CreateElement("trustee");
                    trusteesNode.AppendChild(trusteeNode);
                    OutputXml.AddXmlElement(xmlDoc, trusteeNode, "name", un.name);
                    OutputXml.AddXmlElement(xmlDoc, trusteeNode, "accessMask", un.accessMask);
                    OutputXml.AddXmlElement(xmlDoc, trusteeNode, "aceType", un.aceType);
                }

                XmlElement folderSecuritiesNode = xmlDoc.CreateElement("folderSecurities");
                shareNode.AppendChild(folderSecuritiesNode);

                foreach (MyFolderSecurity fs in n.folderSecurityList)
                {
                    XmlElement folderSecurityNode = xmlDoc.CreateElement("folderSecurity");
                    folderSecuritiesNode.AppendChild(folderSecurityNode);
                    OutputXml.AddXmlElement(xmlDoc, folderSecurityNode, "identity", fs.identity);
                    OutputXml.AddXmlElement(xmlDoc, folderSecurityNode, "type", fs.type);
                    OutputXml.AddXmlElement(xmlDoc, folderSecurityNode, "rights", fs.rights);
                    OutputXml.AddXmlElement(xmlDoc, folderSecurityNode, "details", fs.details);
                    OutputXml.AddXmlElement(xmlDoc, folderSecurityNode, "error", fs.error);
                }
            }

            OutputXml.AddXmlElement(xmlDoc, computerElement, "processorName", e.ProcessorName);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "CPU", e.Cpu);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "CpuCount", e.CpuCount);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "CpuCoreCount", e.CpuCoreCount);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "RAM", e.Ram);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "System_Eventlog", e.EventLogSystem);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "Application_Eventlog", e.EventLogApp);

            XmlElement eventsNode = xmlDoc.CreateElement("Logon_Events");
            computerElement.AppendChild(eventsNode);

            // Each logon entry is written inside its own try, so one bad entry is skipped without
            // losing the rest. The event element is appended before its fields, so a failure part
            // way through leaves a partly filled event.
            foreach (string s in e.eventlogLogons.Keys)
            {
                try
                {
                    EventlogLogon elvl = (EventlogLogon)e.eventlogLogons[s];

                    XmlElement eventNode = xmlDoc.CreateElement("event");
                    eventsNode.AppendChild(eventNode);

                    OutputXml.AddXmlElement(xmlDoc, eventNode, "accountDomain", elvl.accountDomain);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "accountName", elvl.accountName);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "authPackage", elvl.authPackage);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "count", elvl.count);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "countLastDay", elvl.countLastDay);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "countLastWeek", elvl.countLastWeek);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "eventId", elvl.eventId);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "logonProcess", elvl.logonProcess);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "logonType", elvl.logonType);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "newestTime", elvl.newestTime);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "oldestTime", elvl.oldestTime);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "processName", elvl.processName);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "sourceAddress", elvl.sourceAddress);
                    OutputXml.AddXmlElement(xmlDoc, eventNode, "message", elvl.message);
                }
                catch
                {
                    // silently fail and continue
                }

            }

            OutputXml.AddXmlElement(xmlDoc, computerElement, "Scheduled_Tasks", e.SchedTasks);

            XmlElement drives = xmlDoc.CreateElement("disks");
            computerElement.AppendChild(drives);
            foreach (MyDisk d in e.Disks)
            {
                XmlElement diskNode = xmlDoc.CreateElement("disk");
                drives.AppendChild(diskNode);

                OutputXml.AddXmlElement(xmlDoc, diskNode, "drive", d.drive);
                OutputXml.AddXmlElement(xmlDoc, diskNode, "totalGB", d.totalGB);
                OutputXml.AddXmlElement(xmlDoc, diskNode, "availGB", d.availGB);
                OutputXml.AddXmlElement(xmlDoc, diskNode, "volumeSerialNumber", d.volumeSerialNumber);
            }

            XmlElement memoryBanksNode = xmlDoc.CreateElement("MemoryBanks");
            computerElement.AppendChild(memoryBanksNode);
            foreach (MyMemoryBank m in e.MemoryBanks)
            {
                XmlElement bankNode = xmlDoc.CreateElement("MemoryBank");
                memoryBanksNode.AppendChild(bankNode);
                OutputXml.AddXmlElement(xmlDoc, bankNode, "name", m.name);
                OutputXml.AddXmlElement(xmlDoc, bankNode, "form", m.form);
                OutputXml.AddXmlElement(xmlDoc, bankNode, "detail", m.detail);
                OutputXml.AddXmlElement(xmlDoc, bankNode, "size", m.size);
                OutputXml.AddXmlElement(xmlDoc, bankNode, "speed", m.speed);
                OutputXml.AddXmlElement(xmlDoc, bankNode, "available", m.available);
            }

            XmlElement cpus = xmlDoc.CreateElement("CPUs");
            computerElement.AppendChild(cpus);
            foreach (MyCpu m in e.Cpus)
            {
                XmlElement cpuNode = xmlDoc.CreateElement("CPU");
                cpus.AppendChild(cpuNode);
                OutputXml.AddXmlElement(xmlDoc, cpuNode, "name", m.name);
                OutputXml.AddXmlElement(xmlDoc, cpuNode, "tag", m.tag);
                OutputXml.AddXmlElement(xmlDoc, cpuNode, "cores", m.cores);
                OutputXml.AddXmlElement(xmlDoc, cpuNode, "maxclockspeed", m.maxClockSpeed);
                OutputXml.AddXmlElement(xmlDoc, cpuNode, "architecture", m.architecture);
            }

            XmlElement slots = xmlDoc.CreateElement("SystemSlots");
            computerElement.AppendChild(slots);
            foreach (MySystemSlot m in e.SystemSlots)
            {
                XmlElement slotNode = xmlDoc.CreateElement("SystemSlot");
                slots.AppendChild(slotNode);
                OutputXml.AddXmlElement(xmlDoc, slotNode, "name", m.name);
                OutputXml.AddXmlElement(xmlDoc, slotNode, "slot", m.slot);
                OutputXml.AddXmlElement(xmlDoc, slotNode, "status", m.status);
                OutputXml.AddXmlElement(xmlDoc, slotNode, "usage", m.usage);
            }


            XmlElement nics = xmlDoc.CreateElement("NICs");
            computerElement.AppendChild(nics);
            foreach (MyNic m in e.Nics)
            {
                XmlElement nicNode = xmlDoc.CreateElement("NIC");
                nics.AppendChild(nicNode);
                OutputXml.AddXmlElement(xmlDoc, nicNode, "Caption", m.caption);
                OutputXml.AddXmlElement(xmlDoc, nicNode, "IpAddresses", m.ipAddresses);
                OutputXml.AddXmlElement(xmlDoc, nicNode, "MacAddress", m.macAddress);
                OutputXml.AddXmlElement(xmlDoc, nicNode, "ServiceName", m.serviceName);
                OutputXml.AddXmlElement(xmlDoc, nicNode, "Gateway", m.gateway);
            }

            XmlElement apps = xmlDoc.CreateElement("apps");
            computerElement.AppendChild(apps);

            // Apps is walked as a dictionary and only its values are written; each value is cast
            // to MyApp.
            IDictionaryEnumerator en = e.Apps.GetEnumerator();
            while (en.MoveNext())
            {
                MyApp m = (MyApp)en.Value;

                XmlElement appNode = xmlDoc.CreateElement("app");
                apps.AppendChild(appNode);
                OutputXml.AddXmlElement(xmlDoc, appNode, "name", m.name);
                OutputXml.AddXmlElement(xmlDoc, appNode, "version", m.version);
                OutputXml.AddXmlElement(xmlDoc, appNode, "systemcomponent", m.systemComponent);
            }


            // Ports and printers are delegated to AddTcpIpPrinterPortToXml and AddPrinterToXml, so
            // a computer's printers have the same layout as the standalone printer files.
            XmlElement portsNode = xmlDoc.CreateElement("tcpIpPrinterPorts");
            computerElement.AppendChild(portsNode);

            foreach (MyTcpIpPrinterPort p in e.tcpIpPrinterPorts)
                AddTcpIpPrinterPortToXml(xmlDoc, portsNode, p, "tcpIpPrinterPort");

            XmlElement prints = xmlDoc.CreateElement("printers");
            computerElement.AppendChild(prints);

            foreach (MyPrinter p in e.Printers)
                AddPrinterToXml(xmlDoc, prints, p, "printer");

            // The three security-center product lists share one writer and differ only in their
            // wrapper and item element names.
            AddSecurityCenterToXml(xmlDoc, computerElement, "antiVirusProducts", "antiVirusProduct", e.securityCenter.antiVirusList);
            AddSecurityCenterToXml(xmlDoc, computerElement, "antiSpywareProducts", "antiSpywareProduct", e.securityCenter.antiSpywareList);
            AddSecurityCenterToXml(xmlDoc, computerElement, "firewallProducts", "firewallProduct", e.securityCenter.firewallList);

            // Windows Firewall state is written as single values under one windowsFirewall
            // element, not as a list.
            XmlElement firewallNode = xmlDoc.CreateElement("windowsFirewall");
            computerElement.AppendChild(firewallNode);
            OutputXml.AddXmlElement(xmlDoc, firewallNode, "installed", e.securityCenter.windowsFirewallInstalled);
            OutputXml.AddXmlElement(xmlDoc, firewallNode, "domainSettingOn", e.securityCenter.windowsFirewallDomainOn);
            OutputXml.AddXmlElement(xmlDoc, firewallNode, "privateSettingOn", e.securityCenter.windowsFirewallPrivateOn);
            OutputXml.AddXmlElement(xmlDoc, firewallNode, "publicSettingOn", e.securityCenter.windowsFirewallPublicOn);
            OutputXml.AddXmlElement(xmlDoc, firewallNode, "gpDetected", e.securityCenter.windowsFirewallGpDetected);
            OutputXml.AddXmlElement(xmlDoc, firewallNode, "gpDomainOn", e.securityCenter.windowsFirewallGpDomainOn);
            OutputXml.AddXmlElement(xmlDoc, firewallNode, "gpStandardOn", e.securityCenter.windowsFirewallGpStandardOn);

            OutputXml.AddXmlElement(xmlDoc, computerElement, "description", e.Description);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "location", e.Location);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "distinguishedname", e.DistinguishedName);

            XmlElement svcesNode = xmlDoc.CreateElement("services");
            computerElement.AppendChild(svcesNode);
            foreach (MyService m in e.Services)
            {
                XmlElement svcNode = xmlDoc.CreateElement("service");
                svcesNode.AppendChild(svcNode);

                OutputXml.AddXmlElement(xmlDoc, svcNode, "name", m.name);
                OutputXml.AddXmlElement(xmlDoc, svcNode, "displayName", m.displayName);
                OutputXml.AddXmlElement(xmlDoc, svcNode, "startName", m.startName);
                OutputXml.AddXmlElement(xmlDoc, svcNode, "startMode", m.startMode);
                OutputXml.AddXmlElement(xmlDoc, svcNode, "started", m.started);
            }

            // The hyperv element is always written; hostName and guestList are added only for a
            // host that has at least one guest.
            XmlElement hypervNode = xmlDoc.CreateElement("hyperv");
            computerElement.AppendChild(hypervNode);

            if (e.hypervHost != null && e.hypervHost.guestList.Count > 0)
            {
                XmlElement hostNameNode = xmlDoc.CreateElement("hostName");
                hypervNode.AppendChild(hostNameNode);
                XmlText hostNameText = xmlDoc.CreateTextNode(e.hypervHost.hostName);
                hostNameNode.AppendChild(hostNameText);

                XmlElement guestListNode = xmlDoc.CreateElement("guestList");
                hypervNode.AppendChild(guestListNode);
                foreach (HyperVGuest g in e.hypervHost.guestList)
                {
                    XmlElement guestNode = xmlDoc.CreateElement("guest");
                    guestListNode.AppendChild(guestNode);

                    OutputXml.AddXmlElement(xmlDoc, guestNode, "name", g.name);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "elementName", g.elementName);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "enabledState", g.enabledState);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "creationTime", g.creationTime);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "guestOperatingSystem", g.guestOperatingSystem);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "healthState", g.healthState);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "heartbeat", g.heartbeat);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "memoryAvailable", g.memoryAvailable);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "memoryUsage", g.memoryUsage);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "notes", g.notes);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "numberOfProcessors", g.numberOfProcessors);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "operationalStatus", g.operationalStatus);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "processorLoad", g.processorLoad);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "processorLoadHistory", g.processorLoadHistory);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "statusDescriptions", g.statusDescriptions);
                    OutputXml.AddXmlElement(xmlDoc, guestNode, "uptime", g.uptime);

                    XmlElement exchangeItemsNode = xmlDoc.CreateElement("guestIntrinsicExchangeItems");
                    guestNode.AppendChild(exchangeItemsNode);
                    // Each exchange item's key is passed as the element name and its value as the
                    // text.
                    foreach (KeyValuePair<string, string> kvp in g.guestIntrinsicExchangeItems)
                    {
                        OutputXml.AddXmlElement(xmlDoc, exchangeItemsNode, kvp.Key, kvp.Value);
                    }
                }
            }

            XmlElement videoNode = xmlDoc.CreateElement("videocontrollers");
            computerElement.AppendChild(videoNode);
            foreach (MyVideoController m in e.videoControllers)
            {
                XmlElement vidNode = xmlDoc.CreateElement("videocontroller");
                videoNode.AppendChild(vidNode);

                OutputXml.AddXmlElement(xmlDoc, vidNode, "name", m.name);
                OutputXml.AddXmlElement(xmlDoc, vidNode, "caption", m.caption);
            }

            XmlElement driversNode = xmlDoc.CreateElement("drivers");
            computerElement.AppendChild(driversNode);
            foreach (MyDriver m in e.drivers)
            {
                XmlElement driverNode = xmlDoc.CreateElement("driver");
                driversNode.AppendChild(driverNode);

                OutputXml.AddXmlElement(xmlDoc, driverNode, "devicename", m.deviceName);
                OutputXml.AddXmlElement(xmlDoc, driverNode, "date", m.driverDate);
                OutputXml.AddXmlElement(xmlDoc, driverNode, "description", m.description);
                OutputXml.AddXmlElement(xmlDoc, driverNode, "deviceclass", m.deviceClass);
                OutputXml.AddXmlElement(xmlDoc, driverNode, "issigned", m.isSigned);
                OutputXml.AddXmlElement(xmlDoc, driverNode, "signer", m.signer);
                OutputXml.AddXmlElement(xmlDoc, driverNode, "manufacturer", m.manufacturer);
                OutputXml.AddXmlElement(xmlDoc, driverNode, "providerName", m.providerName);
                OutputXml.AddXmlElement(xmlDoc, driverNode, "version", m.version);
            }

            OutputXml.AddXmlElement(xmlDoc, computerElement, "directxversion", e.directXVersion);
            OutputXml.AddXmlElement(xmlDoc, computerElement, "sse2support", e.sse2Support);

            XmlElement physicalDisksNode = xmlDoc.CreateElement("physicalDisks");
            computerElement.AppendChild(physicalDisksNode);
            foreach (MyPhysicalDisk m in e.physicalDisks)
            {
                XmlElement pDiskNode = xmlDoc.CreateElement("physicalDisk");
                physicalDisksNode.AppendChild(pDiskNode);

                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "caption", m.caption);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "configManagerErrorCode", m.configManagerErrorCode);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "deviceID", m.deviceID);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "index", m.diskIndex);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "mediaType", m.mediaType);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "model", m.model);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "name", m.name);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "partitions", m.partitions);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "serialNumber", m.serialNumber);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "size", m.size);
                OutputXml.AddXmlElement(xmlDoc, pDiskNode, "status", m.status);
            }
        }

        /// <summary>
        /// Writes one security-center list as a wrapper named node1 holding one node2 child per
        /// product, e.g. antiVirusProducts with antiVirusProduct items. An empty list gives an
        /// empty wrapper.
        /// </summary>
        public static void AddSecurityCenterToXml(XmlDocument xmlDoc, XmlElement parentNode, string node1, string node2, List<MySecurityCenter> list)
        {
            XmlElement nsecNode = xmlDoc.CreateElement(node1);
            parentNode.AppendChild(nsecNode);
            foreach (MySecurityCenter m in list)
            {
                XmlElement secNode = xmlDoc.CreateElement(node2);
                nsecNode.AppendChild(secNode);

                OutputXml.AddXmlElement(xmlDoc, secNode, "name", m.Name);
                OutputXml.AddXmlElement(xmlDoc, secNode, "type", m.Type);
                OutputXml.AddXmlElement(xmlDoc, secNode, "exePath", m.ExePath);
                OutputXml.AddXmlElement(xmlDoc, secNode, "enabled", m.IsEnabled);
                OutputXml.AddXmlElement(xmlDoc, secNode, "upToDate", m.UpToDate);
            }
        }

        /// <summary>
        /// Appends one printer under tag to parent, with the same fields and alert list, in the
        /// same order, that PrinterXmlToDisk writes to its own file.
        /// </summary>
        public static void AddPrinterToXml(XmlDocument xmlDoc, XmlElement parent, MyPrinter p, string tag)
        {
            XmlElement printerElement = xmlDoc.CreateElement(tag);
            parent.AppendChild(printerElement);

            OutputXml.AddXmlElement(xmlDoc, printerElement, "comment", p.comment);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "description", p.description);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "location", p.location);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "manufacturer", p.manufacturer);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "model", p.model);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "modelNumber", p.modelNumber);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "name", p.name);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "server", p.server);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "shareName", p.shareName);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "attributes", p.attributes);
            OutputXml.AddXmlElement(xmlDoc, printerElement, "portName", p.portName);

            XmlElement alertsNode = xmlDoc.CreateElement("alertList");
            printerElement.AppendChild(alertsNode);
            foreach (string s in p.alertList)
                OutputXml.AddXmlElement(xmlDoc, alertsNode, "alert", s);
        }

        /// <summary>
        /// Appends one TCP/IP printer port under tag with its description, name, host address, port
        /// number and protocol.
        /// </summary>
        public static void AddTcpIpPrinterPortToXml(XmlDocument xmlDoc, XmlElement parent, MyTcpIpPrinterPort p, string tag)
        {
            XmlElement portElement = xmlDoc.CreateElement(tag);
            parent.AppendChild(portElement);

            OutputXml.AddXmlElement(xmlDoc, portElement, "description", p.description);
            OutputXml.AddXmlElement(xmlDoc, portElement, "name", p.name);
            OutputXml.AddXmlElement(xmlDoc, portElement, "hostAddress", p.hostAddress);
            OutputXml.AddXmlElement(xmlDoc, portElement, "portNumber", p.portNumber);
            OutputXml.AddXmlElement(xmlDoc, portElement, "protocol", p.protocol);
        }

        /// <summary>
        /// Writes domain-report.txt with "." as its folder. The report holds a domaincount line,
        /// then for each domain a line domain:&lt;name&gt;:&lt;computers&gt;:&lt;both WMI and
        /// remote registry work&gt;:&lt;WMI fails&gt;:&lt;remote registry fails&gt;, followed by
        /// computer:&lt;domain&gt;:&lt;name&gt;:&lt;WMI&gt;:&lt;remote registry&gt; lines. Errors
        /// are swallowed.
        /// </summary>
        public static void CreateReportFiles()
        {
            string s = "";
            try
            {
                s += "domaincount:" + domainList.Count + Environment.NewLine;
                foreach (MyDomain d in domainList)
                {
                    int rrtotal = 0;
                    int wmiwin32total = 0;
                    int wmiRegistryWin32Total = 0;
                    int remoteRegistryTotal = 0;
                    string s2 = "";
                    foreach (ComputerWorker e in d.computerList)
                    {
                        s2 += "computer:" + d.name + ":" + e.Name + ":" + e.WmiWorks + ":" + e.RemoteRegistryWorks + Environment.NewLine;
                        if (!e.WmiWorks)
                            wmiwin32total++;
                        if (!e.WmiRegistryWorks)
                            wmiRegistryWin32Total++;
                        if (!e.RemoteRegistryWorks)
                            remoteRegistryTotal++;
                        if (e.RemoteRegistryWorks && e.WmiWorks)
                            rrtotal++;
                    }
                    s += "domain:" + d.name + ":" + d.computerList.Count + ":" + rrtotal + ":" + wmiwin32total + ":" + remoteRegistryTotal + Environment.NewLine;
                    s += s2;
                }
                if (s != "")
                    MyUtility.QuickLog(s, ".", "domain-report.txt");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Aborts every collector thread through NetworkDetective.CleanThreadAbort and asks each
        /// pooled computer worker to stop. Only then does it abort the computers thread, the one
        /// waiting on those workers. Each failure is swallowed so the remaining threads still get
        /// stopped.
        /// </summary>
        public static void StopEverything()
        {
            try
            {
                NetworkDetective.CleanThreadAbort(gpThread);
                NetworkDetective.CleanThreadAbort(ouThread);
                NetworkDetective.CleanThreadAbort(networkThread);
                NetworkDetective.CleanThreadAbort(usersThread);
                NetworkDetective.CleanThreadAbort(serviceThread);
                NetworkDetective.CleanThreadAbort(exThread);
                NetworkDetective.CleanThreadAbort(tsThread);
                NetworkDetective.CleanThreadAbort(groupsThread);
                NetworkDetective.CleanThreadAbort(dcThread);
                NetworkDetective.CleanThreadAbort(passwordSettingsThread);
                try
                {
                    foreach (ComputerThread i in _threadPool)
                    {
                        i.StopWork();
                    }
                }
                catch
                {

                }
                NetworkDetective.CleanThreadAbort(computersThread);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hands out the next wanted computer of computersCollection as a new ComputerWorker
        /// through e, or null when collection is cancelled or every entry has been taken. Entries
        /// outside the wanted OUs are passed over and counted as finished for the status line. The
        /// scan runs under _requestLock, so concurrent callers never get the same entry.
        /// </summary>
        public static void GetNextComputer(ref ComputerWorker e)
        {
            e = null;

            // Cancellation is checked before taking the lock, so once collection is cancelled
            // every caller gets null straight away.
            if (NetworkDetective.cancelCollection)
                return;

            lock (_requestLock)
            {
                try
                {
                    while (nextComputer < computersCollection.Count)
                    {
                        SearchResult r = computersCollection[nextComputer];

                        string distinguishedName = MyUtility.GetStringFromProperty(r.Properties, "distinguishedname");
                        if (!WantedOu(distinguishedName, "Computer"))
                        {
                            UpdateAdStatusBar();
                            nextComputer++;
                            e = null;
                            continue;
                        }

                        e = new ComputerWorker();
                        e.Name = MyUtility.GetStringFromProperty(r.Properties, "name");
                        e.Os = MyUtility.GetStringFromProperty(r.Properties, "operatingsystem");
                        e.Description = MyUtility.GetStringFromProperty(r.Properties, "description");
                        e.Location = MyUtility.GetStringFromProperty(r.Properties, "location");
                        e.DistinguishedName = distinguishedName;

                        e.LastLogon = "<never>";
                        if (r.Properties.Contains("lastLogon"))
                        {
                            e.LastLogon = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastLogon"][0])).ToString();
                            e.lastLogonForDb = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastLogon"][0]));
                        }

                        e.LastLogonTimestamp = "<never>";
                        if (r.Properties.Contains("lastlogontimestamp"))
                        {
                            e.LastLogonTimestamp = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastlogontimestamp"][0])).ToString();
                            e.lastLogonTimestampForDb = DateTime.FromFileTime(Convert.ToInt64(r.Properties["lastlogontimestamp"][0]));
                        }

                        // The file is named after the entry's index in the search results rather
                        // than a running count, so skipped computers leave gaps: if only entries 0
                        // and 2 are wanted, the files are computers\0.dat and computers\2.dat.
                        e.XmlFileName = dpath + "\\computers\\" + nextComputer + ".dat";
                        e.domainId = currentDomainId;
                        // Advanced before leaving the loop, so the next caller starts at the
                        // following entry.
                        nextComputer++;
                        break;
                    }
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Writes one printer as a standalone element named tag to fname. It holds eleven text
        /// fields, then an alertList wrapper with one alert element per entry.
        /// </summary>
        public static void PrinterXmlToDisk(string fname, MyPrinter p, string tag)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement printerNode = xmlDoc.CreateElement(tag);

            XmlElement pnNode = xmlDoc.CreateElement("comment");
            printerNode.AppendChild(pnNode);
            XmlText pnText = xmlDoc.CreateTextNode(p.comment);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("description");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.description);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("location");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.location);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("manufacturer");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.manufacturer);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("model");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.model);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("modelNumber");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.modelNumber);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("name");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.name);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("server");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.server);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("shareName");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.shareName);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("attributes");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.attributes);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("portName");
            printerNode.AppendChild(pnNode);
            pnText = xmlDoc.CreateTextNode(p.portName);
            pnNode.AppendChild(pnText);

            pnNode = xmlDoc.CreateElement("alertList");
            printerNode.AppendChild(pnNode);
            foreach (string s in p.alertList)
            {
                XmlElement alertNode = xmlDoc.CreateElement("alert");
                pnNode.AppendChild(alertNode);
                pnText = xmlDoc.CreateTextNode(s);
                alertNode.AppendChild(pnText);
            }
            NetworkDetective.WriteData(fname, printerNode.OuterXml);
        }

        /// <summary>
        /// Writes one computer to the file GetNextComputer assigned in XmlFileName.
        /// AddComputerToXml is called with an empty tag, so the fields go directly under the
        /// element named tag.
        /// </summary>
        public static void ComputerXmlToDisk(ComputerWorker e, string tag)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement computerElement = xmlDoc.CreateElement(tag);
            AddComputerToXml(xmlDoc, computerElement, e, "");
            NetworkDetective.WriteData(e.XmlFileName, computerElement.OuterXml);
        }

        /// <summary>
        /// Shorthand for the comma-delimited overload; type only labels the debug line.
        /// </summary>
        public static bool WantedOu(string stringToParse, string type)
        {
            return WantedOu(stringToParse, ',', type);
        }

        /// <summary>
        /// Turns a lowercased DN fragment into a top-down path. The cn= and ou= prefixes are
        /// removed, the pieces are split on commas, reversed and joined with "/":
        /// cn=pc1,ou=desk,ou=east gives east/desk/pc1. Only lowercase prefixes are removed, which
        /// is why WantedOu lowercases first. An empty input gives "".
        /// </summary>
        public static string OuToPath(string ou)
        {
            string ouPath = "";
            try
            {
                ouPath = ou.Replace("cn=", string.Empty);
                ouPath = ouPath.Replace("ou=", string.Empty);

                if (ou == "") return "";

                string[] split = ouPath.Split(new char[] { ',' });
                List<string> lstring = new List<string>(split);
                lstring.Reverse();
                ouPath = string.Join("/", lstring.ToArray());
            }
            catch
            {
            }
            return ouPath;

        }

        /// <summary>
        /// Decides whether a DN lies within one of wantedOuList's paths; with an empty list
        /// everything is wanted. The lowercased DN, cut before ",dc", becomes a path. It matches an
        /// entry that equals it, or one it starts with followed by "/": east matches east and
        /// east/desk/pc1 but not eastside/pc1. If nothing matches, the same test runs on the part
        /// after the first comma, the parent path.
        /// </summary>
        public static bool WantedOu(string stringToParse, char delim, string type)
        {
            if (wantedOuList.Count > 0)
            {
                // The lock covers both the matching and the OuTestOutput append, so lines from
                // concurrent collectors do not interleave in the OU results file.
                lock (ouLock)
                {
                    string debugText = "dn=" + stringToParse + "\tdelim=" + delim + "\ttype=" + type;
                    string dn = "";
                    // For CN=PC1,OU=Desk,OU=East,DC=corp,DC=local this step gives
                    // cn=pc1,ou=desk,ou=east, which OuToPath turns into east/desk/pc1.
                    dn = MyUtility.GetStringBefore(stringToParse.ToLower(), ",dc");
                    dn = OuToPath(dn);
                    debugText += "\tou=" + dn;

                    foreach (string s in wantedOuList)
                    {
                        string parseThis = s;
                        string parseThisAppend = parseThis + "/";

                        // The "/" suffix makes a match stop at path boundaries, so a wanted "east"
                        // never matches a sibling named "eastside".
                        if (dn.StartsWith(parseThisAppend) || dn == parseThis)
                        {
                            debugText += "\tmatch=" + parseThis;
                            OuTestOutput(debugText, true);
                            return true;
                        }
                    }

                    // The second pass drops the object's own RDN and tests its parent path: for
                    // the DN above it tests east/desk.
                    dn = MyUtility.GetStringBetween(stringToParse.ToLower(), ",", ",dc");
                    dn = OuToPath(dn);
                    foreach (string s in wantedOuList)
                    {
                        string parseThis = s;
                        string parseThisAppend = parseThis + "/";

                        if (dn.StartsWith(parseThisAppend) || dn == parseThis)
                        {
                            debugText += "\tmatch=" + parseThis;
                            OuTestOutput(debugText, true);
                            return true;
                        }
                    }
                    OuTestOutput(debugText, false);
                    return false;
                }
            }
            else
                return true;
        }

        /// <summary>
        /// Appends "wanted=True" or "wanted=False", a tab and the debug text as one line to
        /// NetworkDetective.ouresults. Any I/O failure is ignored so the OU check still returns its
        /// result.
        /// </summary>
        public static void OuTestOutput(string output, bool wanted)
        {
            try
            {
                File.AppendAllText(NetworkDetective.ouresults, "wanted=" + wanted.ToString() + "\t" + output + Environment.NewLine);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds WMI connection options with impersonation, enabled privileges and packet-privacy
        /// (encrypted) authentication. Stored credentials are set only when user and password are
        /// both present and forceSkipCreds is false. A user name without a backslash is qualified
        /// with credsDomain when that is set: admin with CORP gives CORP\admin.
        /// </summary>
        public static ConnectionOptions GetConnectionOptionsForWmi(bool forceSkipCreds)
        {
            ConnectionOptions co = new ConnectionOptions();
            co.Impersonation = ImpersonationLevel.Impersonate;
            co.EnablePrivileges = true;
            co.Authentication = AuthenticationLevel.PacketPrivacy;

            if (NetworkDetective.credsUser != "" && NetworkDetective.credsPwd != "" && ! forceSkipCreds)
            {
                if (NetworkDetective.credsUser.Contains("\\"))
                    co.Username = NetworkDetective.credsUser;
                else if (NetworkDetective.credsDomain != "")
                    co.Username = NetworkDetective.credsDomain + "\\" + NetworkDetective.credsUser;
                else
                    co.Username = NetworkDetective.credsUser;

                co.Password = NetworkDetective.credsPwd;
            }

            return co;
        }

        /// <summary>
        /// Connects a ManagementScope to path and returns whether it connected; ms and co hold the
        /// last attempt. If the credentialed attempt fails because WMI rejects credentials on local
        /// connections (the message contains "for local connections"), it retries once as the
        /// current user. Any other failure returns false, with the message in errMsg.
        /// </summary>
        public static bool GetWmiScope(string path, ref ManagementScope ms, ref ConnectionOptions co, ref string errMsg)
        {
            bool forceSkipCreds = false;
            bool everythingConnected = false;
            errMsg = "";

            try
            {
                co = GetConnectionOptionsForWmi(false);

                ms = new ManagementScope(path, co);
                ms.Connect();
                everythingConnected = true;
            }
            catch(Exception e)
            {
                // The message is lowercased before the test, so the check does not depend on the
                // exception message's capitalization.
                if (e.Message.ToLower().Contains("for local connections"))
                    forceSkipCreds = true;
                else
                    errMsg = e.Message;

            }

            if (forceSkipCreds)
            {
                try
                {
                    co = GetConnectionOptionsForWmi(true);

                    ms = new ManagementScope(path, co);
                    ms.Connect();
                    everythingConnected = true;
                }
                catch(Exception e)
                {
                    errMsg = "After retrying without creds since on local machine, error: " + e.Message;
                }
            }

            return everythingConnected;
        }

        /// <summary>
        /// Records each fine-grained password settings object with its name, its maximum password
        /// age as returned text, and the DNs it applies to joined with ";". Each becomes
        /// passwordsettings\N.dat and a passwordsettings row. Unlike the other directory collectors
        /// it applies no OU filter, so every such object in the domain is kept.
        /// </summary>
        private static void GetPasswordSettingContainer()
        {
            try
            {
                DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                DirectorySearcher s = new DirectorySearcher(root);
                s.Filter = "(|(objectClass=msDS-PasswordSettings))";
                s.PropertiesToLoad.Add("name");
                s.PropertiesToLoad.Add("msds-psoappliesto");
                s.PropertiesToLoad.Add("msds-maximumpasswordage");
                s.PropertiesToLoad.Add("distinguishedname");
                s.PageSize = 1000;
                s.ClientTimeout = new TimeSpan(0, 30, 0);

                SearchResultCollection pwdCollection = s.FindAll();

                int count2 = 1;
                foreach (SearchResult r in pwdCollection)
                {
                    string distinguishedName = MyUtility.GetStringFromProperty(r.Properties, "distinguishedname");

                    MyPasswordSetting mypwd = new MyPasswordSetting();
                    mypwd.distinguishedname = distinguishedName;
                    mypwd.name = MyUtility.GetStringFromProperty(r.Properties, "name");
                    mypwd.maximumpasswordage = MyUtility.GetStringFromProperty(r.Properties, "msds-maximumpasswordage");
                    mypwd.appliesTo = MyUtility.GetStringListFromProperty(r.Properties, "msds-psoappliesto");
                    
                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement el = xmlDoc.CreateElement("row");

                    XmlElement el2 = xmlDoc.CreateElement("name");
                    el.AppendChild(el2);
                    XmlText t = xmlDoc.CreateTextNode(mypwd.name);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("distinguishedname");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(mypwd.distinguishedname);
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("maximumpasswordage");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(mypwd.maximumpasswordage ?? "");
                    el2.AppendChild(t);

                    el2 = xmlDoc.CreateElement("appliesto");
                    el.AppendChild(el2);
                    t = xmlDoc.CreateTextNode(String.Join(";", mypwd.appliesTo.ToArray()) ?? "");
                    el2.AppendChild(t);

                    NetworkDetective.WriteData(dpath + "\\passwordsettings\\" + count2++ + ".dat", el.OuterXml);

                    Dictionary<string, string> fields = new Dictionary<string, string>();
                    fields.Add("domainId", currentDomainId.ToString());
                    fields.Add("distinguishedname", mypwd.distinguishedname);
                    fields.Add("maximumpasswordage", mypwd.maximumpasswordage);
                    fields.Add("appliesto", String.Join(";", mypwd.appliesTo.ToArray()));

                    NetworkDetective.ndfSql.FieldsToDatabase("passwordsettings", fields);
                }

            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("GetPasswordSettingContainer: " + e.ToString());
            }

            NetworkDetective.WriteToMainLog("DC Password Setting thread finished.");
        }

        /// <summary>
        /// For every wanted domain, searches all computer objects for dnshostname. Each host name,
        /// and each address it resolves to in DNS, is added to NetworkDetective.adComputers unless
        /// already present. It then sets adComputersFinished. It applies the same wanted-domain
        /// checks as GetData and sets the same shared current-domain fields, so it must finish
        /// before GetData's per-domain loop sets them again.
        /// </summary>
        public static void BuildDomainComputerList(SearchResultCollection forestPartitionList)
        {
            MyUtility.SendMessageToGUI(NetworkDetective._guiProcess, "AD:Building computer list for wanted domains...");
            NetworkDetective.WriteToMainLog("Building computer list for all wanted domains:");

            int computerCount = 0;
            foreach (SearchResult domain in forestPartitionList)
            {
                string dnsRoot = domain.Properties["dnsroot"][0].ToString();
                string ncName = domain.Properties["ncname"][0].ToString();
                string ldapServer = "LDAP://" + (adDc != "" ? adDc : dnsRoot) + "/" + ncName;

                NetworkDetective.WriteToMainLog("Found domain '" + dnsRoot + "'.", 3);
                NetworkDetective.WriteToMainLog("LDAP Server: '" + ldapServer + "'.", 3);

                // These are the same two wanted-domain checks GetData applies, so both walks keep
                // the same set of domains.
                if (NetworkDetective.adDomainList.Count > 0)
                {
                    if (!NetworkDetective.adDomainList.Contains(dnsRoot.ToLower()))
                    {
                        NetworkDetective.WriteToMainLog("This domain is not in our wanted list. Skipping.", 3);
                        continue;
                    }
                }

                if (NetworkDetective.wantedDomains.Count > 0)
                {
                    bool skip = true;
                    foreach (WantedDomain w in NetworkDetective.wantedDomains)
                    {
                        WantedDomain wantedDomain = w;
                        if (dnsRoot.ToLower() == wantedDomain.domainName)
                        {
                            wantedOuList = wantedDomain.ouList;
                            skip = false;
                            break;
                        }
                    }
                    if (skip)
                    {
                        NetworkDetective.WriteToMainLog("This domain is not in our wanted list. Skipping.", 3);
                        continue;
                    }
                }

                // These shared fields are changed here too, which is why this method has to finish
                // before any collector thread starts.
                currentDomainLdapServer = ldapServer;
                currentNcName = ncName;

                try
                {
                    if (adUser != "" && adPwd != "")
                        currentContext = new DirectoryContext(DirectoryContextType.Domain, dnsRoot, adUser, adPwd);
                    else
                        currentContext = new DirectoryContext(DirectoryContextType.Domain, dnsRoot);
                }
                catch (Exception)
                {
                    currentContext = null;
                }

                NetworkDetective.WriteToMainLog("Current Directory Context: " + dnsRoot, 3);
                NetworkDetective.WriteToMainLog("Getting DNS hostnames for computers in domain...", 3);

                try
                {
                    DirectoryEntry root = Utility.DomainController.DcUtilities.GetDirectoryEntry(currentDomainLdapServer, "", adUser, adPwd);
                    DirectorySearcher s = new DirectorySearcher(root);
                    s.Filter = "(objectClass=computer)";
                    s.PropertiesToLoad.Add("dnshostname");
                    s.PageSize = 1000;
                    s.ClientTimeout = new TimeSpan(0, 30, 0);

                    computersCollection = s.FindAll();

                    NetworkDetective.WriteToMainLog("Computers in Domain: " + computersCollection.Count.ToString() + " computers.", 3);
                    NetworkDetective.WriteToMainLog("This count does not represent those that will be filtered by OU if that parameter was given.", 3);

                    NetworkDetective.WriteToMainLog("Getting IP Addresses for computers...", 3);
                    // computerCount adds raw search sizes, before any OU filtering and including
                    // computers that have no host name.
                    computerCount += computersCollection.Count;

                    for (int x = 0; x < computersCollection.Count; x++)
                    {
                        try
                        {
                            SearchResult r = computersCollection[x];
                            ResultPropertyValueCollection rc = r.Properties["dnshostname"];
                            string dnshostname = "";
                            // Only the first dnshostname value is used. A computer without one is
                            // skipped for both name and addresses.
                            foreach (Object o in rc)
                            {
                                dnshostname = o.ToString();
                                break;
                            }

                            if (dnshostname == "")
                            {
                                continue;
                            }

                            // Contains keeps each name or address once, even when several
                            // computers resolve to the same address.
                            if (!NetworkDetective.adComputers.Contains(dnshostname))
                                NetworkDetective.adComputers.Add(dnshostname);

                            // A name that fails to resolve throws into the per-computer catch,
                            // after its host name has already been added.
                            IPAddress[] addresslist = Dns.GetHostAddresses(dnshostname);
                            foreach (IPAddress theaddress in addresslist)
                            {
                                string ip = theaddress.ToString();

                                if (!NetworkDetective.adComputers.Contains(ip))
                                    NetworkDetective.adComputers.Add(ip);
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                catch (Exception ee)
                {
                    NetworkDetective.WriteToMainLog("BuildDomainComputerList: " + ee.ToString());
                }
            }

            NetworkDetective.WriteToMainLog("Total computers in all domains: " + computerCount, 3);
            // The flag is set even when some domains failed, so it marks the end of the walk
            // rather than its success.
            NetworkDetective.adComputersFinished = true;
        }
    }
}
