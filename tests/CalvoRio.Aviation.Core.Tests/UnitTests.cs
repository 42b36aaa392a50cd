/*
 * Checks unit conversions and the Calculator functions for altitude, airspeed, turns, wind chill
 * and great circles. It also checks how Stations and Station keep and normalise their ids and
 * data. Results are rounded before they are compared, so each expected figure is the outcome of a
 * conversion factor or formula.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoRio.Aviation.Core;
using Xunit;

namespace CalvoRio.Aviation.Core.Tests
{
    /// <summary>Units, the calculator and stations.</summary>
    public class UnitTests
    {
        [Fact]
        public void ConvertsUnits()
        {
            var speed = new Speed(100);
            // 100 knots is 10126.9 ft/min at 101.269 a knot, 185.2 km/h at 1.852, about 51.444 m/s
            // and about 115.078 mph.
            Assert.Equal((10126.9, 185.2, 51.44444, 115.077945), (Math.Round(speed.FeetPerMinute, 6), Math.Round(speed.KilometersPerHour, 6), Math.Round(speed.MetersPerSecond, 6), Math.Round(speed.MilesPerHour, 6)));
            // Flow rate is built from gallons per hour: 10 × 3.78541 litres is 37.8541.
            Assert.Equal(37.8541, new FlowRate(10).LitersPerHour, 6);
            var pressure = new Pressure(29.92);
            // 29.92 inches gives 1013.2 millibars as an altimeter setting and about 14.695 psi.
            Assert.Equal((1013.2, 14.695328), (pressure.MillibarsForAltimeterSetting, Math.Round(pressure.PoundsPerSquareInch, 6)));
            var temperature = new Temperature { Celcius = 15 };
            // 15 °C is 59 °F, 288.15 K and 518.67 °R, which is Fahrenheit plus 459.67.
            Assert.Equal((59d, 288.15, 518.67), (Math.Round(temperature.Fahrenheit, 6), Math.Round(temperature.Kelvin, 6), Math.Round(temperature.Rankine, 6)));
            var distance = new Distance { Kilometers = 1 };
            Assert.Equal((3280.8399, 1000d), (Math.Round(distance.Feet, 6), Math.Round(distance.Meters, 3)));
            Assert.Equal(1, new Distance { NauticalMiles = 1 }.Meters / 1852, 4);
            // Degrees wrap into 0 to 360, so 370 is 10 and -30 is 330. ValueAsPositiveNegative
            // maps 350 to -10.
            Assert.Equal((10d, 330d), (new Degrees(370).Value, new Degrees(-30).Value));
            Assert.Equal((-10d, 10d), (new Degrees(350).ValueAsPositiveNegative, new Degrees(10).ValueAsPositiveNegative));
            // NaN is refused by TrySetValue rather than wrapped.
            Assert.False(new Degrees().TrySetValue(double.NaN));
            // Humidity is held between 1 and 100 percent.
            Assert.Equal(("1%", "100%"), (new Humidity(0).ToString(), new Humidity(150).ToString()));
            // 44 + 52/60 + 55/3600 = 44.881944.
            Assert.Equal(44.881944, new Latitude(44, 52, 55).Value, 6);
            Assert.Equal(PressureUnits.MillibarsForAltimeterSetting, AviationUtility.ConvertToPressureUnit(UnitsOfMeasurement.PressureMillibarsForAltimeterSetting));
            Assert.Equal(PressureUnits.InchesOfMercuryForAltimeterSetting, AviationUtility.ConvertToPressureUnit(UnitsOfMeasurement.PressureInchesOfMercuryForAltimeterSetting));
            Assert.Equal(DistanceUnits.NauticalMiles, AviationUtility.ConvertToDistanceUnit(UnitsOfMeasurement.DistanceNauticalMiles));
        }

        // Seconds are rounded on the whole value, so 60 seconds carry into the minutes.
        [Theory]
        [InlineData(true, 44.8819, "44°52'55N")]
        [InlineData(true, 44.9999, "45°00'00N")]
        [InlineData(false, -93.99999, "94°00'00W")]
        [InlineData(true, -0.5, "0°30'00S")]
        public void WritesDegreesMinutesSeconds(bool latitude, double value, string expected)
        {
            // Negative latitudes end in S and negative longitudes in W, with the degrees written
            // without a sign.
            Assert.Equal(expected, latitude ? new Latitude(value).ToDegreesMinutesSeconds() : new Longitude(value).ToDegreesMinutesSeconds());
        }

        // Expected values from the standard formulas: pressure altitude 145366.45 (1 - (mb/1013.25)^0.190284),
        // NWS density altitude with virtual temperature, hypsometric altitude, Magnus dew point,
        // 1/cos(bank), TAS = CAS / sqrt(σ), r = V²/(11.23 tan φ), NWS wind chill.
        [Fact]
        public void Calculates()
        {
            Assert.Equal(1.16, Calculator.GetPressureAltitude(new BarometricPressure(29.92)).Feet, 2);
            Assert.Equal(1824.16, Calculator.GetPressureAltitude(new BarometricPressure(28.00)).Feet, 2);
            // Both density altitudes use 29.92 inches. With a -40 °C dewpoint at 15 °C the result
            // stays near 20.6 feet, while 35 °C with a 20 °C dewpoint raises it to about 2,586
            // feet.
            Assert.Equal(20.6, Calculator.GetDensityAltitude(new BarometricPressure(29.92), new Temperature { Celcius = 15 }, new Temperature { Celcius = -40 }).Feet, 1);
            Assert.Equal(2586.1, Calculator.GetDensityAltitude(new BarometricPressure(29.92), new Temperature { Celcius = 35 }, new Temperature { Celcius = 20 }).Feet, 1);
            Assert.Equal(5182.5, Calculator.GetAltitude(new Temperature { Celcius = 15 }, new BarometricPressure(24.89), new AltimeterSetting(29.92)).Feet, 1);
            Assert.Equal(9.26, Calculator.GetDewPoint(new Temperature { Celcius = 20 }, new Humidity(50)).Celcius, 2);
            // A 60° bank gives 1/cos 60° = 2, and 300° is -60°, so the same. At 90° the cosine is
            // zero and the result is double.MaxValue.
            Assert.Equal(2, Calculator.GetLoadFactor(new Degrees(60)).Value, 6);
            Assert.Equal(2, Calculator.GetLoadFactor(new Degrees(300)).Value, 6);
            Assert.Equal(double.MaxValue, Calculator.GetLoadFactor(new Degrees(90)).Value);
            Assert.Equal(174.55, Calculator.GetTrueAirspeed(new Airspeed(150), new Altitude(10000)).Knots, 2);
            Assert.Equal(1542.69, Calculator.GetTurnRadius(new Degrees(30), new Speed(100)).Feet, 2);
            // Level flight gives a turn radius of zero.
            Assert.Equal(0, Calculator.GetTurnRadius(new Degrees(0), new Speed(100)).Feet);
            Assert.Equal(0, Calculator.GetTurnRadius(new Degrees(330), new Speed(100)).Feet);
            // 100 knots is about 168.78 ft/s; over a 1543-foot radius that is 0.1094 rad/s, or
            // about 6.267 degrees a second.
            Assert.Equal(6.267, Calculator.GetTurnRate(new Speed(100), new Distance(1543)).Value, 3);
            Assert.Equal(6.22, Calculator.GetWindChill(new Temperature(20), new Speed { MilesPerHour = 15 }).Fahrenheit, 2);
            var warm = new Temperature(80);
            // At 80 degrees the input Temperature instance itself is returned, not a new one.
            Assert.Same(warm, Calculator.GetWindChill(warm, new Speed(20)));
            // A pressure of zero is out of range and throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => Calculator.CheckPressure(new BarometricPressure(0)));
        }

        // Courses from atan2(sin Δλ cos φ2, cos φ1 sin φ2 - sin φ1 cos φ2 cos Δλ), distance on a
        // 6378.137 km sphere; the last two cross the 180° meridian.
        [Theory]
        [InlineData(44.88, -93.22, 41.98, -87.90, 125.04, 128.70, 537.57)]
        [InlineData(41.98, -87.90, 44.88, -93.22, 308.70, 305.04, 537.57)]
        [InlineData(37.62, -122.38, 35.76, 140.39, 303.12, 234.83, 8236.34)]
        [InlineData(0, -170, 0, 170, 270, 270, 2226.39)]
        [InlineData(0, 170, 0, -170, 90, 90, 2226.39)]
        public void FindsTheGreatCircle(double lat1, double lon1, double lat2, double lon2, double initial, double final, double kilometers)
        {
            // Reversing a route gives courses 180° apart from the forward ones: 128.70 final
            // becomes 308.70 initial. On the equator 20° of arc is 6378.137 × 20π/180 ≈ 2226.39
            // km, and the short way across the 180° meridian is due west or due east.
            Calculator.GetGreatCircle(new LatitudeLongitude(lat1, lon1), new LatitudeLongitude(lat2, lon2), out var initialCourse, out var finalCourse, out var distance);
            Assert.Equal((initial, final, kilometers), (Math.Round(initialCourse.Value, 2), Math.Round(finalCourse.Value, 2), Math.Round(distance.Kilometers, 2)));
        }

        [Fact]
        public void KeepsStations()
        {
            var stations = new Stations();
            // The three-letter id msp gains a K, so this station is KMSP.
            var msp = stations.Add(new Station("msp") { City = "Minneapolis", StateId = "mn", CountryId = "us", Elevation = new Altitude(840), LatitudeLongitude = new LatitudeLongitude(44.88, -93.22) });
            // Adding an id already held returns the station kept before, not the new one.
            Assert.Same(msp, stations.Add(new Station("KMSP")));
            // A blank id is not added and gives null.
            Assert.Null(stations.Add(new Station(" ")));
            stations.Add(new Station("ord"));
            Assert.Equal(new[] { "KMSP", "KORD" }, stations.ToMap().Keys.ToArray());
            Assert.True(msp.HasExtendedData);
            // State and country ids are written upper case in the description.
            Assert.Equal("KMSP (Minneapolis, MN - US - Elevation: 840 feet - Latitude: 44.88, Longitude: -93.22)", msp.ToString(false));
            // Equal copies are found in hash sets.
            Assert.Contains(msp.Clone(), new HashSet<Station> { msp });
            Assert.Contains(msp.LatitudeLongitude.Clone(), new HashSet<LatitudeLongitude> { msp.LatitudeLongitude });
        }

        [Theory]
        [InlineData("msp", "KMSP")]
        [InlineData("eddf", "EDDF")]
        [InlineData(" ", "????")]
        [InlineData(null, "????")]
        public void NormalisesStationIds(string id, string expected)
        {
            // A three-letter id such as msp gains a K, a four-letter id is upper-cased, and a
            // blank or null id becomes ????.
            Assert.Equal(expected, new Station { Id = id }.Id);
        }

        [Fact]
        public void RefusesBadStationData()
        {
            // An id longer than four letters throws from the setter, while TrySetValue reports the
            // same case with false. A three-letter state and a country id with a digit throw as
            // well.
            Assert.Throws<ArgumentException>(() => new Station().Id = "KMSPX");
            Assert.False(new Station().TrySetValue("KMSPX"));
            Assert.Throws<ArgumentException>(() => new Station("KMSP").StateId = "MNN");
            Assert.Throws<ArgumentException>(() => new Station("KMSP").CountryId = "U1");
        }
    }
}
