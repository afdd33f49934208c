/*
 * Holds the raw text of a parsed assessment in plain data classes, each a Diffable whose
 * GetMatchProperties names the properties that identify the same item in another report. Domain is
 * the root: it owns lists of computers, users, printers, DNS records, DHCP servers, policies and
 * more, all created empty so filling code can append at once. ScanRecord describes one scanned
 * host with its ports and string lookup tables, and renders its listening ports as text. Domain's
 * lookup methods tie a scanned address or name back to a domain computer by searching each
 * computer's comma-separated IpAddresses string or its Name. DnsRecordComparerByIp sorts DNS lists
 * by address numerically.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace NetworkAssessmentParser
{
	/// <summary>
	/// Matched across reports by Name alone; AlertList starts null, unlike the lists in Domain that
	/// start empty, so readers must check it before enumerating.
	/// </summary>
	public class Printer : Diffable
	{
		private List<string> alertList;
		public List<string> AlertList
		{
			get
			{
				return alertList;
			}
			set
			{
				alertList = value;
			}
		}

		private string ip;
		public string Ip
		{
			get
			{
				return ip;
			}
			set
			{
				ip = value;
			}
		}

		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		private string server;
		public string Server
		{
			get
			{
				return server;
			}
			set
			{
				server = value;
			}
		}

		private string location;
		public string Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		private string comment;
		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}



		public override string[] GetMatchProperties()
		{
			return new string[] { "Name" };
		}

	}


	/// <summary>
	/// Every field starts as string.Empty rather than null, so string calls on an unset value do
	/// not throw; the match key is the pair Manufacturer and OsVersion.
	/// </summary>
	public class OperatingSystem : Diffable
	{
		private string osArchitecture = string.Empty;
		public string OsArchitecture
		{
			get
			{
				return osArchitecture;
			}
			set
			{
				osArchitecture = value;
			}
		}

		private string paeEnabled = string.Empty;
		public string PaeEnabled
		{
			get
			{
				return paeEnabled;
			}
			set
			{
				paeEnabled = value;
			}
		}


		private string caption = string.Empty;
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}

		private string dep = string.Empty;
		public string Dep
		{
			get
			{
				return dep;
			}
			set
			{
				dep = value;
			}
		}

		private string manufacturer = string.Empty;
		public string Manufacturer
		{
			get
			{
				return manufacturer;
			}
			set
			{
				manufacturer = value;
			}
		}

		private string osVersion = string.Empty;
		public string OsVersion
		{
			get
			{
				return osVersion;
			}
			set
			{
				osVersion = value;
			}
		}

		private string systemDir = string.Empty;
		public string SystemDir
		{
			get
			{
				return systemDir;
			}
			set
			{
				systemDir = value;
			}
		}

		private string windowsDir = string.Empty;
		public string WindowsDir
		{
			get
			{
				return windowsDir;
			}
			set
			{
				windowsDir = value;
			}
		}

		private string virtualMemory = string.Empty;
		public string VirtualMemory
		{
			get
			{
				return virtualMemory;
			}
			set
			{
				virtualMemory = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Manufacturer", "OsVersion" };
		}
	}


	public class ExchangeServer : Diffable
	{

		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		private string version;
		public string Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Name" };
		}
	}

	/// <summary>
	/// Has no access modifier, so it is internal to the assembly; keyed by Name only, so two shares
	/// with the same name but different Path give the same key.
	/// </summary>
	class Share : Diffable
	{
		private string type;
		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}


		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}


		private string path;
		public string Path
		{
			get
			{
				return path;
			}
			set
			{
				path = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Name" };
		}
	}

	/// <summary>
	/// MxRecords starts as an empty list so records can be added without a null check; the domain
	/// itself is keyed by Name.
	/// </summary>
	public class ExternalDomain : Diffable
	{
		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		private List<DnsRecord> mxRecords = new List<DnsRecord>();
		public List<DnsRecord> MxRecords
		{
			get
			{
				return mxRecords;
			}
			set
			{
				mxRecords = value;
			}
		}

		private string whois;
		public string Whois
		{
			get
			{
				return whois;
			}
			set
			{
				whois = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Name" };
		}
	}

	public class Dhcp : Diffable
	{
		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		private string ip;
		public string Ip
		{
			get
			{
				return ip;
			}
			set
			{
				ip = value;
			}
		}

		private string eventlogentries;
		public string Eventlogentries
		{
			get
			{
				return eventlogentries;
			}
			set
			{
				eventlogentries = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Name" };
		}
	}

	/// <summary>
	/// Every value, including Enabled and the password dates, is kept as the text read, not parsed
	/// into bool or date; users are keyed by UserName.
	/// </summary>
	public class User : Diffable
	{
		private string pwdLastSet;
		public string PwdLastSet
		{
			get
			{
				return pwdLastSet;
			}
			set
			{
				pwdLastSet = value;
			}
		}

		private string userName;
		public string UserName
		{
			get
			{
				return userName;
			}
			set
			{
				userName = value;
			}
		}

		private string displayName;
		public string DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				displayName = value;
			}
		}

		private string enabled;
		public string Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		private string pwdExpires;
		public string PwdExpires
		{
			get
			{
				return pwdExpires;
			}
			set
			{
				pwdExpires = value;
			}
		}

		private string lastLogin;
		public string LastLogin
		{
			get
			{
				return lastLogin;
			}
			set
			{
				lastLogin = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "UserName" };
		}
	}

	/// <summary>
	/// Keyed by Ip only, so two records sharing an address but differing in Hostname or Cname give
	/// the same key.
	/// </summary>
	public class DnsRecord : Diffable
	{
		private string hostname;
		public string Hostname
		{
			get
			{
				return hostname;
			}
			set
			{
				hostname = value;
			}
		}

		private string ip;
		public string Ip
		{
			get
			{
				return ip;
			}
			set
			{
				ip = value;
			}
		}

		private string cname;
		public string Cname
		{
			get
			{
				return cname;
			}
			set
			{
				cname = value;
			}
		}

		private string ttl;
		public string Ttl
		{
			get
			{
				return ttl;
			}
			set
			{
				ttl = value;
			}
		}

		private string preference;
		public string Preference
		{
			get
			{
				return preference;
			}
			set
			{
				preference = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Ip" };
		}
	}

	/// <summary>
	/// Orders DnsRecord values by dotted IPv4 address read as four numbers, then by
	/// culture-sensitive string.Compare on Hostname when the addresses tie or cannot be read.
	/// </summary>
	class DnsRecordComparerByIp : IComparer<DnsRecord>
	{
		public int Compare(DnsRecord x, DnsRecord y)
		{
			// Any exception in this block is swallowed and control falls to the hostname
			// comparison, so a null Ip or one with fewer than four dot-separated parts never
			// aborts a sort.
			try
			{
				// A null Ip throws here, and a split with fewer than four parts throws when the
				// loop indexes past its end; both land in the empty catch.
				string[] theIpDigits = x.Ip.Split('.');
				string[] thatIpDigits = y.Ip.Split('.');

				for (var i = 0; i < 4; i++)
				{
					var theIpDigitInt = 0;
					var thatIpDigitInt = 0;
					int.TryParse(theIpDigits[i], out theIpDigitInt);
					int.TryParse(thatIpDigits[i], out thatIpDigitInt);
					if (theIpDigitInt != thatIpDigitInt) return theIpDigitInt - thatIpDigitInt;
				}
			}
			catch { }

			//IPs are same, compare by hostname
			return string.Compare(x.Hostname, y.Hostname);
		}

	}

	/// <summary>
	/// Marked Serializable, so binary serialization also needs the Diffable base to be
	/// serializable; policies are keyed by DisplayName.
	/// </summary>
	[Serializable]
	public class GroupPolicy : Diffable
	{
		private string displayName;
		public string DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				displayName = value;
			}
		}

		private string adspath;
		public string Adspath
		{
			get
			{
				return adspath;
			}
			set
			{
				adspath = value;
			}
		}

		private string whenCreated;
		public string WhenCreated
		{
			get
			{
				return whenCreated;
			}
			set
			{
				whenCreated = value;
			}
		}


		private string gpcFilesysPath;
		public string GpcFilesysPath
		{
			get
			{
				return gpcFilesysPath;
			}
			set
			{
				gpcFilesysPath = value;
			}
		}

		private string enabled;
		public string Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "DisplayName" };
		}
	}

	/// <summary>
	/// Internal like Share; the key is Date, Time and Eventid together, so the same event ID logged
	/// at different times stays a separate item, and Count is kept as text.
	/// </summary>
	class Event : Diffable
	{
		private string type;
		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		private string date;
		public string Date
		{
			get
			{
				return date;
			}
			set
			{
				date = value;
			}
		}

		private string time;
		public string Time
		{
			get
			{
				return time;
			}
			set
			{
				time = value;
			}
		}

		private string source;
		public string Source
		{
			get
			{
				return source;
			}
			set
			{
				source = value;
			}
		}

		private string eventid;
		public string Eventid
		{
			get
			{
				return eventid;
			}
			set
			{
				eventid = value;
			}
		}

		private string message;
		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}

		private string count;
		public string Count
		{
			get
			{
				return count;
			}
			set
			{
				count = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Date", "Time", "Eventid" };
		}
	}

	/// <summary>
	/// Both Name and Ipaddress make up the key, so a renamed server or a changed address gives a
	/// different key.
	/// </summary>
	public class TimeServer : Diffable
	{
		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		private string ipaddress;
		public string Ipaddress
		{
			get
			{
				return ipaddress;
			}
			set
			{
				ipaddress = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Name", "Ipaddress"};
		}
	}

	/// <summary>
	/// Keyed by Drive; Total and Avail stay as the text read, so any arithmetic on them must parse
	/// first.
	/// </summary>
	public class Disk : Diffable
	{
		private string drive;
		public string Drive
		{
			get
			{
				return drive;
			}
			set
			{
				drive = value;
			}
		}

		private string total;
		public string Total
		{
			get
			{
				return total;
			}
			set
			{
				total = value;
			}
		}

		private string avail;
		public string Avail
		{
			get
			{
				return avail;
			}
			set
			{
				avail = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Drive" };
		}
	}

	/// <summary>
	/// Does not override GetMatchProperties, so its key comes from Diffable.
	/// </summary>
	public class WindowsFirewall : Diffable
	{
		public string Installed { get; set; }

		public string DomainSettingOn { get; set; }

		public string PrivateSettingOn { get; set; }

		public string PublicSettingOn { get; set; }
		/// <summary>
		/// Starts every setting as an empty string, so a host with no firewall data reads as blank
		/// text instead of null.
		/// </summary>
		public WindowsFirewall()
		{
			Installed = "";
			DomainSettingOn = "";
			PublicSettingOn = "";
			PrivateSettingOn = "";
		}
	}

	/// <summary>
	/// Not a Diffable, so it has no match key; Events starts null until assigned.
	/// </summary>
	public class Service
	{
		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		private List<Event> events;
		/// <summary>
		/// Internal because Event is internal: C# rejects a public property whose type uses a less
		/// accessible type, so making this public needs Event made public first.
		/// </summary>
		internal List<Event> Events
		{
			get
			{
				return events;
			}
			set
			{
				events = value;
			}
		}
	}

	/// <summary>
	/// Keyed by Ip; the lookup dictionaries and Ports start empty and Hostname and Ip start as "",
	/// while the three port flags and the other strings start null.
	/// </summary>
	public class ScanRecord : Diffable
	{
		private Dictionary<string, string> mibPortToIndex = new Dictionary<string, string>();
		public Dictionary<string, string> MibPortToIndex
		{
			get
			{
				return mibPortToIndex;
			}
			set
			{
				mibPortToIndex = value;
			}
		}


		private Dictionary<string, string> mibMacToPort = new Dictionary<string, string>();
		public Dictionary<string, string> MibMacToPort
		{
			get
			{
				return mibMacToPort;
			}
			set
			{
				mibMacToPort = value;
			}
		}


		private Dictionary<string, string> mibIndexToName = new Dictionary<string, string>();
		public Dictionary<string, string> MibIndexToName
		{
			get
			{
				return mibIndexToName;
			}
			set
			{
				mibIndexToName = value;
			}
		}

		private Dictionary<string, string> mibIpToMac = new Dictionary<string, string>();
		public Dictionary<string, string> MibIpToMac
		{
			get
			{
				return mibIpToMac;
			}
			set
			{
				mibIpToMac = value;
			}
		}

		private Dictionary<string, string> mibIndexToPortMac = new Dictionary<string, string>();
		public Dictionary<string, string> MibIndexToPortMac
		{
			get
			{
				return mibIndexToPortMac;
			}
			set
			{
				mibIndexToPortMac = value;
			}
		}

		private Printer printer;
		public Printer Printer
		{
			get
			{
				return printer;
			}
			set
			{
				printer = value;
			}
		}

		private string sysObjectId;
		public string SysObjectId
		{
			get
			{
				return sysObjectId;
			}
			set
			{
				sysObjectId = value;
			}
		}

		private string sysDescr;
		public string SysDescr
		{
			get
			{
				return sysDescr;
			}
			set
			{
				sysDescr = value;
			}
		}

		private Computer windowsComputer;
		public Computer WindowsComputer
		{
			get
			{
				return windowsComputer;
			}
			set
			{
				windowsComputer = value;
			}
		}

		private string hostname = "";
		public string Hostname
		{
			get
			{
				return hostname;
			}
			set
			{
				hostname = value;
			}
		}


		private string ip = "";
		public string Ip
		{
			get
			{
				return ip;
			}
			set
			{
				ip = value;
			}
		}



		private string ms;
		public string Ms
		{
			get
			{
				return ms;
			}
			set
			{
				ms = value;
			}
		}


		private string port80up;
		public string Port80up
		{
			get
			{
				return port80up;
			}
			set
			{
				port80up = value;
			}
		}

		private string port8080up;
		public string Port8080up
		{
			get
			{
				return port8080up;
			}
			set
			{
				port8080up = value;
			}
		}


		private string port443up;
		public string Port443up
		{
			get
			{
				return port443up;
			}
			set
			{
				port443up = value;
			}
		}

		private List<Port> ports = new List<Port>();
		public List<Port> Ports
		{
			get
			{
				return ports;
			}
			set
			{
				ports = value;
			}
		}


		private string webServerType;
		public string WebServerType
		{
			get
			{
				return webServerType;
			}
			set
			{
				webServerType = value;
			}
		}



		private string nonAd;
		public string NonAd
		{
			get
			{
				return nonAd;
			}
			set
			{
				nonAd = value;
			}
		}



		/// <summary>
		/// Builds a comma list, with no spaces, from the three port flags in the fixed order 80,
		/// 8080, 443; all three must be set, since ToUpper on a null flag throws. With 80 "True",
		/// 8080 "false" and 443 "TRUE" the result is "80/TCP,443/TCP", and with none up it is "".
		/// </summary>
		public string GetListeningStatus()
		{
			string l = string.Empty;

			// ToUpper makes the test case-insensitive, so "True" and "true" both count; any other
			// text, including "", counts as down.
			if (port80up.ToUpper() == "TRUE") l += "80/TCP";
			if (port8080up.ToUpper() == "TRUE")
			{
				// A separator goes in only when something precedes it, so the list never starts
				// with a comma.
				if (l.Length > 0) l += ",";
				l += "8080/TCP";
			}
			if (port443up.ToUpper() == "TRUE")
			{
				if (l.Length > 0) l += ",";
				l += "443/TCP";
			}

			return l;
		}


		/// <summary>
		/// Joins Port.GetDescription for every listening port, in the order of Ports, with ", "
		/// between entries; an empty Ports list gives "".
		/// </summary>
		public string GetPortListeningStatus()
		{
			string l = string.Empty;

			foreach (Port p in Ports)
			{
				// Exact, case-sensitive comparison: a Status of "Listening" is skipped.
				if (p.Status == "listening")
				{
					if (l.Length > 0) l += ", ";
					l += p.GetDescription();
				}
			}

			return l;
		}



		/// <summary>
		/// Uses the Ports list instead of the flags, keeps list order and joins with ", ", so ports
		/// 443 then 80 in the list give "443/TCP, 80/TCP".
		/// </summary>
		public string GetWebPortListeningStatus()
		{
			string l = string.Empty;

			foreach (Port p in Ports)
			{
				if (p.Number == "80" || p.Number == "8080" || p.Number == "443")
				{
					if (p.Status == "listening")
					{
						if (l.Length > 0) l += ", ";
						l += p.Number + "/TCP";
					}
				}
			}

			return l;
		}

		/// <summary>
		/// True when any Port has this Number, whatever its Status; the match is exact text, so
		/// "080" does not match "80".
		/// </summary>
		public bool IsPortUp(string portNumber)
		{
			bool isPortUp = false;

			foreach (Port p in Ports)
			{
				if (p.Number == portNumber)
				{
					isPortUp = true;
					break;
				}
			}

			return isPortUp;
		}


		public override string[] GetMatchProperties()
		{
			return new string[] { "Ip" };
		}
	}

	public class NetworkShares : Diffable
	{
		private string computerName;
		public string ComputerName
		{
			get
			{
				return computerName;
			}
			set
			{
				computerName = value;
			}
		}

		private string shares;
		public string Shares
		{
			get
			{
				return shares;
			}
			set
			{
				shares = value;
			}
		}
	}

	public class InternetAccess : Diffable
	{
		private string msToGoogle;
		public string MsToGoogle
		{
			get
			{
				return msToGoogle;
			}
			set
			{
				msToGoogle = value;
			}
		}

		private string msToYahoo;
		public string MsToYahoo
		{
			get
			{
				return msToYahoo;
			}
			set
			{
				msToYahoo = value;
			}
		}

		private string tracerouteToGoogle;
		public string TracerouteToGoogle
		{
			get
			{
				return tracerouteToGoogle;
			}
			set
			{
				tracerouteToGoogle = value;
			}
		}

		private string downloadSpeed;
		public string DownloadSpeed
		{
			get
			{
				return downloadSpeed;
			}
			set
			{
				downloadSpeed = value;
			}
		}

		private string uploadSpeed;
		public string UploadSpeed
		{
			get
			{
				return uploadSpeed;
			}
			set
			{
				uploadSpeed = value;
			}
		}
	}

	/// <summary>
	/// Keyed by Name; Events starts null until assigned.
	/// </summary>
	public class EventLog : Diffable
	{

		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		private List<Event> events;
		/// <summary>
		/// Internal for the same reason as in Service: Event is internal, so a public property of
		/// this type would not compile.
		/// </summary>
		internal List<Event> Events
		{
			get
			{
				return events;
			}
			set
			{
				events = value;
			}
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Name" };
		}
	}

	/// <summary>
	/// All lists start empty and MaxPwdAge starts at TimeSpan.Zero; the lookup methods below search
	/// only Computers, not Controllers.
	/// </summary>
	public class Domain : Diffable
	{

		private List<FsmoRole> fsmoRoles = new List<FsmoRole>();
		public List<FsmoRole> FsmoRoles
		{
			get
			{
				return fsmoRoles;
			}
			set
			{
				fsmoRoles = value;
			}
		}

		private TimeSpan maxPwdAge;
		public TimeSpan MaxPwdAge
		{
			get
			{
				return maxPwdAge;
			}
			set
			{
				maxPwdAge = value;
			}
		}

		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		private List<Computer> controllers = new List<Computer>();
		public List<Computer> Controllers
		{
			get
			{
				return controllers;
			}
			set
			{
				controllers = value;
			}
		}

		private List<Computer> computers = new List<Computer>();
		public List<Computer> Computers
		{
			get
			{
				return computers;
			}
			set
			{
				computers = value;
			}
		}

		private List<User> users = new List<User>();
		public List<User> Users
		{
			get
			{
				return users;
			}
			set
			{
				users = value;
			}
		}

		private List<Service> services = new List<Service>();
		public List<Service> Services
		{
			get
			{
				return services;
			}
			set
			{
				services = value;
			}
		}

		private List<Group> groups = new List<Group>();
		public List<Group> Groups
		{
			get
			{
				return groups;
			}
			set
			{
				groups = value;
			}
		}

		private List<User> serviceAccounts = new List<User>();
		public List<User> ServiceAccounts
		{
			get
			{
				return serviceAccounts;
			}
			set
			{
				serviceAccounts = value;
			}
		}

		private List<Ou> ous = new List<Ou>();
		public List<Ou> Ous
		{
			get
			{
				return ous;
			}
			set
			{
				ous = value;
			}
		}

		private List<DnsRecord> dnsRecords = new List<DnsRecord>();
		public List<DnsRecord> DnsRecords
		{
			get
			{
				return dnsRecords;
			}
			set
			{
				dnsRecords = value;
			}
		}

		private List<Dhcp> dhcps = new List<Dhcp>();
		public List<Dhcp> Dhcps
		{
			get
			{
				return dhcps;
			}
			set
			{
				dhcps = value;
			}
		}

		private List<Printer> printers = new List<Printer>();
		public List<Printer> Printers
		{
			get
			{
				return printers;
			}
			set
			{
				printers = value;
			}
		}

		private List<ExchangeServer> exchangeServers = new List<ExchangeServer>();
		public List<ExchangeServer> ExchangeServers
		{
			get
			{
				return exchangeServers;
			}
			set
			{
				exchangeServers = value;
			}
		}

		private List<TimeServer> timeServers = new List<TimeServer>();
		internal List<TimeServer> TimeServers
		{
			get
			{
				return timeServers;
			}
			set
			{
				timeServers = value;
			}
		}

		private List<GroupPolicy> groupPolicies = new List<GroupPolicy>();
		public List<GroupPolicy> GroupPolicies
		{
			get
			{
				return groupPolicies;
			}
			set
			{
				groupPolicies = value;
			}
		}



		/// <summary>
		/// Walks Computers in list order and returns the first whose comma-separated IpAddresses
		/// contains ip as a whole entry, or null when none does.
		/// </summary>
		public Computer GetComputerByIp(string ip)
		{
			Computer c = null;
			foreach (Computer computer in this.computers)
			{
				// With commas around both, only a whole entry is found (10.0.0.1 neither in
				// 10.0.0.10 nor in 110.0.0.1); position is where ip starts in IpAddresses.
				int position = ("," + computer.IpAddresses + ",").IndexOf("," + ip + ",");
				if (position < 0)
					continue;

				bool foundByLength = (position + ip.Length == computer.IpAddresses.Length);

				// so look for another check, if they don't match full length
				if (foundByLength == false && (position + ip.Length < computer.IpAddresses.Length))
				{
					// here is our extra, is this the end of an ip in the list?
					foundByLength = (computer.IpAddresses[position + ip.Length] == ',');
				}

				if (position >= 0 && foundByLength)
				{
					c = computer;
					break;
				}
			}

			return c;
		}



		/// <summary>
		/// Case-insensitive: returns the first computer whose Name equals hostname or begins with
		/// hostname plus a dot, so "pc01" finds "PC01.corp.local"; null when nothing matches, and a
		/// null hostname or Name throws on ToLower.
		/// </summary>
		public Computer GetComputerByHostname(string hostname)
		{
			Computer c = null;
			// The parameter is lowercased once here and each Name inside the loop, so neither
			// side's case matters.
			hostname = hostname.ToLower();

			foreach (Computer computer in this.computers)
			{
				string compName = computer.Name.ToLower();

				if (compName == hostname)
				{
					c = computer;
					break;
				}
				//scanner names are shortened versions of network names
				else if (compName.StartsWith(hostname + "."))
				{
					c = computer;
					break;
				}
			}

			return c;
		}

		/// <summary>
		/// Case-sensitive substring search that returns the first computer whose Name contains
		/// hostname anywhere, so "pc1" also finds "pc10" or "xpc1"; an empty hostname matches the
		/// first computer.
		/// </summary>
		public Computer GetComputerByHostnameOld(string hostname)
		{
			Computer c = null;

			foreach (Computer computer in this.computers)
			{
				if (computer.Name.IndexOf(hostname) >= 0)
				{
					c = computer;
					break;
				}
			}

			return c;
		}

		public override string[] GetMatchProperties()
		{
			return new string[] { "Name" };
		}


		/// <summary>
		/// True as soon as any computer matches either test; a null or empty ip or hostname skips
		/// that test, so passing both empty always gives false.
		/// </summary>
		public bool HaveIpOrHostname(string ip, string hostname)
		{
			foreach (Computer c in computers)
			{
				if (!string.IsNullOrEmpty(ip))
				{
					string[] ips = c.IpAddresses.Split(',');
					foreach (string curIp in ips)
					{
						if (curIp.ToLower() == ip.ToLower())
							return true;
					}
				}

				if (!string.IsNullOrEmpty(hostname))
				{
					// Only the first dot-separated label of each name is compared, so "pc01.corp"
					// and "PC01.other.net" both reduce to "pc01" and match.
					string host = hostname.ToLower().Split('.')[0];
					string machine = c.Name.ToLower().Split('.')[0];
					if (host == machine)
						return true;
				}
			}
			return false;
		}
	}
}
