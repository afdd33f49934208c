/*
 * Exposes the tool's build version as a public static string that any code can read.
 */
using System;

namespace DataCollector
{
   public static class Version
   {
      public static string version = "2.0.1052";
   }
}
