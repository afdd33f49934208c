/*
 * Holds one TCP/IP printer port as plain text fields, each starting empty rather than null.
 */
using System;

namespace NetworkDetective2Dll
{
    public class MyTcpIpPrinterPort
    {
        public String name = "";
        public String portNumber = "";
        public String protocol = "";
        public String hostAddress = "";
        public String description = "";
    }
}
