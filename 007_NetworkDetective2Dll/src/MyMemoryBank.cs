/*
 * One memory bank; available is true for a free bank.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyMemoryBank
    {
        public string name = "";
        public string form = "";
        public string detail = "";
        public string size = "";
        public string speed = "";
        public bool available = false;
    }
}
