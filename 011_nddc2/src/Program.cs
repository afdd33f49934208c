/*
 * Copies the command-line arguments into a list and passes them, with the executable's folder, to
 * NetworkDetective.Run.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using NetworkDetective2Dll;

namespace nddc2 {
    class Program {
        static void Main(string[] args) {
            List<string> argv = new List<string>(args);
            // Taken from the executable's path, so it does not depend on the working directory.
            string procDir = Path.GetDirectoryName(Application.ExecutablePath);

            NetworkDetective.Run(argv, procDir);
        }
    }
}
