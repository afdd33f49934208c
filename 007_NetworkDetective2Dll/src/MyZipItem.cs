/*
 * Holds a path, zip name and zip path as strings that the constructor sets empty.
 */
using System;

namespace NetworkDetective2Dll
{
    public class MyZipItem
    {
        public String path;
        public String zipname;
        public String zippath;

        public MyZipItem()
        {
            path = "";
            zipname = "";
            zippath = "";
        }
    }
}
