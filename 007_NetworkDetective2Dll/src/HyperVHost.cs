/*
 * Lists the virtual machines on a Hyper-V host through WMI and builds a HyperVGuest summary for
 * each one. GetData tries the version 1 namespace, and tries v2 only if the first pass produced no
 * guests. GetDataFromNamespace sets the shared scope and virtualSystemService fields, which
 * GetVirtualSystemSetting and GetSummaryInformation depend on, so those two methods only work
 * during that pass. For each named computer system whose caption contains "virtual", it fetches a
 * summary, which is added to guestList, and then adds that guest's intrinsic key/value exchange
 * items parsed from their XML. Errors are swallowed at each level, so one failing guest or item
 * does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Xml.XPath;
using System.IO;


namespace NetworkDetective2Dll
{
    public class HyperVHost
    {
        /// <summary>
        /// Per-namespace state: set in GetDataFromNamespace, used by the guest helpers, and reset
        /// to null by GetData at the end.
        /// </summary>
        ManagementObject virtualSystemService = null;
        ManagementScope scope = null;
        public string hostName = "";
        /// <summary>
        /// Only appended to, by GetSummaryInformation. Its count after the first namespace decides
        /// whether v2 is queried.
        /// </summary>
        public List<HyperVGuest> guestList = new List<HyperVGuest>();

        public HyperVHost(string computerName)
        {
            hostName = computerName;
        }
               
        private ManagementObject GetVirtualSystemSetting(string vmName)
        {
            // Perform a GetRelated on the Msvm_ComputerSystem instance.
            // This returns a collection of Msvm_VirtualSystemSettingData instances; the first one is used.

            ManagementObject targetComputer = HyperVUtility.GetTargetComputer(vmName, scope);
            ManagementObjectCollection virtualSystemSettings = targetComputer.GetRelated("Msvm_VirtualSystemSettingData",
                                                                                                        "Msvm_SettingsDefineState",
                                                                                                        null,
                                                                                                        null,
                                                                                                        "SettingData",
                                                                                                        "ManagedElement",
                                                                                                        false,
                                                                                                        null);

            // ManagementObjectCollection has no indexer, so the loop takes the first element and
            // stops. An empty collection leaves null, and the caller's Path access then throws.
            ManagementObject virtualSystemSetting = null;
            foreach (ManagementObject obj in virtualSystemSettings)
            {
                virtualSystemSetting = obj;
                break;
            }
            return virtualSystemSetting;
        }

        /// <summary>
        /// Needs scope and virtualSystemService from the current namespace pass. On success it adds
        /// the guest to guestList itself, so callers must not add it again. It returns null when
        /// the call reports a non-zero ReturnValue.
        /// </summary>
        public HyperVGuest GetSummaryInformation(string name)
        {
            HyperVGuest guest = null;
            ManagementObject virtualSystemSetting = GetVirtualSystemSetting(name);

            ManagementBaseObject inParams = virtualSystemService.GetMethodParameters("GetSummaryInformation");
            // SettingData takes an array of object paths. Here it has exactly one element, so the
            // loop runs once.
            string[] workingArray = new string[1];
            // Make a one-item array out the virtualSystemSetting's path
            for (int i = 0; i < workingArray.Length; i++)
                workingArray[i] = virtualSystemSetting.Path.Path;
            inParams["SettingData"] = workingArray;

            // The array length must equal the number of codes written below. A seventeenth
            // unfilled slot would hold 0, which asks for ElementName a second time.
            UInt32[] requestedInformation = new UInt32[16];
            int j = 0;
            requestedInformation[j++] = 0;      // ElementName
            requestedInformation[j++] = 1;      // Name
            requestedInformation[j++] = 2;      // GuestOperatingSystem
            requestedInformation[j++] = 3;      // Notes
            requestedInformation[j++] = 4;      // EnabledState
            requestedInformation[j++] = 100;    // Uptime
            requestedInformation[j++] = 101;    // MemoryUsage
            requestedInformation[j++] = 102;    // MemoryAvailable
            requestedInformation[j++] = 103;    // ProcessorLoad
            requestedInformation[j++] = 104;    // CreationTime
            requestedInformation[j++] = 105;    // NumberOfProcessors
            requestedInformation[j++] = 106;    // Heartbeat
            requestedInformation[j++] = 109;    // ProcessorLoadHistory
            requestedInformation[j++] = 110;    // HealthState
            requestedInformation[j++] = 111;    // OperationalStatus
            requestedInformation[j++] = 112;    // StatusDescriptions
            inParams["RequestedInformation"] = requestedInformation;

            ManagementBaseObject outParams = virtualSystemService.InvokeMethod("GetSummaryInformation", inParams, null);
            // The unboxing cast requires ReturnValue to be a UInt32. Any value other than 0 is
            // treated as failure, and no guest is created.
            if ((uint)outParams["ReturnValue"] == 0)
            {
                guest = new HyperVGuest();

                ManagementBaseObject[] summaryInformationArray = (ManagementBaseObject[])outParams["SummaryInformation"];
                // Each summary overwrites the same guest fields. With one setting path passed in,
                // one element is expected; if there were several, the last one would win.
                foreach (ManagementBaseObject summary in summaryInformationArray)
                {
                    guest.elementName               = GetProperty(summary, "ElementName");
                    guest.name                      = GetProperty(summary, "Name");
                    guest.guestOperatingSystem      = GetProperty(summary, "GuestOperatingSystem");
                    guest.notes                     = GetProperty(summary, "Notes");               
                    guest.enabledState              = GetProperty(summary, "EnabledState");
                    guest.uptime                    = GetProperty(summary, "Uptime");
                    guest.memoryUsage               = GetProperty(summary, "MemoryUsage");
                    guest.memoryAvailable           = GetProperty(summary, "MemoryAvailable");
                    guest.processorLoad             = GetProperty(summary, "ProcessorLoad");
                    guest.creationTime              = GetProperty(summary, "CreationTime");            
                    guest.numberOfProcessors        = GetProperty(summary, "NumberOfProcessors");
                    guest.heartbeat                 = GetProperty(summary, "Heartbeat");
                    guest.processorLoadHistory      = GetProperty(summary, "ProcessorLoadHistory");
                    guest.healthState               = GetProperty(summary, "HealthState");
                    guest.operationalStatus         = GetProperty(summary, "OperationalStatus");
                    guest.statusDescriptions        = GetProperty(summary, "StatusDescriptions");
                }
                guestList.Add(guest);
            }
            return guest;
        }
        /// <summary>
        /// C# overload resolution picks this version for ManagementObject arguments such as msvm. A
        /// missing or null property, or any other exception, gives "".
        /// </summary>
        public static string GetProperty(ManagementObject mo, string pn)
        {
            string val = "";
            try { val = mo[pn].ToString(); }
            catch { }
            return val;
        }
        /// <summary>
        /// Joins array values with ", ". For example, a UInt16[] {2, 32768} gives "2, 32768". A
        /// null first string becomes "", and an empty array throws on temp[0], which is caught and
        /// gives "".
        /// </summary>
        public static string GetProperty(ManagementBaseObject mbo, string pn)
        {
            string val = "";
            try 
            {
                if (mbo[pn] is UInt16[])
                {
                    UInt16[] temp = (UInt16[])mbo[pn];
                    val = temp[0].ToString();
                    for (int i = 1; i < temp.Length; i++)
                        val += ", " + temp[i];
                }
                else if (mbo[pn] is String[])
                {
                    string[] temp = (string[])mbo[pn];
                    val = temp[0] ?? "";
                    for (int i = 1; i < temp.Length; i++)
                        val += ", " + temp[i];
                }
                else
                    val = mbo[pn].ToString(); 
            }
            catch { }
            return val;
        }
        
        public void GetData(ConnectionOptions options )
        {
            // Query in root\virtualization version 1
            GetDataFromNamespace(options, @"\root\virtualization");

            // Query in root\virtualization\v2 when nothing was found in version 1
            if (guestList.Count < 1)
                GetDataFromNamespace(options, @"\root\virtualization\v2");

            // Clears the namespace state so that the guest helpers cannot reuse a scope or service
            // object from a finished pass.
            virtualSystemService = null;  // just to be sure
            scope = null;
        }

        /// <summary>
        /// Any connection or query failure is swallowed, leaving guestList unchanged, so GetData
        /// then moves on to v2.
        /// </summary>
        private void GetDataFromNamespace(ConnectionOptions options, string useNamespace)
        {
            try
            {
                // Connect to the requested namespace
                scope = new ManagementScope(@"\\" + hostName + useNamespace, options);
                // Fetched before enumeration because GetSummaryInformation calls methods on this
                // object for every guest.
                virtualSystemService = HyperVUtility.GetServiceObject(scope, "Msvm_VirtualSystemManagementService");

                // Only computer systems whose caption contains "virtual" are treated as guests
                ObjectQuery query = new ObjectQuery(@"SELECT * FROM Msvm_ComputerSystem");
                ManagementObjectSearcher msvmSearcher = new ManagementObjectSearcher(scope, query);
                msvmSearcher.Options.Timeout = new TimeSpan(0, 0, 10);
                ManagementObjectCollection msvmEnumerator = msvmSearcher.Get();
                foreach (ManagementObject msvm in msvmEnumerator)
                {
                    HyperVGuest myGuest = null;
                    try
                    {
                        string name = GetProperty(msvm, "ElementName");
                        // Entries without an ElementName are skipped, because the summary lookup
                        // is done by that name.
                        if (name == "") { continue; }
                        
                        string caption = GetProperty(msvm, "Caption");
                        // The comparison is done in lower case, so a caption such as "Virtual
                        // Machine" matches.
                        if (!caption.ToLower().Contains("virtual")) {   continue;   }                         

                        // fetch computer summary
                        myGuest = GetSummaryInformation(name);                        
                    }
                    catch { }
                    
                    // Now get the Intrinsic data exchange components
                    try
                    {
                        // Exchange items are read only for guests whose summary succeeded. Guests
                        // that were skipped or failed remain null here.
                        if (myGuest != null)
                        {
                            ManagementObjectCollection intrinsic = msvm.GetRelated("Msvm_KvpExchangeComponent");
                            // there's only one of these, but just to be nice n' safe ...
                            if (intrinsic.Count == 1)
                            {
                                foreach (ManagementObject mo1 in intrinsic)
                                {
                                    // Each item is one XML instance document. A property that is
                                    // null or not a string[] throws, and the outer catch then
                                    // skips this guest's items.
                                    foreach (string elem in (string[])mo1["GuestIntrinsicExchangeItems"])
                                    {
                                        try
                                        {
                                            XPathDocument d = new XPathDocument(new StringReader(elem));
                                            XPathNavigator nav = d.CreateNavigator();

                                            // These paths are absolute, so the second lookup still
                                            // starts from the document root even though nav now
                                            // points at the Name value. A missing node returns
                                            // null, and the following .Value throws, which skips
                                            // just that item.
                                            nav = nav.SelectSingleNode("/INSTANCE/PROPERTY[@NAME='Name']/VALUE[child::text()]");
                                            string key = nav.Value;

                                            nav = nav.SelectSingleNode("/INSTANCE/PROPERTY[@NAME='Data']/VALUE[child::text()]");
                                            string val = nav.Value;

                                            // An exception here is caught for this item only, so
                                            // the remaining items of the guest are still read.
                                            myGuest.guestIntrinsicExchangeItems.Add(key, val);
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                msvmEnumerator.Dispose();
                msvmSearcher.Dispose();
                // Released after every guest in this namespace has been processed. GetData then
                // nulls the field.
                virtualSystemService.Dispose();
            }
            catch (Exception)
            {
                if (virtualSystemService != null)
                    virtualSystemService.Dispose();
            }
        }
    }

}
