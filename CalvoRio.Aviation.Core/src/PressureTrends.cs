/*
 * Direction and rapidity of pressure change; Unknown is the zero default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum PressureTrends
  {
    Unknown,
    Falling,
    FallingRapidly,
    Rising,
    RisingRapidly
  }
}
