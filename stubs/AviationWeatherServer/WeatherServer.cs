// Stand-in for the aviation weather data server that WebServices (CalvoRio.Aviation.Core) asks,
// answering on 127.0.0.1 from the made-up data files beside it (metars.txt, stations.txt).

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace AviationWeatherServer
{
    /// <summary>
    /// Answers GET /adds/dataserver_current/httpparam for dataSource=metars (stationString with IDs or
    /// @state IDs, hoursBeforeNow, mostRecentForEachStation=constraint, flightPath=distance;ID;ID...)
    /// and dataSource=stations (stationString), each time by filtering the loaded data files.
    /// </summary>
    public sealed class WeatherServer : IDisposable
    {
        private const double EarthRadiusMiles = 3958.8;
        /// <summary>
        /// The public data server's METAR records offer many more fields, such as temperature, wind
        /// and flight category. Here only these three exist, so a fields list naming any other is
        /// answered with an error.
        /// </summary>
        private static readonly string[] MetarFields = { "raw_text", "station_id", "observation_time" };
        private static readonly string[] StationFields = { "station_id", "site", "state", "country", "latitude", "longitude", "elevation_m" };

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<(string Id, DateTime Time, string RawText)> _metars = new List<(string, DateTime, string)>();
        private readonly List<string[]> _stations;

        /// <summary>Starts the server on the port given as argument (default 8081) until it is killed.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8081;
            using (new WeatherServer(port))
            {
                Console.WriteLine($"Aviation weather stand-in listening on http://127.0.0.1:{port}/ (Ctrl+C stops it).");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Loads the data files, dating each METAR its number of minutes before now (UTC), and starts
        /// listening on 127.0.0.1.
        /// </summary>
        public WeatherServer(int port)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            DateTime now = DateTime.UtcNow;
            foreach (string[] row in ReadRows(Path.Combine(folder, "metars.txt")))
            {
                DateTime time = now.AddMinutes(-int.Parse(row[0]));
                time = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0, DateTimeKind.Utc);
                string rawText = row[1].Replace("DDHHMM", time.ToString("ddHHmm", CultureInfo.InvariantCulture));
                _metars.Add((rawText.Split(' ').First(t => t != "METAR" && t != "SPECI"), time, rawText));
            }
            _stations = ReadRows(Path.Combine(folder, "stations.txt")).ToList();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose() => _listener.Close();

        private static IEnumerable<string[]> ReadRows(string fileName) =>
            File.ReadAllLines(fileName).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(l => l.Split('|'));

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed by Dispose
                }
                // Close, not Dispose: Mono's Dispose drops the connection the client keeps alive.
                HttpListenerResponse response = context.Response;
                if (context.Request.Url.AbsolutePath != "/adds/dataserver_current/httpparam")
                    response.StatusCode = 404;
                else
                {
                    byte[] body = Encoding.UTF8.GetBytes(Answer(context.Request.QueryString).ToString());
                    response.ContentType = "text/xml; charset=UTF-8";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
                response.Close();
            }
        }

        /// <summary>Builds the response element: an error in errors, or the matching rows in data.</summary>
        private XElement Answer(NameValueCollection query)
        {
            string source = query["dataSource"];
            // Only metars and stations are served; other sources that the public server offers,
            // such as tafs, get an Invalid datasource error here.
            string[] known = source == "metars" ? MetarFields : source == "stations" ? StationFields : null;
            string[] fields = query["fields"]?.Split(',') ?? known;
            string error = null;
            List<string[]> rows = null;
            if (known == null)
                error = "Invalid datasource: " + source;
            else if (query["requestType"] != "retrieve")
                error = "Invalid requestType: " + query["requestType"];
            else if (fields.Except(known).Any())
                error = "Invalid field name(s) found in request: " + string.Join(",", fields.Except(known));
            else if (source == "stations")
                rows = StationIds(query["stationString"] ?? "").Select(FindStation).Where(s => s != null).ToList();
            else
                rows = FindMetars(query, out error);
            return new XElement("response", new XAttribute("version", "1.2"),
                new XElement("data_source", new XAttribute("name", source ?? "")),
                new XElement("request", new XAttribute("type", "retrieve")),
                new XElement("errors", error == null ? null : new XElement("error", error)),
                new XElement("warnings"),
                new XElement("data", new XAttribute("num_results", error == null ? rows.Count : 0),
                    error == null ? rows.Select(row => new XElement(source == "metars" ? "METAR" : "Station",
                        fields.Select(f => new XElement(f, row[Array.IndexOf(known, f)])))) : null));
        }

        private string[] FindStation(string id) => _stations.FirstOrDefault(s => s[0] == id);

        /// <summary>The IDs of a stationString (comma or space separated); "@MN" stands for every station in MN.</summary>
        private IEnumerable<string> StationIds(string stationString) =>
            stationString.ToUpperInvariant().Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).SelectMany(id =>
                id.StartsWith("@") ? _stations.Where(s => s[2] == id.Substring(1)).Select(s => s[0]) : new[] { id });

        /// <summary>
        /// The METARs of the requested stations no older than hoursBeforeNow, newest first per station;
        /// mostRecentForEachStation=constraint keeps only the newest.
        /// </summary>
        private List<string[]> FindMetars(NameValueCollection query, out string error)
        {
            error = null;
            IEnumerable<string> ids = null;
            if (!double.TryParse(query["hoursBeforeNow"], NumberStyles.Float, CultureInfo.InvariantCulture, out double hours))
                error = "Invalid hoursBeforeNow: " + query["hoursBeforeNow"];
            else if (query["flightPath"] != null)
                ids = AlongFlightPath(query["flightPath"], out error);
            else if (query["stationString"] != null)
                ids = StationIds(query["stationString"]);
            else
                error = "Missing stationString or flightPath";
            if (error != null)
                return null;
            DateTime since = DateTime.UtcNow.AddHours(-hours);
            var result = new List<string[]>();
            foreach (string id in ids)
            {
                var reports = _metars.Where(m => m.Id == id && m.Time >= since).OrderByDescending(m => m.Time);
                result.AddRange((query["mostRecentForEachStation"] == "constraint" ? reports.Take(1) : reports).Select(m =>
                    new[] { m.RawText, m.Id, m.Time.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) }));
            }
            return result;
        }

        /// <summary>
        /// The stations within the distance (statute miles) of a great-circle leg between consecutive
        /// path stations, in route order.
        /// </summary>
        private IEnumerable<string> AlongFlightPath(string flightPath, out string error)
        {
            string[] parts = flightPath.ToUpperInvariant().Split(';');
            string unknown = parts.Skip(1).FirstOrDefault(id => FindStation(id) == null);
            error = null;
            if (!double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double miles) || parts.Length < 3)
                error = "Invalid flightPath: " + flightPath;
            else if (unknown != null)
                error = "Unknown station in flightPath: " + unknown;
            if (error != null)
                return null;
            var path = parts.Skip(1).Select(FindStation).ToList();
            var found = new List<(double Order, string Id)>();
            foreach (string[] station in _stations)
                for (int leg = 0; leg + 1 < path.Count; leg++)
                    if (DistanceFromLeg(path[leg], path[leg + 1], station, out double along) <= miles)
                    {
                        found.Add((leg + along, station[0]));
                        break;
                    }
            return found.OrderBy(f => f.Order).Select(f => f.Id);
        }

        /// <summary>Miles from p to the leg a-b, and how far along the leg (0 to 1) p lies.</summary>
        private static double DistanceFromLeg(string[] a, string[] b, string[] p, out double along)
        {
            double leg = Angle(a, b), toPoint = Angle(a, p), turn = Bearing(a, p) - Bearing(a, b);
            double cross = Math.Asin(Math.Sin(toPoint) * Math.Sin(turn));
            double alongAngle = Math.Acos(Math.Max(-1, Math.Min(1, Math.Cos(toPoint) / Math.Cos(cross))));
            along = Math.Cos(turn) < 0 ? 0 : alongAngle >= leg ? 1 : alongAngle / leg;
            return EarthRadiusMiles * (along == 0 ? toPoint : along == 1 ? Angle(b, p) : Math.Abs(cross));
        }

        private static (double Lat, double Lon) Radians(string[] s) =>
            (double.Parse(s[4], CultureInfo.InvariantCulture) * Math.PI / 180, double.Parse(s[5], CultureInfo.InvariantCulture) * Math.PI / 180);

        private static double Angle(string[] from, string[] to)
        {
            var (la1, lo1) = Radians(from);
            var (la2, lo2) = Radians(to);
            return 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin((la2 - la1) / 2), 2) + Math.Cos(la1) * Math.Cos(la2) * Math.Pow(Math.Sin((lo2 - lo1) / 2), 2)));
        }

        private static double Bearing(string[] from, string[] to)
        {
            var (la1, lo1) = Radians(from);
            var (la2, lo2) = Radians(to);
            return Math.Atan2(Math.Sin(lo2 - lo1) * Math.Cos(la2), Math.Cos(la1) * Math.Sin(la2) - Math.Sin(la1) * Math.Cos(la2) * Math.Cos(lo2 - lo1));
        }
    }
}
