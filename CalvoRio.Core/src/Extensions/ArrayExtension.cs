using System;

namespace CalvoRio.Core.Extensions
{
    /// <summary>
    /// This class provides extensions working with arrays
    /// </summary>
    public static class ArrayExtension
    {
        /// <summary>
        /// Returns the length of the passed array. If the passed array is null,
        /// this method returns 0.
        /// </summary>
        /// <param name="a">The array</param>
        /// <returns>If the array is not null, returns Length. Otherwise, return 0.</returns>

        public static int SafeLength(this Array a)
        {
            // A null array is treated as length 0.
            return (a == null) ? 0 : a.Length;
        }
    }
}
