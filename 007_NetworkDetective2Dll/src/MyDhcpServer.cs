/*
 * Pairs a DHCP server host name with its list of IP address strings.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyDhcpServer
    {
        public String hostname = "";
        public List<String> ipList = new List<string>();
    }
}
