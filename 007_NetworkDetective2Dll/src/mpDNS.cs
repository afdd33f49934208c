/*
 * DNS look-ups through the system resolver. GetIps and GetEntries describe one computer for
 * ComputerWorker; GetMxRecords asks the system's name servers for an external domain's MX records
 * (DnsClient); GetData writes the A records of a domain's computers (the AD host names in
 * NetworkDetective.adComputers) as ndf\ad\<domain>\dnsArecords\N.dat rows. The resolver cannot
 * list a zone, so CNAME and NS records are not read, and dnsServers is not used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DnsClient;
using DnsClient.Protocol;

namespace NetworkDetective2Dll
{
    public static class mpDNS
    {
        /// <summary>
        /// The host's IPv4 addresses, comma-separated, or "" when the name does not resolve.
        /// </summary>
        public static string GetIps(string host)
        {
            try
            {
                List<string> ips = new List<string>();
                foreach (IPAddress ip in Dns.GetHostAddresses(host))
                    if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        ips.Add(ip.ToString());
                return string.Join(",", ips.ToArray());
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The host's DNS name followed by its aliases, comma-separated, or "".
        /// </summary>
        public static string GetEntries(string host)
        {
            try
            {
                IPHostEntry entry = Dns.GetHostEntry(host);
                List<string> names = new List<string>();
                names.Add(entry.HostName);
                names.AddRange(entry.Aliases);
                return string.Join(",", names.ToArray());
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The domain's MX records, or none (the error logged) when no name server answers; the
        /// system's name servers only, one try of 5 seconds.
        /// </summary>
        public static List<MyDnsRec> GetMxRecords(string domain)
        {
            List<MyDnsRec> list = new List<MyDnsRec>();
            try
            {
                LookupClientOptions options = new LookupClientOptions(NameServer.ResolveNameServers(true, false).ToArray());
                options.Timeout = TimeSpan.FromSeconds(5);
                options.Retries = 0;
                options.ThrowDnsErrors = true;
                foreach (MxRecord mx in new LookupClient(options).Query(domain, QueryType.MX).Answers.MxRecords())
                {
                    MyDnsRec rec = new MyDnsRec();
                    rec.name = mx.Exchange.Value.TrimEnd('.');
                    rec.preference = mx.Preference.ToString();
                    rec.ttl = mx.InitialTimeToLive.ToString();
                    list.Add(rec);
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("MX records of " + domain + ": " + e.Message);
            }
            return list;
        }

        public static void GetData(string dnsDomain, List<string> dnsServers, int domainId)
        {
            int count = 1;
            foreach (string host in NetworkDetective.adComputers.ToArray())
            {
                if (!host.ToLower().EndsWith("." + dnsDomain.ToLower()))
                    continue;
                foreach (string ip in GetIps(host).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string row = "<row><hostname>" + System.Security.SecurityElement.Escape(host) + "</hostname><ip>" + ip + "</ip></row>";
                    NetworkDetective.WriteData("ndf\\ad\\" + dnsDomain + "\\dnsArecords\\" + count++ + ".dat", row);
                }
            }
        }
    }
}
