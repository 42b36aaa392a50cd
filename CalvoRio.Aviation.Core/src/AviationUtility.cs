/*
 * Translates between coded weather-report tokens and enum values, and maps the general
 * UnitsOfMeasurement enum onto the narrower distance, pressure, speed and temperature enums. Most
 * Get methods take one token that has already been split out and match it exactly.
 * GetPrecipitationModifier differs: it looks only at the first character. Each Get...Code method
 * turns an enum value back into its token, or returns null when the value has no code.
 * Precipitation, obscuration and other-weather codes come from private constants shared by both
 * directions, while cloud codes are written as literals in each switch. The class holds no state,
 * so its methods can be called in any order.
 */
using CalvoRio.Core.Extensions;

namespace CalvoRio.Aviation.Core
{
    /// <summary>
    /// Library of functions related to aviation
    /// </summary>
    public static class AviationUtility
    {
        #region Constants

        // ReSharper disable InconsistentNaming
        private const string PrecipitationDescriptorCodeBlowing = "BL";
        /// <summary>
        /// These descriptor codes are shared by the parse and format methods below. Changing one
        /// changes both directions.
        /// </summary>
        private const string PrecipitationDescriptorCodeFreezing = "FZ";
        private const string PrecipitationDescriptorCodeLowDrifting = "DR";
        private const string PrecipitationDescriptorCodePartial = "PR";
        private const string PrecipitationDescriptorCodePatches = "BC";
        private const string PrecipitationDescriptorCodeShallow = "MI";
        private const string PrecipitationDescriptorCodeShowers = "SH";
        /// <summary>
        /// Like the other descriptors, TS is matched only as a whole token. A combined group such
        /// as "TSRA" must be split into "TS" and "RA" before GetPrecipitationDescriptor and
        /// GetPrecipitationType are called, or both return Unknown.
        /// </summary>
        private const string PrecipitationDescriptorCodeThunderstorm = "TS";

        /// <summary>
        /// Moderate intensity has no symbol in the report, so there is no constant for it.
        /// </summary>
        private const string PrecipitationModifierLight = "-";
        /// <summary>
        /// GetPrecipitationModifier compares the first character with the '+' and '-' character
        /// literals, not with these constants. Editing the light or heavy constant therefore
        /// changes only what GetPrecipitationModifierCode writes, not what is parsed.
        /// </summary>
        private const string PrecipitationModifierHeavy = "+";
        /// <summary>
        /// GetPrecipitationModifierCode writes this code for InVicinity. Reading "VC" back through
        /// GetPrecipitationModifier gives Moderate, because its first character is neither '+' nor
        /// '-'.
        /// </summary>
        private const string PrecipitationModifierInVicinity = "VC";

        /// <summary>
        /// Each type code is a case label in GetPrecipitationType and a return value in
        /// GetPrecipitationTypeCode. C# rejects duplicate case labels, so giving two of these
        /// constants the same text stops the parse switch from compiling.
        /// </summary>
        private const string PrecipitationTypeCodeDrizzle = "DZ";
        private const string PrecipitationTypeCodeHail = "GR";
        private const string PrecipitationTypeCodeIceCrystals = "IC";
        private const string PrecipitationTypeCodeIcePellets = "PL";
        private const string PrecipitationTypeCodeRain = "RA";
        private const string PrecipitationTypeCodeSmallHailOrSnowPellets = "GS";
        private const string PrecipitationTypeCodeSnow = "SN";
        private const string PrecipitationTypeCodeSnowGrains = "SG";

        /// <summary>
        /// The order of these constants and of the matching cases does not affect lookups. A string
        /// switch on distinct constant labels picks the equal one wherever it sits.
        /// </summary>
        private const string VisibilityObscurationCodeFog = "FG";
        private const string VisibilityObscurationCodeDust = "DU";
        private const string VisibilityObscurationCodeHaze = "HZ";
        private const string VisibilityObscurationCodeMist = "BR";
        private const string VisibilityObscurationCodeSand = "SA";
        private const string VisibilityObscurationCodeSmoke = "FU";
        private const string VisibilityObscurationCodeSpray = "PY";
        private const string VisibilityObscurationCodeVolcanicAsh = "VA";

