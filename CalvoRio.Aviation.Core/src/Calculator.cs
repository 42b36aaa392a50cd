/*
 * Stateless aviation formulas over the library's unit types. Methods that divide by or take powers
 * of pressure first call CheckPressure, which throws when the pressure is too low. The
 * great-circle methods all go through GetGreatCircle and keep only the outputs they need. Turn
 * radius and turn rate return zero rather than throwing when their inputs are not positive.
 */
using System;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using static System.Math;

namespace CalvoRio.Aviation.Core
{
	public static class Calculator
	{
		public static bool CheckPressure(BarometricPressure pressure, bool throwException = true)
		{
			bool rv = pressure.InchesOfMercury > Pressure.MinPressure;

			if (!rv && throwException)
			{
				throw new ArgumentOutOfRangeException("pressure");
			}

			return rv;
		}

		public static Altitude GetAltitude(Temperature temperature, BarometricPressure pressure, AltimeterSetting altimeterSetting = null)
		{
			CheckPressure(pressure, true);

			// Without an altimeter setting, 1013.25 mb is the reference, so a station pressure
			// equal to the reference gives a ratio of 1 and an altitude of 0.
			double altimeterMillibars = BarometricPressure.StandardMillibars;

			if (altimeterSetting != null)
			{
				altimeterMillibars = altimeterSetting.Millibars;
			}

			// The bracketed term is in meters and is converted to feet; a station pressure below
			// the reference gives a positive altitude.
			return new Altitude(MathEx.MetersToFeet(((Pow((altimeterMillibars / pressure.Millibars), 0.19022256039566293d)) - 1.0d) * temperature.Kelvin / 0.0065d));
		}

		public static Altitude GetDensityAltitude(BarometricPressure pressure, Temperature temperature, Temperature dewPoint)
		{
			CheckPressure(pressure, true);

			var celcius = dewPoint.Celcius;

			// The vapor-pressure exponent divides by 237.7 plus the dew point, so a dew point at
			// or below -237.7 °C would divide by zero or flip the sign.
			if (celcius <= -237.7d)
			{
				throw new ArgumentOutOfRangeException("dewPoint");
			}

			var factor = 7.5d * celcius / (237.7d + celcius);
			var vaporPressure = 6.11d * Pow(10, factor);
			// A higher vapor share of station pressure raises the virtual temperature and
			// therefore the density altitude.
			var virtualKelvin = temperature.Kelvin / (1.0d - vaporPressure / pressure.Millibars * 0.378d);
			var virtualTemperature = new Temperature { Kelvin = virtualKelvin };

			factor = 17.326d * pressure.InchesOfMercury / virtualTemperature.Rankine;
			return new Altitude(145366.0d * (1.0d - Pow(factor, 0.235d)));
		}

		public static Temperature GetDewPoint(Temperature airTemperature, Humidity humidity)
		{
			var celcius = airTemperature.Celcius;
			// Actual vapor pressure is humidity times the saturation value at the air temperature;
			// Humidity's 1 to 100 clamp keeps e positive, so Log is defined.
			var e = (humidity.Value * 0.01d) * 6.112d * Exp((17.62d * celcius) / (celcius + 243.12d));
			var cNumerator = 243.12d * Log(e) - 440.1d;
			var cDenominator = 19.43d - Log(e);
			// This inverts the same curve: at 100% humidity the constants cancel to within
			// rounding, and the dew point equals the air temperature.
			var dewPointCelcius = cNumerator / cDenominator;

			return new Temperature(dewPointCelcius.CelciusToFahrenheit());
		}

