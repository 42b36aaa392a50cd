/*
 * Speed units a measurement can use; Unknown is the zero default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum SpeedUnits
  {
    Unknown,
    FeetPerMinute,
    KilometersPerHour,
    Knots,
    MetersPerSecond,
    MilesPerHour
  }
}
