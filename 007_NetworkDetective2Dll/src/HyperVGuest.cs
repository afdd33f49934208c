/*
 * Holds one Hyper-V guest's state, load and memory figures as strings, plus a sorted map of extra
 * key-value items.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class HyperVGuest
    {
        public String name = "";
        public String elementName = "";
        public String guestOperatingSystem = "";
        public String notes = "";
        public String enabledState = "";
        public String uptime = "";
        public String memoryUsage = "";
        public String memoryAvailable = "";
        public String processorLoad = "";
        public String creationTime = "";
        public String numberOfProcessors = "";
        public String heartbeat = "";
        public String processorLoadHistory = "";
        public String healthState = "";
        public String operationalStatus = "";
        public String statusDescriptions = "";

        /// <summary>
        /// SortedDictionary keeps these items ordered by key with the default string comparer, so
        /// enumeration gives a fixed key order whatever the insertion order was.
        /// </summary>
        public SortedDictionary<string, string> guestIntrinsicExchangeItems = new SortedDictionary<string, string>();
    }
}
