/*
 * Left, center or right runway designator; Unknown is the zero default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum RunwayLocations
  {
    Unknown,
    Left,
    Center,
    Right
  }
}
