namespace CalvoRio.Aviation.Core
{
  /// <summary>
  /// Intensity or proximity of the precipitation.
  /// </summary>
  public enum PrecipitationModifiers
  {
    Unknown,
    Heavy,
    InVicinity,
    Light,
    Moderate // No +, -, or unknown marking.
  }
}
