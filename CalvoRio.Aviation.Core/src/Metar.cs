/*
 * Models one coded weather report and converts it between its coded text, a plain-English
 * description and a run of per-minute estimates. Parse splits the text on spaces and reads the
 * optional type prefix, the station and the timestamp. It then offers each remaining token to the
 * component parsers in a fixed order until one accepts it. ToString writes the fields back in
 * coded order, and ToReadable builds prose from them plus derived altitudes. Interpolate steps
 * every numeric field linearly between normalized clones of two reports.
 */
using System;
using System.Text;
using CalvoRio.Core;
using CalvoRio.Core.Collections;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Aviation.Core
{
    public class Metar
    {
        #region Fields
        private static MetarOptions _defaultOptions = null;
        /// <summary>
        /// Stored remarks, upper-cased by the Remarks setter; the getter hides them while the
        /// report is marked Interpolated.
        /// </summary>
        private string _remarks = null;
        #endregion
        #region Constructors
        static Metar()
        {
            // The value goes through the setter, which turns null into a new MetarOptions, so
            // DefaultOptions is never null once the type is in use.
            DefaultOptions = null;
        }
        /// <summary>
        /// DateTime starts at the current UTC time, and every component and list starts empty.
        /// Parse and Clone can therefore fill parts in place and append to the lists without null
        /// checks.
        /// </summary>
        public Metar()
        {
            AltimeterSetting = new AltimeterSetting();
            DateTime = DateTime.UtcNow;
            DewPoint = new Temperature();
            PresentWeather = new System.Collections.Generic.List<WeatherConditions>();
            RunwayVisualRanges = new System.Collections.Generic.List<Runway>();
            SkyConditions = new System.Collections.Generic.List<SkyCondition>();
            Station = new Station();
            Temperature = new Temperature();
            Visibility = new Distance();
            Wind = new Wind();
        }
        #endregion
        #region Properties
        public AltimeterSetting AltimeterSetting { get; set; }
        #region Clone
        /// <summary>
        /// Deep copy: components go through their own Clone, and list elements are cloned one by
        /// one into the fresh lists the constructor made, so edits to the copy leave this report
        /// alone. With normalize true the copy is also passed through Normalize, which Interpolate
        /// relies on for its working copies and for each report it emits.
        /// </summary>
        public Metar Clone(bool normalize = true)
        {
            // Remarks is copied through its getter and setter, so an interpolated source stores
            // the upper-cased fixed text, and the copied modifier keeps the getter returning that
            // text.
            var result = new Metar
            {
                AltimeterSetting = AltimeterSetting.Clone(),
                DateTime = DateTime,
                DewPoint = DewPoint.Clone(),
                ReportModifier = ReportModifier,
                ReportType = ReportType,
                Remarks = Remarks,
                Station = Station.Clone(),
                Temperature = Temperature.Clone(),
                Visibility = Visibility.Clone(),
                Wind = Wind.Clone()
            };

            foreach (var presentWeather in PresentWeather)
            {
                result.PresentWeather.Add(presentWeather.Clone());
            }

            foreach (var runway in RunwayVisualRanges)
            {
                result.RunwayVisualRanges.Add(runway.Clone());
            }

            foreach (var skyCondition in SkyConditions)
            {
                result.SkyConditions.Add(skyCondition.Clone());
            }

            if (normalize)
            {
                result.Normalize();
            }

            return result;
        }
        public DateTime DateTime { get; set; }
        public DateTime DateTimeLocal => DateTime.ToLocalTime();
        public static MetarOptions DefaultOptions
        {
            get => _defaultOptions;
            set => _defaultOptions = value ?? new MetarOptions();
        }
        public Temperature DewPoint { get; set; }
        /// <summary>
        /// Scalars, components and list sizes must match. Each item in the other report's lists
        /// must then be found here with Contains, so list order does not matter. Contains uses the
        /// element types' own Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            var result = ReferenceEquals(this, obj);
            
            if (!result && obj is Metar other)
            {
                result = other.DateTime == DateTime &&
                    other.ReportModifier == ReportModifier &&
                    other.ReportType == ReportType &&
                    other.Remarks == Remarks &&
                    other.PresentWeather.Count == PresentWeather.Count &&
                    other.RunwayVisualRanges.Count == RunwayVisualRanges.Count &&
                    other.SkyConditions.Count == SkyConditions.Count &&
                    other.AltimeterSetting.Equals(AltimeterSetting) &&
                    other.DewPoint.Equals(DewPoint) &&
                    other.Station.Equals(Station) &&
                    other.Temperature.Equals(Temperature) &&
                    other.Visibility.Equals(Visibility) &&
                    other.Wind.Equals(Wind);

                if (result)
                {
                    foreach (var weather in other.PresentWeather)
                    {
                        result = PresentWeather.Contains(weather);
                        if (!result)
                        {
                            break;
                        }
                    }
                }

                if (result)
                {
                    foreach (var runway in other.RunwayVisualRanges)
                    {
                        result = RunwayVisualRanges.Contains(runway);
                        if (!result)
                        {
                            break;
                        }
                    }
                }

                if (result)
                {
                    foreach (var skyCondition in other.SkyConditions)
                    {
                        result = SkyConditions.Contains(skyCondition);
                        if (!result)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }
        public override int GetHashCode()
        {
            // Built from the time and station ID, which Equals compares exactly, so equal reports
            // hash alike.
            return DateTime.GetHashCode() ^ Station.Id.GetHashCode();
        }
        #endregion
        public string HumanReadable { get; set; }

        #region Interpolate
        /// <summary>
        /// Per-layer state for Interpolate. CloudBase and CloudCoverage are the amounts added each
        /// minute. CurrentCloudCoverage is the unrounded running coverage, so small steps build up
        /// instead of being lost to rounding each minute.
        /// </summary>
        private class SkyConditionDelta
        {
            public double CloudBase;
            public double CloudCoverage;
            public double CurrentCloudCoverage;
        }
        /// <summary>
        /// Returns reports for each whole minute strictly between this report and destination, or
        /// null when they are under two minutes apart or from different stations. Each numeric
        /// field gets a fixed step, (end - start) / numMinutes, added to a working copy once per
        /// minute. A minute is kept only when its coded weather differs from the last kept one, so
        /// the array can hold fewer than numMinutes - 1 reports.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Metar> Interpolate(Metar destination)
        {
            // Parse takes year and month from the clock, so a destination that reads earlier than
            // this report is treated as falling in the next month. This moves destination's own
            // DateTime.
            if (destination.DateTime < DateTime)
            {
                destination.DateTime = destination.DateTime.AddMonths(1);
            }

            var timeSpan = destination.DateTime - DateTime;
            var numMinutes = timeSpan.TotalMinutes.ChangeNumericType<int>(true);
            if (numMinutes < 2 || Station.Id != destination.Station.Id)
            {
                return null;
            }

            var result = new System.Collections.Generic.List<Metar>(numMinutes - 1);
            var station = Station.Id == destination.Station.Id ? Station : new Station();   //  Ensure elevation is included if station is the same.
            // Both ends are normalized copies, so start can be advanced and either end padded
            // without touching the callers' reports. Marking start as Interpolated makes every
            // snapshot taken from it return the interpolated remarks text.
            var start = Clone(true);
            var end = destination.Clone(true);
            start.ReportModifier = ReportModifiers.Interpolated;

            var inchesOfMercury = end.AltimeterSetting.InchesOfMercury - start.AltimeterSetting.InchesOfMercury;
            var dewPoint = end.DewPoint.Fahrenheit - start.DewPoint.Fahrenheit;
            var temperature = end.Temperature.Fahrenheit - start.Temperature.Fahrenheit;
            // Lifted nullable subtraction: if wind direction, speed or gust is missing at either
            // end, the difference is null and that field is left unchanged in every step.
            double? windDirection = end.Wind.Direction?.Value - start.Wind.Direction?.Value;
            // The direction turns the shorter way round, so 350 to 010 passes through 360.
            if (windDirection > 180)
            {
                windDirection -= 360;
            }
            else if (windDirection <= -180)
            {
                windDirection += 360;
            }
            double? windSpeed = end.Wind.Speed?.Knots - start.Wind.Speed?.Knots;
            double? windGustSpeed = end.Wind.GustSpeed?.Knots - start.Wind.GustSpeed?.Knots;
            var visibility = end.Visibility.Feet - start.Visibility.Feet;

            // Example: altimeter 29.90 at 10:00 and 30.00 at 10:05 gives numMinutes 5 and a step
            // of 0.02, so minutes 1 to 4 read 29.92, 29.94, 29.96 and 29.98.
            inchesOfMercury /= numMinutes;
            // After the wrap, 350 to 010 gives -340 + 360 = 20 degrees; over 5 minutes each step
            // adds 4, so minute 1 reads 354.
            windDirection /= numMinutes;
            windSpeed /= numMinutes;
            windGustSpeed /= numMinutes;
            visibility /= numMinutes;
            temperature /= numMinutes;
            dewPoint /= numMinutes;

            // Both layer lists are padded with Clear layers to the same length so layers pair by
            // index. A layer present at only one end then fades in or out through its coverage.
            while (start.SkyConditions.Count < end.SkyConditions.Count)
            {
                start.SkyConditions.Add(new SkyCondition { CloudCoverage = CloudCoverages.Clear });
            }

            while (end.SkyConditions.Count < start.SkyConditions.Count)
            {
                end.SkyConditions.Add(new SkyCondition { CloudCoverage = CloudCoverages.Clear });
            }

            // A clear layer takes its partner's cloud base, so a layer that appears or vanishes
            // keeps a steady height and changes only in coverage.
            for (var i = 0; i < start.SkyConditions.Count; i++)
            {
                var startCondition = start.SkyConditions[i];
                var endCondition = end.SkyConditions[i];
                if (startCondition.IsClear)
                {
                    startCondition.CloudBase.Feet = endCondition.CloudBase.Feet;
                }
                else if (endCondition.IsClear)
                {
                    endCondition.CloudBase.Feet = startCondition.CloudBase.Feet;
                }
            }
            
            // Coverage steps through the enum's integer values. For example, a rise of two values
            // over 5 minutes steps 0.4 a minute, and rounding the running total gives +0, +1, +1
            // and +2 for minutes 1 to 4.
            var skyConditionDeltas = new SkyConditionDelta[start.SkyConditions.Count];
            for (var i = 0; i < start.SkyConditions.Count; i++)
            {
                var startCondition = start.SkyConditions[i];
                var endCondition = end.SkyConditions[i];
                var delta = new SkyConditionDelta
                {
                    CloudBase = (endCondition.CloudBase.Feet - startCondition.CloudBase.Feet) / numMinutes,
                    CloudCoverage = ((int)endCondition.CloudCoverage - (int)startCondition.CloudCoverage) / (double)numMinutes,
                    CurrentCloudCoverage = (int)startCondition.CloudCoverage
                };
                skyConditionDeltas[i] = delta;
            }

            string last = null;
            // Minutes run from 1 to numMinutes - 1, so neither end report is repeated. Each time
            // is set as an offset from this report's time, not added to start's previous time.
            for (var i = 1; i < numMinutes; i++)
            {
                start.DateTime = DateTime.AddMinutes(i);
                start.AltimeterSetting.InchesOfMercury += inchesOfMercury;
                start.DewPoint.Fahrenheit += dewPoint;
                start.Temperature.Fahrenheit += temperature;
                start.Visibility.Feet += visibility;
                if (windDirection.HasValue)
                {
                    start.Wind.Direction.Value += windDirection.Value;
                }
                if (windSpeed.HasValue)
                {
                    start.Wind.Speed.Knots += windSpeed.Value;
                }
                if (windGustSpeed.HasValue)
                {
                    start.Wind.GustSpeed.Knots += windGustSpeed.Value;
                }

                for (var j = 0; j < start.SkyConditions.Count; j++)
                {
                    var skyConditionDelta = skyConditionDeltas[j];
                    var skyCondition = start.SkyConditions[j];
                    skyCondition.CloudBase.Feet += skyConditionDelta.CloudBase;
                    skyConditionDelta.CurrentCloudCoverage += skyConditionDelta.CloudCoverage;
                    var coverage = (int)Math.Round(skyConditionDelta.CurrentCloudCoverage);
                    // Rounded coverage is held to 1..7 (Clear to Obscured), so an interpolated layer
                    // never becomes Unknown.
                    if (coverage < (int)CloudCoverages.Clear)
                    {
                        coverage = (int)CloudCoverages.Clear;
                    }
                    else if (coverage > (int)CloudCoverages.Obscured)
                    {
                        coverage = (int)CloudCoverages.Obscured;
                    }
                    skyCondition.CloudCoverage = (CloudCoverages)coverage;
                }

                // The comparison text leaves out time, station, present weather and remarks, so
                // minutes where only the clock moved are dropped. Because last starts null, the
                // first minute is always kept.
                var current = start.ToInterpolatedString();
                if (current != last)
                {
                    // A normalized snapshot is stored because start keeps changing; every stored
                    // report shares this report's Station instance.
                    var toAdd = start.Clone(true);
                    toAdd.Station = station;
                    result.Add(toAdd);
                    last = current;
                }
            }
            
            return result.ToArray();
        }
        #endregion
        #region Normalize
        /// <summary>
        /// Cleans the lists in place. Invalid present weather, runway ranges and sky layers are
        /// removed, and clear sky layers are dropped too. RemoveAt(i--) keeps the index on the
        /// element that slid into the removed slot. Afterwards SkyConditions holds at least one
        /// entry: the first clear layer seen is put back, or a new Clear layer if there was none.
        /// </summary>
        public void Normalize()
        {
            for (var i = 0; i < PresentWeather.Count; i++)
            {
                if (!PresentWeather[i].IsValid)
                {
                    PresentWeather.RemoveAt(i--);
                }
            }
            for (var i = 0; i < RunwayVisualRanges.Count; i++)
            {
                RunwayVisualRanges[i].Clean();
                if (!RunwayVisualRanges[i].IsValid)
                {
                    RunwayVisualRanges.RemoveAt(i--);
                }
            }
            SkyCondition firstClearCondition = null;
            for (var i = 0; i < SkyConditions.Count; i++)
            {
                var skyCondition = SkyConditions[i];
                skyCondition.Clean();
                if (!skyCondition.IsValid || skyCondition.IsClear)
                {
                    SkyConditions.RemoveAt(i--);
                    if (firstClearCondition == null && skyCondition.IsClear)
                    {
                        firstClearCondition = skyCondition;
                    }
                }
            }

            if (SkyConditions.Count == 0)
            {
                if (firstClearCondition == null)
                {
                    firstClearCondition = new SkyCondition { CloudCoverage = CloudCoverages.Clear };
                }
                SkyConditions.Add(firstClearCondition);
            }

            Wind.Normalize();
        }
        #endregion
        #region Parse
        /// <summary>
        /// Any failure is rethrown as one general exception carrying the cause as its inner
        /// exception. Each token must pass StringOrNull. The order is: optional METAR or SPECI,
        /// station ID, a six-digit day-hour-minute stamp, then groups in any order until RMK. A
        /// missing prefix leaves ReportType Unknown until it is set to Standard after the loop.
        /// </summary>
        public static Metar Parse(string metar)
        {
            var result = new Metar();
            try
            {
                StringExtension.StringOrNull(ref metar, true, true);
                var parts = metar.Split(' ');
                var partIndex = 0;

                if (parts.Length < 2)
                {
                    throw new Exception("The METAR did not contain enough information to parse.");
                }

                for (var i = 0; i < parts.Length; i++)
                {
                    if (!StringExtension.StringOrNull(ref parts[i], true, false))
                    {
                        throw new Exception($"The METAR contained a missing section at index {i}.");
                    }
                }

                switch (parts[partIndex])
                {
                    case "METAR":
                        result.ReportType = ReportTypes.Standard;
                        partIndex++;
                        break;
                    case "SPECI":
                        result.ReportType = ReportTypes.Special;
                        partIndex++;
                        break;
                }

                result.Station.Id = parts[partIndex++];

                try
                {
                    // Example: numeric part 121853 gives day 12 at 18:53 UTC. A day the current
                    // month lacks, or an hour above 23, makes the DateTime constructor throw,
                    // which is reported as a bad timestamp.
                    var dayHourMinute = parts[partIndex++].GetNumbers(0, false, false);
                    if (dayHourMinute.Length != 6)
                    {
                        throw new Exception("Timestamps must be exactly 6 characters long.");
                    }
                    var now = DateTime.UtcNow;
                    result.DateTime = new DateTime(now.Year, now.Month, int.Parse(dayHourMinute.Substring(0, 2)), int.Parse(dayHourMinute.Substring(2, 2)), int.Parse(dayHourMinute.Substring(4)), 0, DateTimeKind.Utc);
                }
                catch (Exception ex)
                {
                    throw new Exception("The METAR contained an invalid date and time stamp: " + parts[partIndex - 1] + ".", ex);
                }

                // lastPart holds the latest token no parser accepted; Visibility.Parse receives it
                // by reference, so it can read or reset it. builderRmk stays null until RMK is
                // seen.
                string lastPart = null;
                StringBuilder builderRmk = null;

                while (partIndex < parts.Length)
                {
                    var part = parts[partIndex++];

                    // After RMK every token is remarks, joined back with single spaces, and no
                    // other parser sees it.
                    if (builderRmk != null)
                    {
                        if (builderRmk.Length > 0)
                        {
                            builderRmk.Append(' ');
                        }
                        builderRmk.Append(part);
                        continue;
                    }

                    var numbers = part.GetNumbers(0, false, false);
                    var letters = part.GetLetters(0, false);

                    // Modifier words count only with no numeric part; a later modifier token
                    // overwrites an earlier one.
                    if (numbers == null && letters == "AUTO")
                    {
                        result.ReportModifier = ReportModifiers.AutoGenerated;
                        continue;
                    }

                    if (numbers == null && (letters == "COR" || letters == "CCA"))
                    {
                        result.ReportModifier = ReportModifiers.Corrected;
                        continue;
                    }

                    // The order of these checks decides which parser claims a token that more than
                    // one could accept; altimeter goes first and wind is the final fallback.
                    if (result.AltimeterSetting.Parse(letters, numbers))
                    {
                        continue;
                    }

                    if (numbers != null && letters != null && result.Visibility.Parse(part, ref lastPart))
                    {
                        continue;
                    }

                    if (result.TrySkyCondition(letters, numbers))
                    {
                        continue;
                    }

                    if (result.TryPresentWeather(part, letters))
                    {
                        continue;
                    }

                    if (letters == "RMK")
                    {
                        // An empty builder switches every later token to remarks; a bare trailing
                        // RMK yields an empty remarks string rather than null.
                        builderRmk = new StringBuilder();
                        continue;
                    }

                    if (result.TryRunway(part))
                    {
                        continue;
                    }

                    if (numbers != null && result.TryTemperature(part))
                    {
                        continue;
                    }

                    // A token wind also rejects becomes lastPart for later visibility checks.
                    if (!result.Wind.Parse(part, letters, numbers))
                    {
                        lastPart = part;
                    }
                }

                if (builderRmk != null)
                {
                    result.Remarks = builderRmk.ToString();
                }

                if (result.ReportType == ReportTypes.Unknown)
                {
                    result.ReportType = ReportTypes.Standard;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("The METAR to parse is invalid or could not be understood.", ex);
            }

            return result;
        }

        /// <summary>
        /// Each Try helper builds a fresh component, keeps it in its list only when its parser
        /// accepts the input, and returns whether it did.
        /// </summary>
        private bool TryRunway(string value)
        {
            var result = false;
            var runway = new Runway();
            if (runway.ParseVisualRange(value))
            {
                RunwayVisualRanges.Add(runway);
                result = true;
            }
            return result;
        }

        private bool TryPresentWeather(string value, string letters)
        {
            var weatherConditions = new WeatherConditions();
            if (weatherConditions.Parse(value, letters))
            {
                PresentWeather.Add(weatherConditions);
            }
            else
            {
                weatherConditions = null;
            }

            return weatherConditions != null;
        }

        private bool TrySkyCondition(string letters, string numbers)
        {
            var skyCondition = new SkyCondition();
            if (skyCondition.Parse(letters, numbers))
            {
                SkyConditions.Add(skyCondition);
            }
            else
            {
                skyCondition = null;
            }

            return skyCondition != null;
        }
        /// <summary>
        /// Reads METAR temperature text, where a leading 'M' means minus; "M05" gives -5.
        /// Unparsable text gives 0, and null or empty text gives 0.
        /// </summary>
        internal static double ParseTemperatureValue(string value)
        {
            var result = 0.0;
            if (!string.IsNullOrEmpty(value))
            {
                var isMinus = value[0] == 'M';
                if (isMinus)
                {
                    value = value.Substring(1);
                }
                if (double.TryParse(value, out result))
                {
                    if (isMinus)
                    {
                        result *= -1;
                    }
                }
                else
                {
                    result = 0;
                }
            }
            return result;
        }
        /// <summary>
        /// Splits at the first slash: the text before is temperature and the text after is dew
        /// point, both in Celsius. For example, M02/M07 gives -2 and -7. A slash in the first
        /// position is rejected, and an empty part after the slash reads as 0. result turns true
        /// only after both values are stored.
        /// </summary>
        private bool TryTemperature(string value)
        {
            var result = false;
            var slash = value.IndexOf('/');
            if (slash > 0)
            {
                Utility.Try(() =>
                {
                    var valueTemperature = ParseTemperatureValue(value.Substring(0, slash));
                    var valueDewPoint = ParseTemperatureValue(value.Substring(slash + 1));
                    Temperature.Celcius = valueTemperature;
                    DewPoint.Celcius = valueDewPoint;
                    result = true;
                }, false);
            }
            return result;
        }
        #endregion

        public System.Collections.Generic.List<WeatherConditions> PresentWeather { get; set; }
        public string RawMetar { get; set; }
        public ReportModifiers ReportModifier { get; set; }
        public ReportTypes ReportType { get; set; }
        /// <summary>
        /// Reads return the fixed text while ReportModifier is Interpolated, whatever is stored.
        /// Writes store the upper-cased value, and null stays null.
        /// </summary>
        public string Remarks
        {
            get
            {
                return ReportModifier == ReportModifiers.Interpolated ? "Interpolated Data" : _remarks;
            }
            set
            {
                value = value?.ToUpper();
                Utility.SetValue(ref _remarks, value);
            }
        }
        public System.Collections.Generic.List<Runway> RunwayVisualRanges { get; set; }
        public System.Collections.Generic.List<SkyCondition> SkyConditions { get; set; }
        public Station Station { get; set; }
        public Temperature Temperature { get; set; }
        #region To*
        /// <summary>
        /// Builds prose in a fixed order: header with Zulu and local time, then wind, visibility,
        /// runways, weather, sky and temperatures. Derived wind chill and pressure and density
        /// altitudes follow, then altimeter and remarks. A null options argument falls back to
        /// DefaultOptions, and only its metric flag is read.
        /// </summary>
        public string ToReadable(MetarOptions options = null)
        {
            Utility.ObjectOrDefault(ref options, DefaultOptions);
            var builder = new StringBuilder();
            var includeMetricSystem = options.EnableMetricSystem;

            builder.ToReadable(ReportType);
            builder.ToReadable(ReportModifier, true);
            builder.ToReadable("report");
            builder.Append($" for {Station.ToString(options.EnableMetricSystem)} for {DateTime.ToLongDateString()} at {DateTime.Hour:00}:{DateTime.Minute:00} Zulu ({DateTimeLocal.ToLongDateString()} at {DateTimeLocal.ToShortTimeString()} present location local time).");
            Wind.ToReadable(builder, includeMetricSystem);
            Visibility.ToReadableMiles(builder, includeMetricSystem, "Visibility");
            foreach (var runway in RunwayVisualRanges)
            {
                runway.ToReadable(builder, includeMetricSystem);
            }
            foreach (var presentWeather in PresentWeather)
            {
                presentWeather.ToReadable(builder);
            }
            foreach (var skyCondition in SkyConditions)
            {
                skyCondition.ToReadable(builder, includeMetricSystem);
            }
            builder.ToReadable("Temperature");
            Temperature.ToReadable(builder, includeMetricSystem);
            builder.Append(", dewpoint");
            DewPoint.ToReadable(builder, includeMetricSystem);

            var speed = Wind.Speed;
            var chill = speed != null ? Calculator.GetWindChill(Temperature, speed) : null;
            if (chill != null)
            {
                builder.Append(", windchill");
                chill.ToReadable(builder, includeMetricSystem);
            }

            builder.Append(", pressure altitude");
            Calculator.GetPressureAltitude(AltimeterSetting).ToReadableFeet(builder, includeMetricSystem);
            Altitude densityAltitude = null;
            // densityAltitude is assigned only once GetDensityAltitude returns, and the station
            // line below depends on it being set.
            Utility.Try(() =>
            {
                densityAltitude = Calculator.GetDensityAltitude(AltimeterSetting, Temperature, DewPoint);
                builder.Append(", density altitude");
                densityAltitude.ToReadableFeet(builder, includeMetricSystem, null, true);
            }, false);
            if (densityAltitude != null && !Station.Elevation.Feet.IsZero())
            {
                builder.Append(", density altitude at station");
                // Changes the density altitude instance, so its plain value must be written out
                // before this.
                densityAltitude.Feet += Station.Elevation.Feet;
                densityAltitude.ToReadableFeet(builder, includeMetricSystem);
            }

            builder.Append(".");
            AltimeterSetting.ToReadable(builder, includeMetricSystem);
            // The remarks block also appears when the station ID is unknown; stored remarks, if
            // any, are shown instead of the invalid-ID note.
            if (Remarks != null || !Station.IsIdKnown)
            {
                builder.ToReadable("Remarks:");
                builder.ToReadable(Remarks ?? "Invalid Station ID");
            }
            return builder.ToString();
        }
        public override string ToString()
        {
            return ToString(false);
        }
        /// <summary>
        /// Writes coded groups in standard order, with one space between parts and empty parts
        /// skipped. The METAR prefix is written only on request, but SPECI is always written for
        /// special reports. Only AUTO and COR modifiers are coded. Example: a standard report
        /// without the prefix starts with the station ID and then a stamp such as 121853Z.
        /// </summary>
        public string ToString(bool includeMetarPrefix)
        {
            var result = new StringBuilder();
            void AddPart(string part)
            {
                if (!string.IsNullOrEmpty(part))
                {
                    result.EndWithSpace(true);
                    result.Append(part);
                }
            }

            if (includeMetarPrefix || ReportType == ReportTypes.Special)
            {
                AddPart(ReportType == ReportTypes.Special ? "SPECI" : "METAR");
            }
            AddPart(Station.Id);
            AddPart($"{DateTime.Day:00}{DateTime.Hour:00}{DateTime.Minute:00}Z");
            if (ReportModifier == ReportModifiers.AutoGenerated || ReportModifier == ReportModifiers.Corrected)
            {
                AddPart(ReportModifier == ReportModifiers.Corrected ? "COR" : "AUTO");
            }
            AddPart(Wind.ToString());
            AddPart(Visibility.ToString());
            foreach (var runwayVisualRange in RunwayVisualRanges)
            {
                AddPart(runwayVisualRange.ToString());
            }
            foreach (var presentWeather in PresentWeather)
            {
                AddPart(presentWeather.ToString());
            }
            foreach (var skyCondition in SkyConditions)
            {
                AddPart(skyCondition.ToString());
            }
            AddPart($"{Temperature}/{DewPoint}");
            AddPart(AltimeterSetting.ToString());

            var remarks = Remarks;
            if (remarks != null)
            {
                AddPart("RMK " + remarks);
            }
            return result.ToString();
        }
        /// <summary>
        /// Holds the same groups as ToString minus prefix, station, time, modifier, present weather
        /// and remarks, joined without separators. Interpolate uses it only to spot minutes where
        /// the coded weather changed.
        /// </summary>
        private string ToInterpolatedString()
        {
            var result = new StringBuilder();
            void AddPart(string part)
            {
                if (!string.IsNullOrEmpty(part))
                {
                    result.Append(part);
                }
            }

            AddPart(Wind.ToString());
            AddPart(Visibility.ToString());
            foreach (var runwayVisualRange in RunwayVisualRanges)
            {
                AddPart(runwayVisualRange.ToString());
            }
            foreach (var skyCondition in SkyConditions)
            {
                AddPart(skyCondition.ToString());
            }
            AddPart($"{Temperature}/{DewPoint}");
            AddPart(AltimeterSetting.ToString());
            return result.ToString();
        }
        #endregion
        public Distance Visibility { get; set; }
        public Wind Wind { get; set; }
        #endregion
    }
}
