using System;
using System.IO;
using Utility.DomainController;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DcUtilities' domain-role check through the System.Management stand-in, which answers from the
    /// host data file in WMI_HOSTS_DIR (or bin's wmi-hosts/, the sample workstation). Tests that set
    /// WMI_HOSTS_DIR share the "WMI hosts" collection so that they do not run at the same time.
    /// </summary>
    [Collection("WMI hosts")]
    public class WmiDomainRoleTests : IDisposable
    {
        static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "005_Utility");

        public void Dispose() { Environment.SetEnvironmentVariable("WMI_HOSTS_DIR", null); }

        [Fact]
        public void DomainControllerHostIsDomainController()
        {
            Environment.SetEnvironmentVariable("WMI_HOSTS_DIR", Path.Combine(Data, "wmi-dc"));
            Assert.True(DcUtilities.CheckIfDomainController());
        }

        [Fact]
        public void SampleWorkstationIsNoDomainController()
        {
            Environment.SetEnvironmentVariable("WMI_HOSTS_DIR", null);
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wmi-hosts", "localhost.xml")));
            Assert.False(DcUtilities.CheckIfDomainController());
        }

        [Fact]
        public void UnreachableHostIsNoDomainController()
        {
            Environment.SetEnvironmentVariable("WMI_HOSTS_DIR", Path.Combine(Data, "no-such-folder"));
            Assert.False(DcUtilities.CheckIfDomainController());
        }
    }
}
