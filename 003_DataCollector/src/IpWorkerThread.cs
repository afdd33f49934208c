/*
 * Address worker of the pre-run tests: takes addresses from PreRunTestsControl.GetNextIP, pings
 * each one and adds the computers that answer (every address when pingableOnly is false) under
 * their DNS name, or the address when no name resolves. FinishedIp is called once per address
 * handed out, as DoRange waits on that count.
 */
using System;
using System.Net;
using System.Threading;
using DataCollector;
using Utility.Network;

namespace Utility.DomainScanner
{
    public class IpWorkerThread
    {
        /// <summary>
        /// Set by PreTestForm.SetIpRangeList for all workers.
        /// </summary>
        public static bool pingableOnly = true;
        public Thread myThread;
        private int _threadId;
        private bool _stopWork = false;

        public IpWorkerThread(int threadId)
        {
            _threadId = threadId;
        }

        public void DoWork()
        {
            while (!_stopWork)
            {
                string ip = "";
                PreRunTestsControl.GetNextIP(ref ip);
                if (ip == "")
                {
                    Thread.Sleep(250);
                    continue;
                }
                try
                {
                    TestIp(ip);
                }
                catch
                {
                }
                PreRunTestsControl.FinishedIp();
            }
        }

        public void StopWork()
        {
            _stopWork = true;
        }

        private static void TestIp(string ip)
        {
            if (pingableOnly && NetUtilities.Ping(ip) == -1) return;

            // The short host name matches the names the directory scan adds.
            string name = ip;
            try
            {
                string host = Dns.GetHostEntry(ip).HostName;
                if (!IPAddress.TryParse(host, out _)) name = host.Split('.')[0];
            }
            catch
            {
            }
            PreRunTestsControl.AddComputer(name, ip);
        }
    }
}
