/*
 * Distance units a measurement can use; Unknown is the zero default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum DistanceUnits
  {
    Unknown,
    Feet,
    Kilometers,
    Meters,
    NauticalMiles,
    StatuteMiles
  }
}
