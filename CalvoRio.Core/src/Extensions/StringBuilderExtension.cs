using System;
using System.Text;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Strings;

namespace CalvoRio.Core.Extensions
{
    /// <summary>Provides extension methods for StringBuilder</summary>
    public static class StringBuilderExtension
    {
        /// <summary>Ends the string with something first comparing it to the ends of the string.</summary>
        /// <param name="builder">The StringBuilder object.</param>
        /// <param name="ending">Specifies something to append to the StringBuilder object.</param>
        /// <param name="comparison">Specifies the String comparison.</param>
        public static void EndWith(this StringBuilder builder, string ending, StringComparison comparison = StringComparison.Ordinal)
        {
            if (builder.EndsWith(ending, comparison) == false)
            {
                builder.Append(ending);
            }
        }
        
        /// <summary>Ends the string with a single line break only if the StringBuilder does not end with a line break already.</summary>
        /// <param name="builder">The StringBuilder object.</param>
        /// <param name="onlyWithLength">Only perform the operation if the StringBuilder has a length greater than zero.</param>
        public static void EndWithSingleCrLf(this StringBuilder builder, bool onlyWithLength = true)
        {
            if (onlyWithLength == false || builder.Length > 0)
            {
                if (builder.EndsWith(Constants.CrLf) == false)
                {
                    builder.Append(Constants.CrLf);
                }
            }
        }

        /// <summary>Ends the string with a double line break only if the StringBuilder does not end with a line break already.</summary>
        /// <param name="builder">The StringBuilder object.</param>
        /// <param name="onlyWithLength">Only perform the operation if the StringBuilder has a length greater than zero.</param>
        public static void EndWithDoubleCrLf(this StringBuilder builder, bool onlyWithLength = true)
        {
            if (onlyWithLength == false || builder.Length > 0)
            {
                // Appends CR LF until the text ends with two of them, so text ending in one line
                // break gets one more and text with none gets two.
                while (builder.EndsWith(Constants.DoubleCrLf) == false)
                {
                    builder.Append(Constants.CrLf);
                }
            }
        }

        /// <summary>Ends the string with a space only if the StringBulder does not end with a space already.</summary>
        /// <param name="builder">The StringBuilder object.</param>
        /// <param name="onlyWithLength">Only perform the operation if the StringBuilder has a length greater than zero.</param>
        public static void EndWithSpace(this StringBuilder builder, bool onlyWithLength = true)
        {
            if (onlyWithLength == false || builder.Length > 0)
            {
                // EndWith appends the space only when the builder does not already end with one.
                builder.EndWith(" ");
            }
        }

        /// <summary>Determines if the StringBuilder text ends with the specific ending.</summary>
        /// <param name="builder">Object to check end.</param>
        /// <param name="ending">The string to check given the end of the StringBuilder object.</param>
        /// <param name="comparison">Type of comparison to use to check end.</param>
        public static bool EndsWith(this StringBuilder builder, string ending, StringComparison comparison = StringComparison.Ordinal)
        {
            bool result = false;
            int endingLength = ending.Length;
            int builderLength = builder.Length;
            // An ending longer than the builder can never match, so the substring call is skipped.
            if (builderLength >= endingLength)
            {
                // Only the tail is copied out, rather than the whole builder text.
                if (string.Equals(builder.ToString(builderLength - endingLength, endingLength), ending, comparison))
                {
                    result = true;
                }
            }
            return result;
        }

        public static bool EndsWithWhiteSpace(this StringBuilder builder)
        {
            return builder.Length > 0 && char.IsWhiteSpace(builder[builder.Length - 1]);
        }

        public static bool FoldLine(this StringBuilder builder)
        {
            // Folding adds a line break followed by a space, and does nothing on an empty builder.
            bool newLineAdded = builder.NewLine();
            if (newLineAdded)
            {
                builder.Append(' ');
            }
            return newLineAdded;
        }

        public static bool NewLine(this StringBuilder builder)
        {
            int previousLength = builder.Length;
            if (previousLength > 0)
            {
                builder.Append(Constants.CrLf);
            }

            // Reports whether a line break was added; an empty builder gets none.
            return previousLength > 0;
        }

        /// <summary>Appens a readable version of the specified object to the StringBuilder.</summary>
        /// <param name="builder">The StringBuilder to which the readable version of the specified object shall be appended.</param>
        /// <param name="o">The object whose string representation to append.</param>
        /// <param name="forceLowerCase">True to force the return value to be all lower case, false to allow word casing through.</param>
        public static void ToReadable(this StringBuilder builder, object o, bool forceLowerCase = false)
        {
            if (o != null)
            {
                string value = o.ToString();
                if (o.GetType().IsEnum == true)
                {
                    // Enum names are split into spaced words; the flag tells GetSpaced whether
                    // this is the start of the text.
                    value = value.GetSpaced(builder.Length == 0);
                }
                // Values that read "Unknown" are left out entirely.
                if (value != Constants.Unknown)
                {
                    bool doSpace = true;
                    foreach (char c in value)
                    {
                        char character = c;
                        // Only the first character is affected: it gets a separating space when
                        // text already exists, or is upper-cased when the builder is empty.
                        if (doSpace == true)
                        {
                            if (builder.Length > 0)
                            {
                                if (builder.EndsWithWhiteSpace() == false)
                                {
                                    builder.EndWithSpace();
                                }
                            }
                            else
                            {
                                character = Char.ToUpper(c);
                            }
                        }
                        // forceLowerCase is applied last, so it also undoes the upper-casing of
                        // the first character.
                        if (forceLowerCase)
                        {
                            character = Char.ToLower(character);
                        }
                        builder.Append(character);
                        doSpace = false;
                    }
                }
            }
        }
    }
}
