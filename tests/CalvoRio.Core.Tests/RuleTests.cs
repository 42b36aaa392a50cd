/*
 * Exercises the core library's line parser, validator, reflection-based configuration file,
 * command-line parameters, spilling temp stream, hashing, text and type conversions, thread
 * runner, port checks, byte reader and culture-aware number formatting, asserting exact outputs
 * for edge inputs. The Parse helper turns the line parser's callbacks into a list of pairs so
 * whole results can be compared at once. Parallel test runs are switched off for the assembly
 * because some tests touch process-wide state: the CommandLineParameters singleton, the Trace
 * listeners and the current thread's culture. Each of these tests reinitializes or restores that
 * state before it finishes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using CalvoRio.Core.Collections;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.IO;
using CalvoRio.Core.Networking;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Strings;
using CalvoRio.Core.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalvoRio.Core.Tests
{
    /// <summary>
    /// The rules and error paths Core rests on, and cases it once handled wrongly.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Records the current and look-ahead line of every callback; returning false once
        /// stopAfter pairs are held tells the parser to stop, so a stopAfter of 1 yields exactly
        /// one pair.
        /// </summary>
        internal static List<(string Line, string Next)> Parse(string text, int stopAfter = int.MaxValue)
        {
            var result = new List<(string, string)>();
            LineParserCallback.Parse(text, (line, nextLine, end, nextEnd) =>
            {
                result.Add((line, nextLine));
                return result.Count < stopAfter;
            });
            return result;
        }

        [Fact]
        public void LineParserGivesBlankLinesAsNullWithLookAhead()
        {
            // Trailing whitespace is trimmed and a whitespace-only line arrives as null; \r\n, a
            // lone \r and \n each end a line, and the final \n leaves an empty last line that
            // gives (null, null).
            Assert.Equal(new[] { ("a", null), (null, "b"), ("b", "c"), ("c", null), (null, null) }, Parse("a \r\n \rb\nc\n"));
            // Even when parsing stops after the first pair, that pair's look-ahead is the blank
            // second line, reported as null.
            Assert.Equal(new[] { ("a", (string)null) }, Parse("a\n\nb", 1));
            // Null text produces no callbacks at all.
            Assert.Empty(Parse(null));
        }

        /// <summary>
        /// Each row is the expected first error for a validator allowing signed decimals of length
        /// 2 to 5: the second dot of 1.2.3 sits at index 3, the zero after the sign in -007 at
        /// index 1, and 123456 fails at index 5, the first character past the maximum. A lone -
        /// reports IncompleteNumber at 0 rather than TooShort.
        /// </summary>
        [Theory]
        [InlineData("12.5", 0, ValidateFailedReasons.None)]
        [InlineData("0.5", 0, ValidateFailedReasons.None)]
        [InlineData("1.2.3", 3, ValidateFailedReasons.DuplicateDecimal)]
        [InlineData("1-2", 1, ValidateFailedReasons.NegativeInWrongLocation)]
        [InlineData("-007", 1, ValidateFailedReasons.ZeroInFirstPosition)]
        [InlineData("12a", 2, ValidateFailedReasons.IllegalCharacter)]
        [InlineData("1 2", 1, ValidateFailedReasons.IllegalCharacter)]
        [InlineData("-", 0, ValidateFailedReasons.IncompleteNumber)]
        [InlineData("123456", 5, ValidateFailedReasons.TooLong)]
        [InlineData("1", 1, ValidateFailedReasons.TooShort)]
        public void ValidatorNumberRules(string text, int position, ValidateFailedReasons reason)
        {
            var validator = new Validator { AllowNumbers = true, AllowDecimalNumbers = true, AllowNegativeNumbers = true, MinimumLength = 2, MaximumLength = 5 };
            Assert.Equal(new KeyValuePair<int, ValidateFailedReasons>(position, reason), validator.GetFirstError(text, true, true));
            // IsValid must agree with GetFirstError and is true only when the reason is None.
            Assert.Equal(reason == ValidateFailedReasons.None, validator.IsValid(text, true, true));
        }

        [Fact]
        public void ValidatorTypingWhiteSpaceAndCorrection()
        {
            // Only lowercase letters, whitespace and underscores are allowed, with a length of 3
            // to 8.
            var validator = new Validator { AllowAlphaLower = true, AllowWhiteSpace = true, AllowUnderscores = true, MaximumLength = 8, MinimumLength = 3 };
            // Typing allows what may still be completed; the final check does not.
            Assert.Equal(ValidateFailedReasons.None, validator.GetFirstError("a ", true, false).Value);
            // The same trailing space accepted while typing is an illegal character once the final
            // check is requested.
            Assert.Equal(ValidateFailedReasons.IllegalCharacter, validator.GetFirstError("ab ", true, true).Value);
            // A leading space is rejected even while typing, since it can never become valid.
            Assert.Equal(ValidateFailedReasons.IllegalCharacter, validator.GetFirstError(" ab", true, false).Value);
            Assert.Equal(ValidateFailedReasons.IllegalCharacter, validator.GetFirstError("aB", true, false).Value);
            // Correction drops the leading space, the uppercase B and the digit 1, keeping the
            // allowed characters in order.
            Assert.Equal("a_b c", validator.CorrectText(" a_B1b c"));
            // Overlong text is cut to the 8-character maximum.
            Assert.Equal("abcdefgh", validator.CorrectText("abcdefghij", true, false));
            // Removing both uppercase letters leaves nothing, and null is returned.
            Assert.Null(validator.CorrectText("AB"));
            // GetErrors reports every bad position, here the uppercase A at 0 and the digit at 3.
            Assert.Equal(new[] { 0, 3 }, validator.GetErrors("Abc9").Keys.OrderBy(k => k));
            var paths = new Validator { AllowAll = true };
            // Starting from AllowAll, only characters illegal in file names are then refused, so
            // the slash fails while hyphens, dots and spaces pass.
            paths.DisallowIllegalFileNameCharacters();
            Assert.Equal(ValidateFailedReasons.IllegalCharacter, paths.GetFirstError("a/b", true, true).Value);
            Assert.True(paths.IsValid("-a.b.c d", true, true));
        }

        /// <summary>
        /// The two attributed properties are written and read by reflection under the name the
        /// object is registered with.
        /// </summary>
        private class Window
        {
            [ConfigurationFileSerializable]
            public int Width { get; set; }

            [ConfigurationFileSerializable]
            public string Title { get; set; }
        }

        [Fact]
        public void ConfigurationFileReflectionRoundTripAndAddingVeto()
        {
            var fileName = Path.GetTempFileName();
            try
            {
                var window = new Window { Width = 640, Title = "Main" };
                var file = new ConfigurationFile(fileName);
                // Each registered name may belong to one object only, whether added or assigned
                // through the indexer, and adding through the key-value collection interface is
                // refused outright.
                file.ReflectionObjects.Add(window, "Window");
                Assert.Throws<ArgumentException>(() => file.ReflectionObjects.Add(new Window(), "Window"));
                Assert.Throws<ArgumentException>(() => file.ReflectionObjects[new Window()] = "Window");
                Assert.Throws<InvalidOperationException>(() => ((ICollection<KeyValuePair<object, string>>)file.ReflectionObjects).Add(new KeyValuePair<object, string>("text", "Text")));
                Assert.Single(file.ReflectionObjects);
                // Reassigning an object to the name it already holds is allowed.
                file.ReflectionObjects[window] = "Window";
                file.WriteUsingReflection();
                // Each property is written as name.property=value.
                Assert.Contains("Window.Width=640", File.ReadAllLines(fileName));

                window.Width = 1;
                window.Title = null;
                // Reading restores the stored 640 and Main over the changed values and returns
                // true.
                Assert.True(file.ReadUsingReflection());
                Assert.Equal((640, "Main"), (window.Width, window.Title));
                // A second read, over values that already match the file, returns false.
                Assert.False(file.ReadUsingReflection());
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void CommandLineParsing()
        {
            // The singleton keeps its state between tests, so it is reinitialized empty at the
            // end.
            var parameters = Singleton<CommandLineParameters>.Instance;
            // Duplicate file names collapse, --Name=x=y splits only at its first equals sign, -/q
            // takes an empty value, key=v counts without a dash and the blank argument is ignored.
            parameters.Initialize(new[] { "a.txt", "a.txt", "b.txt", "--Name=x=y", "-/q", "key=v", " " });
            Assert.Equal(new[] { "a.txt", "b.txt" }, parameters.FileNames);
            Assert.Equal(("x=y", "", "v"), (parameters.GetValue("name"), parameters.GetValue("q"), parameters.GetValue("key")));
            Assert.Equal(4, parameters.Count);
            // Initialize leaves the parameters clean.
            Assert.False(parameters.IsDirty);
            // Lookups ignore case by default; an ordinal comparison does not find Name under name.
            Assert.Null(parameters.GetValue("name", StringComparison.Ordinal));
            parameters.Initialize(new string[0]);
            Assert.Null(parameters.FileName);
            Assert.Empty(parameters);
        }

        [Fact]
        public void TempStreamSpillsToDiskAndAppends()
        {
            // Reset does not truncate the stream: the write after it appends, giving abcdef.
            using (var stream = new TempStream())
            {
                stream.Write("abc");
                stream.Reset();
                stream.Write("def");
                Assert.Equal("abcdef", stream.ToString());
                // Going past MaxMemoryUsage moves the stream to a temporary file, and the file
                // length of 6 + MaxMemoryUsage shows the earlier in-memory bytes were carried
                // over.
                stream.Write(new byte[TempStream.MaxMemoryUsage]);
                Assert.True(stream.IsFileStream);
                var fileName = stream.FileName;
                Assert.True(File.Exists(fileName));
                Assert.Equal(6 + TempStream.MaxMemoryUsage, new FileInfo(fileName).Length);
                // Disposing deletes the temporary file; the enclosing using then disposes the
                // stream a second time.
                stream.Dispose();
                Assert.False(File.Exists(fileName));
            }

            using (var encoded = new TempStream())
            using (var decoded = new TempStream())
            {
                // The 100 bytes encode to 136 characters, four for every three bytes rounded up,
                // read back as a 76-character line and a 60-character remainder.
                encoded.EncodeFromStream(new MemoryStream(Enumerable.Range(0, 100).Select(i => (byte)i).ToArray()));
                var lines = new List<int>();
                encoded.ReadLines((bytes, length) => { lines.Add(length); return true; });
                Assert.Equal(new[] { 76, 60 }, lines);
                encoded.DecodeToStream(decoded);
                Assert.Equal(100, decoded.Length);
                Assert.True(decoded.IsDirty);
                // Decoding again appends to the existing 100 bytes, so both the reader and Length
                // then see 200.
                encoded.DecodeToStream(decoded);
                using (var reader = decoded.CreateReader())
                    Assert.Equal(200, reader.ReadToEnd().Length);
                Assert.Equal(200, decoded.Length);
            }

            using (var encoded = new TempStream())
            using (var decoded = new TempStream())
            {
                // Decoding more than MaxMemoryUsage bytes makes the destination spill to a file as
                // well.
                encoded.EncodeFromStream(new MemoryStream(new byte[TempStream.MaxMemoryUsage + 1]));
                encoded.DecodeToStream(decoded);
                Assert.True(decoded.IsFileStream);
            }
        }

        [Fact]
        public void HashOfForwardOnlyStream()
        {
            var hash = new Hash();
            // The CryptoStream cannot seek, so FromStream has to hash it in a single forward pass;
            // its output is the Base64 text of the three bytes, compared with the hash of that
            // text.
            using (var stream = new CryptoStream(new MemoryStream(new byte[] { 97, 98, 99 }), new ToBase64Transform(), CryptoStreamMode.Read))
                Assert.Equal(hash.FromString("YWJj"), hash.FromStream(stream));
        }

        [Fact]
        public void DateAndTimeTextWithDotsAndLongFractions()
        {
            // Dots are accepted as date separators.
            Assert.Equal(new DateTime(2024, 5, 20), "2024.05.20".ToDateTime());
            // A four-digit fraction keeps only whole milliseconds, 123.
            Assert.Equal(new DateTime(2024, 5, 1, 12, 30, 15, 123), "2024-05-01 12:30:15.1234".ToDateTime());
            // TimeSpan's own text form reads back to the same value.
            Assert.Equal(TimeSpan.FromSeconds(1.5), TimeSpan.FromSeconds(1.5).ToString().ToTimeSpan());
            // Hours or minutes out of range give TimeSpan.MaxValue instead of an exception, as
            // does date-like text.
            Assert.Equal(TimeSpan.MaxValue, "25:61".ToTimeSpan());
            Assert.Equal(TimeSpan.MaxValue, "1.5.2020".ToTimeSpan());
        }

        [Fact]
        public void ConversionOfArraysNullItemsAndTypeNames()
        {
            // Arrays are converted element by element into the target element type.
            Assert.Equal(new long[] { 1, 2 }, new[] { 1, 2 }.ChangeDataType<long[]>());
            Assert.Equal(new[] { "1", "2" }, new[] { 1, 2 }.ChangeDataType<string[]>());
            // Null items are skipped entirely, so no empty slot appears between the separators.
            Assert.Equal("a,b", new object[] { "a", null, "b" }.ToSeparatedString(","));
            // Is also matches a base type given by its full name.
            Assert.True(typeof(System.Net.HttpWebRequest).Is("System.Net.WebRequest"));
        }

        [Fact]
        public void ValueBaseOfStringClearsAndComparesNull()
        {
            // Equality compares the held values, so a default instance differs from one holding a,
            // but equals it once Clear has set the value to null.
            var value = new ValueBase<string>("a");
            Assert.False(new ValueBase<string>().Equals(value));
            value.Clear();
            Assert.Null(value.Value);
            Assert.True(new ValueBase<string>().Equals(value));
        }

        [Fact]
        public void ThreadRunnerStoppedFromDoWork()
        {
            var capture = new AreaTests.TraceCapture();
            Trace.Listeners.Add(capture);
            try
            {
                var runner = new ThreadRunner();
                // The exception thrown after Stop must still be traced with the thread's name
                // rather than lost because the runner is stopping.
                runner.DoWork += r =>
                {
                    r.Stop();
                    throw new InvalidOperationException("after stop");
                };
                runner.Start("SelfStop");
                // Polls the captured trace lines for up to five seconds.
                var deadline = DateTime.Now.AddSeconds(5);
                while (!capture.Lines.Any(l => l.Contains("after stop")) && DateTime.Now < deadline)
                    Thread.Sleep(10);
                Assert.Contains(capture.Lines, l => l.Contains("The thread named SelfStop ended with an exception.") && l.Contains("after stop"));
            }
            finally
            {
                Trace.Listeners.Remove(capture);
            }

            var restarted = new ThreadRunner();
            var stopped = new ManualResetEventSlim();
            var threads = new ConcurrentDictionary<int, bool>();
            // The first pass stops the runner and sleeps 100 ms, so the old thread is still inside
            // DoWork when Start is called again; all later passes then record their thread id.
            restarted.DoWork += r =>
            {
                if (!stopped.IsSet)
                {
                    r.Stop();
                    stopped.Set();
                    Thread.Sleep(100);
                    return;
                }
                threads[Thread.CurrentThread.ManagedThreadId] = true;
                Thread.Sleep(10);
            };
            restarted.Start();
            Assert.True(stopped.Wait(5000));
            restarted.Start();
            Thread.Sleep(300);
            restarted.Stop();
            // Every pass after the restart ran on one thread, so the restart does not leave two
            // threads looping.
            Assert.Single(threads);
        }

        [Fact]
        public void FileBaseDefaultNames()
        {
            Assert.Equal("conf", new ConfigurationFile("x.conf").FileExtension);
            Assert.Equal("txt", new TextFile("x.txt").FileExtension);
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Makes sure the folder exists before asking for a default file name in it.
            Directory.CreateDirectory(appData);
            // The UserDataDirectory location gives a default name in the local application data
            // folder with the .conf extension, while None gives no file name.
            var fileName = new ConfigurationFile(FileLocations.UserDataDirectory).FileName;
            Assert.Equal(appData, Path.GetDirectoryName(fileName));
            Assert.EndsWith(".conf", fileName);
            Assert.Null(new TextFile(FileLocations.None).FileName);
        }

        [Fact]
        public void PortZeroOnlyWhenAllowed()
        {
            // Port 0 is refused unless the third argument allows it, throws when only the port is
            // passed, and is never reported as available.
            Assert.False(NetworkUtility.CheckPort(0, false));
            Assert.True(NetworkUtility.CheckPort(0, false, true));
            Assert.Throws<InvalidOperationException>(() => NetworkUtility.CheckPort(0));
            Assert.False(NetworkUtility.IsPortAvailable(0));
        }

        [Fact]
        public void ByteArrayReaderEndsOnLastByte()
        {
            var reader = new ByteArrayReader(new byte[] { 1, 2 });
            // Bytes 1 and 2 read as 0x0102, the first byte being the high one.
            Assert.Equal(0x0102, reader.ReadShort());
            // After the last byte both a further read and a position past the end of the two-byte
            // array throw.
            Assert.Throws<IndexOutOfRangeException>(() => reader.ReadByte());
            Assert.Throws<IndexOutOfRangeException>(() => reader.Position = 3);
        }

        /// <summary>
        /// A plain iterator, not a list, so AtIndex and Count have to enumerate it.
        /// </summary>
        private static IEnumerable<int> Numbers()
        {
            yield return 1;
            yield return 2;
        }

        [Fact]
        public void AtIndexAndCountWorkOnIterators()
        {
            Assert.Equal(2, Numbers().AtIndex(1));
            // Count on the non-generic enumerable returns an unsigned count.
            Assert.Equal(2u, ((System.Collections.IEnumerable)Numbers()).Count());
            Assert.Throws<IndexOutOfRangeException>(() => Numbers().AtIndex(2));
        }

        [Fact]
        public void NameValueRaisesIsDirtyChangedForNameAndValue()
        {
            // Setting Value makes the item dirty and raises the event; setting Name while already
            // dirty raises nothing; clearing IsDirty raises it; setting Name again dirties it and
            // raises it, three times in all.
            var item = new NameValue<int>("a", 1);
            var senders = new List<IDirtyObject>();
            item.IsDirtyChanged += senders.Add;
            item.Value = 2;
            item.Name = "b";
            item.IsDirty = false;
            item.Name = "c";
            Assert.Equal(new IDirtyObject[] { item, item, item }, senders);
            Assert.True(item.IsDirty);
        }

        [Fact]
        public void DecimalCommaCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // A clone of the invariant culture with a comma decimal separator and a dot group
            // separator; the thread's original culture is restored in finally.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            Thread.CurrentThread.CurrentCulture = comma;
            try
            {
                // Trailing fraction zeros are dropped, so 3.0 gives 3, and so is the leading zero,
                // so 0.25 gives ,25; the true argument adds group separators to 1234.
                Assert.Equal(new[] { "1,5", "3", ",25", "1.234", "2,5", "1.000" },
                    new[] { 1.5.ToStringEx(2), 3.0.ToStringEx(2), 0.25.ToStringEx(2), 1234.0.ToStringEx(0, true), 2.5f.ToStringEx(1), 1000.0.ToStringEx(0, true) });
                // 2.5 rounds up to 3, away from zero rather than to the even 2.
                Assert.Equal("3", 2.5.ToWhole());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
