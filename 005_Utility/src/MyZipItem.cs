/*
 * Holds three public string fields for one item, each set to an empty string rather than null.
 */
namespace Utility
{
  public class MyZipItem
  {
    public string path;
    public string zipname;
    public string zippath;

    public MyZipItem()
    {
      path = "";
      zipname = "";
      zippath = "";
    }


  }
}
