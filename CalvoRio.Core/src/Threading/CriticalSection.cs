using System;
using System.Threading;

namespace CalvoRio.Core.Threading
{
	/// <summary>
	/// A class used for sycnronizing threads.
	/// </summary>
	public class CriticalSection : CalvoRio.Core.Patterns.DisposableObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CriticalSection" /> class.
		/// </summary>
		/// <param name="lockObject">The lock object.</param>
		public CriticalSection(object lockObject = null) : this(lockObject, false)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CriticalSection" /> class.
		/// </summary>
		/// <param name="lockObject">The lock object. If not specified, one will be created automatically.</param>
		/// <param name="isLocked">if set to <c>true</c> it will automatically call <see cref="Lock" />.</param>
		public CriticalSection(object lockObject, bool isLocked)
		{
			// Without an object, the lock is private to this instance and guards nothing shared
			// with other instances.
			_lockObject = lockObject ?? new object();
			if (isLocked)
			{
				// Only a section locked by its constructor releases the lock when disposed.
				UnlockOnDispose = true;
				Lock();
			}
		}

		/// <summary>
		/// Performs custom dispose code.
		/// </summary>
		protected override void Disposing()
		{
			// Unlock runs before the object reference is cleared, because Monitor.Exit needs the
			// same object.
			if (UnlockOnDispose)
				Unlock();
			_lockObject = null;
		}

		/// <summary>
		/// Locks this instance.
		/// </summary>
		public void Lock()
		{
			CheckNotDisposed();
			// Monitor is re-entrant, so each Lock on the same thread needs a matching Unlock.
			Monitor.Enter(_lockObject);
		}

		/// <summary>
		/// Locks and then calls the <paramref name="callback" /> function.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <param name="throwException">if set to <c>true</c> throw any exception that occurred.</param>
		/// <returns>Any generated exception.</returns>
		public Exception LockWhile(Action callback, bool throwException = false)
		{
			Lock();
			// Utility.Try catches the exception, so Unlock always runs even if the callback
			// throws.
			Exception ex = Utility.Try(callback);
			Unlock();
			// The exception is thrown again only after the lock is released.
			if (ex != null && throwException)
				throw ex;
			return ex;
		}

		/// <summary>
		/// Tries to lock this instance.
		/// </summary>
		/// <param name="timeoutMilliseconds">The timeout period in milliseconds. If zero the monitor will return immediately.</param>
		public bool TryLock(uint timeoutMilliseconds = 0)
		{
			CheckNotDisposed();
			// A value above int.MaxValue turns negative in the cast; Monitor.TryEnter treats -1 as
			// an infinite wait and rejects other negative values.
			return timeoutMilliseconds > 0 ? Monitor.TryEnter(_lockObject, (int)timeoutMilliseconds) : Monitor.TryEnter(_lockObject);
		}

		/// <summary>
		/// Tries to lock and then calls the <paramref name="callback" /> function.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <param name="success">if set to <c>true</c> the action will be called.</param>
		/// <param name="timeoutMilliseconds">The timeout period in milliseconds.If zero the monitor will return immediately.</param>
		/// <returns>Any generated exception.</returns>
		public Exception TryLockWhile(Action callback, out bool success, uint timeoutMilliseconds = 0)
		{
			Exception ex = null;

			// The callback runs only when the lock was taken, and the lock is released before
			// returning.
			success = TryLock(timeoutMilliseconds);
			if (success)
			{
				ex = Utility.Try(callback);
				Unlock();
			}

			return ex;
		}

		/// <summary>
		/// Unlocks this instance.
		/// </summary>
		public void Unlock()
		{
			// Monitor.Exit throws SynchronizationLockException if the calling thread does not hold
			// the lock.
			CheckNotDisposed();
			Monitor.Exit(_lockObject);
		}


		private bool UnlockOnDispose { get; }
		private object _lockObject;
	}
}
