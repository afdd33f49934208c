/*
 * One IP-enabled network adapter configuration.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyNic
    {
        public string caption = "";
        public string gateway = "";
        /// <summary>
        /// One string per adapter, so several addresses of an adapter fit only as joined text.
        /// </summary>
        public string ipAddresses = "";
        public string macAddress = "";
        public string serviceName = "";
    }
}
