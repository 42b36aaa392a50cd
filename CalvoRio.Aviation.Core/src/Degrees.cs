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
				// Values over 180 are folded back to negative ones, so 350 gives -10 and left and
				// right banks stay apart.
				return Value > 180 ? Value - 360 : Value;
			}
		}

		/// <summary>
		/// Valid input is first normalized into 0 to 359.9; input the base check refuses is invalid.
		/// </summary>
		public override bool IsValidValue(ref double value, bool throwExceptions = false)
		{
			var result = base.IsValidValue(ref value, throwExceptions);
			if(result)
			{
				value = value.NormalizeDegrees(359.9d);
			}

			return result;
		}

		public override string ToString()
		{
			return Value.ToWhole(0, false) + Constants.DegreeSymbol;
		}
	}
}
