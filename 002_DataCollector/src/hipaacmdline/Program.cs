/*
 * Passes the command-line arguments unchanged to CollectionManager, which starts the requested
 * collection jobs.
 */
using DataCollector;

namespace hipaacmdline
{
    class Program
    {
        static void Main(string[] args)
        {
            CollectionManager.StartCollectionsFromCmdLine(args, true);
        }
    }
}
