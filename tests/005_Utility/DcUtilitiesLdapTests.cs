/*
 * Runs DcUtilities' domain and OU listing over LDAP against a local directory server that a bash
 * script starts on 127.0.0.1. LdapStandIn runs that script once per process through a Lazy. Each
 * test's constructor calls Start, so a failed start shows up as an assertion naming the script
 * rather than as a connection error. The tests compare the OU lists returned under two flag
 * settings and check that a wrong password comes back as "Invalid Credentials", thrown by one call
 * and returned by the other.
 */
using System;
using System.Diagnostics;
using System.IO;
using Utility.DomainController;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in domain controller of stubs/ldap (domain corp.example on 127.0.0.1), started
    /// once per test run through its idempotent start script (.ci/run starts it too).
    /// </summary>
    static class LdapStandIn
    {
        /// <summary>
        /// The server address, scan account and password shared by every directory test in the
        /// suite.
        /// </summary>
        public const string Dc = "127.0.0.1", User = "scanadmin", Pwd = "Scan-Pass1";
        /// <summary>
        /// Lazy runs the script at most once, even when several test classes call Start, and caches
        /// whether it succeeded; the default Lazy mode is thread-safe.
        /// </summary>
        static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            // The script is found two folders above the test binaries' folder, under stubs/ldap.
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "stubs", "ldap", "start.sh"));
            // The path is quoted so that spaces in it survive, and UseShellExecute false starts
            // bash directly.
            Process p = Process.Start(new ProcessStartInfo("bash", "\"" + script + "\"") { UseShellExecute = false });
            p.WaitForExit();
            // Exit code 0 is the only result treated as a successful start.
            return p.ExitCode == 0;
        });

        public static void Start() { Assert.True(started.Value, "stubs/ldap/start.sh failed"); }
    }

    /// <summary>DcUtilities' domain and OU listing (the GUI's credentials test and domain tree) over LDAP.</summary>
    public class DcUtilitiesLdapTests
    {
        public DcUtilitiesLdapTests() { LdapStandIn.Start(); }

        [Fact]
        public void GetDomainsAndOusListsEachDomainWithItsOuPaths()
        {
            // Assert.Single requires exactly one domain and returns it. Going by the second test's
            // name, the last two flags here mean all levels with advanced containers.
            DcDomain d = Assert.Single(DcUtilities.GetDomainsAndOus(LdapStandIn.User, LdapStandIn.Pwd, LdapStandIn.Dc, false, true));
            Assert.Equal("corp.example", d.domainName);
            // Only the first six entries are compared exactly: nested OUs appear as parent/child
            // paths right after their parent. The rest of the list is checked only for the
            // System/Policies entry.
            Assert.Equal(new[] { "Branch", "Builtin", "Computers", "Domain Controllers", "Headquarters", "Headquarters/Sales" }, d.ouList.GetRange(0, 6));
            Assert.Contains("System/Policies", d.ouList);
        }

        [Fact]
        public void FirstLevelOnlyAndNoAdvancedLeaveOutNestedAndSystemContainers()
        {
            DcDomain d = Assert.Single(DcUtilities.GetDomainsAndOus(LdapStandIn.User, LdapStandIn.Pwd, LdapStandIn.Dc, true, false));
            // With the flags reversed, the whole list is compared and contains no slash-separated
            // nested paths and no System containers. Plain containers such as Users still appear.
            Assert.Equal(new[] { "Branch", "Builtin", "Computers", "Domain Controllers", "Headquarters", "Managed Service Accounts", "Users" }, d.ouList);
        }

        [Fact]
        public void WrongPasswordThrowsAndTestLdapCredsReportsIt()
        {
            // ThrowsAny accepts any exception type; only the message text is asserted.
            Exception e = Assert.ThrowsAny<Exception>(() => DcUtilities.GetDomainsAndOus(LdapStandIn.User, "wrong", LdapStandIn.Dc, false, true));
            Assert.Equal("Invalid Credentials", e.Message);
            Assert.Equal("Invalid Credentials", DcUtilities.TestLdapCreds("corp.example\\" + LdapStandIn.User, "wrong", LdapStandIn.Dc));
            Assert.Equal("", DcUtilities.TestLdapCreds("corp.example\\" + LdapStandIn.User, LdapStandIn.Pwd, LdapStandIn.Dc));
        }
    }
}
