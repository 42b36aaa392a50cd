/*
 * Static helpers for TCP port ranges, DNS server lookup, host name resolution and local addresses.
 * The static constructor takes the local address list once, and IsLocalAddress compares against
 * that snapshot, so addresses added later aren't seen. Resolution parses a literal address first
 * and asks DNS only when parsing fails, reporting lookup failures through an out exception instead
 * of throwing. IsPortAvailable checks the range with CheckPort and then scans the machine's active
 * TCP listeners.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.Networking
{
	public static class NetworkUtility
	{
		static NetworkUtility()
		{
			// Loopback is included and errors are swallowed, so if host lookup fails the snapshot
			// holds just the IPv4 and IPv6 loopback addresses.
			LocalAddresses = GetLocalAddresses(true);
		}

		public static bool CheckPort(ushort port, bool throwException = true, bool allowZero = false)
		{
			int intPort = Utility.SafeInt(port);
			// Example: port 0 with allowZero false gives minPort 1, so the check fails and, with
			// the default throwException, throws.
			int minPort = allowZero ? 0 : 1;
			bool result = intPort >= minPort && intPort <= IPEndPoint.MaxPort;
			if (!result && throwException)
			{
				throw new InvalidOperationException($"Invalid TCP port. The valid range is {minPort} to {IPEndPoint.MaxPort}.");
			}
			return result;
		}

		/// <summary>
		/// Calls callback for each DNS server address of each interface that is up; returning false
		/// from the callback stops both loops.
		/// </summary>
		public static void EnumDnsServers(Func<IPAddress, bool> callback)
		{
			bool callbackResult = true;
			foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (networkInterface.OperationalStatus == OperationalStatus.Up)
				{
					foreach (IPAddress address in networkInterface.GetIPProperties().DnsAddresses)
					{
						callbackResult = callback.Invoke(address);
						if (!callbackResult)
						{
							break;
						}
					}
				}
				// Needed because the inner break leaves only the address loop.
				if (!callbackResult)
				{
					break;
				}
			}
		}

		public static IPAddress GetAddress(string hostNameOrAddress)
		{
			return GetAddress(hostNameOrAddress, out Exception _);
		}

		/// <summary>
		/// Returns the first resolved address or null; exception is set when the DNS lookup failed.
		/// </summary>
		public static IPAddress GetAddress(string hostNameOrAddress, out Exception exception)
		{
			IPAddress result = null;
			foreach (IPAddress address in GetAddresses(hostNameOrAddress, out exception))
			{
				result = address;
				break;
			}
			return result;
		}

		public static IEnumerable<IPAddress> GetAddresses(string hostNameOrAddress)
		{
			return GetAddresses(hostNameOrAddress, out Exception _);
		}

		/// <summary>
		/// A null name gives an empty list and a null exception. A literal IPv4 or IPv6 address is
		/// returned without asking DNS; otherwise a lookup failure leaves the list empty and is
		/// returned through exception.
		/// </summary>
		public static IEnumerable<IPAddress> GetAddresses(string hostNameOrAddress, out Exception exception)
		{
			exception = null;
			List<IPAddress> result = new List<IPAddress>();
			if (hostNameOrAddress != null)
			{
				if (IPAddress.TryParse(hostNameOrAddress, out IPAddress ipAddress))
				{
					result.Add(ipAddress);
				}
				else
				{
					exception = Utility.Try(() =>
					{
						result.AddRange(Dns.GetHostAddresses(hostNameOrAddress));
					});
				}
			}
			return result;
		}

		public static IPAddress GetDnsServerAddress()
		{
			// IPAddress.None is returned when no interface that is up reports a DNS server; the
			// callback returns false so it stops at the first one.
			IPAddress result = IPAddress.None;
			EnumDnsServers(address =>
			{
				result = address;
				return false;
			});
			return result;
		}

		public static IEnumerable<IPAddress> GetLocalAddresses(bool includeLoopback)
		{
			return GetLocalAddresses(includeLoopback, false);
		}

		/// <summary>
		/// When throwException is false, an error keeps whatever was added before it, which
		/// includes the loopback pair when it was requested.
		/// </summary>
		public static IEnumerable<IPAddress> GetLocalAddresses(bool includeLoopback, bool throwException)
		{
			List<IPAddress> result = new List<IPAddress>();
			try
			{
				if (includeLoopback)
				{
					result.Add(IPAddress.Loopback);
					result.Add(IPAddress.IPv6Loopback);
				}
				foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
				{
					// Loopback entries from the host lookup are skipped, so loopback addresses
					// come only from includeLoopback.
					if (!IPAddress.IsLoopback(address))
					{
						result.Add(address);
					}
				}
			}
			catch
			{
				if (throwException)
				{
					throw;
				}
			}
			return result.AsReadOnly();
		}

		/// <summary>
		/// Compares against the snapshot taken when the type was first used, not the current
		/// interfaces.
		/// </summary>
		public static bool IsLocalAddress(IPAddress address)
		{
			bool result = false;
			foreach (IPAddress localAddress in LocalAddresses)
			{
				if (localAddress.Equals(address))
				{
					result = true;
					break;
				}
			}
			return result;
		}

		public static bool IsPortAvailable(ushort port)
		{
			return IsPortAvailable(IPAddress.Any, port);
		}

		/// <summary>
		/// Only a listener bound to exactly this address counts; with IPAddress.Any, a listener on
		/// a specific address and the same port doesn't mark the port unavailable.
		/// </summary>
		public static bool IsPortAvailable(IPAddress address, ushort port)
		{
			bool result = CheckPort(port, false);
			if (result)
			{
				foreach (IPEndPoint listener in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
				{
					if (listener.Port == port && address.Equals(listener.Address))
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		public static IEnumerable<IPAddress> LocalAddresses { get; }
	}
}
