/*
 * Holds a last-login date, source and user, all defaulting to empty.
 */
namespace NetworkDetectiveHelper.Merger.macos
{
    public class MacLastLogin
    {
        public string date = "";
        public string loginFrom = "";
        public string user = "";
    }
}
