/*
 * Copies a dictionary's entries into a new list sorted by value, so the dictionary itself is never
 * reordered or changed.
 */
using System;
using System.Collections.Generic;

namespace CalvoRio.Core.Extensions
{
    public static class DictionaryExtension
    {
        public static List<KeyValuePair<TK, TV>> SortByValues<TK, TV>(this IDictionary<TK, TV> dictionary)
            where TV : IComparable
        {
            List<KeyValuePair<TK, TV>> list = new List<KeyValuePair<TK, TV>>(dictionary);
            list.Sort(
                delegate (KeyValuePair<TK, TV> kvp1, KeyValuePair<TK, TV> kvp2)
                {
                    // When two values compare equal, the keys decide, but only if both keys
                    // implement IComparable. Otherwise the pair stays tied, and because List.Sort
                    // is not stable, tied entries come out in no fixed order.
                    int result = kvp1.Value.CompareTo(kvp2.Value);
                    if (result == 0)
                    {
                        var key1 = kvp1.Key as IComparable;
                        var key2 = kvp2.Key as IComparable;
                        if (key1 != null && key2 != null)
                        {
                            result = key1.CompareTo(key2);
                        }
                    }

                    return result;
                }
            );

            return list;
        }
    }
}
