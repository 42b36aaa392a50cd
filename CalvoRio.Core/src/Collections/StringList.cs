/*
 * A Collection<string> backed by a List<string>, whose four protected hooks set IsDirty after any
 * insert, replace, remove or clear. Every public change, including Add, AddRange and AddEx,
 * therefore marks the list dirty. Nothing in the class clears the flag; it is cleared only by
 * setting IsDirty to false.
 */
namespace CalvoRio.Core.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Ordered list of strings that keeps duplicates; any change marks it dirty.
    /// </summary>
    public class StringList : Collection<string>
    {
        /// <summary>
        /// The List is passed in so that Sort can cast Items back to it and sort in place.
        /// </summary>
        public StringList()
            : base(new List<string>())
        {
        }

        public bool IsDirty { get; set; }

        /// <summary>
        /// Adds s unless the list already holds it; true when added.
        /// </summary>
        public bool AddEx(string s)
        {
            // Contains is a linear, case-sensitive scan, so each call costs one pass over the
            // list.
            var add = !Contains(s);
            if (add)
                Add(s);
            return add;
        }

        public void AddRange(IEnumerable<string> items)
        {
            foreach (var item in items)
                Add(item);
        }

        /// <summary>
        /// Sorting bypasses the hooks, so the flag is set here, even when the order does not
        /// change.
        /// </summary>
        public void Sort(Comparison<string> comparison)
        {
            ((List<string>)Items).Sort(comparison);
            IsDirty = true;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            IsDirty = true;
        }

        protected override void InsertItem(int index, string item)
        {
            base.InsertItem(index, item);
            IsDirty = true;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            IsDirty = true;
        }

        protected override void SetItem(int index, string item)
        {
            base.SetItem(index, item);
            IsDirty = true;
        }
    }
}
