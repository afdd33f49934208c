/*
 * Run-wide options read by the collectors. skipComputerDnsLookup makes ComputerWorker leave the
 * IP addresses and DNS entries of a computer empty instead of asking DNS.
 */
namespace NetworkDetective2Dll
{
    public static class Globals
    {
        public class Options
        {
            public bool skipComputerDnsLookup = false;
        }

        public static Options options = new Options();
    }
}
