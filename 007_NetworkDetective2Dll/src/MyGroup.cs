/*
 * One AD group with its members, raw and reduced to common names.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyGroup
    {
        public string name = "";
        public string ou = "";
        public string type = "";
        public string objectSid = "";
        public string members = "";
        public string membersRaw = "";
    }
}
