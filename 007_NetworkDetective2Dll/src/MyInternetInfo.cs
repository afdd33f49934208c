/*
 * Page load times to the two test sites (-1 when the load failed) and the traceroute text.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyInternetInfo
    {
        public int msToGoogle = -1;
        public int msToYahoo = -1;
        public string tracerouteToGoogle = "";
    }
}
