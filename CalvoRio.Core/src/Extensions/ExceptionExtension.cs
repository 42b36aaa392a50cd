/*
 * Flattens an exception and its whole InnerException chain into one string. Each exception adds
 * "TypeName: Message", optionally followed by a stack trace, and the separator goes between every
 * piece. The two shorter overloads fill in defaults: ToStringEx uses Constants.DoubleCrLf with
 * traces, and the one-argument overload keeps traces on.
 */
using System;
using System.Linq.Expressions;
using System.Text;

namespace CalvoRio.Core.Extensions
{
    public static class ExceptionExtension
    {
        public static string ToStringEx(this Exception e)
        {
            return e.ToString(Constants.DoubleCrLf);
        }

        public static string ToString(this Exception e, string separator)
        {
            return e.ToString(separator, true);
        }

        /// <summary>
        /// A null exception throws ArgumentNullException through CheckNotNull. A null separator
        /// joins the pieces with nothing between them, so each message directly follows the
        /// previous trace.
        /// </summary>
        public static string ToString(this Exception e, string separator, bool includeStackTrace)
        {
            e.CheckNotNull();

            StringBuilder result = new StringBuilder();

            while (e != null)
            {
                if (separator != null && result.Length > 0)
                {
                    result.Append(separator);
                }

                result.AppendFormat("{0}: {1}", e.GetType().Name, e.Message);

                if (includeStackTrace)
                {
                    string stackTrace = e.StackTrace;
                    // Uses three sources in turn: the exception's own trace, then one built from
                    // the exception object, then the current environment's stack.
                    if (string.IsNullOrEmpty(stackTrace))
                    {
                        //	Get a stack trace for the exception
                        stackTrace = new System.Diagnostics.StackTrace(e, true).ToString();
                        if (string.IsNullOrEmpty(stackTrace))
                        {
                            //	The environment stack trace (should only be utilized if the exception was not thrown)
                            stackTrace = Environment.StackTrace;
                        }
                    }

                    // The trace is appended only when StringOrNull accepts it. Otherwise this
                    // exception contributes just its type and message.
                    if (StringExtension.StringOrNull(ref stackTrace, true, false))
                    {
                        if (separator != null)
                        {
                            result.Append(separator);
                        }
                        result.Append("Stack Trace: ");
                        result.Append(stackTrace);
                    }
                }

                e = e.InnerException;
            }

            return result.ToString();
        }
    }
}
