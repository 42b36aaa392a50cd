using System;
using System.Text;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
    /// <summary>
    /// Details a temperature, with instance conversions to various measurements
    /// </summary>
    public class Temperature : DoubleValue
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public Temperature() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fahrenheit"></param>
        public Temperature(double fahrenheit)
            : base(fahrenheit) { }

        /// <summary>
        /// Constructor
        /// </summary>
        public Temperature(DoubleValue source)
            : base(source) { }

        #endregion

        #region Methods

        public Temperature Clone()
        {
            // Copies the value into a new instance that is independent of this one.
            return new Temperature(this);
        }

        /// <summary>
        /// Gets the temperature in the specified units
        /// </summary>
        /// <param name="units"></param>
        /// <returns></returns>
        public double Get(TemperatureUnits units)
        {
            // Every unit is computed from the stored Fahrenheit value. An unlisted unit, including
            // Unknown, throws.
            switch (units)
            {
                case TemperatureUnits.Celcius: return Celcius;
                case TemperatureUnits.Fahrenheit: return Fahrenheit;
                case TemperatureUnits.Kelvin: return Kelvin;
                case TemperatureUnits.Rankine: return Rankine;

                default:
                    throw new ArgumentOutOfRangeException(nameof(units));
            }
        }

        /// <summary>
        /// Sets the temperature in the specified units
        /// </summary>
        /// <param name="value"></param>
        /// <param name="units"></param>
        public void Set(double value, TemperatureUnits units)
        {
            // Any unit is converted to Fahrenheit before it is stored, so only one underlying
            // value ever exists.
            switch (units)
            {
                case TemperatureUnits.Celcius:
                    Celcius = value;
                    break;

                case TemperatureUnits.Fahrenheit:
                    Fahrenheit = value;
                    break;

                case TemperatureUnits.Kelvin:
                    Kelvin = value;
                    break;

                case TemperatureUnits.Rankine:
                    Rankine = value;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(units));
            }
        }

        /// <summary>
        /// Temperature to string, ALWAYS Celcius.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var celcius = Celcius;
            // Report form pads the magnitude to two digits, e.g. 5 becomes 05. The sign is carried
            // separately by the M prefix.
            var digits = Math.Abs(celcius).ToWhole(2);

            return (celcius < 0) ? $"M{digits}" : digits;
        }

        /// <summary>
        /// Exposes the temperature to the log
        /// </summary>
        /// <param name="builder"></param>
        public void ToReadable(StringBuilder builder, bool includeMetricSystem = true)
        {
            // Fahrenheit
            var number = Fahrenheit.ToWhole(0, true);

            // The Fahrenheit figure is rounded to a whole number first, and "degree" is pluralized
            // unless that text is exactly "1".
            builder.ToReadable(number);
            builder.ToReadable("degree");

            if (number != "1")
                builder.Append('s');

            builder.ToReadable("fahrenheit");

            // Celcius
            if (includeMetricSystem)
            {
                builder.ToReadable("(");
                // Celsius keeps one decimal place and appears only when the metric part is
                // requested.
                builder.Append(Celcius.ToStringEx(1, true));
                builder.Append(" celcius)");
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Temperature in Fahrenheit
        /// </summary>
        public double Fahrenheit
        {
            // Fahrenheit is the stored unit. The other temperature properties convert to or from
            // it.
            get => Value;
            set => Value = value;
        }

        /// <summary>
        /// Temperature in Celcius
        /// </summary>
        public double Celcius
        {
            get => MathEx.FahrenheitToCelcius(Fahrenheit);
            // Setting Celsius stores the converted Fahrenheit value, so reading it back can differ
            // by floating-point rounding.
            set => Fahrenheit = MathEx.CelciusToFahrenheit(value);
        }

        /// <summary>
        /// Temperature in Kelvin
        /// </summary>
        public double Kelvin
        {
            get => MathEx.FahrenheitToKelvin(Fahrenheit);
            set => Fahrenheit = MathEx.KelvinToFahrenheit(value);
        }

        /// <summary>
        /// Temperature in Rankine
        /// </summary>
        public double Rankine
        {
            get => MathEx.FahrenheitToRankine(Fahrenheit);
            set => Fahrenheit = MathEx.RankineToFahrenheit(value);
        }

        #endregion
    }
}
