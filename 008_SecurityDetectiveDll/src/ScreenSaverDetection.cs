/*
 * Reads the current user's screen saver settings from the Control Panel\Desktop registry key into
 * three static strings: whether it locks, its idle timeout and the screen saver program. AddXml
 * later copies those strings into a screensaver element, then adds the policy values
 * (ScreenSaverDetection.Policies.cs). GetData must run first; until then, or
 * when a value is missing, each string is empty.
 */
using System;
using System.Management;
using System.Xml;
using Microsoft.Win32;
using System.Security.Cryptography;
using Utility;

namespace SecurityDetectiveDll
{
	#region Screen Saver
	//--------------------------------------------------------------------------------------------
    static partial class ScreenSaverDetection
    {
		public static string screenSaverIsSecure = "";
		public static string screenSaveTimeOut = "";
		public static string scrnsaveExe = "";

        //--------------------------------------------------------------------------------------------
        public static void GetData()
        {
			try
			{
				// Opens this machine's HKEY_CURRENT_USER directly; the remote registry API needs the
				// Remote Registry service, which Mono's registry does not offer.
				RegistryKey currentUser = Registry.CurrentUser;
				RegistryKey controlKey = currentUser.OpenSubKey(@"Control Panel\Desktop",
					false);

				// Values are kept as the stored text, e.g. a timeout of "600", without conversion.
				screenSaverIsSecure = GetCleanValue(controlKey, "ScreenSaverIsSecure");
				screenSaveTimeOut = GetCleanValue(controlKey, "ScreenSaveTimeOut");
				scrnsaveExe = GetCleanValue(controlKey, "SCRNSAVE.EXE");

				controlKey.Close();
				currentUser.Close();
			}
			catch (Exception ex)
			{
				SecurityDetective.log.Write("Wifi Ex1: " + ex.ToString(), 0, true, true);
			}
        }

        //--------------------------------------------------------------------------------------------
        private static string GetCleanValue(RegistryKey key, string value)
        {
			// Starts empty so that an absent value, a null key or a value stored as a non-string
			// type all yield "": as string turns other types into null, and a null key throws into
			// the catch.
			string result = "";
			try
			{
				result = key.GetValue(value) as string;
				if (string.IsNullOrEmpty(result)) result = "";
			}
			catch
			{
			}
			return result;
        }

        //--------------------------------------------------------------------------------------------
        public static void AddXml(ref XmlDocument xmlDoc, XmlElement parentNode)
        {
			// Any exception stops silently and leaves the nodes already added.
			try
			{
				XmlElement topNode = xmlDoc.CreateElement("screensaver");	// Top level node
				parentNode.AppendChild(topNode);

				XmlElement detailNode = xmlDoc.CreateElement("screenSaverIsSecure");
				topNode.AppendChild(detailNode);
				XmlText detailText = xmlDoc.CreateTextNode(screenSaverIsSecure);
				detailNode.AppendChild(detailText);

				detailNode = xmlDoc.CreateElement("screenSaveTimeOut");
				topNode.AppendChild(detailNode);
				detailText = xmlDoc.CreateTextNode(screenSaveTimeOut);
				detailNode.AppendChild(detailText);

				detailNode = xmlDoc.CreateElement("scrnsaveExe");
				topNode.AppendChild(detailNode);
				detailText = xmlDoc.CreateTextNode(scrnsaveExe);
				detailNode.AppendChild(detailText);
			}
			catch
			{}
			AddPolicyXml(ref xmlDoc, parentNode);
        }
	}
	#endregion
}
