/*
 * Shared base for Latitude and Longitude that holds decimal degrees. It picks latitude or
 * longitude range rules by runtime type and writes values as decimal or degrees-minutes-seconds
 * text.
 */
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;
using static System.Math;

namespace CalvoRio.Aviation.Core
{
	public class LatLonBase : DoubleValue
	{
		protected LatLonBase()
		{
		}

		protected LatLonBase(double degrees) : base(degrees)
		{
		}

		protected LatLonBase(LatLonBase source) : base(source) { }

		public bool IsLatitude
		{
			get
			{
				return this is Latitude;
			}
		}

		/// <summary>
		/// Sealed so both subclasses follow one rule: with throwExceptions set, the value is
		/// checked by MathEx with throwing enabled; otherwise MathEx corrects it in place and it is
		/// accepted.
		/// </summary>
		public sealed override bool IsValidValue(ref double value, bool throwExceptions = false)
		{
			bool rv = base.IsValidValue(ref value, throwExceptions);

			if(rv)
			{
				if (IsLatitude)
				{
					if (throwExceptions)
					{
						MathEx.CheckLatitude(value, true);
					}
					else
					{
						MathEx.CorrectLatitude(ref value);
					}
				}
				else
				{
					if (throwExceptions)
					{
						MathEx.CheckLongitude(value, true);
					}
					else
					{
						MathEx.CorrectLongitude(ref value);
					}
				}
			}

			return rv;
		}

		public double Radians
		{
			get
			{
				return Value.DegreesToRadians();
			}
		}

		public string ToDegreesMinutesSeconds()
		{
			var value = Value;
			// Zero counts as north or east.
			string direction = IsLatitude ? (value < 0 ? "S" : "N") : (value < 0 ? "W" : "E");

			// Seconds must be written as whole numbers, so the total is rounded to the nearest
			// second first; 60 seconds then carry into the minutes and 60 minutes into the degrees.
			value = Round(Abs(value) * 3600);

			// For example, 45.9999 is 165599.64 seconds, rounded to 165600, which splits into 46
			// degrees, 0 minutes and 0 seconds rather than 45 degrees, 59 minutes and 60 seconds.
			var degrees = Floor(value / 3600);
			var minutes = Floor(value % 3600 / 60);
			var seconds = value % 60;

			return string.Format("{0}{1}{2:00}{3}{4:00}{5}", new object[] {
													degrees,
													Constants.DegreeSymbol,
													minutes,
													Constants.MinuteSymbol,
													seconds,
													direction
			});
	   }

		public override string ToString() => ToString(true);

		public string ToString(bool includeDegreeSymbol, bool includeLabel = true, uint maxDecimalPlaces = 10) => (includeLabel ? (IsLatitude ? "Latitude: " : "Longitude: ") : "") + Value.ToStringEx(maxDecimalPlaces, false) + (includeDegreeSymbol ? Constants.DegreeSymbol : "");
	}
}
