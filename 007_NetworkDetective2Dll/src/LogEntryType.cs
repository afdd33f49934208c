/*
 * Kind of a main-log line, for the WriteToMainLog overload that takes one; an Error line is marked
 * as such in the log.
 */
namespace NetworkDetective2Dll
{
    public enum LogEntryType
    {
        Information,
        Error
    }
}
