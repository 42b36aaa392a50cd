using System;
using System.Globalization;

namespace CalvoRio.Core.Extensions
{
    /// <summary>Provides extension methods for double</summary>
    public static class DoubleExtension
    {
        /// <summary>Returns whether or not the specified doubles are close to each other within an allowable difference.</summary>
        /// <param name="d1">The d1.</param>
        /// <param name="d2">The d2.</param>
        /// <param name="allowableDifference">The allowable difference.</param>
        /// <returns></returns>
        public static bool AreClose(this double d1, double d2, double allowableDifference = 0.0000000001)
        {
            // NaN never compares close by subtraction, so two NaNs are treated as close
            // explicitly. The difference must be strictly less than allowableDifference.
            return (d1.IsNaN() && d2.IsNaN()) || Math.Abs(d1 - d2) < allowableDifference;
        }

        /// <summary>Returns half of the double value.</summary>
        /// <param name="d">The double.</param>
        public static double Half(this double d)
        {
            return d * 0.5d;
        }

        /// <summary>Returns true if the double IsNaN.</summary>
        /// <param name="d">The double.</param>
        public static bool IsNaN(this double d)
        {
            return double.IsNaN(d);
        }

        /// <summary>Returns true if the double is not NaN or empty.</summary>
        /// <param name="d">The double.</param>
        public static bool IsSomething(this double d)
        {
            // Both NaN and zero count as "nothing"; infinities count as something.
            return !d.IsNaN() && !d.IsZero();
        }

        /// <summary>Returns true if the double value is zero.</summary>
        /// <param name="d">The double.</param>
        public static bool IsZero(this double d)
        {
            return d.Equals(0.0);
        }

        /// <summary>Rounds the double value away from zero.</summary>
        /// <param name="d">The double value.</param>
        public static double RoundEx(this double d)
        {
            // Math.Round defaults to banker's rounding (2.5 becomes 2); AwayFromZero makes 2.5
            // become 3 and -2.5 become -3.
            return Math.Round(d, MidpointRounding.AwayFromZero);
        }

        /// <summary>Converts the value to a string, optionally rounding to the specified number of maximum decimal places and optionally using current culture separators.</summary>
        /// <param name="value">The value.</param>
        /// <param name="maxDecimalPlaces">The maximum decimal places to return.  If zero is specified, rounding will occur, returning a whole number.</param>
        /// <param name="formatWithSeparators">True to use current culture separators.</param>
        public static string ToStringEx(this double value, uint maxDecimalPlaces = 0U, bool formatWithSeparators = false)
        {
            if (value.IsNaN())
            {
                // NaN is reported as the literal "Unknown", which ToWhole checks for.
                return Constants.Unknown;
            }
            if (maxDecimalPlaces == 0U)
            {
                // Rounds before the zero check, so 0.4 with no decimal places returns "0".
                value = value.RoundEx();
            }
            if (value.IsZero())
            {
                return "0";
            }
            string result;
            if (formatWithSeparators)
            {
                // With n0 the result has no decimal point, so the trailing-zero trim below leaves
                // whole numbers such as "1,000" intact.
                result = string.Format("{0:n" + maxDecimalPlaces + "}", value);
            }
            else
            {
                // Forces exactly maxDecimalPlaces digits, which are then trimmed; with 2 places
                // 1.5 becomes "1.50" and then "1.5".
                string format = "0." + new string('0', Convert.ToInt32(maxDecimalPlaces));
                result = value.ToString(format);
            }
            // The point is the current culture's decimal separator, which the formats above use.
            string point = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            // Drops the leading zero, so 0.25 is returned as ".25".
            if (result.StartsWith("0" + point))
            {
                result = result.Substring(1);
            }
            // Trailing zeros are removed only when a decimal point is present, so "100" keeps its
            // zeros while "1.500" becomes "1.5".
            if (result != "0" && result.IndexOf(point, StringComparison.Ordinal) != -1)
            {
                while (result.EndsWith("0"))
                {
                    result = result.Substring(0, result.Length - 1);
                }
            }
            // A value like "3.000" becomes "3." after trimming and the bare point is removed here.
            if (result.EndsWith(point, StringComparison.Ordinal))
            {
                result = result.Substring(0, result.Length - point.Length);
            }
            if (result.Length == 0)
            {
                return "0";
            }
            return result;
        }

        /// <summary>Converts the double value to a whole string.</summary>
        /// <param name="value">The value.</param>
        /// <param name="minLeftZeros">The minimum number of zeros on the left.</param>
        /// <param name="formatWithSeparators">True to use current culture separators.</param>
        /// <returns></returns>
        public static string ToWhole(this double value, uint minLeftZeros = 0U, bool formatWithSeparators = false)
        {
            // Zero decimal places makes ToStringEx round away from zero before formatting, so 2.5
            // gives "3".
            string str = value.ToStringEx(0U, formatWithSeparators);
            // "Unknown" is never padded with zeros.
            if (str != Constants.Unknown)
            {
                if (minLeftZeros <= 0U)
                {
                    return str;
                }
                // Pads to minLeftZeros characters in total, so 7 with 3 gives "007"; a negative
                // number is padded before its sign, giving "0-7".
                return str.PadLeft(Convert.ToInt32(minLeftZeros), '0');
            }
            return str;
        }
    }
}