        /// <summary>
        /// Other-weather codes follow the same pattern. Each constant is both a case label in
        /// GetWeatherOther and a return value in GetWeatherOtherCode, so a code edited here changes
        /// reading and writing together.
        /// </summary>
        private const string WeatherOtherCodeDustOrSandWhirls = "PO";
        private const string WeatherOtherCodeDustStorm = "DS";
        private const string WeatherOtherCodeFunnelCloud = "FC";
        private const string WeatherOtherCodeSandStorm = "SS";
        private const string WeatherOtherCodeSqualls = "SQ";
        // ReSharper restore InconsistentNaming

        #endregion

        #region Methods

        public static DistanceUnits ConvertToDistanceUnit(UnitsOfMeasurement unit, DistanceUnits defaultValue = DistanceUnits.Unknown)
        {
            // Any UnitsOfMeasurement that is not a distance unit falls through and returns the
            // caller's default, which is Unknown unless one is supplied.
            var results = defaultValue;

            // Example: DistanceMeters gives Meters, and DistanceNauticalMiles gives NauticalMiles.
            // PressureMillibars matches no case and returns whatever defaultValue holds.
            switch (unit)
            {
                case UnitsOfMeasurement.DistanceFeet:
                    results = DistanceUnits.Feet;
                    break;

                case UnitsOfMeasurement.DistanceKilometers:
                    results = DistanceUnits.Kilometers;
                    break;

                case UnitsOfMeasurement.DistanceMeters:
                    results = DistanceUnits.Meters;
                    break;

                case UnitsOfMeasurement.DistanceNauticalMiles:
                    results = DistanceUnits.NauticalMiles;
                    break;

                case UnitsOfMeasurement.DistanceStatuteMiles:
                    results = DistanceUnits.StatuteMiles;
                    break;
            }

            return results;
        }

        /// <summary>
        /// Keeps the two altimeter-setting variants apart from plain inches of mercury and plain
        /// millibars, so the distinction survives the mapping. Any non-pressure unit, or an integer
        /// cast to UnitsOfMeasurement that names no member, returns defaultValue.
        /// </summary>
        public static PressureUnits ConvertToPressureUnit(UnitsOfMeasurement unit, PressureUnits defaultValue = PressureUnits.Unknown)
        {
            var results = defaultValue;

            switch (unit)
            {
                case UnitsOfMeasurement.PressureInchesOfMercury:
                    results = PressureUnits.InchesOfMercury;
                    break;

                case UnitsOfMeasurement.PressureInchesOfMercuryForAltimeterSetting:
                    results = PressureUnits.InchesOfMercuryForAltimeterSetting;
                    break;

                case UnitsOfMeasurement.PressureMillibars:
                    results = PressureUnits.Millibars;
                    break;

                case UnitsOfMeasurement.PressureMillibarsForAltimeterSetting:
                    results = PressureUnits.MillibarsForAltimeterSetting;
                    break;

                case UnitsOfMeasurement.PressurePoundsPerSquareInch:
                    results = PressureUnits.PoundsPerSquareInch;
                    break;
            }

            return results;
        }

        public static SpeedUnits ConvertToSpeedUnit(UnitsOfMeasurement unit, SpeedUnits defaultValue = SpeedUnits.Unknown)
        {
            // Only speed members are mapped. Anything else returns the default rather than
            // throwing.
            var results = defaultValue;

            // Passing an explicit defaultValue, such as SpeedUnits.Knots, gives the caller a
            // usable fallback instead of Unknown when the input is not one of the five speed
            // members.
            switch (unit)
            {
                case UnitsOfMeasurement.SpeedFeetPerMinute:
                    results = SpeedUnits.FeetPerMinute;
                    break;

                case UnitsOfMeasurement.SpeedKilometersPerHour:
                    results = SpeedUnits.KilometersPerHour;
                    break;

                case UnitsOfMeasurement.SpeedKnots:
                    results = SpeedUnits.Knots;
                    break;

                case UnitsOfMeasurement.SpeedMetersPerSecond:
                    results = SpeedUnits.MetersPerSecond;
                    break;

                case UnitsOfMeasurement.SpeedMilesPerHour:
                    results = SpeedUnits.MilesPerHour;
                    break;
            }

            return results;
        }

