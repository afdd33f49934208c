/*
 * Worker that repeatedly takes the next port entry from TestOutboundPorts, tests it against
 * SecurityDetective.externalServer and reports the result, until no entries remain or it is
 * stopped. Entries have the form number/protocol, such as "443/TCP". StartThread is the thread
 * body and sets DoneEvent when it finishes, also when cancelCollection ends it early. StopWork
 * may be called from another thread; the flag is read and written under lock(this).
 */
using System;

namespace SecurityDetectiveDll
{
    public class PortCheckThread
    {
        private int _threadId;
        private string _portToCheck;
        private System.Threading.ManualResetEvent _doneEvent;
        public System.Threading.ManualResetEvent DoneEvent
        {
            get { return _doneEvent; }
            set { _doneEvent = value; }
        }
        private bool _stopWork = false;
        public System.Threading.Thread mtThread;

        public PortCheckThread(int threadId)
        {
            _threadId = threadId;
            _doneEvent = new System.Threading.ManualResetEvent(false);
        }

        public void StartThread()
        {
            bool tryAgain = true;

            while (true)
            {
                if (SecurityDetective.cancelCollection)
                    break;

                // An empty string means no entries remain, and the loop ends after this pass.
                TestOutboundPorts.GetNextPort(ref _portToCheck);
                if (_portToCheck!="")
                {
                    DoWork();
                }
                else
                    tryAgain = false;

                
                lock(this)
                {
                    if(_stopWork)
                    {
                        tryAgain = false;
                    }
                }

                if (!tryAgain)
                {
                    break;
                }

                if (SecurityDetective.cancelCollection)
                    break;

                // Short pause between consecutive port checks.
                System.Threading.Thread.Sleep(250);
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

        public void DoWork()
        {
            bool isOpen = false;
            string proto = "";
            int port = 0;

            try
            {
                TestOutboundPorts.WriteToLog("Start of Port Check: " + _portToCheck);

                // Spaces are removed before splitting, so "443 / tcp" gives port 443 and protocol
                // "tcp". An entry without "/" throws, is logged, and is still reported with port 0
                // and an empty protocol.
                string[] arr = _portToCheck.Replace(" ", string.Empty).Split('/');
                proto = arr[1];
                port = 0;
                int.TryParse(arr[0], out port);

                lock (this)
                {
                    //check, if we were stopped while we were initializing
                    if (_stopWork)
                        return;
                }

                // The protocol comparison ignores case, and anything other than TCP is tested as
                // UDP.
                if (proto.ToUpper() == "TCP")
                    isOpen = TestOutboundPorts.CheckTcpPort(SecurityDetective.externalServer, port, "ack");
                else
                    isOpen = TestOutboundPorts.CheckUdpPort(SecurityDetective.externalServer, port, "ack");

                lock (this)
                {
                    //check, if we were stopped while we were working
                    if (_stopWork)
                        return;
                }

            }
            catch (Exception eX)
            {

                TestOutboundPorts.WriteToLog("PORT CHECK (" + _portToCheck + "): " + eX.ToString());

            }            

            TestOutboundPorts.WriteToLog("End of Port Check: " + _portToCheck + " (" + isOpen + ")");

            // Reached after success or a caught exception, with isOpen false in the failure case;
            // the early returns on StopWork skip this report.
            TestOutboundPorts.UpdateStatus(port, proto, isOpen);
            GC.Collect();

        }

    }
}
