/*
 * Runs a worker loop that keeps taking a computer name from PreRunTestsControl, probes it, and
 * reports back through UpdateComputer. Each probe runs on its own background thread
 * so the worker can drop it when StopWork sets the shared stop flag. The worker checks that flag
 * every 200 ms while waiting on a probe and after each item. The probe pings first, then tries a
 * WMI connection to root\CIMV2, and tries the remote LocalMachine registry hive only if WMI fails.
 * DoneEvent is set once the loop exits, so a caller can call StopWork and then wait on it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Management;
using Microsoft.Win32;

namespace DataCollector
{
    public class TestWorkerThread
    {
        /// <summary>
        /// Computer under test, written by DoWork and read by TestComputer on the probe thread, so
        /// it must not change while a probe runs.
        /// </summary>
        private string name;
        private int _threadId;
        /// <summary>
        /// Created unsignalled and set only when DoWork returns.
        /// </summary>
        private ManualResetEvent _doneEvent;
        public Thread myThread;

        public ManualResetEvent DoneEvent
        {
            get { return _doneEvent; }
            set { _doneEvent = value; }
        }

        /// <summary>
        /// Stop flag shared by DoWork, TestComputerWrapper and TestComputer; set under lock by
        /// StopWork.
        /// </summary>
        private bool _stopWork = false;

        public TestWorkerThread(int threadId)
        {
            _threadId = threadId;
            _doneEvent = new ManualResetEvent(false);
        }

        // Wrapper method for use with thread pool.
        public void DoWork()
        {
            bool process = true;

            while (true)
            {
                // Cleared first so that an empty name after GetNextComputer means there is no
                // work; the loop then only checks the stop flag and sleeps.
                name = "";
                PreRunTestsControl.GetNextComputer(ref name);
                if (!String.IsNullOrEmpty(name))
                {
                    // Exceptions from the probe are swallowed. FinishedIp counts the addresses of
                    // the range walk, not computers, so it is not called here.
                    try
                    {
                        TestComputerWrapper();
                    }
                    catch
                    {
                    }
                }

                lock (this)
                {
                    if (_stopWork)
                    {
                        process = false;
                    }
                }
                if (!process)
                    break;

                // The 250 ms pause keeps an idle worker from spinning while no names are handed
                // out.
                Thread.Sleep(250);
            }

            _doneEvent.Set();
        }

        public void StopWork()
        {
            lock (this)
            {
                _stopWork = true;
            }
        }

        /// <summary>
        /// Starts TestComputer on a background thread, which does not keep the process alive, and
        /// waits for it while checking the stop flag every 200 ms. If a stop is requested while the
        /// probe is still running, the probe thread is aborted and any error from the abort is
        /// ignored.
        /// </summary>
        public void TestComputerWrapper()
        {
            Thread testThread = new Thread(new ThreadStart(TestComputer));
            testThread.IsBackground = true;
            testThread.Start();

            while (testThread.IsAlive)
            {
                if (_stopWork)
                    break;
                Thread.Sleep(200);
            }

            if (testThread.IsAlive)
            {
                try
                {
                    testThread.Abort();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets impersonation, privileges and packet privacy. Credentials are added only when both
        /// user and password are non-empty and forceSkipCreds is false. A user name that already
        /// contains a backslash is used as is; otherwise the domain is prefixed when set, so domain
        /// DOM and user admin give DOM\admin.
        /// </summary>
        static public ConnectionOptions GetConnectionOptionsForWmi(bool forceSkipCreds)
        {
            ConnectionOptions co = new ConnectionOptions();
            
            co.Impersonation = ImpersonationLevel.Impersonate;
            co.EnablePrivileges = true;
            co.Authentication = AuthenticationLevel.PacketPrivacy;

            if (!(PreRunTestsControl.credsUser != "" && PreRunTestsControl.credsPwd != "") || forceSkipCreds)
            {

            }
            else
            {
                if (PreRunTestsControl.credsUser.Contains("\\"))
                {
                    co.Username = PreRunTestsControl.credsUser;
                }
                else
                {
                    if (PreRunTestsControl.credsDomain != "")
                    {
                        co.Username = PreRunTestsControl.credsDomain + "\\" + PreRunTestsControl.credsUser;
                    }
                    else
                    {
                        co.Username = PreRunTestsControl.credsUser;
                    }
                }
                co.Password = PreRunTestsControl.credsPwd;
            }

            // In Seconds
            co.Timeout = new System.TimeSpan(0, 0, 10);

            return co;
        }

        // Try to get WMI scope objects for a given namespace path (i.e.: \\<computer_name\root\CIMV2).
        public static bool GetWmiScope(string path, ref ManagementScope ms, ref ConnectionOptions co, ref string errMsg)
        {
            // Connects with credentials first. If the error text mentions local connections,
            // meaning WMI rejected credentials for the local machine, it retries once without
            // them. Any other failure goes to errMsg with no retry, and the method returns true
            // only if a Connect succeeded.
            bool retrySkipCreds = false;
            bool success = false;
            errMsg = "";

            try
            {
                co = GetConnectionOptionsForWmi(false);
                ms = new ManagementScope(path, co);
                ms.Connect();
                success = true;
            }
            catch (Exception err)
            {
                if (err.Message.ToLower().Contains("for local connections"))
                    retrySkipCreds = true;
                else
                    errMsg = err.Message;
            }
            if (retrySkipCreds)
            {
                // Try again without creds

                try
                {

                    co = GetConnectionOptionsForWmi(true);
                    ms = new ManagementScope(path, co);
                    ms.Connect();
                    success = true;
                }
                catch (Exception err)
                {
                    errMsg = "After retrying without creds since on local machine, error: " + err.Message;
                }
            }
            return success;
        }

        /// <summary>
        /// Results are the strings yes, no or -. The WMI and registry tests run only when Ping
        /// returns something other than -1, and the registry result becomes - when WMI works
        /// because that test is then skipped.
        /// </summary>
        private void TestComputer()
        {
            string wmiMessage = "";
            string wmiWorking = "no";
            string regWorking = "no";
            string pingWorking = "no";
            string wmiErr = "";
            string regErr = "";
            long pingResponse;

            
            // PING it
            try
            {

                pingResponse = Utility.Network.NetUtilities.Ping(name);
                if (pingResponse != -1)
                    pingWorking = "yes";
            }
            catch
            {
            }

            if (pingWorking == "yes")
            {
                // WMI TEST
                ManagementScope ms = null;
                ConnectionOptions co = null;

                if (GetWmiScope("\\\\" + name + "\\root\\CIMV2", ref ms, ref co, ref wmiMessage))
                {
                    wmiWorking = "yes";
                    regWorking = "-";
                }
                else
                {
                    // Keeps only the text before the first "(Exception", so "Access is denied.
                    // (Exception from HRESULT ...)" becomes "Access is denied. ".
                    int p = wmiMessage.IndexOf("(Exception");
                    if (p == -1)
                        wmiErr = wmiMessage;
                    else
                        wmiErr = wmiMessage.Substring(0, p);
                }

                if (wmiWorking != "yes")
                {
                    // REG TEST
                    try
                    {
                        // This only tests whether the remote hive opens; no key is read.
                        RegistryKey regKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, name);
                        regKey.Close();
                        regWorking = "yes";
                    }
                    catch (Exception err)
                    {
                        regErr = err.Message;
                    }
                }

            }

            // These stop checks keep a probe the worker has abandoned from reporting after the
            // stop.
            if (_stopWork)
                return;

            if (_stopWork)
                return;

            // The WMI error comes first, then the registry error after "; ", giving for example
            // "WMI ERROR: x; REG ERROR: y".
            if (wmiErr != "")
                wmiMessage = "WMI ERROR: " + wmiErr;
            if (regErr != "")
            {
                if (wmiMessage == "")
                    wmiMessage = "REG ERROR: " + regErr;
                else
                    wmiMessage = wmiMessage + "; REG ERROR: " + regErr;
            }

            if (_stopWork)
                return;

            PreRunTestsControl.UpdateComputer(name, pingWorking, wmiWorking, regWorking, wmiMessage);
            
        }
    }
}
