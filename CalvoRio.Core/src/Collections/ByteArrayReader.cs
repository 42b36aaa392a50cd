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
                // A position equal to the length is allowed: it is where a read ending on the last
                // byte leaves the reader.
                if ((value < 0) || (value > this.Array.Length))
                {
                    throw new IndexOutOfRangeException("position");
                }

                _position = value;
            }
        }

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
