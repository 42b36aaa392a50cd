using System;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core
{
	/// <summary>
	/// Math extension class.
	/// </summary>
	public static class MathEx
	{
		#region Distance

		/// <summary>
		/// Converts feet to kilometers.
		/// </summary>
		/// <param name="feet">The feet.</param>
		public static double FeetToKilometers(this double feet)
		{
			// Example: 1000 ft * 3.048e-4 = 0.3048 km.
			return feet * 3.048e-4;
		}

		/// <summary>
		/// Converts feet to meters.
		/// </summary>
		/// <param name="feet">The feet.</param>
		public static double FeetToMeters(this double feet)
		{
			// One foot is exactly 0.3048 m.
			return feet * 3.048e-1;
		}

		/// <summary>
		/// Converts feet to miles.
		/// </summary>
		/// <param name="feet">The feet.</param>
		public static double FeetToMiles(this double feet)
		{
			// Example: 5280 ft * 0.00018939394 ≈ 1 mile.
			return feet * .00018939394;
		}

		/// <summary>
		/// Converts feet to nautical miles.
		/// </summary>
		/// <param name="feet">The feet.</param>
		public static double FeetToNauticalMiles(this double feet)
		{
			// Example: 6076.1155 ft * 1.64579e-4 ≈ 1 nautical mile, the inverse of
			// NauticalMilesToFeet.
			return feet * 1.64579e-4;
		}

		/// <summary>
		/// Converts kilometers to feet.
		/// </summary>
		/// <param name="kilometers">The kilometers.</param>
		public static double KilometersToFeet(this double kilometers)
		{
			// This is the inverse of FeetToKilometers: 1 km ≈ 3280.84 ft.
			return kilometers * 3280.8399;
		}

		/// <summary>
		/// Converts kilometers to meters.
		/// </summary>
		/// <param name="kilometers">The kilometers.</param>
		public static double KilometersToMeters(double kilometers)
		{
			return kilometers * 1000;
		}

		/// <summary>
		/// Converts meters to feet.
		/// </summary>
		/// <param name="meters">The meters.</param>
		public static double MetersToFeet(this double meters)
		{
			// Example: 100 m * 3.280839895 ≈ 328.08 ft.
			return meters * 3.280839895;
		}

		/// <summary>
		/// Converts meters to kilometers.
		/// </summary>
		/// <param name="meters">The meters.</param>
		public static double MetersToKilometers(double meters)
		{
			return meters * 0.001;
		}

		/// <summary>
		/// Converts miles to feet.
		/// </summary>
		/// <param name="miles">The miles.</param>
		public static double MilesToFeet(this double miles)
		{
			return miles * 5280;
		}

		/// <summary>
		/// Converts nautical miles to feet.
		/// </summary>
		/// <param name="miles">The miles.</param>
		public static double NauticalMilesToFeet(
			this double miles)
		{
			// One nautical mile is 1852 m, which is about 6076.1155 ft.
			return miles * 6076.1155;
		}

		#endregion Distance


		#region Fuel

		/// <summary>
		/// Converts gallons to liters.
		/// </summary>
		/// <param name="gallons">The gallons.</param>
		public static double GallonsToLiters(this double gallons)
		{
			// These are US gallons; LitersToGallons uses the rounded inverse.
			return gallons * 3.78541;
		}

		/// <summary>
		/// Converts liters to gallons.
		/// </summary>
		/// <param name="liters">The liters.</param>
		public static double LitersToGallons(this double liters)
		{
			// Example: 3.78541 L * 0.264172 ≈ 1 gallon.
			return liters * 0.264172;
		}

		#endregion Fuel


		#region Latitude/Longitude

		/// <summary>
		/// Checks the latitude to ensure it is a valid range (-90 to 90)..
		/// </summary>
		/// <param name="latitude">The latitude.</param>
		/// <param name="throwException">if set to <c>true</c> will throw an exception.</param>
		/// <exception cref="ArgumentOutOfRangeException">throwException - The valid range for Latitudes is -90 to 90.</exception>
		public static bool CheckLatitude(double latitude, bool throwException = true)
		{
			// CorrectLatitude works on a local copy, so the caller's value is never clamped here.
			bool valid = !CorrectLatitude(ref latitude);
			if (!valid && throwException)
				throw new ArgumentOutOfRangeException("latitude", "The valid range for Latitudes is -90 to 90.");
			return valid;
		}

		/// <summary>
		/// Checks and corrects latitude to ensure it is a valid range (-90 to 90).
		/// </summary>
		/// <param name="latitude">The latitude.</param>
		public static bool CorrectLatitude(ref double latitude)
		{
			// Values of exactly -90 and 90 are valid and are left unchanged.
			bool changed = false;
			if (latitude < -90)
			{
				latitude = -90;
				changed = true;
			}
			else if (latitude > 90)
			{
				latitude = 90;
				changed = true;
			}

			// The return value is true only when the value was clamped.
			return changed;
		}

		/// <summary>
		/// Checks the longitude to ensure it is a valid range (-180 to 180).
		/// </summary>
		/// <param name="longitude">The longitude.</param>
		/// <param name="throwException">if set to <c>true</c> will throw an exception.</param>
		/// <exception cref="ArgumentOutOfRangeException">throwException - The valid range for Longitudes is -180 to 180.</exception>
		public static bool CheckLongitude(double longitude, bool throwException = true)
		{
			// This works on a copy, so the argument is only checked, not clamped.
			bool valid = !CorrectLongitude(ref longitude);
			if (!valid && throwException)
				throw new ArgumentOutOfRangeException("longitude", "The valid range for Longitudes is -180 to 180.");
			return valid;
		}

		/// <summary>
		/// Checks and corrects longitude to ensure it is a valid range (-180 to 180).
		/// </summary>
		/// <param name="longitude">The longitude.</param>
		public static bool CorrectLongitude(ref double longitude)
		{
			// Values of exactly -180 and 180 are valid and are left unchanged.
			bool changed = false;
			if (longitude < -180)
			{
				longitude = -180;
				changed = true;
			}
			else if (longitude > 180)
			{
				longitude = 180;
				changed = true;
			}

			return changed;
		}

		/// <summary>
		/// Converts the <paramref name="degrees" />, <paramref name="minutes" />, and <paramref name="seconds" /> to a <see langword="double" />.
		/// </summary>
		/// <param name="degrees">The degrees.</param>
		/// <param name="minutes">The minutes.</param>
		/// <param name="seconds">The seconds.</param>
		public static double DegreesMinutesSecondsToDecimal(short degrees, ushort minutes, ushort seconds)
		{
			// The sign is taken from degrees alone, and minutes and seconds always add to the
			// size. Example: (-12, 30, 0) gives -12.5.
			double value = Math.Abs(degrees) + minutes / 60.0 + seconds / 3600.0;
			// A value of -0 degrees has no sign in a short, so a southern or western value under
			// one degree comes out positive.
			if (degrees < 0)
				value *= -1;
			return value;
		}

		/// <summary>
		/// Converts the <paramref name="degrees" />,<paramref name="minutes" />,<paramref name="seconds" /> to a latitude.
		/// </summary>
		/// <param name="degrees">The degrees.</param>
		/// <param name="minutes">The minutes.</param>
		/// <param name="seconds">The seconds.</param>
		public static double DegreesMinutesSecondsToLatitude(short degrees, ushort minutes, ushort seconds)
		{
			double value = DegreesMinutesSecondsToDecimal(degrees, minutes, seconds);
			// This throws ArgumentOutOfRangeException when the result is outside ±90, for example
			// (91, 0, 0).
			CheckLatitude(value);
			return value;
		}

		/// <summary>
		/// Converts the <paramref name="degrees" />,<paramref name="minutes" />,<paramref name="seconds" /> to a <see langword="double" />.
		/// </summary>
		/// <param name="degrees">The degrees.</param>
		/// <param name="minutes">The minutes.</param>
		/// <param name="seconds">The seconds.</param>
		public static double DegreesMinutesSecondsToLongitude(short degrees, ushort minutes, ushort seconds)
		{
			double value = DegreesMinutesSecondsToDecimal(degrees, minutes, seconds);
			// This throws when the result is outside ±180.
			CheckLongitude(value);
			return value;
		}

		#endregion Latitude/Longitude


		#region Minutes/Seconds

		/// <summary>
		/// Converts degrees to radians.
		/// </summary>
		/// <param name="d">The d.</param>
		public static double DegreesToRadians(this double d)
		{
			// The factor is π/180.
			return 0.017453292519943295 * d;
		}

		/// <summary>
		/// Converts distance to radians.
		/// </summary>
		/// <param name="d">The d.</param>
		public static double DistanceToRadians(double d)
		{
			// This is the reciprocal of the RadiansToDistance factor, so it maps a distance in
			// minutes of arc to radians.
			return 0.0002908882086657216 * d;
		}

		/// <summary>
		/// Normalizes to zero degrees. The valid range for degrees is <c>0 to 359.1</c>.
		/// </summary>
		/// <param name="degrees">The degrees.</param>
		/// <param name="roundToZeroGreaterThan">Round to zero greater than whole number.</param>
		public static double NormalizeDegrees(this double degrees, double roundToZeroGreaterThan = 359.9)
		{
			// convert angle to appropriate value
			if (degrees > 360)
				degrees %= 360;
			else if (degrees < 0)
				degrees = 360 + degrees % 360;

			// check for zero degrees issues (with rounding wind speed)
			if (degrees > roundToZeroGreaterThan)
				degrees = 0;

			// Examples: 725 gives 5, -30 gives 330, 360 stays 360 and is then set to 0 because it
			// is above 359.9.
			return degrees;
		}

		/// <summary>
		/// Points the on the circle.
		/// </summary>
		/// <param name="centerX">The center of the X.</param>
		/// <param name="centerY">The center of the Y.</param>
		/// <param name="radius">The radius.</param>
		/// <param name="angle">The angle.</param>
		/// <param name="pointX">The point X.</param>
		/// <param name="pointY">The point Y.</param>
		public static void PointOnCircle(double centerX, double centerY, double radius, double angle, out double pointX, out double pointY)
		{
			// The diameter is passed because the ellipse code uses half of the width and height as
			// its radii.
			PointOnEllipse(centerX, centerY, radius * 2, radius * 2, angle, out pointX, out pointY);
		}

		/// <summary>
		/// Points the on the ellipse.
		/// </summary>
		/// <param name="centerX">The center of the X.</param>
		/// <param name="centerY">The center of the Y.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height</param>
		/// <param name="angle">The angle.</param>
		/// <param name="pointX">The point X.</param>
		/// <param name="pointY">The point Y.</param>
		public static void PointOnEllipse(double centerX, double centerY, double width, double height, double angle, out double pointX, out double pointY)
		{
			// The 90° shift puts angle 0 at the top. With y growing downward as on screen, 0 gives
			// the point at centerY - height/2, and the angle grows clockwise.
			angle = NormalizeDegrees(angle - 90);
			pointX = centerX + width.Half() * Math.Cos(DegreesToRadians(angle));
			pointY = centerY + height.Half() * Math.Sin(DegreesToRadians(angle));
		}

		/// <summary>
		/// Converts radians to degrees.
		/// </summary>
		/// <param name="d">The d.</param>
		public static double RadiansToDegrees(this double d)
		{
			// The factor is 180/π.
			return 57.29577951308232 * d;
		}

		/// <summary>
		/// Converts radians to distance.
		/// </summary>
		/// <param name="d">The d.</param>
		public static double RadiansToDistance(double d)
		{
			// The factor is 10800/π, the number of minutes of arc in one radian.
			return 3437.7467707849396 * d;
		}

		#endregion Minutes/Seconds


		#region Speed

		/// <summary>
		/// Converts feet per minute to knots.
		/// </summary>
		/// <param name="fpm">The FPM.</param>
		public static double FeetPerMinuteToKnots(double fpm)
		{
			// Example: 101.269 fpm * 0.00987473 ≈ 1 knot.
			return fpm * 0.00987473;
		}

		/// <summary>
		/// Converts kilometers per hour to knots.
		/// </summary>
		/// <param name="kph">The KPH.</param>
		public static double KilometersPerHourToKnots(double kph)
		{
			return kph * 0.5399568;
		}

		/// <summary>
		/// Converts knots to feet per minute.
		/// </summary>
		/// <param name="knots">The knots.</param>
		public static double KnotsToFeetPerMinute(double knots)
		{
			return knots * 101.269;
		}

		/// <summary>
		/// Converts knots to kilometers per hour.
		/// </summary>
		/// <param name="knots">The knots.</param>
		public static double KnotsToKilometersPerHour(double knots)
		{
			// One knot is exactly 1.852 km/h.
			return knots * 1.852;
		}

		/// <summary>
		/// Converts knots to meters per second.
		/// </summary>
		/// <param name="knots">The knots.</param>
		public static double KnotsToMetersPerSecond(double knots)
		{
			// The factor is 1852 / 3600.
			return knots * 0.5144444;
		}

		/// <summary>
		/// Converts knots to miles per hour.
		/// </summary>
		/// <param name="knots">The knots.</param>
		public static double KnotsToMilesPerHour(double knots)
		{
			return knots * 1.1507794480235;
		}

		/// <summary>
		/// Converts meters per second to knots.
		/// </summary>
		/// <param name="mps">The mps.</param>
		public static double MetersPerSecondToKnots(double mps)
		{
			return mps * 1.943844;
		}

		/// <summary>
		/// Converts miles per hour to knots.
		/// </summary>
		/// <param name="mph">The mph.</param>
		public static double MilesPerHourToKnots(double mph)
		{
			return mph * 0.8689762;
		}

		#endregion Speed


		#region Pressure

		/// <summary>
		/// Converts inches of mercury to millibars.
		/// </summary>
		/// <param name="inchesOfMercury">The inches of mercury.</param>
		public static double InchesOfMercuryToMillibars(double inchesOfMercury)
		{
			// Example: 29.92 inHg ≈ 1013.2 mb.
			return inchesOfMercury * 33.863886666667;
		}

		/// <summary>
		/// Converts inches of mercury to pounds per square inch.
		/// </summary>
		/// <param name="inchesOfMercury">The inches of mercury.</param>
		public static double InchesOfMercuryToPoundsPerSquareInch(double inchesOfMercury)
		{
			return inchesOfMercury * 0.491154;
		}

		/// <summary>
		/// Converts millibars to inches of mercury.
		/// </summary>
		/// <param name="millibars">The millibars.</param>
		public static double MillibarsToInchesOfMercury(double millibars)
		{
			// This is about the inverse of the factor 33.8639.
			return millibars * 0.0295299830714450;
		}

		/// <summary>
		/// Converts pounds per square inch to inches of mercury.
		/// </summary>
		/// <param name="poundsPerSquareInch">The pounds per square inch.</param>
		public static double PoundsPerSquareInchToInchesOfMercury(double poundsPerSquareInch)
		{
			return poundsPerSquareInch * 2.03602;
		}

		#endregion Pressure


		#region Temperature

		/// <summary>
		/// Converts Celcius to Fahrenheit.
		/// </summary>
		/// <param name="temp">The temp.</param>
		public static double CelciusToFahrenheit(this double temp)
		{
			// Example: 100 °C * 1.8 + 32 = 212 °F.
			return temp * 1.8 + 32.0;
		}

		/// <summary>
		/// Converts Celcius to Kelvin.
		/// </summary>
		/// <param name="temp">The temp.</param>
		public static double CelciusToKelvin(double temp)
		{
			return temp + 273.15;
		}

		/// <summary>
		/// Converts Celcius to Rankine.
		/// </summary>
		/// <param name="temp">The temp.</param>
		public static double CelciusToRankine(double temp)
		{
			// This goes through Fahrenheit: 0 °C → 32 °F → 491.67 °R.
			return FahrenheitToRankine(CelciusToFahrenheit(temp));
		}

		/// <summary>
		/// Converts Fahrenheit to Celcius.
		/// </summary>
		/// <param name="temp">The temp.</param>
		public static double FahrenheitToCelcius(double temp)
		{
			// The factor is 5/9. Example: 212 °F gives 100 °C.
			return (temp - 32.0) * 0.5555555555555556;
		}

		/// <summary>
		/// Converts Fahrenheit to Kelvin.
		/// </summary>
		/// <param name="temp">The temp.</param>
		public static double FahrenheitToKelvin(double temp)
		{
			return FahrenheitToCelcius(temp) + 273.15;
		}

		/// <summary>
		/// Converts Fahrenheit to Rankine.
		/// </summary>
		/// <param name="temp">The temp.</param>
		public static double FahrenheitToRankine(double temp)
		{
			// Rankine is Fahrenheit offset so that 0 °R is absolute zero.
			return temp + 459.67;
		}

		/// <summary>
		/// Converts Kelvin to Celcius.
		/// </summary>
		/// <param name="temp">The temp.</param>
		public static double KelvinToCelcius(double temp)
		{
			return temp - 273.15;
		}

		/// <summary>
		/// Converts Kelvin to Fahrenheit.
		/// </summary>
		/// <param name="temp">The temp.</param>
		public static double KelvinToFahrenheit(double temp)
		{
			return CelciusToFahrenheit(KelvinToCelcius(temp));
		}

		/// <summary>
		/// Converts Rankine to Fahrenheit.
		/// </summary>
		/// <param name="temp">The temp.</param>
		public static double RankineToFahrenheit(double temp)
		{
			return temp - 459.67;
		}

		#endregion Temperature
	}
}
