/*
 * Parses whole METAR and SPECI lines through Metar.Parse. It checks the fields Parse fills, the
 * text ToString writes back, the plain-English text from ToReadable and the exception thrown for
 * malformed lines. Batches are read with RawMetars.FromString and passed to Metars.Parse. With the
 * interpolation flag, one report a minute is filled in between two reports from the same station.
 */
using System;
using System.Linq;
using CalvoRio.Aviation.Core;
using Xunit;

namespace CalvoRio.Aviation.Core.Tests
{
    /// <summary>Parsing, writing back and describing a METAR, and batches with interpolation.</summary>
    public class MetarTests
    {
        [Fact]
        public void ParsesWritesBackAndDescribesAMetar()
        {
            // Three cloud layers, temperature 22 and dewpoint 12, an A altimeter setting and
            // remarks after RMK.
            const string line = "METAR KMSP 101753Z 24015G25KT 10SM FEW050 SCT100 BKN250 22/12 A2992 RMK AO2 SLP132";
            var metar = Metar.Parse(line);

            Assert.Equal((ReportTypes.Standard, ReportModifiers.Unknown, "KMSP"), (metar.ReportType, metar.ReportModifier, metar.Station.Id));
            // The line gives only day, hour and minute, so the expected time takes its year and
            // month from the current UTC date.
            Assert.Equal(new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 10, 17, 53, 0), metar.DateTime);
            Assert.Equal((240d, 15d, 25d), (metar.Wind.Direction.Value, metar.Wind.Speed.Knots, metar.Wind.GustSpeed.Knots));
            Assert.Equal(10, metar.Visibility.Miles, 3);
            // Layer bases are given in hundreds of feet: 050, 100 and 250 become 5000, 10000 and
            // 25000.
            Assert.Equal(new[] { 5000d, 10000, 25000 }, metar.SkyConditions.Select(s => s.CloudBase.Feet));
            Assert.Equal(22, metar.Temperature.Celcius, 6);
            Assert.Equal(12, metar.DewPoint.Celcius, 6);
            Assert.Equal(29.92, metar.AltimeterSetting.InchesOfMercury, 6);
            Assert.Equal("AO2 SLP132", metar.Remarks);
            // ToString(true) must give the whole line back, the leading METAR word included.
            Assert.Equal(line, metar.ToString(true));

            // EnableMetricSystem adds metric figures in brackets after the imperial ones.
            var text = metar.ToReadable(new MetarOptions { EnableMetricSystem = true });
            Assert.StartsWith("Standard report for KMSP for ", text);
            Assert.Contains("Wind from 240 degrees at 15 knots", text);
            Assert.Contains("Few clouds at 5,000 feet (1,524 meters).", text);
            Assert.Contains("Temperature 72 degrees fahrenheit (22 celcius), dewpoint 54 degrees fahrenheit (12 celcius)", text);
            // At 29.92 inches the pressure altitude is about 1 foot, and at 22 °C with this
            // dewpoint the density altitude is about 1,014 feet.
            Assert.Contains("pressure altitude 1 foot (.4 meters), density altitude +1,014 feet (309 meters). Altimeter setting is 29.92 (1,013.2 millibars).", text);
            Assert.Contains("Remarks: AO2 SLP132", text);
        }

