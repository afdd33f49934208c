/*
 * Stores the executable's directory in NdSettings.cwd. If any argument is -v, it writes the
 * version to a text file and exits; otherwise it opens the main form.
 */
using System;
using System.Windows.Forms;

namespace DataCollector
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            NdSettings.cwd = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            foreach (string arg in args)
            {
                if (arg == "-v")
                {
                    // The file name is relative, so the file is written to the process's current
                    // directory.
                    System.IO.File.WriteAllText("NetworkDetectiveDataCollector.txt", "version: " + Version.version);
                    System.Environment.Exit(0);
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new MainForm());
        }
    }
}
