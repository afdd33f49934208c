/*
 * Example for the merger dialog of NetworkDetectiveHelper: opens MergerMainForm on the collector
 * archive (.ndf and .cdf files in one zip) named on the command line, with a temp folder (the second
 * argument, else MergerExample under the system temp folder), and prints how the dialog ended.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NetworkDetectiveHelper.Merger;

namespace MergerExample
{
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: MergerExample.exe <archive.zip> [tmpDir]");
                return 1;
            }
            string tmpDir = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "MergerExample");

            using (MergerMainForm form = new MergerMainForm(args[0], tmpDir))
            {
                DialogResult result = form.ShowDialog();
                Console.WriteLine("DialogResult: " + result);
                Console.WriteLine("errorList (" + form.errorList.Count + "):");
                foreach (string s in form.errorList) Console.WriteLine("  " + s);
                Console.WriteLine("skipList: " + string.Join(", ", form.skipList.ToArray()));
                Console.WriteLine("skipListFiles: " + string.Join(", ", form.skipListFiles.ToArray()));
            }
            return 0;
        }
    }
}
