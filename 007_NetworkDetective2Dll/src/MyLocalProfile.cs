/*
 * One user profile of Win32_UserProfile, joined by SID with its Win32_UserAccount.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyLocalProfile
    {
        public string sid = "";
        public string localPath = "";
        public string status = "";
        public string roamingConfigured = "";
        public string roamingPath = "";
        public string roamingPreference = "";
        public string lastUseTime = "";
        public string name = "";
        public string lockOut = "";
        public string localAccount = "";
    }
}
