/*
 * Groups DNS results into lists of MyDnsA, MyDnsC and name-server strings; the constructor creates
 * all three lists, so callers can add without null checks.
 */
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyDnsFull
    {
        public List<MyDnsA> aList;
        public List<MyDnsC> cList;
        public List<string> nsList;

        public MyDnsFull()
        {
            aList = new List<MyDnsA>();
            cList = new List<MyDnsC>();
            nsList = new List<string>();
        }
    }
}
