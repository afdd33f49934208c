/*
 * Holds an Exchange server's name, version and distinguished name; the constructor sets each to
 * empty so none is null.
 */
namespace NetworkDetective2Dll
{
    public class MyExchangeServer
    {
        public string name;
        public string version;
        public string distinguishedname;

        public MyExchangeServer()
        {
            name = "";
            version = "";
            distinguishedname = "";
        }
    }
}
