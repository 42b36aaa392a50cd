using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Strings;

namespace CalvoRio.Core.IO
{
    /// <summary>
    /// This class abstracts the working with a source stream and a very large destination string.
    /// The client of this class can push encoded data into a source stream and receive a decoded
    /// string. The class uses a FileStream instead of a memory-based string buffer to avoid using
    /// hundreds on megabytes of memory. Since this class uses a FileStream, it does not need to
    /// work on the entire string at once; instead it can work on data chunks.
    /// 
    /// At the client's request, the excute the decode operation (using FromBase64Transform) over
    /// these chunks, decoding the data from the source stream. The decoded data is write to the
    /// disc-based stream, so this class does not need nearly as much memory to store the decoded
    /// data. The ReadLines() method in this class can then later be called to read the string in
    /// an easely-consumable way by the client class -- even in very large bytes chunks.
    /// 
    /// This class will delete the temp file when it is disposed. If the client would like to save
    /// the temp file, it can use the FileName property to save the temp file prior to this
    /// class being disposed.
    /// </summary>
    public class TempStream : DisposableObject, IDirtyObject
    {
        /// <summary>
        /// Upper limit, in bytes, on the in-memory buffer before the data moves to a temporary
        /// file.
        /// </summary>
        public const int MaxMemoryUsage = 65536;

        private Stream _stream;

        #region Constructors

