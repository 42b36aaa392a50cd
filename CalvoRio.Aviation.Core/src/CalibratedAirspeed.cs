/*
 * Calibrated airspeed in knots, using Airspeed's non-negative check; Clone returns this type
 * through the copy constructor.
 */
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
	public class CalibratedAirspeed : Airspeed
	{
		public CalibratedAirspeed()
		{
		}

		public CalibratedAirspeed(double knots) : base(knots)
		{
		}

		public CalibratedAirspeed(DoubleValue source) : base(source)
		{
		}

		public new CalibratedAirspeed Clone()
		{
			return new CalibratedAirspeed(this);
		}
	}
}
