namespace CalvoRio.Aviation.Core
{
  /// <summary>
  /// Fractions are eighths of the sky covered.
  /// </summary>
  public enum CloudCoverages
  {
    Unknown,
    Clear, // Clear is reported as CLR and its failure counterparts or SKC when no cloud base data is available.
    ClearBelow12000, // Clear below 12,000 (feet) is reported as CLR only when cloud data is available.
    Few, // 1/8 to 2/8
    Scattered, // 3/8 to 4/8
    Broken, // 5/8 to 7/8
    Overcast, // 8/8
    Obscured
  }
}
