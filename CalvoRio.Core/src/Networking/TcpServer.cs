using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalvoRio.Core.Logging;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Threading;

namespace CalvoRio.Core.Networking
{
	/// <summary>
	/// A simple threaded base server class.
	/// </summary>

	public class TcpServer : ThreadRunner
	{
		#region Fields
		private IPEndPoint _defaultLocalEndPoint;
		private string _serverName;
		#endregion

		#region Properties

		/// <summary>
		/// The count of clients currently connected to the server.
		/// </summary>
		private BalancedCount ConnectedClients { get; } = new BalancedCount();

		/// <summary>
		/// Gets or sets the LocalEndPoint that will be used by default if none is passed in to Start().
		/// </summary>
		public IPEndPoint DefaultLocalEndPoint
		{
			get
			{
				if (_defaultLocalEndPoint == null)
					_defaultLocalEndPoint = new IPEndPoint(IPAddress.Any, 80);

				return _defaultLocalEndPoint;
			}

			set
			{
				_defaultLocalEndPoint = value;
			}
		}

		/// <summary>
		/// Gets or sets the socket that is connecting to clients.
		/// </summary>
		private Socket Listener { get; set; }

		/// <summary>
		/// Gets or sets the name of the server to use for logging and thread identification.
		/// </summary>
		/// <value>The name of the server.</value>
		public string ServerName
		{
			get
			{
				return _serverName ?? GetType().Name;
			}

			set
			{
				Utility.SetValue(ref _serverName, value);
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="TcpServer"/> class.
		/// </summary>
		public TcpServer() : base()
		{
			KillTimeout = 60000;
			SleepInterval = -1;
		}

		/// <summary>
		/// One thread spawned for each client that is connecting.
		/// </summary>
		/// <param name="state">The accepted SecureSocket.</param>
		private void ConnectionThread(object state)
		{
			var log = Singleton<Log>.Instance;

			var socket = (SecureSocket)state;
			var currentThread = Thread.CurrentThread;
			// The managed thread id is appended so that concurrent connection threads, which all
			// share the same Name, can be told apart in the log.
			var threadName = currentThread.Name + currentThread.ManagedThreadId;

			try
			{
				log.Debug("The thread named {0} is handling communications with {1}.", threadName, socket.RemoteEndPoint);

				// ClientConnected is raised only when the override returns true and the socket has
				// not been disposed inside OnClientConnected.
				if (OnClientConnected(socket) && socket.IsConnected)
				{
					ClientConnected?.Invoke(this, socket);
				}
			}
			catch (Exception e)
			{
				// Exceptions during shutdown are expected as sockets are torn down, so they are
				// only logged while the server is still meant to be running.
				if (!StopRequested)
				{
					log.ErrorException(e, "Communications on thread named {0} with {1} ended with an exception.", threadName, socket.RemoteEndPoint);
				}

			}

			// The socket is disposed here rather than in a finally block, so it runs whether or
			// not the handler threw, and a failing dispose cannot skip the decrement below.
			Utility.Try(socket.Dispose);

			log.Debug("The thread named {0} is done communicating with {1}.", threadName, socket.RemoteEndPoint);
			// The decrement must run exactly once per accepted socket, because Stop() polls this
			// count until it reaches zero.
			log.Debug("{0}: Connection count down to {1}.", ServerName, ConnectedClients.Decrement());
		}

		/// <summary>
		/// Waits for an incoming client to attempt a TCP/IP connection then spawns a thread to handle the connection.
		/// </summary>

		protected override void OnDoWork()
		{
			var log = Singleton<Log>.Instance;

			try
			{
				log.Debug("{0} is ready to accept a new connection.", ServerName);

				// Accept blocks until a client connects; disposing the listener in OnPreStop makes
				// this throw, which is how the worker loop is released on shutdown.
				var socket = SecureSocket.Accept(Listener);

				// The count is raised before the handler starts so that Stop() cannot see zero
				// while a just-accepted client is still being set up.
				log.Debug("{0} accepted a connection request from a host at {1}. Connection count up to {2}.", ServerName, socket.RemoteEndPoint, ConnectedClients.Increment());

				// In single-threaded mode the client is served on the listener thread, so no new
				// connection is accepted until this one finishes.
				if (IsRunningMultiThreaded)
				{
					var connection = new Thread(ConnectionThread)
					{
						Name = ServerName + "Connection"
					};

					connection.Start(socket);
				}
				else
				{
					ConnectionThread(socket);
				}
			}
			catch (Exception e)
			{
				if (!StopRequested)
				{
					// An exception generally occurs if the server is terminating prematurely so we check the
					// StopRequested member to determine if the service is shutting down and, if not, we log the
					// error and sleep before resuming the listening thread.

					log.ErrorException(e, "Failed while accepting new connection. Waiting 5 seconds before attempting more...");

					// This back-off keeps a persistent accept failure from spinning the loop and
					// flooding the log.
					Thread.Sleep(5000);
				}
			}
		}

		/// <summary>
		/// Gets invoked when a client has connected. Return true to raise the ClientConnected event.
		/// </summary>
		protected virtual bool OnClientConnected(SecureSocket socket)
		{
			return true;
		}

		/// <summary>
		/// Closes the listening socket.
		/// </summary>
		protected override void OnPreStop()
		{
			// Listener is cleared before disposing, so the property is already null while the
			// blocked Accept call fails.
			var listener = Listener;
			Listener = null;
			listener.Dispose();
		}

		/// <summary>
		/// Occurs when a client has connected to the server.
		/// </summary>
		public event Action<TcpServer, SecureSocket> ClientConnected;

		/// <summary>
		/// Starts the service listening for new connections if it is not already doing so.
		/// The base query uses ServerName for the name of the worker thread.
		/// </summary>
		public override void Start(string threadName = null)
		{
			// The threadName argument is ignored; the listener thread is always named from
			// ServerName.
			Start(null, UInt32.MaxValue);
		}

		/// <summary>
		/// Starts the service listening for new connections if it is not already doing so.
		/// The base query uses ServerName for the name of the worker thread.
		/// </summary>
		public void Start(IPEndPoint localEndPoint, uint connectionBackLog = UInt32.MaxValue)
		{
			Start(localEndPoint, connectionBackLog, false);
		}

		/// <summary>
		/// Starts the service listening for new connections in a single-threaded mode if it is not already doing so.
		/// The base query uses ServerName for the name of the worker thread.
		/// </summary>
		public override void StartSingleThreaded()
		{
			StartSingleThreaded(null);
		}

		/// <summary>
		/// Starts the service listening for new connections in a single-threaded mode if it is not already doing so.
		/// The base query uses ServerName for the name of the worker thread.
		/// </summary>
		public void StartSingleThreaded(IPEndPoint localEndPoint)
		{
			// A backlog of 0 is passed for single-threaded mode, so the pending-connection queue
			// is left to the socket's own minimum.
			Start(localEndPoint, 0, true);
		}

		/// <summary>
		/// Starts the service listening for new connections then invokes the base class query to start the worker thread.
		/// </summary>
		private void Start(IPEndPoint localEndPoint, uint connectionBackLog, bool singleThreaded)
		{
			if (IsRunning) throw new InvalidOperationException("The " + ServerName + " is already running.");

			var log = Singleton<Log>.Instance;

			log.Debug("{0} is starting.", ServerName);

			// The socket is bound and listening before the worker starts, so a port conflict
			// surfaces as an exception from Start rather than on the worker thread.
			Listener = SecureSocket.CreateBindListen(localEndPoint ?? DefaultLocalEndPoint, connectionBackLog);

			log.Debug("{0} is running.", ServerName);

			var serverThreadName = ServerName + "Listener";

			if (singleThreaded)
			{
				// In single-threaded mode the caller's own thread becomes the listener thread, so
				// it is renamed here.
				Thread.CurrentThread.Name = serverThreadName;
				base.StartSingleThreaded();
			}
			else
			{
				base.Start(serverThreadName);
			}
		}

		/// <summary>
		/// Stops the service from listening for new connections then stops and disposes of the worker thread.
		/// </summary>

		public override void Stop()
		{
			if (IsRunning)
			{
				// This is captured before base.Stop() because the running mode may no longer be
				// readable once the worker has stopped.
				var wasMultiThreaded = IsRunningMultiThreaded;

				var log = Singleton<Log>.Instance;

				log.Debug("{0} is shutting down.", ServerName);

				base.Stop();

				log.Debug("{0} is waiting for existing connections to close...", ServerName);

				if (wasMultiThreaded)
				{
					// Only multi-threaded mode waits here, since in single-threaded mode every
					// connection has already completed on the listener thread; this loop has no
					// time limit, so one client that never disconnects keeps Stop() from
					// returning.
					while (!ConnectedClients.IsZero)
					{
						Thread.Sleep(250);
					}
				}

				log.Debug("{0} has been shut down.", ServerName);
			}
		}

		#endregion
	}
}
