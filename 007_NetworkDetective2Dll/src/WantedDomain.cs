/*
 * A domain named by -adous with the OU paths wanted in it, both lower-case, in the top-down
 * slash form Domains.WantedOu compares (for example east/desk).
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class WantedDomain
    {
        public string domainName = "";
        public List<string> ouList = new List<string>();
    }
}
