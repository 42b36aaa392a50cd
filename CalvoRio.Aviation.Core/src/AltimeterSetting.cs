/*
 * Altimeter setting held in inches of mercury, defaulting to standard pressure. Out-of-range
 * values are clamped into 27.00 to 32.00 inHg rather than refused. Parse and ToString convert
 * between the object and report codes such as A2992 or Q1013, and ToReadable writes a sentence.
 */
using System.Text;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Aviation.Core
{
	public class AltimeterSetting : BarometricPressure
	{
		public const double MaxMercury = 32.00d;

		public const double MinMercury = 27.00d;

		public const double MaxMillibars = 1083.64d;

		public const double MinMillibars = 914.325d;

		public AltimeterSetting() : this(StandardMercury)
		{
		}

		public AltimeterSetting(double inchesOfMercury) : base(inchesOfMercury)
		{
		}

		public AltimeterSetting(AltimeterSetting source) : base(source)
		{
		}

		public AltimeterSetting Clone()
		{
			return new AltimeterSetting(this);
		}

		public override bool IsValidValue(ref double value, bool throwExceptions = false)
		{
			if (base.IsValidValue(ref value, throwExceptions))
			{
				// Clamping keeps the value accepted: 26.5 becomes 27.00 and 33.1 becomes 32.00,
				// and both return true.
				if (value < MinMercury)
				{
					value = MinMercury;
					return true;
				}

				if (value > MaxMercury)
				{
					value = MaxMercury;
				}

				return true;
			}

			return false;
		}

		public bool Parse(string value)
		{
			return Parse(value.GetLetters(), value.GetNumbers());
		}

		public bool Parse(string letters, string numbers)
		{
			bool rv = false;

			// Exactly one letter and four digits are required; anything else, including a null
			// part, returns false and leaves the value unchanged.
			if(numbers != null && numbers.Length == 4 && letters != null && letters.Length == 1)
			{
				switch(letters[0])
				{
					case 'A':
						double hundredthsOfInches;

						if(double.TryParse(numbers, out hundredthsOfInches))
						{
							// The four digits are hundredths of an inch, so A2992 sets 29.92 inHg,
							// while Q1013 sets 1013 millibars.
							InchesOfMercury = hundredthsOfInches * 0.01d;
							rv = true;							
						}
						break;
					case 'Q':
						double millibars;

						if (double.TryParse(numbers, out millibars))
						{
							Millibars = millibars;
							rv = true;							
						}
						break;
				}
			}

			return rv;
		}

		public void ToReadable(StringBuilder builder, bool includeMetricSystem = true)
		{
			var inHg = InchesOfMercuryForAltimeterSetting.ToStringEx(2, false);

			// A two-decimal string can come back as four characters, such as 29.9, which gets a
			// zero added so it reads 29.90.
			if (inHg.Length == 4)
			{
				inHg += '0';
			}

			builder.ToReadable("Altimeter setting is " + inHg);

			if (includeMetricSystem)
			{
				builder.ToReadable("(" + MillibarsForAltimeterSetting.ToStringEx(1, true) + " millibars)");
			}

			builder.Append('.');
		}

		public override string ToString()
		{
			// Writes hundredths as four whole digits, so 29.92 becomes A2992, the same form Parse
			// reads.
			return "A" + (InchesOfMercury * 100).ToWhole(4, false);
		}
	}
}
