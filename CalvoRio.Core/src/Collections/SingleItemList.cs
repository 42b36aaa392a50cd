namespace CalvoRio.Core.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// List that holds each item once; AddEx refuses an item already present.
    /// </summary>
    public class SingleItemList<T> : List<T>
    {
        /// <summary>
        /// Adds item unless the list already holds it; true when added.
        /// </summary>
        public bool AddEx(T item)
        {
            var add = !Contains(item);
            if (add)
                Add(item);
            return add;
        }
    }
}
