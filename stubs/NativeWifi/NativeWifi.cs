/*
 * Stand-in for the Native Wifi client (the Windows WLAN service and its adapters, reached through
 * wlanapi.dll): WlanClient lists the wireless interfaces, and the networks each one sees, from a
 * data file. The file is named by the NATIVEWIFI_DATA environment variable, else it is
 * NativeWifi.txt next to this assembly; without it, as on a host without the WLAN service,
 * new WlanClient() throws. Lines, fields separated by |, # starts a comment:
 *   interface|name|description|state|type        state: Wlan.WlanInterfaceState, type: NetworkInterfaceType
 *   network|ssid|authAlgorithm|securityEnabled|signalQuality|phyType,phyType...
 * Each network line belongs to the interface line above it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;

namespace NativeWifi
{
	public static class Wlan
	{
		[Flags]
		public enum WlanGetAvailableNetworkFlags { IncludeAllAdhocProfiles = 1, IncludeAllManualHiddenProfiles = 2 }
		public enum WlanInterfaceState { NotReady, Connected, AdHocNetworkFormed, Disconnecting, Disconnected, Associating, Discovering, Authenticating }
		public enum Dot11AuthAlgorithm { IEEE80211_Open = 1, IEEE80211_SharedKey, WPA, WPA_PSK, WPA_None, RSNA, RSNA_PSK, WPA3, WPA3_SAE, OWE, WPA3_ENT }
		public enum Dot11PhyType { Unknown, Any, FHSS, DSSS, IrBaseband, OFDM, HRDSSS, ERP, HT, VHT, DMG, HE, EHT }

		public struct Dot11Ssid
		{
			public uint SSIDLength;
			public byte[] SSID;
		}

		public struct WlanAvailableNetwork
		{
			public Dot11Ssid dot11Ssid;
			public bool securityEnabled;
			public Dot11AuthAlgorithm dot11DefaultAuthAlgorithm;
			public uint wlanSignalQuality;
			public Dot11PhyType[] Dot11PhyTypes { get; set; }
		}
	}

	public class WlanClient
	{
		public WlanInterface[] Interfaces { get; private set; }

		public WlanClient()
		{
			string file = Environment.GetEnvironmentVariable("NATIVEWIFI_DATA");
			if (string.IsNullOrEmpty(file))
				file = Path.Combine(Path.GetDirectoryName(typeof(WlanClient).Assembly.Location), "NativeWifi.txt");
			List<WlanInterface> list = new List<WlanInterface>();
			foreach (string line in File.ReadAllLines(file))
			{
				string[] f = line.Trim().Split('|');
				if (f[0] == "interface")
					list.Add(new WlanInterface(f[1], f[2], Parse<Wlan.WlanInterfaceState>(f[3]), Parse<NetworkInterfaceType>(f[4])));
				else if (f[0] == "network")
				{
					Wlan.WlanAvailableNetwork n = new Wlan.WlanAvailableNetwork();
					n.dot11Ssid.SSID = Encoding.UTF8.GetBytes(f[1]);
					n.dot11Ssid.SSIDLength = (uint)n.dot11Ssid.SSID.Length;
					n.dot11DefaultAuthAlgorithm = Parse<Wlan.Dot11AuthAlgorithm>(f[2]);
					n.securityEnabled = bool.Parse(f[3]);
					n.wlanSignalQuality = uint.Parse(f[4]);
					n.Dot11PhyTypes = Array.ConvertAll(f[5].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), Parse<Wlan.Dot11PhyType>);
					list[list.Count - 1].networks.Add(n);
				}
			}
			Interfaces = list.ToArray();
		}

		static T Parse<T>(string s)
		{
			return (T)Enum.Parse(typeof(T), s.Trim(), true);
		}

		public class WlanInterface
		{
			internal List<Wlan.WlanAvailableNetwork> networks = new List<Wlan.WlanAvailableNetwork>();
			public string InterfaceName { get; private set; }
			public string InterfaceDescription { get; private set; }
			public Wlan.WlanInterfaceState InterfaceState { get; private set; }
			public NetworkInterface NetworkInterface { get; private set; }

			internal WlanInterface(string name, string description, Wlan.WlanInterfaceState state, NetworkInterfaceType type)
			{
				InterfaceName = name;
				InterfaceDescription = description;
				InterfaceState = state;
				NetworkInterface = new Adapter(name, description, type);
			}

			/// <summary>
			/// The networks this interface sees; the data file has no profiles, so flags change nothing.
			/// </summary>
			public Wlan.WlanAvailableNetwork[] GetAvailableNetworkList(Wlan.WlanGetAvailableNetworkFlags flags)
			{
				return networks.ToArray();
			}
		}

		class Adapter : NetworkInterface
		{
			string name, description;
			NetworkInterfaceType type;
			public Adapter(string name, string description, NetworkInterfaceType type) { this.name = name; this.description = description; this.type = type; }
			public override string Name { get { return name; } }
			public override string Description { get { return description; } }
			public override NetworkInterfaceType NetworkInterfaceType { get { return type; } }
		}
	}
}
