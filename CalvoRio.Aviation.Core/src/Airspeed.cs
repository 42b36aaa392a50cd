/*
 * Speed value in knots that adds a non-negative rule to the base check; Clone builds a new
 * instance through the copy constructor.
 */
using System;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
	public class Airspeed : Speed
	{
		public Airspeed()
		{
		}

		public Airspeed(double knots) : base(knots)
		{
		}

		public Airspeed(DoubleValue source) : base(source)
		{
		}

		public Airspeed Clone()
		{
			return new Airspeed(this);
		}

		public override bool IsValidValue(ref double value, bool throwExceptions = false)
		{
			if (base.IsValidValue(ref value, throwExceptions))
			{
				// Negative speeds are refused: with throwExceptions set they raise
				// ArgumentOutOfRangeException, otherwise the method returns false.
				if (value < 0.0)
				{
					if (throwExceptions)
					{
						throw new ArgumentOutOfRangeException("value");
					}
					return false;
				}

				return true;
			}

			return false;
		}
	}
}
