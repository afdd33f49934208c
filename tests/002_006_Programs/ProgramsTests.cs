/*
 * Runs the two command-line collectors as separate Mono processes and checks the archives they
 * leave. Each test instance gets its own temporary working folder, which stands in for windir
 * (with a system32\wlanapi.dll) and for Program Files. Run starts the exe from the test output
 * folder with those variables set and returns its standard output. The tests then list the entries
 * of the .hdf zip that the run wrote under the exe folder and compare them with names built from
 * the given outbase or from the local run outbase.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Ionic.Zip;
using NetworkDetective2Dll;
using Xunit;

namespace Tests
{
    /// <summary>
    /// hipaacmdline and hipaadc run as programs (mono X.exe from the test output folder, their exe
    /// folder), started from a folder of their own; the security checks go to the stand-ins that
    /// .ci/run starts (port server on 127.0.0.1:47021/47069, web server on 127.0.0.1:47180).
    /// </summary>
    public class ProgramsTests : IDisposable
    {
        readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// A new GUID per test instance keeps parallel or repeated runs out of each other's files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "hipaa-" + Guid.NewGuid().ToString("N"));
        readonly string local = NetworkDetective.GetLocalRunOutbase();

        public ProgramsTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "system32"));
            Directory.CreateDirectory(Path.Combine(dir, "pf"));
            // Gives the fake windir that Run sets a system32\wlanapi.dll, copied from the assembly
            // that holds NativeWifi.WlanClient.
            File.Copy(typeof(NativeWifi.WlanClient).Assembly.Location, Path.Combine(dir, "system32", "wlanapi.dll"));
        }

        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        // Runs mono <exe> in dir (windir and Program Files there) and returns what it printed.
        string Run(string exe, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, exe) + "\" " + args);
            psi.WorkingDirectory = dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            // Mono's IO mapping makes the programs' Windows-style paths (backslashes, mixed case)
            // resolve on Linux.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["windir"] = dir;
            psi.EnvironmentVariables["ProgramFiles"] = Path.Combine(dir, "pf");
            using (Process p = Process.Start(psi))
            {
                // Output is read to its end before WaitForExit, so a full pipe cannot block the
                // child. Standard error is not redirected.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        static string[] Entries(string archive)
        {
            using (ZipFile zip = ZipFile.Read(archive))
                return new System.Collections.Generic.List<string>(zip.EntryFileNames).ToArray();
        }

        [Fact]
        public void HipaacmdlinePacksTheNetworkAndSecurityRunsOfARelativeRunFile()
        {
            string hdf = Path.Combine(bin, "cmdtest.hdf");
            // Removes an archive left by an earlier run, which would otherwise satisfy the
            // asserts.
            File.Delete(hdf);
            // no -outdir: the archive goes beside the .ndf, in the exe folder
            File.WriteAllLines(Path.Combine(dir, "run.txt"), new[] { "-scantype", "ndc,sdc", "-outbase", "cmdtest", "-logfile", "cmdtest.log",
                "-comment", "cmd run", "-usb", "-nozip" });

            Run("hipaacmdline.exe", "-file run.txt");

            // The .ndf takes the -outbase name, while the .sdf takes the local run outbase.
            // Entries ending in .wdf are left out of the comparison.
            Assert.Equal(new[] { "cmdtest.ndf", local + ".sdf" }, Array.FindAll(Entries(hdf), e => !e.EndsWith(".wdf")));
            // The .ndf must not remain in the exe folder once it has been packed into the archive.
            Assert.False(File.Exists(Path.Combine(bin, "cmdtest.ndf")));
            File.Delete(hdf);
        }

        [Fact]
        public void HipaadcPacksTheLocalAndSecurityRunsIntoOutput()
        {
            string hdf = Path.Combine(bin, "output", local + ".hdf");
            File.Delete(hdf);
            // -vf only prints the version.
            Assert.Equal("version: " + DataCollector.Version.version, Run("hipaadc.exe", "-vf").Trim());

            string printed = Run("hipaadc.exe", "-comment \"hipaadc test\" -portserver 127.0.0.1 -tcpports 47021 -udpports 47069 -portto 2 " +
                "-urls \"http://127.0.0.1:47180/|SW\" -savexml");

            Assert.Contains("Collection finished.", printed);
            Assert.Equal(new[] { local + ".cdf", local + ".sdf", local + ".wdf" }, Entries(hdf));
            XmlDocument sdf = new XmlDocument();
            sdf.Load(Path.Combine(bin, local + ".sdf.xml"));
            // The -comment text must reach the security data.
            Assert.Contains("hipaadc test", sdf.OuterXml);
            File.Delete(hdf);
        }
    }
}
