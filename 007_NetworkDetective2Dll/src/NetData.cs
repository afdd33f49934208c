/*
 * What the network sweep found at one address: ping time (-1 when it did not answer), host name,
 * MAC address, listening TCP ports, web server type, the SNMP system values and bridge/interface
 * tables, and the Windows computer or printer behind it.
 */
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class NetData
    {
        public string Ip = "";
        public string Hostname = "";
        public string MacAddress = "";
        public int Ms = -1;
        public string WebServerType = "";
        public string SysObjectID = "";
        public string SysDescr = "";
        public string SysUpTime = "";
        public string SysContact = "";
        public string SysName = "";
        public string SysLocation = "";
        public string SysServices = "";
        public List<int> PortsListening = new List<int>();
        public ComputerWorker WindowsComputer = null;
        public MyPrinter Printer = null;
        public Dictionary<string, string> PortToIndex = new Dictionary<string, string>();
        public Dictionary<string, string> MacToPort = new Dictionary<string, string>();
        public Dictionary<string, string> IndexToName = new Dictionary<string, string>();
        public Dictionary<string, string> IpToMac = new Dictionary<string, string>();
        public Dictionary<string, string> IndexToPortMac = new Dictionary<string, string>();
        public Dictionary<string, string> IndexToType = new Dictionary<string, string>();
        public Dictionary<string, string> LagToPort = new Dictionary<string, string>();
    }
}
