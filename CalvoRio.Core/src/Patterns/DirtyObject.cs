/*
 * Tracks a dirty flag and raises IsDirtyChanged when it flips, with two nesting counters: one
 * makes IsDirty ignore writes and one suppresses notifications. Each counter is a BalancedCount,
 * so every true assignment must be matched by exactly one false assignment. SuspendEventsWhile
 * brackets a callback with these counters and returns any exception from the callback.
 */
using System;
using System.ComponentModel;

namespace CalvoRio.Core.Patterns
{
    [Browsable(true)]
    public class DirtyObject : IDirtyObjectEx
    {
        [Browsable(false)]
        [ReadOnly(true)]
        public bool IgnoreStateChanges
        {
            get => !IgnoreCount.IsZero;
            // True increments and false decrements, so nested callers each pair their own set; one
            // false too many throws from BalancedCount.
            set
            {
                if (value)
                {
                    IgnoreCount.Increment();
                }
                else
                {
                    IgnoreCount.Decrement();
                }
            }
        }
        private BalancedCount IgnoreCount { get; } = new BalancedCount();

        [Browsable(true)]
        public event Action<IDirtyObjectEx> IsDirtyChanged;

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool IsDirty
        {
            get => _isDirty;
            set
            {
                // While ignoring, writes are dropped entirely, so the flag keeps its earlier value
                // even after ignoring ends.
                if (!IgnoreStateChanges)
                {
                    if (Utility.SetValue(ref _isDirty, value))
                    {
                        // A change made while suspended still updates the flag but raises nothing,
                        // and no event is raised for it later.
                        if (!SuspendEvents)
                        {
                            OnDirtyChanged();
                            IsDirtyChanged?.Invoke(this);
                        }
                    }
                }
            }
        }
        private bool _isDirty;

        /// <summary>
        /// ShouldSerialize methods that return false keep these runtime flags out of designer
        /// serialization.
        /// </summary>
        public bool ShouldSerializeIsDirty() => false;

        public bool ShouldSerializeIgnoreStateChanges() => false;

        public bool ShouldSerializeSuspendEvents() => false;

        protected virtual void OnDirtyChanged()
        {
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool SuspendEvents
        {
            get => !SuspendCount.IsZero;
            set
            {
                if (value)
                {
                    SuspendCount.Increment();
                }
                else
                {
                    SuspendCount.Decrement();
                }
            }
        }
        private BalancedCount SuspendCount { get; } = new BalancedCount();

        public Exception SuspendEventsWhile(Action callback, bool ignoreStateChanges = false)
        {
            if (ignoreStateChanges)
            {
                IgnoreStateChanges = true;
            }
            SuspendEvents = true;
            // Utility.Try returns the callback's exception instead of throwing, so the counters
            // are restored afterwards and the exception goes back to the caller, not rethrown.
            Exception result = Utility.Try(callback);
            SuspendEvents = false;
            if (ignoreStateChanges)
            {
                IgnoreStateChanges = false;
            }
            return result;
        }
    }
}
