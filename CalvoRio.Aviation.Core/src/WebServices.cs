/*
 * Gets raw METAR text and station details from the aviation weather data server as XML. The public
 * entry points check the IDs they are given: station IDs are upper-cased and widened to four
 * letters, and state IDs must be two letters. They then build query parameters that all pass
 * through MakeAviationWeatherRequest. That method builds the URL, retries once without the field
 * list when the server rejects a field name, and throws on any other server error or on zero
 * results. Station details are kept in a static cache under a lock, and only stations that come
 * back with extended data are cached.
 */
using System.Collections.Generic;
using System.Xml;
using CalvoRio.Core;
using CalvoRio.Core.Collections;
using CalvoRio.Core.Networking;
using CalvoRio.Core.Extensions;
using System.Net;
using System;
using System.Globalization;
using System.Text;

namespace CalvoRio.Aviation.Core
{
  public static class WebServices
  {

    /// <summary>
    /// Keyed by station ID and shared by all callers, so it is read and written only inside lock
    /// blocks. Each entry is a Station filled by an earlier request.
    /// </summary>
    private static readonly Dictionary<string, Station> _cachedStations = new Dictionary<string, Station>();
    /// <summary>
    /// This host supports HTTP only. See https://www.aviationweather.gov/dataserver/news.
    /// The "AviationWeatherUri" appSetting points it at another host.
    /// </summary>
    private static readonly Uri _aviationWeatherHost = new Uri(Utility.GetConfigurationString("AviationWeatherUri", "http://aviationweather.gov/"));

    /// <summary>
    /// Fills stations that lack extended data, first from the cache and then with one batched
    /// request for the remaining IDs.
    /// </summary>
    public static void AddStationData(Stations stations)
    {
      // Stays null until the first cache miss, so when every station is cached or already filled
      // the method returns without a network call.
      Dictionary<string, Station> uncachedStations = null;
      foreach (Station station in stations)
      {
        if (!station.HasExtendedData)
        {
          Station cachedStation;
          // The lock covers only the lookup; the fields are copied from the cached entry outside
          // it.
          lock (_cachedStations)
            _cachedStations.TryGetValue(station.Id, out cachedStation);
          if (cachedStation != null)
          {
            station.City = cachedStation.City;
            station.CountryId = cachedStation.CountryId;
            station.Elevation = cachedStation.Elevation;
            station.LatitudeLongitude = cachedStation.LatitudeLongitude;
            station.StateId = cachedStation.StateId;
          }
          else
          {
            uncachedStations = uncachedStations.LazyCreate<Dictionary<string, Station>>();
            // Dictionary.Add throws on a repeated key, so each ID must appear only once among the
            // stations passed in.
            uncachedStations.Add(station.Id, station);
          }
        }
      }
      if (uncachedStations == null)
        return;
      // Stations the response does not fill still lack extended data, so the loop below leaves
      // them out of the cache and the next call asks for them again.
      Utility.Try(() =>
      {
        // See https://www.aviationweather.gov/dataserver/example?datatype=metar.
        foreach (XmlElement stationElement in MakeAviationWeatherRequest(
          "stations", "stationString=" + uncachedStations.Keys.ToSeparatedString(","), "station_id,site,state,country,latitude,longitude,elevation_m").
          GetElementsByTagName("Station"))
        {
          Station station;
          // Response entries are matched back by station_id, and IDs that were not requested are
          // ignored.
          if (uncachedStations.TryGetValue(stationElement.GetChildElementValue("station_id"), out station))
          {
            station.City = stationElement.GetChildElementValue("site");
            station.StateId = stationElement.GetChildElementValue("state");
            station.CountryId = stationElement.GetChildElementValue("country");
            // InvariantCulture keeps the decimal point reading the same whatever the machine's
            // locale is.
            station.LatitudeLongitude.Latitude.Value = double.Parse(stationElement.GetChildElementValue("latitude"), CultureInfo.InvariantCulture);
            station.LatitudeLongitude.Longitude.Value = double.Parse(stationElement.GetChildElementValue("longitude"), CultureInfo.InvariantCulture);
            station.Elevation.Meters = double.Parse(stationElement.GetChildElementValue("elevation_m"), CultureInfo.InvariantCulture);
          }
        }
      }, false); // Let this fail to be retried again later.
      lock (_cachedStations)
        foreach (KeyValuePair<string, Station> keyValue in uncachedStations)
          if (keyValue.Value.HasExtendedData)
            _cachedStations[keyValue.Key] = keyValue.Value;
    }

