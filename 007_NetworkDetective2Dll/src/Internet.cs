/*
 * Measures the machine's internet access and writes it to ndf\internet\internet.dat and the ndf
 * database. Depending on the settings, GetData first times page loads and runs a traceroute, then
 * runs an external speed-test client against each listed server, one at a time. Each speed test
 * runs on its own thread that fills the static currentNdt and signals _localDoneEvent. Meanwhile
 * GetData polls that event, the cancel flag and a timeout in minutes. The static internetInfo and
 * ndtServerList hold the results until InternetXmlToDisk serializes them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Xml;
using System.IO;
using Utility;
using System.Management;

namespace NetworkDetective2Dll
{
    /// <summary>
    /// Mixes static results with instance fields that GetData shares with the speed-test thread it
    /// starts, so one instance should drive one GetData call at a time.
    /// </summary>
    public class Internet
    {
        public static MyInternetInfo internetInfo = new MyInternetInfo();
        public static List<MyNdt> ndtServerList = new List<MyNdt>();

        /// <summary>
        /// Replaced for each server. PerformeSpeedTest signals it when the client finishes or
        /// fails, and GetData closes it after waiting.
        /// </summary>
        private ManualResetEvent _localDoneEvent;
        /// <summary>
        /// Keeps the running client process so GetData can kill it on timeout; it is set on the
        /// speed-test thread.
        /// </summary>
        private Process p;

        public Internet()
        {}

        /// <summary>
        /// Cancelling before or during the speed tests returns early, and then InternetXmlToDisk is
        /// not called and no internet.dat is written.
        /// </summary>
        public void GetData()
        {
            if (NetworkDetective.getInternet)
            {
                GetInternetInfo();
            }
            if (NetworkDetective.cancelCollection) return;

            if (NetworkDetective.getSpeedChecks)
            {
                // Cleared first so a repeated call does not list each server twice; the order of
                // the calls below sets the test order and the "server i of N" numbering.
                ndtServerList.Clear();
                AddNdtServer("213.248.112.101", "Amsterdam, The Netherlands");
                AddNdtServer("83.212.4.24", "Athens, Greece");
                AddNdtServer("4.71.254.147", "Atlanta, Georgia");
                AddNdtServer("4.71.251.147", "Chicago, Illinois");
                AddNdtServer("38.107.216.17", "Dallas, Texas");
                AddNdtServer("193.1.12.203", "Dublin, Ireland");
                AddNdtServer("80.239.142.203", "Frankfurt, Germany");
                AddNdtServer("109.239.110.11", "London, United Kingdom");
                AddNdtServer("38.98.51.20", "Los Angeles, California");
                AddNdtServer("213.200.103.139", "Madrid, Spain");
                AddNdtServer("4.71.210.211", "Miami, Florida");
                AddNdtServer("213.200.99.203", "Milano, Italy");
                AddNdtServer("64.9.225.141", "Mountain View, California");
                AddNdtServer("109.239.110.11", "Nantou, Taiwan");
                AddNdtServer("38.106.70.147", "Newark, New Jersey");
                AddNdtServer("216.156.197.139", "New York City, New York");
                AddNdtServer("80.239.168.203", "Paris, France");
                AddNdtServer("38.102.0.109", "Seattle, Washington");
                AddNdtServer("81.167.39.11", "Stavanger, Norway");
                AddNdtServer("103.10.233.11", "Sydney, Australia");
                AddNdtServer("203.178.130.203", "Tokyo, Japan");
                AddNdtServer("213.208.152.11", "Wien, Austria");

                int i = 0;
                foreach (MyNdt ndt in ndtServerList)
                {
                    if (NetworkDetective.cancelCollection) return;

                    // currentNdt must be set before the thread starts, because PerformeSpeedTest
                    // reads the server from it and writes its results back into the same list
                    // item.
                    currentNdt = ndt;
                    i++;
                    NetworkDetective.WriteToMainLog("Performing internet speed tests (server " + i + " of " + ndtServerList.Count + ")...", 0, true, true);
                    NetworkDetective.WriteToMainLog("NDT Server: " + ndt.server, 0, true, true);
                    MyUtility.SendMessageToGUI(NetworkDetective._guiProcess, "INTERNET:Performing internet speed tests (server " + i + " of " + ndtServerList.Count + ")...");
                    var t = new Thread(PerformeSpeedTest) { IsBackground = true };
                    // The test thread is made single-threaded apartment and background, so it does
                    // not keep the process alive.
                    t.SetApartmentState(ApartmentState.STA);
                    // A new unsignalled event is created before Start, so the worker always
                    // signals the event this loop is waiting on.
                    _localDoneEvent = new ManualResetEvent(false);
                    t.Start();

                    bool result = false;

                    DateTime start = DateTime.Now;
                    while (!result && !NetworkDetective.cancelCollection)
                    {
                        // Waiting in 250 ms slices lets cancellation and the timeout be noticed
                        // while the client runs. The loop ends on the signal, on cancel, or once
                        // elapsed minutes exceed ndtTimeout, for example just over 2 minutes with
                        // a setting of 2.
                        result = _localDoneEvent.WaitOne(250, false);
                        TimeSpan tempSpan = DateTime.Now.Subtract(start);
                        if (tempSpan.TotalMinutes > NetworkDetective.ndtTimeout)
                        {
                            NetworkDetective.WriteToMainLog("INTERNET SPEED TEST: " + ndt.server + ": <timed out>", 0, true, true);
                            currentNdt.error = "Timeout performing internet speed test.";
                            try
                            {
                                // The kill is wrapped because p may not exist yet or may already
                                // have exited, and either case throws.
                                p.Kill();
                            }
                            catch { }
                            break;
                        }
                    }
                    NetworkDetective.WriteToMainLog("NDT: " + ndt.server + ": Finished.", 0, true, true);
                    _localDoneEvent.Close();

                    // A short pause lets the worker finish writing its results before a thread
                    // that is still alive is aborted.
                    Thread.Sleep(250);
                    if (t.IsAlive)
                    {
                        try
                        {
                            t.Abort();
                        }
                        catch { }
                    }


                }

                NetworkDetective.WriteToMainLog("Done with internet speed tests.", 0, true, true);
            }

            // Called whether or not either test ran; InternetXmlToDisk includes only the sections
            // whose settings are on.
            InternetXmlToDisk();

        }

        /// <summary>
        /// Runs two page timings and then the traceroute, checking for cancel between steps. An
        /// early return leaves the later fields at whatever they held before.
        /// </summary>
        public static void GetInternetInfo()
        {
            NetworkDetective.WriteToMainLog("Getting internet speed tests and traceroute...", 0, true, true);
            MyUtility.SendMessageToGUI(NetworkDetective._guiProcess, "INTERNET:Running internet trace to google...");
            NetworkDetective.WriteToMainLog("Getting internet speed test to google...", 0, true, true);
            // Each site is timed as the average of 3 loads after a warm-up load; -1 means the
            // timing failed.
            internetInfo.msToGoogle = GetWebPage("http://www.google.com", 3);
            NetworkDetective.WriteToMainLog("Google: " + internetInfo.msToGoogle.ToString() + " ms.", 0, true, true);

            if (NetworkDetective.cancelCollection) return;

            MyUtility.SendMessageToGUI(NetworkDetective._guiProcess, "INTERNET:Getting internet speed test to yahoo...");
            NetworkDetective.WriteToMainLog("Running internet trace to yahoo...", 0, true, true);
            internetInfo.msToYahoo = GetWebPage("http://www.yahoo.com", 3);
            NetworkDetective.WriteToMainLog("Yahoo: " + internetInfo.msToYahoo.ToString() + " ms.", 0, true, true);

            if (NetworkDetective.cancelCollection) return;

            MyUtility.SendMessageToGUI(NetworkDetective._guiProcess, "INTERNET:Getting traceroute to google...");
            NetworkDetective.WriteToMainLog("Getting traceroute to google...", 0, true, true);
            // A name that cannot be resolved makes Traceroute throw; the trace is then left empty
            // and the error logged (on the collector's thread it would end the process).
            try
            {
                internetInfo.tracerouteToGoogle = Traceroute("www.google.com");
            }
            catch (Exception ex)
            {
                internetInfo.tracerouteToGoogle = "";
                NetworkDetective.WriteToMainLog("Traceroute: " + ex.Message, 0, true, true);
            }
            NetworkDetective.WriteToMainLog("Trace: '" + internetInfo.tracerouteToGoogle + "'", 0, true, true);

        }

        /// <summary>
        /// The first download warms up DNS and the connection and is not timed. The next gets
        /// downloads are timed together and averaged: with gets 3 and 450.4 ms in total, the result
        /// is 150.13, rounded to 150. Any exception is logged and -1 returned.
        /// </summary>
        public static int GetWebPage(string url, int gets)
        {
            int returnTime = -1;
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // Asking for gzip lets the server send compressed bodies. The bytes are only
                    // timed, never decompressed or read.
                    wc.Headers["Accept-Encoding"] = "gzip";

                    byte[] d = wc.DownloadData(url); //1st one not counted

                    Stopwatch sw = Stopwatch.StartNew();
                    int x = 0;
                    for (; x < gets; x++)
                        d = wc.DownloadData(url);
                    sw.Stop();
                    double msPerGet = sw.Elapsed.TotalMilliseconds / gets;
                    returnTime = (int)Math.Round(msPerGet, 0);
                }

            }
            catch (Exception ex)
            {
                NetworkDetective.WriteToMainLog("GetWebPage: " + ex.ToString(), 0, true, true);
            }
            finally { }
            return returnTime;
        }


        /// <summary>
        /// Runs a trace route to the destination address, returning a string to be added to the main 'ndf.txt' file outputted to the user's desktop.
        /// </summary>
        /// <param name="ipAddressOrHostName">
        /// The destination of the trace.
        /// </param>
        /// <process>Returns a string to be added to the main 'ndf.txt' file outputted to the user's desktop.</process>
        public static string Traceroute(string ipAddressOrHostName)
        {
            bool isValidIpAddress = MyUtility.IsValidIP(ipAddressOrHostName);
            // The first resolved address is the target for every probe; resolution failure throws
            // out of this method.
            IPAddress ipAddress = Dns.GetHostEntry(ipAddressOrHostName).AddressList[0];

            StringBuilder sb = new StringBuilder();

            using (Ping pingSender = new Ping())
            {
                PingOptions pingOptions = new PingOptions();
                Stopwatch pingTimer = new Stopwatch();
                byte[] pingBuffer = new byte[32];

                pingOptions.DontFragment = true;
                // Probes start at TTL 1 and go up by one per hop. Each router that drops an
                // expired probe reveals its address, up to maxHops of 30.
                pingOptions.Ttl = 1;

                int maxHops = 30;
                // An IP given directly gets a header without the bracketed address, since the name
                // and the address would be the same.
                if (isValidIpAddress)
                {
                    sb.AppendLine(String.Format("Tracing route to {0} over a maximum of {1} hops:", ipAddress, maxHops));
                }
                else
                {
                    sb.AppendLine(String.Format("Tracing route to {0} [{1}] over a maximum of {2} hops:", ipAddressOrHostName, ipAddress, maxHops));
                }
                sb.AppendLine();

                for (int hopCounter = 1; hopCounter < maxHops + 1; hopCounter++)
                {
                    pingTimer.Reset();
                    pingTimer.Start();
                    // Each probe waits up to 5000 ms. The time shown is the Stopwatch span around
                    // the whole Send call.
                    PingReply pingReply = pingSender.Send(ipAddress, 5000, new byte[32], pingOptions);
                    pingTimer.Stop();

                    string hopAddressOrHostName = "";
                    try
                    {
                        // A reverse lookup names the hop when possible; lookup errors are
                        // swallowed and the hop is shown by address alone.
                        IPHostEntry hopEntry = Dns.GetHostEntry(pingReply.Address);
                        if (hopEntry.HostName.Length > 0 && hopEntry.HostName != pingReply.Address.ToString())
                        {
                            hopAddressOrHostName = hopEntry.HostName;
                        }
                    }
                    catch { }

                    if (hopAddressOrHostName != "" && hopAddressOrHostName != pingReply.Address.ToString())
                    {
                        // A named hop is shown as "3<tab>12 ms<tab>name [address]", and an unnamed
                        // one drops the name and brackets.
                        sb.AppendLine(String.Format("{0}\t{1} ms\t{2} [{3}]", hopCounter, pingTimer.ElapsedMilliseconds, hopAddressOrHostName, pingReply.Address));
                    }
                    else
                    {
                        sb.AppendLine(String.Format("{0}\t{1} ms\t{2}", hopCounter, pingTimer.ElapsedMilliseconds, pingReply.Address));
                    }

                    // Success means the destination itself replied, so the trace stops before
                    // maxHops.
                    if (pingReply.Status == IPStatus.Success)
                    {
                        sb.AppendLine();
                        sb.AppendLine("Trace complete.");
                        break;
                    }

                    pingOptions.Ttl += 1;
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// Always writes internet.dat with whatever sections were built. Errors are logged at three
        /// levels, so one bad server entry does not drop the others or the file.
        /// </summary>
        public void InternetXmlToDisk()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement("internetAccess");

            try
            {
                if (NetworkDetective.getInternet)
                {
                    XmlElement elem = xmlDoc.CreateElement("msToGoogle");
                    root.AppendChild(elem);
                    XmlText text = xmlDoc.CreateTextNode(internetInfo.msToGoogle.ToString());
                    elem.AppendChild(text);

                    elem = xmlDoc.CreateElement("msToYahoo");
                    root.AppendChild(elem);
                    text = xmlDoc.CreateTextNode(internetInfo.msToYahoo.ToString());
                    elem.AppendChild(text);

                    elem = xmlDoc.CreateElement("tracerouteToGoogle");
                    root.AppendChild(elem);
                    // The trace goes into CDATA so its tabs and line breaks are kept as they are
                    // in the XML.
                    XmlCDataSection cdata = xmlDoc.CreateCDataSection(internetInfo.tracerouteToGoogle);
                    elem.AppendChild(cdata);
                    // The encoding happens after the CDATA node is built, so the XML gets plain
                    // text while the database row gets the base64 form.
                    internetInfo.tracerouteToGoogle = MyUtility.EncodeTo64(internetInfo.tracerouteToGoogle);
                    
                    NetworkDetective.ndfSql.ObjectToDatabase("internetAccess", (object)internetInfo);
                }

                if (NetworkDetective.getSpeedChecks)
                {
                    try
                    {
                        XmlElement elem = xmlDoc.CreateElement("ndts");
                        root.AppendChild(elem);
                        foreach (MyNdt ndt in ndtServerList)
                        {
                            try
                            {
                                XmlElement ndtElement = xmlDoc.CreateElement("ndt");
                                elem.AppendChild(ndtElement);
                                XmlElement elem2 = xmlDoc.CreateElement("ndtServer");
                                ndtElement.AppendChild(elem2);
                                XmlText text = xmlDoc.CreateTextNode(ndt.server);
                                elem2.AppendChild(text);
                                elem2 = xmlDoc.CreateElement("ndtLocation");
                                ndtElement.AppendChild(elem2);
                                text = xmlDoc.CreateTextNode(ndt.location);
                                elem2.AppendChild(text);
                                elem2 = xmlDoc.CreateElement("ndtOutput");
                                ndtElement.AppendChild(elem2);
                                XmlCDataSection cdata = xmlDoc.CreateCDataSection(ndt.output);
                                elem2.AppendChild(cdata);
                                elem2 = xmlDoc.CreateElement("ndtError");
                                ndtElement.AppendChild(elem2);
                                cdata = xmlDoc.CreateCDataSection(ndt.error);
                                elem2.AppendChild(cdata);

                                NetworkDetective.ndfSql.ObjectToDatabase("ndts", (object)ndt);
                            }
                            catch (Exception ex2)
                            {
                                NetworkDetective.WriteToMainLog(ex2.ToString(), 0, true, true);

                            }
                        }
                    }
                    catch (Exception ex3)
                    {
                        NetworkDetective.WriteToMainLog(ex3.ToString(), 0, true, true);

                    }

                }

            }
            catch (Exception ex)
            {
                NetworkDetective.WriteToMainLog(ex.ToString(), 0, true, true);
            }

            NetworkDetective.WriteData("ndf\\internet\\internet.dat", root.OuterXml);

        }


        public void TestFtp()
        {
            FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create("ftp://ftp.example/speedtest/test33.txt");
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = new NetworkCredential("speedtest-user", "<password>");
            // 1024 * 1024 * 5 gives 5,242,880 bytes, each set to 'a'.
            long size = 1024 * 1024 * 5;
            var data = new byte[size];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)'a';
            request.ContentLength = size;

            Stream requestStream = request.GetRequestStream();
            requestStream.Write(data, 0, data.Length);
            // The timer starts after the data is written, so it covers closing the stream and
            // getting the server's response.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Close the Request Stream before calling GetResponse
            requestStream.Close();

            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            sw.Stop();
            Console.WriteLine("Time: " + sw.Elapsed.Milliseconds + " ms");
            Console.WriteLine("Upload File Complete, status {0}", response.StatusDescription);
            response.Close();
            
        }


        /// <summary>
        /// Runs on the thread GetData starts. It launches the speed-test client with "-n
        /// &lt;server&gt;" from the current directory and reads all of stdout, then all of stderr.
        /// On any failure the exception message becomes the error. It always logs and signals
        /// _localDoneEvent, so GetData's wait ends without relying on the timeout.
        /// </summary>
        private void PerformeSpeedTest()
        {
            try
            {
                p = new Process();
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.FileName = "web100clt.exe";
                p.StartInfo.Arguments = "-n " + currentNdt.server;
                p.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
                p.Start();
                currentNdt.output = p.StandardOutput.ReadToEnd();
                currentNdt.error = p.StandardError.ReadToEnd();
            }
            catch (Exception ex)
            {
                currentNdt.error = ex.Message;
            }

            NetworkDetective.WriteToMainLog("NDT Output: " + currentNdt.output, 0, true, true);
            NetworkDetective.WriteToMainLog("NDT Error: " + currentNdt.error, 0, true, true);

            NetworkDetective.SafeSet(_localDoneEvent);
        }

        /// <summary>
        /// The server being tested right now. It is written by GetData before each thread start and
        /// filled in by PerformeSpeedTest.
        /// </summary>
        public static MyNdt currentNdt;


        /// <summary>
        /// Adds a server with its display location to ndtServerList; the results are filled in
        /// later through currentNdt.
        /// </summary>
        private void AddNdtServer(string server, string location)
        {
            MyNdt newNdt = new MyNdt();
            newNdt.server = server;
            newNdt.location = location;
            ndtServerList.Add(newNdt);
        }
    }
}
