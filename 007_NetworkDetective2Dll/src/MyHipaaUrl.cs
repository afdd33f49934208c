/*
 * Records a URL with its browser, file name and the regex it matched.
 */
namespace NetworkDetective2Dll
{
    public class MyHipaaUrl
    {
        public string url = "";
        public string browser = "";
        public string filename = "";
        public string matchingRegex = "";
    }
}
