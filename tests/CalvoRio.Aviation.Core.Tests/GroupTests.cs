/*
 * Checks each weather report group parser on its own: every test builds a fresh group object,
 * feeds it one token and compares the Parse result with the fields it sets and the text ToString
 * writes back. Theories pair a token with its expected written form, or null where parsing must
 * fail. Units in the token are converted to the ones the writer uses, so a token may come back
 * changed.
 */
using System.Collections.Generic;
using System.Text;
using CalvoRio.Aviation.Core;
using Xunit;

namespace CalvoRio.Aviation.Core.Tests
{
    /// <summary>The single group parsers.</summary>
    public class GroupTests
    {
        [Fact]
        public void ParsesEachGroup()
        {
            // A wind with a gust keeps both the steady and the gust speed and writes them back in
            // the same form.
            var wind = new Wind();
            Assert.True(wind.Parse("24015G25KT"));
            Assert.Equal("24015G25KT", wind.ToString());

            var visibility = new Distance();
            // The prefix holds a whole-number token read before the fraction; a successful parse
            // takes it in, so it comes back null.
            var prefix = "2";
            Assert.True(visibility.Parse("1/4SM", ref prefix));
            Assert.Null(prefix);
            // 2 1/4 statute miles is 2.25 × 5280 = 11880 feet, and the whole and fractional parts
            // are written back together.
            Assert.Equal(("2 1/4SM", 11880d), (visibility.ToString(), System.Math.Round(visibility.Feet, 6)));

            var runway = new Runway();
            // Runway 27 left, with a visual range varying from 1400 to 2400 feet and an upward
            // trend.
            Assert.True(runway.ParseVisualRange("R27L/1400V2400FT/U"));
            Assert.Equal((27, RunwayLocations.Left, 1400d, 2400d, RunwayVisualRangeTrends.Upward), (runway.Number, runway.Location, runway.Visibility.Feet, runway.Visibility2.Feet, runway.VisualRangeTrend));

            var sky = new SkyCondition();
            Assert.True(sky.Parse("BKN015CB"));
            // A broken layer at 015 is read in hundreds of feet, so 1500 feet, with a cumulonimbus
            // tag.
            Assert.Equal((CloudCoverages.Broken, 1500d, CloudTypes.Cumulonimbus), (sky.CloudCoverage, sky.CloudBase.Feet, sky.CloudType));

            var weather = new WeatherConditions();
            // The plus sign gives the heavy modifier, TS the descriptor and RA the precipitation
            // type.
            Assert.True(weather.Parse("+TSRA"));
            Assert.Equal((PrecipitationModifiers.Heavy, PrecipitationDescriptors.Thunderstorm, PrecipitationTypes.Rain), (weather.PrecipitationModifier, weather.PrecipitationDescriptor, weather.PrecipitationType));

            var altimeter = new AltimeterSetting();
            Assert.True(altimeter.Parse("Q1013"));
            // A Q group is read in millibars, here 1013.
            Assert.Equal(1013, altimeter.Millibars, 6);

            var speed = new Speed();
            Assert.True(speed.Parse("52KT"));
            Assert.Equal(52, speed.Knots);
        }

        // Calm winds (3 kt or less, bare KT) are written VRB0KT and read "Wind calm.".
        [Theory]
        [InlineData("24015KT", "24015KT")]
        [InlineData("VRB05G15KT", "VRB05G15KT")]
        [InlineData("240100G120KT", "240100G120KT")]
        [InlineData("210V270", "210V270")]
        [InlineData("36008MPS", "36016KT")]
        [InlineData("36014KMH", "36008KT")]
        [InlineData("VRB03KT", "VRB0KT")]
        [InlineData("00000KT", "VRB0KT")]
        [InlineData("24003KT", "VRB0KT")]
        [InlineData("27005KPH", "VRB0KT")]
        [InlineData("KT", "VRB0KT")]
        [InlineData("24015", null)]
        [InlineData("SM", null)]
        public void ParsesWind(string token, string expected)
        {
            var wind = new Wind();
            // A null expected text marks a token Parse has to refuse, such as one with no unit.
            Assert.Equal(expected != null, wind.Parse(token));
            if (expected != null)
            {
                // Speeds are written in knots: 8 m/s × 1.943844 ≈ 15.55 gives 16KT, and 14 km/h ÷
                // 1.852 ≈ 7.56 gives 08KT. 5 km/h is about 2.7 knots, so 27005KPH becomes calm.
                Assert.Equal(expected, wind.ToString());
                // IsCalm and the readable text must agree with the written form, so calm is
                // flagged only when the output is VRB0KT.
                Assert.Equal(expected == "VRB0KT", wind.IsCalm);
                var builder = new StringBuilder();
                wind.ToReadable(builder, false);
                Assert.Equal(expected == "VRB0KT", builder.ToString() == "Wind calm.");
            }
        }

