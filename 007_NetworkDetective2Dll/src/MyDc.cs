/*
 * Holds a domain controller's name, forest and status, each set empty by the constructor.
 */
using System;

namespace NetworkDetective2Dll
{
    public class MyDc
    {
        public String name;
        public String forest;
        public String status;

        public MyDc()
        {
            name = "";
            forest = "";
            status = "";
        }
    }



}
