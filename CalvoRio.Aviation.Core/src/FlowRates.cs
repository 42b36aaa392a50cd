/*
 * Volume-per-hour flow rate units; Unknown is the zero default value.
 */
namespace CalvoRio.Aviation.Core
{
  public enum FlowRates
  {
    Unknown,
    GallonsPerHour,
    LitersPerHour
  }
}
