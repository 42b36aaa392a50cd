/*
 * Runway visual range trend: upward, downward or none; Unknown is default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum RunwayVisualRangeTrends
  {
    Unknown,
    Downward,
    None,
    Upward
  }
}
