using System;
using System.Threading;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Logging;

namespace CalvoRio.Core.Threading
{
	/// <summary>
	/// A generic class for running looping on a seperate thread.
	/// </summary>
	public class ThreadRunner
	{
		/// <summary>
		/// Raised when the thread can do work.
		/// </summary>
		public event Action<ThreadRunner> DoWork;


		/// <summary>
		/// Gets a value indicating if the thread is running.
		/// </summary>
		/// <value><c>true</c> if it is running; otherwise, <c>false</c>.</value>
		public bool IsRunning => IsRunningSingleThreaded || IsRunningMultiThreaded;

		/// <summary>
		/// Gets a value indicating whether this instance is running single threaded. This can only be set to true via <see cref="StartSingleThreaded" />.
		/// </summary>
		/// <value><c>true</c> if this instance is running single threaded; otherwise, <c>false</c>.</value>
		public bool IsRunningSingleThreaded { get; private set; }

		/// <summary>
		/// Gets a value indicating if this instance is running multithreaded.
		/// </summary>
		/// <value><c>true</c> if this instance is running multi threaded; otherwise, <c>false</c>.</value>
		public bool IsRunningMultiThreaded => Thread != null;

		/// <summary>
		/// Gets or sets the kill timeout.
		/// </summary>
		public int KillTimeout { get; set; } = 5000;

		/// <summary>
		/// Raises the <see cref="DoWork"/> event.
		/// </summary>
		protected virtual void OnDoWork()
		{
			// The event is read once into a temporary, so a handler removed on another thread
			// cannot cause a null call.
			DoWork?.Invoke(this);
		}

		/// <summary>
		/// Called when a stop has been requested, before the thread is stopped. This should be overridden to raise a custom event.
		/// </summary>
		protected virtual void OnPreStop()
		{
		}

		/// <summary>
		/// Sleeps the thread for <see cref="SleepInterval"/>. If the interval is less than zero, no sleep is performed.
		/// </summary>
		private void Sleep()
		{
			// An interval of 0 still yields the rest of the time slice.
			if (SleepInterval == 0)
				Thread.Sleep(0);
			else if (SleepInterval > 0)
			{
				// The sleep is taken in 50 ms slices so that Stop is noticed quickly. Slices are
				// whole, so an interval of 120 sleeps 150 ms.
				for (int remaining = SleepInterval; !StopRequested && remaining > 0; remaining -= 50)
					Thread.Sleep(50);
			}
		}

		/// <summary>
		/// Gets or sets the interval to sleep after <see cref="OnDoWork"/> is called.
		/// </summary>
		public int SleepInterval { get; set; }

		/// <summary>
		/// Starts this instance using multiple message pumps.
		/// </summary>
		public virtual void Start(string threadName = null)
		{
			// A second Start while running does nothing.
			if (!IsRunning)
			{
				// A blank name is treated as null, so the type name is used instead.
				StringExtension.StringOrNull(ref threadName, true, false);
				Thread = new Thread(ThreadLoop)
				{
					Name = threadName ?? GetType().Name
				};
				// The flag is reset before the thread starts, so a stop left over from an earlier
				// run cannot end the new loop at once.
				_stopRequested = false;
				Thread.Start();
			}
		}

		/// <summary>
		/// Starts this instance using a single thread for message pumps.
		/// </summary>
		public virtual void StartSingleThreaded()
		{
			// This blocks the calling thread until Stop is called, from DoWork or from another
			// thread.
			if (!IsRunning)
			{
				_stopRequested = false;
				IsRunningSingleThreaded = true;
				try
				{
					while (!_stopRequested)
					{
						OnDoWork();
						Sleep();
					}
				}
				finally
				{
					// An exception from DoWork still ends the run, so the runner can start again.
					IsRunningSingleThreaded = false;
				}
			}
		}

		/// <summary>
		/// Stops this instance from running.
		/// </summary>
		public virtual void Stop()
		{
			if (IsRunning)
			{
				// The flag is set before joining, so the loop can see it and exit.
				_stopRequested = true;
				OnPreStop();
				if (IsRunningMultiThreaded)
				{
					// A thread cannot join itself, so a Stop from inside DoWork only sets the flag
					// and lets the loop end.
					if (Thread != Thread.CurrentThread)
					{
						Log log = Singleton<Log>.Instance;
						log.Debug("Attempting to stop the thread named {0}.", Thread.Name);
						// The wait is KillTimeout milliseconds, 5000 by default, before
						// Thread.Abort is tried.
						if (!Thread.Join(KillTimeout))
							Utility.Try(() =>
							{
								log.Debug("The thread named {0} did not stop within the time allowed, which was {1} milliseconds. It is being aborted.", Thread.Name,
									KillTimeout);
								Thread.Abort();
							});
						else
							log.Debug("The thread named {0} stopped normally.", Thread.Name);
					}
				}

				// The thread reference is cleared even after a self-stop, which lets Start create
				// a new thread.
				Thread = null;
				IsRunningSingleThreaded = false;
			}
		}

		/// <summary>
		/// Gets a value indicating if someone is trying to stop the thread externally via <see cref="Stop" />.
		/// </summary>
		/// <value><c>true</c> if a request has been made to stop; otherwise, <c>false</c>.</value>
		public bool StopRequested => _stopRequested;

		/// <summary>
		/// Gets the thread associated with this instance.
		/// </summary>
		/// <value>The thread instance.</value>
		private Thread Thread { get; set; }

		/// <summary>
		/// Loops executing <see cref="OnDoWork" /> until a request to stop [<see cref="StopRequested" />] is detected.
		/// </summary>
		private void ThreadLoop()
		{
			// The flag is volatile, so a Stop on another thread is seen here. A loop whose thread
			// Stop has let go of ends too, even when a later Start has reset the flag.
			while (!_stopRequested && Thread == Thread.CurrentThread)
			{
				// An exception in DoWork is logged but does not end the loop.
				Exception ex = Utility.Try(OnDoWork);
				if (ex != null)
					Singleton<Log>.Instance.ErrorException(ex, "The thread named {0} ended with an exception.", Thread.CurrentThread.Name);
				Sleep();
			}
		}

		/// <summary>
		/// It is volatile because one thread writes it and another reads it without a lock.
		/// </summary>
		private volatile bool _stopRequested;
	}
}
