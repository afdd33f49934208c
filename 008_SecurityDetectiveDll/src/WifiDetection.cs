/*
 * Enumerates wireless adapters through the Native Wifi client and records each adapter's name,
 * description, state and type. Under each adapter it records every network the adapter currently
 * sees, with its SSID, default authentication algorithm, security flag, signal quality and PHY
 * types. GetData fills the shared static wifiList, and AddXml must run afterwards to render that
 * list into the report. Failures are caught and logged through SecurityDetective.log at three
 * levels (per network, per adapter and for the whole scan), so one bad entry does not stop the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Xml;
using System.Security.Cryptography;
using Utility;
using NativeWifi;

namespace SecurityDetectiveDll
{
	#region Wifi data
	//--------------------------------------------------------------------------------------------
	public class Wifi
	{
		public string interfaceName = "";
		public string interfaceDescription = "";
		public string interfaceState = "";
		public string interfaceType = "";
		/// <summary>
		/// Networks this adapter reported during GetData, in the order the API returned them.
		/// </summary>
		public List<WifiNetwork> networkList = new List<WifiNetwork>();
	}

	//--------------------------------------------------------------------------------------------
	public class WifiNetwork
	{
		public string ssid = "";
		public string encryptionType = "";
		public bool securityEnabled = false;
		public int signalQuality = 0;
		public string phyTypes = "";
	}
	#endregion

	#region detect wireless network properties
	static class WifiDetection
	{
		//--------------------------------------------------------------------------------------------
		public static List<Wifi> wifiList = new List<Wifi>();

        /// <summary>
        /// Clears wifiList and fills it anew.
        /// </summary>
        public static void GetData()
        {
			wifiList.Clear();
			try
			{
				// If the client cannot be created, the outer catch logs Wifi Ex3 and wifiList
				// keeps whatever it held before.
				NativeWifi.WlanClient wlanClient = new NativeWifi.WlanClient();

				NativeWifi.WlanClient.WlanInterface[] wlanInterfaces = wlanClient.Interfaces;
				foreach (NativeWifi.WlanClient.WlanInterface wlanIface in wlanInterfaces)
				{
					try
					{
						//-----------------------------------------------
						Wifi wifi = new Wifi();
						wifi.interfaceName = wlanIface.InterfaceName;
						wifi.interfaceDescription = wlanIface.InterfaceDescription;
						wifi.interfaceState = wlanIface.InterfaceState.ToString();
						wifi.interfaceType = wlanIface.NetworkInterface.NetworkInterfaceType.ToString();
						// The adapter is added before its networks are queried, so it still
						// appears in the report, with an empty network list, when the scan below
						// throws.
						wifiList.Add(wifi);

						//-----------------------------------------------
						Wlan.WlanAvailableNetwork[] networks = wlanIface.GetAvailableNetworkList(
							Wlan.WlanGetAvailableNetworkFlags.IncludeAllAdhocProfiles | Wlan.WlanGetAvailableNetworkFlags.IncludeAllManualHiddenProfiles);
						// The flags make the result also include all ad hoc profiles and all
						// manually configured hidden profiles.
						foreach (Wlan.WlanAvailableNetwork network in networks)
						{
							try
							{
								WifiNetwork wifiNet = new WifiNetwork();
								// The entry is linked before its fields are set, so an exception
								// part way through leaves it in the list with default values for
								// the fields not yet filled.
								wifi.networkList.Add(wifiNet);

								// The SSID arrives as a byte buffer; only its first SSIDLength
								// bytes are decoded, as ASCII, so any non-ASCII byte comes out as
								// '?'.
								wifiNet.ssid = Encoding.ASCII.GetString(network.dot11Ssid.SSID, 0, (int)network.dot11Ssid.SSIDLength);
								wifiNet.securityEnabled = network.securityEnabled;
								Wlan.Dot11AuthAlgorithm authAlgo = network.dot11DefaultAuthAlgorithm;
								wifiNet.encryptionType = authAlgo.ToString();
								wifiNet.signalQuality = (int)network.wlanSignalQuality;
								//-------------------------------------------
								string phyTypeStr = "";
								Wlan.Dot11PhyType[] phyTypes = network.Dot11PhyTypes;
								foreach (Wlan.Dot11PhyType phyType in phyTypes)
								{
									// Builds a comma list without a leading comma: two PHY types
									// give "first,second", and a network reporting none gets an
									// empty string.
									if (phyTypeStr == "")
										phyTypeStr = phyType.ToString();
									else
										phyTypeStr += "," + phyType;
								}
								wifiNet.phyTypes = phyTypeStr;
							}
							catch (Exception ex)
							{
								SecurityDetective.log.Write("Wifi Ex1: " + ex.ToString(), 0, true, true);
							}
						}
					}
					catch (Exception ex)
					{
						SecurityDetective.log.Write("Wifi Ex2: " + ex.ToString(), 0, true, true);
					}
				}
			}
			catch (Exception ex)
			{
				SecurityDetective.log.Write("Wifi Ex3: " + ex.ToString(), 0, true, true);
			}
        }

        //--------------------------------------------------------------------------------------------
        public static void AddXml(ref XmlDocument xmlDoc, XmlElement parentNode)
        {
			// Any exception silently abandons the rest of the rendering and leaves the nodes
			// already appended in the document.
			try
			{
				XmlElement topNode = xmlDoc.CreateElement("wifi");	// Top level node
				parentNode.AppendChild(topNode);

				// A single interface element holds every adapter: each adapter appends its four
				// detail elements and a networks element as siblings inside it, so adapters are
				// told apart only by their order.
				XmlElement interfaceNode = xmlDoc.CreateElement("interface");
				topNode.AppendChild(interfaceNode);

				foreach (Wifi wifi in wifiList)
				{
					XmlElement detailNode = xmlDoc.CreateElement("interfaceName");
					interfaceNode.AppendChild(detailNode);
					XmlText detailText = xmlDoc.CreateTextNode(wifi.interfaceName);
					detailNode.AppendChild(detailText);

					detailNode = xmlDoc.CreateElement("interfaceDescription");
					interfaceNode.AppendChild(detailNode);
					detailText = xmlDoc.CreateTextNode(wifi.interfaceDescription);
					detailNode.AppendChild(detailText);

					detailNode = xmlDoc.CreateElement("interfaceState");
					interfaceNode.AppendChild(detailNode);
					detailText = xmlDoc.CreateTextNode(wifi.interfaceState);
					detailNode.AppendChild(detailText);

					detailNode = xmlDoc.CreateElement("interfaceType");
					interfaceNode.AppendChild(detailNode);
					detailText = xmlDoc.CreateTextNode(wifi.interfaceType);
					detailNode.AppendChild(detailText);

					XmlElement networksNode = xmlDoc.CreateElement("networks");	
					interfaceNode.AppendChild(networksNode);

					foreach (WifiNetwork wifiNetwork in wifi.networkList)
					{
						XmlElement networkNode = xmlDoc.CreateElement("network");
						networksNode.AppendChild(networkNode);

						detailNode = xmlDoc.CreateElement("encryptionType");
						networkNode.AppendChild(detailNode);
						detailText = xmlDoc.CreateTextNode(wifiNetwork.encryptionType);
						detailNode.AppendChild(detailText);

						detailNode = xmlDoc.CreateElement("securityEnabled");
						networkNode.AppendChild(detailNode);
						// Booleans render as True or False.
						detailText = xmlDoc.CreateTextNode(wifiNetwork.securityEnabled.ToString());
						detailNode.AppendChild(detailText);

						detailNode = xmlDoc.CreateElement("signalQuality");
						networkNode.AppendChild(detailNode);
						detailText = xmlDoc.CreateTextNode(wifiNetwork.signalQuality.ToString());
						detailNode.AppendChild(detailText);

						detailNode = xmlDoc.CreateElement("ssid");
						networkNode.AppendChild(detailNode);
						detailText = xmlDoc.CreateTextNode(wifiNetwork.ssid);
						detailNode.AppendChild(detailText);

						detailNode = xmlDoc.CreateElement("phyTypes");
						networkNode.AppendChild(detailNode);
						detailText = xmlDoc.CreateTextNode(wifiNetwork.phyTypes);
						detailNode.AppendChild(detailText);

						//---------------------------------------
					}
				}
			}
			catch
			{}
        }
	}
	#endregion
}
