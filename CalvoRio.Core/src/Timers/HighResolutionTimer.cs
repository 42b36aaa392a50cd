using System;
using System.Diagnostics;
using System.Text;
using JetBrains.Annotations;

namespace CalvoRio.Core.Timers
{
	/// <summary>
	/// A high resolution timer that can calculate elasped time up to the nanosecond.
	/// </summary>
	[PublicAPI]
	public class HighResolutionTimer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HighResolutionTimer" /> class.
		/// </summary>
		/// <param name="start">When <see langword="true" />, the timer is immediately started.</param>
		public HighResolutionTimer(bool start = true)
		{
			if (start)
				Start();
		}

		/// <summary>
		/// The amount of time that has elapsed through the stopwatch.
		/// </summary>
		public TimeSpan Elapsed => Stopwatch.Elapsed;

		/// <summary>
		/// Gets the count of the elapsed milliseconds since stopwatch instance was timed.
		/// </summary>
		public ulong ElapsedMilliseconds => (ulong)Stopwatch.ElapsedMilliseconds;

		/// <summary>
		/// Gets the elapsed seconds.
		/// </summary>
		public double ElapsedSeconds => ElapsedMilliseconds * 0.001;

		/// <summary>
		/// Gets a value indicating whether this instance is running.
		/// </summary>
		public bool IsRunning => Stopwatch.IsRunning;

		/// <summary>
		/// Gets an available resolution of the high-resolution performance counter.
		/// </summary>
		public static long Frequency => Stopwatch.Frequency;

		/// <summary>
		/// Measure how long it takes for a method to call a callback.
		/// </summary>
		/// <param name="callback">The callback to be measured.</param>
		/// <returns><see cref="HighResolutionTimer" /> instance containing timer info.</returns>
		public static HighResolutionTimer MeasureMethod([NotNull] Action callback)
		{
			// The timer starts in its constructor, so the measurement includes only the callback
			// call and the Stop call.
			HighResolutionTimer timer = new HighResolutionTimer();
			callback();
			timer.Stop();
			return timer;
		}

		/// <summary>
		/// Resets the internal notion of ElapsedTime to zero.
		/// </summary>
		public void Reset()
		{
			bool isRunning = IsRunning;
			// Stopwatch.Reset also stops the watch, so it is restarted if it was running.
			Stopwatch.Reset();
			if (isRunning)
				Stopwatch.Start();
		}

		/// <summary>
		/// Starts the internal <see cref="Stopwatch" />.
		/// </summary>
		public void Start()
		{
			Stopwatch.Start();
		}

		/// <summary>
		/// Stops the internal <see cref="Stopwatch" />.
		/// </summary>
		public void Stop()
		{
			Stopwatch.Stop();
		}

		/// <summary>
		/// Gets the elapsed time sstring in a formatted way.
		/// </summary>
		/// <param name="ts">The time span to convert to a string.</param>
		/// <param name="valueForNone">A custom string to return if there is no time elapsed.</param>
		/// <param name="includeDays">When <see langword="false" /> days are converted to hours.</param>
		/// <returns>A formatted elapsed time string.</returns>
		public static string FormatTimeSpan(TimeSpan ts, string valueForNone = null, bool includeDays = true)
		{
			StringBuilder sb = new StringBuilder();
			if (includeDays && ts.Days > 0)
			{
				sb.AppendFormat("{0} Day", ts.Days);
				if (ts.Days > 1)
					sb.Append('s');
			}
			int hours = ts.Hours;
			// Without days, whole days become hours. Example: 1 day 2 hours gives "26 Hours".
			if(!includeDays)
				hours += (ts.Days * 24);
			if (hours > 0)
			{
				if (sb.Length > 0)
					sb.Append(", ");
				sb.AppendFormat("{0} Hour", hours);
				if (hours > 1)
					sb.Append('s');
			}
			if (ts.Minutes > 0)
			{
				if (sb.Length > 0)
					sb.Append(", ");
				sb.AppendFormat("{0} Minute", ts.Minutes);
				if (ts.Minutes > 1)
					sb.Append('s');
			}
			// Seconds and milliseconds are combined into one decimal figure. Example: 2 s 50 ms
			// gives "2.050 Seconds".
			if (ts.Seconds > 0 || ts.Milliseconds > 0)
			{
				if (sb.Length > 0)
					sb.Append(", ");
				if (ts.Seconds > 0)
					sb.AppendFormat("{0}", ts.Seconds);
				// The milliseconds are zero-padded to three digits, so 5 ms reads ".005".
				if (ts.Milliseconds > 0)
					// check for 3 and only 3 digits
					sb.AppendFormat(".{0:000}", ts.Milliseconds);
				sb.AppendFormat(" Second");
				// The plural is chosen from the raw parts, so 1 s 2 ms gives "1.002 Seconds".
				if (ts.Seconds > 1 || ts.Milliseconds > 1)
					sb.Append('s');
			}
			// A zero span, or one under 1 ms, gives the text for no time.
			if (sb.Length == 0)
				sb.Append(valueForNone ?? "No Elapsed Time");
			return sb.ToString();
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		public override string ToString()
		{
			return FormatTimeSpan(Elapsed);
		}

		private Stopwatch Stopwatch { get; } = new Stopwatch();
	}
}
