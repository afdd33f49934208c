/*
 * Holds one computer's access-test results and progress flags; it starts untested, not running,
 * with status queued for testing.
 */
namespace DataCollector
{
    public class ComputerStatus
    {
        public string name = "";
        public string wmiAccess = "";
        public string registryAccess = "";
        public string fullAccess = "";
        public string status = "queued for testing";
        public string information = "";
        public bool tested = false;
        public bool testRunning = false;
    }
}
