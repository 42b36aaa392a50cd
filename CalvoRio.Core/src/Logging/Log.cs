using System;
using System.Diagnostics;
using System.Globalization;

namespace CalvoRio.Core.Logging
{
    /// <summary>
    /// Application log, used through Singleton&lt;Log&gt;.Instance. Entries go to
    /// System.Diagnostics.Trace as one line each: time, type and message. Safe to call from any
    /// thread; it never throws.
    /// </summary>
    public class Log
    {
        private readonly object _lock = new object();

        private Log()
        {
        }

        public void Debug(string format, params object[] args) => Write(LogEventTypes.Debug, null, format, args);

        public void Error(string message) => Write(LogEventTypes.Error, null, message, null);

        public void ErrorException(Exception e, string format, params object[] args) => Write(LogEventTypes.Error, e, format, args);

        private void Write(LogEventTypes type, Exception e, string format, object[] args)
        {
            try
            {
                string message;
                try
                {
                    message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
                }
                catch (FormatException)
                {
                    // A format that does not match its arguments is logged as written.
                    message = format;
                }

                if (e != null)
                    message += " " + e;

                lock (_lock)
                {
                    Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + type + ": " + message);
                }
            }
            catch
            {
                // A failing trace listener must not break the caller.
            }
        }
    }
}
