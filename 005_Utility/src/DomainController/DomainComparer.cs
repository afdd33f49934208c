/*
 * Orders DcDomain objects by domainName with culture-sensitive String.Compare; any exception, such
 * as a null argument, yields 0.
 */
using System;
using System.Collections.Generic;

namespace Utility.DomainController
{
  public class DomainComparer : IComparer<DcDomain>
  {
    public int Compare(DcDomain x, DcDomain y)
    {
      try
      {
        if (x.domainName != y.domainName) return String.Compare(x.domainName, y.domainName);
      }
      catch { }
      return 0;
    }
  }
}
