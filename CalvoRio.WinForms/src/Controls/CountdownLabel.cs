/*
 * Shows a countdown in a label by running a blocking loop on the calling thread. Run polls a
 * high-resolution timer, turns the remaining milliseconds into text through GetText, repaints, and
 * reports progress to an optional feedback object. GetText formats seconds with TimeFormat unless
 * GetTextCallback is set; in that case the callback's text is shown, and a null return ends the
 * countdown early. When the loop ends, the label's earlier text is put back and the feedback
 * object is told that the countdown stopped.
 */
namespace CalvoRio.WinForms.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using CalvoRio.Core.Timers;

    public class CountdownLabel : LabelEx
    {
        public CountdownLabel()
        {
            AutoSize  = false;
            TextAlign = ContentAlignment.MiddleCenter;
            TimeFormat = DefaultTimeFormat;
        }

        [DefaultValue(typeof(bool), "false")]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        /// <summary>
        /// Without a callback, the milliseconds are turned into seconds and formatted with
        /// TimeFormat. For example, 1500 ms gives 1.5, and "{0:.000}" shows that as 1.500 using the
        /// current culture's decimal separator.
        /// </summary>
        protected virtual string GetText(ulong msRemaining)
        {
            if (GetTextCallback == null)
            {
                return string.Format(TimeFormat, msRemaining * 0.001);
            }

            // The callback can return null to signify that the countdown should end.
            return GetTextCallback(msRemaining);
        }

        public System.Func<ulong, string> GetTextCallback { get; set; }

        /// <summary>
        /// Blocks the caller until the time is up or GetText returns null; on the UI thread no
        /// other messages are handled in the meantime.
        /// </summary>
        public void Run(ulong countdownMilliseconds, ICountdownFeedback countdownFeedback = null)
        {
            // The text is saved so that it can be put back once the countdown is over.
            string currentText = Text;

            countdownFeedback?.CountdownStart(this);

            var timer = new HighResolutionTimer(true);

            timer.Start();

            while (true)
            {
                ulong elapsed = timer.ElapsedMilliseconds;
                // Clamped at zero so the unsigned subtraction can't wrap around once the elapsed
                // time passes the target.
                ulong msRemaining = countdownMilliseconds > elapsed ? countdownMilliseconds - elapsed : 0;

                string newText = GetText(msRemaining);

                // Hitting zero ends the loop before the text is set, so the last text shown is the
                // one from the last nonzero remainder.
                if (newText == null || msRemaining == 0)
                {
                    break;
                }

                Text = newText;
                // Refresh repaints at once, because this loop never lets the message loop run to
                // process a normal invalidate.
                Refresh();

                countdownFeedback?.CountdownNotify(this, msRemaining, countdownMilliseconds);

                // A short sleep keeps the loop from spinning at full speed between updates.
                Thread.Sleep(2);
            }

            Text = currentText;
            Refresh();
            countdownFeedback?.CountdownStop(this);
        }

        [DefaultValue(typeof(ContentAlignment), "MiddleCenter")]
        public override ContentAlignment TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }

        [DefaultValue(typeof(string), "{0:.000}")]
        public string TimeFormat { get; set; }

        private const string DefaultTimeFormat = "{0:.000}";
    }
}
