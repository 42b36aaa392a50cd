/*
 * Relative humidity as a whole percent, kept within 1 to 100 by clamping in both the constructor
 * and validation; the default is 1.
 */
using System;
using CalvoRio.Core.Patterns;
using static System.Math;

namespace CalvoRio.Aviation.Core
{
	public class Humidity : ValueBase<ushort>
	{
		public Humidity() : this(1)
		{
		}

		public Humidity(ushort percent) : base(CorrectValue(percent))
		{
		}

		public Humidity(ValueBase<ushort> source) : base(source)
		{
		}

		public new Humidity Clone()
		{
			return new Humidity(this);
		}

		private static ushort CorrectValue(ushort percent)
		{
			// For example, 0 becomes 1 and 150 becomes 100; the lower bound keeps GetDewPoint's
			// logarithm finite.
			return Min(Max((ushort)1, percent), (ushort)100);
		}

		public override bool IsValidValue(ref ushort value, bool throwExceptions = false)
		{
			bool rv = base.IsValidValue(ref value, throwExceptions);

			if(rv)
			{
				value = CorrectValue(value);
			}

			return rv;
		}

		public override string ToString() => Value + "%";
	}
}
