using System.Linq;
using System.Text;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Strings;

namespace CalvoRio.Core.Extensions
{
    /// <summary>Provides extension methods for byte[]</summary>
    public static class ByteArrayExtension
    {
        /// <summary>Gets the character at the specified index.</summary>
        /// <param name="bytes">The byte collection.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public static char GetChar(this byte[] bytes, int index)
        {
            // Decodes exactly one byte through the shared ASCII encoder and takes its single
            // character, so index must be within the array.
            return bytes.GetString(index, 1)[0];
        }

        /// <summary>Gets a 4 byte signed integer from the collection.</summary>
        /// <param name="bytes">The byte collection.</param>
        /// <param name="index">The index of the start of the value.</param>
        /// <returns></returns>
        public static int GetInt(this byte[] bytes, int index)
        {
            // Big-endian: the high short is shifted into the top 16 bits, and the low short is
            // cast to ushort so its sign bit does not fill the upper half. Bytes 00 01 FF FF give
            // 0x0001FFFF = 131071.
            return bytes.GetShort(index) << 16 | (ushort)bytes.GetShort(index + 2);
        }

        /// <summary>Gets a 2 byte signed short integer from the collection.</summary>
        /// <param name="bytes">The byte collection.</param>
        /// <param name="index">The index of the start of the value.</param>
        /// <returns></returns>
        public static short GetShort(this byte[] bytes, int index)
        {
            // Big-endian two-byte read: bytes 0x12 0x34 give 0x1234; bytes 0xFF 0xFE give -2 after
            // the cast to short.
            return (short)(bytes[index] << 8 | bytes[index + 1]);
        }

        /// <summary>Gets the string from the specified index.</summary>
        /// <param name="bytes">The byte collection.</param>
        /// <param name="index">The index of the start of the value.</param>
        /// <param name="length">The length of the string.</param>
        /// <returns></returns>
        public static string GetString(this byte[] bytes, int index, int length)
        {
            return Singleton<AsciiEncoding>.Instance.GetString(bytes, index, length);
        }

        /// <summary>Returns the starting index of the find string contained in the byte collection.</summary>
        /// <param name="bytes">The byte collection to search.</param>
        /// <param name="find">The find string.</param>
        /// <returns></returns>
        public static int IndexOf(this byte[] bytes, string find)
        {
            // The find string is encoded through the same ASCII encoder used by GetString, so
            // searches and reads agree on byte values.
            return bytes.IndexOf(Singleton<AsciiEncoding>.Instance.GetBytes(find));
        }

        /// <summary>Returns the starting index of the find character contained in the byte collection.</summary>
        /// <param name="bytes">The byte collection to search.</param>
        /// <param name="find">The byte to find.</param>
        /// <returns></returns>
        public static int IndexOf(this byte[] bytes, char find)
        {
            // The cast keeps only the low byte of the char, so characters above 255 match the byte
            // holding their low eight bits.
            return bytes.IndexOf(new[] { (byte)find });
        }

        /// <summary>Returns the starting index of the find character contained in the byte collection.</summary>
        /// <param name="bytes">The byte collection to search.</param>
        /// <param name="find">The byte to find.</param>
        /// <returns></returns>
        public static int IndexOf(this byte[] bytes, byte find)
        {
            return bytes.IndexOf(new[] { find });
        }

        /// <summary>Returns the starting index of the find sequence contained in the byte collection.</summary>
        /// <param name="bytes">The byte collection to search.</param>
        /// <param name="find">The find sequence byte[].</param>
        /// <returns></returns>
        public static int IndexOf(this byte[] bytes, byte[] find)
        {
            int index = -1;
            int bytesLength = bytes.Length;
            int findLength = find.Length;

            // Stopping at bytesLength - findLength keeps bytes[i + pos] in range; when find is
            // longer than bytes the loop never runs and -1 is returned. An empty find throws when
            // find[0] is read.
            for (int i = 0; i <= bytesLength - findLength; i++)
            {
                if (bytes[i] == find[0])
                {
                    // The candidate is recorded before the remaining bytes are checked and reset
                    // to -1 on the first mismatch, so a surviving index means a full match.
                    index = i;

                    for (int pos = 1; pos < findLength; pos++)
                    {
                        if (bytes[i + pos] != find[pos])
                        {
                            index = -1;
                            break;
                        }
                    }

                    // Stops at the first full match, so the lowest matching index is returned.
                    if (index != -1)
                    {
                        break;
                    }
                }
            }
            
            return index;
        }

        /// <summary>
        /// Determines whether the all specified positions within an array contents contains a white space character.
        /// </summary>
        /// <param name="bytes">The byte collection to check.</param>
        /// <param name="start">The start.</param>
        /// <param name="length">The length.</param>
        public static bool IsWhiteSpace(this byte[] bytes, int start = 0, int length = -1)
        {
            // With zero length the loop does not run and the result stays false, so an empty range
            // is not considered white space.
            bool result = false;
            if (length < 0)
            {
                // A negative length means "to the end of the array from start".
                length = bytes.Length - start;
            }
            for (int i = 0; i < length; i++)
            {
                // Each byte is treated as a Latin-1 character, so 0x85 and 0xA0 also count as
                // white space.
                result = char.IsWhiteSpace((char)bytes[start + i]);
                if (!result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>Returns true if the first element in the buffer is a white space character.</summary>
        /// <param name="bytes">The byte array.</param>
        /// <returns></returns>
        public static bool StartsWithWhiteSpace(this byte[] bytes)
        {
            return bytes.Length > 0 && char.IsWhiteSpace((char)bytes[0]);
        }
    }
}
