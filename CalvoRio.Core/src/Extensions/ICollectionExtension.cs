/*
 * Compares two non-generic collections item by item, in enumeration order, using object.Equals on
 * each pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalvoRio.Core.Extensions
{
    public static class ICollectionExtension
    {
        public static bool AreEqual(this ICollection one, ICollection two)
        {
            bool result = (one == two);
            if (!result &&
                one != null &&
                two != null)
            {
                int count1 = one.Count;
                int count2 = two.Count;
                // Two references to the same collection, or two nulls, are equal through the
                // reference check above. Two distinct empty collections fail the count > 0 test
                // and report false. Collections of different sizes also report false.
                if (count1 == count2 &&
                    count1 > 0)
                {
                    result = true;
                    IEnumerator enumerator2 = two.GetEnumerator();
                    foreach (object o1 in one)
                    {
                        enumerator2.MoveNext();
                        if (object.Equals(o1, enumerator2.Current) == false)
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            return result;
        }
    }
}
