/*
 * Holds everything read from one network assessment, including engagement details, report text and
 * images, option flags, domains, scan records, SQL servers, event logs and security findings, and
 * derives the totals and per-domain groupings a report is built from. Every counter walks the
 * domain list or the scan records again on each call and caches nothing, so results reflect the
 * lists as they stand at call time. Computers and scan records are joined by IP, and hostnames are
 * turned into IPs through a domain's DNS records, its computers and then the scan records. The
 * protocol value picks between two data shapes for findings and web-port detection. The 30-day
 * activity figures parse last-login text and compare it with the current time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NetworkAssessmentParser
{
	/// <summary>
	/// Parser for Network Assessment files.
	/// </summary>
	public class NetworkAssessment : Diffable
	{
		/// <summary>
		/// The ARP table.
		/// </summary>
		private Dictionary<string,string> arpTable = new Dictionary<string,string>();

		/// <summary>
		/// The havePwdLastSet.
		/// </summary>
		private bool havePwdLastSet = false;

		/// <summary>
		/// Gets or sets the havePwdLastSet.
		/// </summary>
		/// <value>The havePwdLastSet.</value>
		public bool HavePwdLastSet
		{
			get { return havePwdLastSet; }
			set { havePwdLastSet = value; }
		}

		/// <summary>
		/// Gets or sets the ARP table.
		/// </summary>
		/// <value>The ARP table.</value>
		public Dictionary<string,string> ArpTable
		{
			get { return arpTable; }
			set { arpTable = value; }
		}

		/// <summary>
		/// The haveRouters.
		/// </summary>
		private bool haveRouters = false;

		/// <summary>
		/// Gets or sets the haveRouters.
		/// </summary>
		/// <value>The haveRouters.</value>
		public bool HaveRouters
		{
			get { return haveRouters; }
			set { haveRouters = value; }
		}

		/// <summary>
		/// The haveSecurityCenterInfo.
		/// </summary>
		private bool haveSecurityCenterInfo = false;

		/// <summary>
		/// Gets or sets the haveSecurityCenterInfo.
		/// </summary>
		/// <value>The haveSecurityCenterInfo.</value>
		public bool HaveSecurityCenterInfo
		{
			get { return haveSecurityCenterInfo; }
			set { haveSecurityCenterInfo = value; }
		}

		/// <summary>
		/// The culture.
		/// </summary>
		private string culture;

		/// <summary>
		/// Gets or sets the culture.
		/// </summary>
		/// <value>The culture.</value>
		public string Culture
		{
			get { return culture; }
			set { culture = value; }
		}

		/// <summary>
		/// The protocol.
		/// </summary>
		private int protocol = 0;

		/// <summary>
		/// Gets or sets the protocol.
		/// </summary>
		/// <value>The protocol.</value>
		public int Protocol
		{
			// Values above 1 make the risk counters read MsbaRanges instead of the flat finding
			// list, and make GetAllWebServers detect web servers from port lists instead of the
			// per-port up flags.
			get { return protocol; }
			set { protocol = value; }
		}

		/// <summary>
		/// The engagement run date.
		/// </summary>
		private DateTime runDate;

		/// <summary>
		/// The engagement GUID.
		/// </summary>
		private string guid;

		/// <summary>
		/// The engagement prepared by.
		/// </summary>
		private string preparedBy;

		/// <summary>
		/// The prepared for.
		/// </summary>
		private string preparedFor;

		/// <summary>
		/// The dcOption option.
		/// </summary>
		private bool dcOption = false;

		/// <summary>
		/// The eventlogOption option.
		/// </summary>
		private bool eventlogOption = false;

		/// <summary>
		/// The networkOption option.
		/// </summary>
		private bool networkOption = false;

		/// <summary>
		/// The sqlOption option.
		/// </summary>
		private bool sqlOption = false;

		/// <summary>
		/// The whoisOption option.
		/// </summary>
		private bool whoisOption = false;

		/// <summary>
		/// The mbsaOption option.
		/// </summary>
		private bool mbsaOption = false;

		/// <summary>
		/// The mbsaUpdatesOption option.
		/// </summary>
		private bool mbsaUpdatesOption = false;

		/// <summary>
		/// The mbsaUpdatesOptionFound.
		/// </summary>
		private bool mbsaUpdatesOptionFound = false;

		/// <summary>
		/// The domains.
		/// </summary>
		private List<Domain> domains = new List<Domain>();

		/// <summary>
		/// The MS SQL servers.
		/// </summary>
		private List<SqlServer> sqlServers = new List<SqlServer>();

		/// <summary>
		/// The scan records.
		/// </summary>
		private List<ScanRecord> scanRecords = new List<ScanRecord>();

		/// <summary>
		/// The whois.
		/// </summary>
		private string whois;

		/// <summary>
		/// The event logs.
		/// </summary>
		private List<EventLog> eventLogs = new List<EventLog>();

		/// <summary>
		/// The internet access.
		/// </summary>
		private InternetAccess internetAccess = new InternetAccess();

		/// <summary>
		/// The MX Records.
		/// </summary>
		private List<DnsRecord> mxRecords = new List<DnsRecord>();

		/// <summary>
		/// The external domains.
		/// </summary>
		private List<ExternalDomain> externalDomains = new List<ExternalDomain>();

		/// <summary>
		/// The MSBAs.
		/// </summary>
		private List<Msba> msbas = new List<Msba>();

		/// <summary>
		/// The MSBA ranges.
		/// </summary>
		private List<MsbaRange> msbaRanges = new List<MsbaRange>();

		/// <summary>
		/// The splash image.
		/// </summary>
		private byte[] splashImage;

		/// <summary>
		/// The logo image.
		/// </summary>
		private byte[] logoImage;

		/// <summary>
		/// The disclaimer.
		/// </summary>
		private string disclaimer = "CONFIDENTIALITY NOTE: The information contained in this report document is for the " +
									"exclusive use of the client specified above and may contain confidential, privileged " +
									"and non-disclosable information.  If the recipient of this report is not the client or " +
									"addressee, such recipient is strictly prohibited from reading, photocopying, " +
									"distributing or otherwise using this report or its contents in any way.";

		/// <summary>
		/// The footer.
		/// </summary>
		private string footer = "PROPRIETARY & CONFIDENTIAL";

		/// <summary>
		/// Initializes an instance of the NetworkAssessment class.
		/// </summary>
		public NetworkAssessment()
		{
		}

		/// <summary>
		/// Gets or sets the splash image.
		/// </summary>
		/// <value>The splash image.</value>
		public byte[] SplashImage
		{
			// The getter returns the stored array itself, not a copy, so writing into the returned
			// bytes changes this instance's image.
			get { return splashImage; }
			set { splashImage = value; }
		}

		/// <summary>
		/// Gets or sets the logo image.
		/// </summary>
		/// <value>The logo image.</value>
		public byte[] LogoImage
		{
			get { return logoImage; }
			set { logoImage = value; }
		}

		/// <summary>
		/// Gets or sets the disclaimer.
		/// </summary>
		/// <value>The disclaimer.</value>
		public string Disclaimer
		{
			// Starts with the fixed confidentiality text above, so the value is never null unless
			// a caller assigns null.
			get { return disclaimer; }
			set { disclaimer = value; }
		}

		/// <summary>
		/// Gets or sets the report footer.
		/// </summary>
		/// <value>The footer.</value>
		public string Footer
		{
			get { return footer; }
			set { footer = value; }
		}

		/// <summary>
		/// Gets or sets the guid.
		/// </summary>
		/// <value>The guid.</value>
		public string Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		/// <summary>
		/// Gets or sets the preparedBy.
		/// </summary>
		/// <value>The preparedBy.</value>
		public string PreparedBy
		{
			get { return preparedBy;}
			set { preparedBy = value; }
		}

		/// <summary>
		/// Gets or sets the prepared for.
		/// </summary>
		/// <value>The prepared for.</value>
		public string PreparedFor
		{
			get { return preparedFor; }
			set { preparedFor = value; }
		}

		/// <summary>
		/// Gets or sets the runDate.
		/// </summary>
		/// <value>The runDate.</value>
		public DateTime RunDate
		{
			get { return runDate;}
			set { runDate = value; }
		}

		/// <summary>
		/// Gets or sets the dc option.
		/// </summary>
		/// <value>The dc option.</value>
		public bool DcOption
		{
			get { return dcOption; }
			set { dcOption = value; }
		}

		/// <summary>
		/// Gets or sets the eventlog option.
		/// </summary>
		/// <value>The eventlog option.</value>
		public bool EventlogOption
		{
			get { return eventlogOption; }
			set { eventlogOption = value; }
		}

		/// <summary>
		/// Gets or sets the network option.
		/// </summary>
		/// <value>The network option.</value>
		public bool NetworkOption
		{
			get { return networkOption; }
			set { networkOption = value; }
		}

		/// <summary>
		/// Gets or sets the sql option.
		/// </summary>
		/// <value>The sql option.</value>
		public bool SqlOption
		{
			get { return sqlOption; }
			set { sqlOption = value; }
		}

		/// <summary>
		/// Gets or sets the whois option.
		/// </summary>
		/// <value>The whois option.</value>
		public bool WhoisOption
		{
			get { return whoisOption; }
			set { whoisOption = value; }
		}

		/// <summary>
		/// Gets or sets the mbsa option.
		/// </summary>
		/// <value>The mbsa option.</value>
		public bool MbsaOption
		{
			get { return mbsaOption; }
			set { mbsaOption = value; }
		}

		/// <summary>
		/// Gets or sets the mbsaUpdates option.
		/// </summary>
		/// <value>The mbsaUpdates option.</value>
		public bool MbsaUpdatesOption
		{
			get { return mbsaUpdatesOption; }
			set { mbsaUpdatesOption = value; }
		}

		/// <summary>
		/// Gets or sets the MBSA updates found flag.
		/// </summary>
		/// <value>The MBSA updates found flag.</value>
		public bool MbsaUpdatesOptionFound
		{
			get { return mbsaUpdatesOptionFound; }
			set { mbsaUpdatesOptionFound = value; }
		}

		/// <summary>
		/// Gets or sets the domains.
		/// </summary>
		/// <value>The domains.</value>
		public List<Domain> Domains
		{
			get { return domains; }
			// All collections start as empty lists, and the counters below iterate them without
			// null checks, so assigning null here makes every method that walks domains throw.
			set { domains = value; }
		}

		/// <summary>
		/// Gets or sets the MS SQL servers.
		/// </summary>
		/// <value>The MS SQL servers.</value>
		public List<SqlServer> SqlServers
		{
			get { return sqlServers; }
			set { sqlServers = value; }
		}

		/// <summary>
		/// Gets or sets the scan records.
		/// </summary>
		/// <value>The scan records.</value>
		public List<ScanRecord> ScanRecords
		{
			get { return scanRecords; }
			set { scanRecords = value; }
		}

		/// <summary>
		/// Gets or sets the event logs.
		/// </summary>
		/// <value>The event logs.</value>
		public List<EventLog> EventLogs
		{
			get { return eventLogs; }
			set { eventLogs = value; }
		}

		/// <summary>
		/// Gets or sets the whois.
		/// </summary>
		/// <value>The whois.</value>
		public string Whois
		{
			get { return whois; }
			set { whois = value; }
		}

		/// <summary>
		/// Gets or sets the internet access.
		/// </summary>
		/// <value>The internet access.</value>
		public InternetAccess InternetAccess
		{
			get { return internetAccess; }
			set { internetAccess = value; }
		}

		/// <summary>
		/// Gets or sets the MX records.
		/// </summary>
		/// <value>The MX records.</value>
		public List<DnsRecord> MxRecords
		{
			get { return mxRecords; }
			set { mxRecords = value; }
		}

		/// <summary>
		/// Gets or sets the external domains.
		/// </summary>
		/// <value>The external domains.</value>
		public List<ExternalDomain> ExternalDomains
		{
			get { return externalDomains; }
			set { externalDomains = value; }
		}

		/// <summary>
		/// Gets or sets the MSBAs.
		/// </summary>
		/// <value>The MSBAs.</value>
		public List<Msba> Msbas
		{
			get { return msbas; }
			set { msbas = value; }
		}

		/// <summary>
		/// Gets or sets the MSBA ranges.
		/// </summary>
		/// <value>The MSBA ranges.</value>
		internal List<MsbaRange> MsbaRanges
		{
			// Read only by the three risk counters, and only when protocol is above 1; otherwise
			// they use msbas.
			get { return msbaRanges; }
			set { msbaRanges = value; }
		}

		/// <summary>
		/// Gets the number of Controllers.
		/// </summary>
		/// <returns>The number of Controllers.</returns>
		public int GetControllersCount()
		{
			// Sums each domain's controller list size; with no domains the loop never runs and the
			// result is 0.
			int count = 0;
			foreach (Domain d in domains) {
				count = count + d.Controllers.Count;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of OUs.
		/// </summary>
		/// <returns>The number of OUs.</returns>
		public int GetOuCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				count = count + d.Ous.Count;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of enabled users.
		/// </summary>
		/// <returns>The number of enabled users.</returns>
		public int GetEnabledUsersCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				foreach (User u in d.Users) {
					// The comparison is exact and case-sensitive, so a user whose Enabled is
					// "Enabled" or null is not counted here but is counted by
					// GetDisabledUsersCount; the two totals always add up to all users in all
					// domains.
					if (u.Enabled == "enabled") {
						count++;
					}
				}
			}
			return count;
		}
		
		/// <summary>
		/// Gets the number of enabled users within 30 days.
		/// </summary>
		/// <returns>The number of enabled users within 30 days.</returns>
		public int GetEnabledUsersWithinThirtyDaysCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				foreach (User u in d.Users) {
					if (u.Enabled == "enabled") {
						// DateTime.Parse throws for an empty, null or unreadable LastLogin; the
						// empty catch drops that user from this count rather than failing the
						// whole total.
						try {
							// Counts the user when the current time is no later than the last
							// login plus 30 days, using the current culture's date format; a login
							// 10 days ago passes, one 31 days ago does not.
							if (DateTime.Now <= DateTime.Parse(u.LastLogin).AddDays(30.0)) {
								count++;
							}
						} catch (Exception) {
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the number of disabled users.
		/// </summary>
		/// <returns>The number of disabled users.</returns>
		public int GetDisabledUsersCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				foreach (User u in d.Users) {
					// Any value other than exactly "enabled", including null, counts as disabled.
					if (u.Enabled != "enabled") {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the number of disabled users within 30 days.
		/// </summary>
		/// <returns>The number of disabled users within 30 days.</returns>
		public int GetDisabledUsersWithinThirtyDaysCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				foreach (User u in d.Users) {
					if (u.Enabled != "enabled") {
						try {
							// Same 30-day test as for enabled users, applied to disabled ones;
							// unparsable dates again leave the user uncounted.
							if (DateTime.Now <= DateTime.Parse(u.LastLogin).AddDays(30.0)) {
								count++;
							}
						} catch (Exception) {
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the number of groups that have users.
		/// </summary>
		/// <returns>The number of groups that have users.</returns>
		public int GetGroupsWithUsersCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				foreach (Group g in d.Groups) {
					// Counts groups, not members: a group with five members adds 1, and an empty
					// group adds nothing.
					if (g.Members.Count > 0) {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the number of groups.
		/// </summary>
		/// <returns>The number of groups.</returns>
		public int GetGroupsCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				count = count + d.Groups.Count;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of computers.
		/// </summary>
		/// <returns>The number of computers.</returns>
		public int GetComputersCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				count = count + d.Computers.Count;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of computers within 30 days.
		/// </summary>
		/// <returns>The number of computers within 30 days.</returns>
		public int GetComputersWithinThirtyDaysCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				foreach (Computer c in d.Computers) {
					try {
						// No enabled check applies to computers; any computer whose LastLogin
						// parses to within the last 30 days counts, and one whose date cannot be
						// parsed is skipped by the empty catch.
						if (DateTime.Now <= DateTime.Parse(c.LastLogin).AddDays(30.0)) {
							count++;
						}
					} catch (Exception) {
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the operating system counts.
		/// </summary>
		/// <returns>The OS counts.</returns>
		public SortedDictionary<string, int> GetOperatingSystemCounts(string emptyString)
		{
			SortedDictionary<string, int> osCounts = new SortedDictionary<string, int>();
			foreach (Domain d in domains) {
				foreach (Computer c in d.Computers) {
					string os = c.OperatingSystems;
					// A null or empty OS name is filed under the caller's label, so every computer
					// lands in some bucket; SortedDictionary returns the keys in the default
					// string sort order.
					if (String.IsNullOrEmpty(c.OperatingSystems)) os = emptyString;
					if (!osCounts.ContainsKey(os)) {
						osCounts.Add(os, 0);
					}
					// Read, increment and write back; a key is added with 0 first so the indexer
					// read cannot miss, and three Windows computers with the same OS text end at
					// 3.
					int count = osCounts[os];
					count++;
					osCounts[os] = count;
				}
			}
			return osCounts;
		}

		/// <summary>
		/// Gets the operating system counts.
		/// </summary>
		/// <returns>The OS counts.</returns>
		public Dictionary<string, int> GetOperatingSystemCounts()
		{
			// Unlike the overload above, the raw OperatingSystems text is the key with no
			// substitute label, and the result is unordered.
			Dictionary<string, int> osCounts = new Dictionary<string, int>();
			foreach (Domain d in domains) {
				foreach (Computer c in d.Computers) {
					if (!osCounts.ContainsKey(c.OperatingSystems)) {
						osCounts.Add(c.OperatingSystems, 0);
					}
					int count = osCounts[c.OperatingSystems];
					count++;
					osCounts[c.OperatingSystems] = count;
				}
			}
			return osCounts;
		}

		/// <summary>
		/// Gets the number of non-AD servers.
		/// </summary>
		/// <returns>The number of non-AD servers.</returns>
		public int GetNonAdServerCount()
		{
			int count = 0;
			foreach (ScanRecord record in ScanRecords) {
				// Counts every record whose NonAd is anything other than the exact string "False",
				// so "True", "false" and null all count.
				if (record.NonAd != "False") {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the number of non-AD servers with a Windows computer.
		/// </summary>
		/// <returns>The number of non-AD servers with a Windows computer.</returns>
		public int GetNonAdServerCountWithWindowsComputer()
		{
			int count = 0;
			foreach (ScanRecord record in ScanRecords) {
				// Same NonAd rule, plus the record must carry a linked WindowsComputer.
				if (record.NonAd != "False" && record.WindowsComputer != null) count++;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of web servers.
		/// </summary>
		/// <returns>THe number of web servers.</returns>
		public int GetWebServerCount()
		{
			int count = 0;
			foreach (ScanRecord record in ScanRecords) {
				// A record is skipped only when all three flags are exactly "False"; with 443
				// "True" and the other two "False" it counts once, however many ports are up.
				if (record.Port443up == "False" && record.Port8080up == "False" && record.Port80up == "False") {
					continue;
				}
				count++;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of web server ports.
		/// </summary>
		/// <returns>The number of web server ports.</returns>
		public int GetWebPortsCount()
		{
			int count = 0;
			foreach (ScanRecord record in ScanRecords) {
				bool hasWebPort = false;
				// Counts records, not ports: the inner loop stops at the first port numbered 80,
				// 8080 or 443, so a host with all three still adds 1.
				foreach (Port port in record.Ports) {
					if (port.Number == "80" || port.Number == "8080" || port.Number == "443") {
						hasWebPort = true;
						break;
					}
				}
				if (!hasWebPort) {
					continue;
				}
				count++;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of time servers.
		/// </summary>
		/// <returns>The number of time servers.</returns>
		public int GetTimeServerCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				// Sums per-domain lists as stored; the same server listed under two domains is
				// counted twice.
				count = count + d.TimeServers.Count;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of printers.
		/// </summary>
		/// <returns>The number of printers.</returns>
		public int GetPrinterCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				// Counts only the domain-level printer lists, not printers attached to computers
				// or found on scan records, which GetAllPrinters also gathers.
				count = count + d.Printers.Count;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of Exchange Servers.
		/// </summary>
		/// <returns>The number of Exchange Servers.</returns>
		public int GetExchangeServerCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				count = count + d.ExchangeServers.Count;
			}
			return count;
		}

		/// <summary>
		/// Gets the number of network shares.
		/// </summary>
		/// <returns>The number of network shares.</returns>
		public int GetNetworkSharesCount()
		{
			int count = 0;
			foreach (Domain d in domains) {
				foreach (Computer c in d.Computers) {
					// Adds every share on every computer, so two computers each with an
					// identically named share add 2.
					count = count + c.Shares.Count;
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the application counts.
		/// </summary>
		/// <returns>The count of applications.</returns>
		public int GetApplicationsCount()
		{
			int count = 0;
			Dictionary<string, string> applications = new Dictionary<string, string>();

			foreach (Domain d in domains) {
				foreach (Computer c in d.Computers) {
					foreach (Application a in c.Applications) {
						// The dictionary is used as a set of names, so each application name
						// counts once across the network no matter how many computers have it;
						// keys compare case-sensitively, so "Office" and "office" count as two.
						if (!applications.ContainsKey(a.Name)) {
							applications.Add(a.Name, a.Name);
						}
					}
				}
			}

			count = applications.Keys.Count;
			return count;
		}

		/// <summary>
		/// Gets the total count of main security risks found.
		/// </summary>
		/// <returns>The security risk count.</returns>
		public int GetSecurityRiskCount()
		{
			int count = 0;
			// Protocol above 1 reads findings nested in MSBA ranges; 0 or 1 reads the flat msbas
			// list, and the two lists are never combined.
			if (protocol > 1) {
				foreach (MsbaRange msbaRange in MsbaRanges) {
					foreach (Msba msba in msbaRange.Msbas) {
						// Both checks are case-insensitive substring tests, and the else-if counts
						// a finding once even when its text holds both words; "Severe, potential"
						// adds 1 here but 1 to each of the separate potential and severe counts,
						// so this total can be less than their sum.
						if (msba.Assessment.ToUpper().IndexOf("SEVERE") >= 0) {
							count++;
						} else if (msba.Assessment.ToUpper().IndexOf("POTENTIAL") >= 0) {
							count++;
						}
					}
				}
			} else {
				foreach (Msba msba in msbas) {
					if (msba.Assessment.ToUpper().IndexOf("SEVERE") >= 0) {
						count++;
					} else if (msba.Assessment.ToUpper().IndexOf("POTENTIAL") >= 0) {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the count of potential security risks found.
		/// </summary>
		/// <returns>The count of potential security risks.</returns>
		public int GetSecurityPotentialRiskCount()
		{
			int count = 0;
			if (protocol > 1) {
				foreach (MsbaRange msbaRange in MsbaRanges) {
					foreach (Msba msba in msbaRange.Msbas) {
						// Any assessment text containing "potential" in any case counts, including
						// one that also contains "severe".
						if (msba.Assessment.ToUpper().IndexOf("POTENTIAL") >= 0) {
							count++;
						}
					}
				}
			} else {
				foreach (Msba msba in msbas) {
					if (msba.Assessment.ToUpper().IndexOf("POTENTIAL") >= 0) {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the count of severe security risks.
		/// </summary>
		/// <returns>The count of severe security risks.</returns>
		public int GetSecuritySevereRiskCount()
		{
			int count = 0;
			if (protocol > 1) {
				foreach (MsbaRange msbaRange in MsbaRanges) {
					foreach (Msba msba in msbaRange.Msbas) {
						// Counterpart of the potential count, with the same range-or-flat choice
						// by protocol.
						if (msba.Assessment.ToUpper().IndexOf("SEVERE") >= 0) {
							count++;
						}
					}
				}
			} else {
				foreach (Msba msba in msbas) {
					if (msba.Assessment.ToUpper().IndexOf("SEVERE") >= 0) {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Gets a scan record by the IP.
		/// </summary>
		/// <returns>The scan record by IP.</returns>
		/// <param name="ip">IP address.</param>
		public ScanRecord GetScanRecordByIp(string ip)
		{
			ScanRecord retval = null;
			foreach (ScanRecord record in scanRecords) {
				// Exact string match; the first record in list order wins, and null comes back
				// when no record has that IP.
				if (record.Ip == ip) {
					retval = record;
					break;
				}
			}
			return retval;
		}

		/// <summary>
		/// Gets the count of insecure ports.
		/// </summary>
		/// <returns>The count of insecure ports.</returns>
		public int GetInsecurePortCount()
		{
			int count = 0;
			foreach (ScanRecord record in ScanRecords) {
				foreach (Port port in record.Ports) {
					// Each insecure port counts separately, so one record with two insecure ports
					// adds 2; the rule itself lives in Port.IsInsecure.
					if (port.IsInsecure()) {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Gets the computer.
		/// </summary>
		/// <returns>The computer.</returns>
		/// <param name="ip">IP address.</param>
		public Computer GetComputerByIp(string ip)
		{
			Computer retval = null;
			foreach (Domain d in Domains) {
				// Domains are searched in list order and the first one that knows the IP wins;
				// null when none does.
				Computer c = d.GetComputerByIp(ip);
				if (c != null) {
					retval = c;
					break;
				}
			}
			return retval;
		}

		/// <summary>
		/// Gets the computer.
		/// </summary>
		/// <returns>The computer.</returns>
		/// <param name="ip">IP address.</param>
		public Computer GetComputerAndDomainByIp(string ip, ref string domain)
		{
			Computer retval = null;
			foreach (Domain d in Domains) {
				Computer c = d.GetComputerByIp(ip);
				if (c != null) {
					// The ref domain is written only on a match, so on a miss the caller's
					// variable keeps whatever value it had before the call.
					domain = d.Name;
					retval = c;
					break;
				}
			}
			return retval;
		}

		/// <summary>
		/// Gets the count of MX Records.
		/// </summary>
		/// <returns>The count of MX Records.</returns>
		public int GetMxRecordCount()
		{
			int count = 0;
			// Totals MX records across the external domains, not the separate mxRecords list on
			// this class.
			foreach (ExternalDomain d in externalDomains) {
				count = count + d.MxRecords.Count;
			}
			return count;
		}

		/// <summary>
		/// Gets the operating system counts for active and inactive.
		/// </summary>
		/// <param name="active">Active.</param>
		/// <param name="inactive">Inactive.</param>
		/// <param name="emptyString">emptyString.</param>
		public void GetOperatingSystemCountsForActiveAndInactive(ref SortedDictionary<string, int> active, ref SortedDictionary<string, int> inactive, string emptyString)
		{
			// Adds into the caller's dictionaries without clearing them, so passing the same pair
			// twice doubles every count.
			foreach (Domain d in domains) {
				foreach (Computer c in d.Computers) {
					try {
						// Same 30-day rule as the counters: a computer whose last login falls
						// within 30 days of now goes to active.
						if (DateTime.Now <= DateTime.Parse(c.LastLogin).AddDays(30.0)) {
							string os = c.OperatingSystems;
							if (String.IsNullOrEmpty(c.OperatingSystems)) os = emptyString;
							if (!active.ContainsKey(os)) {
								active.Add(os, 0);
							}
							int count = active[os];
							count++;
							active[os] = count;
						} else {
							// A parsed last login older than 30 days goes to inactive, using the
							// same empty-OS substitution.
							string os = c.OperatingSystems;
							if (String.IsNullOrEmpty(c.OperatingSystems)) os = emptyString;
							if (!inactive.ContainsKey(os)) {
								inactive.Add(os, 0);
							}
							int count = inactive[os];
							count++;
							inactive[os] = count;
						}
					} catch (Exception) {
						// An empty or unparsable LastLogin lands here, so such computers count as
						// inactive rather than being dropped as in
						// GetComputersWithinThirtyDaysCount.
						string os = c.OperatingSystems;
						if (String.IsNullOrEmpty(c.OperatingSystems)) os = emptyString;
						if (!inactive.ContainsKey(os)) {
							inactive.Add(os, 0);
						}
						int count = inactive[os];
						count++;
						inactive[os] = count;
					}
				}
			}
		}

		/// <summary>
		/// Gets all web servers in a list keyed off the domain name.
		/// </summary>
		/// <returns>All web servers list.</returns>
		public Dictionary<string, List<WebServer>> GetAllWebServers()
		{
			Dictionary<string, List<WebServer>> retval = new Dictionary<string, List<WebServer>>();
			for (int i = 0; i < ScanRecords.Count; i++) {
				ScanRecord record = ScanRecords[i];
				// The display name starts as the IP but is always replaced on the next line by
				// either the AD computer name or the scan record's hostname.
				string su = record.Ip;
				string domain = "";
				Computer computerRecord = GetComputerAndDomainByIp(record.Ip, ref domain);
				// When no domain has a computer with this IP, domain keeps its initial value and
				// all such records share one group in the result.
				if (computerRecord != null) su = computerRecord.Name; else su = record.Hostname;

				// see if it's a web server
				if (Protocol < 2) {
					// Older protocols rely on the three up flags; the record is dropped only when
					// all three are exactly "False".
					if (record.Port443up == "False" && record.Port8080up == "False" && record.Port80up == "False")
						continue;
				} else {
					// Newer protocols treat a record as a web server when any listed port is 80,
					// 8080 or 443.
					bool hasWebPort = false;
					foreach (Port port in record.Ports) {
						if (port.Number == "80" || port.Number == "8080" || port.Number == "443") {
							hasWebPort = true;
							break;
						}
					}
					if (!hasWebPort) continue;
				}

				string ports = "";
				// The listening-port text comes from ScanRecord, in the full form for older
				// protocols and the web-port-only form for newer ones.
				if (Protocol < 2)
					ports = record.GetListeningStatus();
				else
					ports = record.GetWebPortListeningStatus();

				List<WebServer> servers = null;
				// Lists are created lazily, so a domain key appears only once at least one of its
				// web servers has been found.
				if (retval.ContainsKey(domain)) {
					servers = retval[domain];
				} else {
					servers = new List<WebServer>();
					retval.Add(domain, servers);
				}
				// Each server is a new object filled from the scan record and the resolved name,
				// so editing the result does not touch the scan records.
				WebServer server = new WebServer();
				server.ComputerName = su;
				server.DomainName = domain;
				server.ListeningPorts = ports;
				server.ServerType = record.WebServerType;
				server.IpAddress = record.Ip;
				servers.Add(server);
			}
			return retval;
		}

		/// <summary>
		/// Gets all time servers keyed off domain name.
		/// </summary>
		/// <returns>The time servers.</returns>
		public Dictionary<string, List<TimeServer>> GetAllTimeServers()
		{
			Dictionary<string, List<TimeServer>> retval = new Dictionary<string, List<TimeServer>>();
			foreach (Domain d in domains) {
				foreach (TimeServer ts in d.TimeServers) {
					// Each domain's servers are copied as new TimeServer objects holding only the
					// IP and name; domains with no time servers get no key, and two domains with
					// the same name share one list.
					string domain = d.Name;
					List<TimeServer> newTimeServers = null;
					if (retval.ContainsKey(domain)) {
						newTimeServers = retval[domain];
					} else {
						newTimeServers = new List<TimeServer>();
						retval.Add(domain, newTimeServers);
					}
					TimeServer time = new TimeServer();
					time.Ipaddress = ts.Ipaddress;
					time.Name = ts.Name;
					newTimeServers.Add(time);
				}
			}
			return retval;
		}

		/// <summary>
		/// Gets all exchange servers keyed off domain name.
		/// </summary>
		/// <returns>The exchange servers.</returns>
		public Dictionary<string, List<ExchangeServer>> GetAllExchangeServers()
		{
			Dictionary<string, List<ExchangeServer>> retval = new Dictionary<string, List<ExchangeServer>>();
			foreach (Domain d in domains) {
				foreach (ExchangeServer es in d.ExchangeServers) {
					string domain = d.Name;
					List<ExchangeServer> newExchangeServers = null;
					if (retval.ContainsKey(domain)) {
						newExchangeServers = retval[domain];
					} else {
						newExchangeServers = new List<ExchangeServer>();
						retval.Add(domain, newExchangeServers);
					}
					// Copies only version and name into new objects, grouped the same way as time
					// servers.
					ExchangeServer exch = new ExchangeServer();
					exch.Version = es.Version;
					exch.Name = es.Name;
					newExchangeServers.Add(exch);
				}
			}
			return retval;
		}

		/// <summary>
		/// Gets all network shares keyed off of the domain name.
		/// </summary>
		/// <returns>The network shares.</returns>
		public Dictionary<string, List<NetworkShares>> GetAllNetworkShares()
		{
			Dictionary<string, List<NetworkShares>> retval = new Dictionary<string, List<NetworkShares>>();
			foreach (Domain d in domains) {
				foreach (Computer c in d.Computers) {
					StringBuilder sb = new StringBuilder();
					foreach (Share share in c.Shares) {
						// Share names are joined one per line with CRLF, so a computer with shares
						// "C$" and "Data" gets "C$\r\nData\r\n".
						sb.Append(share.Name).Append("\r\n");
					}
					// Computers with no shares, or whose share names are all blank, are skipped so
					// they do not appear as empty rows.
					if (sb.ToString().Trim().Length == 0) continue;
					string domain = d.Name;
					List<NetworkShares> newNetworkShares = null;
					if (retval.ContainsKey(domain)) {
						newNetworkShares = retval[domain];
					} else {
						newNetworkShares = new List<NetworkShares>();
						retval.Add(domain, newNetworkShares);
					}
					NetworkShares share2 = new NetworkShares();
					share2.ComputerName = c.Name;
					share2.Shares = sb.ToString();
					newNetworkShares.Add(share2);
				}
			}
			return retval;
		}

		/// <summary>
		/// Gets all major apps keyed off of the domain name.
		/// </summary>
		/// <returns>All major apps.</returns>
		public Dictionary<string, SortedDictionary<string, int>> GetAllMajorApps()
		{
			Dictionary<string, SortedDictionary<string, int>> retval = new Dictionary<string, SortedDictionary<string, int>>();
			foreach (Domain domain in domains) {
				foreach (Computer computer in domain.Computers) {
					string dom = domain.Name;
					foreach (Application application in computer.Applications) {
						SortedDictionary<string,int> dictionary = null;
						// The domain's dictionary is created on its first application, so domains
						// whose computers list no applications are absent from the result.
						if (retval.ContainsKey(dom)) {
							dictionary = retval[dom];
						} else {
							dictionary = new SortedDictionary<string,int>();
							retval.Add(dom, dictionary);
						}
						// Name and version form one key, so "Reader" version 11 and version 10 are
						// counted separately as "Reader|11" and "Reader|10".
						string app = application.Name + "|" + application.Version;
						if (!dictionary.ContainsKey(app)) dictionary.Add(app, 0);
						// Counts installs, so an application on four computers in one domain ends
						// at 4.
						dictionary[app]++;
					}
				}
			}
			return retval;
		}

		/// <summary>
		/// Gets all listening ports keyed off of the domain name.
		/// </summary>
		/// <returns>All listening ports.</returns>
		public Dictionary<string, List<ScanRecord>> GetAllListeningPorts()
		{
			Dictionary<string, List<ScanRecord>> retval = new Dictionary<string, List<ScanRecord>>();
			for (int i = 0; i < ScanRecords.Count; i++) {
				ScanRecord record = ScanRecords[i];
				string su = record.Ip;
				string domain = "";
				// Only the resolved domain is used for grouping; records whose IP matches no
				// domain computer fall into the group keyed by the initial domain value.
				Computer computerRecord = GetComputerAndDomainByIp(record.Ip, ref domain);
				if (computerRecord != null) su = computerRecord.Name;
				string ports = "";
				if (Protocol < 2)
					ports = record.GetListeningStatus();
				else
					ports = record.GetWebPortListeningStatus();

				List<ScanRecord> servers = null;
				if (retval.ContainsKey(domain)) {
					servers = retval[domain];
				} else {
					servers = new List<ScanRecord>();
					retval.Add(domain, servers);
				}
				// Every scan record is added unfiltered and by reference, so the result lists
				// share the objects held in ScanRecords.
				servers.Add(record);
			}
			return retval;
		}

		/// <summary>
		/// Determines whether this instance should be excluded the specified data excludes.
		/// </summary>
		/// <returns><c>true</c> if this instance should be excluded the specified data excludes; otherwise, <c>false</c>.</returns>
		/// <param name="data">Data.</param>
		/// <param name="excludes">Excludes.</param>
		public bool ShouldBeExcluded(string data, string[] excludes)
		{
			// Lowercases both sides and tests for a substring, so exclude "pdf" matches "Microsoft
			// Print to PDF"; the first hit returns true, and no excludes gives false.
			data = data.ToLower();
			foreach (string s in excludes) {
				if (data.Contains(s.ToLower())) return true;
			}
			return false;
		}

		/// <summary>
		/// Gets all printers keyed off of the domain name.
		/// </summary>
		/// <returns>All printers.</returns>
		/// <param name="excludes">Excludes.</param>
		public Dictionary<string, List<Printer>> GetAllPrinters(string[] excludes)
		{
			Dictionary<string, List<Printer>> retval = new Dictionary<string, List<Printer>>();
			string domain = "";
			foreach (Domain d in domains) {
				// Domain printers are grouped under the upper-cased domain name with the Active
				// Directory suffix, which keeps them apart from the WMI group built below for the
				// same domain.
				domain = d.Name.ToUpper() + " (from Active Directory)";
				foreach (Printer printer in d.Printers) {
					List<Printer> printers = null;
					if (retval.ContainsKey(domain)) {
						printers = retval[domain];
					} else {
						printers = new List<Printer>();
						retval.Add(domain, printers);
					}
					// The IP is written onto the printer object already held by the domain, so
					// this call changes domain data, not a copy.
					printer.Ip = GetGlobalIpFromHostname(printer.Server, d.Name);
					printers.Add(printer);
				}
				// Printers reported by each computer are grouped under a second key per domain.
				domain = d.Name.ToUpper() + " (from WMI)";
				foreach (Computer c in d.Computers) {
					// Computers with a null or empty printer list are skipped before the exclude
					// check.
					if (c.Printers == null || c.Printers.Count < 1) continue;
					foreach (Printer printer in c.Printers) {
						// Excludes apply only to computer-reported printers; domain-level and
						// scan-record printers are always kept.
						if (ShouldBeExcluded(printer.Name, excludes)) {
							continue;
						}
						List<Printer> printers = null;
						if (retval.ContainsKey(domain)) {
							printers = retval[domain];
						} else {
							printers = new List<Printer>();
							retval.Add(domain, printers);
						}
						printer.Ip = GetGlobalIpFromHostname(printer.Server, d.Name);
						printers.Add(printer);
					}
				}
			}
			// One shared group collects every printer found on a scan record, across all domains.
			domain = "Networked (from SNMP)";
			foreach (ScanRecord scanRecord in ScanRecords) {
				if (scanRecord.Printer == null) continue;
				List<Printer> printers = null;
				if (retval.ContainsKey(domain)) {
					printers = retval[domain];
				} else {
					printers = new List<Printer>();
					retval.Add(domain, printers);
				}
				// The scan record's IP, hostname and system description overwrite those fields on
				// its printer object, which stays attached to the scan record.
				scanRecord.Printer.Ip = scanRecord.Ip;
				scanRecord.Printer.Server = scanRecord.Hostname;
				scanRecord.Printer.Comment = scanRecord.SysDescr;
				printers.Add(scanRecord.Printer);
			}
			return retval;
		}

		/// <summary>
		/// Compares two hostnames.
		/// </summary>
		/// <returns><c>true</c> if the strings represent the same hostnames (disregarding case).</returns>
		/// <param name="hostname1">Hostname1.</param>
		/// <param name="hostname2">Hostname2.</param>
		public bool CompareHostnames(string hostname1, string hostname2)
		{
			// Only the text before the first dot is compared, case-insensitively, so
			// "SRV01.corp.local" and "srv01" match, and so do "srv01.a.com" and "srv01.b.com".
			string[] halves1 = hostname1.ToLower().Split('.');
			string[] halves2 = hostname2.ToLower().Split('.');
			if (halves1[0] == halves2[0]) return true;
			return false;
		}

		/// <summary>
		/// Gets the global IP from hostname.
		/// </summary>
		/// <returns>The global IP from hostname.</returns>
		/// <param name="hostname">Hostname.</param>
		/// <param name="domain">Domain.</param>
		public string GetGlobalIpFromHostname(string hostname, string domain)
		{
			// Lookup order: the named domain's DNS records, then that domain's computer by
			// hostname, then all scan records; the first hit wins, and the domain name compares
			// case-insensitively.
			if (!String.IsNullOrEmpty(domain)) {
				foreach (Domain d in domains) {
					if (d.Name.ToLower() == domain.ToLower()) {
						foreach (DnsRecord r in d.DnsRecords) {
							// A DNS record matches on its first hostname label only, as
							// CompareHostnames defines.
							if (CompareHostnames(hostname, r.Hostname)) return r.Ip;
						}
						Computer computer = d.GetComputerByHostname(hostname);
						// Returns the computer's IpAddresses text as stored, which may hold more
						// than one address.
						if (computer != null) return computer.IpAddresses;
					}
				}
			}
			// Reached when no domain name was given or the domain search found nothing; scan
			// records are searched in list order.
			foreach (ScanRecord r in ScanRecords) {
				if (CompareHostnames(hostname, r.Hostname)) return r.Ip;
			}
			// No match anywhere yields an empty string rather than null.
			return "";
		}

		/// <summary>
		/// Gets the global system type given a sysDescr field from ScanRecord.
		/// </summary>
		/// <returns>The global system type.</returns>
		/// <param name="scanRecord">Scan record.</param>
		public string GetGlobalSystemType(ScanRecord scanRecord)
		{
			// Priority order: SNMP system description, then registry OS version, then OS caption,
			// then SNMP object id, then web server type; the first non-empty value wins.
			if (!String.IsNullOrEmpty(scanRecord.SysDescr)) return scanRecord.SysDescr;
			if (scanRecord.WindowsComputer != null) {
				try {
					// Each Windows source sits in its own try, so an exception while reading one,
					// such as a null Os when reading Caption, moves on to the next source instead
					// of failing.
					if (!String.IsNullOrEmpty(scanRecord.WindowsComputer.OsVersionFromRegistry)) return scanRecord.WindowsComputer.OsVersionFromRegistry;
				} catch {}
				try {
					if (!String.IsNullOrEmpty(scanRecord.WindowsComputer.Os.Caption)) return scanRecord.WindowsComputer.Os.Caption;
				} catch {}
			}
			if (!String.IsNullOrEmpty(scanRecord.SysObjectId)) return scanRecord.SysObjectId;
			// Returned as is when every earlier source is empty, so the result can be null or
			// empty.
			return scanRecord.WebServerType;
		}
	}
}