        /// <summary>
        /// Starts in memory when allowed. If allocation fails or MaxMemoryBytes is 0, it goes
        /// straight to a temporary file.
        /// </summary>
        public TempStream()
        {
            if (MaxMemoryBytes > 0)
            {
                try
                {
                    _stream = new MemoryStream(MaxMemoryBytes);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            if (_stream == null)
                _stream = CreateFileStream();
        }


        public void Clear()
        {
            Length = 0;
        }
        #endregion

        #region Methods

        private void CloseStream()
        {
            if (_stream == null)
                return;

            // The name must be read before disposal, because FileName reads _stream.
            var fileName = FileName;
            
            Utility.Try(() => _stream.Dispose(), false);
            _stream = null;

            if (fileName != null && _stream == null)
            {
                Utility.Try(() => File.Delete(fileName), false);
            }
        }

        /// <summary>
        /// Copies the memory contents into a new temporary file and replaces the stream. The stream
        /// position after the copy is at the end, so later writes append.
        /// </summary>
        public bool ConvertToFileStream()
        {
            bool converted = false;

            if (IsMemoryStream)
            {
                var fileStream = CreateFileStream();
                ToStream(fileStream);
                CloseStream();
                _stream = fileStream;
                converted = true;
            }

            return converted;
        }

        public bool Contains(byte[] find) => IndexOf(find) != -1;

        private static FileStream CreateFileStream(string fileName = null)
        {
            if (!StringExtension.StringOrNull(ref fileName))
                fileName = GetTempFileName();

            return new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, Constants.BufferSize);
        }

        /// <summary>
        /// Characters are decoded as ASCII. Reading starts from position 0 because the Stream
        /// getter rewinds. Disposing the reader leaves this stream open.
        /// </summary>
        public StreamReader CreateReader() => new StreamReader(Stream, Singleton<AsciiEncoding>.Instance, true, 1024, true);

        /// <summary>
        /// Decode the contents of the temp file to another a temp file using the
        /// FromBase64Transform transform class and return the new file's name to
        /// the client.
        /// </summary>
        public string DecodeToFile(string fileName = null)
        {
            // Returns null and creates no file when there is nothing to decode.
            string tempFile = null;

            if (Length > 0)
            {
                using (var tempFileStream = CreateFileStream(fileName))
                {
                    DecodeToStream(tempFileStream);
                    tempFile = tempFileStream.Name;
                }
            }

            return tempFile;
        }

        /// <summary>
        /// Appends the decoded data through outputStream.Write, which moves it to a file past the
        /// memory limit and marks it dirty.
        /// </summary>
        public void DecodeToStream(TempStream outputStream) => Decode((bytes, read) => outputStream.Write(bytes, 0, read) == read);

        public void DecodeToStream(Stream outputStream) => Decode((bytes, read) =>
        {
            outputStream.Write(bytes, 0, read);
            return true;
        });

        /// <summary>
        /// Hands each decoded chunk to callback, which returns false to stop.
        /// </summary>
        private void Decode(Func<byte[], int, bool> callback)
        {
            if (Length < 1)
                return;

            using (var fromBase64Transform = new FromBase64Transform())
            {
                // Stream rewinds to 0, so decoding always covers the whole buffer no matter where
                // the position was.
                var cryptoStream = new CryptoStream(Stream, fromBase64Transform, CryptoStreamMode.Read);
                Read(cryptoStream, callback, Constants.BufferSize);
            }
        }

        protected override void Disposing() => CloseStream();

        public void EncodeFromFile(string fileName)
        {
            CheckNotDisposed();

            using (var sourceStream = File.OpenRead(fileName))
            {
                EncodeFromStream(sourceStream);
            }
        }

        public void EncodeFromStream(TempStream inputStream) => EncodeFromStream(inputStream.Stream);

        /// <summary>
        /// Encode the contents of the input stream into the temp file
        /// </summary>
        public void EncodeFromStream(Stream inputStream)
        {
            // Truncates and rewinds, so encoding replaces any previous contents instead of
            // appending.
            Clear();
            Reset();

            using (var toBase64Transform = new ToBase64Transform())
            {
                var position = 0;

                var cryptoStream = new CryptoStream(inputStream, toBase64Transform, CryptoStreamMode.Read);
                Read(cryptoStream, (bytes, read) =>
                {
                    int i = 0;
                    while (i < read)
                    {
                        // Inserts CRLF after every 76 Base64 characters, and never after the final
                        // line. For example, 200 encoded characters become 76, CRLF, 76, CRLF, 48.
                        if (position == 76)
                        {
                            WriteCrLf();
                            position = 0;
                        }

                        var howMuch = Math.Min(76 - position, read - i);
                        Write(bytes, i, howMuch);

                        position += howMuch;
                        i += howMuch;
                    }

                    return true;
                }, Constants.BufferSize);
            }
        }

        public void EndWith(byte[] endWith)
        {
            if (!EndsWith(endWith))
                Write(endWith);
        }

        public void EndWithCrLf() => EndWith(Constants.CrLfBytes);

        /// <summary>
        /// Makes the data end with a blank line (CRLF CRLF). After EndWithCrLf, the 2 bytes at
        /// length-4 are checked to see whether they are already a CRLF.
        /// </summary>
        public void EndWithDoubleCrLf()
        {
            if (EndsWith(Constants.DoubleCrLfBytes))
                return;

            EndWithCrLf();

            var length = (int)Length;
            // With fewer than 4 bytes there cannot be two line breaks yet.
            bool needsCrlf = length < 4; 
            if (!needsCrlf)
            {
                var bytes = new byte[2];
                GetBytes(bytes, length - 4, 2);
                if (bytes[0] != '\r' || bytes[1] != '\n')
                    needsCrlf = true;
            }

            if (needsCrlf)
                WriteCrLf();
        }

        /// <summary>
        /// A search sequence longer than the data never matches. An empty one always matches.
        /// </summary>
        public bool EndsWith(byte[] endsWith)
        {
            var length = (int)Length;
            var searchLength = endsWith.Length;

            bool matches = length >= searchLength;
            if (matches)
            {
                var bytes = new byte[ searchLength ];

                GetBytes( bytes, length - searchLength, searchLength );
                for ( var i = 0; i < searchLength; i++ )
                {
                    if ( bytes[ i ] != endsWith[ i ] )
                    {
                        matches = false;
                        break;
                    }
                }
            }

            return matches;
        }

        public string FileName
        {
            get
            {
                CheckNotDisposed();
                return (_stream as FileStream)?.Name;
            }
        }

        public static string FileLocation { get; set; }


        public void Flush()
        {
            CheckNotDisposed();
            _stream.Flush();
        }

        /// <summary>
        /// Get bytes from the underlying stream
        /// </summary>
        public void GetBytes(byte[] bytes, int start, int count)
        {
            CheckNotDisposed();

            var position = _stream.Position;
            _stream.Position = start;
            _stream.Read(bytes, 0, count);
            _stream.Position = position;
        }

        /// <summary>
        /// Uses a unique file in FileLocation when that directory exists and the file can be
        /// created. Otherwise it uses the system temporary file.
        /// </summary>
        public static string GetTempFileName()
        {
            var directory = FileLocation;
            if (directory != null && Directory.Exists(directory))
            {
                var name = Path.Combine(directory, StringExtension.CreateUniqueId());
                try
                {
                    var fs = File.Create(name);
                    fs.Dispose();
                    directory = name;
                }
                catch
                {
                    directory = null;
                }
            }
            else
            {
                directory = null;
            }

            return directory ?? Path.GetTempFileName();
        }

        /// <summary>
        /// Determines the location of a single byte in the stream
        /// </summary>
        public int IndexOf(byte find) => IndexOf(new[] {find});

        /// <summary>
        /// Determines the location of a sequence of bytes in the stream
        /// </summary>
        public int IndexOf(byte[] find)
        {
            CheckNotDisposed();

            int index = -1;
            var length = (int)Length;
            var searchLength = find.Length;
            var bytes = new byte[searchLength];


            // Reads a window of find.Length bytes at each offset and compares it. This does one
            // seek per offset, so it is linear in length times pattern size.
            for (var offset = 0; offset <= length - searchLength; offset++)
            {
                GetBytes(bytes, offset, searchLength);
                index = ByteArrayExtension.IndexOf(bytes, find);
                if (index != -1)
                {
                    index = index + offset;
                    break;
                }
            }

            return index;
        }

        private bool _isDirty;
        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                if (Utility.SetValue(ref _isDirty, value))
                    IsDirtyChanged?.Invoke(this);
            }
        }
        public event Action<IDirtyObject> IsDirtyChanged;

