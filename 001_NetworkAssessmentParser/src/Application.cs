/*
 * Holds an application name and version; it defines no keys, so any two non-null entries compare
 * equal.
 */
using System;

namespace NetworkAssessmentParser
{
    public class Application : Diffable
    {
        private string name;
        private string version;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
    }
}
