/*
 * Runs one whole AD collection through NetworkDetective.Run against the local directory server,
 * then checks what lands in the result database and the domain report. AdRun, used as a class
 * fixture, performs that run once for all AdTests. It copies the schema and dsquery.exe into a
 * fresh folder, writes a run file of arguments, points WMI_HOSTS_DIR at the host answer files, and
 * afterwards restores that variable and the working directory. Most tests only query the finished
 * .ndf through Rows and Column. Two tests make further runs into subfolders: one without the OU
 * filter and one with a wrong password.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using NetworkDetective2Dll;
using NetworkDetectiveHelper;
using SQLiteHelper;
using Xunit;

namespace Tests
{
    // NetworkDetective's state is static and WMI_HOSTS_DIR is process-wide: these run alone.
    [CollectionDefinition("AD stand-in", DisableParallelization = true)]
    public class AdStandInCollection { }

    /// <summary>
    /// One AD collection through NetworkDetective.Run, as nddc2 runs it from a run file: the stand-in
    /// domain controller of stubs/ldap as -addc, its scan account, and an -adous filter keeping
    /// Headquarters (with Sales), the Users container and the group policies; the domain's
    /// computers answer WMI from stubs/ldap/wmi-hosts.
    /// </summary>
    public class AdRun : IDisposable
    {
        /// <summary>
        /// A unique folder per fixture; Dispose removes it together with the extra runs'
        /// subfolders.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "nd007ad-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The fixture constructor runs the collection before any test, so every AdTests method
        /// checks the same output.
        /// </summary>
        public AdRun()
        {
            LdapStandIn.Start();
            Run(Dir, "ad", LdapStandIn.Pwd);
        }

        /// <summary>
        /// adous defaults to the domain followed by the wanted paths, and an empty string leaves
        /// the flag out entirely.
        /// </summary>
        public static void Run(string dir, string outbase, string pwd, string adous = "corp.example,headquarters,users,system/policies")
        {
            // The working directory is saved and restored in finally, so later tests start from
            // the same directory whatever the run does.
            string old = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(dir);
            // the collector's folder (bin/ for nddc2) holds the schema and dsquery.exe, which Domains starts there
            foreach (string f in new[] { "blank-database.sql", "dsquery.exe" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f), Path.Combine(dir, f));
            // The run file holds one argument per line, each flag followed by its value.
            List<string> ndp = new List<string> { "-ad", "-addc", LdapStandIn.Dc, "-credsuser", LdapStandIn.User,
                "-credspwd", pwd, "-credsdomain", "CORP", "-outbase", outbase, "-logfile", outbase + ".log" };
            if (adous != "") ndp.AddRange(new[] { "-adous", adous });
            File.WriteAllLines(Path.Combine(dir, outbase + ".ndp"), ndp);
            // This is a process-wide setting that makes the domain's computers answer WMI from
            // these host files. It is cleared in finally so that other tests see the default
            // again.
            Environment.SetEnvironmentVariable("WMI_HOSTS_DIR", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "stubs", "ldap", "wmi-hosts")));
            try { NetworkDetective.Run(new List<string> { "-file", Path.Combine(dir, outbase + ".ndp") }, dir); }
            finally
            {
                Environment.SetEnvironmentVariable("WMI_HOSTS_DIR", null);
                Directory.SetCurrentDirectory(old);
            }
        }

        // The rows a query gives from the database inside the run's .ndf.
        public List<DataRow> Rows(string sql) { return ArchiveDb.Rows(Path.Combine(Dir, "ad.ndf"), sql); }

        /// <summary>
        /// The first column of each row as text, sorted ordinally so that results do not depend on
        /// row order. Upper case sorts before lower case, which is why "Administrator" and "Guest"
        /// lead the user list.
        /// </summary>
        public List<string> Column(string sql) { return Rows(sql).Select(r => r[0].ToString()).OrderBy(s => s, StringComparer.Ordinal).ToList(); }

        public void Dispose() { try { Directory.Delete(Dir, true); } catch { } }
    }

    [Collection("AD stand-in")]
    public class AdTests : IClassFixture<AdRun>
    {
        /// <summary>
        /// The one shared fixture, whose run all tests in this class read.
        /// </summary>
        readonly AdRun run;

        public AdTests(AdRun run) { this.run = run; }

        /// <summary>
        /// Converts a UTC hour into local time in SQLiteDateTime's format, which is the form the
        /// tests expect stored dates to take; 9:00 UTC therefore becomes the test machine's local
        /// hour.
        /// </summary>
        static string Local(int y, int mo, int d, int h) { return SqliteHelper.SQLiteDateTime(new DateTime(y, mo, d, h, 0, 0, DateTimeKind.Utc).ToLocalTime()); }

        [Fact]
        public void RunCollectsTheDomainWithItsComputersWmiDataAndReport()
        {
            // Exactly one domain is collected.
            Assert.Equal(new[] { "corp.example" }, run.Column("select name from domains"));
            Assert.Equal(new[] { "Administrator", "Guest", "asmith", "bjones", "scanadmin" }, run.Column("select name from users"));
            Assert.Equal(new[] { "Domain Admins", "HQ Staff" }, run.Column("select name from groups"));
            Assert.Equal(new[] { "Branch Workstations", "Default Domain Controllers Policy", "Default Domain Policy" }, run.Column("select displayname from groupPolicies"));
            Assert.Contains("OU=Sales,OU=Headquarters,DC=corp,DC=example", run.Column("select distinguishedname from ous"));
            // FS01's published printer (a printQueue) lies under Headquarters
            Assert.Equal(new[] { "1" }, run.Column("select numPrinter from ous where distinguishedname = 'OU=Headquarters,DC=corp,DC=example'"));
            // Each computer as name|caption|wmiWorks, and all three must report that WMI worked.
            Assert.Equal(new[] { "FS01|Microsoft Windows Server 2016 Standard|True", "WS-HQ01|Microsoft Windows 11 Pro|True", "WS-SALES01|Microsoft Windows 10 Pro|True" },
                run.Column("select name || '|' || caption || '|' || wmiWorks from computers"));
            // Memory banks joined to the server by computerId; four rows are expected.
            Assert.Equal(new[] { "4" }, run.Column("select count(*) from memoryBanks b join computers c on b.computerId = c.id where c.name = 'FS01'"));
            List<string> report = File.ReadAllLines(Path.Combine(run.Dir, "domain-report.txt")).ToList();
            // The report's first two lines are fixed: the domain count, then the colon-separated
            // domain line. The computer lines after them are sorted before comparing, so their
            // order is not asserted.
            Assert.Equal(new[] { "domaincount:1", "domain:corp.example:3:0:0:3" }, report.Take(2));
            Assert.Equal(new[] { "computer:corp.example:FS01:True:False", "computer:corp.example:WS-HQ01:True:False", "computer:corp.example:WS-SALES01:True:False" },
                report.Skip(2).OrderBy(l => l, StringComparer.Ordinal));
        }

        // Mono has no System.DirectoryServices.ActiveDirectory: the controller and its roles come from dsquery
        // (the stand-in reading the site's server object and the role keepers' fSMORoleOwner), and the
        // Exchange search runs through that controller.
        [Fact]
        public void ControllerAndRolesComeFromDsqueryAndExchangeFromTheController()
        {
            // Exactly one controller row, marked online.
            Assert.Equal(new[] { "DC01|online" }, run.Column("select name || '|' || status from domainControllers"));
            // All five roles are expected on the same controller.
            Assert.Equal(new[] { "InfrastructureRole|DC01", "NamingRole|DC01", "PdcRole|DC01", "RidRole|DC01", "SchemaRole|DC01" },
                run.Column("select role || '|' || server from fsmoRoles"));
            Assert.Equal(new[] { "EX01|Exchange 2010" }, run.Column("select name || '|' || version from exchangeServers"));
        }

        [Fact]
        public void OuFilterKeepsOnlyObjectsUnderTheWantedPaths()
        {
            // An account outside the filtered paths must not be collected.
            Assert.DoesNotContain("cwhite", run.Column("select name from users"));
            // Only Headquarters and its Sales child have isOU 'True'.
            Assert.Equal(new[] { "OU=Headquarters,DC=corp,DC=example", "OU=Sales,OU=Headquarters,DC=corp,DC=example" },
                run.Column("select distinguishedname from ous where isOU = 'True'"));
            // CN=System itself is left out, even though its Policies child is in the filter.
            Assert.DoesNotContain("CN=System,DC=corp,DC=example", run.Column("select distinguishedname from ous"));
            // Computers outside the filter, including the domain controller itself, give no rows.
            Assert.Empty(run.Rows("select * from computers where name in ('DC01', 'WS-BR01', 'svc-backup')"));
        }

        [Fact]
        public void ARunWithoutOusAfterAnOuFilteredRunKeepsEveryComputer()
        {
            string dir = Path.Combine(run.Dir, "all");
            // An empty adous leaves the flag out, so nothing is filtered. Because the collector's
            // state is static, the computer that the first run excluded appearing now shows that
            // the earlier filter does not carry over.
            AdRun.Run(dir, "all", LdapStandIn.Pwd, "");
            Assert.NotEmpty(ArchiveDb.Rows(Path.Combine(dir, "all.ndf"), "select * from computers where name = 'WS-BR01'"));
        }

        [Fact]
        public void UserAccountControlFlagsAndFileTimesBecomeAccessExpiryAndDates()
        {
            // Rows are keyed by user name; ToDictionary throws if two users share a name.
            Dictionary<string, DataRow> users = run.Rows("select * from users").ToDictionary(r => r["name"].ToString());
            // 0x10200 normal, password never expires; 0x10222 also disabled; 0x202 disabled; 0x200
            Assert.Equal("enabled|FALSE", users["Administrator"]["access"] + "|" + users["Administrator"]["pwdexpires"]);
            Assert.Equal("disabled|FALSE", users["Guest"]["access"] + "|" + users["Guest"]["pwdexpires"]);
            Assert.Equal("disabled|TRUE", users["bjones"]["access"] + "|" + users["bjones"]["pwdexpires"]);
            Assert.Equal("enabled|TRUE", users["asmith"]["access"] + "|" + users["asmith"]["pwdexpires"]);
            // lastLogon and lastLogonTimestamp are separate attributes with different dates, and
            // both are stored as local time.
            Assert.Equal(Local(2024, 5, 6, 9), users["asmith"]["lastLogon"]);
            Assert.Equal(Local(2024, 5, 2, 9), users["asmith"]["lastLogonTimestamp"]);
            Assert.Equal(Local(2024, 1, 15, 9), users["asmith"]["pwdlastset"]);
            // A user who never logged on stores no date, which reads back as empty text.
            Assert.Equal("", users["Guest"]["lastLogon"].ToString());
            Assert.Equal(new[] { Local(2024, 5, 6, 9) + "|" + Local(2024, 5, 2, 9) }, run.Column("select lastLogon || '|' || lastLogonTimestamp from computers where name = 'WS-SALES01'"));
            // maxPwdAge is stored as a TimeSpan string in days.hours:minutes:seconds form, here 42
            // days.
            Assert.Equal(new[] { "42.00:00:00" }, run.Column("select maxPwdAge from domains"));
        }

        [Fact]
        public void WrongPasswordEndsTheDomainWalkWithTheServersError()
        {
            string dir = Path.Combine(run.Dir, "bad");
            // A separate run into its own folder with the wrong password.
            AdRun.Run(dir, "bad", "wrong");
            // The log must hold the server's LDAP result code and message as the exception from
            // Domains.GetData.
            Assert.Contains("Exception Domains.GetData: LdapException: (49) Invalid Credentials", File.ReadAllText(Path.Combine(dir, "bad.log")));
            // The domain walk ends with no domains, so the report holds only the zero count line.
            Assert.Equal("domaincount:0", File.ReadAllText(Path.Combine(dir, "domain-report.txt")).Trim());
        }
    }
}
