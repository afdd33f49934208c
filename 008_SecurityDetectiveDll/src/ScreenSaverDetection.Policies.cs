/*
 * Called by AddXml (ScreenSaverDetection.cs): adds a screen-saver element with the
 * ScreenSaverIsSecure and ScreenSaveActive policy values, read as strings through QuickRead. Any exception is written to the progress log, and the section
 * is then partial or missing.
 */
using System;
using System.Xml;


namespace SecurityDetectiveDll
{
	public static partial class ScreenSaverDetection

	{
		static void AddPolicyXml(ref XmlDocument xmlDoc, XmlElement parent)
		{
			try
			{
				string ns = Utility.MyUtility.QuickRead("Software\\Policies\\Microsoft\\Windows\\Control Panel\\Desktop","ScreenSaverIsSecure","");
				string ssa = Utility.MyUtility.QuickRead("Software\\Policies\\Microsoft\\Windows\\Control Panel\\Desktop","ScreenSaveActive","");

				// <screen-saver>
				XmlElement root = xmlDoc.CreateElement("screen-saver");
				// Element names match the registry value names, except that the first letter is
				// lowercase.
				parent.AppendChild(root);
				XmlElement derived = xmlDoc.CreateElement("screenSaverIsSecure");
				root.AppendChild(derived);
				XmlText tn = xmlDoc.CreateTextNode(ns);
				derived.AppendChild(tn);

				derived = xmlDoc.CreateElement("screenSaveActive");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(ssa);
				derived.AppendChild(tn);
			} catch(Exception ex)
			{
				OutputXml.NdfLog(ex.ToString(),0,true,true);
			}
		}
	}
}
