/*
 * Distance stored in feet, with unit conversions, a less-than or greater-than disposition, and the
 * fraction text of report values such as M1/4SM or 1 1/2SM. Parse fills the value, fraction and
 * disposition from report text; ToString writes them back in statute miles; ToReadableFeet and
 * ToReadableMiles write sentences. Any value change clears Fraction through OnValueChanged, so
 * Fraction has to be set after the value.
 */
using System.Text;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;
using Math = System.Math;

namespace CalvoRio.Aviation.Core
{
	public class Distance : DoubleValue
	{
		public Distance()
		{
		}

		public Distance(double feet) : base(feet)
		{
		}

		public Distance(Distance source) : base(source)
		{
			Disposition = source.Disposition;
			Fraction = source.Fraction;
		}

		public new Distance Clone()
		{
			return new Distance(this);
		}

		public override void Clear()
		{
			base.Clear();

			Disposition = DistanceDispositions.Unknown;
			Fraction = null;
		}

		/// <summary>
		/// Used to indicate "Less than" or "Greater than" for visibility. Nominal is Equal To and will likely never be used.
		/// </summary>
		public DistanceDispositions Disposition
		{
			get;
			set;
		}

		public override bool Equals(object obj)
		{
			var rv = this == obj;

			if (!rv)
			{
				if (obj is Distance distance)
				{
					// Disposition and Fraction must match as well, while GetHashCode hashes only
					// the base part.
					rv = distance.Disposition == Disposition && distance.Fraction == Fraction && base.Equals(obj);
				}
			}

			return rv;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool IsValidValue(ref double value, bool throwExceptions = false)
		{
			if(base.IsValidValue(ref value, throwExceptions))
			{
				// Negative distances are refused, throwing ArgumentOutOfRangeException when
				// throwExceptions is set; Altitude relaxes this rule.
				if(value < 0.0d)
				{
					if(throwExceptions)
					{
						throw new System.ArgumentOutOfRangeException("value");
					}

					return false;
				}

				return true;
			}

			return false;
		}

		public double Feet
		{
			get
			{
				return Value;
			}
			set
			{
				Value = value;
			}
		}

		/// <summary>
		/// Used for Statute Miles and sometimes Nautical Miles
		/// </summary>
		public string Fraction
		{
			get;
			set;
		}

		public double Get(DistanceUnits units)
		{
			switch (units)
			{
				case DistanceUnits.Feet:
					return Feet;
				case DistanceUnits.Kilometers:
					return Kilometers;
				case DistanceUnits.Meters:
					return Meters;
				case DistanceUnits.NauticalMiles:
					return NauticalMiles;
				case DistanceUnits.StatuteMiles:
					return Miles;
				default:
					throw new System.ArgumentOutOfRangeException("units");
			}
		}

		public double Kilometers
		{
			get
			{
				return Feet.FeetToKilometers();
			}
			set
			{
				Feet = value.KilometersToFeet();
			}
		}

		public double Meters
		{
			get
			{
				return Feet.FeetToMeters();
			}
			set
			{
				Feet = value.MetersToFeet();
			}
		}

		public double Miles
		{
			get
			{
				return Feet.FeetToMiles();
			}
			set
			{
				Feet = value.MilesToFeet();
			}
		}

		public double NauticalMiles
		{
			get
			{
				return Feet.FeetToNauticalMiles();
			}
			set
			{
				Feet = value.NauticalMilesToFeet();
			}
		}

		protected override void OnValueChanged(double oldValue)
		{
			// A new value drops the fraction text, which no longer describes it; ToString depends
			// on Fraction being null for computed values.
			Fraction = null;
		}

		public bool Parse(string value)
		{
			string prefix = null;

			return Parse(value, ref prefix);
		}

		public bool Parse(string value, ref string prefix)
		{
			if(!StringExtension.StringOrNull(ref value, true, false))
			{
				return false;
			}

			if(prefix != null)
			{
				// A separate whole-mile token is joined in front: prefix 1 and value 1/2SM become
				// 1 1/2SM.
				value = prefix + ' ' + value;
			}

			DistanceDispositions distanceDisposition = DistanceDispositions.Unknown;
			bool rv = true;

			// A leading M means less than and a leading P means greater than; the letter is then
			// removed so it isn't counted as a unit letter.
			switch (value[0])
			{
				case 'M':
					distanceDisposition = DistanceDispositions.LessThan;
					break;
				case 'P':
					distanceDisposition = DistanceDispositions.GreaterThan;
					break;
			}

			if(distanceDisposition != DistanceDispositions.Unknown)
			{
				value = value.Substring(1);
			}

			var letters = value.GetLetters();

			// Exactly two letters, the unit, must then remain, such as SM in 1 1/2SM; any other
			// input returns false with nothing changed.
			if(letters == null || letters.Length != 2)
			{
				return false;
			}

			double distance = 0.0d;
			string fraction = null;
			int fractionIndex = value.IndexOf('/');

			if(fractionIndex != -1)
			{
				// With a fraction, a space marks whole miles before it: 1 1/2SM gives whole 1,
				// numerator 1 and denominator 2, so the distance is 1.5 and Fraction becomes 1/2.
				uint wholeMiles = 0;
				int wholeMilesIndex = value.IndexOf(' ');

				if(wholeMilesIndex != -1)
				{
					uint.TryParse(value.GetNumbers(0, false, true), out wholeMiles);
				}

				var numerator = value.GetNumbers((uint)(wholeMilesIndex + 1), true, true);
				var denominator = value.GetNumbers((uint)(fractionIndex + 1), true, false);
				ulong denominatorValue;
				ulong numeratorValue;

				// A zero or unparsable denominator fails the parse instead of dividing by zero.
				if (numerator != null && denominator != null && ulong.TryParse(denominator, out denominatorValue) && denominatorValue != 0 && ulong.TryParse(numerator, out numeratorValue))
				{
					fraction = $"{numeratorValue}/{denominatorValue}";

					distance = wholeMiles + ((double)numeratorValue / denominatorValue);
				}

				else
				{
					rv = false;
				}
			}
			else
			{
				var numbers = value.GetNumbers(0, true, false);

				if (numbers != null)
				{
					double.TryParse(numbers, out distance);
				}
			}

			if (rv)
			{
				// Only FT, KM, SM and NM are accepted, in any case; the number is read in that
				// unit and stored as feet.
				switch(letters.ToUpper())
				{
					case "FT":
						Feet = distance;
						break;
					case "KM":
						Kilometers = distance;
						break;
					case "SM":
						Miles = distance;
						break;
					case "NM":
						NauticalMiles = distance;
						break;
					default:
						rv = false;
						break;
				}

				if (rv)
				{
					// Fraction is assigned after the unit setter, whose value change clears it,
					// and prefix is set to null to tell the caller the token was used.
					Fraction = fraction;
					Disposition = distanceDisposition;
					prefix = null;
				}
			}

			return rv;
		}

		public void Set(double value, DistanceUnits units)
		{
			switch(units)
			{
				case DistanceUnits.Feet:
					Feet = value;
					break;
				case DistanceUnits.Kilometers:
					Kilometers = value;
					break;
				case DistanceUnits.Meters:
					Meters = value;
					break;
				case DistanceUnits.NauticalMiles:
					NauticalMiles = value;
					break;
				case DistanceUnits.StatuteMiles:
					Miles = value;
					break;
				default:
					throw new System.ArgumentOutOfRangeException("value");
			}
		}

		/// <summary>
		/// Reported values pass round false and computed ones keep the default; both are written
		/// in whole feet.
		/// </summary>
		public void ToReadableFeet(StringBuilder builder, bool includeMetricSystem = true, string prefix = "Visibility", bool addPlusSign = false, bool round = true)
		{
			builder.ToReadable(prefix);
			builder.ToReadable(Disposition, true);

			var whole = Feet.ToStringEx(0, true);

			if (addPlusSign && Feet > 0.0d)
			{
				whole = '+' + whole;
			}

			builder.ToReadable(whole);
			// The singular foot is used only when the text is exactly 1; the metric part follows
			// the same rule for meter.
			builder.ToReadable(whole == "1" ? "foot" : "feet");

			if (includeMetricSystem)
			{
				var meters = Meters.ToStringEx(1, true);
				builder.ToReadable("(" + meters + " meter");

				if (meters != "1")
				{
					builder.Append('s');
				}

				builder.Append(')');
			}

			// The closing period is added only when a prefix was given, so a call without one
			// leaves the sentence open.
			if(prefix != null)
			{ 
				builder.Append('.');
			}
		}

		public void ToReadableMiles(StringBuilder builder, bool includeMetricSystem = true, string prefix = "Visibility", bool addPlusSign = false)
		{
			var whole = Miles.ToStringEx(1, true);

			builder.ToReadable(prefix);
			builder.ToReadable(Disposition, true);

			if (addPlusSign && Miles > 0.0d)
			{
				whole = '+' + whole;
			}

			builder.ToReadable(whole);
			builder.ToReadable("statute mile");

			// An s is appended unless the rounded text is exactly 1, so 1.5 reads as statute
			// miles.
			if (whole != "1")
			{
				builder.Append('s');
			}

			if(includeMetricSystem)
			{
				var km = Kilometers.ToStringEx(1, true);
				builder.ToReadable("(" + km + " kilometer");

				if(km != "1")
				{
					builder.Append('s');
				}

				builder.Append(")");
			}

			if(prefix != null)
			{
				builder.Append(".");
			}
		}

		public override string ToString()
		{
			var rv = new StringBuilder();

			switch(Disposition)
			{
				case DistanceDispositions.LessThan:
					rv.Append('M');
					break;
				case DistanceDispositions.GreaterThan:
					rv.Append('P');
					break;
			}

			var whole = Miles;

			// Whole miles are written only from 1 upward, and are floored when a fraction exists.
			// So 1.5 with Fraction 1/2 writes 1 1/2SM, and 0.25 with Fraction 1/4 writes 1/4SM.
			if (whole >= 1.0d)
			{
				if (Fraction == null)
				{
					rv.Append(whole.ToStringEx(0, false));
				}
				else
				{
					rv.Append(Math.Floor(whole).ToStringEx(0, false));
				}
			}
			else if(Fraction == null)
			{
				// Below a mile with no fraction text, only 0 is written, giving 0SM.
				rv.Append('0');
			}

			if (Fraction != null)
			{
				if(whole >= 1.0d)
				{
					rv.Append(' ');
				}

				rv.Append(Fraction);
			}

			// The unit is always statute miles, whatever unit was parsed.
			rv.Append("SM");

			return rv.ToString();
		}
	}
}
