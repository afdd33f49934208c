/*
 * Holds everything gathered about one audited machine as mutable properties: identity and
 * reachability strings, flags recording which remote query methods succeeded, hardware and
 * software lists, operating system details and security products. Every property is a plain
 * get/set pair over its backing field, with no validation or derived values, so whatever the
 * caller assigns is what is read back. Computers sort by name through CompareTo, and
 * GetMatchProperties names Name as the only key for pairing a machine with its counterpart in
 * another assessment.
 */
using System;
using System.Collections.Generic;

namespace NetworkAssessmentParser
{
    public class Computer : Diffable, IComparable
    {
        #region Properties
        private string name;
        private string status;
        /// <summary>
        /// Public field rather than a property, created eagerly so callers can set firewall details
        /// on it without first assigning an instance.
        /// </summary>
        public WindowsFirewall windowsFirewall = new WindowsFirewall();
        private string description;
        private string location;
        /// <summary>
        /// These flags default to false, so a machine whose queries were never attempted reads the
        /// same as one whose queries failed.
        /// </summary>
        private bool wmiWorked;
        private bool wmiRegistryWorked;
        private bool remoteRegistryWorked;
        private bool wmiRegistryWorks;

        /// <summary>
        /// Collections initialized here start empty, so callers can Add to them directly; a setter
        /// can still replace them, including with null.
        /// </summary>
        private List<Disk> disks = new List<Disk>();
        private List<Application> applications = new List<Application>();

        /// <summary>
        /// Unlike the other lists, printers and shares start as null and stay null until assigned,
        /// so readers must check before enumerating.
        /// </summary>
        private List<Printer> printers;
        private string processorName;

