/*
 * Operating system values of Win32_OperatingSystem; their names differ from ComputerWorker
 * fields because both go into one computers row.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyOs
    {
        public string caption = "";
        public string dep = "";
        public string depAvailable = "";
        public string installDate = "";
        public string lastBootUpTime = "";
        public string manufacturer = "";
        public string osArchitecture = "";
        public string osVersion = "";
        public string paeEnabled = "";
        public string systemDir = "";
        public string virtualMemory = "";
        public string windowsDir = "";
    }
}
