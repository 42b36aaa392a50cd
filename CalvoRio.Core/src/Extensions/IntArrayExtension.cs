using System;

namespace CalvoRio.Core.Extensions
{
    /// <summary>Provides extension methods for Int32 arrays</summary>
    public static class IntArrayExtension
    {
        /// <summary>Returns the index of the maximum value within a list of 32-bit integers.</summary>
        /// <param name="list">The list to search.</param>
        /// <returns></returns>
        public static int IndexOfMax(this int[] list)
        {
            // An empty array returns -1; otherwise the search starts from the first element.
            int maxIndex = list.Length > 0 ? 0 : -1;
            for (int i = 1; i < list.Length; i++)
            {
                // Strict comparison keeps the first index when the maximum appears more than once.
                if (list[i] > list[maxIndex])
                {
                    maxIndex = i;
                }
            }
            return maxIndex;
        }
    }
}
