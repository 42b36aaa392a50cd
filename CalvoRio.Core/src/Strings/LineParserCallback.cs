using System;

namespace CalvoRio.Core.Strings
{
    /// <summary>
    /// Walks text line by line, giving each line together with the next one.
    /// </summary>
    public static class LineParserCallback
    {
        /// <summary>
        /// Calls callback once per line (lines end at CR, LF or CRLF) until it returns false. Its
        /// arguments are the line and the next line, each with trailing white space removed and
        /// null when blank, then the positions in text where each ends after that trimming (-1
        /// where there is no next line). Text ending in a line break gives a last, blank line.
        /// Null text gives no calls.
        /// </summary>
        public static void Parse(string text, Func<string, string, int, int, bool> callback)
        {
            if (text == null)
                return;

            var start = 0;
            var line = ReadLine(text, ref start, out var lineEnd);
            while (true)
            {
                string nextLine = null;
                var nextLineEnd = -1;
                var hasNext = start <= text.Length;
                if (hasNext)
                    nextLine = ReadLine(text, ref start, out nextLineEnd);
                if (!callback(line, nextLine, lineEnd, nextLineEnd) || !hasNext)
                    break;
                line = nextLine;
                lineEnd = nextLineEnd;
            }
        }

        /// <summary>
        /// Reads the line starting at start and moves start past its line break, or past the end
        /// of text for the last line.
        /// </summary>
        private static string ReadLine(string text, ref int start, out int trimmedEnd)
        {
            var end = text.IndexOfAny(new[] { '\r', '\n' }, start);
            if (end < 0)
                end = text.Length;

            trimmedEnd = end;
            while (trimmedEnd > start && char.IsWhiteSpace(text[trimmedEnd - 1]))
                trimmedEnd--;

            var line = trimmedEnd > start ? text.Substring(start, trimmedEnd - start) : null;

            if (end < text.Length && text[end] == '\r' && end + 1 < text.Length && text[end + 1] == '\n')
                end++;
            start = end + 1;
            return line;
        }
    }
}
