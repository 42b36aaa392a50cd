/*
 * Compass direction in degrees that adds text forms: whole degrees, optional cardinal letters, and
 * a three-character tens form.
 */
using System;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
	public class Direction : Degrees
	{
		public Direction()
		{
		}

		public Direction(double direction) : base(direction)
		{
		}

		public Direction(DoubleValue source) : base(source)
		{
		}

		public new Direction Clone()
		{
			return new Direction(this);
		}

		public override string ToString()
		{
			return ToString(false);
		}

		public string ToString(bool useCardinalValues)
		{
			var rv = Value.ToWhole(0, false);

			if (useCardinalValues)
			{
				// Matching uses the rounded whole-degree text, so only values that print as 0, 90,
				// 180 or 270 become N, E, S or W.
				switch (rv)
				{
					case "0":
						rv = "N";
						break;
					case "90":
						rv = "E";
						break;
					case "180":
						rv = "S";
						break;
					case "270":
						rv = "W";
						break;
				}
			}

			return rv;
		}

		public string ToString10(bool trimLeadingZero = false)
		{
			// Values below 5, or 355 and above, print as 360 and never as 000.
			var rv = "360";

			if (Value >= 5 && Value < 355)
			{
				rv = (Value / 10).ToWhole(2, false) + '0';
			}

			if(trimLeadingZero && rv.StartsWith("0"))
			{
				rv = rv.Substring(1);
			}

			return rv;
		}
	}
}
