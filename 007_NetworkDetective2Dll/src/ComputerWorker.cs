/*
 * Gathers one computer's inventory into public fields and lists that callers read once GetData
 * returns. GetData decides whether the target is the machine running this code, opens a WMI scope,
 * prefers registry reads through the WMI registry class and falls back to the remote registry. It
 * then runs GetComputersDetails, ExtraLocalCollection, the local-only account, profile, encryption
 * and file searches, and the event log reads, and signals _localDoneEvent last. All CIMV2 queries
 * share _wmiScopeCimv2, and registry reads use whichever of _wmiRegistry or _remoteBaseKey GetData
 * set up. Nearly every step catches and logs its own exceptions, so a failing source leaves only
 * its own fields at their constructor defaults.
 */
using System;
using System.IO;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Microsoft.Win32.TaskScheduler;
using Microsoft.Win32;
using SQLiteHelper;
using Utility;

namespace NetworkDetective2Dll
{
    /// <summary>
    /// One instance holds one computer's results; the collection methods append to its lists
    /// instead of replacing them, so running them again on the same instance adds entries a second
    /// time.
    /// </summary>
    public class ComputerWorker
    {
        #region Local classes/stuctures
        /// <summary>
        /// Windows access-right bits used to test FileSystemRights values in
        /// GetNetworkSharesFolderSecurity: the low bits are file-specific rights, the 0x10000 to
        /// 0x100000 range holds the standard rights and the top four bits the generic rights.
        /// </summary>
        [Flags]
        private enum Mask : uint
        {
            FileReadData = 0x00000001,
            FileWriteData = 0x00000002,
            FileAppendData = 0x00000004,
            FileReadEA = 0x00000008,
            FileWriteEA = 0x00000010,
            FileExecute = 0x00000020,
            FileDeleteChild = 0x00000040,
            FileReadAttributes = 0x00000080,
            FileWriteAttributes = 0x00000100,
            Delete = 0x00010000,
            ReadControl = 0x00020000,
            WriteDac = 0x00040000,
            WriteOwner = 0x00080000,
            Synchronize = 0x00100000,
            AccessSystemSecurity = 0x01000000,
            MaximumAllowed = 0x02000000,
            GenericAll = 0x10000000,
            GenericExecute = 0x20000000,
            GenericWrite = 0x40000000,
            GenericRead = 0x80000000
        }

        /// <summary>
        /// Bits of a Windows access control entry header's flags byte, named as in the Win32
        /// security API.
        /// </summary>
        [Flags]
        private enum AceFlags : int
        {
            ObjectInheritAce = 0x1,
            ContainerInheritAce = 0x2,
            NoPropagateInheritAce = 0x4,
            InheritOnlyAce = 0x8,
            InheritedAce = 0x10
        }

        /// <summary>
        /// Access control entry type codes; 0, 1 and 2 are separate codes, not bits meant to be
        /// combined.
        /// </summary>
        [Flags]
        private enum AceType : int
        {
            AccessAllowed = 0x0,
            AccessDenied = 0x1,
            Audit = 0x2
        }
        #endregion

        #region DLL Import
        /// <summary>
        /// Win32 call that answers for the processor of the machine running this process, not for
        /// the scanned target, which is why ExtraLocalCollection uses it only when localRun is set.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool IsProcessorFeaturePresent(uint ProcessorFeature);

        /// <summary>
        /// Feature codes passed to IsProcessorFeaturePresent by SSE2Supported and PAESupported.
        /// </summary>
        const int PF_XMMI64_INSTRUCTIONS_AVAILABLE = 10;
        const int PF_PAE_ENABLED = 9;
        const int LOGON32_LOGON_INTERACTIVE = 2;
        const int LOGON32_LOGON_NETWORK = 3;
        const int LOGON32_LOGON_NEW_CREDENTIALS = 9;
        const int LOGON32_PROVIDER_DEFAULT = 0;
        const int LOGON32_PROVIDER_WINNT50 = 3;
        const int LOGON32_PROVIDER_WINNT40 = 2;
        const int LOGON32_PROVIDER_WINNT35 = 1;
        #endregion

        /// <summary>
        /// Set by the caller; together with localRun it gates GetLocalUsers, GetUserProfiles,
        /// GetEncryptedDrives and FindHipaaFiles near the end of GetData.
        /// </summary>
        public bool hipaarun = false;

        #region records
        /// <summary>
        /// Both start at -1 and no method here changes them; callers assign them.
        /// </summary>
        public int scanRecordId = -1;
        public int domainId = -1;
        #endregion records

        public string XmlFileName { get { return xmlFileName; } set { xmlFileName = value; } }

        #region Participants
        /// <summary>
        /// Filled from Win32_OperatingSystem.CSName, and rrComputerName from the ComputerName
        /// registry value through the WMI registry; each stays empty when its source fails, and
        /// both are kept apart from Name.
        /// </summary>
        public string wmiComputerName = "";
        public string rrComputerName = "";
        /// <summary>
        /// "True" or "False" text written by SSE2Supported, so it is filled only on a local run.
        /// </summary>
        public string sse2Support = "";
        public DateTime lastLogonForDb = new DateTime();
        public DateTime lastLogonTimestampForDb = new DateTime();
        /// <summary>
        /// Filled by EventlogsViaWmi.GetEventLogLogonEntries in GetComputersEventlogs, which
        /// receives it by ref, unless NetworkDetective.skipLogonEvents is set.
        /// </summary>
        public Dictionary<string, EventlogLogon> eventlogLogons = new Dictionary<string, EventlogLogon>();
        /// <summary>
        /// Starts unsignaled and is set through NetworkDetective.SafeSet as the last step of
        /// GetData, so a waiter is released only after every collection step has returned.
        /// </summary>
        public ManualResetEvent _localDoneEvent = new ManualResetEvent(false);
        public string directXVersion = "";
        public string Description { get { return description; } set { description = value; } }
        string description = "";
        public List<MyPhysicalDisk> physicalDisks = new List<MyPhysicalDisk>();
        public List<MyTcpIpPrinterPort> tcpIpPrinterPorts = new List<MyTcpIpPrinterPort>();
        /// <summary>
        /// WMI registry class obtained through RemoteRegistryViaWmi.GetManagementClass; when it is
        /// non-null, GetData skips the remote registry test and GetRemoteRegistryData reads through
        /// this object rather than _remoteBaseKey.
        /// </summary>
        private ManagementClass _wmiRegistry = null;
        public List<MyVideoController> videoControllers = new List<MyVideoController>();
        public List<MyDriver> drivers = new List<MyDriver>();
        /// <summary>
        /// Set by GetData when the target is this machine or cdfrun is set; it makes scheduled
        /// tasks open under the current user, enables ExtraLocalCollection and the local searches,
        /// and together with cdfrun sends LogWrapper output to the local log.
        /// </summary>
        public bool localRun = false;
        /// <summary>
        /// Forces localRun in GetData and, combined with localRun, makes LogWrapper and
        /// DirectorySearch report progress to the local GUI process.
        /// </summary>
        public bool cdfrun = false;
        private string xmlFileName;
        public HyperVHost hypervHost;
        /// <summary>
        /// Captions in "C:" form of the disks recorded from Win32_LogicalDisk, so the DriveInfo
        /// pass in ExtraLocalCollection adds only drives that WMI did not already report.
        /// </summary>
        private List<string> driveLetters = new List<string>();
        public List<MyLocalProfile> localProfiles = new List<MyLocalProfile>();
        /// <summary>
        /// Full paths of folders carrying the Encrypted attribute, as found by DirectorySearch;
        /// folders below one already recorded are not added.
        /// </summary>
        public List<string> encryptedFolders = new List<string>();
        public List<MyHipaaMailFile> hipaaMailFiles = new List<MyHipaaMailFile>();
        public List<MyHipaaMedicalFile> hipaaMedicalFiles = new List<MyHipaaMedicalFile>();
        /// <summary>
        /// Keyed by the lowercased address, so each address is stored once, together with the first
        /// browser, file and pattern that matched it.
        /// </summary>
        public Dictionary<string, MyHipaaUrl> hipaaUrls = new Dictionary<string, MyHipaaUrl>();
        public List<MyEncryptedDrive> encryptedDrives = new List<MyEncryptedDrive>();
        /// <summary>
        /// Keyed by the lowercased account name; GetLogonSessions looks up session users by the
        /// same lowercased name, so both sides must stay lowercased.
        /// </summary>
        public Dictionary<string, MyLocalAccount> localAccounts = new Dictionary<string, MyLocalAccount>();

        #endregion

        #region nd2 values
        private string location;
        public string Location { get { return location; } set { location = value; } }
        private string distinguishedName;
        public string DistinguishedName { get { return distinguishedName; } set { distinguishedName = value; } }
        private string osVersionFromRegistry;
        public string OsVersionFromRegistry { get { return osVersionFromRegistry; } set { osVersionFromRegistry = value; } }
        /// <summary>
        /// Filled by GetSecurityCenter; its localRun is copied from this object's localRun at the
        /// start of GetData, before any collection runs.
        /// </summary>
        public SecurityCenter securityCenter;
        private string domainRole;
        /// <summary>
        /// Holds a role name mapped from Win32_ComputerSystem.DomainRole, or "Unknown" for codes
        /// outside 0 to 5.
        /// </summary>
        public string DomainRole { get { return domainRole; } set { domainRole = value; } }
        private string workgroup;
        public string Workgroup { get { return workgroup; } set { workgroup = value; } }
        private List<MyPrinter> printers;
        public List<MyPrinter> Printers { get { return printers; } set { printers = value; } }
        private string localDomain;
        /// <summary>
        /// Read from Win32_ComputerSystem.Domain; GetScheduledTasks passes it as the credential
        /// domain for remote task access, so it must be filled before that call runs.
        /// </summary>
        public string LocalDomain { get { return localDomain; } set { localDomain = value; } }
        private string processorName;
        /// <summary>
        /// Read first by the remote registry test in GetData, then read again by whichever registry
        /// path GetRemoteRegistryData takes.
        /// </summary>
        public string ProcessorName { get { return processorName; } set { processorName = value; } }
        private string lastLogonTimestamp;
        public string LastLogonTimestamp { get { return lastLogonTimestamp; } set { lastLogonTimestamp = value; } }
        private string lastLogon;
        public string LastLogon { get { return lastLogon; } set { lastLogon = value; } }
        private string name;
        public string Name { get { return name; } set { name = value; } }
        private string ipAddresses;
        /// <summary>
        /// Comes from mpDNS.GetIps, and dnsEntries from mpDNS.GetEntries, unless
        /// Globals.options.skipComputerDnsLookup is set, in which case both stay empty.
        /// </summary>
        public string IpAddresses { get { return ipAddresses; } set { ipAddresses = value; } }
        private string dnsEntries;
        public string DnsEntries { get { return dnsEntries; } set { dnsEntries = value; } }
        private string os;
        public string Os { get { return os; } set { os = value; } }
        private string cpu;
        public string Cpu { get { return cpu; } set { cpu = value; } }
        private string ram;
        /// <summary>
        /// Total installed memory in megabytes as text, summed from the Win32_PhysicalMemory
        /// capacities.
        /// </summary>
        public string Ram { get { return ram; } set { ram = value; } }
        private string eventLogSystem;
        /// <summary>
        /// Result of EventlogsViaWmi.GetEventLogEntriesLastErrors for the System log; it stays
        /// empty when WMI failed, because GetData skips the event log reads in that case.
        /// </summary>
        public string EventLogSystem { get { return eventLogSystem; } set { eventLogSystem = value; } }
        private string eventLogApp;
        public string EventLogApp { get { return eventLogApp; } set { eventLogApp = value; } }
        private string winUpdate;
        /// <summary>
        /// Automatic update setting name taken from AUOptions through either registry path, or
        /// "&lt;unknown&gt;".
        /// </summary>
        public string WinUpdate { get { return winUpdate; } set { winUpdate = value; } }
        private string schedTasks;
        /// <summary>
        /// Names of the tasks in the scheduler's root folder, each followed by a newline.
        /// </summary>
        public string SchedTasks { get { return schedTasks; } set { schedTasks = value; } }
        private List<MyDisk> disks;
        public List<MyDisk> Disks { get { return disks; } set { disks = value; } }
        private List<MyNetworkShare> shares;
        public List<MyNetworkShare> Shares { get { return shares; } set { shares = value; } }
        private SortedDictionary<string, MyApp> apps;
        /// <summary>
        /// Keyed by display name, so an application listed in both the 32-bit and the 64-bit
        /// uninstall views is kept only once; AddApp decides how the two copies merge.
        /// </summary>
        public SortedDictionary<string, MyApp> Apps { get { return apps; } set { apps = value; } }
        private string serviceTag;
        /// <summary>
        /// SerialNumber of the last Win32_SystemEnclosure instance returned.
        /// </summary>
        public string ServiceTag { get { return serviceTag; } set { serviceTag = value; } }
        private List<MyMemoryBank> memoryBanks;
        public List<MyMemoryBank> MemoryBanks { get { return memoryBanks; } set { memoryBanks = value; } }
        private List<MyCpu> cpus;
        public List<MyCpu> Cpus { get { return cpus; } set { cpus = value; } }
        private string cpuCount;
        /// <summary>
        /// Both counts are set only after the whole Win32_Processor loop completes, so they stay
        /// null when the query throws before that point.
        /// </summary>
        public string CpuCount { get { return cpuCount; } set { cpuCount = value; } }
        private string cpuCoreCount;
        public string CpuCoreCount { get { return cpuCoreCount; } set { cpuCoreCount = value; } }
        private List<MySystemSlot> systemSlots;
        public List<MySystemSlot> SystemSlots { get { return systemSlots; } set { systemSlots = value; } }
        private MyOs operatingSystem;
        public MyOs OperatingSystem { get { return operatingSystem; } set { operatingSystem = value; } }
        private string makeModel;
        public string MakeModel { get { return makeModel; } set { makeModel = value; } }
        private List<MyNic> nics;
        public List<MyNic> Nics { get { return nics; } set { nics = value; } }
        private string windowsKey;
        /// <summary>
        /// Text built by DecodeProductKey from the DigitalProductId registry value, or empty.
        /// </summary>
        public string WindowsKey { get { return windowsKey; } set { windowsKey = value; } }
        private bool _remoteRegistryWorks;
        /// <summary>
        /// Results of GetData's connection tests; WmiWorks in particular gates all WMI collection,
        /// the event log reads, profiles and encrypted drives.
        /// </summary>
        public bool RemoteRegistryWorks { get { return _remoteRegistryWorks; } set { _remoteRegistryWorks = value; } }
        private bool _wmiRegistryWorks;
        public bool WmiRegistryWorks { get { return _wmiRegistryWorks; } set { _wmiRegistryWorks = value; } }
        private bool _wmiWorks;
        public bool WmiWorks { get { return _wmiWorks; } set { _wmiWorks = value; } }
        private List<MyService> services;
        public List<MyService> Services { get { return services; } set { services = value; } }
        #endregion  // nd2 values

