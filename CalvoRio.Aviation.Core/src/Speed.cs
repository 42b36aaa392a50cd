/*
 * Holds a linear speed as one double in knots, kept in the inherited Value, and exposes feet per
 * minute, kilometres per hour, miles per hour and metres per second as properties that convert to
 * and from knots through MathEx on every access. Get and Set dispatch on a SpeedUnits value to
 * those properties. Parse maps a unit code and a number onto the same setters, so every write path
 * ends by replacing the stored knots. ToString and ToReadable read the value back, the first as a
 * compact knots code and the second as English text appended to a caller's StringBuilder.
 */
using System;
using System.Text;
using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
    /// <summary>
    /// Represents aircraft, wind and other linear speed measurements
    /// </summary>
    public class Speed : DoubleValue
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public Speed() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="knots"></param>
        public Speed(double knots)
            : base(knots) { }

        /// <summary>
        /// Constructor
        /// </summary>
        public Speed(DoubleValue source)
            : base(source) { }

        #endregion

        #region Methods

        /// <summary>
        /// Passes this instance to the DoubleValue constructor, so the result is a separate Speed
        /// object built from the current knots value.
        /// </summary>
        public Speed Clone()
        {
            return new Speed(this);
        }

        /// <summary>
        /// Gets the measurement
        /// </summary>
        /// <param name="units"></param>
        /// <returns></returns>
        public double Get(SpeedUnits units)
        {
            // Each unit reads through its property, which converts from the stored knots; any
            // value outside the five handled units throws instead of returning a default.
            switch (units)
            {
                case SpeedUnits.FeetPerMinute: return FeetPerMinute;
                case SpeedUnits.Knots: return Knots;
                case SpeedUnits.KilometersPerHour: return KilometersPerHour;
                case SpeedUnits.MilesPerHour: return MilesPerHour;
                case SpeedUnits.MetersPerSecond: return MetersPerSecond;

                default:
                    throw new ArgumentOutOfRangeException(nameof(units));
            }
        }

        /// <summary>
        /// Sets the measurement
        /// </summary>
        /// <param name="value"></param>
        /// <param name="units"></param>
        public void Set(double value, SpeedUnits units)
        {
            // Whatever the unit, the value is converted and stored as knots, so the last Set
            // replaces any earlier one.
            switch (units)
            {
                case SpeedUnits.FeetPerMinute:
                    FeetPerMinute = value;
                    break;

                case SpeedUnits.Knots:
                    Knots = value;
                    break;

                case SpeedUnits.KilometersPerHour:
                    KilometersPerHour = value;
                    break;

                case SpeedUnits.MilesPerHour:
                    MilesPerHour = value;
                    break;

                case SpeedUnits.MetersPerSecond:
                    MetersPerSecond = value;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(units));
            }
        }

        /// <summary>
        /// Speed to string, ALWAYS knots
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Always knots, rounded to a whole number by ToWhole, with KT appended, the same unit
            // code that Parse accepts.
            return $"{Knots.ToWhole()}KT";
        }

        /// <summary>
        /// Sets the speed from the value, e.g. 52KT
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Parse(string value)
        {
            // Splits the text into its letters and its numbers and hands both to the two-argument
            // overload below.
            return Parse(value.GetLetters(), value.GetNumbers());
        }

        /// <summary>
        /// Exposes the speed to the log
        /// </summary>
        /// <param name="builder"></param>
        public void ToReadable(StringBuilder builder, bool includeMetricSystem = true)
        {
            // Appends the formatted number and the unit word, adding a plural s unless the
            // formatted text is exactly 1; because the check is on the text, it follows the
            // rounding applied by ToStringEx, not the raw value.
            void AddSpeed(string unit, double value, uint decimalPlaces)
            {
                string number = value.ToStringEx(decimalPlaces, true);

                builder.Append(number);
                builder.ToReadable(unit);

                if (number != "1")
                    builder.Append('s');
            }

            // Knots
            AddSpeed("knot", Knots, 0);

            // Miles per hour
            builder.ToReadable("(");
            AddSpeed("mile", MilesPerHour, 0);
            builder.ToReadable("per hour");

            // The metric part is optional, but the closing parenthesis below is appended either
            // way, so it always matches the opening one.
            if (includeMetricSystem)
            {
                builder.Append(" / ");
                AddSpeed("meter", MetersPerSecond, 1);
                builder.ToReadable("per second");
            }
            builder.Append(")");
        }

        /// <summary>
        /// Returns false and leaves the speed untouched when either part is null, the number does
        /// not parse or the unit code is not listed; matching is exact and case-sensitive, so kt
        /// fails. For example, letters MPH and numbers 60 set MilesPerHour to 60, stored as its
        /// knots equivalent.
        /// </summary>
        public bool Parse(string letters, string numbers)
        {
            if (numbers == null || letters == null)
                return false;

            // TryParse uses the current culture, so the decimal separator accepted here depends on
            // it.
            if (double.TryParse(numbers, out double speed))
            {
                switch (letters)
                {
                    case "FPM":
                        {
                            FeetPerMinute = speed;
                            return true;
                        }

                    case "KT":
                        {
                            Knots = speed;
                            return true;
                        }

                    case "MPH":
                        {
                            MilesPerHour = speed;
                            return true;
                        }

                    case "MPS":
                        {
                            MetersPerSecond = speed;
                            return true;
                        }

                    // Both codes mean kilometres per hour.
                    case "KPH":
                    case "KMH":
                        {
                            KilometersPerHour = speed;
                            return true;
                        }
                }
            }

            return false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Value in knots
        /// </summary>
        public double Knots
        {
            // Knots is the only stored quantity; every other unit property converts from or to it.
            get => Value;
            set => Value = value;
        }

        /// <summary>
        /// Value in feet per minute
        /// </summary>
        public double FeetPerMinute
        {
            // Derived on each read, so a value set in one unit and read back goes through two
            // conversions and may differ in the last digits.
            get => MathEx.KnotsToFeetPerMinute(Knots);
            set => Knots = MathEx.FeetPerMinuteToKnots(value);
        }

        /// <summary>
        /// Value in meters per second
        /// </summary>
        public double MetersPerSecond
        {
            get => MathEx.KnotsToMetersPerSecond(Knots);
            set => Knots = MathEx.MetersPerSecondToKnots(value);
        }

        /// <summary>
        /// Value in kilometer per hour
        /// </summary>
        public double KilometersPerHour
        {
            get => MathEx.KnotsToKilometersPerHour(Knots);
            set => Knots = MathEx.KilometersPerHourToKnots(value);
        }

        /// <summary>
        /// Value in miles per hour
        /// </summary>
        public double MilesPerHour
        {
            get => MathEx.KnotsToMilesPerHour(Knots);
            set => Knots = MathEx.MilesPerHourToKnots(value);
        }

        #endregion
    }
}
