/*
 * Looks up the Hyper-V WMI objects HyperVHost works with: the first instance of a service class
 * (Msvm_VirtualSystemManagementService) and a virtual machine's Msvm_ComputerSystem by its
 * ElementName. Both return null when nothing matches.
 */
using System.Management;

namespace NetworkDetective2Dll
{
    public static class HyperVUtility
    {
        public static ManagementObject GetServiceObject(ManagementScope scope, string serviceName)
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT * FROM " + serviceName));
            foreach (ManagementObject service in searcher.Get())
                return service;
            return null;
        }

        public static ManagementObject GetTargetComputer(string elementName, ManagementScope scope)
        {
            string query = "SELECT * FROM Msvm_ComputerSystem WHERE ElementName = '" + elementName + "'";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query));
            foreach (ManagementObject computer in searcher.Get())
                return computer;
            return null;
        }
    }
}
