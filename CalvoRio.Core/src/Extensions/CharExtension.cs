/*
 * Converts single characters: a hexadecimal digit into its numeric value, and a test for quote
 * characters.
 */
using CalvoRio.Core.Strings;

namespace CalvoRio.Core.Extensions
{
    /// <summary>Provides extension methods for char</summary>
    public static class CharExtension
    {
        /// <summary>
        /// Accepts either case, so '7' gives 7 and 'b' or 'B' gives 11; any other character gives
        /// -1, which callers must check for.
        /// </summary>
        public static int HexToInt(this char hex)
        {
            int result = -1;

            if (hex >= '0' && hex <= '9')
            {
                result = hex - '0';
            }
            else if (hex >= 'a' && hex <= 'f')
            {
                result = hex - 'a' + 10;
            }
            else if (hex >= 'A' && hex <= 'F')
            {
                result = hex - 'A' + 10;
            }

            return result;
        }

        public static bool IsQuote(this char c, bool includeSingle = false)
        {
            return c == '\"' || (includeSingle && c == '\'');
        }
    }
}