        public bool IsFileStream
        {
            get
            {
                CheckNotDisposed();
                return _stream is FileStream;
            }
        }

        public bool IsMemoryStream
        {
            get
            {
                CheckNotDisposed();
                return _stream is MemoryStream;
            }
        }

        public bool IsWhiteSpace
        {
            get
            {
                bool result = false;

                // The result comes only from the first chunk for which the callback returns false.
                // An empty stream yields false.
                Read((bytes, length) =>
                {
                    result = bytes.IsWhiteSpace(0, length);
                    return result;
                });

                return result;
            }
        }

        public long Length
        {
            get
            {
                CheckNotDisposed();
                return _stream.Length;
            }
            set
            {
                CheckNotDisposed();
                // Only a real change marks the object dirty. Clear on an empty stream does not.
                if (Length != value)
                {
                    _stream.SetLength(value);
                    IsDirty = true;
                }
            }
        }

        public static int MaxMemoryBytes
        {
            get => _maxMemoryBytes;
            // Clamped to the range 0..65536. For example, 100000 becomes 65536 and -5 becomes 0.
            set => _maxMemoryBytes = Math.Min(MaxMemoryUsage, Math.Max(value, 0));
        }
        private static int _maxMemoryBytes = MaxMemoryUsage;

        public long Read(Func<byte[], int, bool> callback, int bufferSize = Constants.BufferSize) => Read(Stream, callback, bufferSize);

        /// <summary>
        /// Read the stream a chunk at a time
        /// </summary>
        private static long Read(Stream stream, Func<byte[], int, bool> callback, int bufferSize)
        {
            long totalBytesRead = 0;
            // A seekable empty stream is skipped. Non-seekable streams such as CryptoStream are
            // always read until Read returns 0.
            if (!stream.CanSeek || stream.Length > 0)
            {
                var bytes = new byte[bufferSize];

                int read;
                while ((read = stream.Read(bytes, 0, bufferSize)) > 0)
                {
                    totalBytesRead += read;

                    if (!callback(bytes, read))
                        break;
                }
            }

            return totalBytesRead;
        }

