/*
 * One printer: its share and driver details from AD or WMI, and the alert texts its status
 * reported.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyPrinter
    {
        public string comment = "";
        public string description = "";
        public string location = "";
        public string manufacturer = "";
        public string model = "";
        public string modelNumber = "";
        public string name = "";
        public string server = "";
        public string shareName = "";
        public string attributes = "";
        public string portName = "";
        public List<string> alertList = new List<string>();
    }
}
