/*
 * Holds four string fields (server, location, output, error), each starting empty.
 */
namespace NetworkDetective2Dll
{
  public class MyNdt
  {
    public string server = "";
    public string location = "";
    public string output = "";
    public string error = "";
  }
}
