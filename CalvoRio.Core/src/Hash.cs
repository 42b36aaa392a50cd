using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Annotations;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Strings;

namespace CalvoRio.Core
{
	/// <summary>
	/// Provides MD5/SHA256 hash capabilities.
	/// </summary>
	[PublicAPI]
	public class Hash
	{
		/// <summary>
		/// Hashes types.
		/// </summary>
		public enum HashTypes
		{
			/// <summary>
			/// MD5
			/// </summary>
			[DisplayNameEx("MD5")]
			MD5,
			/// <summary>
			/// SHA256
			/// </summary>
			[DisplayNameEx("SHA256")]
			SHA256
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Hash" /> class.
		/// </summary>
		/// <param name="type">The type.</param>
		public Hash(HashTypes type = HashTypes.SHA256)
		{
			// Every type other than SHA256 falls back to MD5.
			ServiceProvider = type == HashTypes.SHA256 ? new SHA256CryptoServiceProvider() : (HashAlgorithm)new MD5CryptoServiceProvider();
		}


		/// <summary>
		/// Checks the file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="hash">The hash.</param>
		public bool CheckFile([JetBrains.Annotations.PathReference] string fileName, string hash)
		{
			// Digests are lowercase hex, so the comparison ignores case to accept uppercase
			// expected hashes.
			return FromFile(fileName).Equals(hash, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Checks the file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="hash">The hash.</param>
		/// <param name="type">The type.</param>
		public static bool CheckFile([JetBrains.Annotations.PathReference] string fileName, string hash, HashTypes type)
		{
			return new Hash(type).CheckFile(fileName, hash);
		}

		/// <summary>
		/// Checks the stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="hash">The hash.</param>
		public bool CheckStream(Stream stream, string hash)
		{
			return FromStream(stream).Equals(hash, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Checks the stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="hash">The hash.</param>
		/// <param name="type">The type.</param>
		public static bool CheckStream(Stream stream, string hash, HashTypes type)
		{
			return new Hash(type).CheckStream(stream, hash);
		}

		/// <summary>
		/// Checks the string.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <param name="hash">The hash.</param>
		public bool CheckString(string s, string hash)
		{
			return FromString(s).Equals(hash, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Checks the string.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <param name="hash">The hash.</param>
		/// <param name="type">The type.</param>
		public static bool CheckString(string s, string hash, HashTypes type)
		{
			return new Hash(type).CheckString(s, hash);
		}

		/// <summary>
		/// Gets the hash using the specified file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		public string FromFile([JetBrains.Annotations.PathReference] string fileName)
		{
			// No reposition is needed because the stream is disposed right after hashing.
			using (FileStream stream = File.OpenRead(fileName))
				return FromStream(stream, false);
		}

		/// <summary>
		/// Gets the hash using the specified stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="repositionStream">If the stream supports seeking, the position will be reset back to what is was when the method was called.</param>
		public string FromStream(Stream stream, bool repositionStream = true)
		{
			// The position is saved before ComputeHash, which reads the stream to its end. A stream
			// that cannot seek has no position to read or restore.
			long position = stream.CanSeek ? stream.Position : 0;
			// Hashing starts at the current position, not at the start of the stream.
			byte[] digest = ServiceProvider.ComputeHash(stream);
			// The digest becomes two lowercase hex characters per byte: 32 for MD5 and 64 for
			// SHA256.
			string s = StringFromDigest(ref digest);
			if (repositionStream && stream.CanSeek)
				stream.Position = position;
			return s;
		}

		/// <summary>
		/// Gets the hash using the specified string.
		/// </summary>
		/// <param name="s">The string.</param>
		/// <returns></returns>
		public string FromString(string s)
		{
			// The string is turned into bytes with AsciiEncoding, so the hash depends on that byte
			// mapping rather than on UTF-8.
			using (MemoryStream stream = new MemoryStream(Singleton<AsciiEncoding>.Instance.GetBytes(s), false))
				return FromStream(stream);
		}

		private HashAlgorithm ServiceProvider { get; }

		/// <summary>
		/// Converts the <paramref name="digest"/> to a hash string.
		/// </summary>
		/// <param name="digest">The digest.</param>
		private static string StringFromDigest(ref byte[] digest)
		{
			// The capacity fits an MD5 digest, and the builder grows for SHA256.
			StringBuilder sb = new StringBuilder(32);
			foreach (byte b in digest)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}
}
