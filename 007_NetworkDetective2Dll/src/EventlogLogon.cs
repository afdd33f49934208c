/*
 * The logon events of one account and logon type read from a computer Security log, with their
 * counts and first and last times.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class EventlogLogon
    {
        public string eventId = "";
        public string accountDomain = "";
        public string accountName = "";
        public string logonType = "";
        public string authPackage = "";
        public string logonProcess = "";
        public string processName = "";
        public string sourceAddress = "";
        public string newestTime = "";
        public string oldestTime = "";
        public string message = "";
        public int count = 0;
        public int countLastDay = 0;
        public int countLastWeek = 0;
    }
}
