using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
	public class Degrees : DoubleValue
	{
		public Degrees()
		{
		}

		public Degrees(double degrees) : base(degrees)
		{
		}

		public Degrees(DoubleValue source) : base(source)
		{
		}
		
		public new Degrees Clone()
		{
			return new Degrees(this);
		}

		public double ValueAsPositiveNegative
		{
			get
			{
				// Values over 180 are folded back, but the sign is not flipped, so 350 gives 10.
				// Left and right banks therefore look alike.
				return Value > 180 ? 360 - Value : Value;
			}
		}

		/// <summary>
		/// This always reports valid; valid input is first normalized into 0 to 359.9.
		/// </summary>
		public override bool IsValidValue(ref double value, bool throwExceptions = false)
		{
			if(base.IsValidValue(ref value, throwExceptions))
			{
				value = value.NormalizeDegrees(359.9d);
			}

			return true;
		}

		public override string ToString()
		{
			return Value.ToWhole(0, false) + "°";
		}
	}
}
