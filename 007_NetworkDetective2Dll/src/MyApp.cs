/*
 * One installed application from the Uninstall registry keys.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyApp
    {
        public string name = "";
        public string version = "";
        public string systemComponent = "";
    }
}
