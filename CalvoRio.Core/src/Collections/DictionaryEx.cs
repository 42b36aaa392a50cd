/*
 * Wraps a plain Dictionary so that every path storing a new key raises Adding first: Add, the
 * indexer setter for an absent key, and the explicit ICollection Add, which calls Add. Reads,
 * removal, clearing and enumeration go straight to the inner dictionary and raise nothing.
 * Replacing the value of an existing key through the indexer is also silent. The copying
 * constructor fills the inner dictionary directly, but no handler can be attached at that point
 * anyway.
 */
namespace CalvoRio.Core.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Dictionary that raises Adding before any new key is stored, whether through Add, the
    /// indexer or the ICollection interface. A handler vetoes the add by throwing; the exception
    /// reaches the caller and the dictionary is left unchanged.
    /// </summary>
    public class DictionaryEx<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Holds every entry, so lookup, key equality and enumeration order are those of this
        /// dictionary and its comparer.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _items;

        #region Constructors

        public DictionaryEx()
        {
            _items = new Dictionary<TKey, TValue>();
        }

        public DictionaryEx(IEqualityComparer<TKey> comparer)
        {
            _items = new Dictionary<TKey, TValue>(comparer);
        }

        public DictionaryEx(IEnumerable<KeyValuePair<TKey, TValue>> source)
            : this()
        {
            // Entries are copied in source order with the default comparer; a duplicate key in
            // source throws from the inner Add partway through.
            foreach (var kvp in source)
                _items.Add(kvp.Key, kvp.Value);
        }

        #endregion

        #region Events

        public event Action<DictionaryEx<TKey, TValue>, TKey, TValue> Adding;

        #endregion

        #region Properties

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public TValue this[TKey key]
        {
            get => _items[key];
            set
            {
                // Only an absent key raises Adding; after d["a"] = 1, setting d["a"] = 2 stores
                // without an event. A throwing handler stops the store below.
                if (!_items.ContainsKey(key))
                    Adding?.Invoke(this, key, value);
                _items[key] = value;
            }
        }

        public ICollection<TKey> Keys => _items.Keys;

        public ICollection<TValue> Values => _items.Values;

        #endregion

        #region Methods

        public void Add(TKey key, TValue value)
        {
            // A duplicate key throws before the handlers are asked.
            if (_items.ContainsKey(key))
                throw new ArgumentException("An item with the same key has already been added.", nameof(key));
            // The event is raised before storing, so a throwing handler leaves the key absent.
            Adding?.Invoke(this, key, value);
            _items.Add(key, value);
        }

        /// <summary>
        /// Routing through Add gives pairs the same duplicate check and event.
        /// </summary>
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public void Clear() => _items.Clear();

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item);

        public bool ContainsKey(TKey key) => _items.ContainsKey(key);

        public bool ContainsValue(TValue value) => _items.ContainsValue(value);

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).CopyTo(array, arrayIndex);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Remove(TKey key) => _items.Remove(key);

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Remove(item);

        public bool TryGetValue(TKey key, out TValue value) => _items.TryGetValue(key, out value);

        #endregion
    }
}
