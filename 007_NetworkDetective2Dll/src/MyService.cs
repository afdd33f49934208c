/*
 * Holds one service's name, display name, start name, start mode and started flag as strings.
 */
using System;

namespace NetworkDetective2Dll
{
    public class MyService
    {
        public String name = "";
        public String displayName = "";
        public String startName = "";
        public String startMode = "";
        public String started = "";
    }
}
