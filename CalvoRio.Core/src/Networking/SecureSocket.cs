using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

using CalvoRio.Core.Logging;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Strings;
using CalvoRio.Core.Timers;
using System.Collections.Generic;

namespace CalvoRio.Core.Networking
{
	/// <summary>
	/// A stream over a connected socket that can be secured with SSL and provides some simpler synchronous Read() and Write() methods.
	/// </summary>
	public class SecureSocket : Stream
	{
		#region Constants

		/// <summary>
		/// The default millisecond timeout for the Connect() query.
		/// </summary>
		public const uint DefaultConnectTimeoutMs = 5 * 1000;

		/// <summary>
		/// The default port to connect to for the Connect() query.
		/// </summary>
		public const ushort DefaultPort = 80;

		/// <summary>
		/// The maximum millisecond timeout for the Connect() query.
		/// </summary>
		public const uint MaxConnectTimeoutMs = 60 * 1000;

		#endregion

		#region Fields

		/// <summary>
		/// An inner stream retained when the original stream is secured.
		/// </summary>
		private Stream _innerStream;

		/// <summary>
		/// The inner stream used to communicate.
		/// </summary>
		private Stream _stream;

		#endregion

		#region Events

		/// <summary>
		/// Event packet invoked during secure communications to determine if a certificate is valid.
		/// </summary>
		public static event Func<SslStream, X509Certificate, X509Chain, SslPolicyErrors, bool> ValidateRemoteCertificate;

		#endregion

		#region Properties

		/// <summary>
		/// The number of bytes available on the endpoint.
		/// </summary>
		public uint Available
		{
			get
			{
				// Socket.Available is never negative, so the cast is exact; a disposed object
				// reports 0 instead of throwing.
				return IsConnected ? (uint)Socket.Available : 0;
			}
		}

