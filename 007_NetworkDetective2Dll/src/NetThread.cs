/*
 * One worker of the network sweep. It takes addresses from NetLoop.GetNextIP until none are left
 * (or the run is stopped), probes each, and hands the NetData to the net list, the ndf file and,
 * when the address answered, the database; each address counts on the NET status bar. The probe
 * here pings the address and, when it answers, looks up its host name and asks it the SNMP
 * system values with the run's -snmp communities. DoneEvent is set at the end.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using SnmpSharpNet;

namespace NetworkDetective2Dll
{
    public class NetThread
    {
        private int id;
        private bool stop = false;
        private ManualResetEvent _doneEvent = new ManualResetEvent(false);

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
            GetSnmpSystem(data);
        }

        /// <summary>
        /// The system group (sysDescr ... sysServices) from the first community the device answers.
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
                    return;
                }
                catch
                {
                }
            }
        }
    }
}
