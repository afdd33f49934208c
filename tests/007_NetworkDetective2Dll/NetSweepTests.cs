/*
 * Runs a network sweep end to end from a run file over a small loopback range plus the broadcast
 * address, then reads the resulting .ndf database, log and report file. An SNMP agent is started
 * by a shell script, once per test process, and a minimal HTTP responder runs on a background
 * thread until its listener is stopped. The other tests call NetLoop.GetData with zero worker
 * threads so that GetNextIP can be drained by hand, checking range order, skipped ranges and
 * cancellation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NetworkDetective2Dll;
using Utility.Network;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The network sweep (-net) through NetworkDetective.Run, as nddc2 runs it from a run file, over
    /// 127.0.0.1-3: 127.0.0.1 is the stand-in SNMP device (stubs/snmpd) and answers WMI from the
    /// stand-in's localhost.xml, 127.0.0.2 has a web server on 8080; 255.255.255.255 does not answer
    /// (the kernel sends no ping there). Then the rules of NetLoop.GetNextIP.
    /// </summary>
    [Collection("AD stand-in")]
    public class NetSweepTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so runs never share output.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "nd007net-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Lazy runs the start script at most once per process, and every test of the class shares
        /// the result: whether the script exited with 0.
        /// </summary>
        static readonly Lazy<bool> snmpd = new Lazy<bool>(() =>
        {
            // The path is quoted so that a base directory with spaces stays one argument; the
            // script lies two folders above the test binaries.
            Process p = Process.Start(new ProcessStartInfo("bash", "\"" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "stubs", "snmpd", "start.sh")) + "\"") { UseShellExecute = false });
            p.WaitForExit();
            return p.ExitCode == 0;
        });

        /// <summary>
        /// Best-effort delete; a locked file must not fail the test.
        /// </summary>
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        /// <summary>
        /// Every query reads the archive named by the run's -outbase net.
        /// </summary>
        List<DataRow> Rows(string sql) { return ArchiveDb.Rows(Path.Combine(dir, "net.ndf"), sql); }

        List<string> Column(string sql) { return Rows(sql).Select(r => r[0].ToString()).ToList(); }

        // Answers each request with a Server header; the port probes' bare connects get nothing.
        static void ServeWeb(TcpListener web)
        {
            // The outer catch ends the loop when web.Stop makes AcceptTcpClient throw.
            try
            {
                while (true)
                    using (TcpClient c = web.AcceptTcpClient())
                        try
                        {
                            NetworkStream s = c.GetStream();
                            // A bare connect that closes without sending reads 0 bytes and gets no
                            // reply; any request at all gets the same fixed header, whatever its
                            // content.
                            if (s.Read(new byte[4096], 0, 4096) > 0)
                            {
                                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nServer: StandInWeb/1.0\r\nContent-Length: 0\r\n\r\n");
                                s.Write(answer, 0, answer.Length);
                            }
                        }
                        catch (IOException) { }
            }
            catch (Exception) { }   // stopped
        }

        [Fact]
        public void RunRecordsEachAnsweringAddressWithPortsWebServerSnmpTablesPrinterAndWindowsComputer()
        {
            // Fails at once with a message if the agent could not start, instead of on confusing
            // later asserts.
            Assert.True(snmpd.Value, "stubs/snmpd/start.sh failed");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "blank-database.sql"), Path.Combine(dir, "blank-database.sql"));
            // Two ranges covering four addresses; -snmp gives two comma-separated communities, and
            // -logfile names the log read below for the address count.
            File.WriteAllLines(Path.Combine(dir, "net.ndp"), new[] { "-net", "-ipranges", "127.0.0.1-127.0.0.3,255.255.255.255-255.255.255.255",
                "-snmp", "wrong,public", "-outbase", "net", "-logfile", "net.log" });
            // Bound before Run so that the port probe of the second address finds 8080 open.
            TcpListener web = new TcpListener(IPAddress.Parse("127.0.0.2"), 8080);
            web.Start();
            // A background thread cannot keep the test process alive if the listener never stops.
            new Thread(() => ServeWeb(web)) { IsBackground = true }.Start();
            string old = Directory.GetCurrentDirectory();
            try { NetworkDetective.Run(new List<string> { "-file", Path.Combine(dir, "net.ndp") }, dir); }
            finally
            {
                // Stopping the listener is what ends ServeWeb's loop.
                web.Stop();
                Directory.SetCurrentDirectory(old);
            }

            // four addresses counted, three answer
            Assert.Contains("IP's to Net Check: 4", File.ReadAllText(Path.Combine(dir, "net.log")));
            // Ordering by the ip text matches numeric order for these three; the broadcast address
            // does not answer and so has no row.
            List<DataRow> scans = Rows("select * from scanRecords order by ip");
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.2", "127.0.0.3" }, scans.Select(r => r["ip"].ToString()));
            // The device's scan-record id keys the SNMP table, printer and computer queries below.
            string device = scans[0]["id"].ToString();
            // the system values snmpd reports (stubs/snmpd/snmpd.conf), through the second community
            Assert.Equal("switch1.corp.example", scans[0]["sysName"]);
            Assert.Equal("Stand-in switch (net-snmp on 127.0.0.1)", scans[0]["sysDescr"]);
            Assert.Equal("Server room, rack 2", scans[0]["sysLocation"]);
            Assert.Equal("netadmin@corp.example", scans[0]["sysContact"]);
            Assert.Equal("6", scans[0]["sysServices"]);
            // The web host answers no SNMP, so its sysName is empty.
            Assert.Equal("", scans[1]["sysName"]);
            Assert.Equal("StandInWeb/1.0", scans[1]["webServerType"]);
            Assert.Contains("8080", Column("select port from listeningPorts where scanRecordId = " + scans[1]["id"]));
            // The third address has nothing listening on 8080.
            Assert.DoesNotContain("8080", Column("select port from listeningPorts where scanRecordId = " + scans[2]["id"]));
            // interface, bridge, aggregation and printer tables of the device
            Assert.Contains("lo", Column("select name from mibIndexToName where scanRecordId = " + device));
            Assert.Equal(new[] { "1=1", "2=2" }, Rows("select port, indexNum from mibPortToIndex where scanRecordId = " + device).Select(r => r[0] + "=" + r[1]));
            Assert.Equal(new[] { "00-15-5D-01-02-03=2" }, Rows("select mac, port from mibMacToPort where scanRecordId = " + device).Select(r => r[0] + "=" + r[1]));
            Assert.Equal(new[] { "100=1,2" }, Rows("select lag, port from mibLagToPort where scanRecordId = " + device).Select(r => r[0] + "=" + r[1]));
            // Assert.Single both checks that exactly one printer exists and returns its row.
            DataRow printer = Assert.Single(Rows("select * from printers where scanRecordId = " + device));
            Assert.Equal("LaserPrinter 4000", printer["name"]);
            Assert.Equal(new[] { "Toner low" }, Column("select alert from printerAlerts where printerId = " + printer["id"]));
            // 127.0.0.1 answers WMI (not in AD): its Windows computer, tied to the scan record
            DataRow computer = Assert.Single(Rows("select * from computers"));
            Assert.Equal(device, computer["scanRecordId"].ToString());
            Assert.Equal("Microsoft Windows 10 Pro", computer["caption"]);
            string[] report = File.ReadAllLines(Path.Combine(dir, "network-report.txt"));
            // network-report.txt holds exactly these lines in this order: the computer line, then
            // three counts.
            Assert.Equal(new[] { "computer:network:127.0.0.1:True:False:True", "pingableitems:3", "printers:1", "nonadcomputers:1" }, report);
        }

        // Starts a sweep without workers and takes every address GetNextIP hands out ("ip range").
        static List<string> HandOut(List<string> ranges, int take)
        {
            // The range list and thread count are static; zero threads makes GetData prepare the
            // sweep without starting workers, and netThreads is set to 20 again before handing
            // out.
            NetworkDetective.ipRangeList = ranges;
            NetworkDetective.netThreads = 0;
            NetLoop.GetData();
            NetworkDetective.netThreads = 20;
            List<string> got = new List<string>();
            string ip = "", range = "";
            // A take of -1 never equals the count, so the loop drains until GetNextIP returns an
            // empty ip.
            while (got.Count != take)
            {
                NetLoop.GetNextIP(ref ip, ref range);
                if (ip == "")
                    break;
                // Each entry pairs the address with the range text it came from.
                got.Add(ip + " " + range);
            }
            return got;
        }

        [Fact]
        public void GetNextIpHandsOutEachRangeInTurnPassingOverReversedAndMalformedOnes()
        {
            // A forward range, a reversed one (9 down to 5), a single address without a dash, a
            // broadcast-to-broadcast range and a one-address range written with a dash.
            List<string> ranges = new List<string> { "127.0.0.1-127.0.0.2", "127.0.0.9-127.0.0.5", "127.0.0.4", "255.255.255.255-255.255.255.255", "127.0.0.7-127.0.0.7" };

            // Expected: the reversed range and the dashless entry give nothing, and the rest give
            // their addresses in list order.
            Assert.Equal(new[] { "127.0.0.1 127.0.0.1-127.0.0.2", "127.0.0.2 127.0.0.1-127.0.0.2", "255.255.255.255 255.255.255.255-255.255.255.255", "127.0.0.7 127.0.0.7-127.0.0.7" },
                HandOut(ranges, -1));
            // the count the progress shows is the number handed out
            Assert.Equal(4, NetUtilities.GetIpCount(ranges));
        }

        [Fact]
        public void GetNextIpGivesNoMoreAddressesOnceTheCollectionIsCancelled()
        {
            // Hands out one of five addresses, so four are still pending when the cancel is set.
            Assert.Single(HandOut(new List<string> { "127.0.0.1-127.0.0.5" }, 1));
            // cancelCollection is static; finally resets it so that no later test starts out
            // cancelled.
            NetworkDetective.cancelCollection = true;
            try
            {
                // Seeded with non-empty text so that the asserts prove GetNextIP clears both.
                string ip = "x", range = "x";
                NetLoop.GetNextIP(ref ip, ref range);
                Assert.Equal("", ip);
                Assert.Equal("", range);
            }
            finally { NetworkDetective.cancelCollection = false; }
        }
    }
}
