/*
 * Runs xunit tests of the WebServices METAR and station lookups against a local WeatherServer
 * instead of a remote service. The fixture picks a free loopback port and writes the
 * AviationWeatherUri appSetting into the test configuration file. It then forces the configuration
 * to reload and refuses to go on unless Utility.GetConfigurationString returns the new URI. Only
 * after that does it start the server on that port. xunit builds the fixture once for
 * WebServicesTests, so every test shares one server.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml;
using AviationWeatherServer;
using CalvoRio.Core;
using CalvoRio.Core.Collections;
using Xunit;

namespace CalvoRio.Aviation.Core.Tests
{
    /// <summary>
    /// The aviation weather stand-in on a free loopback port, with the AviationWeatherUri appSetting
    /// pointed at it before WebServices is first used.
    /// </summary>
    public sealed class WeatherStandIn : IDisposable
    {
        private readonly WeatherServer _server;

        public WeatherStandIn()
        {
            // Port 0 lets the operating system choose a free port. The probe is stopped before the
            // server starts so that the server can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var uri = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            // Opens the running test assembly's own configuration file so that the changed setting
            // is written to disk rather than only to memory.
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile }, ConfigurationUserLevel.None);
            // The old entry is removed before the add, so the setting holds only the new URI.
            config.AppSettings.Settings.Remove("AviationWeatherUri");
            config.AppSettings.Settings.Add("AviationWeatherUri", uri);
            config.Save();
            // Makes the next appSettings read come from the saved file.
            ConfigurationManager.RefreshSection("appSettings");
            // Mono's RefreshSection does nothing, so its cached configuration is dropped as well.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            // The null-conditional calls turn this into a no-op on runtimes that lack these
            // private fields.
            system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
            // No request may leave the machine: stop here unless the setting is in effect.
            if (Utility.GetConfigurationString("AviationWeatherUri") != uri)
                throw new InvalidOperationException("The AviationWeatherUri appSetting did not take effect.");
            // The server starts only after the configuration check passes, using the port parsed
            // back from the URI.
            _server = new WeatherServer(new Uri(uri).Port);
        }

        /// <summary>
        /// Runs when xunit disposes the fixture after the class's last test, which stops the
        /// server.
        /// </summary>
        public void Dispose() => _server.Dispose();
    }

    /// <summary>METARs by station, state and flight path, and station data, from the stand-in.</summary>
    public class WebServicesTests : IClassFixture<WeatherStandIn>
    {
        /// <summary>
        /// Wraps the ids in the StringList type that the WebServices methods take.
        /// </summary>
        private static StringList Ids(params string[] ids)
        {
            var list = new StringList();
            list.AddRange(ids);
            return list;
        }

        /// <summary>
        /// The first space-separated token of each raw METAR line is its station id.
        /// </summary>
        private static string[] StationsOf(RawMetars raw) => raw.Select(line => line.Split(' ')[0]).ToArray();

        [Fact]
        public void GetsMetarsByStationIdsWithStationDataForEveryReport()
        {
            // The lowercase three-letter "msp" comes back as KMSP.
            Assert.Equal(new[] { "KMSP", "KORD" }, StationsOf(WebServices.GetRawMetarsByStationIds(Ids("msp", "KORD"))));

            // Three hours of one station: every report, each METAR filled though they share the station.
            var metars = Metars.Parse(WebServices.GetRawMetarsByStationIds(Ids("KMSP"), new MetarOptions { HoursBeforeNow = 3 }));
            WebServices.AddStationData(metars);
            Assert.Equal(3, metars.Count);
            // Rounding to six places absorbs floating-point error in Elevation.Meters.
            Assert.All(metars, m => Assert.Equal(("MINNEAPOLIS", "MN", 256d), (m.Station.City, m.Station.StateId, Math.Round(m.Station.Elevation.Meters, 6))));
        }

        [Fact]
        public void GetsMetarsByStateIds()
        {
            // The expected order puts the MN stations first, then the WI stations, each group
            // alphabetical.
            Assert.Equal(new[] { "KDLH", "KMSP", "KRST", "KSTP", "KEAU", "KJVL", "KLSE", "KMSN" }, StationsOf(WebServices.GetRawMetarsByStateIds(Ids("MN", "WI"))));
        }

        [Fact]
        public void GetsMetarsAlongAFlightPathInRouteOrder()
        {
            var raw = WebServices.GetRawMetarsByFlightPath(Ids("MSP", "KORD"), new MetarOptions { DistanceFromFlightPath = 25 });
            // The stations follow the route from MSP to KORD, not alphabetical order, and the
            // three-letter "MSP" is accepted.
            Assert.Equal(new[] { "KMSP", "KSTP", "KLSE", "KMSN", "KJVL", "KORD" }, StationsOf(raw));
        }

        [Fact]
        public void AddsStationDataForSeveralStationsInAnyCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so parsing "39.86" by culture would
            // give a wrong value or fail.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Three uncached stations in one request, numbers read invariantly.
                var stations = new Stations { new Station("DLH"), new Station("KDEN"), new Station("KEAU") };
                WebServices.AddStationData(stations);
                var denver = stations[1];
                Assert.Equal(("DENVER", "CO", "US"), (denver.City, denver.StateId, denver.CountryId));
                Assert.Equal((39.86, -104.67, 1656d), (denver.LatitudeLongitude.Latitude.Value, denver.LatitudeLongitude.Longitude.Value, Math.Round(denver.Elevation.Meters, 6)));
                Assert.All(stations, s => Assert.NotNull(s.City));
            }
            finally
            {
                // Restores the culture so that later tests on this thread are unaffected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnknownStationYieldsAPlaceholderAndNoStationData()
        {
            var raw = WebServices.GetRawMetarsByStationIds(Ids("KXXX", "KORD"));
            Assert.Equal(2, raw.Count);
            // An unknown id parses to station "????", and its raw text ends with a remark naming
            // the requested id.
            Assert.Equal(("????", "RMK KXXX"), (Metar.Parse(raw[0]).Station.Id, raw[0].Substring(raw[0].IndexOf("RMK", StringComparison.Ordinal))));
            Assert.StartsWith("KORD ", raw[1]);

            var stations = new Stations { new Station("KXXX") };
            WebServices.AddStationData(stations);
            // No station data is filled for an id the server does not know.
            Assert.False(stations[0].HasExtendedData);
        }

        [Fact]
        public void ServerErrorElementIsThrown()
        {
            // The server's error element surfaces as an XmlException carrying its text, and a null
            // options argument is accepted.
            var ex = Assert.Throws<XmlException>(() => WebServices.GetRawMetarsByFlightPath(Ids("KMSP", "KXXX"), null));
            Assert.Equal("Unknown station in flightPath: KXXX", ex.Message);
        }

        [Theory]
        [InlineData("stations", "KMSPX", "Only 3 or 4-letter")]
        [InlineData("stations", null, "At least one airport")]
        [InlineData("states", "MIN", "Only 2-letter state")]
        [InlineData("path", "KMSP", "At least two airport")]
        public void RefusesInvalidIdsBeforeAnyRequest(string kind, string id, string message)
        {
            // A null id gives an empty list, which exercises the at-least-one-airport rule.
            var ids = id == null ? new StringList() : Ids(id);
            // Assert.Throws<Exception> passes only for an exception of exactly type Exception, not
            // a subclass.
            var ex = Assert.Throws<Exception>(() => kind == "stations" ? WebServices.GetRawMetarsByStationIds(ids)
                : kind == "states" ? WebServices.GetRawMetarsByStateIds(ids) : WebServices.GetRawMetarsByFlightPath(ids, null));
            // Only the start of the message is compared.
            Assert.StartsWith(message, ex.Message);
        }
    }
}
