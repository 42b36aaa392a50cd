/*
 * A line-based text file. Read opens the file and reads it line by line; an optional LineRead
 * delegate sees each line first and can stop the read, and each accepted line then goes to the
 * virtual OnLine, which by default appends it to Lines. Write writes the lines a callback returns,
 * taken from Lines by default, until the callback returns null. ReadCallback builds a temporary
 * instance that filters out empty lines and comments before handing lines to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.IO
{
    public class TextFile : FileBase
    {
        #region Constructors

        public TextFile() : this(null)
        {
        }

        public TextFile(string fileName)
            : base(fileName)
        {
            // Reads fill Lines by default; ReadCallback turns this off.
            ReadAddsToLines = true;
        }

        public TextFile(FileLocations fileLocation)
            : base(fileLocation)
        {
            ReadAddsToLines = true;
        }

        #endregion

        #region Methods

        public static bool IsComment(string line) => IsCommentEx(ref line);

        /// <summary>
        /// A line counts as a comment only when its first character is ';' or '#'; the ref lets the
        /// caller keep the line as StringOrNull leaves it.
        /// </summary>
        public static bool IsCommentEx(ref string line)
        {
            var isComment = false;
            if (StringExtension.StringOrNull(ref line))
                isComment = line[0] == ';' || line[0] == '#';

            return isComment;
        }

        #endregion

        #region Events

        /// <summary>
        /// Returning false stops the read, and the line it was returned for is not passed to
        /// OnLine.
        /// </summary>
        public delegate bool LineReadHandler(TextFile sender, int lineNumber, string value);

        public LineReadHandler LineRead { get; set; }

        #endregion

        #region Read

        public List<string> Lines
        {
            get
            {
                ObjectExtension.LazyCreate(ref _lines);
                return _lines;
            }
        }
        private List<string> _lines;

        protected virtual void OnLine(int lineNumber, string line)
        {
            if (ReadAddsToLines)
                Lines.Add(line);
        }

        public override void Read(string fileName)
        {
            if (!StringExtension.StringOrNull(ref fileName))
                fileName = FileName;

            // FileMode.Open throws if the file is missing, and FileShare.Read still lets others
            // read it.
            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, Constants.BufferSize))
            {
                using (var streamReader = new StreamReader(fileStream))
                {
                    // Line numbers start at 1, and ReadLine strips the line terminator.
                    int lineNumber = 1;
                    while (streamReader.ReadLine() is string line)
                    {
                        var handler = LineRead;
                        // Returning here still disposes the reader and the file through the using
                        // blocks.
                        if (handler != null && handler.Invoke(this, lineNumber, line) == false)
                            return;
                        OnLine(lineNumber++, line);
                    }
                }
            }
        }

        public bool ReadAddsToLines { get; set; }

        /// <summary>
        /// The callback gets each line and whether it is a comment, and returns false to stop;
        /// filtered-out lines return true, so reading goes on past them.
        /// </summary>
        public static void ReadCallback(string fileName, Func<string, bool, bool> callback, bool allowEmptyLines = false, bool allowComments = false)
        {
            var file = new TextFile(fileName);
            file.ReadAddsToLines = false;
            file.LineRead = (notUsed1, notUsed2, line) =>
            {
                var canContinue = true;
                var isComment = IsCommentEx(ref line);
                // Empty lines reach the callback only when allowEmptyLines is set, and comments
                // only when allowComments is set.
                if ((line != null || allowEmptyLines) && (!isComment || allowComments))
                {
                    canContinue = callback(line, isComment);
                }
                return canContinue;
            };

            // Read() uses FileName, which is the fileName given to the constructor when it is not
            // null.
            file.Read();
        }
        #endregion

        #region Write

        public override void Write(string fileName)
        {
            // An index past the end of Lines yields null, which ends the loop in the overload
            // below.
            Write(fileName, lineNumber => (lineNumber >= Lines.Count) ? null : Lines[lineNumber]);
        }

        public void Write(string fileName, Func<int, string> getLineCallback)
        {
            if (!StringExtension.StringOrNull(ref fileName))
                fileName = FileName;

            // FileMode.Create replaces any existing content, and FileShare.None blocks other
            // openers while the file is written.
            using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None, Constants.BufferSize))
            {
                using (var streamWriter = new StreamWriter(fileStream))
                {
                    int lineNumber = 0;
                    while (getLineCallback(lineNumber) is string line)
                    {
                        // WriteLine ends each line with Environment.NewLine.
                        streamWriter.WriteLine(line);
                        lineNumber++;
                    }
                }
            }
        }

        #endregion
    }
}
