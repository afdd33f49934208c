/*
 * Process-wide run settings shared by the wizard's screens and forms: the working folder and the
 * troubleshooting switches that MainForm turns into collector arguments.
 */
namespace DataCollector
{
    public static class NdSettings
    {
        /// <summary>
        /// The executable's folder, the working folder of every collector.
        /// </summary>
        public static string cwd = "";
        public static bool testmode = false;
        public static bool settingLoaded = false;

        public static bool nolog = false;
        public static bool skipAd = false;
        /// <summary>
        /// The older name of skipAd, which 003's AdvancedForm still writes.
        /// </summary>
        public static bool skipDc { get { return skipAd; } set { skipAd = value; } }
        public static bool skipAdComputers = false;
        public static bool skipEventlogs = false;
        public static bool skipInternet = false;
        public static bool skipNetwork = false;
        public static bool skipSpeedChecks = false;
        public static bool skipSqlServers = false;
        public static bool skipWhoIs = false;
        public static bool skipDhcp = false;
        public static bool skipLogonEvents = false;
    }
}
