/*
 * Fuel flow stored in gallons per hour, with liters per hour converted on each read and write
 * through the GallonsToLiters and LitersToGallons extensions. Get and Set pick the unit from
 * FlowRates and throw ArgumentOutOfRangeException for any other value.
 */
using System;
using CalvoRio.Core;
using CalvoRio.Core.Patterns;
using static System.Math;

namespace CalvoRio.Aviation.Core
{
	public class FlowRate : DoubleValue
	{
		public FlowRate()
		{
		}

		public FlowRate(double gallonsPerHour) : base(gallonsPerHour)
		{
		}

		public FlowRate(DoubleValue source) : base(source)
		{
		}

		public new FlowRate Clone()
		{
			return new FlowRate(this);
		}

		public double Get(FlowRates units)
		{
			switch (units)
			{
				case FlowRates.GallonsPerHour:
					return GallonsPerHour;
				case FlowRates.LitersPerHour:
					return LitersPerHour;
				default:
					throw new ArgumentOutOfRangeException("units");
			}
		}

		public double LitersPerHour
		{
			get
			{
				return GallonsPerHour.GallonsToLiters();
			}
			set
			{
				// A liters value is stored as gallons, so reading it back passes through two
				// conversions and may differ by rounding.
				GallonsPerHour = value.LitersToGallons();
			}
		}

		public double GallonsPerHour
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

		public void Set(double value, FlowRates units)
		{
			switch (units)
			{
				case FlowRates.GallonsPerHour:
					GallonsPerHour = value;
					break;
				case FlowRates.LitersPerHour:
					LitersPerHour = value;
					break;
				default:
					throw new ArgumentOutOfRangeException("units");
			}
		}
	}
}
