/*
 * Plain data holders for one Mac scan, filled by MacParser.Parse. Every string starts empty, and
 * every sub-object and list is created up front. Parsers can therefore assign or add without null
 * checks, and any field that finds no match stays an empty string. MacAppComparerNameThenVersion
 * orders MacApp entries by name, then by version.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetectiveHelper.Merger.macos
{
    public class MacComputer
    {
        public MacHardware hardware = new MacHardware();
        public MacSoftware software = new MacSoftware();
        public MacDiagnostics diagnostics = new MacDiagnostics();
        public List<MacNetwork> networkList = new List<MacNetwork>();
        public List<MacMemoryBank> memoryBankList = new List<MacMemoryBank>();
        public MacFirewall firewall = new MacFirewall();
        public List<MacApp> appList = new List<MacApp>();
        public MacLastLogin lastLogin = new MacLastLogin();
        public List<MacMountPoint> mountPointList = new List<MacMountPoint>();
        public MacReslovConf resolvConf = new MacReslovConf();

        /// <summary>
        /// Text after the 'Run Date:' label, trimmed.
        /// </summary>
        public string runDate = "";
        public string cdfFile = "";
    }

    public class MacNetwork
    {
        public string type = "";
        public string hardware = "";
        public string bsdDeviceName = "";
        public string hasIpAssigned = "";
        public string ipV4Addresses = "";
        public string ipV4ConfigurationMethod = "";
        public string ipV4InterfaceName = "";
        public string ipV4Router = "";
        public string ipV4SubnetMasks = "";
        public string ethernetMacAddress = "";
    }

    public class MacApp
    {
        public string name = "";
        public string version = "";
        public string location = "";
    }
    /// <summary>
    /// String.Compare compares character by character using the current culture, so versions order
    /// as text: "1.10" sorts before "1.9".
    /// </summary>
    class MacAppComparerNameThenVersion : IComparer<MacApp>
    {
        public int Compare(MacApp x, MacApp y)
        {
            try {
                if (x.name != y.name) return String.Compare(x.name, y.name);
            } catch {}
            return String.Compare(x.version, y.version);
        }
    }

    public class MacMountPoint
    {
        public string mountedOn = "";
        public string filesystem = "";
        /// <summary>
        /// Sizes are whole-gigabyte strings from BytesToGbString; capacity keeps df's percentage
        /// text, such as "66%".
        /// </summary>
        public string totalGb = "";
        public string availGb = "";
        public string usedGb = "";
        public string capacity = "";
    }
    public class MacFirewall
    {
        public string mode = "";
        public string firewallLogging = "";
        public string stealthMode = "";
    }
}
