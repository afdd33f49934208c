/*
 * Holds a time server's name and IP address as strings that the constructor sets empty.
 */
using System;

namespace NetworkDetective2Dll
{
    public class MyTimeServer
    {
        public String name;
        public String ip;

        public MyTimeServer()
        {
            name = "";
            ip = "";
        }
    }
}
