/*
 * Holds the version string that both -v and -vf print.
 */
using System;

namespace DataCollector
{
    public static class Version
    {
        public static string version = "2.0.1052";
    }
}