        // Sample METAR and SPECI lines, each written back by ToString().
        [Theory]
        [InlineData("KMSP 101753Z 24015KT 1 1/2SM -RA BR OVC008 M05/M10 A3012", null)]
        [InlineData("SPECI KORD 101812Z AUTO VRB03KT 1/2SM R27L/1400V2400FT/U +TSRA VV002 12/11 A2985", "SPECI KORD 101812Z AUTO VRB0KT 1/2SM R27L/1400V2400FT/U +TSRA VV002 12/11 A2985")]
        [InlineData("KDEN 101753Z 36010KT P6SM SKC 05/M02 A3001", null)]
        [InlineData("KSFO 101756Z COR 00000KT 10SM CLR 18/10 A2998 RMK AO2", "KSFO 101756Z COR VRB0KT 10SM CLR 18/10 A2998 RMK AO2")]
        [InlineData("KJFK 101751Z 18012KT M1/4SM R04R/0600FT/D FG VV001 08/08 A2990", null)]
        [InlineData("KXYZ 101751Z CCA 18012KT 3SM VCSH BKN015CB OVC030TCU OVC080CBMAM 20/18 A2990", "KXYZ 101751Z COR 18012KT 3SM VCSH BKN015CB OVC030TCU OVC080CBMAM 20/18 A2990")]
        [InlineData("KBOS 101754Z 09008MPS 2SM -FZDZ +SN BLSN OVC005 M02/M03 A2970", "KBOS 101754Z 09016KT 2SM -FZDZ +SN BLSN OVC005 M02/M03 A2970")]
        [InlineData("KPHX 101751Z 27020G35KT 5SM BLDU +FC SQ FEW080 38/M05 A2981", null)]
        [InlineData("EDDF 101750Z 24015KT 210V270 8KM FEW030 15/08 Q1013", "EDDF 101750Z VRB15KT 210V270 5SM FEW030 15/08 A2991")]
        [InlineData("msp 101753Z 18005KT 3/4SM DZ HZ FU BKN003 10/09 A3001", "KMSP 101753Z 18005KT 3/4SM DZ HZ FU BKN003 10/09 A3001")]
        [InlineData("KMSP 101753Z 24003KT 10SM SCT040 00/M02 A2992 NOSIG", "KMSP 101753Z VRB0KT 10SM SCT040 00/M02 A2992")]
        [InlineData("KMSP 101753Z 24015KT 10SM SCT040 12/ A2992", "KMSP 101753Z 24015KT 10SM SCT040 12/00 A2992")]
        public void WritesSampleLinesBack(string line, string expected)
        {
            var metar = Metar.Parse(line);
            // Written forms are normalised. CCA becomes COR, and 3 knots or less becomes VRB0KT. A
            // 210V270 range makes the wind VRB15KT, 8KM becomes 5SM and Q1013 becomes A2991. The
            // three-letter msp gains a K, NOSIG is dropped and a missing dewpoint is written 00.
            Assert.Equal(expected ?? line, metar.ToString());
            // Clone normalises: every valid weather group and layer survives it.
            Assert.Equal(metar.ToString(), metar.Clone().ToString());
        }

        /// <summary>
        /// Trend U reads as improving and D as getting worse. M1/4SM is 0.25 miles, shown as .3 at
        /// one decimal, and 15 knots × 1.15078 is about 17 mph.
        /// </summary>
        [Theory]
        [InlineData("SPECI KORD 101812Z AUTO VRB03KT 1/2SM R27L/1400V2400FT/U +TSRA VV002 12/11 A2985", "Runway 27 Left has variable visibility ranging from 1,400 feet to 2,400 feet and is improving. Heavy rain thunderstorm. Sky obscured at 200 feet.")]
        [InlineData("KPHX 101751Z 27020G35KT 5SM BLDU +FC SQ FEW080 38/M05 A2981", "Visibility 5 statute miles. Moderate blowing. Visibility is obscurred by dust. Tornado or waterspout. Moderate.")]
        [InlineData("KJFK 101751Z 18012KT M1/4SM R04R/0600FT/D FG VV001 08/08 A2990", "Visibility less than .3 statute miles. Runway 4 Right has a visibility of 600 feet and is getting worse.")]
        [InlineData("KSFO 101756Z COR 00000KT 10SM CLR 18/10 A2998 RMK AO2", "Standard corrected report for KSFO")]
        [InlineData("KSFO 101756Z COR 00000KT 10SM CLR 18/10 A2998 RMK AO2", "Wind calm.")]
        [InlineData("EDDF 101750Z 24015KT 210V270 8KM FEW030 15/08 Q1013", "Wind variable from 210 to 270 degrees at 15 knots (17 miles per hour).")]
        public void DescribesInPlainEnglish(string line, string expected)
        {
            // Only the expected sentence is checked, not the whole description.
            Assert.Contains(expected, Metar.Parse(line).ToReadable());
        }

