using Utility;

namespace NetworkDetectiveHelper
{
    /// <summary>
    /// The string helpers under the name the Mac parser uses; they are MyUtility's.
    /// </summary>
    public static class NdHelper
    {
        public static string GetStringBetween(string s, string start, string end)
        {
            return MyUtility.GetStringBetween(s, start, end);
        }

        public static string GetStringAfter(string s, string marker)
        {
            return MyUtility.GetStringAfter(s, marker);
        }

        public static string GetStringBefore(string s, string marker)
        {
            return MyUtility.GetStringBefore(s, marker);
        }
    }
}
