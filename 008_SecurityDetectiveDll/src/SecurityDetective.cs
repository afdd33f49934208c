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
	/// Global run settings and run information. The flags, version, protocol and run facts this
	/// file once declared are declared once, in SecurityDetective.Run.cs; this part adds the rest.
	/// </summary>
	public static partial class SecurityDetective
	{

		#region ----- Parameters that user can turn on or off ------

		public static bool wifiExe=false; // this set whether to create the wifi ndf

		#endregion

		#region ------ for wrapItUp only ------

		public static string fpbase="";
		public static string outdir="";
		public static string logfile="";

		#endregion
	}
}
