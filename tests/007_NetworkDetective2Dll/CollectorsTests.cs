/*
 * Drives NetworkDetective.Run and ComputerWorker.GetData against per-host XML files in a temporary
 * folder, then checks what lands in the produced .ndf database and the XML .dat files. Each test
 * builds its host files by cloning the shipped localhost.xml sample and swapping its root\cimv2
 * Win32_NTLogEvent elements for events timed relative to now, so age cut-offs are exercised
 * without fixed dates. The WMI_HOSTS_DIR environment variable points the collectors at those
 * files. Dispose clears that variable and the static skipLogonEvents flag so that later tests see
 * neither.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NetworkDetective2Dll;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The collectors of NetworkDetective.Run that compute a result here: the domain controller's
    /// event logs over WMI (-eventlogs) and the directory's DHCP servers with their DHCP events
    /// (-dhcp), from host files whose events are dated relative to now; then the logon-event rules
    /// of the computers' event logs.
    /// </summary>
    [Collection("AD stand-in")]
    public class CollectorsTests : IDisposable
    {
        /// <summary>
        /// Unique per instance, and xUnit makes a new instance for each test, so tests never share
        /// output files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "nd007col-" + Guid.NewGuid().ToString("N"));
        readonly string hosts;
        /// <summary>
        /// Counter shared by every Event call of one test, giving each generated event a distinct,
        /// increasing RecordNumber.
        /// </summary>
        int record = 0;

        /// <summary>
        /// Copies blank-database.sql into dir, the folder that every Run here is given as its
        /// working folder.
        /// </summary>
        public CollectorsTests()
        {
            hosts = Path.Combine(dir, "hosts");
            Directory.CreateDirectory(hosts);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "blank-database.sql"), Path.Combine(dir, "blank-database.sql"));
        }

        public void Dispose()
        {
            // Setting null removes the variable, so a later test does not read these host files.
            Environment.SetEnvironmentVariable("WMI_HOSTS_DIR", null);
            // The flag is static and the logon test sets it true; left set, it would empty the
            // logon tallies of any later worker in the process.
            NetworkDetective.skipLogonEvents = false;
            // Best-effort cleanup: a file that is still held open must not fail the test.
            try { Directory.Delete(dir, true); } catch { }
        }

        // A Win32_NTLogEvent written `age` before now.
        XElement Event(string log, int id, string type, string source, TimeSpan age, string message)
        {
            // The position in this array is the numeric EventType: Error gives 1, Warning 2 and
            // Audit Failure 5, while a type not in the list would give -1.
            int eventType = Array.IndexOf(new[] { "", "Error", "Warning", "Information", "Audit Success", "Audit Failure" }, type);
            // TimeWritten uses the CIM datetime form (yyyyMMddHHmmss.ffffff plus a UTC offset in
            // minutes) taken from UtcNow minus age, so an age of 29 days falls just inside a
            // 30-day window and 31 days just outside it.
            return new XElement("Win32_NTLogEvent", new XAttribute("Logfile", log), new XAttribute("RecordNumber", ++record), new XAttribute("EventIdentifier", id),
                new XAttribute("EventType", eventType), new XAttribute("Type", type), new XAttribute("SourceName", source),
                new XAttribute("TimeWritten", (DateTime.UtcNow - age).ToString("yyyyMMddHHmmss") + ".000000+000"), new XAttribute("Message", message));
        }

        // Host file <name>.xml: the sample workstation of wmi-hosts/localhost.xml with these events for its own.
        void WriteHost(string name, params XElement[] events)
        {
            XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wmi-hosts", "localhost.xml"));
            // Only the root\cimv2 namespace holds the event entries; First throws if the sample
            // lacks it.
            XElement cimv2 = doc.Root.Elements("namespace").First(n => (string)n.Attribute("name") == @"root\cimv2");
            // Removing the sample's own events first makes the test's events the only ones the
            // collector sees.
            cimv2.Elements("Win32_NTLogEvent").Remove();
            cimv2.Add(events);
            // The file is saved as <name>.xml in the folder that WMI_HOSTS_DIR is set to.
            doc.Save(Path.Combine(hosts, name + ".xml"));
        }

        // Run with these run-file lines, then the first column of a query of the .ndf's database.
        void Run(string outbase, params string[] lines)
        {
            // The current directory is saved and restored in finally, so a Run that changes it or
            // throws cannot leave later tests in the wrong folder.
            string old = Directory.GetCurrentDirectory();
            // Every run gets -outbase, so the archive is <outbase>.ndf in dir, and -savexml, so
            // the ndf/... .dat files stay on disk for the asserts.
            File.WriteAllLines(Path.Combine(dir, "run.txt"), lines.Concat(new[] { "-outbase", outbase, "-savexml" }));
            Environment.SetEnvironmentVariable("WMI_HOSTS_DIR", hosts);
            try { NetworkDetective.Run(new List<string> { "-file", Path.Combine(dir, "run.txt") }, dir); }
            finally { Directory.SetCurrentDirectory(old); }
        }

        /// <summary>
        /// The ordinal sort fixes the order regardless of culture and of row order in the database,
        /// so expected arrays are written in ordinal order.
        /// </summary>
        List<string> Column(string outbase, string sql)
        {
            return ArchiveDb.Rows(Path.Combine(dir, outbase + ".ndf"), sql).Select(r => r[0].ToString()).OrderBy(s => s, StringComparer.Ordinal).ToList();
        }

        [Fact]
        public void EventLogsOfTheControllerOfTheLastThirtyDaysGoToTheDatabaseAndNdf()
        {
            // Two repeats of System 7000 (1 hour and 29 days old), a System 6008 at 31 days, which
            // is past the 30-day cut, and an Application 1000 at 2 days.
            WriteHost("localhost",
                Event("System", 7000, "Error", "Service Control Manager", TimeSpan.FromHours(1), "The Backup service\r\nfailed to start."),
                Event("System", 7000, "Error", "Service Control Manager", TimeSpan.FromDays(29), "The Backup service\r\nfailed to start."),
                Event("System", 6008, "Error", "EventLog", TimeSpan.FromDays(31), "The previous system shutdown was unexpected."),
                Event("Application", 1000, "Error", "Application Error", TimeSpan.FromDays(2), "Faulting application name: app.exe"));

            // -eventlogs enables the collector, and -addc names the controller whose logs are
            // read.
            Run("ev", "-eventlogs", "-addc", "127.0.0.1");

            // repeats of a source and id are one counted entry, on one line; older than 30 days is left out
            Assert.Equal(new[] { "Application|Application Error|1000|Error|1|Faulting application name: app.exe", "System|Service Control Manager|7000|Error|2|The Backup service  failed to start." },
                Column("ev", "select logName || '|' || source || '|' || eventid || '|' || type || '|' || count || '|' || msg from domainControllerEventLogs"));
            // The .dat file holds each entry as XML elements, with source followed by eventid.
            Assert.Contains("<source>Service Control Manager</source><eventid>7000</eventid>", File.ReadAllText(Path.Combine(dir, "ndf", "eventlog", "System.dat")));
            // The enabled option is also recorded as True in collectionDetails.
            Assert.Equal(new[] { "True" }, Column("ev", "select value from collectionDetails where property = 'runOptionEventlogs'"));
        }

        [Fact]
        public void DhcpServersOfTheDirectoryComeWithTheirRecentDhcpEvents()
        {
            // Started before Run because the -ad run connects to LdapStandIn.Dc with the user and
            // password passed below.
            LdapStandIn.Start();
            // The host file carries the name of the DHCP server that the directory reports, so its
            // events become that server's events; of the four, only the 1041 and the 1014 are
            // expected to remain.
            WriteHost("dc01.corp.example",
                Event("System", 1041, "Warning", "Microsoft-Windows-DHCP-Server", TimeSpan.FromHours(2), "The DHCP service is not servicing any DHCPv4 clients."),
                Event("System", 7036, "Information", "Service Control Manager", TimeSpan.FromDays(1), "The DHCP Server service entered the running state."),
                Event("System", 1014, "Warning", "DhcpServer", TimeSpan.FromDays(3), "Scope 192.168.10.0 is 95 percent full."),
                Event("System", 1020, "Warning", "DhcpServer", TimeSpan.FromDays(40), "Scope 192.168.10.0 is 90 percent full."));

            // -adous names the domain followed by an OU that does not exist, and the asserts still
            // expect the DHCP results.
            Run("dhcp", "-ad", "-dhcp", "-addc", LdapStandIn.Dc, "-credsuser", LdapStandIn.User, "-credspwd", LdapStandIn.Pwd, "-credsdomain", "CORP", "-adous", "corp.example,nosuchou");

            // The server gets id 1, which the event rows reference as dhcpServerId.
            Assert.Equal(new[] { "1|dc01.corp.example|192.168.10.2" }, Column("dhcp", "select id || '|' || name || '|' || ip from dhcpServers"));
            // Only DHCP sources within the age limit remain: the 7036 has another source and the
            // 1020 is 40 days old.
            Assert.Equal(new[] { "1|1014|DhcpServer", "1|1041|Microsoft-Windows-DHCP-Server" }, Column("dhcp", "select dhcpServerId || '|' || eventid || '|' || source from dhcpServerEventLogs"));
            // The per-server .dat path is ad/<domain>/dhcpservers/<id>.dat.
            string dat = File.ReadAllText(Path.Combine(dir, "ndf", "ad", "corp.example", "dhcpservers", "1.dat"));
            Assert.Contains("<name>dc01.corp.example</name><ip>192.168.10.2</ip>", dat);
            // Besides the XML elements, the .dat lists each event as a text line with its id and
            // message, ending in a newline.
            Assert.Contains(" 1041 The DHCP service is not servicing any DHCPv4 clients.\n", dat);
        }

        // A logon event of the newer layout: the subject's account first, then the logged-on one.
        static string NewLogon(string domain, string account, string type, string address)
        {
            // The tabs and CRLFs follow the Security log's text layout; the parser must take the
            // second Account Name and Domain (under New Logon), not the Subject's machine account.
            return "An account was successfully logged on.\r\n\r\nSubject:\r\n\tAccount Name:\t\tWS1$\r\n\tAccount Domain:\t\tCORP\r\n\tLogon ID:\t\t0x3E7\r\n\r\n"
                + "Logon Type:\t\t\t" + type + "\r\n\r\nNew Logon:\r\n\tAccount Name:\t\t" + account + "\r\n\tAccount Domain:\t\t" + domain + "\r\n\tLogon ID:\t\t0x1A2B3C\r\n\r\n"
                + "Network Information:\r\n\tSource Network Address:\t" + address + "\r\n\r\nDetailed Authentication Information:\r\n\tLogon Process:\t\tKerberos\r\n\tAuthentication Package:\tKerberos\r\n\r\nThis event is generated when a logon session is created.";
        }

        [Fact]
        public void LogonEventsAreTalliedPerAccountAndTypeOverTheLastDayAndWeekUnlessSkipped()
        {
            string audit = "Microsoft-Windows-Security-Auditing";
            // Two 4624s for the same account that differ only in letter case (1 hour and 3 days
            // old), a 4625 at 2 days, an older-layout 529 at 10 days, and a 4624 at 35 days that
            // the tally is expected to leave out.
            WriteHost("ws1",
                Event("Security", 4624, "Audit Success", audit, TimeSpan.FromHours(1), NewLogon("CORP", "asmith", "3", "192.168.10.31")),
                Event("Security", 4624, "Audit Success", audit, TimeSpan.FromDays(3), NewLogon("corp", "ASmith", "3", "192.168.10.32")),
                Event("Security", 4625, "Audit Failure", audit, TimeSpan.FromDays(2), NewLogon("CORP", "bjones", "2", "-")),
                Event("Security", 529, "Audit Failure", "Security", TimeSpan.FromDays(10),
                    "Logon Failure:\r\n\tReason:\t\tUnknown user name or bad password\r\n\tUser Name:\tcwhite\r\n\tDomain:\t\tCORP\r\n\tLogon Type:\t10\r\n\tSource Network Address:\t192.168.20.5\r\n\tSource Port:\t0"),
                Event("Security", 4624, "Audit Success", audit, TimeSpan.FromDays(35), NewLogon("CORP", "asmith", "3", "192.168.10.33")));
            // Set here because this test calls ComputerWorker directly rather than through Run.
            Environment.SetEnvironmentVariable("WMI_HOSTS_DIR", hosts);

            ComputerWorker cw = new ComputerWorker();
            cw.Name = "ws1";
            // Worked case: the 1-hour and 3-day 4624s merge into count 2, last day 1, last week 2,
            // and keep the 1-hour event's address and name case; the 529 at 10 days counts 1 but 0
            // for the day and the week, and it has no authentication package.
            cw.GetData();

            // count, last day, last week; the first (newest) event's details
            Assert.Equal(new[] { "4624|3|CORP|asmith|2|1|2|192.168.10.31|Kerberos", "4625|2|CORP|bjones|1|0|1|-|Kerberos", "529|10|CORP|cwhite|1|0|0|192.168.20.5|" },
                cw.eventlogLogons.Values.Select(l => string.Join("|", l.eventId, l.logonType, l.accountDomain, l.accountName, l.count, l.countLastDay, l.countLastWeek, l.sourceAddress, l.authPackage))
                    .OrderBy(s => s, StringComparer.Ordinal));

            // With the static flag set, a fresh worker on the same host file is expected to
            // collect no logon tallies at all.
            NetworkDetective.skipLogonEvents = true;
            cw = new ComputerWorker();
            cw.Name = "ws1";
            cw.GetData();
            Assert.Empty(cw.eventlogLogons);
        }
    }
}
