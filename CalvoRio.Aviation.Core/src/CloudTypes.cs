/*
 * Classifies convective cloud types, with Unknown as the zero default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum CloudTypes
  {
    Unknown,
    Cumulonimbus,
    CumulonimbusMammatus,
    ToweringCumulus
  }
}