        #region Private
        /// <summary>
        /// HKLM of the target, opened by GetData only when the WMI registry class is unavailable;
        /// GetWindowsUpdateType and GetRemoteRegistryDataViaRR read through it.
        /// </summary>
        private RegistryKey _remoteBaseKey;
        /// <summary>
        /// Set by Domains.GetWmiScope in GetData and shared by every root\CIMV2 query in this
        /// class; it stays null when that call fails.
        /// </summary>
        private ManagementScope _wmiScopeCimv2;
        /// <summary>
        /// Filled together with the CIMV2 scope and reused for the Hyper-V, security center and
        /// volume encryption connections.
        /// </summary>
        private ConnectionOptions _wmiConnectionOptions;
        /// <summary>
        /// Stored and returned only through DoneEvent; GetData signals _localDoneEvent instead.
        /// </summary>
        private ManualResetEvent _doneEvent;
        #endregion

        #region Functions

        #region Constructors
        /// <summary>
        /// Gives the string fields empty text and the list fields empty collections, so results can
        /// be read after a failed scan; lastLogon starts as "&lt;unknown&gt;", while cpuCount,
        /// cpuCoreCount and other fields not set here keep their type defaults.
        /// </summary>
        public ComputerWorker()
        {
            xmlFileName = "";
            services = new List<MyService>();
            printers = new List<MyPrinter>();
            shares = new List<MyNetworkShare>();
            name = "";
            ipAddresses = "";
            dnsEntries = "";
            os = "";
            cpu = "";
            ram = "";
            eventLogSystem = "";
            eventLogApp = "";
            winUpdate = "";
            schedTasks = "";
            serviceTag = "";
            makeModel = "";
            windowsKey = "";
            lastLogon = "<unknown>";
            disks = new List<MyDisk>();
            memoryBanks = new List<MyMemoryBank>();
            cpus = new List<MyCpu>();
            systemSlots = new List<MySystemSlot>();
            nics = new List<MyNic>();
            operatingSystem = new MyOs();
            apps = new SortedDictionary<string, MyApp>();
            processorName = "";
            localDomain = "";
            workgroup = "";
            domainRole = "";
            lastLogonTimestamp = "";
            securityCenter = new SecurityCenter();
            _remoteRegistryWorks = false;
            _wmiWorks = false;
            _wmiRegistryWorks = false;
            _remoteBaseKey = null;
            _wmiScopeCimv2 = null;
            _wmiConnectionOptions = null;
            osVersionFromRegistry = "";
            description = "";
            location = "";
            distinguishedName = "";
        }

        /// <summary>
        /// The entry point for one computer; Name must be set first because every connection and
        /// query is built from it. The steps run in a fixed order: the connection tests set the
        /// flags and handles the later steps check, GetComputersDetails fills disks before
        /// GetEncryptedDrives matches volumes against that list, and the done event is set last.
        /// </summary>
        public void GetData()
        {
            // The target counts as local when its lowercased name equals
            // NetworkDetective.localComputerName, when it appears in NetworkDetective.localIpList,
            // or when cdfrun is set; for example, a Name of "PC1" matches a stored "pc1".
            if (name.ToLower() == NetworkDetective.localComputerName || NetworkDetective.localIpList.Contains(name) || cdfrun)
            {
                LogWrapper(name + ": Running on local machine, so changing localRun = true for this computer.", 0, true, true);
                localRun = true;
            }
            // Copied before any collection so that the security center query runs in the same
            // mode.
            securityCenter.localRun = localRun;
            
            LogWrapper(name + ": Testing WMI...", 0, true, true);
            string strResult = "";
            // On success the scope and connection options are kept for every later WMI call; on
            // failure strResult carries the text that is logged.
            if (Domains.GetWmiScope(@"\\" + name + @"\root\CIMV2", ref _wmiScopeCimv2, ref _wmiConnectionOptions, ref strResult))
            {
                LogWrapper(name + ": Success.", 0, true, true);
                _wmiWorks = true;
            }
            else LogWrapper(name + ": WMI FAILED: " + strResult, 0, true, true);

            if (_wmiWorks)
            {
                LogWrapper(name + ": Getting WMI Remote Registry class...", 0, true, true);
                // Tried only over working WMI; a returned message means failure, which clears the
                // class so the remote registry fallback below runs.
                string strException = RemoteRegistryViaWmi.GetManagementClass(name, ref _wmiRegistry);
                if (strException != "")
                {
                    LogWrapper(name + ": " + strException, 0, true, true);
                    _wmiRegistry = null;
                }
                else
                {
                    _wmiRegistryWorks = true;
                    LogWrapper(name + ": Success.", 0, true, true);
                }
            }

            // The remote registry is tested only when WMI registry access is unavailable, so with
            // a working WMI registry _remoteRegistryWorks stays false and _remoteBaseKey stays
            // null.
            if (_wmiRegistry == null)
            {
                try
                {
                    LogWrapper(name + ": Testing Remote Registry...", 0, true, true);
                    _remoteBaseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, name);
                    // Reading the processor name proves the connection works; any exception here
                    // leaves _remoteRegistryWorks false and GetRemoteRegistryData will read
                    // nothing.
                    RegistryKey targetKey = _remoteBaseKey.CreateSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", RegistryKeyPermissionCheck.ReadSubTree);
                    processorName = targetKey.GetValue("ProcessorNameString") as string;
                    targetKey.Close();
                    _remoteRegistryWorks = true;
                    LogWrapper(name + ": Success.", 0, true, true);
                }
                catch (Exception ex)
                {
                    LogWrapper(name + ": Remote Registry does not work. " + ex.Message, 0, true, true);
                }
            }

            if (Globals.options.skipComputerDnsLookup)
            {
                ipAddresses = "";
                dnsEntries = "";
            }
            else
            {
                ipAddresses = mpDNS.GetIps(name);
                dnsEntries = mpDNS.GetEntries(name);
            }

            // Order matters: the details step fills disks and driveLetters, which
            // ExtraLocalCollection and GetEncryptedDrives both depend on.
            GetComputersDetails();
            ExtraLocalCollection();
            // These four run only for a local target with hipaarun set, and GetUserProfiles and
            // GetEncryptedDrives also return at once when WMI failed.
            if (localRun && hipaarun)
            {
                GetLocalUsers();
                GetUserProfiles();
                GetEncryptedDrives();
                FindHipaaFiles();
            }
            if (_wmiWorks) GetComputersEventlogs();

            // Reached even when steps failed, because each step catches its own exceptions.
            NetworkDetective.SafeSet(_localDoneEvent);
        }
        /// <summary>
        /// Exposes _doneEvent for callers; setting it does not change _localDoneEvent, which is the
        /// event GetData signals.
        /// </summary>
        public ManualResetEvent DoneEvent
        {
            get
            {
                return _doneEvent;
            }
            set
            {
                _doneEvent = value;
            }
        }
        #endregion

