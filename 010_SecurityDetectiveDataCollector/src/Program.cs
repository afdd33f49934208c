/*
 * Copies the command-line arguments into a list and passes it, with the executable's folder, to
 * SecurityDetective.Run.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using SecurityDetectiveDll;

namespace SecurityDetectiveDataCollector
{
    class Program
    {
        static void Main(string[] args)
        {
            List<string> parg = new List<string>(args);
            // Taken from the executable's path rather than the working directory, so it stays the
            // same wherever the program is launched from.
            string localPath =  Path.GetDirectoryName(Application.ExecutablePath);

            SecurityDetective.Run(parg, localPath);
        }
    }
}
