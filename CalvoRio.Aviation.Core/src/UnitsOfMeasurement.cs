/*
 * Puts coordinate, temperature, distance, flow, pressure and speed units into one flat list, each
 * member prefixed by its family, alongside Percentage and None. DisplayNameEx gives most members a
 * readable label such as "Speed (Knots)". The pressure altimeter-setting members match the two
 * labeled variants in PressureUnits.
 */
using CalvoRio.Core;

namespace CalvoRio.Aviation.Core
{
  public enum UnitsOfMeasurement
  {
    /// <summary>
    /// None is the zero value, so an unset field of this type reads as None rather than as a unit.
    /// </summary>
    None,
    [DisplayNameEx("Coordinate (Decimal)")]
    CoordinateDecimal,
    [DisplayNameEx("Coordinate (Degress/Minutes/Seconds)")]
    CoordinateDegreesMinutesSeconds,
    [DisplayNameEx("Degrees (Celcius)")]
    DegreesCelcius,
    [DisplayNameEx("Degrees (Fahrenheit)")]
    DegreesFahrenheit,
    [DisplayNameEx("Degrees (Kelvin)")]
    DegreesKelvin,
    [DisplayNameEx("Degrees (Rankine)")]
    DegreesRankine,
    [DisplayNameEx("Distance (Feet)")]
    DistanceFeet,
    [DisplayNameEx("Distance (Kilometers)")]
    DistanceKilometers,
    [DisplayNameEx("Distance (Meters)")]
    DistanceMeters,
    [DisplayNameEx("Distance (Nautical Miles)")]
    DistanceNauticalMiles,
    [DisplayNameEx("Distance (Statute Miles)")]
    DistanceStatuteMiles,
    [DisplayNameEx("Flow (Gallons Per Hour)")]
    FlowRateGallonsPerHour,
    [DisplayNameEx("Flow (Liters Per Hour)")]
    FlowRateLitersPerHour,
    /// <summary>
    /// Percentage has no DisplayNameEx label, unlike the members around it.
    /// </summary>
    Percentage,
    [DisplayNameEx("Pressure (Inches of Mercury)")]
    PressureInchesOfMercury,
    [DisplayNameEx("Pressure (Inches of Mercury / Altimeter Setting)")]
    PressureInchesOfMercuryForAltimeterSetting,
    [DisplayNameEx("Pressure (Millibars)")]
    PressureMillibars,
    [DisplayNameEx("Pressure (Millibars / Altimeter Setting)")]
    PressureMillibarsForAltimeterSetting,
    [DisplayNameEx("Pressure (Pounds Per Square Inch)")]
    PressurePoundsPerSquareInch,
    [DisplayNameEx("Speed (Feet Per Minute)")]
    SpeedFeetPerMinute,
    [DisplayNameEx("Speed (Kilometers Per Hour)")]
    SpeedKilometersPerHour,
    [DisplayNameEx("Speed (Knots)")]
    SpeedKnots,
    [DisplayNameEx("Speed (Meters Per Second)")]
    SpeedMetersPerSecond,
    [DisplayNameEx("Speed (Miles Per Hour)")]
    SpeedMilesPerHour
  }
}
