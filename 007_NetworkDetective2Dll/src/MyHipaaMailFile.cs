/*
 * A mail file found by its extension in the HIPAA file search.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyHipaaMailFile
    {
        public string filename = "";
        public string matchingExtension = "";
    }
}
