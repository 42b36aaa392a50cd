using System.Text;

namespace CalvoRio.Core.Strings
{
    /// <summary>
    /// ASCII encoding, one byte per character, used through Singleton&lt;AsciiEncoding&gt;.Instance.
    /// </summary>
    public class AsciiEncoding : ASCIIEncoding
    {
        private AsciiEncoding()
        {
        }

        /// <summary>
        /// True for the names ASCII goes by, such as "ascii", "us-ascii" or "ansi_x3.4-1968",
        /// in any case.
        /// </summary>
        public static bool IsEncodingAscii(string encodingName)
        {
            switch (encodingName?.Trim().ToLowerInvariant())
            {
                case "ascii":
                case "us-ascii":
                case "us":
                case "ansi_x3.4-1968":
                case "iso646-us":
                case "cp367":
                case "ibm367":
                case "csascii":
                    return true;
                default:
                    return false;
            }
        }
    }
}
