/*
 * One entry of a share permission list: the account and the raw access mask and ACE type.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyTrustee
    {
        public string name = "";
        public string accessMask = "";
        public string aceType = "";
    }
}
