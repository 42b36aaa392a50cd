/*
 * Keeps AgingObject items in insertion order and drops those whose Age exceeds a limit in
 * milliseconds. Each read (Enum, Oldest, Youngest), each Add and each change of the limit calls
 * Purge first. Purge trims only from the front of the list, so the front is treated as the oldest
 * item and the back as the youngest.
 */
namespace CalvoRio.Core.Collections
{
    using System;
    using System.Collections.Generic;
    using CalvoRio.Core.Patterns;

    public class AgeLimitedCollection<T> where T : AgingObject
    {
        private ulong _maxAgeMilliseconds;

        private List<T> List { get; } = new List<T>();

        /// <summary>
        /// The default limit is 1000 milliseconds.
        /// </summary>
        public AgeLimitedCollection()
            : this(1000)
        {
        }

        public AgeLimitedCollection(ulong maxAgeMilliseconds)
        {
            this.MaxAgeMilliseconds = maxAgeMilliseconds;
        }

        public bool Add(T value)
        {
            this.Purge();

            // Refuses an item already in the list, judged by List.Contains equality. It also
            // refuses an item at or past the limit, so an item whose Age equals the limit is
            // refused here even though Purge would keep it.
            var result = !this.List.Contains(value) && value.Age < this.MaxAgeMilliseconds;

            if (result)
            {
                this.List.Add(value);
            }

            return result;
        }

        public void Clear()
        {
            this.List.Clear();
        }

        /// <summary>
        /// Enumerates the collection from oldest to youngest.
        /// </summary>
        public void Enum(Func<T, bool> callback)
        {
            this.Purge();

            foreach (var item in this.List)
            {
                if (!callback(item))
                {
                    break;
                }
            }
        }

        public ulong MaxAgeMilliseconds
        {
            get
            {
                return _maxAgeMilliseconds;
            }

            set
            {
                if (value == 0)
                {
                    throw new InvalidOperationException("Invalid maximum age.");
                }

                // A new limit takes effect at once: lowering it can drop items before the setter
                // returns.
                _maxAgeMilliseconds = value;
                this.Purge();
            }
        }

        public T Oldest
        {
            get
            {
                this.Purge();
                return (this.List.Count > 0) ? this.List[0] : default(T);
            }
        }

        public void Purge()
        {
            // Only the front is examined, and trimming stops at the first item still within the
            // limit. An expired item behind that one stays until every item ahead of it has gone.
            while ((this.List.Count > 0) && (this.List[0].Age > this.MaxAgeMilliseconds))
            {
                this.List.RemoveAt(0);
            }
        }

        public T Youngest
        {
            get
            {
                this.Purge();
                return (this.List.Count > 0) ? this.List[this.List.Count - 1] : default(T);
            }
        }
    }
}
