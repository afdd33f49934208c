/*
 * Exercises NetworkDetective's two runs: RunLocal, which writes a .cdf for this machine, and Run
 * with a run file, which writes an .ndf holding only the log and run details. It then checks how
 * ParseArgs combines command-line and file arguments into domains and credentials. Each test gets
 * a fresh temporary folder seeded with blank-database.sql, and results are read back through
 * ArchiveDb.Rows. Dispose restores the current directory, which the ParseArgs test changes, and
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NetworkDetective2Dll;
using Xunit;

namespace Tests
{
    /// <summary>
    /// NetworkDetective's two runs through their public calls (the local machine answers WMI from the
    /// stand-in's wmi-hosts/localhost.xml), then the argument rules they rest on.
    /// </summary>
    public class NetworkDetectiveTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "nd007-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured at construction so Dispose can put it back after a test changes it.
        /// </summary>
        readonly string oldCwd = Directory.GetCurrentDirectory();

        public NetworkDetectiveTests()
        {
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "blank-database.sql"), Path.Combine(dir, "blank-database.sql"));
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldCwd);
            try { Directory.Delete(dir, true); } catch { }
        }

        [Fact]
        public void RunLocalWritesCdfWithThisComputerAndItsChildRows()
        {
            // the identity of the account, as a network run records it (none yet in this process)
            bool admin = false;
            string identity = "";
            Utility.MyUtility.CheckAdminRights(ref admin, ref identity);
            // The statics are set to differ from what CheckAdminRights reports (an empty identity,
            // the inverted admin flag), so the last assert proves RunLocal looks the identity up
            // itself rather than reusing them.
            NetworkDetective.fullIdentity = "";
            NetworkDetective.hasAdminRights = !admin;

            // The fourth argument becomes the comment stored in collectionDetails.
            NetworkDetective.RunLocal(dir, "", "", "local test", false);

            Assert.True(NetworkDetective.allDoneLocalRun);
            // The file name comes from GetLocalRunOutbase, so the test does not fix it.
            string cdf = Path.Combine(dir, NetworkDetective.GetLocalRunOutbase() + ".cdf");
            Assert.True(File.Exists(cdf));
            List<DataRow> computers = ArchiveDb.Rows(cdf, "select id, name, caption, cpu, ram, cdfrun from computers");
            Assert.Equal(1, computers.Count);
            Assert.Equal(Environment.MachineName, computers[0]["name"]);
            // from the host file
            Assert.Equal("Microsoft Windows 10 Pro", computers[0]["caption"]);
            // Values come back from the database as text, so RAM is compared as "8192".
            Assert.Equal("8192", computers[0]["ram"]);
            Assert.Equal("True", computers[0]["cdfrun"]);
            string id = computers[0]["id"].ToString();
            // Exactly one CPU row is tied to the computer.
            Assert.Equal(1, ArchiveDb.Rows(cdf, "select * from cpus where computerId = " + id).Count);
            // C: from WMI and this machine's own root from the local drive pass
            List<string> drives = new List<string>();
            foreach (DataRow r in ArchiveDb.Rows(cdf, "select drive from disks where computerId = " + id))
                drives.Add(r["drive"].ToString());
            Assert.Contains("C:", drives);
            Assert.Contains("/", drives);
            Assert.Equal("local test", ArchiveDb.Rows(cdf, "select value from collectionDetails where property = 'comment'")[0][0]);
            // Compared against the identity and admin flag that CheckAdminRights returned above,
            // joined by group_concat with '|'.
            Assert.Equal(identity + "|" + admin, ArchiveDb.Rows(cdf, "select group_concat(value, '|') from collectionDetails where property in ('runAsIdentity', 'runAsHasAdminRights')")[0][0]);
        }

        [Fact]
        public void RunWithNothingEnabledWritesNdfWithDatabaseAndLog()
        {
            // The arguments are the lines between the marker comments; -outbase scan1.zip still
            // produces scan1.ndf, in -outdir.
            File.WriteAllLines(Path.Combine(dir, "run.txt"), new[] { "# NDC START", "-logfile", "ndfRun.log", "-outdir", Path.Combine(dir, "out"), "-outbase", "scan1.zip", "-comment", "nothing but logging", "-savexml", "# NDC END" });
            // The output folder is created ahead of the run.
            Directory.CreateDirectory(Path.Combine(dir, "out"));
            // XML an earlier run left in the working folder
            Directory.CreateDirectory(Path.Combine(dir, "ndf", "eventlog"));
            // The asserts below expect this earlier .dat not to end up in the archive.
            File.WriteAllText(Path.Combine(dir, "ndf", "eventlog", "System.dat"), "<events />");

            NetworkDetective.Run(new List<string> { "-file", "run.txt" }, dir);

            Assert.True(NetworkDetective.allDone);
            string ndf = Path.Combine(dir, "out", "scan1.ndf");
            Assert.True(File.Exists(ndf));
            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(ndf))
            {
                Assert.True(zip.ContainsEntry("ndfRun.log"));
                // No .dat file, the earlier one included, is zipped even though -savexml is given.
                Assert.DoesNotContain(zip.EntryFileNames, n => n.EndsWith(".dat"));
            }
            Dictionary<string, string> details = new Dictionary<string, string>();
            foreach (DataRow r in ArchiveDb.Rows(ndf, "select property, value from collectionDetails"))
                details[r["property"].ToString()] = r["value"].ToString();
            Assert.Equal("nothing but logging", details["comment"]);
            Assert.Equal("False", details["runOptionAd"]);
            Assert.Equal("False", details["runOptionNetwork"]);
            // With no collector enabled, no computer rows are written.
            Assert.Equal(0, ArchiveDb.Rows(ndf, "select * from computers").Count);
        }

        [Fact]
        public void RunFileLinesJoinTheArgumentsAndSetDomainsAndCredentials()
        {
            // -file run.txt is given as a relative path, so the current directory is switched to
            // dir; Dispose switches it back.
            Directory.SetCurrentDirectory(dir);
            // -credsepwd takes an encrypted password; -adous splits on ';' into domains and on ','
            // into a domain followed by its OUs, all lowercased.
            File.WriteAllLines("run.txt", new[] { "-ad", "-credsdomain", "CORP", "-credsepwd", Utility.EncryptionUtil.Encrypt("Secret1"),
                "-adous", "Corp.Example,Sales,IT/East;lab.example" });
            List<string> args = new List<string> { "-credsuser", "scanadmin", "-file", "run.txt" };

            // ParseArgs changes the list in place: the file's lines are joined into args, which is
            // why -adous turns up there.
            NetworkDetective.ParseArgs(args);

            Assert.Contains("-adous", args);
            Assert.True(NetworkDetective.getDc);
            Assert.Equal(2, NetworkDetective.wantedDomains.Count);
            Assert.Equal("corp.example", NetworkDetective.wantedDomains[0].domainName);
            Assert.Equal(new List<string> { "sales", "it/east" }, NetworkDetective.wantedDomains[0].ouList);
            Assert.Equal("lab.example", NetworkDetective.wantedDomains[1].domainName);
            Assert.Empty(NetworkDetective.wantedDomains[1].ouList);
            // the encrypted password is decrypted, and a user without a domain gets -credsdomain
            System.Management.ConnectionOptions co = Domains.GetConnectionOptionsForWmi(false);
            Assert.Equal(@"CORP\scanadmin", co.Username);
            Assert.Equal("Secret1", co.Password);

            // A second parse without -ad or -adous clears getDc and wantedDomains, so each parse
            // replaces the earlier state; a user already qualified with a domain is kept as given.
            NetworkDetective.ParseArgs(new List<string> { "-credsuser", @"LAB\admin", "-credspwd", "plain" });
            Assert.False(NetworkDetective.getDc);
            Assert.Empty(NetworkDetective.wantedDomains);
            Assert.Equal(@"LAB\admin", Domains.GetConnectionOptionsForWmi(false).Username);
            Assert.Equal("plain", NetworkDetective.credsPwd);
        }
    }
}
