/*
 * One local user account; lastLogon stays empty until a logon session of the account is seen.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyLocalAccount
    {
        public string name = "";
        public string accountType = "";
        public string disabled = "";
        public string fullName = "";
        public string lockout = "";
        public string passwordChangeable = "";
        public string passwordExpires = "";
        public string passwordRequired = "";
        public string lastLogon = "";
    }
}
