/*
 * Exposes the collector's version string as a mutable static field.
 */
namespace DataCollector
{
    public static class Version
    {
        public static string version = "2.0.1052";
    }
}
