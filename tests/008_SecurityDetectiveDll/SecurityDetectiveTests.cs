/*
 * Runs SecurityDetective.Run with various option sets in a throwaway folder and checks the
 * plaintext XML it saves. The Run helpers point windir and ProgramFiles into that folder, supply
 * Wi-Fi data through NATIVEWIFI_DATA and clear the static option flags. Afterwards they restore
 * the working directory and the two folder variables, then load t.sdf.xml if the run wrote one.
 * Registry writes go through SetValue, which records one undo action per write, and Dispose
 * replays those actions newest first. The port and URL tests depend on local servers on fixed
 * ports, and one test drives the GUI's CollectionManager through a cancel and a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using Ionic.Zip;
using Microsoft.Win32;
using SecurityDetectiveDll;
using Utility;
using Xunit;

namespace Tests
{
    // Run sets the process's current directory, so these tests run alone.
    [CollectionDefinition("SecurityDetective", DisableParallelization = true)]
    public class SecurityDetectiveCollection { }

    // Needs the stand-ins that .ci/run starts (README): the port server (TCP 47021, UDP 47069) and
    // an HTTP server on 127.0.0.1:47180; nothing listens on TCP 47025, UDP 47161 or 47181.
    [Collection("SecurityDetective")]
    public class SecurityDetectiveTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "sdtest-" + Guid.NewGuid().ToString("N"));

        // Runs SecurityDetective.Run as 010 does (or as the given run starts it), in a fresh folder (with Program Files
        // at pf/ and the Wi-Fi stand-in's wlanapi.dll under system32/), keeping the plaintext XML as t.sdf.xml.
        XmlDocument Run(params string[] args)
        {
            // -savexml and -sdfbase t follow the caller's arguments, so every run keeps t.sdf.xml
            // under dir.
            return Run(() => SecurityDetective.Run(new List<string>(args) { "-savexml", "-sdfbase", "t" }, dir));
        }

        XmlDocument Run(Action run)
        {
            // pf takes the place of ProgramFiles, and system32 sits under the windir set below.
            Directory.CreateDirectory(Path.Combine(dir, "pf"));
            Directory.CreateDirectory(Path.Combine(dir, "system32"));
            // The assembly that defines NativeWifi.WlanClient is copied in under the name
            // wlanapi.dll, overwriting any earlier copy.
            File.Copy(typeof(NativeWifi.WlanClient).Assembly.Location, Path.Combine(dir, "system32", "wlanapi.dll"), true);
            // Pipe-separated records: an interface line gives the interface name, two more fields
            // and the interface type; a network line gives ssid, encryption, security flag, signal
            // quality and PHY types, as the Wi-Fi test reads them back.
            File.WriteAllLines(Path.Combine(dir, "wlan.txt"), new[] { "interface|WLAN 1|Test Adapter|Connected|Wireless80211",
                "network|Lab-5G|RSNA_PSK|true|77|VHT", "network|Lobby|IEEE80211_Open|false|30|ERP,HT" });
            Environment.SetEnvironmentVariable("NATIVEWIFI_DATA", Path.Combine(dir, "wlan.txt"));
            Environment.SetEnvironmentVariable("windir", dir);
            Environment.SetEnvironmentVariable("ProgramFiles", Path.Combine(dir, "pf"));
            // These option flags are static and keep values from earlier runs in the process, so
            // each run starts with all of them cleared.
            SecurityDetective.testPorts = SecurityDetective.testUrls = SecurityDetective.wifi = false;
            SecurityDetective.policies = SecurityDetective.screensaver = SecurityDetective.usb = false;
            SecurityDetective.skipporn = SecurityDetective.nolog = false;
            // Clears the static custom URL list for the same reason.
            SecurityDetective.customUrlList.Clear();
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                run();
            }
            finally
            {
                // Restored even if the run throws; windir and ProgramFiles are removed, while
                // NATIVEWIFI_DATA stays set.
                Directory.SetCurrentDirectory(cwd);
                Environment.SetEnvironmentVariable("windir", null);
                Environment.SetEnvironmentVariable("ProgramFiles", null);
            }
            XmlDocument doc = new XmlDocument();
            // A run that writes no sdf, such as -v, gives an empty document instead of an
            // exception.
            if (File.Exists(Path.Combine(dir, "t.sdf.xml")))
                doc.Load(Path.Combine(dir, "t.sdf.xml"));
            return doc;
        }

        static string Text(XmlDocument doc, string xpath)
        {
            XmlNode n = doc.SelectSingleNode(xpath);
            // Returns null when the XPath matches nothing, so tests can assert that a node is
            // absent.
            return n == null ? null : n.InnerText.Trim();
        }

        // What the tests write into the registry is taken out again when each test ends (Dispose): the
        // keys they made, or else the value they set back to what it was.
        readonly List<Action> undo = new List<Action>();

        void SetValue(RegistryKey hive, string key, string name, object value)
        {
            string made = null;
            // Walks from key up through its parents, dropping one backslash-separated segment per
            // step, until a key exists; made ends as the topmost missing key. For example, if only
            // Software\Policies exists, key Software\Policies\sdtest\lock leaves made as
            // Software\Policies\sdtest.
            for (string k = key; k != null && hive.OpenSubKey(k) == null; k = k.Contains("\\") ? k.Substring(0, k.LastIndexOf('\\')) : null)
                made = k;
            object old = null;
            // The old value is read only when the whole key already exists; it is null if the
            // value is absent.
            if (made == null)
                using (RegistryKey k = hive.OpenSubKey(key))
                    old = k.GetValue(name);
            // Inserted at the front so that Dispose undoes the latest write first, before any key
            // tree made by an earlier write is deleted.
            undo.Insert(0, () =>
            {
                // A created key is removed with its whole tree; otherwise the old value is written
                // back or, if there was none, the new value is deleted without throwing if it is
                // missing.
                if (made != null)
                    hive.DeleteSubKeyTree(made, false);
                else
                    using (RegistryKey k = hive.OpenSubKey(key, true))
                        if (old == null) k.DeleteValue(name, false); else k.SetValue(name, old);
            });
            // CreateSubKey opens the key or creates it together with any missing parents.
            using (RegistryKey k = hive.CreateSubKey(key))
                k.SetValue(name, value);
        }

        public void Dispose()
        {
            // Runs the list from the front, which is newest first.
            foreach (Action a in undo)
                a();
        }

        [Fact]
        public void PortsReachTheEchoServerByName()
        {
            // Ports 47021 and 47069 have listeners and 47025 and 47161 do not; -tcpports is
            // space-separated and -udpports comma-separated, so both forms are accepted.
            XmlDocument doc = Run("-testports", "-portserver", "localhost", "-tcpports", "47021 47025", "-udpports", "47069,47161", "-portto", "2");
            Assert.Equal("47021", Text(doc, "//outboundPorts/tcpPortsConnected"));
            Assert.Equal("47025", Text(doc, "//outboundPorts/tcpPortsNotConnected"));
            Assert.Equal("47069", Text(doc, "//outboundPorts/udpPortsConnected"));
            Assert.Equal("47161", Text(doc, "//outboundPorts/udpPortsNotConnected"));
        }

        [Fact]
        public void UrlsThatAnswerAndThatDoNot()
        {
            XmlDocument doc = Run("-testurls", "-urls", "http://127.0.0.1:47180/|SW http://127.0.0.1:47181/|EN 127.0.0.1:47180/?a|WM 127.0.0.1:47180/?b 127.0.0.1:47180/?c",
                "-urlto", "5");
            List<string> got = new List<string>();
            foreach (XmlNode u in doc.SelectNodes("//urls/url"))
                got.Add(u["location"].InnerText + " " + u["category"].InnerText + " " + u["connected"].InnerText);
            Assert.Equal(new[] { "http://127.0.0.1:47180/ SW True", "http://127.0.0.1:47181/ EN False", "http://127.0.0.1:47180/?a WM True",
                "http://127.0.0.1:47180/?b EN True", "http://127.0.0.1:47180/?c EN True" }, got);
        }

        [Fact]
        public void WifiWritesTheAdaptersAndNetworksToTheWdf()
        {
            Run("-wifi");
            // -wifi alone writes the wdf but no sdf.
            Assert.False(File.Exists(Path.Combine(dir, "t.sdf")));
            XmlDocument wdf = new XmlDocument();
            wdf.Load(Path.Combine(dir, "t.wdf.xml"));
            Assert.Equal("WLAN 1", Text(wdf, "//wifi/interface/interfaceName"));
            Assert.Equal("Wireless80211", Text(wdf, "//wifi/interface/interfaceType"));
            List<string> nets = new List<string>();
            foreach (XmlNode n in wdf.SelectNodes("//wifi/interface/networks/network"))
                nets.Add(n["ssid"].InnerText + " " + n["encryptionType"].InnerText + " " + n["securityEnabled"].InnerText + " " + n["signalQuality"].InnerText + " " + n["phyTypes"].InnerText);
            // The file's lowercase true/false comes back as True/False.
            Assert.Equal(new[] { "Lab-5G RSNA_PSK True 77 VHT", "Lobby IEEE80211_Open False 30 ERP,HT" }, nets);
        }

        [Fact]
        public void PoliciesReadRegistryAndTestWrites()
        {
            // One Run entry in each hive, expected under local_machine_runs and under
            // current_user_runs respectively.
            SetValue(Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Run", "SdTestAgent", @"C:\agent.exe");
            SetValue(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Run", "SdTestChat", @"C:\chat.exe");
            // A value under a Policies key appears in GrpPolicyLog under its full path ending in
            // the value name.
            SetValue(Registry.LocalMachine, @"SOFTWARE\Policies\sdtest\lock", "Level", 2);
            SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\sdtest", "1200", "3");
            // This ZoneMap value is reported as Site2Zone/ProxyBypass and also appears in the
            // policies log.
            SetValue(Registry.CurrentUser, @"Software\Policies\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\IEHarden", "ProxyBypass", "1");
            XmlDocument doc = Run("-policies");
            Assert.NotEmpty(Text(doc, "/Root/guid"));
            Assert.Equal(@"C:\agent.exe", Text(doc, "//local_machine_runs/Admin_Only/entries/run[@name='SdTestAgent']/@value"));
            Assert.Equal(@"C:\chat.exe", Text(doc, "//current_user_runs/Admin_Only/entries/run[@name='SdTestChat']/@value"));
            Assert.Equal("2", Text(doc, @"//GrpPolicyLog/policy/attribute[.='SOFTWARE\Policies\sdtest\lock\Level']/@value"));
            Assert.Equal("3", Text(doc, @"//SecuritySettings/policy/attribute[.='SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\sdtest\1200']/@value"));
            Assert.Equal("1", Text(doc, "//Site2Zone/ProxyBypass"));
            Assert.Equal("True", Text(doc, "//TestINTERNAL/file-system-writes-allowed"));
            Assert.Equal("False", Text(doc, "//TestINTERNALOnly/file-system-writes-allowed"));
            Assert.Contains("ProxyBypass", Text(doc, "//logs/log[logName='securityDetectivePolicies.log']/data"));
        }

        [Fact]
        public void ScreenSaverSettingsAndPolicy()
        {
            // The user's setting and the policy setting are reported under two different elements,
            // screensaver and screen-saver.
            SetValue(Registry.CurrentUser, @"Control Panel\Desktop", "ScreenSaveTimeOut", "321");
            SetValue(Registry.CurrentUser, @"Software\Policies\Microsoft\Windows\Control Panel\Desktop", "ScreenSaveActive", "1");
            XmlDocument doc = Run("-screensaver");
            Assert.Equal("321", Text(doc, "//screensaver/screenSaveTimeOut"));
            Assert.Equal("1", Text(doc, "//screen-saver/screenSaveActive"));
        }

        [Fact]
        public void UsbStorageService()
        {
            // The service's Start value is reported as the text name=value.
            SetValue(Registry.LocalMachine, @"SYSTEM\CurrentControlSet\Services\UsbStor", "Start", 4);
            XmlDocument doc = Run("-usb");
            Assert.Equal("Start=4", Text(doc, "//usb/UsbStorServiceIsDisabled"));
        }

        [Fact]
        public void CommonRunsEverythingAndZipsBothFiles()
        {
            // -common turns every check on; each run option is expected to read yes, except nolog
            // and those starting with skip.
            XmlDocument doc = Run("-common", "-portserver", "127.0.0.1", "-tcpports", "47021", "-udpports", "47069", "-urls", "http://127.0.0.1:47180/|SW", "-comment", "all");
            foreach (XmlNode option in doc.SelectSingleNode("//run-options").ChildNodes)
                Assert.Equal(option.Name.StartsWith("skip") || option.Name == "nolog" ? "no" : "yes", option.InnerText);
            Assert.Equal("all", Text(doc, "//SecurityDetective/comment"));
            // The zip named after -sdfbase holds t.sdf and then t.wdf, in that order.
            using (ZipFile zip = ZipFile.Read(Path.Combine(dir, "t.zip")))
                Assert.Equal(new[] { "t.sdf", "t.wdf" }, new List<string>(zip.EntryFileNames).ToArray());
            // The zip must be written in dir, not at the root of its drive.
            Assert.False(File.Exists(Path.Combine(Path.GetPathRoot(dir), "t.zip")));
        }

        // The GUI's run (CollectionManager) cancelled while the ports are tested, then started again in the
        // same process, as Collection Canceled's Restart does.
        [Fact]
        public void RunAfterCancelWritesEveryCheckAndItsLogs()
        {
            // dir is created first so the run file can be written before any run makes its
            // folders.
            Directory.CreateDirectory(dir);
            string runFile = Path.Combine(dir, "run.ndp");
            File.WriteAllLines(runFile, new[] { "-testports", "-testurls", "-policies", "-screensaver", "-usb", "-portserver", "127.0.0.1", "-tcpports", "47021",
                "-udpports", "47069 47161", "-portto", "5", "-portthreads", "1", "-urls", "http://127.0.0.1:47180/|SW", "-savexml", "-sdfbase", "t" });
            // CollectionManager takes its working folder from NdSettings.cwd.
            DataCollector.NdSettings.cwd = dir;
            // portsFinished is static and counts finished port probes; it is zeroed so that the
            // wait below counts only this run's probes.
            SecurityDetective.portsFinished = 0;
            XmlDocument doc = Run(() =>
            {
                DataCollector.CollectionManager.StartCollections(false, false, true, runFile, "", false);
                // With one port thread and three ports, waiting for two finished probes cancels
                // the run while a probe is still left.
                while (SecurityDetective.portsFinished < 2)
                    Thread.Sleep(100);
                DataCollector.CollectionManager.StopEverything();
                // Gives the cancelled run a second to stop before the restart.
                Thread.Sleep(1000);
                DataCollector.CollectionManager.StartCollections(false, false, true, runFile, "", false);
                while (DataCollector.CollectionManager.GetCollectionStatus().sdcRunning)
                    Thread.Sleep(500);
            });
            // Both UDP results show that the restarted run tested every port again.
            Assert.Equal("47069", Text(doc, "//outboundPorts/udpPortsConnected"));
            Assert.Equal("47161", Text(doc, "//outboundPorts/udpPortsNotConnected"));
            Assert.Equal("True", Text(doc, "//urls/url/connected"));
            Assert.NotNull(doc.SelectSingleNode("//usb/UsbStorServiceIsDisabled"));
            Assert.NotNull(doc.SelectSingleNode("//screensaver/screenSaveTimeOut"));
            // Each log must exist and mention a port or the URL, all of which contain 47.
            foreach (string name in new[] { "securityDetectiveMain.log", "securityDetectivePorts.log", "securityDetectiveUrls.log" })
                Assert.Contains("47", File.ReadAllText(Path.Combine(dir, name)));
        }

        [Fact]
        public void VersionFlagPrintsAndStops()
        {
            StringWriter sw = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(sw);
            // -v prints only the version and stops, so -usb never runs and no main log is written.
            try { Run("-v", "-usb"); } finally { Console.SetOut(old); }
            Assert.Equal(DataCollector.Version.version, sw.ToString().Trim());
            Assert.False(File.Exists(Path.Combine(dir, "securityDetectiveMain.log")));
        }

        [Fact]
        public void ParamFileLinesFollowTheCommandLine()
        {
            Directory.CreateDirectory(dir);
            // The file gives -usb, a comment and -nolog; the command line's own comment is
            // expected to be kept over the file's.
            File.WriteAllLines(Path.Combine(dir, "run.txt"), new[] { "-usb", "-comment", "from file", "-nolog" });
            XmlDocument doc = Run("-f", "run.txt", "-comment", "from cmd");
            Assert.Equal("yes", Text(doc, "//run-options/usb"));
            Assert.Equal("yes", Text(doc, "//run-options/nolog"));
            // -nolog from the file leaves no logs element in the XML.
            Assert.Null(doc.SelectSingleNode("//logs"));
            Assert.Equal("from cmd", Text(doc, "//SecurityDetective/comment"));
        }

        [Fact]
        public void ConfigFileAddsUrlsAndSkipsCategories()
        {
            Directory.CreateDirectory(dir);
            // Plain key:value lines are encoded with EncodeTo64 and then encrypted before being
            // written as the config file.
            string cfg = "comment:from cfg\nporn:false\nurls:http://127.0.0.1:47180/?pn|PN http://127.0.0.1:47180/?Case|sw";
            File.WriteAllText(Path.Combine(dir, "t.cfg"), EncryptionUtil.Encrypt(MyUtility.EncodeTo64(cfg)));
            // The command line adds one URL in category PN and one without a scheme or category.
            XmlDocument doc = Run("-cfg", "t.cfg", "-portserver", "127.0.0.1", "-tcpports", "47021", "-udpports", "47069", "-urls", "http://127.0.0.1:47181/|PN 127.0.0.1:47181/x");
            Assert.Equal("from cfg", Text(doc, "//SecurityDetective/comment"));
            // porn:false in the config shows up as skipporn yes.
            Assert.Equal("yes", Text(doc, "//run-options/skipporn"));
            Assert.Equal("47021", Text(doc, "//outboundPorts/tcpPortsConnected"));
            List<string> got = new List<string>();
            foreach (XmlNode u in doc.SelectNodes("//urls/url/location"))
                got.Add(u.InnerText);
            // Both PN-tagged URLs, one from the config and one from the command line, are dropped;
            // the untagged command-line URL comes first, followed by the config's sw one in its
            // original case.
            Assert.Equal(new[] { "http://127.0.0.1:47181/x", "http://127.0.0.1:47180/?Case" }, got);
        }

        [Fact]
        public void DefaultPortLists()
        {
            // With no -tcpports or -udpports the default lists are used: 21 TCP ports and 8 UDP
            // ports, so portsFinished reaches 29.
            Run("-testports", "-portserver", "127.0.0.1", "-portto", "1", "-portthreads", "29");
            Assert.Equal(new List<int> { 21, 25, 53, 80, 123, 135, 137, 138, 139, 443, 445, 6660, 6661, 6662, 6663, 6664, 6665, 6666, 6667, 6668, 6669 },
                SecurityDetective.outboundTcpList);
            Assert.Equal(new List<int> { 69, 135, 137, 138, 139, 161, 162, 514 }, SecurityDetective.outboundUdpList);
            Assert.Equal(29, SecurityDetective.portsFinished);
        }
    }
}
