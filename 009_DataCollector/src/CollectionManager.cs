/*
 * Runs up to three data collections from a command-line run file and bundles their output into one
 * archive. StartCollectionsFromCmdLine reads the run file, derives the wanted collections from
 * -scantype and hands off to StartCollections. StartCollections starts one background thread per
 * wanted collection and a one-second timer that refreshes the shared status under a lock. The
 * caller then polls GetCollectionStatus until every thread has ended, zips the results with
 * FinalZipAndCopy and calls StopEverything. All state is static, so a second run would replace the
 * first run's threads and flags, and GetCollectionStatus needs StartCollections to have created
 * the threads first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using Utility;

using NetworkDetective2Dll;
using SecurityDetectiveDll;
using System.Timers;

namespace DataCollector {
    /// <summary>
    /// Running flags report whether each collection thread is still alive; Wanted flags record
    /// which collections the run asked for.
    /// </summary>
    public class CollectionStatus {
        public bool ndcRunning = false;
        public bool ldcRunning = false;
        public bool sdcRunning = false;

        public bool ndcWanted = false;
        public bool ldcWanted = false;
        public bool sdcWanted = false;
    }

    public static class CollectionManager {
        #region -----===== OBJECTS =====-----
        /// <summary>
        /// Recreated on every StartCollections call; a thread that was never started reports
        /// IsAlive as false, so unwanted collections count as finished.
        /// </summary>
        private static Thread ndcThread;
        private static Thread ldcThread;
        private static Thread sdcThread;
        #endregion

        #region -----===== VARIABLES =====-----

        /// <summary>
        /// Argument lists handed to the network and security collectors; each holds just -file and
        /// the run file path.
        /// </summary>
        private static List<string> ndfFlags = new List<string>();
        private static List<string> sdfFlags = new List<string>();

        private static string runFile = "";
        private static string comment = "";
        /// <summary>
        /// Copied from StartCollections' arguments for the thread entry points, which take no
        /// parameters.
        /// </summary>
        private static bool forHipaa = false;

        private static CollectionStatus collectionStatus = new CollectionStatus();
        #endregion


        #region -----===== TIMER (collection status) =====-----
        /// <summary>
        /// Fires on a thread-pool thread every second; SetCollectionStatus locks collectionStatus
        /// because GetCollectionStatus reads it from the polling thread.
        /// </summary>
        private static System.Timers.Timer statusTimer;

        private static void statusTimer_Tick(object sender, EventArgs e) {
            SetCollectionStatus();
        } // method: timer.tick
        /// <summary>
        /// Any exception while reading thread state is swallowed, leaving the previous flags in
        /// place.
        /// </summary>
        private static void SetCollectionStatus() {
            lock (collectionStatus) {
                try {
                    collectionStatus.ldcRunning = ldcThread.IsAlive;
                    collectionStatus.ndcRunning = ndcThread.IsAlive;
                    collectionStatus.sdcRunning = sdcThread.IsAlive;
                } catch {
                }
            } // lock
        } // method : SetCollectionStatus
        /// <summary>
        /// Returns a new snapshot instead of the shared object, with the running flags read live
        /// from the threads. When none of the three threads is alive, the status timer is stopped,
        /// so the first call after completion also ends the background refresh.
        /// </summary>
        public static CollectionStatus GetCollectionStatus() {
            CollectionStatus retval = new CollectionStatus();

            lock (collectionStatus) {
                retval.ldcRunning = ldcThread.IsAlive;
                retval.ndcRunning = ndcThread.IsAlive;
                retval.sdcRunning = sdcThread.IsAlive;

                retval.ndcWanted = collectionStatus.ndcWanted;
                retval.ldcWanted = collectionStatus.ldcWanted;
                retval.sdcWanted = collectionStatus.sdcWanted;

                if (!ndcThread.IsAlive && !ldcThread.IsAlive && !sdcThread.IsAlive) {
                    statusTimer.Stop();
                }
            } // lock

            return retval;
        } // method: GetCollectionStatus
        #endregion

        public static void StartCollectionsFromCmdLine(string[] args) {
            StartCollectionsFromCmdLine(args, false);
        }
        /// <summary>
        /// The run file is read line by line as an argument list, so options such as -scantype and
        /// -outdir use the same flag syntax as the command line.
        /// </summary>
        public static void StartCollectionsFromCmdLine(string[] args, bool forHipaa) {
            NdSettings.cwd = Path.GetDirectoryName(Application.ExecutablePath);

            // .-v
            if (MyUtility.ArgHave(args, "-v")) {
                // -v only prints the version and starts no collection.
                Console.WriteLine(Version.version);
                return; ;
            }

            // -file is tried first and -f second; a missing or non-existent run file ends the
            // method with a console message.
            string runFile = MyUtility.ArgGetString(args, "-file", "");
            if (runFile == "") runFile = MyUtility.ArgGetString(args, "-f", "");
            if (runFile == "") {
                Console.WriteLine("Missing -file <runfile> parameter.");
                return;
            }

            if (!File.Exists(runFile)) {
                Console.WriteLine("Run file '" + runFile + "' does not exist.");
                return;
            }
            // the collectors read it after changing to the exe folder
            runFile = Path.GetFullPath(runFile);

            string[] runFileArgs = File.ReadAllLines(runFile);

            #region -----===== PARAMETERS =====-----
            // -scantype: ndc, ldc, sdcnet
            string scanType = MyUtility.ArgGetString(runFileArgs, "-scantype", "").ToLower();
            // Matching is by substring. -scantype sdcnet contains both sdcnet and sdc, so it runs
            // the network and security collections; ndc,ldc runs the network and local ones.
            bool runNdc = (scanType.Contains("ndc") || scanType.Contains("sdcnet"));
            bool runLdc = (scanType.Contains("ldc"));
            bool runSdc = (scanType.Contains("sdc"));


            // -comment
            string runComment = MyUtility.ArgGetString(runFileArgs, "-comment", "");


            // -outbase: if empty, use: NetworkDetective-yyyyMMdd
            string outbase = MyUtility.ArgGetString(runFileArgs, "-outbase", "");


            // -outdir is the output folder to place the data collection into
            string outfolder = MyUtility.ArgGetString(runFileArgs, "-outdir", "");

            // .localname
            string localname = NetworkDetective2Dll.NetworkDetective.GetLocalRunOutbase();
            #endregion


            // Without -outbase the archive is named NetworkDetective- followed by today's date as
            // yyyyMMdd.
            if (outbase == "") {
                string now = String.Format("{0:yyyyMMdd}", System.DateTime.Now);
                outbase = "NetworkDetective-" + now; // NetworkDetective-yyyyMMdd
            }

            StartCollections(runNdc, runLdc, runSdc, runFile, runComment, forHipaa);


            // wait for data collection to finish
            
            while (true) {
                // Polls once a second until no collection thread is alive, then packages the
                // results and stops everything before returning.
                CollectionStatus cs = CollectionManager.GetCollectionStatus();
                if (!cs.ndcRunning && !cs.ldcRunning && !cs.sdcRunning) {
                    FinalZipAndCopy(outfolder, outbase, localname, runNdc, runLdc, runSdc, forHipaa);
                    StopEverything();
                    return;
                } else {
                    Thread.Sleep(1000);
                }
            } // while not done  
        } // method: StartCollectionsFromCmdLine

        /// <summary>
        /// Creates all three threads every time but starts only the wanted ones. They are
        /// background threads, so they do not keep the process alive after the main thread returns.
        /// </summary>
        public static void StartCollections(bool runNdc, bool runLdc, bool runSdc, string runFileName, string runComment, bool runForHipaa) {
            ndcThread = new Thread(StartNdcCollection);
            ndcThread.IsBackground = true;

            ldcThread = new Thread(StartLdcCollection);
            ldcThread.IsBackground = true;

            sdcThread = new Thread(StartSdcCollection);
            sdcThread.IsBackground = true;

            statusTimer = new System.Timers.Timer(1000);
            statusTimer.Elapsed += new ElapsedEventHandler(statusTimer_Tick);
            statusTimer.AutoReset = true;

            collectionStatus.ndcWanted = runNdc;
            collectionStatus.ldcWanted = runLdc;
            collectionStatus.sdcWanted = runSdc;
            runFile = runFileName;
            comment = runComment;
            forHipaa = runForHipaa;

            if (collectionStatus.ndcWanted) {
                ndfFlags.Clear();
                ndfFlags.Add("-file");
                ndfFlags.Add(runFile);
                ndcThread.Start();
            } // if ndc wanted

            if (collectionStatus.ldcWanted) {
                ldcThread.Start();
            } // if ldc wanted

            if (collectionStatus.sdcWanted) {
                sdfFlags.Clear();
                sdfFlags.Add("-file");
                sdfFlags.Add(runFile);
                sdcThread.Start();
            } // if sdc wanted

            // Refreshes the status once before the timer starts, so it is current without waiting
            // for the first one-second tick.
            SetCollectionStatus(); // right now
            statusTimer.Enabled = true; // start async check to refresh collection status every 1 seconds
            statusTimer.Start();
        } // method: StartCollections

        private static void StartNdcCollection() {
            try {
                // Exceptions from the network collector are printed to the console instead of
                // ending the process.
                NetworkDetective.Run(ndfFlags, NdSettings.cwd);
            } catch (Exception ex) {
                Console.WriteLine(ex.ToString());
            }
        } // method: StartNdcCollection
        private static void StartLdcCollection() {
            try {
                NetworkDetective.RunLocal(NdSettings.cwd, "", "", comment, forHipaa);
            } catch (Exception ex) {
                Console.WriteLine(ex.ToString());
            }
        } // method: StartLdcCollection
        private static void StartSdcCollection() {
            try {
                SecurityDetective.Run(sdfFlags, NdSettings.cwd);
            } catch (Exception ex) {
                Console.WriteLine(ex.ToString());
            }
        } // method: StartSdcCollection

 
        /// <summary>
        /// For each thread still running, asks the matching library to stop and then aborts the
        /// thread; the local collection has no stop call and is only aborted. Every failure here is
        /// ignored.
        /// </summary>
        public static void StopEverything() {
            try {
                if (ndcThread != null && ndcThread.IsAlive) {
                    NetworkDetective.StopEverything();
                    try { ndcThread.Abort(); } catch { }
                }

                if (ldcThread != null && ldcThread.IsAlive) {
                    try { ldcThread.Abort(); } catch { }
                }

                if (sdcThread != null && sdcThread.IsAlive) {
                    SecurityDetective.StopEverything();
                    try { sdcThread.Abort(); } catch { }
                }
            } catch {
            }
        } // method: StopEverything

        // put 'em all together...
        public static void FinalZipAndCopy(string outfolder, string outbase, string localname, bool ndc, bool ldc, bool sdc, bool forHipaa) {
            string ndfName = "";
            List<string> sources = new List<string>();


            // final drop location is outfolder\outbase with .hdf (HIPAA) or .zip extension; without
            // an outfolder the current folder, where the network collector writes its .ndf
            string abFolderFileName = Path.Combine(outfolder, outbase);
            // Adds the extension only when the name does not already end with it, compared
            // case-insensitively, so an outbase of scan1.ZIP is kept as given.
            if (forHipaa) {
                if (!abFolderFileName.ToLower().EndsWith(".hdf")) abFolderFileName += ".hdf";
            } else {
                if (!abFolderFileName.ToLower().EndsWith(".zip")) abFolderFileName += ".zip";
            }
            // Strips the four-character extension just ensured. With outfolder C:\out and outbase
            // scan1, the archive is C:\out\scan1.zip and the network file C:\out\scan1.ndf; HIPAA
            // mode gives C:\out\scan1.hdf with the same .ndf.
            ndfName = abFolderFileName.Substring(0, abFolderFileName.Length - 4) + ".ndf";


            // .*.ndf/.*.cdf/.*.sdf/.*.wdf => .zip
            sources.Clear();
            // The .ndf is included only for a network run, and .cdf/.sdf only for local and
            // security runs; the .wdf named after the local run comes with a security run, which
            // makes it (an older one left in the folder is not packed into other runs).
            if (ndc) sources.Add(ndfName);
            if (ldc) sources.Add(localname + ".cdf");
            if (sdc) sources.Add(localname + ".sdf");
            if (sdc) sources.Add(localname + ".wdf");
            // ZIP AND DELETE

            Utility.Zip.Compress(abFolderFileName, sources, "ziptmp");
            // Only the network file is removed, and only once the archive holds it (Compress
            // deletes an old archive first and throws when the new one cannot be written); the
            // local .cdf, .sdf and .wdf files are left in place.
            if (File.Exists(abFolderFileName)) File.Delete(ndfName);
        } // method: FinalZipAndCopy


    } // class: CollectionManager
} // namespace: DataCollector
