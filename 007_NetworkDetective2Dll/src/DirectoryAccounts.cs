/*
 * Defines two record classes, MyUser and MyServiceAccount, with identical string fields for
 * directory accounts. Every field starts as an empty string, so consumers can print or compare
 * them without null checks.
 */
using System.Timers;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace NetworkDetective2Dll
{
    public class MyUser
    {
        public string name;
        public string displayname;
        public string access;
        /// <summary>
        /// Logon and password fields are stored as strings rather than dates, so any conversion or
        /// formatting has to happen before they are assigned.
        /// </summary>
        public string lastLogon;
        public string lastLogonTimestamp;
        public string distinguishedName;
        public string pwdlastset;
        public string pwdexpires;

        public MyUser()
        {
            name = "";
            displayname = "";
            access = "";
            lastLogon = "";
            distinguishedName = "";
            lastLogonTimestamp = "";
            pwdlastset = "";
            pwdexpires = "";
        }
    }

    /// <summary>
    /// Repeats MyUser field for field but is a separate type, so a field added to one has to be
    /// added to the other by hand.
    /// </summary>
    public class MyServiceAccount
    {
        public string name;
        public string displayname;
        public string access;
        public string lastLogon;
        public string lastLogonTimestamp;
        public string distinguishedName;
        public string pwdlastset;
        public string pwdexpires;
        public MyServiceAccount()
        {
            name = "";
            displayname = "";
            access = "";
            lastLogon = "";
            distinguishedName = "";
            lastLogonTimestamp = "";
            pwdlastset = "";
            pwdexpires = "";
        }
    }
}