		public static void GetGreatCircle(LatitudeLongitude origin, LatitudeLongitude destination, out Direction initialCourse, out Direction finalCourse, out Distance distance)
		{
			// convert lat/lon to radians
			var φ1 = origin.Latitude.Radians;
			var λ1 = origin.Longitude.Radians;
			var φ2 = destination.Latitude.Radians;
			var λ2 = destination.Longitude.Radians;

			// D is the cosine of the central angle by the spherical law of cosines; Acos(D) times
			// 6378.137 gives kilometers, which are converted to feet at the end.
			var D = Sin(φ1) * Sin(φ2) + Cos(φ1) * Cos(φ2) * Cos(λ1 - λ2);
			var φx = Sin(Acos(D));
			var dist = Acos(D) * 6378.137d;
			var Ysubψ = Sin(φ2) - Sin(φ1) * D;
			var Xsubψ = Cos(φ1) * φx;
			var ψ = Acos(Ysubψ / Xsubψ);
			var Ysubφ = Sin(φ1) - Sin(φ2) * D;
			var Xsubφ = Cos(φ2) * φx;
			var φ = Acos(Ysubφ / Xsubφ);
			var ψdeg = ψ.RadiansToDegrees();
			var φdeg = φ.RadiansToDegrees();

			// Acos gives only 0 to 180 degrees, so the sign of the longitude difference picks
			// which side of north the courses fall on; the difference is wrapped into (-π, π] so
			// routes across the 180° meridian take the right side.
			var Δλ = λ1 - λ2;
			if (Δλ > PI)
			{
				Δλ -= 2 * PI;
			}
			else if (Δλ <= -PI)
			{
				Δλ += 2 * PI;
			}

			if (Δλ >= 0 && Δλ <= PI) // formulas from https://wiki.flightgear.org/Great-circle_navigation
			{
				// When the destination is west of the origin, the Acos angles are mirrored. For
				// example, 0,0 to 0,-90 gives ψ = 90 and φ = 90, so both courses become 270.
				ψdeg = 360.0d - ψdeg;
				φdeg = 180.0d + φdeg;

				if (Δλ.AreClose(0.0d, 0.0000000001d)) // 0.0000000001 appears to be a good break point when these are zero
				{
					// On the same meridian the course is due north or due south, depending on
					// which latitude is larger.
					if (φ2 >= φ1)
					{
						ψdeg = 0.0d;
						φdeg = 0.0d;
					}
					else
					{
						ψdeg = 180.0d;
						φdeg = 180.0d;
					}
				}
			}
			else
			{
				φdeg = 180.0d - φdeg; // this was also a problem that I found by working the math problem in an excel spreadsheet
			}

			initialCourse = new Direction(ψdeg);
			finalCourse = new Direction(φdeg);
			distance = new Distance(dist.KilometersToFeet());
		}

		public static void GetGreatCircleCourses(LatitudeLongitude origin, LatitudeLongitude destination, out Direction initialCourse, out Direction finalCourse)
		{
			GetGreatCircle(origin, destination, out initialCourse, out finalCourse, out _);
		}

		public static Direction GetGreatCircleFinalCourse(LatitudeLongitude origin, LatitudeLongitude destination)
		{
			GetGreatCircleCourses(origin, destination, out _, out var rv);
			return rv;
		}

		public static Direction GetGreatCircleInitialCourse(LatitudeLongitude origin, LatitudeLongitude destination)
		{
			GetGreatCircleCourses(origin, destination, out var rv, out _);
			return rv;
		}

		public static LoadFactor GetLoadFactor(Degrees roll)
		{
			// Roll is folded to ±180 so left and right banks match; 60° gives 1 / cos 60° = 2.0,
			// and beyond 89° the factor is reported as double.MaxValue.
			return new LoadFactor(Abs(roll.ValueAsPositiveNegative) > 89.0d ? double.MaxValue : (1.0d / Cos(roll.ValueAsPositiveNegative.DegreesToRadians())));
		}

		/// <summary>
		/// Pressure Altitude is the altitude above the standard datum plane (i.e. the theoretical altitude
		/// where the pressure would be 29.92 inHg)
		/// </summary>
		/// <param name="pressure"></param>
		/// <returns></returns>
		public static Altitude GetPressureAltitude(BarometricPressure pressure)
		{
			CheckPressure(pressure, true);

			return new Altitude((1.0d - Pow(pressure.Millibars / BarometricPressure.StandardMillibars, 0.190284d)) * 145366.45d);
		}

		public static TrueAirspeed GetTrueAirspeed(Airspeed calibratedAirspeed, Altitude densityAltitude)
		{
			// https://aerotoolbox.com/true-airspeed/
			return new TrueAirspeed((1.0d / Pow(Pow((288.15d - (densityAltitude.Feet * 0.0019812d)) / 288.15d, 4.255880562967881d), 0.5d)) * calibratedAirspeed.Knots);
		}

		public static Distance GetTurnRadius(Degrees roll, Speed speed)
		{
			var speedValue = speed.Knots;
			var rollValue = roll.ValueAsPositiveNegative;

			if(!(speedValue > 0.0d) || !(rollValue > 0.0d))
			{
				return new Distance(0.0d);
			}

			// 0.01745 converts degrees to radians; the radius is in feet, the unit the Distance
			// constructor takes.
			return new Distance(Pow(speedValue, 2) / (11.23d * Tan(0.01745d * rollValue)));
		}

		public static Degrees GetTurnRate(Speed speed, Distance turnRadius)
		{
			return new Degrees(speed.Knots > 0.0d && turnRadius.Feet > 0.0d ? 96.7d * speed.Knots / turnRadius.Feet : 0.0d);
		}

		public static Temperature GetWindChill(Temperature temperature, Speed windSpeed)
		{
			// When no chill applies, the same Temperature instance is returned rather than a copy,
			// so changes to the result also change the input.
			var windChill = temperature;
			var mph = windSpeed.MilesPerHour;
			var fahrenheit = temperature.Fahrenheit;

			if (mph > 0.0d && fahrenheit < 76.0)
			{
				windChill = new Temperature(35.74d + 0.6215d * fahrenheit - 35.75d * Pow(mph, 0.16d) + 0.4275d * fahrenheit * Pow(mph, 0.16d));
			}

			return windChill;
		}
	}
}
