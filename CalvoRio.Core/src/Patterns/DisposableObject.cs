/*
 * Base class that runs a subclass's Disposing step once, raising ObjectDisposing before it and
 * ObjectDisposed after it. Dispose does nothing while disposal is under way or already finished,
 * so re-entrant and repeated calls are ignored.
 */
using System;
using System.ComponentModel;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.Patterns
{
    public abstract class DisposableObject : IDisposableObject
    {
        [Browsable(false)]
        public bool CanDispose => !IsDisposed && !IsDisposing;

        /// <summary>
        /// Only finished disposal counts, so calls made from inside Disposing still pass this
        /// check.
        /// </summary>
        public void CheckNotDisposed()
        {
           if (IsDisposed)
           {
               throw new ObjectDisposedException(GetType().Name, "It is not legal to use an object that has been disposed.");
           }
        }

        public void Dispose()
        {
            if (CanDispose)
            {
                // IsDisposing is set before any handler runs so that a Dispose call from a handler
                // or from Disposing is ignored.
                IsDisposing = true;
                ObjectDisposing?.Invoke(this);
                Disposing();
                ObjectDisposed?.Invoke(this);
                IsDisposing = false;
                IsDisposed = true;
                GC.SuppressFinalize(this);
            }
        }
        protected abstract void Disposing();

        [Browsable(false)]
        public bool IsDisposed { get; private set; }

        [Browsable(false)]
        public bool IsDisposing { get; private set; }

        public event Action<IDisposableObject> ObjectDisposed;

        public event Action<IDisposableObject> ObjectDisposing;

        public void SafeDispose()
        {
            if (CanDispose)
            {
                // Any exception from Dispose is swallowed by Utility.Try.
                Utility.Try(Dispose);
            }
        }

        public bool ShouldSerializeCanDispose() => false;
    }
}
