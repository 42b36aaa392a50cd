namespace CalvoRio.Aviation.Core
{
      /// <summary>
      /// Descriptors that qualify a precipitation report.
      /// </summary>
      public enum PrecipitationDescriptors
  {
    Unknown,
    Blowing,
    Freezing,
    LowDrifting,
    Partial, // RAPR is the only one.
    Patches,
    Shallow,
    Showers,
    Thunderstorm
  }
}
