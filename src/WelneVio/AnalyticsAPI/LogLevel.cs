namespace WelneVio
{
    /// <summary>
    /// Severity of a <see cref="MKLog"/> entry.
    /// </summary>
    public enum LogLevel
    {
        Trace = 0,
        Info = 1,
        Debug = 2,
        Error = 3,
        Fatal = 4,
    }
}