        public static TemperatureUnits ConvertToTemperatureUnit(UnitsOfMeasurement unit, TemperatureUnits defaultValue = TemperatureUnits.Unknown)
        {
            // Only temperature members are mapped. Any other unit yields the default.
            var results = defaultValue;

            // An integer cast to UnitsOfMeasurement that matches no named member also reaches no
            // case here, and the default is returned unchanged.
            switch (unit)
            {
                case UnitsOfMeasurement.DegreesCelcius:
                    results = TemperatureUnits.Celcius;
                    break;

                case UnitsOfMeasurement.DegreesFahrenheit:
                    results = TemperatureUnits.Fahrenheit;
                    break;

                case UnitsOfMeasurement.DegreesKelvin:
                    results = TemperatureUnits.Kelvin;
                    break;

                case UnitsOfMeasurement.DegreesRankine:
                    results = TemperatureUnits.Rankine;
                    break;
            }

            return results;
        }

        /// <summary>
        /// Reads one sky-cover token after it has been separated from any height digits. "BKN"
        /// gives Broken, but the whole "BKN025" matches no case and gives Unknown.
        /// </summary>
        public static CloudCoverages GetCloudCoverage(string code)
        {
            // Codes are matched exactly and in upper case. A null, empty or unknown code gives
            // Unknown.
            var result = CloudCoverages.Unknown;

            switch (code)
            {
                case "BKN":
                    result = CloudCoverages.Broken;
                    break;

                case "CLR":
                    // CLR and SKC map to different categories, so the two codes keep distinct
                    // meanings in both directions.
                    result = CloudCoverages.ClearBelow12000;
                    break;

                case "FEW":
                    result = CloudCoverages.Few;
                    break;

                case "OVC":
                    result = CloudCoverages.Overcast;
                    break;

                case "SCT":
                    result = CloudCoverages.Scattered;
                    break;

                case "SKC":
                    result = CloudCoverages.Clear;
                    break;

                // As with the three-letter codes, anything after VV must be removed first. "VV"
                // gives Obscured, while "VV002" gives Unknown.
                case "VV":
                    result = CloudCoverages.Obscured;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The codes here are string literals repeated from GetCloudCoverage, not shared constants.
        /// Changing a code means editing both switches to keep the round trip, for example Broken
        /// to "BKN" and back to Broken.
        /// </summary>
        public static string GetCloudCoverageCode(CloudCoverages coverage)
        {
            // Unknown or unmapped coverages return null, so callers must check for null before
            // writing the code.
            string result = null;

            switch (coverage)
            {
                case CloudCoverages.Broken:
                    result = "BKN";
                    break;

                case CloudCoverages.ClearBelow12000:
                    result = "CLR";
                    break;

                case CloudCoverages.Few:
                    result = "FEW";
                    break;

                case CloudCoverages.Overcast:
                    result = "OVC";
                    break;

                case CloudCoverages.Scattered:
                    result = "SCT";
                    break;

                case CloudCoverages.Clear:
                    result = "SKC";
                    break;

                case CloudCoverages.Obscured:
                    result = "VV";
                    break;
            }

            return result;
        }

        public static CloudTypes GetCloudType(string code)
        {
            // Whole-token match: "CBMAM" maps to its own type and is not read as "CB" followed by
            // extra text.
            var result = CloudTypes.Unknown;

            switch (code)
            {
                case "CB":
                    result = CloudTypes.Cumulonimbus;
                    break;

                case "CBMAM":
                    result = CloudTypes.CumulonimbusMammatus;
                    break;

                // A token with anything attached, such as "TCU1" or "CB2", matches no case and
                // gives Unknown, just like a lowercase token.
                case "TCU":
                    result = CloudTypes.ToweringCumulus;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Uses the same three literals as GetCloudType, so each of the three types writes a code
        /// that reads back as the same type. A code changed in only one of the two methods breaks
        /// that pairing.
        /// </summary>
        public static string GetCloudTypeCode(CloudTypes type)
        {
            // Returns null for Unknown or any type without a code.
            string result = null;

            switch (type)
            {
                case CloudTypes.Cumulonimbus:
                    result = "CB";
                    break;

                case CloudTypes.CumulonimbusMammatus:
                    result = "CBMAM";
                    break;

                case CloudTypes.ToweringCumulus:
                    result = "TCU";
                    break;
            }

            return result;
        }

        public static PrecipitationDescriptors GetPrecipitationDescriptor(string code)
        {
            // Compared against the shared constants, so parsing and formatting stay in step. An
            // unmatched or null code gives Unknown.
            var result = PrecipitationDescriptors.Unknown;

            // Example: "SH" gives Showers, while "sh" or "SHRA" gives Unknown, because string
            // switch labels compare the whole text with ordinal equality.
            switch (code)
            {
                case PrecipitationDescriptorCodeBlowing:
                    result = PrecipitationDescriptors.Blowing;
                    break;

                case PrecipitationDescriptorCodeFreezing:
                    result = PrecipitationDescriptors.Freezing;
                    break;

                case PrecipitationDescriptorCodeLowDrifting:
                    result = PrecipitationDescriptors.LowDrifting;
                    break;

                case PrecipitationDescriptorCodePartial:
                    result = PrecipitationDescriptors.Partial;
                    break;

                case PrecipitationDescriptorCodePatches:
                    result = PrecipitationDescriptors.Patches;
                    break;

                case PrecipitationDescriptorCodeShallow:
                    result = PrecipitationDescriptors.Shallow;
                    break;

                case PrecipitationDescriptorCodeShowers:
                    result = PrecipitationDescriptors.Showers;
                    break;

                case PrecipitationDescriptorCodeThunderstorm:
                    result = PrecipitationDescriptors.Thunderstorm;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Because any non-empty text that does not start with a sign counts as Moderate, passing a
        /// bare group such as "RA" with no prefix gives Moderate, and so does "VC".
        /// </summary>
        public static PrecipitationModifiers GetPrecipitationModifier(string value)
        {
            var result = PrecipitationModifiers.Unknown;

            // Only the first character is inspected. "+RA" is heavy, "-SN" is light, and any other
            // non-empty text, including "VC", is Moderate. This method never returns InVicinity.
            if (StringExtension.StringOrNull(ref value, true, false))
            {
                // value is passed by ref, so the character read here comes from whatever string
                // StringOrNull leaves in value. Indexing value[0] relies on that guard, because a
                // zero-length string reaching this switch would throw IndexOutOfRangeException.
                switch (value[0])
                {
                    case '+':
                        result = PrecipitationModifiers.Heavy;
                        break;

                    case '-':
                        result = PrecipitationModifiers.Light;
                        break;

                    default:
                        result = PrecipitationModifiers.Moderate;
                        break;
                }
            }

            // Unknown is returned only when StringOrNull rejects the input.
            return result;
        }

        public static string GetPrecipitationModifierCode(PrecipitationModifiers modifier)
        {
            // Moderate, Unknown and any other value return null, because moderate intensity is
            // written with no prefix.
            string results = null;

            switch (modifier)
            {
                case PrecipitationModifiers.Light:
                    results = PrecipitationModifierLight;
                    break;
                case PrecipitationModifiers.Heavy:
                    results = PrecipitationModifierHeavy;
                    break;
                // InVicinity is the one modifier that GetPrecipitationModifier cannot produce.
                // Writing it gives "VC", and reading that back gives Moderate.
                case PrecipitationModifiers.InVicinity:
                    results = PrecipitationModifierInVicinity;
                    break;
            }

            return results;
        }

        public static string GetPrecipitationDescriptorCode(PrecipitationDescriptors descriptor)
        {
            // Inverse of GetPrecipitationDescriptor. Unmapped descriptors give null.
            string result = null;

            // Each case returns the same constant that GetPrecipitationDescriptor matches, so
            // Thunderstorm writes "TS" and "TS" reads back as Thunderstorm. Descriptors outside
            // the eight listed, including Unknown, return null.
            switch (descriptor)
            {
                case PrecipitationDescriptors.Blowing:
                    result = PrecipitationDescriptorCodeBlowing;
                    break;

                case PrecipitationDescriptors.Freezing:
                    result = PrecipitationDescriptorCodeFreezing;
                    break;

                case PrecipitationDescriptors.LowDrifting:
                    result = PrecipitationDescriptorCodeLowDrifting;
                    break;

                case PrecipitationDescriptors.Partial:
                    result = PrecipitationDescriptorCodePartial;
                    break;

                case PrecipitationDescriptors.Patches:
                    result = PrecipitationDescriptorCodePatches;
                    break;

                case PrecipitationDescriptors.Shallow:
                    result = PrecipitationDescriptorCodeShallow;
                    break;

                case PrecipitationDescriptors.Showers:
                    result = PrecipitationDescriptorCodeShowers;
                    break;

                case PrecipitationDescriptors.Thunderstorm:
                    result = PrecipitationDescriptorCodeThunderstorm;
                    break;
            }

            return result;
        }

        public static PrecipitationTypes GetPrecipitationType(string code)
        {
            // Two-letter type codes must match exactly. Combined groups such as "SHRA" must be
            // split before this is called, or the result is Unknown.
            var result = PrecipitationTypes.Unknown;

            // Example: "GS" gives SmallHailOrSnowPellets and "GR" gives Hail. Both start with G,
            // but the whole two letters decide the match, and a single "G" gives Unknown.
            switch (code)
            {
                case PrecipitationTypeCodeDrizzle:
                    result = PrecipitationTypes.Drizzle;
                    break;

                case PrecipitationTypeCodeHail:
                    result = PrecipitationTypes.Hail;
                    break;

                case PrecipitationTypeCodeIceCrystals:
                    result = PrecipitationTypes.IceCrystals;
                    break;

                case PrecipitationTypeCodeIcePellets:
                    result = PrecipitationTypes.IcePellets;
                    break;

                case PrecipitationTypeCodeRain:
                    result = PrecipitationTypes.Rain;
                    break;

                case PrecipitationTypeCodeSmallHailOrSnowPellets:
                    result = PrecipitationTypes.SmallHailOrSnowPellets;
                    break;

                case PrecipitationTypeCodeSnow:
                    result = PrecipitationTypes.Snow;
                    break;

                case PrecipitationTypeCodeSnowGrains:
                    result = PrecipitationTypes.SnowGrains;
                    break;
            }

            return result;
        }

        public static string GetPrecipitationTypeCode(PrecipitationTypes type)
        {
            // Inverse of GetPrecipitationType. Returns null for Unknown.
            string result = null;

            // Paired with GetPrecipitationType through the shared constants. Snow writes "SN",
            // which reads back as Snow, and any value outside the eight listed types returns null.
            switch (type)
            {
                case PrecipitationTypes.Drizzle:
                    result = PrecipitationTypeCodeDrizzle;
                    break;

                case PrecipitationTypes.Hail:
                    result = PrecipitationTypeCodeHail;
                    break;

                case PrecipitationTypes.IceCrystals:
                    result = PrecipitationTypeCodeIceCrystals;
                    break;

                case PrecipitationTypes.IcePellets:
                    result = PrecipitationTypeCodeIcePellets;
                    break;

                case PrecipitationTypes.Rain:
                    result = PrecipitationTypeCodeRain;
                    break;

                case PrecipitationTypes.SmallHailOrSnowPellets:
                    result = PrecipitationTypeCodeSmallHailOrSnowPellets;
                    break;

                case PrecipitationTypes.Snow:
                    result = PrecipitationTypeCodeSnow;
                    break;

                case PrecipitationTypes.SnowGrains:
                    result = PrecipitationTypeCodeSnowGrains;
                    break;
            }

            return result;
        }

        public static VisibilityObscurations GetVisibilityObscuration(string code)
        {
            // Exact match against the shared obscuration constants. Anything else gives Unknown.
            var result = VisibilityObscurations.Unknown;

            // Mist is coded BR, so "MI" gives Unknown here. MI is matched by
            // GetPrecipitationDescriptor as Shallow instead, so callers must send each token to
            // the right lookup.
            switch (code)
            {
                case VisibilityObscurationCodeDust:
                    result = VisibilityObscurations.Dust;
                    break;

                case VisibilityObscurationCodeFog:
                    result = VisibilityObscurations.Fog;
                    break;

                case VisibilityObscurationCodeHaze:
                    result = VisibilityObscurations.Haze;
                    break;

                case VisibilityObscurationCodeMist:
                    result = VisibilityObscurations.Mist;
                    break;

                case VisibilityObscurationCodeSand:
                    result = VisibilityObscurations.Sand;
                    break;

                case VisibilityObscurationCodeSmoke:
                    result = VisibilityObscurations.Smoke;
                    break;

                case VisibilityObscurationCodeSpray:
                    result = VisibilityObscurations.Spray;
                    break;

                case VisibilityObscurationCodeVolcanicAsh:
                    result = VisibilityObscurations.VolcanicAsh;
                    break;
            }

            return result;
        }

        public static string GetVisibilityObscurationCode(VisibilityObscurations obscuration)
        {
            // Inverse of GetVisibilityObscuration. Unmapped values give null.
            string results = null;

            // Return values come from the same constants that GetVisibilityObscuration matches, so
            // each of the eight obscurations survives a write and a read unchanged. Unknown and
            // any cast value outside those eight return null.
            switch (obscuration)
            {
                case VisibilityObscurations.Dust:
                    results = VisibilityObscurationCodeDust;
                    break;

                case VisibilityObscurations.Fog:
                    results = VisibilityObscurationCodeFog;
                    break;

                case VisibilityObscurations.Haze:
                    results = VisibilityObscurationCodeHaze;
                    break;

                case VisibilityObscurations.Mist:
                    results = VisibilityObscurationCodeMist;
                    break;

                case VisibilityObscurations.Sand:
                    results = VisibilityObscurationCodeSand;
                    break;

                case VisibilityObscurations.Smoke:
                    results = VisibilityObscurationCodeSmoke;
                    break;

                case VisibilityObscurations.Spray:
                    results = VisibilityObscurationCodeSpray;
                    break;

                case VisibilityObscurations.VolcanicAsh:
                    results = VisibilityObscurationCodeVolcanicAsh;
                    break;
            }

            return results;
        }

        public static WeatherOthers GetWeatherOther(string code)
        {
            // Exact match against the shared constants. Unrecognised, empty or null input gives
            // Unknown.
            var result = WeatherOthers.Unknown;

            // Example: "SQ" gives Squalls and "FC" gives FunnelCloud. Tokens from other groups,
            // such as "FG", give Unknown here even though GetVisibilityObscuration accepts them.
            switch (code)
            {
                case WeatherOtherCodeDustOrSandWhirls:
                    result = WeatherOthers.DustOrSandWhirls;
                    break;
                case WeatherOtherCodeDustStorm:
                    result = WeatherOthers.DustStorm;
                    break;
                case WeatherOtherCodeFunnelCloud:
                    result = WeatherOthers.FunnelCloud;
                    break;
                case WeatherOtherCodeSandStorm:
                    result = WeatherOthers.SandStorm;
                    break;
                case WeatherOtherCodeSqualls:
                    result = WeatherOthers.Squalls;
                    break;
            }

            return result;
        }
        /// <summary>
        /// Turns one of the five other-weather values back into its two-letter code. A caller
        /// joining several codes into one group has to leave out the null returned for Unknown or
        /// for any unlisted value.
        /// </summary>
        public static string GetWeatherOtherCode(WeatherOthers other)
        {
            // Inverse of GetWeatherOther. Unmapped values give null.
            string results = null;

            switch (other)
            {
                case WeatherOthers.DustOrSandWhirls:
                    results = WeatherOtherCodeDustOrSandWhirls;
                    break;
                case WeatherOthers.DustStorm:
                    results = WeatherOtherCodeDustStorm;
                    break;
                case WeatherOthers.FunnelCloud:
                    results = WeatherOtherCodeFunnelCloud;
                    break;
                case WeatherOthers.SandStorm:
                    results = WeatherOtherCodeSandStorm;
                    break;
                case WeatherOthers.Squalls:
                    results = WeatherOtherCodeSqualls;
                    break;
            }

            return results;
        }

        #endregion
    }
}
