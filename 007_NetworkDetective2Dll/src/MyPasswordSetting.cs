/*
 * One fine-grained password settings object and the DNs it applies to.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyPasswordSetting
    {
        public string name = "";
        public string distinguishedname = "";
        public string maximumpasswordage = "";
        public List<string> appliesTo = new List<string>();
    }
}
