/*
 * Float helpers for tolerant comparison, halving, NaN and zero tests and rounding; the string
 * formatters widen to double and delegate to the double extensions.
 */
using System;

namespace CalvoRio.Core.Extensions
{
    public static class FloatExtension
    {
        /// <summary>
        /// Two NaNs count as close, unlike ==, and otherwise the gap must be strictly below the
        /// tolerance, so a difference exactly equal to it is not close.
        /// </summary>
        public static bool AreClose(this float f1, float f2, float allowableDifference = .000001f)
        {
            return f1.IsNaN() && f2.IsNaN() || Math.Abs(f1 - f2) < allowableDifference;
        }

        public static float Half(this float f) => f * 0.5f;

        public static bool IsNaN(this float f) => float.IsNaN(f);

        public static bool IsSomething(this float f) => !f.IsNaN() && !f.IsZero();

        public static bool IsZero(this float f) => f.Equals(0);

        /// <summary>
        /// Midpoints round away from zero, so 2.5 gives 3 and -2.5 gives -3, where Math.Round's
        /// default would give 2 and -2.
        /// </summary>
        public static float RoundEx(this float f) => (float)Math.Round(f, MidpointRounding.AwayFromZero);

        public static double ToDouble(this float value) => value;

        public static string ToStringEx(this float value, uint maxDecimalPlaces = 0, bool formatWithSeparators = false)
            => value.ToDouble().ToStringEx(maxDecimalPlaces, formatWithSeparators);

        public static string ToWhole(this float value, uint minLeftZeros = 0, bool formatWithSeparators = false)
            => value.ToDouble().ToWhole(minLeftZeros, formatWithSeparators);
    }
}
