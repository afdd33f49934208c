/*
 * One worker of the AD computer collection. It takes computers from Domains.GetNextComputer until
 * none are left (or the run is stopped), collects each (ComputerWorker.GetData on its own thread,
 * so StopWork can end a computer that hangs), writes it to ndf and the database, adds it to the
 * current domain's computer list and counts it on the AD status bar. With -skipadcomputers the
 * computers are recorded from AD only, without asking them. DoneEvent is set at the end.
 */
using System;
using System.Threading;

namespace NetworkDetective2Dll
{
    public class ComputerThread
    {
        private int id;
        private bool stop = false;
        private Thread workThread = null;
        private ManualResetEvent _doneEvent = new ManualResetEvent(false);

        public ManualResetEvent DoneEvent { get { return _doneEvent; } }

        public ComputerThread(int id)
        {
            this.id = id;
        }

        public void StopWork()
        {
            stop = true;
            NetworkDetective.CleanThreadAbort(workThread);
        }

        public void StartThread()
        {
            try
            {
                ComputerWorker cw = null;
                while (!stop)
                {
                    Domains.GetNextComputer(ref cw);
                    if (cw == null)
                        break;
                    if (!NetworkDetective.skipAdComputers)
                    {
                        NetworkDetective.WriteToMainLog("Computer thread " + id + ": " + cw.Name, 0, true, true);
                        ComputerWorker worker = cw;
                        workThread = new Thread(worker.GetData);
                        workThread.IsBackground = true;
                        workThread.Start();
                        while (!worker._localDoneEvent.WaitOne(250, false))
                        {
                            if (stop || NetworkDetective.cancelCollection)
                            {
                                NetworkDetective.CleanThreadAbort(workThread);
                                break;
                            }
                        }
                    }
                    Domains.ComputerXmlToDisk(cw, "computer");
                    NetworkDetective.ndfSql.ComputerToDatabase(cw);
                    lock (Domains.currentDomain.computerList)
                        Domains.currentDomain.computerList.Add(cw);
                    Domains.UpdateAdStatusBar();
                }
            }
            catch (Exception ex)
            {
                NetworkDetective.WriteToMainLog("Computer thread " + id + ": " + ex.ToString(), 0, true, true);
            }
            NetworkDetective.SafeSet(_doneEvent);
        }
    }
}
