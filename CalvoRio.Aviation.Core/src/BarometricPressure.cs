/*
 * Pressure stored in inches of mercury, with standard reference values in both units that
 * AltimeterSetting and Calculator use as defaults.
 */
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
	public class BarometricPressure : Pressure
	{
		public const double StandardMercury = 29.92125535d;

		public const double StandardMillibars = 1013.25d;

		public BarometricPressure()
		{
		}

		public BarometricPressure(double inchesOfMercury) : base(inchesOfMercury)
		{
		}

		public BarometricPressure(DoubleValue source) : base(source)
		{
		}

		public BarometricPressure Clone()
		{
			return new BarometricPressure(this);
		}
	}
}
