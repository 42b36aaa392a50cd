using System;
using System.Collections.Generic;

namespace CalvoRio.Core.Extensions
{
    /// <summary>Provides extension methods for IList</summary>
    public static class IListExtension
    {
        /// <summary>Randomly shuffles the items in the list.</summary>
        /// <typeparam name="T">The datatype.</typeparam>
        /// <param name="list">The list.</param>
        public static void Shuffle<T>(this IList<T> list)
        {
            // Each call seeds a new Random from the clock, so calls made in quick succession can
            // produce the same shuffle.
            Random rnd = new Random();
            int count = list.Count;
            
            // A Fisher-Yates shuffle: each position takes a random item from those not yet
            // placed, so every ordering is equally likely.
            for(int i = 0; i < count; i++)
            {
                int index1 = i;
                int index2 = rnd.Next(i, count);
                
                T temp = list[index1];
                list[index1] = list[index2];
                list[index2] = temp;
            }

        }
    }
}
