/*
 * Five log severities; declaration order gives values 0 (Trace) to 4 (Error).
 */
namespace CysaLio
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error
    }
}
