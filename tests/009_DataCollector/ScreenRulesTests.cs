/*
 * Tests the wizard screens one at a time against a shared MainForm: loading switches from a run
 * file or a list, checking fields, and writing switches back. The collection definition here turns
 * off parallel runs for every class tagged DataCollector GUI. Tests that save settings put the
 * current directory back themselves. AssertRun checks that several values appear next to each
 * other in a written file. Several tests change the static NdSettings.skipWhoIs and set it back to
 * false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataCollector;
using DataCollector.Screens;
using Utility.DomainController;
using Xunit;

namespace Tests
{
    // The wizard's screens (DataCollector.exe, 003 + 009); needs a display (Xvfb). Saving settings
    // sets the process's current directory, so these tests run alone.
    [CollectionDefinition("DataCollector GUI", DisableParallelization = true)]
    public class DataCollectorGuiCollection { }

    [Collection("DataCollector GUI")]
    public class ScreenRulesTests
    {
        /// <summary>
        /// Static, so it is built once and shared; xUnit makes a new class instance for each test,
        /// which would otherwise build a new form each time.
        /// </summary>
        static readonly MainForm mainForm = new MainForm();
        /// <summary>
        /// Instance field, so each test gets its own new GUID-named folder.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dctest-" + Guid.NewGuid().ToString("N"))).FullName;

        static List<string> L(params string[] items) { return new List<string>(items); }

        static void AssertRun(List<string> lines, params string[] run)
        {
            // Only the first occurrence of run[0] is tried. For ("-credsuser", "admin",
            // "-credsepwd"), the first -credsuser must be followed by exactly those two items. A
            // missing first item gives -1 and fails with the whole file in the message.
            int i = lines.IndexOf(run[0]);
            Assert.True(i >= 0 && lines.Skip(i).Take(run.Length).SequenceEqual(run), string.Join(" ", run) + " not in: " + string.Join(" ", lines));
        }

        [Fact]
        public void SettingsFileLoadsIntoTheScreensAndIsWrittenBack()
        {
            // Reset first in case another test left it true; with it set, -whois would be left out
            // of the saved file.
            NdSettings.skipWhoIs = false;
            string ndp = Path.Combine(dir, "in.ndp"), saved = Path.Combine(dir, "out.ndp");
            File.WriteAllLines(ndp, new[] { "# NDC START", "-credsuser", "admin", "-credspwd", "pw", "-whois", "example.com,example.org",
                "-ipranges", "10.0.0.1-10.0.0.20", "-snmp", "public,private", "-mbsa", "-updates", "-outdir", dir, "-outbase", "scan1",
                "-comment", "first run", "# NDC END", "# GUI START", "-scantype", "ndc", "-nolog", "-skipsqlservers", "-skipdhcp", "# GUI END" });

            string cwd = Directory.GetCurrentDirectory();
            mainForm.LoadSettingFromFile(ndp);
            mainForm.SaveRuntimeSettingToFile(saved);
            // Restored right after saving, before any assertion can fail and leave it changed.
            Directory.SetCurrentDirectory(cwd);

            List<string> lines = File.ReadAllLines(saved).ToList();
            // The password given as -credspwd is written back under -credsepwd, so only the switch
            // name is checked, not the value after it.
            AssertRun(lines, "-credsuser", "admin", "-credsepwd");
            // The output must not gain a -sql switch the input never had.
            Assert.DoesNotContain("-sql", lines);
            AssertRun(lines, "-whois", "example.com,example.org", "-ipranges", "10.0.0.1-10.0.0.20", "-snmp", "public,private",
                "-mbsa", "-updates", "-outdir", dir, "-outbase", "scan1", "-comment", "first run");
            // The GUI switches must come last in their section, right before its end marker.
            AssertRun(lines, "-scantype", "ndc", "-nolog", "-skipsqlservers", "-skipdhcp", "# GUI END");
        }

        /// <summary>
        /// Each row gives the input, part of the expected error ('' for none) and the resulting
        /// ranges joined by spaces. Spaces around the dash are dropped and commas split ranges, so
        /// the first row gives two ranges, one of them a single address. Reversed bounds, an octet
        /// of 300, a lone address and an empty value each fail and leave the list empty.
        /// </summary>
        [Theory]
        [InlineData("10.0.0.1 - 10.0.0.9,192.168.1.5-192.168.1.5", "", "10.0.0.1-10.0.0.9 192.168.1.5-192.168.1.5")]
        [InlineData("10.0.0.9 - 10.0.0.1", "start address is above", "")]
        [InlineData("10.0.0.1 - 10.0.0.300", "not a valid IP range", "")]
        [InlineData("10.0.0.1", "not a valid IP range", "")]
        [InlineData("", "at least one IP range", "")]
        public void IpRangesAreCheckedAndNormalized(string value, string error, string ranges)
        {
            IpRangesScreen screen = new IpRangesScreen(mainForm);
            screen.LoadSettings(L("-ipranges", value));
            string msg = screen.ReadRanges();
            Assert.True(error == "" ? msg == "" : msg.Contains(error), msg);
            Assert.Equal(ranges, string.Join(" ", screen.ipRangeList));
        }

        [Fact]
        public void ScreenChecksRefuseMalformedFields()
        {
            ExternalDomainsScreen domains = new ExternalDomainsScreen(mainForm);
            domains.LoadSettings(L("-whois", "example.com,bad domain"));
            // The bad name is quoted in the message exactly as typed, with its space.
            Assert.Contains("'bad domain' is not a valid domain name", domains.ReadDomains());

            UserControlTestsScreen tests = new UserControlTestsScreen(mainForm);
            tests.LoadSettings(L("-customurls", "http://|EN"));
            Assert.Contains("not a valid web address", tests.CheckFields());
            tests.LoadSettings(L("-customurls", "127.0.0.1:47180/page|SM", "-portserver", "bad host!"));
            // The assertion looks only for the port server's message; the URL has no scheme.
            Assert.Contains("'bad host!' is not a valid host name", tests.CheckFields());

            RunScreen run = new RunScreen(mainForm);
            run.LoadSettings(L("-outdir", Path.Combine(dir, "missing"), "-outbase", "scan"));
            // The output folder must already exist.
            Assert.Contains("does not exist", run.CheckFields());
            run.LoadSettings(L("-outdir", dir, "-outbase", "scan*1"));
            // A wildcard character in the base name is refused.
            Assert.Contains("cannot contain", run.CheckFields());
        }

        [Fact]
        public void ScreensWriteTheirSwitchesFromTheirFields()
        {
            NdSettings.skipWhoIs = false;
            UserControlTestsScreen tests = new UserControlTestsScreen(mainForm);
            List<string> flags = L("-skipporn", "-skipwebmail", "-customurls", "http://127.0.0.1:47180/|EN www.example.com", "-portserver", "127.0.0.1");
            tests.LoadSettings(flags);
            List<string> written = new List<string>();
            tests.AddFlags(written);
            // Writing gives back the loaded switches in the same order, with each value after its
            // switch.
            Assert.Equal(flags, written);

            // The archive name's .zip is left off the network collector's base name, as the packaging looks for <base>.ndf.
            RunScreen run = new RunScreen(mainForm);
            run.LoadSettings(L("-outdir", dir, "-outbase", "scan1.zip"));
            // The .zip in the base name is accepted by the check and only dropped when the
            // switches are written.
            Assert.Equal("", run.CheckFields());
            written.Clear();
            run.AddFlags(written);
            Assert.Equal(L("-outdir", dir, "-outbase", "scan1"), written);

            // Missing updates only go with MBSA; skipping WhoIs drops the external domains, not the SNMP communities.
            MbsaScreen mbsa = new MbsaScreen(mainForm);
            // -updates without -mbsa, so the MBSA screen writes nothing.
            mbsa.LoadSettings(L("-updates"));
            ExternalDomainsScreen domains = new ExternalDomainsScreen(mainForm);
            domains.LoadSettings(L("-whois", "example.com"));
            // Set only around the AddFlags calls and reset before the assertion, so a failing
            // assertion does not leave it true.
            NdSettings.skipWhoIs = true;
            written.Clear();
            mbsa.AddFlags(written);
            domains.AddFlags(written);
            // A fresh SNMP screen with nothing loaded still writes its default community, public.
            new SnmpScreen(mainForm).AddFlags(written);
            NdSettings.skipWhoIs = false;
            Assert.Equal(L("-snmp", "public"), written);

            // Domains and OUs chosen in the tree come back as -adous after the screen's check.
            AdvancedDomainsScreen ad = new AdvancedDomainsScreen(mainForm);
            // Domains are separated by ; and a domain's OUs follow its name after a comma.
            ad.LoadSettings(L("-adous", "corp.example,headquarters/sales;lab.example"));
            DcDomain corp = new DcDomain { domainName = "corp.example" };
            corp.ouList.AddRange(new[] { "headquarters", "headquarters/sales", "branch" });
            // The tree offers three OUs under corp.example, and none under lab.example.
            ad.SetDomains(new List<DcDomain> { corp, new DcDomain { domainName = "lab.example" } });
            // The check must pass before AddFlags writes the selection from the tree.
            Assert.True(ad.ValidateControls());
            written.Clear();
            ad.AddFlags(written);
            // Of corp.example's three OUs only headquarters/sales stays chosen, and lab.example
            // comes back without OUs, as it was loaded.
            Assert.Equal(L("-adous", "corp.example,headquarters/sales;lab.example"), written);
            // The filter joins each domain to its OU with a slash and separates entries with a
            // comma and a space.
            Assert.Equal("corp.example/headquarters/sales, lab.example", ad.GetOuFilter());
        }
    }
}
