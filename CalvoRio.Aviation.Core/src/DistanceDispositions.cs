/*
 * Qualifies a distance as greater or less than; Unknown is default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum DistanceDispositions
  {
    Unknown,
    GreaterThan,
    LessThan
  }
}