    /// <summary>
    /// Collects the station of each METAR so all of them are filled with a single batched lookup;
    /// METARs that repeat a station ID share the entry kept for that ID, so every one is filled.
    /// </summary>
    public static void AddStationData(Metars metars)
    {
      Stations stations = new Stations();
      foreach (Metar metar in metars)
        metar.Station = stations.Add(metar.Station) ?? metar.Station;
      AddStationData(stations);
    }

    /// <summary>
    /// Throws a plain Exception with the given message when the list is null or has fewer than
    /// minCount IDs.
    /// </summary>
    private static void CheckIdCount(StringList ids, uint minCount, string errorMessage)
    {
      if (ids == null || ids.Count < minCount)
        throw new Exception(errorMessage);
    }

    /// <summary>
    /// Requires a non-empty list in which every ID has exactly requiredLength characters. For
    /// example, with length 2, "CA" passes and "TEX" stops the scan and throws.
    /// </summary>
    private static void CheckIdLength(StringList ids, uint requiredLength, string errorMessage)
    {
      bool ok = ids != null && ids.Count > 0;
      if (ok)
        foreach (string id in ids)
          if (id.Length != requiredLength)
          {
            ok = false;
            break;
          }
      if (!ok)
        throw new Exception(errorMessage);
    }

    /// <summary>
    /// Make sure the station IDs are correctly-formatted.
    /// Note that these IDs are no longer consistent between NAADS and METRANS.
    /// This method will convert all 3-letter IDs to 4-letter IDs.
    /// </summary>
    /// <returns>
    /// The 4-letter station IDs.
    /// </returns>
    private static StringList CheckStationIds(StringList stationIds, uint minCount, string errorMessage)
    {
      // The count check runs first, so the loop below never sees a null list.
      CheckIdCount(stationIds, minCount, errorMessage);
      StringList correctedIds = new StringList();
      foreach (string stationId in stationIds)
      {
        // For example, "sea" becomes "SEA" and then "KSEA", "egll" becomes "EGLL", and "ab"
        // throws.
        string id = stationId.ToUpper();
        switch (id.Length)
        {
          case 3: // Add K for United States airports.
            correctedIds.Add("K" + id);
            break;
          case 4:
            correctedIds.Add(id);
            break;
          default:
            throw new Exception("Only 3 or 4-letter airport or METAR reporting station IDs may be used. State postal abbreviations or other identifers are not allowed.");
        }
      }
      return correctedIds;
    }

    /// <summary>
    /// Lets callers pass null for options and get the defaults.
    /// </summary>
    private static MetarOptions GetOptions(MetarOptions options)
    {
      return options ?? new MetarOptions();
    }

    /// <summary>
    /// Builds the query parameters and returns each METAR's raw_text element, sorted unless told
    /// not to.
    /// </summary>
    private static RawMetars GetRawMetars(string id, uint hoursBeforeNow, bool sort = true, string command = "stationString")
    {
      StringBuilder parameters = new StringBuilder(command);
      // A plain key such as "stationString" gets "=" added; a command that already holds "=", such
      // as "flightPath=1;", has the IDs appended straight after it.
      if (!command.Contains("="))
        parameters.Append('=');
      // Minimum is 0.003472... (or maybe more); don't want to allow too many platform differences in assuming rounding.
      parameters.Append($"{id}&hoursBeforeNow={Math.Max(1, hoursBeforeNow)}");
      // A request for zero hours still sends a one-hour window, but this constraint keeps only the
      // latest report for each station.
      if (hoursBeforeNow == 0)
        parameters.Append($"&mostRecentForEachStation=constraint");
      XmlElement dataElement = MakeAviationWeatherRequest("metars", parameters.ToString(), "raw_text");
      RawMetars rawMetars = new RawMetars();
      foreach (XmlElement metarElement in dataElement.GetElementsByTagName("METAR"))
        rawMetars.Add(metarElement.GetChildElementValue("raw_text"));
      // The ordinal comparison makes the order independent of culture; the flight-path call turns
      // sorting off and keeps the server's order.
      if (sort)
        rawMetars.Sort((string s1, string s2) =>
        {
          return string.Compare(s1, s2, StringComparison.Ordinal);
        });
      return rawMetars;
    }

