/*
 * Temperature scales a measurement can use; Unknown is the zero default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum TemperatureUnits
  {
    Unknown,
    Celcius,
    Fahrenheit,
    Kelvin,
    Rankine
  }
}
