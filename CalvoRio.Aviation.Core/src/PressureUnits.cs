/*
 * Pressure units; only the two altimeter-setting variants carry a DisplayNameEx label, with
 * Unknown as zero.
 */
using CalvoRio.Core;

namespace CalvoRio.Aviation.Core
{
  public enum PressureUnits
  {
    Unknown,
    InchesOfMercury,
    [DisplayNameEx("Inches of Mercury (Altimeter Setting)")]
    InchesOfMercuryForAltimeterSetting,
    Millibars,
    [DisplayNameEx("Millibars (Altimeter Setting)")]
    MillibarsForAltimeterSetting,
    PoundsPerSquareInch
  }
}