        /// <summary>
        /// For each share it adds one MyFolderSecurity per access rule on the share's path,
        /// inherited rules included, with identities translated to account names. If the ACL cannot
        /// be read, the share gets a single entry holding only the error message.
        /// </summary>
        private void GetNetworkSharesFolderSecurity()
        {
            DirectorySecurity ds;
            MyFolderSecurity folderSecurity;
            string strIdentity;
            string strRights;
            string strType;
            string strInheritanceFlags;
            string strIsInherited;
            string strPropagationFlags;
            string detail;
            foreach (MyNetworkShare extra in this.shares)
            {
                try
                {
                    // extra.name is used directly as the path, so it must be a path that
                    // Directory.GetAccessControl can open from this machine.
                    ds = Directory.GetAccessControl(extra.name);
                    foreach (FileSystemAccessRule acl in ds.GetAccessRules(true, true, typeof(NTAccount)))
                    {
                        folderSecurity = new MyFolderSecurity();
                        strIdentity = acl.IdentityReference.Value;
                        strRights = acl.FileSystemRights.ToString();
                        strType = acl.AccessControlType.ToString();
                        strInheritanceFlags = acl.InheritanceFlags.ToString();
                        strIsInherited = acl.IsInherited.ToString();
                        strPropagationFlags = acl.PropagationFlags.ToString();
                        detail = "";

                        // Each name is appended, in this fixed order, when the rule's rights hold
                        // its bit, or all the bits of the composite FullControl, Modify, Read,
                        // ReadAndExecute and Write; every append starts with a space that Trim
                        // removes below.
                        if (((int)acl.FileSystemRights & (int)Mask.FileAppendData) > 0) detail += " AppendData";
                        if (((int)acl.FileSystemRights & (int)Mask.WriteDac) > 0) detail += " ChangePermissions";
                        if (((int)acl.FileSystemRights & (int)Mask.FileAppendData) > 0) detail += " CreateDirectories";
                        if (((int)acl.FileSystemRights & (int)Mask.FileWriteData) > 0) detail += " CreateFiles";
                        if (((int)acl.FileSystemRights & 0x10000) > 0) detail += " Delete";
                        if (((int)acl.FileSystemRights & 0x00000040) > 0) detail += " DeleteSubdirectoriesAndFiles";
                        if (((int)acl.FileSystemRights & 0x00000020) > 0) detail += " ExecuteFile";
                        if (((int)acl.FileSystemRights & 0x001F01FF) == 0x001F01FF) detail += " FullControl";
                        if (((int)acl.FileSystemRights & (int)Mask.FileReadData) > 0) detail += " ListDirectory";
                        if (((int)acl.FileSystemRights & 0x000301BF) == 0x000301BF) detail += " Modify";
                        if (((int)acl.FileSystemRights & 0x00020089) == 0x00020089) detail += " Read";
                        if (((int)acl.FileSystemRights & 0x000200a9) == 0x000200a9) detail += " ReadAndExecute";
                        if (((int)acl.FileSystemRights & 0x00000080) > 0) detail += " ReadAttributes";
                        if (((int)acl.FileSystemRights & (int)Mask.FileReadData) > 0) detail += " ReadData";
                        if (((int)acl.FileSystemRights & 0x00000008) > 0) detail += " ReadExtendedAttributes";
                        if (((int)acl.FileSystemRights & 0x00020000) > 0) detail += " ReadPermissions";
                        if (((int)acl.FileSystemRights & (int)Mask.Synchronize) > 0) detail += " Synchronize";
                        if (((int)acl.FileSystemRights & (int)Mask.WriteOwner) > 0) detail += " TakeOwnership";
                        if (((int)acl.FileSystemRights & 0x00000020) > 0) detail += " Traverse";
                        if (((int)acl.FileSystemRights & (int)(Mask.FileWriteData | Mask.FileAppendData | Mask.FileWriteEA | Mask.FileWriteAttributes)) == (int)(Mask.FileWriteData | Mask.FileAppendData | Mask.FileWriteEA | Mask.FileWriteAttributes)) detail += " Write";
                        if (((int)acl.FileSystemRights & 0x00000100) > 0) detail += " WriteAttributes";
                        if (((int)acl.FileSystemRights & (int)Mask.FileWriteData) > 0) detail += " WriteData";
                        if (((int)acl.FileSystemRights & (int)Mask.FileWriteEA) > 0) detail += " WriteExtendedAttributes";

                        folderSecurity.identity = strIdentity;
                        folderSecurity.rights = strRights;
                        folderSecurity.type = strType;
                        folderSecurity.details = detail.Trim();
                        folderSecurity.inheritanceFlags = strInheritanceFlags;
                        folderSecurity.isInherited = strIsInherited;
                        folderSecurity.propagationFlags = strPropagationFlags;
                        extra.folderSecurityList.Add(folderSecurity);
                    }
                }
                catch (Exception ex)
                {
                    // A single entry holding only the error text marks this share's ACL as
                    // unreadable.
                    folderSecurity = new MyFolderSecurity();
                    folderSecurity.error = ex.Message;
                    extra.folderSecurityList.Add(folderSecurity);
                }
            }
        }
        /// <summary>
        /// Reads each share's own permission list through Win32_LogicalShareSecuritySetting, pairs
        /// it with the collected share of the same UNC name, and adds one MyTrustee per access
        /// control entry. Failures at query, share or entry level are swallowed without logging and
        /// leave trusteeList as it was.
        /// </summary>
        private void GetNetworkSharesDiskPermissions()
        {
            try
            {
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_LogicalShareSecuritySetting");
                ManagementObjectSearcher search = new ManagementObjectSearcher(_wmiScopeCimv2, query);
                ManagementObjectCollection dcol = search.Get();

                string shareName;
                MyNetworkShare extrashare;
                foreach (ManagementObject share in dcol)
                {
                    try
                    {
                        // For example, computer "PC1" and share "Data" give "\\PC1\Data", which is
                        // compared case-insensitively with each collected share's name.
                        shareName = @"\\" + name + @"\" + share["Name"];

                        extrashare = null;
                        foreach (MyNetworkShare es in this.shares)
                        {
                            if (shareName.ToLower() == es.name.ToLower())
                            {
                                extrashare = es;
                                break;
                            }
                        }
                        if (extrashare == null) continue;


                        InvokeMethodOptions options = new InvokeMethodOptions();
                        // GetSecurityDescriptor returns the descriptor in its "Descriptor" output
                        // property, and the descriptor's DACL array holds one object per access
                        // control entry.
                        ManagementBaseObject output = share.InvokeMethod("GetSecurityDescriptor", null, options);
                        ManagementBaseObject descriptor = output["Descriptor"] as ManagementBaseObject;
                        ManagementBaseObject[] DACL = descriptor["DACL"] as ManagementBaseObject[];
                        foreach (ManagementBaseObject acl in DACL)
                        {
                            try
                            {
                                string accessMask = acl["AccessMask"].ToString();
                                string aceType = acl["AceType"].ToString();
                                ManagementBaseObject trustee = acl["Trustee"] as ManagementBaseObject;
                                string domain = (string)trustee["Domain"];
                                string n = (string)trustee["Name"];
                                // A trustee without a name is recorded by its SID string instead.
                                if (string.IsNullOrEmpty(n)) n = (string)trustee["SIDString"];
                                string trusteeName = "";
                                // For example, Domain "BUILTIN" and Name "Administrators" give
                                // "BUILTIN\Administrators"; without a domain only the name is
                                // kept.
                                if (string.IsNullOrEmpty(domain)) trusteeName = n;
                                else trusteeName = domain + "\\" + n;
                                if (string.IsNullOrEmpty(accessMask)) accessMask = "";
                                if (string.IsNullOrEmpty(aceType)) aceType = "";

                                MyTrustee trr = new MyTrustee();
                                // AccessMask and AceType are stored as the text of the raw
                                // numbers, without decoding.
                                trr.accessMask = accessMask;
                                trr.aceType = aceType;
                                trr.name = trusteeName;
                                
                                extrashare.trusteeList.Add(trr);
                            }
                            catch { }
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds the shares list first and then fills each share's permissions; both permission
        /// passes walk that list, so they must come after it. A null result from
        /// ShareCollection.GetShares leaves the list empty, and the two passes then have nothing to
        /// do.
        /// </summary>
        public void GetNetworkShares()
        {
            ShareCollection shrs = ShareCollection.GetShares(name);
            if (shrs != null)
            {
                MyNetworkShare share;
                foreach (Share s in shrs)
                {
                    try
                    {
                        share = new MyNetworkShare();
                        share.type = s.ShareType.ToString();
                        // The share's ToString text becomes the name that both permission passes
                        // work from.
                        share.name = s.ToString();
                        share.path = s.Path;

                        shares.Add(share);
                    }
                    catch { }
                }
            }

            GetNetworkSharesFolderSecurity();
            GetNetworkSharesDiskPermissions();
        }

        /// <summary>
        /// Each of the three reads has its own try, so a failing System query still lets the
        /// Application and logon entries be read; 5 is passed as the count argument for both logs.
        /// </summary>
        public void GetComputersEventlogs()
        {
            try
            {
                LogWrapper(name + ": Getting System Eventlogs... ", 0, true, true);
                this.eventLogSystem = EventlogsViaWmi.GetEventLogEntriesLastErrors(this._wmiScopeCimv2, "System", 5);
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }

            try
            {
                LogWrapper(name + ": Getting App Eventlogs... ", 0, true, true);
                this.eventLogApp = EventlogsViaWmi.GetEventLogEntriesLastErrors(this._wmiScopeCimv2, "Application", 5);
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }

            if (!NetworkDetective.skipLogonEvents)
            {
                try
                {
                    LogWrapper(name + ": Getting Logon Eventlogs... ", 0, true, true);
                    // The dictionary is passed by ref, so the callee may add to it or replace it.
                    EventlogsViaWmi.GetEventLogLogonEntries(this._wmiScopeCimv2, ref eventlogLogons);
                }
                catch (Exception ex)
                {
                    LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                }
            }
        }

        /// <summary>
        /// Registry data is read first and does not depend on WMI. The WMI section then runs
        /// independent queries, each in its own try with a 10-second timeout, so a class that fails
        /// or times out leaves only its own fields at their defaults. Scheduled tasks are read
        /// last, even without WMI, after localDomain has had its chance to be set.
        /// </summary>
        public void GetComputersDetails()
        {
            LogWrapper(name + ": Getting computer details... ", 0, true, true);
            this.GetRemoteRegistryData();

            if (_wmiWorks)
            {
                LogWrapper(name + ": Getting Network Shares...", 0, true, true);
                this.GetNetworkShares();

                GetSecurityCenter();

                LogWrapper(name + ": Hyper-V host info...", 0, true, true);
                // A new HyperVHost is created on every call, and it reuses this computer's WMI
                // connection options.
                hypervHost = new HyperVHost(name);
                hypervHost.GetData(_wmiConnectionOptions);

                try
                {
                    ManagementObjectSearcher searcher = null;
                    ManagementObjectCollection collection = null;
                    ObjectQuery query = null;

                    try
                    {
                        LogWrapper(name + ": Getting logical disks... ", 0, true, true);

                        query = new ObjectQuery("SELECT * FROM Win32_LogicalDisk");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        // Each query is limited to ten seconds, and the limit is set again before
                        // every Get because a new searcher is created each time.
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject disk in collection)
                        {
                            // Entries without a MediaType are skipped, and only those with
                            // MediaType 12 are recorded, each labelled "fixed".
                            if (disk["mediaType"] == null) continue;
                            string mediaType = disk["mediaType"].ToString();
                            if (mediaType.Equals("12"))
                            {
                                string sTotalSize = disk["Size"].ToString();
                                double dTotalSize = double.Parse(sTotalSize);
                                // Bytes are divided by 1073741824 to give gigabytes, rounded to
                                // two places; for example, 500107862016 bytes gives 465.76.
                                dTotalSize = Math.Round(dTotalSize / 1073741824.0, 2);

                                string sFreeSpace = disk["FreeSpace"].ToString();
                                double dFreeSpace = double.Parse(sFreeSpace);
                                dFreeSpace = Math.Round(dFreeSpace / 1073741824.0, 2);

                                MyDisk myDisk = new MyDisk();
                                myDisk.drive = disk["Caption"].ToString();
                                myDisk.totalGB = dTotalSize.ToString();
                                myDisk.availGB = dFreeSpace.ToString();
                                myDisk.driveType = "fixed";
                                try
                                {
                                    // A missing value throws here and is caught, which leaves the
                                    // later field unset, but the disk is still recorded.
                                    myDisk.volumeName = disk["VolumeName"].ToString();
                                    myDisk.volumeSerialNumber = disk["VolumeSerialNumber"].ToString();
                                }
                                catch { }
                                
                                disks.Add(myDisk);
                                // Kept so that ExtraLocalCollection does not add the same drive
                                // again from DriveInfo.
                                this.driveLetters.Add(myDisk.drive);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        LogWrapper(name + ": Getting physical disks... ", 0, true, true);

                        query = new ObjectQuery("SELECT * FROM Win32_DiskDrive");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject disk in collection)
                        {
                            MyPhysicalDisk mpd = new MyPhysicalDisk();
                            mpd.caption = disk.GetProperty("caption", "");
                            mpd.configManagerErrorCode = disk.GetProperty("configManagerErrorCode", "");
                            mpd.deviceID = disk.GetProperty("deviceID", "");
                            mpd.diskIndex = disk.GetProperty("index", "");
                            mpd.mediaType = disk.GetProperty("mediaType", "");
                            mpd.model = disk.GetProperty("model", "");
                            mpd.name = disk.GetProperty("name", "");
                            mpd.partitions = disk.GetProperty("partitions", "");
                            mpd.serialNumber = disk.GetProperty("serialNumber", "");
                            mpd.size = disk.GetProperty("size", "");
                            mpd.status = disk.GetProperty("status", "");
                            physicalDisks.Add(mpd);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        LogWrapper(name + ": Getting physical memory... ", 0, true, true);

                        query = new ObjectQuery("SELECT * FROM  Win32_PhysicalMemoryArray");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        // max is the number of memory slots, MemoryDevices of each memory array.
                        int max = 0;
                        foreach (ManagementObject item in collection) max += Convert.ToInt32(item.GetProperty("MemoryDevices", "0"));

                        query = new ObjectQuery("SELECT * FROM  Win32_PhysicalMemory");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        double total = 0;
                        int ndetectedMax = 0;
                        foreach (ManagementObject memory in collection)
                        {
                            // Capacity is in bytes; for example, two banks of 4294967296 bytes sum
                            // to 8589934592, which the division by 1048576 below turns into 8192.
                            total += Convert.ToDouble(memory["Capacity"]);

                            string strSpeed = memory.GetProperty("Speed", "unknown");
                            string strType = memory.GetProperty("TypeDetail", "unknown");
                            string strForm = memory.GetProperty("FormFactor", "unknown");

                            string strSize = memory.GetProperty("Capacity", "0");
                            long lSize = 0;
                            Int64.TryParse(strSize, out lSize);
                            // Integer division gives each bank's size in megabytes; a Capacity
                            // that does not parse leaves 0, which gives "0 Mb".
                            lSize = lSize / (1024 * 1024);
                            strSize = lSize.ToString() + " Mb";
                            // The numeric FormFactor and TypeDetail become names through the
                            // lookup tables; for example, form "8" becomes "DIMM", and values not
                            // in a table become "unknown".
                            strForm = this.FormLookup(strForm);
                            strType = this.TypeLookup(strType);

                            MyMemoryBank myBank = new MyMemoryBank();
                            // Banks are numbered from 0 in WMI order, as "Memory Bank0", "Memory
                            // Bank1" and so on, and the free banks added below continue the same
                            // numbering.
                            myBank.name = "Memory Bank" + ndetectedMax.ToString();
                            myBank.speed = strSpeed;
                            myBank.detail = strType;
                            myBank.form = strForm;
                            myBank.size = strSize;
                            myBank.available = false;
                            memoryBanks.Add(myBank);
                            ndetectedMax++;
                        }
                        total = Math.Round(total / (1024 * 1024), 0);
                        this.ram = total.ToString();

                        // add unused memory banks as available, based on the max from the PhysicalMemeryArray query
                        for (int i = ndetectedMax; i < max; i++)
                        {
                            MyMemoryBank myBank = new MyMemoryBank();
                            myBank.name = "Memory Bank" + i.ToString();
                            myBank.available = true;
                            memoryBanks.Add(myBank);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        LogWrapper(name + ": Getting cpu... ", 0, true, true);

                        query = new ObjectQuery("SELECT * FROM  Win32_Processor");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        // cpu ends as the last processor's name, or "unknown" when no processor is
                        // returned.
                        this.cpu = "unknown";
                        int cpuCnt = 0;
                        int cpuCoreCnt = 0;
                        foreach (ManagementObject item in collection)
                        {
                            string val = "";
                            string cpuTag = "CPU" + cpuCnt.ToString();
                            try
                            {
                                val = item["Name"].ToString();
                            }
                            catch
                            {
                                // If Name cannot be read, the management object's own ToString
                                // text is used instead.
                                val = item.ToString();
                            }
                            cpu = val;
                            MyCpu myCpu = new MyCpu();
                            myCpu.name = val;
                            myCpu.tag = cpuTag;

                            val = item.GetProperty("NumberOfCores", "1");
                            myCpu.cores = val;
                            cpus.Add(myCpu);
                            // Cores are summed across processors; for example, two processors of 4
                            // cores each give cpuCount "2" and cpuCoreCount "8", and NumberOfCores
                            // falls back to "1" when it is absent.
                            cpuCoreCnt += Int32.Parse(val);

                            val = item.GetProperty("MaxClockSpeed", "0");
                            myCpu.maxClockSpeed = val;

                            val = item.GetProperty("Architecture", "");
                            myCpu.architecture = val;

                            cpuCnt++;
                        }
                        this.cpuCount = cpuCnt.ToString();
                        this.cpuCoreCount = cpuCoreCnt.ToString();
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        LogWrapper(name + ": Getting service tag... ", 0, true, true);

                        query = new ObjectQuery("SELECT * FROM  Win32_SystemEnclosure");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        this.serviceTag = "";
                        foreach (ManagementObject item in collection)
                        {
                            // With several enclosures, the last one's serial number wins.
                            this.serviceTag = item.GetProperty("SerialNumber", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    //
                    // note that computer may have unused slots.
                    //
                    try
                    {
                        query = new ObjectQuery("select * from Win32_SystemSlot");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject item in collection)
                        {
                            string tag = item.GetProperty("Tag", "");
                            if (tag == "") continue;
                            // Slots without a Tag are skipped above; the space after "Slot" is
                            // removed, so "Slot 3" becomes "Slot3".
                            tag = tag.Replace("Slot ", "Slot");

                            string slot = item.GetProperty("SlotDesignation", "unknown");
                            string status = item.GetProperty("Status", "unknown");
                            string usage = item.GetProperty("CurrentUsage", "unknown");
                            // CurrentUsage codes 0 to 4 map to names, so "3" becomes "Available"
                            // and "4" becomes "In Use"; other values give "unknown".
                            usage = this.UsageLookup(usage);
                            MySystemSlot mss = new MySystemSlot();
                            mss.name = tag;
                            mss.slot = slot;
                            mss.status = status;
                            mss.usage = usage;
                            systemSlots.Add(mss);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        query = new ObjectQuery("select * from Win32_OperatingSystem");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject item in collection)
                        {
                            string val;

                            val = item.GetProperty("Manufacturer", "unknown");
                            operatingSystem.manufacturer = val;

                            val = item.GetProperty("Caption", "unknown");
                            operatingSystem.caption = val;

                            string ver = item.GetProperty("Version", "unknown");
                            val = item.GetProperty("CSDVersion", "unknown");
                            // The version line joins three values: Version V, CSDVersion S and
                            // BuildNumber B give "V S (Build B)", and any missing part appears as
                            // "unknown".
                            ver = ver + " " + val;
                            val = item.GetProperty("BuildNumber", "unknown");
                            ver = ver + " (Build " + val + ")";
                            operatingSystem.osVersion = ver;

                            val = item.GetProperty("WindowsDirectory", "unknown");
                            this.operatingSystem.windowsDir = val;

                            // The system directory is built as windowsDir plus "\system32" rather
                            // than read from WMI.
                            this.operatingSystem.systemDir = val + "\\system32";

                            val = item.GetProperty("TotalVirtualMemorySize", "unknown");
                            operatingSystem.virtualMemory = val;
                            if (val != "unknown")
                            {
                                double dm = Math.Round(Convert.ToDouble(val) / 1024, 0);    // to mb
                                dm = FixMemory(dm);
                                operatingSystem.virtualMemory = dm.ToString() + " MB";
                            }

                            val = item.GetProperty("DataExecutionPrevention_SupportPolicy", "");
                            // DepLookup maps support policy codes 0 to 3 to text; any other value
                            // gives "Not Available".
                            val = this.DepLookup(val);
                            operatingSystem.dep = val;

                            operatingSystem.installDate = item.GetProperty("InstallDate", "");
                            operatingSystem.osArchitecture = item.GetProperty("OSArchitecture", "");
                            // This value is overwritten by PAESupported on a local run, because
                            // ExtraLocalCollection runs after this method.
                            operatingSystem.paeEnabled = item.GetProperty("PAEEnabled", "");
                            // Holds the name the WMI host reports for itself, kept apart from
                            // Name.
                            this.wmiComputerName = item.GetProperty("CSName", "");
                            val = item.GetProperty("DataExecutionPrevention_Available", "");
                            operatingSystem.depAvailable = val;
                            operatingSystem.lastBootUpTime = item.GetProperty("LastBootUpTime", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        query = new ObjectQuery("select * from Win32_ComputerSystem");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject item in collection)
                        {
                            string val;

                            string model = item.GetProperty("Model", "");
                            string mfr = item.GetProperty("Manufacturer", "");
                            val = mfr + "/" + model;
                            this.makeModel = val;

                            this.localDomain = item.GetProperty("Domain", "");
                            this.workgroup = item.GetProperty("Workgroup", "");
                            this.domainRole = item.GetProperty("DomainRole", "");
                            // Codes 0 to 5 map to the role names listed, and any other value
                            // becomes "Unknown"; with several instances the last one wins.
                            if (this.domainRole == "0") this.domainRole = "Standalone Workstation";
                            else if(this.domainRole == "1") this.domainRole = "Member Workstation";
                            else if (this.domainRole == "2") this.domainRole = "Standalone Server";
                            else if (this.domainRole == "3") this.domainRole = "Member Server";
                            else if (this.domainRole == "4") this.domainRole = "Backup Domain Controller";
                            else if (this.domainRole == "5") this.domainRole = "Primary Domain Controller";
                            else this.domainRole = "Unknown";
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        query = new ObjectQuery("select * from Win32_NetworkAdapterConfiguration");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject item in collection)
                        {
                            string caption = item.GetProperty("Caption", "unknown");
                            string macaddress = item.GetProperty("MACAddress", "unknown");
                            string serviceName = item.GetProperty("ServiceName", "unknown");
                            string ipaddress = "";
                            string gateway = "";

                            string[] sa;
                            // IPAddress and DefaultIPGateway are string arrays joined with ";", so
                            // two addresses a and b give "a;b"; when an array is null the foreach
                            // throws and the catch leaves the text empty.
                            sa = (string[])(item["IPAddress"]);
                            try
                            {
                                foreach (string s in sa)
                                {
                                    if (ipaddress == "") ipaddress = s;
                                    else ipaddress = ipaddress + ";" + s;
                                }
                            }
                            catch { }

                            string[] gway;
                            gway = (string[])(item["DefaultIPGateway"]);
                            try
                            {
                                foreach (string g in gway)
                                {
                                    if (gateway == "") gateway = g;
                                    else gateway = gateway + ";" + g;
                                }
                            }
                            catch { }

                            MyNic nic = new MyNic();
                            nic.caption = caption;
                            nic.ipAddresses = ipaddress;
                            nic.macAddress = macaddress;
                            nic.serviceName = serviceName;
                            nic.gateway = gateway;
                            nics.Add(nic);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        query = new ObjectQuery("SELECT * FROM Win32_TCPIPPrinterPort");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject port in collection)
                        {
                            MyTcpIpPrinterPort p = new MyTcpIpPrinterPort();
                            p.description = port.GetProperty("Description", "");
                            p.name = port.GetProperty("Name", "");
                            p.portNumber = port.GetProperty("PortNumber", "");
                            p.protocol = port.GetProperty("Protocol", "");
                            p.hostAddress = port.GetProperty("HostAddress", "");
                            tcpIpPrinterPorts.Add(p);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        query = new ObjectQuery("SELECT * FROM Win32_Printer");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject printer in collection)
                        {
                            MyPrinter p = new MyPrinter();
                            p.comment = printer.GetProperty("Comment", "");
                            p.description = printer.GetProperty("Description", "");
                            p.location = printer.GetProperty("Location", "");
                            p.manufacturer = printer.GetProperty("Manufacturer", "");
                            // The printer's model field is taken from DriverName.
                            p.model = printer.GetProperty("DriverName", "");
                            p.modelNumber = printer.GetProperty("ModelNumber", "");
                            p.name = printer.GetProperty("Name", "");
                            p.server = printer.GetProperty("ServerName", "");
                            p.shareName = printer.GetProperty("ShareName", "");
                            p.attributes = printer.GetProperty("Attributes", "");
                            p.portName = printer.GetProperty("PortName", "");
                            printers.Add(p);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        query = new ObjectQuery("select * from Win32_Service");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject classinstance in collection)
                        {

                            // A service whose properties cannot be read is skipped without
                            // logging, and the remaining services still load.
                            try
                            {
                                string serviceName = classinstance.GetProperty("Name", "");
                                string displayName = classinstance.GetProperty("DisplayName", "");
                                string startName = classinstance.GetProperty("StartName", "");
                                string startMode = classinstance.GetProperty("StartMode", "");
                                string started = classinstance.GetProperty("Started", "");

                                MyService ms = new MyService();
                                ms.name = serviceName;
                                ms.displayName = displayName;
                                ms.startName = startName;
                                ms.startMode = startMode;
                                ms.started = started;
                                services.Add(ms);
                            }
                            catch { }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        query = new ObjectQuery("select * from Win32_VideoController");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject classinstance in collection)
                        {
                            try
                            {
                                MyVideoController myVc = new MyVideoController();
                                myVc.name = classinstance.GetProperty("Name", "");
                                myVc.caption = classinstance.GetProperty("Caption", "");
                                videoControllers.Add(myVc);
                            }
                            catch { }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }

                    try
                    {
                        // Only the listed properties are requested, and drivers without a
                        // DeviceName are skipped below.
                        query = new ObjectQuery("select DeviceName, Description, DeviceClass, Manufacturer, DriverProviderName, DriverDate, DriverVersion, IsSigned, Signer from Win32_PnPSignedDriver");
                        searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                        searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                        collection = searcher.Get();

                        foreach (ManagementObject classinstance in collection)
                        {
                            try
                            {
                                MyDriver myD = new MyDriver();
                                myD.deviceName = classinstance.GetProperty("DeviceName", "");
                                if (myD.deviceName == "")
                                {
                                    continue;
                                }
                                myD.description = classinstance.GetProperty("Description", "");
                                myD.deviceClass = classinstance.GetProperty("DeviceClass", "");
                                myD.manufacturer = classinstance.GetProperty("Manufacturer", "");
                                myD.providerName = classinstance.GetProperty("DriverProviderName", "");
                                myD.driverDate = classinstance.GetProperty("DriverDate", "");
                                myD.version = classinstance.GetProperty("DriverVersion", "");
                                myD.isSigned = classinstance.GetProperty("IsSigned", "");
                                myD.signer = classinstance.GetProperty("Signer", "");
                                drivers.Add(myD);
                            }
                            catch { }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                    }
                }
                catch (Exception ex)
                {
                    LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                }
            }

            try
            {
                LogWrapper(name + ": Getting scheduled tasks... ", 0, true, true);
                this.schedTasks = GetScheduledTasks(name);
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }

            LogWrapper(name + ": Done getting computer details. ", 0, true, true);
        }

        /// <summary>
        /// Lists the tasks in the Task Scheduler root folder only, not its subfolders. A local run
        /// opens the scheduler as the current user; otherwise it connects to the named computer
        /// with NetworkDetective's credentials and localDomain as the domain, so it depends on
        /// GetComputersDetails having read localDomain first. Enumeration failures return whatever
        /// names were already gathered.
        /// </summary>
        public string GetScheduledTasks(string computer)
        {
            string result = "";

            try
            {
                TaskService ts = null;
                if (localRun) ts = new TaskService();
                else
                    ts = new TaskService(computer, NetworkDetective.credsUser, this.localDomain, NetworkDetective.credsPwd, false);
            
                try
                {
                    TaskFolder rootFolder = ts.RootFolder;
                    foreach (Task task in rootFolder.Tasks)
                    {
                        try
                        {
                            // Each name is followed by "\n", so the result ends with a newline
                            // whenever at least one task was listed.
                            result = result + task.Name + "\n";
                        }
                        catch { }
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                LogWrapper("Exception Task (" + name + "): " + ex.ToString(), 0, true, true);
            }

            return result;
        }

        /// <summary>
        /// Reads AUOptions from the Auto Update key through _remoteBaseKey and names it. Values 0
        /// to 4 map to names and other numbers leave "&lt;unknown&gt;". A missing value yields
        /// "Disabled", and a failure opening the key, such as with a null _remoteBaseKey, is logged
        /// and yields "&lt;unknown&gt;".
        /// </summary>
        public string GetWindowsUpdateType(string computer)
        {
            string val = "<unknown>";
            try
            {
                RegistryKey targetKey = _remoteBaseKey.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update", RegistryKeyPermissionCheck.ReadSubTree);

                int result;
                try
                {
                    // The cast to int throws when the value is absent, and the inner catch turns
                    // that into "Disabled".
                    result = (int)targetKey.GetValue("AUOptions");
                    switch (result)
                    {
                        case 0:
                            val = "Not Configured";
                            break;
                        case 1:
                            val = "Disabled";
                            break;
                        case 2:
                            val = "Notify Before Download";
                            break;
                        case 3:
                            val = "Notify Before Installation";
                            break;
                        case 4:
                            val = "Scheduled Installation";
                            break;
                    }
                    targetKey.Close();
                }
                catch
                {
                    val = "Disabled";
                }

            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
            return val;
        }

        /// <summary>
        /// Adds an application keyed by display name; a later entry with the same name keeps the
        /// first version and only replaces a systemComponent of "1" with the newer value. For
        /// example, a 32-bit entry with "1" followed by a 64-bit entry with "0" leaves "0", so one
        /// copy that is not "1" is enough to clear the flag.
        /// </summary>
        public void AddApp(string name, string version, string systemComponent)
        {
            if (apps.ContainsKey(name))
            {
                try
                {
                    MyApp app = apps[name];
                    if (systemComponent != "1" && app.systemComponent == "1") app.systemComponent = systemComponent;
                }
                catch { }
            }
            else
            {
                MyApp app = new MyApp();
                app.name = name;
                app.version = version;
                app.systemComponent = systemComponent;
                apps.Add(name, app);
            }
        }

        /// <summary>
        /// Returns a name only when TypeDetail equals exactly one of the listed values; a value
        /// such as "136" (128 plus 8) returns "unknown".
        /// </summary>
        private string TypeLookup(string type)
        {
            string val = "unknown";
            if (type == "1") val = "Reserved";
            else if (type == "2") val = "Other";
            else if (type == "4") val = "Unknown";
            else if (type == "8") val = "Fast-paged";
            else if (type == "16") val = "Static column";
            else if (type == "32") val = "Pseudo-static";
            else if (type == "64") val = "RAMBUS";
            else if (type == "128") val = "Synchronous";
            else if (type == "256") val = "CMOS";
            else if (type == "512") val = "EDO";
            else if (type == "1024") val = "Window DRAM";
            else if (type == "2048") val = "Cache RAM";
            else if (type == "4096") val = "Nonvolatile";
            return val;
        }

        /// <summary>
        /// Maps FormFactor codes 0 to 23 to package names, and any other value gives lowercase
        /// "unknown".
        /// </summary>
        private string FormLookup(string form)
        {
            string val = "unknown";
            if (form == "0") val = "Unknown";
            else if (form == "1") val = "Other";
            else if (form == "2") val = "SIP";
            else if (form == "3") val = "DIP";
            else if (form == "4") val = "ZIP";
            else if (form == "5") val = "SOJ";
            else if (form == "6") val = "Proprietary";
            else if (form == "7") val = "SIMM";
            else if (form == "8") val = "DIMM";
            else if (form == "9") val = "TSOP";
            else if (form == "10") val = "PGA";
            else if (form == "11") val = "RIMM";
            else if (form == "12") val = "SODIMM";
            else if (form == "13") val = "SRIMM";
            else if (form == "14") val = "SMD";
            else if (form == "15") val = "SSMP";
            else if (form == "16") val = "QFP";
            else if (form == "17") val = "TQFP";
            else if (form == "18") val = "SOIC";
            else if (form == "19") val = "LCC";
            else if (form == "20") val = "PLCC";
            else if (form == "21") val = "BGA";
            else if (form == "22") val = "FPBGA";
            else if (form == "23") val = "LGA";
            return val;
        }

        private string UsageLookup(string usage)
        {
            string val = "unknown";
            if (usage == "0") val = "Reserved";
            else if (usage == "1") val = "Other";
            else if (usage == "2") val = "Unknown";
            else if (usage == "3") val = "Available";
            else if (usage == "4") val = "In Use";
            return val;
        }

        /// <summary>
        /// Maps DEP support policy codes 0 to 3 to text, and anything else gives "Not Available".
        /// </summary>
        private string DepLookup(string dep)
        {
            string val = "Not Available";
            if (dep == "0") val = "Always Off";
            else if (dep == "1") val = "Always On";
            else if (dep == "2") val = "On for essential Windows programs and services only";
            else if (dep == "3") val = "On for All programs and services except those I select";
            return val;
        }

        /// <summary>
        /// Rounds up to the next multiple of 16 unless the value is already one. For example, 8191
        /// / 16 truncates to 511, and 511 * 16 + 16 = 8192, while 8192 is returned unchanged. The
        /// int cast drops any fraction and limits the result to the int range.
        /// </summary>
        public double FixMemory(double val)
        {
            double d32 = val;
            if (d32 % 16 != 0)
            {
                int fixer = (int)(d32 / 16);
                fixer = ((fixer * 16) + 16);
                d32 = fixer;
            }
            return (d32);
        }

        /// <summary>
        /// Turns 15 bytes of the stored product ID, starting at offset 52, into a 29-character key
        /// made of five 5-character groups separated by dashes. Each non-dash position is filled by
        /// dividing the 15-byte number in place by 24 and using the remainder as an index into the
        /// alphabet, so characters are produced from the last position backward. Any exception,
        /// such as for a null or short array, returns empty text.
        /// </summary>
        public string DecodeProductKey(byte[] digitalProductId)
        {
            try
            {
                // A 24-character alphabet built from character codes; the remainder of each
                // division by 24 indexes into it.
                char[] digits = new char[] { Convert.ToChar(66), Convert.ToChar(67), Convert.ToChar(68), Convert.ToChar(70), 
                Convert.ToChar(71), Convert.ToChar(72), Convert.ToChar(74), Convert.ToChar(75), Convert.ToChar(77), 
                Convert.ToChar(80), Convert.ToChar(81), Convert.ToChar(82), Convert.ToChar(84), Convert.ToChar(86), 
                Convert.ToChar(87), Convert.ToChar(88), Convert.ToChar(89), Convert.ToChar(50), Convert.ToChar(51), 
                Convert.ToChar(52), Convert.ToChar(54), Convert.ToChar(55), Convert.ToChar(56), Convert.ToChar(57)};
                // 29 positions are 25 key characters plus 4 dashes.
                char[] productKey = new char[29];
                ArrayList arrayList = new ArrayList();
                // Copies 16 bytes, offsets 52 through 67, although the division below uses only
                // list indexes 0 to 14.
                for (int i = 52; i <= 67; i++)
                {
                    arrayList.Add(digitalProductId[i]);
                }
                for (int j = 28; j >= 0; j--)
                {
                    // Positions 5, 11, 17 and 23 satisfy (j + 1) % 6 == 0 and become dashes.
                    if ((j + 1) % 6 == 0)
                    {
                        productKey[j] = '-';
                    }
                    else
                    {
                        int k = 0;
                        // One pass of long division by 24 from the most significant byte, index
                        // 14, down to index 0: each byte is joined to the running remainder,
                        // replaced by the quotient, and the remainder is carried on. For example,
                        // with index 0 holding 25 and the rest 0, this pass leaves remainder 1 and
                        // index 0 becomes 1; the next pass gives remainder 1 again and index 0
                        // becomes 0.
                        for (int m = 14; m >= 0; m--)
                        {
                            int num5 = (k << 8) | ((byte)arrayList[m]);
                            arrayList[m] = (byte)(num5 / 24);
                            k = num5 % 24;
                            productKey[j] = digits[k];
                        }
                    }
                }
                return new string(productKey);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reads the 32-bit view first and the 64-bit view second; AddApp merges entries that
        /// appear in both.
        /// </summary>
        public void GetAllApps(string computer)
        {
            GetApps(computer, false);
            GetApps(computer, true);
        }

        /// <summary>
        /// Enumerates the Uninstall subkeys of the chosen registry view through MyUtility and adds
        /// each entry that has a DisplayName. A missing SystemComponent falls back to "0", a
        /// failure on one subkey skips only that subkey, and a null subkey list ends the pass.
        /// </summary>
        public void GetApps(string computer, bool do64)
        {
            try
            {
                string regpath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                string[] subkeys = MyUtility.GetSubkeys(computer, do64, regpath);
                if (subkeys == null) return;

                foreach (string uninstallKeyName in subkeys)
                {
                    try
                    {
                        string uninstallKeyFullPath = regpath + "\\" + uninstallKeyName;
                        RegistryKey targetKey = MyUtility.TargetKey(computer, do64, uninstallKeyFullPath);
                        string displayName = MyUtility.GetTargetValue(targetKey, "DisplayName", "");
                        if (displayName == "") continue;
                        string displayVersion = MyUtility.GetTargetValue(targetKey, "DisplayVersion", "");
                        string systemComponent = MyUtility.GetTargetValue(targetKey, "SystemComponent", "0");
                        AddApp(displayName, displayVersion, systemComponent);
                    }
                    catch { }
                }
            }
            catch { }
        }


        /// <summary>
        /// Passes the shared WMI connection options and the WMI registry class, which is null when
        /// only the remote registry or nothing works; any exception is logged under an AV label.
        /// </summary>
        public void GetSecurityCenter()
        {
            try
            {
                LogWrapper(name + ": Getting computer av settings... ", 0, true, true);
                securityCenter.GetData(this.name, this._wmiConnectionOptions, _wmiRegistry);
            }
            catch (Exception ex)
            {
                LogWrapper(this.name + " (AV Exception): " + ex.ToString(), 0, true, true);
            }
        }
        /// <summary>
        /// Sends a log line to the local log during a local critical data run and to the main log
        /// otherwise. In the local case, the text MyUtility.GetStringAfter returns for ":" is
        /// trimmed, and if it starts with "Getting" or "Testing" it is forwarded to the GUI with an
        /// "LDC:" prefix; for example, when that text is "Getting cpu..." the GUI receives
        /// "LDC:Getting cpu...".
        /// </summary>
        public void LogWrapper(string s, int indent, bool withNewline, bool withTimestamp)
        {
            if (localRun && cdfrun)  // local critical data collection
            {
                NetworkDetective.WriteToLocalLog(s, indent, withNewline, withTimestamp);
                string task = Utility.MyUtility.GetStringAfter(s, ":").Trim();
                if (task.StartsWith("Getting") || task.StartsWith("Testing"))
                {
                    Utility.MyUtility.SendMessageToGUI(NetworkDetective._guiProcessLocal, "LDC:" + task);
                }
            }
            else
            NetworkDetective.WriteToMainLog(s, indent, withNewline, withTimestamp);
        }

        #region rr
        /// <summary>
        /// Chooses one registry path: the WMI registry class when GetData obtained it, otherwise
        /// the remote registry when its test succeeded. With neither, the apps, update type,
        /// product key and DirectX version keep their defaults.
        /// </summary>
        public void GetRemoteRegistryData()
        {

            if (_wmiRegistry != null)
            {
                LogWrapper(name + ": Getting remote registry data (wmi)...", 0, true, true);
                this.GetRemoteRegistryDataViaWmi();
            }
            else if (_remoteRegistryWorks)
            {
                LogWrapper(name + ": Getting remote registry data (rr)...", 0, true, true);
                this.GetRemoteRegistryDataViaRR();
            }
        }

        /// <summary>
        /// Each value is read in its own try, so one missing key does not stop the rest.
        /// </summary>
        public void GetRemoteRegistryDataViaRR()
        {
            try
            {
                GetAllApps(this.name);
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }


            try
            {
                LogWrapper(name + ": Getting Windows Update Notification Type... ", 0, true, true);
                this.winUpdate = this.GetWindowsUpdateType(name);
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }

            try
            {
                LogWrapper(name + ": Getting Windows Product ID... ", 0, true, true);
                byte[] digitalProductId = null;
                RegistryKey targetKey = _remoteBaseKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", false);
                // A missing DigitalProductId gives null, and DecodeProductKey's catch then turns
                // it into empty text.
                digitalProductId = targetKey.GetValue("DigitalProductId") as byte[];
                this.osVersionFromRegistry = targetKey.GetValue("ProductName") as string;
                targetKey.Close();
                this.windowsKey = this.DecodeProductKey(digitalProductId);
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
            try
            {
                // processorName is read again here, even though GetData's connection test already
                // read it.
                RegistryKey targetKey = _remoteBaseKey.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", false);
                this.processorName = targetKey.GetValue("ProcessorNameString") as string;
                targetKey.Close();
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
            try
            {
                RegistryKey targetKey = _remoteBaseKey.OpenSubKey(@"Software\Microsoft\DirectX", false);
                this.directXVersion = targetKey.GetValue("version") as string;
                targetKey.Close();
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
        }
        #endregion

        #region wmi
        /// <summary>
        /// Uses the same mapping as GetWindowsUpdateType but reads through the WMI registry, where
        /// the value comes back as text. If GetDword returns the supplied fallback "Disabled", no
        /// case matches and "&lt;unknown&gt;" is returned, as it is for any other unmatched text.
        /// </summary>
        public string GetWindowsUpdateTypeViaWmi()
        {
            string val = "<unknown>";
            try
            {
                string result = RemoteRegistryViaWmi.GetDword(_wmiRegistry, @"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update", "AUOptions", "Disabled");
                try
                {
                    switch (result)
                    {
                        case "0":
                            val = "Not Configured";
                            break;
                        case "1":
                            val = "Disabled";
                            break;
                        case "2":
                            val = "Notify Before Download";
                            break;
                        case "3":
                            val = "Notify Before Installation";
                            break;
                        case "4":
                            val = "Scheduled Installation";
                            break;
                    }
                }
                catch
                {
                    val = "Disabled";
                }

            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
            return val;
        }

        public void GetRemoteRegistryDataViaWmi()
        {
            try
            {
                GetAllAppsViaWmi();
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }

            try
            {
                LogWrapper(name + ": Getting Windows Update Notification Type... ", 0, true, true);
                this.winUpdate = this.GetWindowsUpdateTypeViaWmi();
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }

            try
            {
                // Null when the value cannot be read, and windowsKey is then left as it was.
                byte[] digitalProductId = RemoteRegistryViaWmi.GetBinary(_wmiRegistry, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "DigitalProductId");
                if (digitalProductId != null) this.windowsKey = this.DecodeProductKey(digitalProductId);
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
            try
            {
                this.osVersionFromRegistry = RemoteRegistryViaWmi.GetString(_wmiRegistry, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", "");
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
            try
            {
                this.processorName = RemoteRegistryViaWmi.GetString(_wmiRegistry, @"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString", "");
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
            try
            {
                this.directXVersion = RemoteRegistryViaWmi.GetString(_wmiRegistry, @"Software\Microsoft\DirectX", "version", "");
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
            try
            {
                // The computer name stored in the target's own registry, kept apart from the name
                // used to reach it.
                this.rrComputerName = RemoteRegistryViaWmi.GetString(_wmiRegistry, @"SYSTEM\CurrentControlSet\Control\ComputerName\ComputerName", "ComputerName", "");
            }
            catch (Exception ex)
            {
                LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
            }
        }

        public void GetAllAppsViaWmi()
        {
            GetAppsViaWmi(false);
            GetAppsViaWmi(true);
        }

        /// <summary>
        /// Lists the Uninstall subkeys through the class's EnumKey method, asking the provider for
        /// the 32-bit or 64-bit registry view through the __ProviderArchitecture and
        /// __RequiredArchitecture context values. Each subkey's values are then read through
        /// RemoteRegistryViaWmi and passed to AddApp. Any failure, including EnumKey returning no
        /// names, ends the pass silently.
        /// </summary>
        public void GetAppsViaWmi(bool do64)
        {
            // The context values are added to the shared class's options, so this clone lets each
            // pass restore the options as they were when it began.
            ConnectionOptions saveOptions = (ConnectionOptions)this._wmiRegistry.Scope.Options.Clone();
            try
            {
                ManagementBaseObject inParams = this._wmiRegistry.GetMethodParameters("EnumKey");
                inParams["hDefKey"] = RemoteRegistryViaWmi.LOCAL_MACHINE;
                inParams["sSubKeyName"] = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                if (do64)
                {
                    this._wmiRegistry.Scope.Options.Context.Add("__ProviderArchitecture", 64);
                    this._wmiRegistry.Scope.Options.Context.Add("__RequiredArchitecture", true);
                }
                else
                {
                    this._wmiRegistry.Scope.Options.Context.Add("__ProviderArchitecture", 32);
                    this._wmiRegistry.Scope.Options.Context.Add("__RequiredArchitecture", true);
                }

                InvokeMethodOptions options = new InvokeMethodOptions();
                ManagementBaseObject outParams = this._wmiRegistry.InvokeMethod("EnumKey", inParams, options);

                inParams = this._wmiRegistry.GetMethodParameters("GetStringValue");
                inParams["hDefKey"] = RemoteRegistryViaWmi.LOCAL_MACHINE;

                // sNames holds only subkey names, not full paths, so each one is appended to the
                // Uninstall path.
                foreach (string subKey in (string[])outParams["sNames"])
                {
                    string displayName = RemoteRegistryViaWmi.GetString(_wmiRegistry, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + subKey, "DisplayName", "");
                    if (string.IsNullOrEmpty(displayName))
                    {
                        continue;
                    }
                    string displayVersion = RemoteRegistryViaWmi.GetString(_wmiRegistry, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + subKey, "DisplayVersion", "");
                    string systemComponent = RemoteRegistryViaWmi.GetDword(_wmiRegistry, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + subKey, "SystemComponent", "0");
                    AddApp(displayName, displayVersion, systemComponent);
                }
            }
            catch { }
            // Restored after both passes, so the later registry reads use the default view again.
            this._wmiRegistry.Scope.Options = saveOptions;
        }
        #endregion

        /// <summary>
        /// Queries Win32_QuickFixEngineering, builds a text dump of every hotfix's properties,
        /// system properties and qualifiers, and keeps the hotfix whose InstalledOn text parses to
        /// the latest date.
        /// </summary>
        public void GetLastPatchAndDate()
        {
            try
            {
                DateTime lastDateTime = new DateTime();
                string lastHotfix = "";
                string dateTimeStr = "";
                string dump = "";

                ObjectQuery query = new ObjectQuery("select * from Win32_QuickFixEngineering");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                searcher.Options.UseAmendedQualifiers = true;
                // The locale is "MS_" plus the current culture's LCID in hex, so LCID 1033 gives
                // "MS_409" and the amended qualifiers come back in that language.
                searcher.Scope.Options.Locale = "MS_" + CultureInfo.CurrentCulture.LCID.ToString("X");

                ManagementObjectCollection moCollection = searcher.Get();
                
                dump += "\n==WMI==" + moCollection.Count + Environment.NewLine;
                foreach (ManagementObject strServantObject in moCollection)
                {
                    dump += Environment.NewLine + "\t--Properties--" + Environment.NewLine;
                    foreach (PropertyData pData in strServantObject.Properties)
                    {
                        dump += pData.Name + ": " + strServantObject[pData.Name] + Environment.NewLine;
                    }

                    dump += Environment.NewLine + "\t--System Properties--" + Environment.NewLine;
                    foreach (PropertyData pData in strServantObject.SystemProperties)
                    {
                        dump += pData.Name + ": " + pData.Value + Environment.NewLine;
                    }

                    dump += Environment.NewLine + "\t--Qualifiers--" + Environment.NewLine;
                    foreach (QualifierData qData in strServantObject.Qualifiers)
                    {
                        dump += qData.Name + ": " + qData.Value;
                    }

                    dump += Environment.NewLine + Environment.NewLine +
                        "==============================================" + Environment.NewLine +
                        Environment.NewLine;

                    try
                    {
                        string hf = "";
                        string dt = "";
                        foreach (PropertyData pData in strServantObject.Properties)
                        {
                            if (pData.Name.ToLower() == "installedon")
                            {
                                dt = "" + strServantObject[pData.Name];
                                break;
                            }
                            else if (pData.Name.ToLower() == "hotfixid")
                            {
                                hf = "" + strServantObject[pData.Name];
                            }
                        }
                        DateTime d = new DateTime();
                        // Only dates that parse take part, and ">=" lets a later entry with an
                        // equal date replace the hotfix already kept.
                        if (DateTime.TryParse(dt, out d))
                        {
                            if (d >= lastDateTime)
                            {
                                lastDateTime = d;
                                lastHotfix = hf;
                                dateTimeStr = dt;
                            }
                        }
                    }
                    catch { }
                }
                Console.WriteLine("Last Installed On: " + dateTimeStr);
                Console.WriteLine("Last Hot Fix ID:   " + lastHotfix);
                File.WriteAllText(@"c:\download\patches-" + name + ".txt", dump);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            System.Environment.Exit(0);
        }


        /// <summary>
        /// Asks the processor of the machine running this code, not the target, whether SSE2
        /// instructions are available, and stores "True" or "False".
        /// </summary>
        public void SSE2Supported()
        {
            bool result = IsProcessorFeaturePresent(PF_XMMI64_INSTRUCTIONS_AVAILABLE);
            this.sse2Support = "" + result;
        }

        /// <summary>
        /// Replaces the WMI PAEEnabled text with the local API's answer.
        /// </summary>
        public void PAESupported()
        {
            bool result = IsProcessorFeaturePresent(PF_PAE_ENABLED);
            operatingSystem.paeEnabled = "" + result;
        }

        /// <summary>
        /// Runs only for the local machine, because the processor-feature API and DriveInfo both
        /// describe the machine running this code.
        /// </summary>
        public void ExtraLocalCollection()
        {
            if (localRun)
            {
                try
                {
                    LogWrapper(name + ": Getting CPU SSE2 support... ", 0, true, true);
                    this.SSE2Supported();
                }
                catch (Exception ex)
                {
                    LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                }
                try
                {
                    LogWrapper(name + ": Getting CPU PAE enabled... ", 0, true, true);
                    this.PAESupported();
                }
                catch (Exception ex)
                {
                    LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                }
                try
                {
                    LogWrapper(name + ": Getting local disks (via API)... ", 0, true, true);
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    foreach (DriveInfo drive in drives)
                    {
                        // "C:\" becomes "C:", the same form as the WMI captions in driveLetters,
                        // so a drive WMI already reported is skipped.
                        string str = drive.Name.Replace("\\", "");
                        // Drives that are not ready are skipped, since reading TotalSize on them
                        // throws.
                        if (drive.IsReady && (drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Removable) && !driveLetters.Contains(str))
                        {
                            MyDisk myDisk = new MyDisk();
                            myDisk.drive = str;
                            myDisk.totalGB = "" + Math.Round((double)drive.TotalSize / 1073741824.0, 2);
                            myDisk.availGB = "" + Math.Round((double)drive.AvailableFreeSpace / 1073741824.0, 2);
                            myDisk.volumeName = drive.VolumeLabel;
                            if (drive.DriveType == DriveType.Removable) myDisk.driveType = "removable";
                            else myDisk.driveType = "fixed";
                            disks.Add(myDisk);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWrapper("Exception (" + name + "): " + ex.ToString(), 0, true, true);
                }
            }
        }

        /// <summary>
        /// Reads Win32_UserProfile into localProfiles, then looks up each Win32_UserAccount by SID
        /// and copies its Caption, Lockout and LocalAccount onto every profile with that SID.
        /// Profiles whose SID matches no account keep those fields unset. A query failure logs only
        /// the exception message.
        /// </summary>
        private void GetUserProfiles()
        {
            try
            {
                if (!this.WmiWorks) return;
                LogWrapper(name + ": Getting user profiles... ", 0, true, true);
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_UserProfile");
                ManagementObjectSearcher search = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                ManagementObjectCollection dcol = search.Get();

                MyLocalProfile myProfile;
                foreach (ManagementObject profile in dcol)
                {
                    try
                    {
                        myProfile = new MyLocalProfile();
                        myProfile.sid = MyUtility.GetProperty(profile, "SID", "");
                        myProfile.localPath = MyUtility.GetProperty(profile, "LocalPath", "");
                        myProfile.status = MyUtility.GetProperty(profile, "Status", "");
                        myProfile.roamingConfigured = MyUtility.GetProperty(profile, "RoamingConfigured", "");
                        myProfile.roamingPath = MyUtility.GetProperty(profile, "RoamingPath", "");
                        myProfile.roamingPreference = MyUtility.GetProperty(profile, "RoamingPreference", "");
                        myProfile.lastUseTime = MyUtility.GetProperty(profile, "LastUseTime", "");
                        this.localProfiles.Add(myProfile);
                    }
                    catch { }
                }

                query = null;
                search = null;
                dcol = null;
                // Only four properties are requested, which is all the SID join below needs.
                query = new ObjectQuery("SELECT Caption, Lockout, SID, LocalAccount FROM Win32_UserAccount");
                search = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                dcol = search.Get();

                string sid;
                foreach (ManagementObject account in dcol)
                {
                    sid = MyUtility.GetProperty(account, "SID", "");
                    foreach (MyLocalProfile mylp in localProfiles)
                    {
                        myProfile = mylp;
                        if (myProfile.sid == sid)
                        {
                            myProfile.name = MyUtility.GetProperty(account, "Caption", "");
                            myProfile.lockOut = MyUtility.GetProperty(account, "Lockout", "");
                            myProfile.localAccount = MyUtility.GetProperty(account, "LocalAccount", "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWrapper(name + ": " + ex.Message, 0, true, true);
            }
        }

        /// <summary>
        /// Walks the root of each ready fixed or removable drive through DirectorySearch, each drive
        /// once, whatever its volume label.
        /// </summary>
        private void FindHipaaFiles()
        {
            LogWrapper(name + ": Getting hipaa files... ", 0, true, true);

            List<string> doneDrives = new List<string>();
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (drive.IsReady && (drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Removable))
                {
                    if (doneDrives.Contains(drive.Name)) continue;

                    DirectorySearch(drive.Name, false);

                    doneDrives.Add(drive.Name);
                }
            }
        }

        /// <summary>
        /// Recursive walk that, for one folder, reads browser history in known browser folders,
        /// records the folder if it is encrypted, collects mail files by extension and medical
        /// files by extension plus a path pattern, then descends into each subfolder. Exceptions
        /// are swallowed at every level, so an unreadable folder ends only its own branch.
        /// </summary>
        private void DirectorySearch(string dir, bool skipEncryptionCheck)
        {
            try
            {
                if (localRun && cdfrun) // local critical data
                {
                    MyUtility.SendMessageToGUI(NetworkDetective._guiProcessLocal, "LDC:Checking folder " + dir);
                }

                // exclude these folders 
                string dirl = dir.ToLower();
                // Any path that repeats "application data" inside itself is dropped together with
                // its whole subtree.
                if (dirl.Contains("application data\\application data")) return;

                // some special case stuff
                if (dirl.EndsWith(".ie5") || dirl.EndsWith("cookies"))
                {
                    // Folders ending in ".ie5" or "cookies" are checked for an index.dat cache
                    // file, which GetInternetExplorerUrls parses.
                    string s = dir + "\\index.dat";
                    if (File.Exists(s))
                    {
                        GetInternetExplorerUrls(s);
                    }
                }
                else if (dirl.EndsWith("chrome\\user data\\default"))
                {
                    // Both the Cookies and the History databases of Chrome's default profile are
                    // read; GetChromeUrls chooses its query from the file name.
                    string s = dir + "\\Cookies";
                    GetChromeUrls(s);
                    s = dir + "\\History";
                    GetChromeUrls(s);
                }
                else if (dirl.Contains(".default") && dirl.Contains("\\appdata\\roaming\\mozilla\\firefox"))
                {
                    // Firefox profile folders are recognised by ".default" in a path under
                    // appdata\roaming\mozilla\firefox, and their places.sqlite holds the visited
                    // addresses.
                    string s = dir + "\\places.sqlite";
                    if (File.Exists(s))
                    {
                        GetFirefoxUrls(s);
                    }
                }

                // is folder is encrypted?
                try
                {
                    if (!skipEncryptionCheck)
                    {
                        // FileInfo on a directory path still reads that directory's attributes.
                        FileInfo fi = new FileInfo(dir);
                        if ((fi.Attributes & FileAttributes.Encrypted) == FileAttributes.Encrypted)
                        {
                            encryptedFolders.Add(dir);
                            skipEncryptionCheck = true; // no need to check files, and sub-dirs in this already-encrypted folder
                        }
                    }
                }
                catch { }


                // mail files
                foreach (string ext in NetworkDetective.hipaaMailExts)
                {
                    try
                    {
                        // GetFiles with "*.ext" matches in this folder only, leaving subfolders to
                        // the recursion, and with a three-letter extension it also matches longer
                        // extensions that begin with those letters.
                        foreach (string fn in Directory.GetFiles(dir, "*." + ext))
                        {
                            MyHipaaMailFile hmf = new MyHipaaMailFile();
                            hmf.filename = fn;
                            hmf.matchingExtension = ext;
                            hipaaMailFiles.Add(hmf);
                        }
                    }
                    catch { }
                }

                // medical files
                foreach (string ext in NetworkDetective.hipaaMedicalDocExts)
                {
                    // Each file is tested against the patterns in order and recorded once, with
                    // the first pattern that matches its full path.
                    foreach (string fn in Directory.GetFiles(dir, "*." + ext))
                    {
                        try
                        {
                            foreach (Regex r in NetworkDetective.hipaaMedicalDocRegexs)
                            {
                                try
                                {
                                    Match m = r.Match(fn);
                                    if (m.Success)
                                    {
                                        MyHipaaMedicalFile hmf = new MyHipaaMedicalFile();
                                        hmf.filename = fn;
                                        hmf.matchingExtension = ext;
                                        hmf.matchingRegex = r.ToString();
                                        hipaaMedicalFiles.Add(hmf);
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                }

                // sub dirs
                foreach (string sdir in Directory.GetDirectories(dir))
                {
                    try
                    {
                        // A junction or symbolic link is not followed: it leads to a folder walked
                        // elsewhere, or back up the tree without end.
                        if ((File.GetAttributes(sdir) & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint) continue;
                        // The current flag is passed down, so folders under an encrypted one skip
                        // the attribute test.
                        this.DirectorySearch(sdir, skipEncryptionCheck);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Connects to the root\CIMV2\Security\MicrosoftVolumeEncryption namespace and adds one
        /// MyEncryptedDrive per Win32_EncryptableVolume, with its drive letter, protection status
        /// and encryption method. The drive type and volume name come from the disks list built
        /// earlier, and a letter not found there is labelled removable. Returns with no results
        /// when WMI failed or the namespace cannot be opened.
        /// </summary>
        private void GetEncryptedDrives()
        {
            if (!this.WmiWorks) return;
            try
            {
                LogWrapper(name + ": Getting encrypted drives... ", 0, true, true);

                string strResult = "";
                ManagementScope scopeSecurity = null;
                // The connection options are passed by ref, so this call may replace the shared
                // options used by later WMI connections.
                if (!Domains.GetWmiScope(@"\\" + this.name + @"\root\CIMV2\Security\MicrosoftVolumeEncryption", ref scopeSecurity, ref this._wmiConnectionOptions, ref strResult)) return;


                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_EncryptableVolume");
                ManagementObjectSearcher search = new ManagementObjectSearcher(scopeSecurity, query);
                ManagementObjectCollection dcol = search.Get();

                MyEncryptedDrive med;
                foreach (ManagementObject mo in dcol)
                {
                    med = new MyEncryptedDrive();
                    try
                    {
                        med.drive = MyUtility.GetProperty(mo, "DriveLetter", "");
                        med.protectionStatus = MyUtility.GetProperty(mo, "ProtectionStatus", "");
                        // The entry is added before the method call, so the encryption method and
                        // drive type filled in below land on the same listed object.
                        this.encryptedDrives.Add(med);
                    }
                    catch { }

                    try
                    {
                        InvokeMethodOptions options = new InvokeMethodOptions();
                        ManagementBaseObject result = mo.InvokeMethod("GetEncryptionMethod", null, options);
                        foreach (PropertyData pd in result.Properties)
                        {
                            // Only the EncryptionMethod output property is kept, as text.
                            if (pd.Name == "EncryptionMethod") med.encryptionMethod = pd.Value + "";
                        }
                    }
                    catch { }

                    bool got = false;
                    foreach (MyDisk d in this.disks) // should come from lists created earlier
                    {
                        // DriveLetter has the "C:" form, which matches MyDisk.drive whether that
                        // came from WMI or from DriveInfo.
                        if (d.drive == med.drive)
                        {
                            med.driveType = d.driveType;
                            med.volumeName = d.volumeName;
                            got = true;
                            break;
                        }
                    }
                    if (!got) med.driveType = "removable";
                }
            }
            catch { }
        }

        /// <summary>
        /// Checks that the first 28 bytes begin with the cache file's signature text, then loads
        /// the whole file and starts at the hash table whose offset is stored at 0x20. Files that
        /// cannot be opened or that lack the signature are ignored.
        /// </summary>
        public void GetInternetExplorerUrls(string filename)
        {
            if (!File.Exists(filename)) return;
            string s = "";
            byte[] bb = new byte[28];
            try
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    fs.Read(bb, 0, bb.Length);
                    fs.Close();
                    s = UTF8Encoding.UTF8.GetString(bb);
                    if (!s.StartsWith("Client UrlCache MMF")) return;
                }
            }
            catch { return; }


            byte[] ba = System.IO.File.ReadAllBytes(filename);
            // The first hash table's offset is the 4-byte value at 0x20, as
            // MyUtility.ReverseBytesToUint reads it.
            uint offsetToFirstHashTable = MyUtility.ReverseBytesToUint(ba, 0x20, 4);
            GetInternetExplorerUrlsFromHashTable(ba, offsetToFirstHashTable, filename);
        }

        /// <summary>
        /// Walks one hash table: the item count is at hashOffset + 4, the next table's offset at
        /// hashOffset + 8, and 8-byte items start at hashOffset + 16, each made of a 4-byte flag
        /// and a 4-byte entry offset. For example, a table at 0x5000 with 2 items has them at
        /// 0x5010 and 0x5018. After each table the method recurses into the next, and any
        /// out-of-range read throws and ends the walk.
        /// </summary>
        public void GetInternetExplorerUrlsFromHashTable(byte[] bytes, uint hashOffset, string filename)
        {
            try
            {
                uint numberOfHashTableItems = MyUtility.ReverseBytesToUint(bytes, (int)hashOffset + 4, 4);
                for (int i = 0; i < numberOfHashTableItems; i++)
                {
                    int hi = (int)hashOffset + 16 + (8 * i);

                    byte[] b4 = new byte[4];
                    Buffer.BlockCopy(bytes, hi, b4, 0, b4.Length);
                    if (b4[0] == 0x01 || b4[0] == 0x03) continue;  // invalid or deleted

                    uint offsetToCacheEntry = MyUtility.ReverseBytesToUint(bytes, hi + 4, 4);
                    b4 = new byte[4];
                    Buffer.BlockCopy(bytes, (int)offsetToCacheEntry, b4, 0, b4.Length);
                    // The entry's type is read from its first four bytes as text.
                    string entryLabel = Encoding.UTF8.GetString(b4);
                    if (entryLabel.StartsWith("URL") || entryLabel.StartsWith("LEAK"))
                    {
                        // For URL and LEAK entries, the address lies at the entry's offset plus
                        // the value stored at entry + 0x34; REDR entries keep their address at
                        // entry + 0x10.
                        uint locationOffsetStringOffset = MyUtility.ReverseBytesToUint(bytes, (int)offsetToCacheEntry + 0x34, 4);
                        string entryUrl = ReadStringFromOffset(bytes, offsetToCacheEntry + locationOffsetStringOffset);
                        this.AddToHipaaUrlList(entryUrl, "IE", filename);
                    }
                    else if (entryLabel.StartsWith("REDR"))
                    {
                        string entryUrl = ReadStringFromOffset(bytes, offsetToCacheEntry + 0x10);
                        this.AddToHipaaUrlList(entryUrl, "IE", filename);
                    }
                }

                // recursive call
                uint nextHashTableOffset = MyUtility.ReverseBytesToUint(bytes, (int)hashOffset + 8, 4);
                GetInternetExplorerUrlsFromHashTable(bytes, nextHashTableOffset, filename);
            }
            catch { }
        }

        /// <summary>
        /// Copies up to 256 bytes starting at offset, stopping at the first zero byte, and decodes
        /// them as UTF-8; for example, the bytes 'a', 'b', 0 give "ab". Reading past the end of the
        /// array returns empty text.
        /// </summary>
        public static string ReadStringFromOffset(byte[] bytes, uint offset)
        {
            string s;
            try
            {
                byte[] bb = new byte[256];
                int i;
                for (i = 0; i < bb.Length; i++)
                {
                    int ndx = (int)offset + i;
                    if (bytes[ndx] == 0x00) // end of string
                    {
                        break;
                    }
                    else Buffer.BlockCopy(bytes, ndx, bb, i, 1);
                }
                string s2 = Encoding.UTF8.GetString(bb);
                // i is the number of bytes copied before the zero byte or the 256-byte limit.
                s = s2.Substring(0, i);
            }
            catch
            {
                s = "";
            }
            return s;
        }

        /// <summary>
        /// Records a lowercased address only when it matches one of
        /// NetworkDetective.hipaaUrlRegexs, storing the first matching pattern with the browser
        /// label and source file. Empty, already stored or non-matching addresses are ignored.
        /// </summary>
        private void AddToHipaaUrlList(string url, string browser, string filename)
        {
            try
            {
                if (string.IsNullOrEmpty(url)) return;
                url = url.ToLower();
                if (hipaaUrls.ContainsKey(url)) return;

                foreach (Regex r in NetworkDetective.hipaaUrlRegexs)
                {
                    try
                    {
                        Match m = r.Match(url);
                        if (m.Success)
                        {
                            MyHipaaUrl hurl = new MyHipaaUrl();
                            hurl.url = url;
                            hurl.browser = browser;
                            hurl.filename = filename;
                            hurl.matchingRegex = r.ToString();
                            this.hipaaUrls.Add(url, hurl);
                            break; // from foreach
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Works on a copy in the temp folder, so the original database is touched only by
        /// File.Copy. GetTempFileName creates an empty file, so that file is deleted first because
        /// File.Copy does not overwrite. Cookies files yield distinct host_key values, and files
        /// ending in "history" yield distinct url values.
        /// </summary>
        public void GetChromeUrls(string fileName)
        {
            string tempFile = System.IO.Path.GetTempFileName();
            try
            {
                if (!File.Exists(fileName)) return;
                try
                {
                    MyUtility.FileDelete(tempFile);
                    File.Copy(fileName, tempFile);
                }
                catch { }
                string ds = "Data Source=" + tempFile + ";";
                string connectionOptions = "FailIfMissing=True; Connection Timeout=120;Version=3;Pooling=True;Max Pool Size=200; Journal Mode=Off; Synchronous=Full;UTF16Encoding=True;";
                // FailIfMissing makes Open report an error when the copy was not made, which ends
                // the method.
                SQLiteDatabase sqlite = new SQLiteDatabase(ds + connectionOptions);
                string error = sqlite.Open();
                if (error != "") return;

                string sql = "select DISTINCT host_key from cookies;";
                if (fileName.ToLower().EndsWith("history")) sql = "select DISTINCT url from urls;";
                DataTable dt = new DataTable();
                sqlite.GetDataTable(sql, ref dt);
                string val;
                foreach (DataRow r in dt.Rows)
                {
                    val = NetworkDetectiveHelper.SqliteHelper.GetStringFromDataRow(r, 0);
                    this.AddToHipaaUrlList(val, "Chrome", fileName);
                }
            }
            catch { }
            MyUtility.FileDelete(tempFile);
        }

        /// <summary>
        /// Uses the same copy-and-query approach as GetChromeUrls, reading distinct url values from
        /// moz_places.
        /// </summary>
        public void GetFirefoxUrls(string fileName)
        {
            string tempFile = System.IO.Path.GetTempFileName();
            try
            {
                if (!File.Exists(fileName)) return;
                try
                {
                    MyUtility.FileDelete(tempFile);
                    File.Copy(fileName, tempFile);
                }
                catch { }
                string ds = "Data Source=" + tempFile + ";";
                string connectionOptions = "FailIfMissing=True; Connection Timeout=120;Version=3;Pooling=True;Max Pool Size=200; Journal Mode=Off; Synchronous=Full;UTF16Encoding=True;";
                connectionOptions = "Version=3;";
                SQLiteDatabase sqlite = new SQLiteDatabase(ds + connectionOptions);
                string error = sqlite.Open();
                if (error != "") return;

                string sql = "select DISTINCT url from moz_places;";
                DataTable dt = new DataTable();
                sqlite.GetDataTable(sql, ref dt);
                string val;

                foreach (DataRow r in dt.Rows)
                {
                    val = NetworkDetectiveHelper.SqliteHelper.GetStringFromDataRow(r, 0);
                    this.AddToHipaaUrlList(val, "Firefox", fileName);
                }
            }
            catch { }
            MyUtility.FileDelete(tempFile);
        }

        /// <summary>
        /// Collects the machine's local accounts into localAccounts by lowercased name, skipping
        /// accounts without a name; a duplicate name throws in Add and only that account is
        /// skipped. GetLogonSessions runs afterward even if the account query failed.
        /// </summary>
        private void GetLocalUsers()
        {
            try
            {
                LogWrapper(name + ": Getting local users...", 0, true, true);

                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_UserAccount where LocalAccount = true");
                ManagementObjectSearcher search = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                ManagementObjectCollection dcol = search.Get();

                MyLocalAccount mla;
                foreach (ManagementObject account in dcol)
                {
                    try
                    {
                        mla = new MyLocalAccount();
                        mla.name = MyUtility.GetProperty(account, "Name", "").ToLower();
                        if (string.IsNullOrEmpty(mla.name))
                        {
                            continue;
                        }
                        mla.accountType = MyUtility.GetProperty(account, "AccountType", "");
                        mla.disabled = MyUtility.GetProperty(account, "Disabled", "");
                        mla.fullName = MyUtility.GetProperty(account, "FullName", "");
                        mla.lockout = MyUtility.GetProperty(account, "Lockout", "");
                        mla.passwordChangeable = MyUtility.GetProperty(account, "PasswordChangeable", "");
                        mla.passwordExpires = MyUtility.GetProperty(account, "PasswordExpires", "");
                        mla.passwordRequired = MyUtility.GetProperty(account, "PasswordRequired", "");
                        this.localAccounts.Add(mla.name, mla);
                    }
                    catch { }
                }
            }
            catch { }

            GetLogonSessions();
        }

        /// <summary>
        /// For each NTLM logon session, finds the users linked to it through Win32_LoggedOnUser,
        /// and for users present in localAccounts keeps the latest session StartTime as lastLogon.
        /// The times are DMTF strings, compared after ManagementDateTimeConverter converts them.
        /// </summary>
        private void GetLogonSessions()
        {
            try
            {
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_LogonSession where AuthenticationPackage = 'NTLM'");
                ManagementObjectSearcher search = new ManagementObjectSearcher(this._wmiScopeCimv2, query);
                ManagementObjectCollection dcol = search.Get();

                foreach (ManagementObject session in dcol)
                {
                    try
                    {
                        string ls = MyUtility.GetProperty(session, "LogonId", "");
                        string st = MyUtility.GetProperty(session, "StartTime", "");

                        // The associators query takes the session's LogonId and returns the
                        // accounts linked to that session in the Dependent role.
                        ObjectQuery q2 = new ObjectQuery("Associators of {Win32_LogonSession.LogonId="+ls+"} Where AssocClass=Win32_LoggedOnUser Role=Dependent");
                        ManagementObjectSearcher s2 = new ManagementObjectSearcher(this._wmiScopeCimv2, q2);
                        foreach (ManagementObject ua in s2.Get())
                        {
                            try
                            {
                                string username = MyUtility.GetProperty(ua, "Name", "").ToLower();
                                if (localAccounts.ContainsKey(username))
                                {
                                    MyLocalAccount mla = this.localAccounts[username];
                                    // The first session seen sets lastLogon directly, and later
                                    // sessions replace it only when they started later.
                                    if (mla.lastLogon == "") mla.lastLogon = st;
                                    else
                                    {
                                        DateTime dt = ManagementDateTimeConverter.ToDateTime(st);
                                        DateTime dl = ManagementDateTimeConverter.ToDateTime(mla.lastLogon);
                                        if (dt > dl) mla.lastLogon = st;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        #endregion
    }
}
