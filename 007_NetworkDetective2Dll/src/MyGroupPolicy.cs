/*
 * Holds five string fields, all set to empty by the constructor so none is null until it is
 * assigned.
 */
namespace NetworkDetective2Dll
{
  public class MyGroupPolicy
  {
    public string displayname;
    public string whencreated;
    public string gpcfilesyspath;
    public string adspath;
    public string guid;

    public MyGroupPolicy()
    {
      displayname = "";
      whencreated = "";
      gpcfilesyspath = "";
      adspath = "";
      guid = "";
    }
  }
}