        /// <summary>
        /// Addresses, DNS entries and operating systems are each held as one string rather than a
        /// list, in whatever format the caller supplies. Addresses and operating systems start empty,
        /// so a computer read without those elements still matches and counts without a null.
        /// </summary>
        private string ipAddresses = string.Empty;
        private string dnsEntries;
        private string operatingSystems = string.Empty;
        private List<Share> shares;
        private string cpu;
        private string ram;
        private string systemEventLog;
        private string applicationEventLog;
        private string scheduledTasks;
        private string diskCapacity;
        private string lastLogin;
        /// <summary>
        /// These six fields default to the empty string rather than null, so they can be
        /// concatenated or compared without a null check even when never set.
        /// </summary>
        private string serviceTag = string.Empty;
        private string cpuCount = string.Empty;
        private string cpuCoreCount = string.Empty;
        private string windowsKey = string.Empty;
        private string osVersionFromRegistry = string.Empty;
        private string makeModel = string.Empty;
        private List<MemoryBank> memoryBanks = new List<MemoryBank>();
        private List<Cpu> cpus = new List<Cpu>();
        private List<SystemSlot> systemSlots = new List<SystemSlot>();
        private List<Nic> nics = new List<Nic>();
        /// <summary>
        /// Created eagerly, so Os is never null unless a caller assigns null.
        /// </summary>
        private OperatingSystem os = new OperatingSystem();
        /// <summary>
        /// The three security product lists share the SecurityCenter type and differ only in which
        /// list an entry is placed in.
        /// </summary>
        private List<SecurityCenter> antiVirusProducts = new List<SecurityCenter>();
        private List<SecurityCenter> antiSpywareProducts = new List<SecurityCenter>();
        private List<SecurityCenter> firewallProducts = new List<SecurityCenter>();

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public string Location
        {
            get { return location; }
            set { location = value; }
        }
        public bool WmiWorked
        {
            get { return wmiWorked; }
            set { wmiWorked = value; }
        }
        public bool WmiRegistryWorked
        {
            get { return wmiRegistryWorked; }
            set { wmiRegistryWorked = value; }
        }
        public bool RemoteRegistryWorked
        {
            get { return remoteRegistryWorked; }
            set { remoteRegistryWorked = value; }
        }
        public bool WmiRegistryWorks
        {
            get { return wmiRegistryWorks; }
            set { wmiRegistryWorks = value; }
        }
        public List<Printer> Printers
        {
            get { return printers; }
            set { printers = value; }
        }
        public string ProcessorName
        {
            get { return processorName; }
            set { processorName = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string IpAddresses
        {
            get { return ipAddresses; }
            set { ipAddresses = value; }
        }
        public string DnsEntries
        {
            get { return dnsEntries; }
            set { dnsEntries = value; }
        }
        public string OperatingSystems
        {
            get { return operatingSystems; }
            set { operatingSystems = value; }
        }
        /// <summary>
        /// Internal, unlike the other properties, so Shares is reachable only within this assembly.
        /// </summary>
        internal List<Share> Shares
        {
            get { return shares; }
            set { shares = value; }
        }
        public string Status
        {
            get { return status; }
            set { status = value; }
        }
        public string Cpu
        {
            get { return cpu; }
            set { cpu = value; }
        }
        public string Ram
        {
            get { return ram; }
            set { ram = value; }
        }
        public string SystemEventLog
        {
            get { return systemEventLog; }
            set { systemEventLog = value; }
        }
        public string ApplicationEventLog
        {
            get { return applicationEventLog; }
            set { applicationEventLog = value; }
        }
        public string ScheduledTasks
        {
            get { return scheduledTasks; }
            set { scheduledTasks = value; }
        }
        public string DiskCapacity
        {
            get { return diskCapacity; }
            set { diskCapacity = value; }
        }
        public List<Disk> Disks
        {
            get { return disks; }
            set { disks = value; }
        }
        public List<Application> Applications
        {
            get { return applications; }
            set { applications = value; }
        }
        public string LastLogin
        {
            get { return lastLogin; }
            set { lastLogin = value; }
        }
        public string ServiceTag
        {
            get { return serviceTag; }
            set { serviceTag = value; }
        }
        public string CpuCount
        {
            get { return cpuCount; }
            set { cpuCount = value; }
        }
        public string CpuCoreCount
        {
            get { return cpuCoreCount; }
            set { cpuCoreCount = value; }
        }
        public string WindowsKey
        {
            get { return windowsKey; }
            set { windowsKey = value; }
        }
        public string OsVersionFromRegistry
        {
            get { return osVersionFromRegistry; }
            set { osVersionFromRegistry = value; }
        }
        public string MakeModel
        {
            get { return makeModel; }
            set { makeModel = value; }
        }
        public List<MemoryBank> MemoryBanks
        {
            get { return memoryBanks; }
            set { memoryBanks = value; }
        }
        public List<Cpu> Cpus
        {
            get { return cpus; }
            set { cpus = value; }
        }
        public List<SystemSlot> SystemSlots
        {
            get { return systemSlots; }
            set { systemSlots = value; }
        }
        public List<Nic> Nics
        {
            get { return nics; }
            set { nics = value; }
        }
        public OperatingSystem Os
        {
            get { return os; }
            set { os = value; }
        }
        public List<SecurityCenter> AntiVirusProducts
        {
            get { return antiVirusProducts; }
            set { antiVirusProducts = value; }
        }
        public List<SecurityCenter> AntiSpywareProducts
        {
            get { return antiSpywareProducts; }
            set { antiSpywareProducts = value; }
        }
        public List<SecurityCenter> FirewallProducts
        {
            get { return firewallProducts; }
            set { firewallProducts = value; }
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders computers by name using the culture-sensitive string comparison, so "alpha"
        /// precedes "Beta" here, whereas an ordinal comparison would put "Beta" first. obj must be
        /// a Computer or the cast throws InvalidCastException; a null obj or a null name on this
        /// instance throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            Computer comp = (Computer)obj;
            return name.CompareTo(comp.name);
        }
        #endregion

        #region Diffable Members

        /// <summary>
        /// Returns a new one-element array on each call, naming only the Name property as the match
        /// key; no other property takes part in identifying the machine.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] properties = new string[1];
            properties[0] = "Name";
            return properties;
        }

        #endregion
    }
}
