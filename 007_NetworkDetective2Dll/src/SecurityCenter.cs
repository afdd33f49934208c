/*
 * Collects the antivirus, antispyware and firewall products registered on a computer, plus the
 * Windows Firewall on/off flags for each profile. GetData is the entry point: it stores the
 * computer name that every query uses, queries the three product classes in root\SecurityCenter2,
 * and on any error retries the same class in root\SecurityCenter. For the firewall flags it first
 * tries the WMI registry provider, checking the 32-bit view and then the 64-bit view, and then
 * falls back to direct registry access in the same order, stopping once a profile key is found.
 * Results build up in public lists and booleans that nothing clears, and logging goes through
 * LogWrapper, which stays silent when localRun is set.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Microsoft.Win32;

namespace NetworkDetective2Dll
{
    public class SecurityCenter
    {
        /// <summary>
        /// Appended to by GetSecurityCenter or its fallback and never cleared, so calling GetData
        /// twice on one instance lists each product twice.
        /// </summary>
        public List<MySecurityCenter> antiVirusList;
        public List<MySecurityCenter> antiSpywareList;
        public List<MySecurityCenter> firewallList;

        /// <summary>
        /// All flags start false and are only ever set to true. A later pass can add to the result
        /// of an earlier one but can never undo it.
        /// </summary>
        public bool windowsFirewallInstalled;
        public bool windowsFirewallDomainOn;
        public bool windowsFirewallPublicOn;
        public bool windowsFirewallPrivateOn;
        /// <summary>
        /// The Gp flags come from the SOFTWARE\Policies\Microsoft\WindowsFirewall keys rather than
        /// from the service's own FirewallPolicy keys. They are read whether or not the service
        /// keys were found.
        /// </summary>
        public bool windowsFirewallGpDetected;
        public bool windowsFirewallGpDomainOn;
        public bool windowsFirewallGpStandardOn;


        private string _computerName;
        public string ComputerName
        {
            get { return _computerName; }
            set { _computerName = value; }
        }

        /// <summary>
        /// When true, LogWrapper drops every message instead of forwarding it to the main log.
        /// </summary>
        public bool localRun = false;

        public SecurityCenter()
        {
            antiVirusList = new List<MySecurityCenter>();
            antiSpywareList = new List<MySecurityCenter>();
            firewallList = new List<MySecurityCenter>();

            windowsFirewallInstalled = false;
            windowsFirewallDomainOn = false;
            windowsFirewallPublicOn = false;
            windowsFirewallPrivateOn = false;
            windowsFirewallGpDetected = false;
            windowsFirewallGpDomainOn = false;
            windowsFirewallGpStandardOn = false;
        }

        /// <summary>
        /// wmiRegistry may be null, in which case only the direct-registry path runs. ComputerName
        /// must be set first because every helper builds its WMI path or registry target from it.
        /// </summary>
        public void GetData(string computerName, ConnectionOptions connectionOptionsForWmi, ManagementClass wmiRegistry)
        {
            ComputerName = computerName;

            GetSecurityCenter("AntiVirusProduct", antiVirusList, connectionOptionsForWmi);
            GetSecurityCenter("AntiSpywareProduct", antiSpywareList, connectionOptionsForWmi);
            GetSecurityCenter("FirewallProduct", firewallList, connectionOptionsForWmi);


            // try to use the WMI over RPC to registry key ... if 64 bit, check both 64 and 32 registry views
            if (wmiRegistry != null)
            {
                // The 32-bit view is read first, and the 64-bit view only if the 32-bit pass did
                // not find the domain profile value. Either pass may still set the Gp flags.
                GetWindowsFirewallViaWmi(false, wmiRegistry);
                if (!windowsFirewallInstalled) GetWindowsFirewallViaWmi(true, wmiRegistry);
            }

            // if that did not work, try to use Registry class, where supported, remotable but still on regular default 32 bit ports and firewall ruleset
            if (!windowsFirewallInstalled)
            {
                // Runs only when neither WMI pass found the domain profile value, including the
                // case where wmiRegistry was null.
                GetWindowsFirewall(false);
                if (!windowsFirewallInstalled) GetWindowsFirewall(true);
            }
        }

        /// <summary>
        /// Any exception, including a missing namespace or a null property whose ToString throws,
        /// switches to the older schema below for the same class. An empty result returns normally
        /// and does not trigger that fallback.
        /// </summary>
        private void GetSecurityCenter(string wmiTable, List<MySecurityCenter> list, ConnectionOptions connectionOptionsForWmi)
        {
            try
            {
                // Builds a path such as \\PC01\root\SecurityCenter2 from the stored computer name.
                string query = "\\\\" + ComputerName + "\\root\\SecurityCenter2";
                ManagementScope managementScope = new ManagementScope(query, connectionOptionsForWmi);
                ObjectQuery objquery = new ObjectQuery("select * from " + wmiTable);
                using (ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(managementScope, objquery))
                {
                // Limits the query to 10 seconds so that an unresponsive host does not block the
                // scan.
                moSearcher.Options.Timeout = new TimeSpan(0, 0, 10);
                using (ManagementObjectCollection moCollection = moSearcher.Get())
                {
                // Having no products of this class is treated as a valid answer, not as an error.
                if (moCollection.Count == 0)
                {
                    return;
                }

                foreach (ManagementObject mo in moCollection)
                using (mo)
                {
                    MySecurityCenter myValue = new MySecurityCenter();

                    myValue.Name = mo["displayName"].ToString();
                    LogWrapper(ComputerName + ": INFO - AV Name: " + myValue.Name,0,true,true);

                    // This schema has no separate vendor or version fields here, so Type simply
                    // repeats the display name.
                    myValue.Type = myValue.Name;

                    // Only two bytes of productState are used: bits 8–15 decide IsEnabled and bits
                    // 0–7 decide UpToDate, and higher bits are ignored. For example, 0x41000 gives
                    // (0x1000 >> 8) = 0x10 >= 0x10, which is enabled, and a low byte of 0x00,
                    // which is up to date. 0x40110 gives 0x01, which is not enabled, and a low
                    // byte of 0x10, which is not up to date.
                    int state = int.Parse(mo["productState"].ToString());
                    LogWrapper(ComputerName + ": INFO - AV State: " + state, 0, true, true);

                    int JustTheEnabledBits = (0xFF00 & state) >> 8;
                    myValue.IsEnabled = JustTheEnabledBits >= 0x10;
                    LogWrapper(ComputerName + ": INFO - AV Active: " + myValue.IsEnabled, 0, true, true);

                    int JustTheUpToDateBits = 0xFF & state;
                    myValue.UpToDate = JustTheUpToDateBits == 0;
                    LogWrapper(ComputerName + ": INFO - AV Up-To-Date: " + (JustTheUpToDateBits == 0), 0, true, true);

                    // A null pathToSignedProductExe throws here, and the catch block then retries
                    // the whole class in the older namespace.
                    string path = mo["pathToSignedProductExe"].ToString();
                    LogWrapper(ComputerName + ": INFO - AV Exe Path: " + path, 0, true, true);
                    myValue.ExePath = path;

                    list.Add(myValue);
                }
                }
                }
            }
            catch (Exception e)
            {
                // Logs the cause before falling back, so the log shows why the older schema was
                // tried.
                LogWrapper(ComputerName + " (" + wmiTable + "): " + e.Message, 0, true, true);
                LogWrapper(ComputerName + " (" + wmiTable + "): Error reading security domain, will try with windows XP schema...",0,true,true);
                GetOlderVersionsBasicData(wmiTable, list, connectionOptionsForWmi);

            }
        }

        //  Data from windows XP
        private void GetOlderVersionsBasicData(string wmiTable, List<MySecurityCenter> list, ConnectionOptions connectionOptionsForWmi)
        {
            try
            {
                // Queries the same class name in root\SecurityCenter. Failures here are only
                // logged, and there is no further fallback.
                string query = "\\\\" + ComputerName + "\\root\\SecurityCenter";
                ManagementScope managementScope = new ManagementScope(query, connectionOptionsForWmi);
                ObjectQuery objquery = new ObjectQuery("select * from " + wmiTable);
                using (ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(managementScope, objquery))
                {
                moSearcher.Options.Timeout = new TimeSpan(0, 0, 10);
                using (ManagementObjectCollection moCollection = moSearcher.Get())
                {
                if (moCollection.Count == 0)
                {
                    return;
                }

                foreach (ManagementObject mo in moCollection)
                using (mo)
                {
                    MySecurityCenter myValue = new MySecurityCenter();
                    myValue.Name = mo["displayName"].ToString();
                    LogWrapper(ComputerName + ": INFO - Name : " + myValue.Name,0,true,true);

                    // A direct cast, so a null or non-boolean property throws and ends the loop.
                    // Products added before that point stay in the list.
                    myValue.IsEnabled = (bool)mo["onAccessScanningEnabled"];
                    LogWrapper(ComputerName + ": INFO - Antivirus Active:" + myValue.IsEnabled,0,true,true);

                    // Compares the text in upper case with "TRUE", so this works whether the
                    // property comes back as a boolean ("True") or as a string.
                    myValue.UpToDate = mo["productUpToDate"].ToString().ToUpper().Equals("TRUE");
                    LogWrapper(ComputerName + ": INFO - Uptodate:" + mo["productUpToDate"].ToString(), 0, true, true);

                    string manufacturer = mo["companyName"].ToString();
                    LogWrapper(ComputerName + ": INFO - Manufacturer: " + manufacturer, 0, true, true);

                    string version = mo["versionNumber"].ToString();
                    LogWrapper(ComputerName + ": INFO - Version: " + version, 0, true, true);

                    // Builds a combined description, for example manufacturer "Vendor", name
                    // "Scanner" and version "8.1" give "Vendor - Scanner - 8.1".
                    myValue.Type = manufacturer + " - " + myValue.Name + " - " + version;
                    
                    list.Add(myValue);
                }
                }
                }
            }
            catch (Exception myUnknownException)
            {
                LogWrapper(ComputerName + ": Error reading security domain, maybe this is an old windows. " + myUnknownException.Message, 0, true, true);
            }
        }

        /// <summary>
        /// do64 is passed through to MyUtility.TargetKey for every key. A non-empty domain profile
        /// value marks the firewall as installed, "1" means it is on, and any other non-empty value
        /// means it is installed but off.
        /// </summary>
        private void GetWindowsFirewall(bool do64)
        {
            RegistryKey rk;

            try
            {
                rk = Utility.MyUtility.TargetKey(ComputerName, do64, "SYSTEM\\CurrentControlSet\\services\\SharedAccess\\Parameters\\FirewallPolicy\\DomainProfile");
                string value = Utility.MyUtility.GetTargetValue(rk, "EnableFirewall", "");
                if (!String.IsNullOrEmpty(value))
                {
                    windowsFirewallInstalled = true;
                    if (value == "1") windowsFirewallDomainOn = true;

                    // The public and standard profiles are only read once the domain profile value
                    // exists, so their flags stay false otherwise.
                    rk = Utility.MyUtility.TargetKey(ComputerName, do64, "SYSTEM\\CurrentControlSet\\services\\SharedAccess\\Parameters\\FirewallPolicy\\PublicProfile");
                    value = Utility.MyUtility.GetTargetValue(rk, "EnableFirewall", "");
                    if (value == "1") windowsFirewallPublicOn = true;

                    rk = Utility.MyUtility.TargetKey(ComputerName, do64, "SYSTEM\\CurrentControlSet\\services\\SharedAccess\\Parameters\\FirewallPolicy\\StandardProfile");
                    value = Utility.MyUtility.GetTargetValue(rk, "EnableFirewall", "");
                    // The StandardProfile key sets the Private flag.
                    if (value == "1") windowsFirewallPrivateOn = true;
                }


                // The policy keys are checked even when the service keys were missing, so the Gp
                // flags can be set while windowsFirewallInstalled stays false.
                rk = Utility.MyUtility.TargetKey(ComputerName, do64, "SOFTWARE\\Policies\\Microsoft\\WindowsFirewall\\DomainProfile");
                value = Utility.MyUtility.GetTargetValue(rk, "EnableFirewall", "");
                if (!String.IsNullOrEmpty(value))
                {
                    windowsFirewallGpDetected = true;
                    if (value == "1") windowsFirewallGpDomainOn = true;

                    rk = Utility.MyUtility.TargetKey(ComputerName, do64, "SOFTWARE\\Policies\\Microsoft\\WindowsFirewall\\StandardProfile");
                    value = Utility.MyUtility.GetTargetValue(rk, "EnableFirewall", "");
                    if (value == "1") this.windowsFirewallGpStandardOn = true;
                }
            }
            // we just want silent failure
            catch (Exception) { }
        }

        /// <summary>
        /// The single point through which this class logs, so that local runs write nothing to the
        /// main log.
        /// </summary>
        public void LogWrapper(string s, int indent, bool withNewline, bool withTimestamp)
        {
            if(!localRun) NetworkDetective.WriteToMainLog(s,indent,withNewline,withTimestamp);
        }

        /// <summary>
        /// Same key logic as GetWindowsFirewall, but read through the WMI registry provider. The
        /// __ProviderArchitecture and __RequiredArchitecture context values select the 32-bit or
        /// 64-bit registry view for the provider. Any exception ends the pass silently and keeps
        /// the flags set so far.
        /// </summary>
        private void GetWindowsFirewallViaWmi(bool do64, ManagementClass wmiRegistry)
        {
            // Clones the caller's options before any context value is added, so the 64-bit pass
            // can hand back the scope's previous options.
            ConnectionOptions origConnOptions = (ConnectionOptions)(wmiRegistry.Scope.Options.Clone());
            try
            {
                if (do64)
                {
                    wmiRegistry.Scope.Options.Context.Add("__ProviderArchitecture", 64);
                    wmiRegistry.Scope.Options.Context.Add("__RequiredArchitecture", true);
                }
                else
                {
                    wmiRegistry.Scope.Options.Context.Add("__ProviderArchitecture", 32);
                    wmiRegistry.Scope.Options.Context.Add("__RequiredArchitecture", true);
                }

                string result;
                // The empty default means a missing key or value comes back as "", which the
                // checks below treat as "not found".
                result = RemoteRegistryViaWmi.GetDword(wmiRegistry, "SYSTEM\\CurrentControlSet\\services\\SharedAccess\\Parameters\\FirewallPolicy\\DomainProfile", "EnableFirewall", "");
                if (!String.IsNullOrEmpty(result))
                {
                    windowsFirewallInstalled = true;
                    if (result == "1") windowsFirewallDomainOn = true;

                    result = RemoteRegistryViaWmi.GetDword(wmiRegistry, "SYSTEM\\CurrentControlSet\\services\\SharedAccess\\Parameters\\FirewallPolicy\\PublicProfile", "EnableFirewall", "");
                    if (result == "1") windowsFirewallPublicOn = true;

                    result = RemoteRegistryViaWmi.GetDword(wmiRegistry, "SYSTEM\\CurrentControlSet\\services\\SharedAccess\\Parameters\\FirewallPolicy\\StandardProfile", "EnableFirewall", "");
                    if (result == "1") windowsFirewallPrivateOn = true;
                }

                result = RemoteRegistryViaWmi.GetDword(wmiRegistry, "SOFTWARE\\Policies\\Microsoft\\WindowsFirewall\\DomainProfile", "EnableFirewall", "");
                if (!String.IsNullOrEmpty(result))
                {
                    windowsFirewallGpDetected = true;
                    if (result == "1") windowsFirewallGpDomainOn = true;

                    result = RemoteRegistryViaWmi.GetDword(wmiRegistry, "SOFTWARE\\Policies\\Microsoft\\WindowsFirewall\\StandardProfile", "EnableFirewall", "");
                    if (result == "1") this.windowsFirewallGpStandardOn = true;
                }
            }
            catch (Exception) { }

            // Puts the cloned options back after the 64-bit pass, which runs after the catch block
            // so it also happens when a read throws.
            if (do64) wmiRegistry.Scope.Options = origConnOptions;
        }
    }
}