        /// <summary>
        /// Feet come from statute miles at 5280 a mile (1/2SM is 2640), from kilometres at about
        /// 3280.84 a kilometre and from nautical miles at about 6076.12 a mile. M and P set the
        /// less-than and greater-than disposition.
        /// </summary>
        [Theory]
        [InlineData("10SM", null, 52800, "10SM", DistanceDispositions.Unknown)]
        [InlineData("1/2SM", null, 2640, "1/2SM", DistanceDispositions.Unknown)]
        [InlineData("M1/4SM", null, 1320, "M1/4SM", DistanceDispositions.LessThan)]
        [InlineData("P6SM", null, 31680, "P6SM", DistanceDispositions.GreaterThan)]
        [InlineData("3/4SM", "1", 9240, "1 3/4SM", DistanceDispositions.Unknown)]
        [InlineData("5KM", null, 16404.1995, "3SM", DistanceDispositions.Unknown)]
        [InlineData("2NM", null, 12152.231, "2SM", DistanceDispositions.Unknown)]
        [InlineData("1500FT", null, 1500, null, DistanceDispositions.Unknown)]
        public void ParsesVisibility(string token, string prefix, double feet, string expected, DistanceDispositions disposition)
        {
            var distance = new Distance();
            Assert.True(distance.Parse(token, ref prefix));
            Assert.Equal(feet, distance.Feet, 3);
            Assert.Equal(disposition, distance.Disposition);
            if (expected != null)
            {
                // Metric distances are written in whole statute miles: 16404 feet is about 3.11
                // miles, written 3SM, and 12152 feet is about 2.30, written 2SM. The feet token
                // has no expected text, so only its distance is checked.
                Assert.Equal(expected, distance.ToString());
            }
        }

        /// <summary>
        /// A zero denominator, a cut-short unit, an unknown unit and a bare four-digit number are
        /// each refused.
        /// </summary>
        [Theory]
        [InlineData("1/0SM")]
        [InlineData("10S")]
        [InlineData("10XX")]
        [InlineData("9999")]
        public void RefusesBadVisibility(string token)
        {
            var prefix = "1";
            Assert.False(new Distance().Parse(token, ref prefix));
            // A failed parse leaves the prefix as it was, so the whole-number token is still there
            // for whatever reads it next.
            Assert.Equal("1", prefix);
        }

        /// <summary>
        /// Accepted tokens start with R and give a runway number, an optional side, a range with
        /// optional M, P or a V for variation, FT and an optional trend. Runway 00, a range without
        /// FT and a token without the leading R are refused.
        /// </summary>
        [Theory]
        [InlineData("R27L/1400V2400FT/U", true)]
        [InlineData("R09/P6000FT", true)]
        [InlineData("R04R/0600FT/D", true)]
        [InlineData("R36/M0600FT/N", true)]
        [InlineData("R27L", false)]
        [InlineData("R00/0600FT", false)]
        [InlineData("R27L/1400N", false)]
        [InlineData("27L/0600FT", false)]
        public void ParsesRunwayVisualRange(string token, bool valid)
        {
            var runway = new Runway();
            Assert.Equal(valid, runway.ParseVisualRange(token));
            if (valid)
            {
                // Valid tokens are written back exactly as read.
                Assert.Equal(token, runway.ToString());
            }
        }

        /// <summary>
        /// A cover code needs a three-digit base in hundreds of feet unless it is SKC or CLR; the
        /// CB, TCU and trailing MAM tags survive the round trip.
        /// </summary>
        [Theory]
        [InlineData("SKC", "SKC")]
        [InlineData("CLR", "CLR")]
        [InlineData("FEW050", "FEW050")]
        [InlineData("SCT100", "SCT100")]
        [InlineData("BKN015CB", "BKN015CB")]
        [InlineData("OVC030TCU", "OVC030TCU")]
        [InlineData("OVC080CBMAM", "OVC080CBMAM")]
        [InlineData("VV002", "VV002")]
        [InlineData("FEW", null)]
        [InlineData("XYZ100", null)]
        public void ParsesSkyCondition(string token, string expected)
        {
            var sky = new SkyCondition();
            Assert.Equal(expected != null, sky.Parse(token));
            if (expected != null)
            {
                Assert.Equal(expected, sky.ToString());
                // HashSet.Contains goes through Equals and GetHashCode, so the clone must be equal
                // to the original and hash the same.
                Assert.Contains(sky.Clone(), new HashSet<SkyCondition> { sky });
            }
        }

