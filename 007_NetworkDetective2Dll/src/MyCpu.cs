/*
 * One processor: name, tag (CPU0, CPU1, ...), cores, clock speed and architecture.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyCpu
    {
        public string name = "";
        public string tag = "";
        public string cores = "";
        public string maxClockSpeed = "";
        public string architecture = "";
    }
}
