namespace CalvoRio.Core.Collections
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using CalvoRio.Core.Patterns;

    /// <summary>
    /// Ordered list of name/value pairs. It is dirty when the list or any item changed; setting
    /// IsDirty sets the list and every item.
    /// </summary>
    public class NameValueList<T> : Collection<NameValue<T>>
    {
        private bool _isDirty;

        public NameValueList()
        {
        }

        public bool IsDirty
        {
            get => _isDirty || this.Any(item => item.IsDirty);
            set
            {
                _isDirty = value;
                foreach (var item in this)
                    item.IsDirty = value;
            }
        }

        public new virtual void Clear() => base.Clear();

        /// <summary>
        /// The index of the first item with the given name, or -1.
        /// </summary>
        public int IndexOfNamedObject(string name, StringComparison comparison)
        {
            for (var index = 0; index < Count; index++)
                if (string.Equals(this[index].Name, name, comparison))
                    return index;
            return -1;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _isDirty = true;
        }

        protected override void InsertItem(int index, NameValue<T> item)
        {
            base.InsertItem(index, item);
            _isDirty = true;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _isDirty = true;
        }

        protected override void SetItem(int index, NameValue<T> item)
        {
            base.SetItem(index, item);
            _isDirty = true;
        }
    }
}