        // Every group that names weather is kept when a report is normalised (IsValid).
        [Theory]
        [InlineData("-RA")]
        [InlineData("+SN")]
        [InlineData("DZ")]
        [InlineData("+TSRA")]
        [InlineData("VCSH")]
        [InlineData("-FZDZ")]
        [InlineData("BLSN")]
        [InlineData("SHRA")]
        [InlineData("MIFG")]
        [InlineData("BCFG")]
        [InlineData("PRFG")]
        [InlineData("DRSN")]
        [InlineData("GR")]
        [InlineData("GS")]
        [InlineData("IC")]
        [InlineData("PL")]
        [InlineData("SG")]
        [InlineData("BR")]
        [InlineData("FG")]
        [InlineData("HZ")]
        [InlineData("FU")]
        [InlineData("DU")]
        [InlineData("SA")]
        [InlineData("PY")]
        [InlineData("VA")]
        [InlineData("BLDU")]
        [InlineData("PO")]
        [InlineData("DS")]
        [InlineData("SS")]
        [InlineData("FC")]
        [InlineData("+FC")]
        [InlineData("SQ")]
        public void ParsesWeather(string token)
        {
            var weather = new WeatherConditions();
            Assert.True(weather.Parse(token));
            Assert.True(weather.IsValid);
            // Each group, intensity signs and descriptors included, writes back unchanged.
            Assert.Equal(token, weather.ToString());
        }

        [Theory]
        [InlineData("RAB")]
        [InlineData("XX")]
        [InlineData("24015KT")]
        public void RefusesUnknownWeather(string token)
        {
            // RAB is refused although it starts with RA, and a wind group is not taken as weather.
            Assert.False(new WeatherConditions().Parse(token));
        }

        /// <summary>
        /// A gives inches of mercury in hundredths, while Q gives millibars, so 1013 ÷ 33.8639 ≈
        /// 29.9139 inches. Other letters and digit counts other than four are refused.
        /// </summary>
        [Theory]
        [InlineData("A2992", 29.92)]
        [InlineData("Q1013", 29.913873)]
        [InlineData("Q0985", 29.087033)]
        [InlineData("A2500", 27.00)]
        [InlineData("B2992", null)]
        [InlineData("A299", null)]
        [InlineData("A29921", null)]
        public void ParsesAltimeterSetting(string token, double? inchesOfMercury)
        {
            var altimeter = new AltimeterSetting();
            Assert.Equal(inchesOfMercury != null, altimeter.Parse(token));
            // A refused token leaves the setting at the standard mercury value, so failures are
            // checked through the same property.
            Assert.Equal(inchesOfMercury ?? BarometricPressure.StandardMercury, altimeter.InchesOfMercury, 6);
        }

        /// <summary>
        /// Converted to knots: 100 mph ÷ 1.150779 ≈ 86.898, 10 m/s × 1.943844 ≈ 19.438, 100 km/h ÷
        /// 1.852 ≈ 53.996, and 1000 ft/min ÷ 101.2686 ≈ 9.875. KPH and KMH both mean kilometres per
        /// hour.
        /// </summary>
        [Theory]
        [InlineData("100KT", 100d)]
        [InlineData("100MPH", 86.89762)]
        [InlineData("10MPS", 19.43844)]
        [InlineData("100KPH", 53.99568)]
        [InlineData("100KMH", 53.99568)]
        [InlineData("1000FPM", 9.87473)]
        [InlineData("100XX", null)]
        [InlineData("KT", null)]
        public void ParsesSpeed(string token, double? knots)
        {
            var speed = new Speed();
            Assert.Equal(knots != null, speed.Parse(token));
            // A refused token leaves the speed at 0 knots.
            Assert.Equal(knots ?? 0, speed.Knots, 5);
        }

        /// <summary>
        /// Celsius is rounded to a whole degree and written with two digits. M marks a value below
        /// zero even when it rounds to 00, as -0.4 does, while +0.4 gives plain 00.
        /// </summary>
        [Theory]
        [InlineData(22, "22")]
        [InlineData(0.6, "01")]
        [InlineData(0.4, "00")]
        [InlineData(0, "00")]
        [InlineData(-0.4, "M00")]
        [InlineData(-5, "M05")]
        [InlineData(-10, "M10")]
        public void WritesTemperatureInReportForm(double celcius, string expected)
        {
            Assert.Equal(expected, new Temperature { Celcius = celcius }.ToString());
        }
    }
}