    /// <summary>
    /// Needs at least the origin and destination IDs. For example, ["sea","KPDX"] with
    /// DistanceFromFlightPath 0 sends "flightPath=1;KSEA;KPDX&amp;hoursBeforeNow=..." because the
    /// distance is raised to 1.
    /// </summary>
    public static RawMetars GetRawMetarsByFlightPath(StringList stationIds, MetarOptions options)
    {
      stationIds = CheckStationIds(stationIds, 2, "At least two airport or METAR station IDs, the origin and destination, are required.");
      options = GetOptions(options);
      return GetRawMetars(stationIds.ToSeparatedString(";"), options.HoursBeforeNow, false,
        $"flightPath={Math.Max(1, options.DistanceFromFlightPath)};");
    }

    /// <summary>
    /// Sends one request per ID, with state IDs prefixed by "@". A failing ID does not stop the
    /// others.
    /// </summary>
    private static RawMetars GetRawMetarsByIds(StringList ids, MetarOptions options, bool isStateList)
    {
      RawMetars rawMetars = new RawMetars();
      options = GetOptions(options);
      foreach (string id in ids)
      {
        string requestId = id;
        if (isStateList)
          requestId = "@" + requestId;
        try
        {
          rawMetars.AddRange(GetRawMetars(requestId, options.HoursBeforeNow));
        }
        catch
        {
          // Any exception, including "No results were found.", adds a placeholder Metar whose
          // Remarks hold the ID, so the caller can see which ID produced nothing.
          rawMetars.Add(new Metar { Remarks = id }.ToString());
        }
      }
      return rawMetars;
    }

    public static RawMetars GetRawMetarsByStateIds(StringList stateIds, MetarOptions options = null)
    {
      // State IDs are checked for count and length but, unlike station IDs, are not upper-cased.
      CheckIdCount(stateIds, 1, "At least one state postal abbreviation ID is required.");
      CheckIdLength(stateIds, 2, "Only 2-letter state postal abbreviations may be used for state IDs.");
      return GetRawMetarsByIds(stateIds, options, true);
    }

    public static RawMetars GetRawMetarsByStationIds(StringList stationIds, MetarOptions options = null)
    {
      // Station IDs are normalized to four letters before any request is sent.
      stationIds = CheckStationIds(stationIds, 1, "At least one airport or METAR station ID is required.");
      return GetRawMetarsByIds(stationIds, options, false);
    }

    /// <summary>
    /// Returns the response's data element, or throws when the server reports an error or no
    /// results.
    /// </summary>
    private static XmlElement MakeAviationWeatherRequest(string source, string parameters, string fieldConstraints = null)
    {
      // See: https://docs.microsoft.com/en-us/dotnet/framework/network-programming/tls#using-schannel
      // "To prevent applications from failing when they are run on newer versions of the operating system,
      // you should enable non-default protocols if your application has specific security requirements.
      // This is done with the ServicePointManager class. For example,
      // ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12; enables TLS 1.2 in addition
      // to other protocols that are enabled by default."
      ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
      // The leading slash makes the path absolute, so any path on the configured host is replaced
      // when the URI is resolved below.
      string relativeUri = "/adds/dataserver_current/httpparam?dataSource=" + source +
        "&requestType=retrieve&format=xml&" + parameters;
      Uri host = _aviationWeatherHost;
      // The loop runs at most twice: the retry clears fieldConstraints, so the second pass cannot
      // take the retry branch.
      while (true)
      {
        string uri = relativeUri;
        if (fieldConstraints != null)
          uri += "&fields=" + fieldConstraints;
        XmlElement responseElement = new Uri(host, uri).GetXml(null, _aviationWeatherHost.Authority);
        // When the errors element or its error child is missing, the value is null and the
        // response is treated as a success.
        string errorMessage = responseElement.GetChildElement("errors", false)?.GetChildElementValue("error", false);
        if (errorMessage != null)
        {
          // The match ignores case; without the fields list the server returns all of its fields.
          if (fieldConstraints != null && errorMessage.IndexOf("Invalid field name", StringComparison.OrdinalIgnoreCase) != -1)
          {
            fieldConstraints = null;
            continue;
          }
          // Any other server error is raised with the server's own message.
          throw new XmlException(errorMessage);
        }
        XmlElement dataElement = responseElement.GetChildElement("data");
        // Zero results count as a failure; GetRawMetarsByIds turns this into a placeholder, and
        // AddStationData runs its request inside Utility.Try.
        if (dataElement.GetAttributeValue("num_results") == "0")
          throw new Exception("No results were found.");
        return dataElement;
      }
    }
  }
}
