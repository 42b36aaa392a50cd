/*
 * Obscurations that reduce visibility in a report; Unknown is the default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum VisibilityObscurations
  {
    Unknown,
    Dust,
    Fog,
    Haze,
    Mist,
    Sand,
    Smoke,
    Spray,
    VolcanicAsh
  }
}
