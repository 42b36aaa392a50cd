/*
 * Integer helpers that halve values, truncating toward zero, and clamp an int into the ushort
 * range.
 */
using System;

namespace CalvoRio.Core.Extensions
{
    /// <summary>
    /// This class provides extensions working with int values
    /// </summary>
    public static class IntExtension
    {
        /// <summary>
        /// Odd values move one step toward zero before dividing: 7 becomes 6 then 3, and -7 becomes
        /// -6 then -3, which matches what C# integer division already gives.
        /// </summary>
        public static int Half(this int i) => (i + (i % 2 == 0 ? 0 : i > 0 ? -1 : 1)) / 2;

        public static long Half(this long i) => (i + (i % 2 == 0 ? 0 : i > 0 ? -1 : 1)) / 2;

        public static short Half(this short i) => (short)((i + (i % 2 == 0 ? 0 : i > 0 ? -1 : 1)) / 2);

        public static uint Half(this uint i) => i % 2 == 1 ? (i - 1) / 2 : i / 2;

        public static ulong Half(this ulong i) => i % 2 == 1 ? (i - 1) / 2 : i / 2;

        public static ushort Half(this ushort i) => (ushort)(i % 2 == 1 ? (i - 1) / 2 : i / 2);

        /// <summary>
        /// Negatives clamp to 0 and anything above 65535 clamps to 65535.
        /// </summary>
        public static ushort ToUshort(this int i) => (i < 0) ? (ushort)0 : (ushort)Math.Min(i, ushort.MaxValue);
    }
}
