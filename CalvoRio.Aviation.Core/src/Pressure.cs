using System;

using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
  /// <summary> Defines barometric pressure using inches of mercury.</summary>
  public class Pressure : DoubleValue
  {
    /// <summary>The minimum allowable pressure.
    ///</summary>
    public const double MinPressure = .0000000001;

    /// <summary>Initializes this instance.</summary>
    public Pressure() : this(0) { }

    /// <summary>Initializes this instance.</summary>
    /// <param name="inchesOfMercury">Pressure in inches of mercury.</param>
    public Pressure(double inchesOfMercury) : base(Math.Max(inchesOfMercury, MinPressure)) { }

    /// <summary>Initializes this instance.</summary>
    /// <param name="source">The instance to copy.</param>
    public Pressure(DoubleValue source) : base(source) { }

    /// <summary> Returns a copy of this instance.</summary>
    public new Pressure Clone()
    {
      return new Pressure(this);
    }

    /// <summary>Gets the barometric pressure in the specified units.</summary>
    /// <param name="units">Units to retrieve.</param>
    /// <returns>Pressure in the requested unit.</returns>
    public double Get(PressureUnits units)
    {
      double result;
      
      switch (units)
      {
        case PressureUnits.InchesOfMercury:
          result = InchesOfMercury;
          break;

        case PressureUnits.InchesOfMercuryForAltimeterSetting:
          result = InchesOfMercuryForAltimeterSetting;
          break;

        case PressureUnits.Millibars:
          result = Millibars;
          break;

        case PressureUnits.MillibarsForAltimeterSetting:
          result = MillibarsForAltimeterSetting;
          break;

        case PressureUnits.PoundsPerSquareInch:
          result = PoundsPerSquareInch;
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(units));
      }

      return result;
    }

    /// <summary>Barometric pressure in inches of mercury.</summary>
    public double InchesOfMercury
    {
      get => Value;
      set => Value = value;
    }

    /// <summary>Barometric pressure in inches of mercury to two decimals.</summary>
    public double InchesOfMercuryForAltimeterSetting
    {
      // The value is rounded by formatting it to two decimals and parsing it back, so 29.9234
      // reads as 29.92.
      get => double.Parse(InchesOfMercury.ToStringEx(2));
    }

    /// <summary>Determines if the specified value is valid. </summary>
    public override bool IsValidValue(ref double value, bool throwExceptions = false)
    {
      var result = base.IsValidValue(ref value, throwExceptions);

      // Keeps the stored pressure strictly positive, so zero and negative input are raised to the
      // minimum instead of being rejected.
      if (result && value <= MinPressure)
      {
        value = MinPressure;
      }

      return result;
    }

    /// <summary>Barometric pressure in millibars.</summary>
    public double Millibars
    {
      get => MathEx.InchesOfMercuryToMillibars(InchesOfMercury);
      set => InchesOfMercury = MathEx.MillibarsToInchesOfMercury(value);
    }

    /// <summary>Barometric pressure in millibars to one decimal.</summary>
    public double MillibarsForAltimeterSetting
    {
      // Rounded to one decimal by the same format-and-parse step as the inches setting.
      get => double.Parse(Millibars.ToStringEx(1));
    }

    /// <summary>Barometric pressure in pounds per square inch.</summary>
    public double PoundsPerSquareInch
    {
      get => MathEx.InchesOfMercuryToPoundsPerSquareInch(InchesOfMercury);
      set => InchesOfMercury = MathEx.PoundsPerSquareInchToInchesOfMercury(value);
    }

    /// <summary>Sets the barometric pressure in the specified units.</summary>
    /// <param name="value">The pressure value.</param>
    /// <param name="units">Units to set.</param>
    public void Set(double value, PressureUnits units)
    {
      switch (units)
      {
        case PressureUnits.InchesOfMercury:
        // The rounded "altimeter setting" units store the exact value given; rounding happens only
        // when the value is read back.
        case PressureUnits.InchesOfMercuryForAltimeterSetting:
          InchesOfMercury = value;
          break;

        case PressureUnits.Millibars:
        case PressureUnits.MillibarsForAltimeterSetting:
          Millibars = value;
          break;

        case PressureUnits.PoundsPerSquareInch:
          PoundsPerSquareInch = value;
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(units));
      }
    }
  }
}
