using System.IO;

namespace CalvoRio.Core.Extensions
{
    /// <summary>Provides extension methods for Stream</summary>
    public static class StreamExtension
    {
        /// <summary>Reads a block of bytes from the current stream and writes the data to the specified buffer.</summary>
        /// <param name="s">The stream.</param>
        /// <param name="buffer">An array of bytes.</param>
        /// <returns></returns>
        public static int Read(this Stream s, byte[] buffer)
        {
            // Returns the number of bytes actually read, which can be fewer than buffer.Length; it
            // does not loop to fill the buffer.
            return s.Read(buffer, 0, buffer.Length);
        }
    }
}