        /// <summary>
        /// Populate this instance with the contents of another disk file.
        /// </summary>
        public void ReadFile(string fileName)
        {
            CheckNotDisposed();

            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, Constants.BufferSize))
            {
                Read(fileStream, (bytes, read) =>
                {
                    Write(bytes, 0, read);
                    return true;
                }, Constants.BufferSize);
            }
        }

        /// <summary>
        /// Find CrLf pairs inside the streamed data. Read up to the next CrLf
        /// and pass those bytes back to the client -- excluding trailing CR characters,
        /// so that only the actual text is returned to the client.
        /// </summary>
        public void ReadLines(Func<byte[], int, bool> callback, int bufferSize = Constants.BufferSize)
        {
            CheckNotDisposed();

            // Pass 1 records the byte offset of every '\n'. Pass 2 slices lines between those
            // offsets, minus a trailing '\r'. Empty lines reach the callback as (null, 0).
            var totalBytesRead = 0;
            var endsWithNewLine = false;
            
            // Step 1: Determine the location of all of the new lines
            var newLines = new List<int>();
            Read((bytes, length) =>
            {
                for (var pos = 0; pos < length; pos++)
                {
                    if (bytes[pos] == '\n')
                        newLines.Add(totalBytesRead + pos);
                }
                totalBytesRead += length;

                // Only the chunk that reaches the end of the stream decides whether the data ends
                // with a newline.
                if (_stream.Position == Length)
                    endsWithNewLine = bytes[length - 1] == '\n';

                return true;
            }, bufferSize);

            // Step 2: Read the lines using the pre-determined new line positions
            var canContinue = true;

            // If the last character of the stream is not a new line, still need to add a count to the list
            var nextLine = 0;
            var lastLine = newLines.Count;
            // Adds a sentinel offset at the end of the data so the last unterminated line is still
            // produced.
            if (!endsWithNewLine)
            {
                newLines.Add(totalBytesRead);
                lastLine++;
            }
            
            byte[] buffer = null;
            for (int i = 0; i < lastLine; i++)
            {
                var howMuch = newLines[i] - nextLine;

                // Empty lines passed back to the client as null
                if (howMuch < 1)
                {
                    canContinue = callback(null, 0);
                    nextLine++;
                }
                else
                {
                    // The buffer is reused and grows only when needed. The callback must copy the
                    // bytes if it keeps them.
                    if (buffer == null || buffer.Length < howMuch)
                        buffer = new byte[howMuch];

                    GetBytes(buffer, nextLine, howMuch);

                    // If there are carriage return characters at the end of the read buffer, exclude it from the bytes passed back to the client.
                    var length = howMuch - (buffer[howMuch - 1] == '\r' ? 1 : 0);
                    if (length == 0)
                    {
                        // To force the callback to return null byte arrays, destroy the cached byte buffer.
                        buffer = null;
                    }
                    canContinue = callback(buffer, length);
                    nextLine += howMuch + 1;   // Add 1 to mark past the new line character position
                }

                if (!canContinue)
                    break;
            }

            // Convention: The last empty line returned should be a null
            if (canContinue && endsWithNewLine)
                callback(null, 0);
        }

        /// <summary>
        /// Reset the stream's position to the beginning
        /// </summary>
        public void Reset()
        {
            CheckNotDisposed();
            _stream.Position = 0;
        }

        /// <summary>
        /// Get the underlying stream
        /// </summary>
        public Stream Stream
        {
            get
            {
                // Every access rewinds to position 0, so anything that writes through Stream
                // starts at the beginning.
                Reset();
                return _stream;
            }
        }
        #endregion
        #region Copy

        /// <summary>
        /// Copy (append) the contents of the current stream to the client-
        /// supplied stream. Use this call to write the data to an HTTP response
        /// </summary>
        public void ToStream(TempStream outputStream, int bufferSize = Constants.BufferSize)
        {
            // Moves the target to disk when the source is already on disk, so large copies do not
            // fill memory.
            if (IsFileStream && outputStream.IsMemoryStream)
                outputStream.ConvertToFileStream();

            ToStream(outputStream._stream, bufferSize);
        }

        public void ToStream(Stream outputStream,
            int bufferSize = Constants.BufferSize)
        {
            // Reading and writing the same stream would read its own output.
            if (outputStream == _stream)
                throw new ArgumentException("It is not possible to read and write to the same stream.", nameof(outputStream));

            Read((bytes, read) =>
            {
                outputStream.Write(bytes, 0, read);
                return true;
            }, bufferSize);
        }

        /// <summary>
        /// Return the contents of the underlying stream as an ASCII string.
        /// </summary>
        public override string ToString()
        {
            string s = null;

            // The buffer is sized to the whole length, so one chunk holds everything. An empty
            // stream returns null.
            Read((bytes, read) =>
            {
                s = Singleton<AsciiEncoding>.Instance.GetString(bytes, 0, read);
                return false;
            }, (int)Stream.Length);

            return s;
        }

        #endregion

        #region Write

        /// <summary>
        /// Removes trailing ASCII whitespace one byte at a time.
        /// </summary>
        public void TrimEnd()
        {
            var bytes = new byte[1];
            while (Length > 0)
            {
                GetBytes(bytes, (int)Length - 1, 1);
                if (!char.IsWhiteSpace((char)bytes[0]))
                    break;
                Length--;
            }
        }

        public int Write(string s)
        {
            var written = 0;
            if (!string.IsNullOrEmpty(s))
                written = Write(Singleton<AsciiEncoding>.Instance.GetBytes(s));
            return written;
        }
        /// <summary>
        /// Write bytes into the active stream at the current end of the stream
        /// </summary>
        public int Write(byte[] bytes, int offset = 0, int count = 0)
        {
            CheckNotDisposed();

            var written = 0;

            if (bytes != null && bytes.Length > 0) 
            {
                // A count of 0 or less means "to the end of the array from offset".
                if (count < 1)
                    count = bytes.Length - offset;

                if (count > 0)
                {
                    // Reads, Reset and the Stream getter move the position, so seek to the end.
                    _stream.Position = _stream.Length;

                    // Check the disk usage for the memory stream
                    if (_stream.Position + count > MaxMemoryBytes)
                        ConvertToFileStream();

                    try
                    {
                        // Write the data into the stream
                        _stream.Write(bytes, offset, count);
                    }
                    catch (OutOfMemoryException)
                    {
                        // If the stream was already a file, the out-of-memory exception is
                        // rethrown.
                        if (ConvertToFileStream())
                            _stream.Write(bytes, offset, count);
                        else
                            throw;
                    }

                    written = count;
                    IsDirty = true;
                }
            }

            return written;
        }

        public void WriteCrLf() => Write(Constants.CrLfBytes, 0, Constants.CrLfBytes.Length);

        #endregion
    }
}
