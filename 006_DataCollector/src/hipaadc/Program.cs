/*
 * Runs a local network collection and a security collection at the same time on two background
 * threads, waits for both, then packs their result files into one .hdf archive in an output
 * folder. Main stores the executable directory, the comment and the output base name in static
 * fields before starting either thread, because both workers and BuildPackage read them. The
 * version flags print and return before any folder is made or any scan starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Utility;

namespace hipaadc
{
    class Program
    {
        /// <summary>
        /// Executable's directory, passed to both collectors as their working location.
        /// </summary>
        private static string cwd = "";
        /// <summary>
        /// Shared base name that both collectors receive and from which BuildPackage derives the
        /// three input file names and the archive name, so it must be set before either thread
        /// starts.
        /// </summary>
        private static string outbase = "";
        private static string comment = "";
        private static List<string> cmdArgs;

        private static System.Threading.Thread ldcThread;
        private static System.Threading.Thread sdcThread;

        static void Main(string[] args)
        {
            //get executables cwd
            cwd = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            List<string> arglist = new List<string>(args);
            cmdArgs = arglist;

            //version number
            if (MyUtility.ArgHave(arglist, "-v"))
            {
                Console.WriteLine(DataCollector.Version.version);
                return;
            }
            if (MyUtility.ArgHave(arglist, "-vf")) //verbose
            {
                Console.WriteLine("version: " + DataCollector.Version.version);
                return;
            }

            // the collectors change to the exe folder, where the package is then made
            Directory.SetCurrentDirectory(cwd);
            //create output directory
            MyUtility.CreateDir("output");

            // Without -comment, the current empty string is passed as the fallback.
            comment = MyUtility.ArgGetString(arglist, "-comment", comment);

            outbase = NetworkDetective2Dll.NetworkDetective.GetLocalRunOutbase();

            //start local network detective collection
            Console.WriteLine("Local data collection thread started.");
            ldcThread = new System.Threading.Thread(StartLdcCollection);
            // As background threads, these would not keep the process alive on their own, so Main
            // keeps it running by polling below.
            ldcThread.IsBackground = true;
            ldcThread.Start();

            //start security detective collection
            Console.WriteLine("Security data collection thread started.");
            sdcThread = new System.Threading.Thread(StartSdcCollection);
            sdcThread.IsBackground = true;
            sdcThread.Start();

            System.Console.WriteLine("Waiting on both threads to finish...");

            //wait until both threads are finish
            System.Threading.Thread.Sleep(2000);
            // Each flag records whether that thread's finish message has already been printed, so
            // each message prints only once.
            bool ldcReported = false;
            bool sdcReported = false;
            while (ldcThread.IsAlive || sdcThread.IsAlive)
            {
                if (!ldcThread.IsAlive && !ldcReported)
                {
                    ldcReported = true;
                    System.Console.WriteLine("Local data collection thread finished.");
                    if (!sdcReported)
                        System.Console.WriteLine("Waiting on security thread to finish...");
                }
                if (!sdcThread.IsAlive && !sdcReported)
                {
                    sdcReported = true;
                    System.Console.WriteLine("Security data collection thread finished.");
                    if (!ldcReported)
                        System.Console.WriteLine("Waiting on local data collection thread to finish...");
                }
                // Re-checks both threads every half second until neither is alive.
                System.Threading.Thread.Sleep(500);
            }
            // If both threads end before the first check, for example during the two-second sleep,
            // the loop body never runs and these lines print both messages.
            if (!ldcReported)
                System.Console.WriteLine("Local data collection thread finished.");
            if (!sdcReported)
                System.Console.WriteLine("Security data collection thread finished.");
            //take all 3 outbases and zip them into one .hdf
            //(hipaa data format)
            BuildPackage();

            System.Console.WriteLine("Collection finished.");
        }

        //for local data collector
        private static void StartLdcCollection()
        {
            NetworkDetective2Dll.NetworkDetective.RunLocal(cwd, "", outbase, comment, true);
        }

        //for security detective
        private static void StartSdcCollection()
        {
            // Passed as command-line style flags, with -sdfbase followed by outbase so the
            // security output uses the shared base name.
            List<string> arglist = new List<string>();
            arglist.Add("-testports");
            arglist.Add("-testurls");
            arglist.Add("-wifi");
            arglist.Add("-policies");
            arglist.Add("-screensaver");
            arglist.Add("-usb");
            arglist.Add("-nozip");
            arglist.Add("-sdfbase");
            arglist.Add(outbase);
            // the command line follows: its -comment, and the security switches (-portserver, -urls ...)
            arglist.AddRange(cmdArgs);

            SecurityDetectiveDll.SecurityDetective.Run(arglist, cwd);
        }

        private static void BuildPackage()
        {
            Console.WriteLine("Generating final collection package.");
            List<string> filelist = new List<string>();
            // Expects outbase with the .cdf, .sdf and .wdf extensions to exist in the current
            // directory once both threads have ended.
            filelist.Add(outbase + ".cdf");
            filelist.Add(outbase + ".sdf");
            filelist.Add(outbase + ".wdf");

            // Relative to the process's current directory, the exe folder like the folder created
            // in Main; for example, base name X gives output\X.hdf.
            string output = Path.Combine("output", outbase + ".hdf");

            Zip.Compress(output, filelist, "ziptmp");
        }
    }
}
