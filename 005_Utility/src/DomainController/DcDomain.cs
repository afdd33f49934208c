/*
 * Holds a domain name and its ouList of strings, both empty when constructed.
 */
using System.Collections.Generic;
using System.DirectoryServices;

namespace Utility.DomainController
{
  public class DcDomain
  {
    public string domainName = "";
    public List<string> ouList = new List<string>();

    public DcDomain()
    {
    }
  }
}
