/*
 * Adds helpers over sequences: positional lookup by walking the enumerator, counting without LINQ,
 * and joining items into one string. Each of them enumerates the sequence from the start, so a
 * lazy sequence runs again on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalvoRio.Core.Extensions
{
    public static class IEnumerableExtension
    {
        /// <summary>
        /// Walks the sequence counting index down to zero. A negative index throws
        /// ArgumentOutOfRangeException on the first item. An index past the end throws
        /// IndexOutOfRangeException, as does any index on an empty sequence. For example, index 2
        /// on [a, b, c] returns c.
        /// </summary>
        public static T AtIndex<T>(this IEnumerable<T> collection, int index)
        {
            T result = default(T);
            bool found = false;
            using (IEnumerator<T> enumerator = collection.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (index == 0)
                    {
                        result = enumerator.Current;
                        found = true;
                        break;
                    }
                    index--;
                    if (index < 0)
                    {
                        throw new ArgumentOutOfRangeException("index");
                    }
                }
            }
            if (!found)
            {
                throw new IndexOutOfRangeException();
            }
            return result;
        }

        /// <summary>
        /// Gets the count of elements within an enumerable collection without making any changes to the current cursor state.
        /// </summary>
        /// <param name="collection">The collection to count.</param>
        public static uint Count(this IEnumerable collection)
        {
            // A null collection counts as 0 instead of throwing. Otherwise every item is stepped
            // through once, so the cost grows with the length.
            uint count = 0;
            if (collection != null)
            {
                IEnumerator enumerator = collection.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns null, not an empty string, when nothing is appended, for example for an empty
        /// collection. The trailing separator is added only when at least one item was written.
        /// </summary>
        public static string ToSeparatedString(this IEnumerable collection, string separator = null, bool appendSeparatorAtEnd = false, bool includeOnlyPrintable = false)
        {
            string result = null;
            StringBuilder builder = new StringBuilder();
            foreach (object o in collection)
            {
                bool includeObject = true;
                // Only char items are filtered. Codes 33 through 126 are kept, so space and
                // control characters are dropped, while non-char items always pass.
                if (includeOnlyPrintable && o is char)
                {
                    char c = (char)o;
                    includeObject = c >= 33 && c <= 126;
                }
                if (includeObject)
                {
                    string item = o?.ToString();
                    // Null items and items whose text StringOrNull rejects are skipped and do not
                    // get a separator.
                    if (StringExtension.StringOrNull(ref item, false, false))
                    {
                        if (builder.Length > 0 && separator != null)
                        {
                            builder.Append(separator);
                        }
                        builder.Append(item);
                    }
                }
            }
            if (builder.Length > 0)
            {
                if (separator != null && appendSeparatorAtEnd)
                {
                    builder.Append(separator);
                }
                result = builder.ToString();
            }
            return result;
        }
    }
}
