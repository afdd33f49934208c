/*
 * One worker of the network sweep. It takes addresses from NetLoop.GetNextIP until none are left
 * (or the run is stopped), probes each, and hands the NetData to the net list, the ndf file and,
 * when the address answered, the database; each address counts on the NET status bar. The probe
 * pings the address and, when it answers, looks up its host name and ARP address, tries the TCP
 * ports the assessment reports on, reads the web server type, asks the SNMP system values and the
 * interface, bridge and printer tables with the run's -snmp communities, and collects it as a
 * Windows computer when WMI answers and AD does not list it. DoneEvent is set at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using SnmpSharpNet;

namespace NetworkDetective2Dll
{
    public class NetThread
    {
        private int id;
        private bool stop = false;
        private ManualResetEvent _doneEvent = new ManualResetEvent(false);
        // The TCP ports the assessment describes (the parser's Port.GetDescription), web ports first.
        private static readonly int[] tcpPorts = { 80, 8080, 443, 21, 22, 23, 25, 53, 67, 110, 115, 143, 1433, 1521, 3306, 3389, 5900, 39720 };

        public ManualResetEvent DoneEvent { get { return _doneEvent; } }

        public NetThread(int id)
        {
            this.id = id;
        }

        public void StopWork()
        {
            stop = true;
        }

        public void StartThread()
        {
            try
            {
                string ip = "";
                string range = "";
                while (!stop)
                {
                    NetLoop.GetNextIP(ref ip, ref range);
                    if (ip == "")
                        break;
                    NetData data = new NetData();
                    data.Ip = ip;
                    Probe(data);
                    NetLoop.AddToNetList(data);
                    NetLoop.NetXmlToDisk(data);
                    if (data.Ms != -1)
                        NetworkDetective.ndfSql.NetDataToDatabase(data);
                    NetLoop.UpdateGui();
                }
            }
            catch (Exception ex)
            {
                NetworkDetective.WriteToMainLog("Net thread " + id + ": " + ex.ToString(), 0, true, true);
            }
            NetworkDetective.SafeSet(_doneEvent);
        }

        private void Probe(NetData data)
        {
            try
            {
                PingReply reply = new Ping().Send(data.Ip, 1000);
                if (reply.Status == IPStatus.Success)
                    data.Ms = (int)reply.RoundtripTime;
            }
            catch
            {
            }
            if (data.Ms == -1)
                return;
            try
            {
                data.Hostname = Dns.GetHostEntry(data.Ip).HostName;
            }
            catch
            {
            }
            string mac;
            if (NetLoop.arpTable.TryGetValue(data.Ip, out mac))
                data.MacAddress = mac;
            foreach (int port in tcpPorts)
                if (PortListening(data.Ip, port))
                    data.PortsListening.Add(port);
            foreach (int port in data.PortsListening)
                if ((port == 80 || port == 8080 || port == 443) && data.WebServerType == "")
                    data.WebServerType = GetWebServerType(data.Ip, port);
            GetSnmpSystem(data);
            GetWindowsComputer(data);
        }

        private static bool PortListening(string ip, int port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    IAsyncResult ar = client.BeginConnect(ip, port, null, null);
                    if (!ar.AsyncWaitHandle.WaitOne(1000, false))
                        return false;
                    client.EndConnect(ar);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The Server header of the web server's answer to GET /, also of an error answer.
        /// </summary>
        private static string GetWebServerType(string ip, int port)
        {
            WebResponse response = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create((port == 443 ? "https://" : "http://") + ip + ":" + port + "/");
                request.Proxy = null;
                request.Timeout = 5000;
                response = request.GetResponse();
            }
            catch (WebException ex)
            {
                response = ex.Response;
            }
            catch
            {
            }
            if (response == null)
                return "";
            string server = response.Headers["Server"] ?? "";
            response.Close();
            return server;
        }

        /// <summary>
        /// A computer WMI answers on that AD does not list (AD computers are the AD collection's) is
        /// collected as the device's Windows computer.
        /// </summary>
        private static void GetWindowsComputer(NetData data)
        {
            if (NetworkDetective.adComputers.Contains(data.Ip) || NetworkDetective.adComputers.Contains(data.Hostname))
                return;
            ManagementScope scope = null;
            ConnectionOptions options = null;
            string err = "";
            if (!Domains.GetWmiScope(@"\\" + data.Ip + @"\root\CIMV2", ref scope, ref options, ref err))
                return;
            ComputerWorker cw = new ComputerWorker();
            cw.Name = data.Ip;
            cw.GetData();
            data.WindowsComputer = cw;
        }

        /// <summary>
        /// The system group (sysDescr ... sysServices) from the first community the device answers,
        /// then with that community its interface (IF-MIB), ARP (IP-MIB), bridge (BRIDGE-MIB),
        /// link aggregation (IEEE8023-LAG-MIB) and printer (Printer-MIB) tables.
        /// </summary>
        private void GetSnmpSystem(NetData data)
        {
            string[] oids = { "1.3.6.1.2.1.1.1.0", "1.3.6.1.2.1.1.2.0", "1.3.6.1.2.1.1.3.0", "1.3.6.1.2.1.1.4.0", "1.3.6.1.2.1.1.5.0", "1.3.6.1.2.1.1.6.0", "1.3.6.1.2.1.1.7.0" };
            foreach (string community in NetworkDetective.snmpCommunities)
            {
                try
                {
                    SimpleSnmp snmp = new SimpleSnmp(data.Ip, community);
                    Dictionary<Oid, AsnType> result = snmp.Get(SnmpVersion.Ver1, oids);
                    if (result == null)
                        continue;
                    foreach (KeyValuePair<Oid, AsnType> kv in result)
                    {
                        string oid = kv.Key.ToString().TrimStart('.');
                        string value = kv.Value.ToString();
                        if (oid == oids[0]) data.SysDescr = value;
                        else if (oid == oids[1]) data.SysObjectID = value;
                        else if (oid == oids[2]) data.SysUpTime = value;
                        else if (oid == oids[3]) data.SysContact = value;
                        else if (oid == oids[4]) data.SysName = value;
                        else if (oid == oids[5]) data.SysLocation = value;
                        else if (oid == oids[6]) data.SysServices = value;
                    }
                    Fill(data.IndexToName, Walk(snmp, "1.3.6.1.2.1.2.2.1.2"), null);
                    Fill(data.IndexToType, Walk(snmp, "1.3.6.1.2.1.2.2.1.3"), null);
                    Fill(data.IndexToPortMac, Walk(snmp, "1.3.6.1.2.1.2.2.1.6"), v => v.Replace(' ', '-'));
                    // ipNetToMediaPhysAddress.<ifIndex>.<ip>
                    foreach (KeyValuePair<string, string> kv in Walk(snmp, "1.3.6.1.2.1.4.22.1.2"))
                        data.IpToMac[kv.Key.Substring(kv.Key.IndexOf('.') + 1)] = kv.Value.Replace(' ', '-');
                    Fill(data.PortToIndex, Walk(snmp, "1.3.6.1.2.1.17.1.4.1.2"), null);
                    // dot1dTpFdbPort.<six numbers of the MAC address>
                    foreach (KeyValuePair<string, string> kv in Walk(snmp, "1.3.6.1.2.1.17.4.3.1.2"))
                        data.MacToPort[string.Join("-", kv.Key.Split('.').Select(b => int.Parse(b).ToString("X2")).ToArray())] = kv.Value;
                    // dot3adAggPortAttachedAggID.<port> = aggregation: each aggregation with its ports
                    foreach (KeyValuePair<string, string> kv in Walk(snmp, "1.2.840.10006.300.43.1.2.1.1.13"))
                        data.LagToPort[kv.Value] = data.LagToPort.ContainsKey(kv.Value) ? data.LagToPort[kv.Value] + "," + kv.Key : kv.Key;
                    Dictionary<string, string> printerNames = Walk(snmp, "1.3.6.1.2.1.43.5.1.1.16");
                    if (printerNames.Count > 0)
                    {
                        data.Printer = new MyPrinter();
                        data.Printer.name = printerNames.Values.First();
                        data.Printer.description = data.SysDescr;
                        data.Printer.location = data.SysLocation;
                        data.Printer.portName = data.Ip;
                        data.Printer.alertList.AddRange(Walk(snmp, "1.3.6.1.2.1.43.18.1.1.8").Values);
                    }
                    return;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The values under rootOid keyed by their index (the oid after rootOid); empty when the
        /// device has none.
        /// </summary>
        private static Dictionary<string, string> Walk(SimpleSnmp snmp, string rootOid)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            Dictionary<Oid, AsnType> result = snmp.Walk(SnmpVersion.Ver1, rootOid);
            if (result != null)
                foreach (KeyValuePair<Oid, AsnType> kv in result)
                {
                    string oid = kv.Key.ToString().TrimStart('.');
                    if (oid.StartsWith(rootOid + "."))
                        table[oid.Substring(rootOid.Length + 1)] = kv.Value.ToString();
                }
            return table;
        }

        private static void Fill(Dictionary<string, string> into, Dictionary<string, string> from, Func<string, string> value)
        {
            foreach (KeyValuePair<string, string> kv in from)
                into[kv.Key] = value == null ? kv.Value : value(kv.Value);
        }
    }
}
