/*
 * Exercises each Core area once through its public calls: licence text and configuration lookup,
 * string checks and conversions, MIME types and enum matching, units, lists and byte reading,
 * command-line parsing, XML and hash round trips, configuration files, read-only values, timeout
 * counting, worker threads, locks and logging. CommandLineParameters and Log are reached through
 * Singleton, so their state is shared with anything else in the process. TraceCapture is attached
 * to Trace only during the logging test and removed in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CalvoRio.Core;
using CalvoRio.Core.Collections;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.IO;
using CalvoRio.Core.Logging;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Strings;
using CalvoRio.Core.Threading;
using CalvoRio.Core.Timers;
using Xunit;

namespace CalvoRio.Core.Tests
{
    /// <summary>
    /// One test per area of Core, from app identity to logging, through Core's own code.
    /// </summary>
    public class AreaTests
    {
        /// <summary>
        /// Collects Trace output for the Log tests.
        /// </summary>
        internal class TraceCapture : TraceListener
        {
            /// <summary>
            /// A concurrent queue, since log lines can arrive from a worker thread while the test
            /// thread reads them; only WriteLine adds to it, and Write is dropped.
            /// </summary>
            public readonly System.Collections.Concurrent.ConcurrentQueue<string> Lines = new System.Collections.Concurrent.ConcurrentQueue<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) => Lines.Enqueue(message);
        }

        [Fact]
        public void LicenceTitleAndConfiguration()
        {
            // LicenseTypes.None is rejected before anything is set.
            Assert.Throws<ArgumentOutOfRangeException>(() => Constants.Initialize(LicenseTypes.None));
            Constants.Initialize(LicenseTypes.Free, "Test App");
            Constants.GetLicenseText(out var title, out var text);
            // The one name passed to Initialize serves as both title and package name.
            Assert.Equal(("Test App", "Test App", "Free Licence"), (Constants.AppTitle, Constants.PackageName, title));
            Assert.False(string.IsNullOrEmpty(text));
            Assert.Equal("Hello", Utility.GetConfigurationString("Greeting"));
            Assert.Equal(3, Utility.GetConfigurationValue<int>("Retries"));
            // A missing key with a default gives the default; without one it throws
            // ConfigurationErrorsException.
            Assert.Equal(7, Utility.GetConfigurationValue("Missing", 7));
            Assert.Throws<System.Configuration.ConfigurationErrorsException>(() => Utility.GetConfigurationString("Missing"));
        }

        [Fact]
        public void Strings()
        {
            Assert.True("-12.5".IsNumeric(true, true));
            Assert.False("2026-01-05".IsNumeric(true, true));
            Assert.Equal(TimeSpan.FromSeconds(90), "90".ToTimeSpan());
            Assert.True("report.txt".IsLegalFileName());
            // A slash makes a file name illegal, yet a relative path with a slash, a hyphen and
            // dots passes as a path.
            Assert.False("a/b.txt".IsLegalFileName());
            Assert.True("dir/report-1.2.txt".IsLegalFilePath());
            var ascii = Utility.GetEncoding("US-ASCII");
            Assert.IsType<AsciiEncoding>(ascii);
            Assert.Equal("CRLF", ascii.GetString(ascii.GetBytes("CRLF"), 0, 4));
            Assert.Equal(new byte[] { 13, 10 }, Constants.CrLfBytes);
            // CRLF and LF both end a line; entries whose Line is null are filtered, so only the
            // two non-empty lines are compared.
            Assert.Equal(new[] { "KMSP 1", "KORD 2" }, RuleTests.Parse("KMSP 1\r\n\r\nKORD 2\n").Select(p => p.Line).Where(l => l != null));
        }

        [Fact]
        public void ConversionAndEnums()
        {
            Assert.Equal(42, "42".ChangeDataType<int>());
            // Extension matching ignores case, and passing true adds a UTF-8 charset for the text
            // type.
            Assert.Equal("image/png", "photo.PNG".GetMimeType().GetMimeType());
            Assert.Equal("text/plain; charset=utf-8", "readme.txt".GetMimeType().GetMimeType(true));
            Assert.Equal(MimeTypes.Unknown, "file.bin2".GetMimeType());
            Assert.Equal(LogEventTypes.Warning, "warn".FindEnumValue(LogEventTypes.Info));
            Assert.Equal(LogEventTypes.Error, "ERROR".FindEnumValue(LogEventTypes.Info));
        }

        [Fact]
        public void NumbersAndUnits()
        {
            Assert.Equal(304.8, 1000.0.FeetToMeters(), 3);
            Assert.Equal(180.0, Math.PI.RadiansToDegrees(), 6);
            Assert.Equal(212.0, 100.0.CelciusToFahrenheit(), 6);
            // Two decimals are allowed, yet 1.5 prints without a trailing zero.
            Assert.Equal("1.5", 1.5.ToStringEx(2));
            var average = new MovingAverage();
            average.Add(2);
            // Add returns the running average: (2 + 4) / 2 = 3.
            Assert.Equal(3f, average.Add(4));
        }

        [Fact]
        public void Collections()
        {
            var list = new StringList { "b", "a" };
            // AddEx refuses the existing value and adds nothing; the plain Add after it does add
            // the duplicate, giving a;a;b once sorted.
            Assert.False(list.AddEx("a"));
            list.Add("a");
            list.Sort(string.CompareOrdinal);
            Assert.Equal("a;a;b", list.ToSeparatedString(";"));
            var reader = new ByteArrayReader(new byte[] { 0, 0, 1, 2, 0, 3 });
            // The reads are big-endian: bytes 0, 0, 1, 2 give 0x0102 = 258, then 0, 3 gives 3.
            Assert.Equal(258, reader.ReadInt());
            Assert.Equal(3, reader.ReadShort());
            var parameters = Singleton<CommandLineParameters>.Instance;
            parameters.Initialize(new[] { "log.xml", "/mode=fast", "-v" });
            // The first argument without a switch prefix is the file name; switches take / or -,
            // the lookup of MODE ignores case, and a switch without a value reads as an empty
            // string.
            Assert.Equal(("log.xml", "fast", ""), (parameters.FileName, parameters.GetValue("MODE"), parameters.GetValue("v")));
            Assert.False(parameters.Contains("x"));
        }

        public class Point
        {
            public int X { get; set; }
        }

        [Fact]
        public void Xml()
        {
            var xml = new Point { X = 5 }.ToXml();
            // The exact text shows no XML declaration and no namespace attributes.
            Assert.Equal("<Point><X>5</X></Point>", xml);
            Assert.Equal(5, ObjectExtension.FromXml<Point>(xml).X);
        }

        [Fact]
        public void HashOfText()
        {
            var hash = new Hash().FromString("abc");
            // FromString gives hex text, compared ignoring case; CheckString rehashes with
            // SHA-256, so only the same input matches.
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", hash, ignoreCase: true);
            Assert.True(Hash.CheckString("abc", hash, Hash.HashTypes.SHA256));
            Assert.False(Hash.CheckString("abd", hash, Hash.HashTypes.SHA256));
        }

        [Fact]
        public void ConfigurationFileRoundTrip()
        {
            var fileName = Path.GetTempFileName();
            try
            {
                var file = new ConfigurationFile(fileName);
                file.Write(new StringDictionary { ["Width"] = "640", ["Empty"] = "" });
                var read = new ConfigurationFile(fileName).ReadAsDictionary();
                // Only Width comes back: the entry with an empty value does not survive the round
                // trip.
                Assert.Equal("640", Assert.Single(read).Value);
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void ObjectPatterns()
        {
            var value = new ValueBase<int>(1);
            // Once read-only, TrySetValue reports false and the setter throws
            // InvalidOperationException.
            value.MakeReadOnly();
            Assert.False(value.TrySetValue(2));
            Assert.Throws<InvalidOperationException>(() => value.Value = 2);
            Assert.Same(Singleton<Log>.Instance, Singleton<Log>.Instance);
            var counter = new TimeoutCounter { MaxCount = 2 };
            counter.Add();
            Thread.Sleep(2);
            counter.Add();
            // Two adds reach MaxCount, after which IsTimedOut reports true.
            Assert.True(counter.IsTimedOut);
        }

        [Fact]
        public void ThreadsAndTiming()
        {
            var runner = new ThreadRunner();
            var ran = new ManualResetEventSlim();
            runner.DoWork += r => ran.Set();
            runner.Start("Timing");
            // The wait is bounded at five seconds, so a worker that never runs fails the test
            // instead of hanging it.
            Assert.True(ran.Wait(5000));
            runner.Stop();
            Assert.False(runner.IsRunning);
            var section = new CriticalSection();
            // Starts true so the assert fails if the other thread never assigns it.
            var otherLocked = true;
            section.LockWhile(() =>
            {
                // TryLock runs on a second thread while LockWhile holds the section, so the test
                // checks exclusion between threads.
                var other = new Thread(() => otherLocked = section.TryLock());
                other.Start();
                other.Join();
            });
            Assert.False(otherLocked);
            // A 20 ms sleep must measure at least 15 ms, leaving room for timer granularity.
            Assert.True(HighResolutionTimer.MeasureMethod(() => Thread.Sleep(20)).ElapsedMilliseconds >= 15);
        }

        [Fact]
        public void LogFromWorkerThread()
        {
            var capture = new TraceCapture();
            Trace.Listeners.Add(capture);
            try
            {
                var runner = new ThreadRunner();
                // The exception from DoWork surfaces only as a log line naming the thread,
                // asserted below, not on the test thread.
                runner.DoWork += r => throw new InvalidOperationException("LogTest boom");
                runner.Start("LogTestWorker");
                var deadline = DateTime.Now.AddSeconds(5);
                // The worker logs on its own thread, so the test polls up to five seconds for its
                // line.
                while (!capture.Lines.Any(l => l.Contains("LogTest boom")) && DateTime.Now < deadline)
                    Thread.Sleep(10);
                runner.Stop();
                // A brace inside an argument prints as is; a placeholder with no argument, on the
                // next line, leaves the format text unchanged.
                Singleton<Log>.Instance.Debug("LogTest {0} {1}", "bad format {", 2);
                Singleton<Log>.Instance.Debug("LogTest {5}", 1);
                Singleton<Log>.Instance.Error("LogTest error");
                // Only lines with the LogTest marker are kept, so output from other tests cannot
                // satisfy the asserts.
                var lines = capture.Lines.Where(l => l.Contains("LogTest")).ToList();
                Assert.Contains(lines, l => l.Contains("Error: The thread named LogTestWorker ended with an exception.") && l.Contains("LogTest boom"));
                Assert.Contains(lines, l => l.Contains("Debug: Attempting to stop the thread named LogTestWorker."));
                Assert.Contains(lines, l => l.EndsWith("Debug: LogTest bad format { 2"));
                Assert.Contains(lines, l => l.EndsWith("Debug: LogTest {5}"));
                Assert.Contains(lines, l => l.EndsWith("Error: LogTest error"));
            }
            finally
            {
                Trace.Listeners.Remove(capture);
            }
        }
    }
}
