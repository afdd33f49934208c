/*
 * Holds the domain and nameservers that ParseResolvConf reads from the report.
 */
using System.Collections.Generic;

namespace NetworkDetectiveHelper.Merger.macos
{
    public class MacReslovConf
    {
        public string domain = "";
        public List<string> dnsServers = new List<string>();
    }
}
