/*
 * Holds one security product's name, type, enabled and up-to-date flags and executable path,
 * starting from empty and false values.
 */
using System;
using System.Management;
using Utility;
using System.Xml.XPath;

namespace NetworkDetective2Dll
{
    public class MySecurityCenter
    {
        public string Name = "";
        public string Type = "";
        public bool IsEnabled = false;
        public bool UpToDate = false;
        public string ExePath = "";
        public MySecurityCenter()
        {
        }
    }
}
