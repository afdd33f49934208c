/*
 * Adds a usb element with one child per registry location about USB storage and device
 * installation, all read under LOCAL_MACHINE through QuickReadNoException. Each child holds the
 * returned text. If an exception escapes a read, it is written to the progress log, and the
 * children appended before it stay in the report.
 */
using System;
using System.Xml;


namespace SecurityDetectiveDll
{
	public class UsbDetection

	{
		/// <summary>
		/// Run's USB thread: the registry is read by AddXml as it writes the section, so there is
		/// nothing to gather ahead.
		/// </summary>
		public static void GetData()
		{
		}

		public static void AddXml(ref XmlDocument xmlDoc, XmlElement parent)
		{
			try
			{
				XmlElement root;
				XmlElement derived;
				XmlText tn;
				string p;

				// <usb>
				root = xmlDoc.CreateElement("usb");
				parent.AppendChild(root);
				// p is reused for every child; each read passes the hive, the element's own name,
				// the key path and an empty string.
				p=@"HARDWARE\DeviceMap\UsbStor";
				derived = xmlDoc.CreateElement("HardwareDeviceMapUsbStor");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","HardwareDeviceMapUsbStor",p,""));
				derived.AppendChild(tn);

				p=@"SYSTEM\CurrentControlSet\Services\UsbStor";
				derived = xmlDoc.CreateElement("UsbStorServiceIsDisabled");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","UsbStorServiceIsDisabled",p,""));
				derived.AppendChild(tn);
                
                // Windows registry key names are case-insensitive, so this is the same key as the
                // previous entry; it is reported again under a differently cased element name with
                // the same second argument.
                p = @"SYSTEM\CurrentControlSet\Services\USBSTOR";
                derived = xmlDoc.CreateElement("USBSTORServiceIsDisabled");
                root.AppendChild(derived);
                tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE", "UsbStorServiceIsDisabled", p, ""));
                derived.AppendChild(tn);
                
                // Device Installer keys come in allow and deny groups for device IDs, device
                // instance IDs and device classes. The ID groups also have a ToPreventNew variant,
                // and each key gets its own child element.
                p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\AllowDeviceIDs";
				derived = xmlDoc.CreateElement("DeviceInstallerAllowDeviceIDs");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerAllowDeviceIDs",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\AllowDeviceIDsToPreventNew";
				derived = xmlDoc.CreateElement("DeviceInstallerAllowDeviceIDsToPreventNew");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerAllowDeviceIDsToPreventNew",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\AllowDeviceInstanceIDs";
				derived = xmlDoc.CreateElement("DeviceInstallerAllowDeviceInstanceIDs");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerAllowDeviceInstanceIDs",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\AllowDeviceInstanceIDsToPreventNew";
				derived = xmlDoc.CreateElement("DeviceInstallerAllowDeviceInstanceIDsToPreventNew");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerAllowDeviceInstanceIDsToPreventNew",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\AllowDeviceClasses";
				derived = xmlDoc.CreateElement("DeviceInstallerAllowDeviceClasses");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerAllowDeviceClasses",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\DenyDeviceIDs";
				derived = xmlDoc.CreateElement("DeviceInstallerDenyDeviceIDs");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerDenyDeviceIDs",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\DenyDeviceIDsToPreventNew";
				derived = xmlDoc.CreateElement("DeviceInstallerDenyDeviceIDsToPreventNew");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerDenyDeviceIDsToPreventNew",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\DenyDeviceInstanceIDs";
				derived = xmlDoc.CreateElement("DeviceInstallerDenyDeviceInstanceIDs");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerDenyDeviceInstanceIDs",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\DenyDeviceInstanceIDsToPreventNew";
				derived = xmlDoc.CreateElement("DeviceInstallerDenyDeviceInstanceIDsToPreventNew");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerDenyDeviceInstanceIDsToPreventNew",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Microsoft\Windows\CurrentVersion\Device Installer\DenyDeviceClasses";
				derived = xmlDoc.CreateElement("DeviceInstallerDenyDeviceClasses");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallerDenyDeviceClasses",p,""));
				derived.AppendChild(tn);

				// These last two keys sit under the SOFTWARE\Policies tree rather than
				// CurrentVersion. Their element names drop the Restrictions and Allow parts of the
				// path.
				p=@"SOFTWARE\Policies\Microsoft\Windows\DeviceInstall\Restrictions\AllowUserDeviceClasses";
				derived = xmlDoc.CreateElement("DeviceInstallUserDeviceClasses");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallUserDeviceClasses",p,""));
				derived.AppendChild(tn);

				p=@"SOFTWARE\Policies\Microsoft\Windows\DeviceInstall\Restrictions\DenyRemovableDevices";
				derived = xmlDoc.CreateElement("DeviceInstallDenyRemovableDevices");
				root.AppendChild(derived);
				tn = xmlDoc.CreateTextNode(Utility.MyUtility.QuickReadNoException("LOCAL_MACHINE","DeviceInstallDenyRemovableDevices",p,""));
				derived.AppendChild(tn);
			} catch(Exception ex)
			{
				OutputXml.NdfLog(ex.ToString(),0,true,true);
			}

		}
	}
}