		/// <summary>
		/// Test if the object is connected or not.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				// _stream is set in the constructor and cleared only by Dispose, so this is false
				// after disposal.
				return _stream != null;
			}
		}

		/// <summary>
		/// Test if data is available on the endpoint.
		/// </summary>
		public bool IsDataAvailable
		{
			get
			{
				return Available > 0;
			}
		}

		/// <summary>
		/// Test if the Stream property is an SslStream (i.e. it has been secured) or not.
		/// </summary>
		public bool IsSecured
		{
			get
			{
				// _innerStream is set only after SSL authentication succeeds, so a failed
				// handshake leaves the socket unsecured.
				return _innerStream != null;
			}
		}

		/// <summary>
		/// The last date and time activity occurred on the client connection. (Sockets are terrible at detecting
		/// when a connection is broken otherwise.)
		/// </summary>
		public DateTime LastActivity { get; private set; }

		/// <summary>
		/// If true, updates to LastActivity are suspended until this flag is false once more.
		/// </summary>
		public bool LastActivityUpdateSuspended { get; set; }

		/// <summary>
		/// Returns the inherited Stream.Length value.
		/// </summary>
		public override long Length
		{
			get
			{
				return _stream.Length;
			}
		}

		/// <summary>
		/// The local IP address and port used for comminications.
		/// </summary>
		public IPEndPoint LocalEndPoint { get; private set; }

		/// <summary>
		/// Returns the inherited Stream.Position value.
		/// </summary>
		public override long Position
		{
			get
			{
				return _stream.Position;
			}

			set
			{
				_stream.Position = value;
			}
		}

		/// <summary>
		/// The remote IP address and port used for communications.
		/// </summary>
		public IPEndPoint RemoteEndPoint { get; private set; }

		/// <summary>
		/// For an SSL encrypted connection this returns secure parameter data.
		/// </summary>
		public string SecurityInfo
		{
			get
			{
				GetSecurityInfo(out var cipherAlgorithm, out var cipherStrength, out var isAuthenticated,
					out var isEncrypted, out var isMutuallyAuthenticated, out var keyExchangeAlgorithm,
					out var keyExchangeStrength, out var protocol);

				return $"Cipher Algorithm: {cipherAlgorithm} - Cipher Strength: {cipherStrength} - " +
					$"Is Authenticated: {isAuthenticated} - Is Encrypted: {isEncrypted} - " +
					$"Is Mutually Authenticated: {isMutuallyAuthenticated} - Key Exchange Algorithm: {keyExchangeAlgorithm} - " +
					$"Key Exchange Strength: {keyExchangeStrength} - Protocol: {protocol}";
			}
		}

		/// <summary>
		/// Gets or sets the socket in use by this connection.
		/// </summary>
		private Socket Socket { get; set; }

		/// <summary>
		/// Returns the inherited Stream.ReadTimeout value.
		/// </summary>
		public override int ReadTimeout
		{
			get
			{
				CheckConnected();

				return _stream.ReadTimeout;
			}

			set
			{
				CheckConnected();

				// Any value below 1, including 0, becomes -1, meaning an infinite timeout.
				_stream.ReadTimeout = CorrectTimeOut(value);
			}
		}

		/// <summary>
		/// Returns the inherited Stream.WriteTimeout value.
		/// </summary>
		public override int WriteTimeout
		{
			get
			{
				CheckConnected();

				return _stream.WriteTimeout;
			}

			set
			{
				CheckConnected();

				_stream.WriteTimeout = CorrectTimeOut(value);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="SecureSocket"/> class.
		/// </summary>
		/// <param name="socket">The connected socket to use.</param>
		public SecureSocket(Socket socket)
		{
			if (!socket.Connected) throw new ArgumentException("The socket is not connected.", nameof(socket));

			// The NetworkStream owns the socket, so disposing the stream also closes the socket.
			_stream = new NetworkStream(socket, true);
			LocalEndPoint = (IPEndPoint)socket.LocalEndPoint;
			RemoteEndPoint = (IPEndPoint)socket.RemoteEndPoint;
			Socket = socket;

			UpdateLastActivity();
		}

		/// <summary>
		/// Convenience method to call Socket.Accept() and create a new instance of this class to encapsulate the accepted socket.
		/// </summary>
		/// <param name="socket">The listening socket waiting on an accepted connection.</param>
		/// <returns>A new SecureSocket instance that encapsulates the accepted socket.</returns>
		public static SecureSocket Accept(Socket socket)
		{
			return new SecureSocket(socket.Accept());
		}

		/// <summary>
		/// Convenience method to call Stream.BeginRead().
		/// </summary>
		/// <param name="buffer">Packet receiving buffer.</param>
		/// <param name="callback">The callback method to invoke when the read completes.</param>
		/// <param name="state">The optional user object to pass into the callback method.</param>
		/// <returns>The result of the begin read call.</returns>
		public IAsyncResult BeginRead(byte[] buffer, AsyncCallback callback, object state = null)
		{
			return BeginRead(buffer, 0, buffer.Length, callback, state);
		}

		/// <summary>
		/// Convenience method to call Stream.BeginRead().
		/// </summary>
		/// <param name="buffer">Packet receiving buffer.</param>
		/// <param name="offset">Offset into the buffer to start receiving data.</param>
		/// <param name="size">The maximum number of bytes to receive.</param>
		/// <param name="callback">The callback method to invoke when the read completes.</param>
		/// <returns>The result of the begin read call.</returns>
		public IAsyncResult BeginRead(byte[] buffer, uint offset, uint size, AsyncCallback callback)
		{
			return BeginRead(buffer, Utility.SafeInt(offset), Utility.SafeInt(size), callback, null);
		}

		/// <summary>
		/// Wrapper method to start an asynchronous read. The callback method will be invoked when the read completes or fails.
		/// </summary>
		public override IAsyncResult BeginRead(byte[] buffer, int offset, int size, AsyncCallback callback, object state)
		{
			CheckConnected();

			// When no state is given, the callback receives this object as its AsyncState.
			return _stream.BeginRead(buffer, offset, size, callback, state ?? this);
		}

		/// <summary>
		/// Convenience method to call Stream.BeginWrite().
		/// </summary>
		/// <param name="data">The packet to send as a string.</param>
		/// <param name="callback">The callback method to invoke when the write completes.</param>
		/// <param name="state">The optional user object to pass into the callback method.</param>
		public IAsyncResult BeginWrite(string data, AsyncCallback callback, object state = null)
		{
			// Strings are sent as ASCII bytes only; no length prefix or terminator is added.
			return BeginWrite(Singleton<AsciiEncoding>.Instance.GetBytes(data), callback, state);
		}

		/// <summary>
		/// Convenience method to call Stream.BeginWrite().
		/// </summary>
		/// <param name="buffer">The packet to send as a byte buffer.</param>
		/// <param name="callback">The callback method to invoke when the write completes.</param>
		/// <param name="state">The optional user object to pass into the callback method.</param>
		public IAsyncResult BeginWrite(byte[] buffer, AsyncCallback callback, object state = null)
		{
			return BeginWrite(buffer, 0, buffer.Length, callback, state);
		}

		/// <summary>
		/// Wrapper method to start an asynchronous write. The callback method is invoked when the write completes or fails.
		/// </summary>
		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int size, AsyncCallback callback, object state)
		{
			CheckConnected();

			return _stream.BeginWrite(buffer, offset, size, callback, state ?? this);
		}

		/// <summary>
		/// test for readable based on base class result and if the client is connected.
		/// </summary>
		public override bool CanRead
		{
			get
			{
				return IsConnected && _stream.CanRead;
			}
		}

		/// <summary>
		/// test for seekable based on base class result and if the client is connected.
		/// </summary>
		public override bool CanSeek
		{
			get
			{
				return IsConnected && _stream.CanSeek;
			}
		}

		/// <summary>
		/// test for writeable based on base class result and if the client is connected.
		/// </summary>
		public override bool CanWrite
		{
			get
			{
				return IsConnected && _stream.CanWrite;
			}
		}

		/// <summary>
		/// SecureSocket object must be connected or exception is thrown.
		/// </summary>

		public void CheckConnected()
		{
			if (!IsConnected) throw new InvalidOperationException("Not allowed on disposed socket.");
		}

		/// <summary>
		/// SecureSocket object must not be secure or exception is thrown.
		/// </summary>

		public void CheckNotSecured()
		{
			if (IsSecured) throw new InvalidOperationException("Not allowed on secured socket.");
		}

		/// <summary>
		/// SecureSocket object must be secure or exception is thrown.
		/// </summary>
		public void CheckSecured()
		{
			if (!IsSecured) throw new InvalidOperationException("Not allowed on non-secured socket.");
		}

		/// <summary>
		/// Closes a socket gracefully.
		/// </summary>
		/// <param name="socket">The socket to close.</param>
		private static void CloseSocket(Socket socket)
		{
			if (socket != null)
				Utility.Try(() =>
				{
					if (socket.Connected)
						socket.Shutdown(SocketShutdown.Both);

					socket.Close();
				});
		}

		/// <summary>
		/// Attempts to connect to an IP address and port combinations with the given timeout.
		/// </summary>
		/// <param name="endPoints">A sequence of IP address and port combinations to attempt to connect to.</param>
		/// <param name="connectedIndex">The connected index into the specified endPoints sequence.</param>
		/// <param name="preventLocalLoopbackPort">A non-zero port value to prevent connection to the same local port.</param>
		/// <param name="timeout">The timeout in milliseconds.</param>
		/// <param name="maxTimeout">The maximum time to keep trying for.</param>
		/// <param name="failFirst">True to fail the lead item if it is a candidate else false.</param>
		/// <returns>A connected SecureSocket object if a connection was successfully established else null.</returns>
		public static SecureSocket Connect(IEnumerable<IPEndPoint> endPoints,
			out int connectedIndex, ushort preventLocalLoopbackPort = 0,
			uint timeout = DefaultConnectTimeoutMs, uint maxTimeout = MaxConnectTimeoutMs, bool failFirst = false)
		{
			connectedIndex = -1;

			if (timeout < 1)
				throw new InvalidOperationException("The timeout must be at least 1 millisecond.");

			if (maxTimeout < timeout)
				throw new InvalidOperationException("The maximum timeout must be at least as long as the initial timeout.");

			// 0, the default, means no port is refused.
			NetworkUtility.CheckPort(preventLocalLoopbackPort, true, true);

			SecureSocket result = null;

			var tried = new List<IPEndPoint>();

			// Counting enumerates endPoints once here, and it is enumerated again on every pass,
			// so it should be a stable, repeatable sequence.
			var total = endPoints.Count();

			// Each pass raises the per-attempt timeout by DefaultConnectTimeoutMs until it goes
			// past maxTimeout. With the defaults, the passes wait 5, 10, 15 seconds and so on up
			// to 60 seconds per endpoint.
			while ((timeout <= maxTimeout) && (total > tried.Count))
			{
				var index = -1;

				foreach (var endPoint in endPoints)
				{
					index++;

					// failFirst skips index 0 only on the first pass; it is cleared below so later
					// passes include it.
					if ((index == 0) && failFirst) continue;

					// Only endpoints skipped for loopback are added to the tried list; endpoints
					// that simply failed are retried on each later pass with the longer timeout.
					if (tried.Contains(endPoint)) continue;

					// Prevent calling ourselves if we are connecting to a loop-back port on the same computer.

					var skip = false;

					if ((endPoint.Port == preventLocalLoopbackPort) && NetworkUtility.IsLocalAddress(endPoint.Address))
					{
						skip = true;

						Singleton<Log>.Instance.Error("Refusing to connect socket to local loopback port.");
					}
					else
					{
						var socket = CreateSocket(false);

						// To avoid a lengthy internal timeout in case the provided ip address and port do not
						// point to a valid client server instance, we tell the socket to connect asynchronously
						// and then wait for it to complete with our own shorter timeout value.

						Utility.Try(() =>
						{
							// The asynchronous connect is abandoned after the wait; on failure the
							// socket is closed below, which ends any connect still in progress.
							if (socket.BeginConnect(endPoint, null, null).AsyncWaitHandle.WaitOne(Utility.SafeInt(timeout), true))
								result = new SecureSocket(socket);
						});

						if (result == null)
							CloseSocket(socket);
					}

					if (result != null)
					{
						connectedIndex = index;
						break;
					}

					if (skip)
						tried.Add(endPoint);
				}

				if (result != null)
					break;

				// uint addition cannot pass maxTimeout without ending the loop, since maxTimeout
				// is at most about 4.29 billion ms here only if it stays below uint.MaxValue minus
				// the step.
				timeout += DefaultConnectTimeoutMs;

				failFirst = false;
			}

			return result;
		}

		/// <summary>
		/// Attempts to connect to an IP address and port combinations with the given timeout.
		/// </summary>
		/// <param name="endPoints">A sequence of IP address and port combinations to attempt to connect to.</param>
		/// <param name="preventLocalLoopbackPort">A non-zero port value to prevent connection to the same local port.</param>
		/// <param name="timeout">The timeout in milliseconds.</param>
		/// <param name="maxTimeout">The maximum time to keep trying for.</param>
		/// <param name="failFirst">True to fail the lead item if it is a candidate else false.</param>
		/// <returns>A connected SecureSocket object if a connection was successfully established else null.</returns>
		public static SecureSocket Connect(ICollection<IPEndPoint> endPoints, ushort preventLocalLoopbackPort = 0,
			uint timeout = DefaultConnectTimeoutMs, uint maxTimeout = MaxConnectTimeoutMs, bool failFirst = false)
		{
			return Connect(endPoints, out var connectedIndex, preventLocalLoopbackPort, timeout, maxTimeout, failFirst);
		}

		/// <summary>
		/// Attempts to connect to a specific IP address and port with the given timeout.
		/// </summary>
		/// <param name="endPoint">The IP address and port to use.</param>
		/// <param name="preventLocalLoopbackPort">A non-zero port value to prevent connection to the same local port.</param>
		/// <param name="timeout">The timeout in milliseconds.</param>
		/// <param name="maxTimeout">The maximum time to keep trying for.</param>
		/// <param name="failFirst">True to fail the lead item if it is a candidate else false.</param>
		/// <returns>A connected SecureSocket object if a connection was successfully established else null.</returns>
		public static SecureSocket Connect(IPEndPoint endPoint, ushort preventLocalLoopbackPort = 0,
			uint timeout = DefaultConnectTimeoutMs, uint maxTimeout = MaxConnectTimeoutMs, bool failFirst = false)
		{
			return Connect(new[] { endPoint }, preventLocalLoopbackPort, timeout, maxTimeout, failFirst);
		}

		/// <summary>
		/// Corrects a timeout value to fall within valid timeout ranges.
		/// </summary>
		private static int CorrectTimeOut(int timeout)
		{
			return (timeout >= 1) ? timeout : -1;
		}

		/// <summary>
		/// Bind and listen on a local port to accept incoming connection requests.
		/// </summary>
		/// <param name="udp">True to create a UDP endpoint else false to create a TCP endpoint.</param>
		public static Socket CreateBindListen(IPEndPoint localEndPoint, uint backlog = UInt32.MaxValue, bool udp = false)
		{
			var socket = CreateSocket(udp);

			var ex = Utility.Try(() => socket.Bind(localEndPoint));

			if (ex != null)
			{
				// The port is only reported as in use when the bind failed with a SocketException
				// and the port also checks as unavailable; any other failure is rethrown as is.
				if ((ex is SocketException) && (!NetworkUtility.IsPortAvailable(localEndPoint.Address, (ushort)localEndPoint.Port)))
					throw new Exception($"Port {localEndPoint.Port} is already in use.", ex);
				else
					throw ex;
			}

			socket.Listen(Utility.SafeInt(backlog));

			return socket;
		}

		/// <summary>
		/// Helper function to create a functional socket.
		/// </summary>
		/// <param name="udp">True to create a UDP endpoint else false to create a TCP endpoint.</param>
		private static Socket CreateSocket(bool udp)
		{
			// Only IPv4 sockets are created, so IPv6 endpoints cannot be bound or connected
			// through these helpers.
			var socket = new Socket(AddressFamily.InterNetwork, udp ? SocketType.Dgram/*UDP*/ : SocketType.Stream/*TCP*/,
				udp ? ProtocolType.Udp : ProtocolType.Tcp);

			// Nagle's algorithm is turned off so that small writes are sent immediately.
			if (!udp) socket.NoDelay = true;

			return socket;
		}

		/// <summary>
		/// Cleanly closes any communications, then closes inner streams, etc.
		/// </summary>
		/// <param name="disposing">True means the object is being gracefully closed.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The socket is shut down before its streams are disposed, so the peer sees a
				// graceful close.
				CloseSocket(Socket);

				Socket = null;

				if (_stream != null)
				{
					Utility.Try(_stream.Dispose);
					_stream = null;
				}

				if (_innerStream != null)
				{
					Utility.Try(_innerStream.Dispose);
					// _innerStream is the original NetworkStream; the SslStream was created with
					// leaveInnerStreamOpen set to true, so it has to be disposed separately.
					_innerStream = null;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Calls Socket.EndAccept() and constructs and returns a new SecureSocket object to encapsulate
		/// the new socket to communicate via.
		/// </summary>
		/// <param name="result">The AsyncResult to handle.</param>
		public SecureSocket EndAccept(IAsyncResult result)
		{
			CheckNotSecured();

			// This is only meaningful when this instance wraps a listening socket, and it is
			// refused once the socket is secured.
			var accepted = new SecureSocket(Socket.EndAccept(result));

			UpdateLastActivity();

			return accepted;
		}

		/// <summary>
		/// Wrapper method to detect the end of an asynchronous read.
		/// </summary>
		public override int EndRead(IAsyncResult asyncResult)
		{
			CheckConnected();

			var count = _stream.EndRead(asyncResult);

			UpdateLastActivity();

			return count;
		}

		/// <summary>
		/// Wrapper method to detect the end of an asynchronous write.
		/// </summary>
		public override void EndWrite(IAsyncResult asyncResult)
		{
			CheckConnected();

			_stream.EndWrite(asyncResult);

			UpdateLastActivity();
		}

		/// <summary>
		/// Calls Stream.Flush().
		/// </summary>
		public override void Flush()
		{
			CheckConnected();

			_stream.Flush();
		}

		/// <summary>
		/// SslStream method.
		/// </summary>
		public void GetSecurityInfo(out CipherAlgorithmType cipherAlgorithm, out int cipherStrength, out bool isAuthenticated,
			out bool isEncrypted, out bool isMutuallyAuthenticated, out ExchangeAlgorithmType keyExchangeAlgorithm,
			out int keyExchangeStrength, out SslProtocols protocol)
		{
			if (_stream is SslStream ssl)
			{
				cipherAlgorithm = ssl.CipherAlgorithm;
				cipherStrength = ssl.CipherStrength;
				isAuthenticated = ssl.IsAuthenticated;
				isEncrypted = ssl.IsEncrypted;
				isMutuallyAuthenticated = ssl.IsMutuallyAuthenticated;
				keyExchangeAlgorithm = ssl.KeyExchangeAlgorithm;
				keyExchangeStrength = ssl.KeyExchangeStrength;
				protocol = ssl.SslProtocol;
			}
			else
			{
				cipherAlgorithm = CipherAlgorithmType.None;
				cipherStrength = 0;
				isAuthenticated = false;
				isEncrypted = false;
				isMutuallyAuthenticated = false;
				keyExchangeAlgorithm = ExchangeAlgorithmType.None;
				keyExchangeStrength = 0;
				protocol = SslProtocols.None;
			}
		}

		/// <summary>
		/// Overloaded convenience method to invoke Read with a predefined length throughout the entire buffer.
		/// </summary>
		/// <param name="buffer">The buffer to receive data into.</param>
		/// <returns>The number of bytes read.</returns>
		public uint Read(byte[] buffer)
		{
			return (uint)Read(buffer, 0, buffer.Length);
		}

		/// <summary>
		/// Calls Stream.Read and updates the LastActivity property when data was received.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			CheckConnected();

			var read = _stream.Read(buffer, offset, count);

			// A zero-byte read signals that the peer closed the connection, so it does not count
			// as activity.
			if (read > 0)
				UpdateLastActivity();

			return read;
		}

		/// <summary>
		/// Secures the connection with SSL, as a server if a certificate is given else as a client.
		/// </summary>
		/// <param name="certificate">Optional certificate to use to secure the connection as a server.</param>
		/// <param name="serverName">The server name to authenticate against as a client.</param>

		private void Secure(X509Certificate certificate, string serverName)
		{
			CheckConnected();
			CheckNotSecured();

			// The inner stream is left open so that it can be disposed separately, and so a failed
			// handshake does not close the socket.
			var secured = new SslStream(_stream, true, ValidateRemoteCertificateInternal);

			try
			{
				if (certificate != null)
				{
					// SslProtocols.None lets the operating system pick the protocol; no client
					// certificate is requested and revocation is not checked.
					secured.AuthenticateAsServer(certificate, false, SslProtocols.None, false);
				}
				else
				{
					secured.AuthenticateAsClient(serverName, null, SslProtocols.None, false);
				}
			}
			catch
			{
				// A failed handshake still counts as activity, and the object stays unsecured so
				// the caller can decide what to do with it.
				UpdateLastActivity();
				throw;
			}

			// The swap happens only after authentication succeeds, so IsSecured never reports true
			// for a half-finished handshake.
			_innerStream = _stream;
			_stream = secured;

			// Establish some defaults based on the parent Socket's settings...

			ReadTimeout = _innerStream.ReadTimeout;
			WriteTimeout = _innerStream.WriteTimeout;

			UpdateLastActivity();
		}

		/// <summary>
		/// Secures the connection as a client allowing the client to verify the authenticity of the server.
		/// </summary>
		/// <param name="serverName">Server Name.</param>
		public void SecureAsClient(string serverName)
		{
			Secure(null, serverName);
		}

		/// <summary>
		/// Secures the connection as a server allowing the server to provide a certificate to
		/// allow the client to verify the authenticity of the server.
		/// </summary>
		/// <param name="certificate">The certificate to use to secure the connection.</param>
		public void SecureAsServer(X509Certificate2 certificate)
		{
			Secure(certificate, null);
		}

		/// <summary>
		/// Wrapper method to call Stream.Seek in the underlying stream.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			return _stream.Seek(offset, origin);
		}

		/// <summary>
		/// Wrapper method to call Stream.SetLength in the underlying stream.
		/// </summary>
		public override void SetLength(long value)
		{
			_stream.SetLength(value);
		}

		/// <summary>
		/// A wrapper around polling logic to wait until data is available or a certain period of time elapses.
		/// </summary>
		/// <param name="milliseconds">The duration to wait while data is not available.</param>
		/// <param name="noDataCallback">The optional callback function to invoke when no data is available before delaying.
		/// Return false to stop waiting else true.</param>
		public bool WaitForData(ulong milliseconds, out bool timedOut, Func<bool> noDataCallback = null)
		{
			timedOut = false;

			var ready = false;

			var timer = new HighResolutionTimer(true);

			while (!ready && !timedOut)
			{
				if (timer.ElapsedMilliseconds < milliseconds)
				{
					ready = IsDataAvailable;

					if (!ready)
					{
						// A callback returning false ends the wait early, with both the result and
						// timedOut left false.
						if ((noDataCallback != null) && !noDataCallback())
							break;

						// Polling every 50 ms means data can be noticed up to that much late, and
						// the wait can overrun the limit by about one interval.
						System.Threading.Thread.Sleep(50);
					}
				}
				else
				{
					timedOut = true;
				}
			}

			return ready;
		}

		/// <summary>
		/// A wrapper around polling logic to wait until data is available or a certain period of time elapses.
		/// </summary>
		/// <param name="milliseconds">The duration to wait while data is not available.</param>
		/// <param name="noDataCallback">The optional callback function to invoke when no data is available before delaying.
		/// Return false to stop waiting else true.</param>
		public bool WaitForData(ulong milliseconds, Func<bool> noDataCallback = null)
		{
			return WaitForData(milliseconds, out bool timedOut, noDataCallback);
		}

		/// <summary>
		/// Convenience method to call synchronous Stream.Write and update the LastActivity property.
		/// </summary>
		/// <param name="data">The packet to send as a string.</param>
		public void Write(string data)
		{
			Write(Singleton<AsciiEncoding>.Instance.GetBytes(data));
		}

		/// <summary>
		/// Overloaded convenience method to invoke Write with a predefined length throughout the entire buffer.
		/// </summary>
		/// <param name="buffer">The buffer to write. This MUST have the appropriate padding to correctly align with the device port.</param>
		public void Write(byte[] buffer)
		{
			Write(buffer, 0, buffer.Length);
		}

		/// <summary>
		/// Calls Stream.Write and updates the LastActivity property.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int size)
		{
			CheckConnected();

			_stream.Write(buffer, offset, size);

			UpdateLastActivity();
		}

		/// <summary>
		/// Updates LastActivity to DateTime.Now.
		/// </summary>
		public void UpdateLastActivity()
		{
			UpdateLastActivity(DateTime.Now);
		}

		/// <summary>
		/// Updates LastActivity to the given date and time.
		/// </summary>
		public void UpdateLastActivity(DateTime dateTime)
		{
			if (!LastActivityUpdateSuspended) LastActivity = dateTime;
		}

		/// <summary>
		/// Internal certificate validator called by CLR code. Directs the call to the handlers if any are attached,
		/// else allows the connection only if the certificate has no policy errors.
		/// </summary>
		private static bool ValidateRemoteCertificateInternal(object sender, X509Certificate certificate, X509Chain chain,
			SslPolicyErrors sslPolicyErrors)
		{
			// Explicitly list invocation chains so that all handlers are validated...

			var result = sslPolicyErrors == SslPolicyErrors.None;

			// The event is copied to a local so that handlers removed on another thread cannot
			// cause a null call part-way through.
			var handlers = ValidateRemoteCertificate;

			if (handlers != null)
			{
				// Once any handler is attached, the policy-error check is skipped and the handlers
				// alone decide; every handler must return true, and the first false stops the
				// loop.
				result = true;

				foreach (Func<SslStream, X509Certificate, X509Chain, SslPolicyErrors, bool> handler in handlers.GetInvocationList())
				{
					// Mono passes the target host name rather than the SslStream as sender, so
					// handlers get null there instead of an invalid cast.
					if (!handler(sender as SslStream, certificate, chain, sslPolicyErrors))
					{
						result = false;
						break;
					}
				}
			}

			return result;
		}
		#endregion
	}
}
