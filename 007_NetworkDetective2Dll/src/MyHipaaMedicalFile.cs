/*
 * A document found by its extension whose path matched one of the medical patterns.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyHipaaMedicalFile
    {
        public string filename = "";
        public string matchingExtension = "";
        public string matchingRegex = "";
    }
}
