/*
 * Plain holder of two strings, both starting empty, not null.
 */
namespace NetworkDetectiveHelper.Merger.macos
{
    public class MacDiagnostics
    {
        public string lastRun = "";
        public string result = "";
    }
}
