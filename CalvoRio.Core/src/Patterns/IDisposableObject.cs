using System;

namespace CalvoRio.Core.Patterns
{
    /// <summary>
    /// Disposable object that reports its dispose state and raises events around disposal.
    /// </summary>
    public interface IDisposableObject : IDisposable
    {
        bool CanDispose { get; }

        bool IsDisposed { get; }

        bool IsDisposing { get; }

        void CheckNotDisposed();

        void SafeDispose();

        event Action<IDisposableObject> ObjectDisposed;

        event Action<IDisposableObject> ObjectDisposing;
    }
}
