/*
 * A dictionary from T keys to AccessControlHost<T> values. Each of the three constructors passes
 * straight to DictionaryEx, with no comparer, with a key comparer, or with initial pairs.
 */
namespace CalvoRio.Core.Collections
{
    using Extensions;
    using System.Collections;
    using System.Collections.Generic;
    using CalvoRio.Core.Patterns;

    public class AccessControlList<T> : DictionaryEx<T, AccessControlHost<T>>
    {
        public AccessControlList()
            : base()
        {
        }

        public AccessControlList(IEqualityComparer<T> comparer)
            : base(comparer)
        {
        }

        public AccessControlList(IEnumerable<KeyValuePair<T, AccessControlHost<T>>> source)
            : base(source)
        {
        }
    }
}
