/*
 * Holds process-wide static settings and run facts that the output and detection classes read
 * directly. Callers set the option flags and identity fields before calling OutputXml.DoOutput or
 * DoOutputForWifi; every flag defaults to off.
 */
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Principal;
using Utility;

namespace SecurityDetectiveDll 
{
	/// <summary>
	/// Global run settings and run information.
	/// </summary>
	public class SecurityDetective
	{

		#region ----- Parameters that user can turn on or off ------

		/// <summary>
		/// Read only by DoOutputMain, where it replaces encryption of the .sdf file with base64;
		/// the wifi report ignores it.
		/// </summary>
		public static bool b64Only=false;
		public static bool nolog=false;
		public static bool nozip=false;
		public static bool savexml=false;
		public static bool testPorts=false;
		public static bool testUrls=false;
		public static bool policies=false;
		public static bool screensaver=false;
		/// <summary>
		/// Checked only by DoOutputMainWifi to decide whether the wifi section is added.
		/// </summary>
		public static bool wifi=false; // this just sets wether to run it in the main security detective
		public static bool wifiExe=false; // this set whether to create the wifi ndf
		public static bool wrapItUp=false;
		public static bool usb=false;
		
		// these all have to do with filtering urls
		public static bool skipentertainment=false;
		public static bool skipporn=false;
		public static bool skipshareware=false;
		public static bool skipsocialmedia=false;
		public static bool skipwarez=false;
		public static bool skipwebmail=false;

		#endregion

		#region ------- non-user settable parameters ------

		public static string version="4.4.6 (20210907)";
		public static string protocol="UDP/TCP/ICMP";
		/// <summary>
		/// Starts out null. HandleSubKey and both PolicyBuilder overloads do nothing while it is
		/// null or the literal text "null".
		/// </summary>
		public static string guid;
		public static string fullIdentity="";
		public static string ipaddresses="";
		public static string os="";
		public static bool hasAdminRights=false;
		public static string runDescription="";

		#endregion

		#region ------ for wrapItUp only ------

		public static string fpbase="";
		public static string outdir="";
		public static string logfile="";

		#endregion
	}
}
