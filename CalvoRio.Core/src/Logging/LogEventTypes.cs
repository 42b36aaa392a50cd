namespace CalvoRio.Core.Logging
{
    /// <summary>
    /// Kinds of log entries.
    /// </summary>
    public enum LogEventTypes
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
