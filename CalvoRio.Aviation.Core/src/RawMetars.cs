/*
 * Splits text into lines with LineParserCallback and keeps every non-null line in order; the
 * callback returns true after each line, and null is returned when no lines were collected.
 */
using CalvoRio.Core.Collections;
using CalvoRio.Core.Strings;

namespace CalvoRio.Aviation.Core
{
    public class RawMetars : StringList
    {
        public static RawMetars FromString(string rawMetars)
        {
            var result = new RawMetars();
            LineParserCallback.Parse(rawMetars, (line, nextLine, trimmedLineEnd, trimmedNextLineEnd) =>
            {
                if (line != null)
                {
                    result.Add(line);
                }

                return true;
            });

            return result.Count > 0 ? result : null;
        }
    }
}