        /// <summary>
        /// Refused: a blank line, a station alone, a doubled space, a time without its day, day 32
        /// and a five-letter station.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("KMSP")]
        [InlineData("KMSP  101753Z 24015KT")]
        [InlineData("KMSP 1753Z 24015KT")]
        [InlineData("KMSP 321753Z 24015KT")]
        [InlineData("KMSPX 101753Z 24015KT")]
        public void RefusesMalformedReports(string line)
        {
            // Assert.Throws needs exactly System.Exception, not a subclass, and the message is
            // fixed.
            var ex = Assert.Throws<Exception>(() => Metar.Parse(line));
            Assert.Equal("The METAR to parse is invalid or could not be understood.", ex.Message);
        }

        [Fact]
        public void ParsesABatchWithInterpolation()
        {
            // Lines split on CRLF or LF and the blank line between them is skipped, so two raw
            // reports remain.
            var raw = RawMetars.FromString("KMSP 101753Z 24015KT 10SM -RA BKN050 20/10 A2992\r\n\nKMSP 101803Z 24025KT 10SM -RA BKN050 20/10 A2992\n");
            Assert.Equal(2, raw.Count);
            // Without the interpolation flag no reports are added.
            Assert.Equal(2, Metars.Parse(raw).Count);

            // With interpolation, the ten minutes from 1753 to 1803 give eleven reports, one a
            // minute, with the wind rising one knot each from 15 to 25.
            var metars = Metars.Parse(raw, true);
            Assert.Equal(Enumerable.Range(15, 11).Select(k => (double)k), metars.Select(m => Math.Round(m.Wind.Speed.Knots, 6)));
            // Filled-in reports carry the Interpolated Data remark; the last one is the second
            // input, written without it.
            Assert.Equal("KMSP 101754Z 24016KT 10SM -RA BKN050 20/10 A2992 RMK Interpolated Data", metars[1].ToString());
            Assert.Equal("KMSP 101803Z 24025KT 10SM -RA BKN050 20/10 A2992", metars[10].ToString());
            // An empty string gives null, not an empty list.
            Assert.Null(RawMetars.FromString(""));
        }

        [Fact]
        public void InterpolationTurnsTheShortWayAndRollsIntoTheNextMonth()
        {
            var start = Metar.Parse("KMSP 101758Z 34010KT 10SM CLR 20/10 A2992");
            var end = Metar.Parse("KMSP 101802Z 02010KT 10SM CLR 20/10 A2992");
            // Reports from different stations are not interpolated.
            Assert.Null(start.Interpolate(Metar.Parse("KORD 101802Z 02010KT 10SM CLR 20/10 A2992")));

            start.DateTime = new DateTime(2026, 12, 31, 23, 58, 0, DateTimeKind.Utc);
            // The end is set before the start, so the test expects it moved into the next month:
            // 31 Dec 23:58 to 1 Jan 00:02, four minutes.
            end.DateTime = new DateTime(2026, 12, 1, 0, 2, 0, DateTimeKind.Utc);
            var steps = start.Interpolate(end).ToList();
            // The wind turns from 340 to 020 the short way, 40 degrees over four minutes, so 10
            // degrees a minute. Only the three reports between the ends come back, at 23:59, 00:00
            // and 00:01.
            Assert.Equal(new[] { 350d, 0, 10 }, steps.Select(m => Math.Round(m.Wind.Direction.Value, 6)));
            Assert.Equal(new DateTime(2027, 1, 1, 0, 1, 0), steps[2].DateTime);
        }
    }
}
