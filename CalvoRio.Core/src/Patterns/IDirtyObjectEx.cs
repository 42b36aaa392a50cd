using System;

namespace CalvoRio.Core.Patterns
{
    /// <summary>
    /// Dirty object with a change event and ways to ignore or suspend state changes.
    /// </summary>
    public interface IDirtyObjectEx : IDirtyObject
    {
        event Action<IDirtyObjectEx> IsDirtyChanged;

        bool IgnoreStateChanges { get; set; }

        bool SuspendEvents { get; set; }

        Exception SuspendEventsWhile(Action callback, bool ignoreStateChanges = false);
    }
}
