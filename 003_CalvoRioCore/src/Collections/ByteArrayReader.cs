namespace CalvoRio.Core.Collections
{
    using System;
    using System.Text;
    using CalvoRio.Core.Extensions;

    /// <summary>
    /// A reader class that wraps a byte array.
    /// </summary>
    public class ByteArrayReader
    {
        #region Fields

        private int _position;

        #endregion

        #region Constructors

        public ByteArrayReader(byte[] array, int position = 0)
        {
            array.CheckNotNull();
            this.Array    = array;
            this.Position = position;
        }

        #endregion

        #region Properties

        public byte[]    Array    { get; }

        public byte Peek()
        {
            return this.Array[this.Position];
        }

        public int Position
        {
            get
            {
                return _position;
            }

            set
            {
                // The position must be an existing index, so an empty array cannot be wrapped and
                // a position equal to the length is rejected.
                if ((value < 0) || (value > (this.Array.Length - 1)))
                {
                    throw new IndexOutOfRangeException("position");
                }

                _position = value;
            }
        }

        /// <summary>
        /// Reading the final byte advances the position past the end, which the setter rejects, so
        /// the last byte of the array cannot be read this way.
        /// </summary>
        public byte ReadByte()
        {
            return this.Array[this.Position++];
        }

        public char ReadChar()
        {
            return (char) ReadByte();
        }

        /// <summary>
        /// Reads a 32-bit signed integer.
        /// </summary>
        public int ReadInt()
        {
            var result = this.Array.GetInt(this.Position);
            // For example, at position 6 in a 10-byte array this moves to 10, which the setter
            // refuses, so a value ending on the last byte throws after it is read.
            this.Position += 4;
            return result;
        }

        /// <summary>
        /// Reads a 16-bit signed integer.
        /// </summary>
        public short ReadShort()
        {
            var result = this.Array.GetShort(this.Position);
            this.Position += 2;
            return result;
        }

        /// <summary>
        /// Reads a string.
        /// </summary>
        /// <param name="length">Length of the string, in characters (bytes).</param>
        public string ReadString(int length)
        {
            var result = this.Array.GetString(this.Position, length);
            this.Position += length;
            return result;
        }

        #endregion
    }
}
