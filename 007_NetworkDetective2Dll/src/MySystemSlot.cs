/*
 * One system slot of Win32_SystemSlot.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MySystemSlot
    {
        public string name = "";
        public string slot = "";
        public string status = "";
        public string usage = "";
    }
}
