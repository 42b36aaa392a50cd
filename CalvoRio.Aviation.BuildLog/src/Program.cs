using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CalvoRio.Aviation.BuildLog.Domain;
using CalvoRio.Aviation.BuildLog.Forms;
using CalvoRio.Core;

[assembly: InternalsVisibleTo("CalvoRio.Aviation.BuildLog.Tests")]

namespace CalvoRio.Aviation.BuildLog {
    internal static class Program {
        /// <summary>
        /// The log the main window shows and edits; null until a log is opened or started.
        /// </summary>
        public static Log ActiveLog { get; set; }

        /// <summary>
        /// Total hours and minutes, so a span over a day reads as, for example, "27:05".
        /// </summary>
        public static string FormatTimeSpan(TimeSpan timeSpan) {
            return $"{(int)timeSpan.TotalHours}:{timeSpan.Minutes:00}";
        }

        /// <summary>
        /// The optional argument is a log file to open, or to start when it doesn't exist yet.
        /// </summary>
        [STAThread]
        public static void Main(string[] args) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Constants.Initialize(LicenseTypes.Free, "Aircraft Build Log", "AircraftBuildLog");
            Application.Run(new MainForm(args.Length > 0 ? args[0] : null));
        }
    }
}
