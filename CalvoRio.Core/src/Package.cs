using System;
using CalvoRio.Core.Patterns;
using JetBrains.Annotations;

namespace CalvoRio.Core
{
	/// <summary>
	/// Encapsulates data describing an installation package.<br />
	/// The names must be unique by case senstive.
	/// </summary>
	[PublicAPI]
	public class Package : NameValue<uint>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Package" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="version">The version.</param>
		/// <param name="releaseDate">The release date.</param>
		/// <param name="downloadUri">The download URI.</param>
		/// <param name="size">The size.</param>
		/// <param name="hash">The hash.</param>
		/// <param name="releaseNotes">The release notes.</param>
		public Package(string name, uint version,  DateTime releaseDate, Uri downloadUri, uint size, string hash, string releaseNotes) : base(name, version, null, null)
		{
			// The base class is given the version as its value and nulls for its other two
			// arguments.
			Date = releaseDate;
			DownloadUri = downloadUri;
			// The hash is lowercased to match Hash's lowercase hex output; a null hash throws
			// here.
			Hash = hash.ToLower();
			Size = size;
			ReleaseNotes = releaseNotes;
			// The object is made read-only after every field is set.
			MakeReadOnly();
			
		}

		/// <summary>
		/// The package release date.
		/// </summary>
		public DateTime Date { get; }

		/// <summary>
		/// The download URI.
		/// </summary>
		public Uri DownloadUri { get; }

		/// <summary>
		/// The MD5 or SHA256 hash.
		/// </summary>
		public string Hash { get; }

		/// <summary>
		/// Makes this instance read only.
		/// </summary>
		public sealed override void MakeReadOnly()
		{
			// The override is sealed so that subclasses cannot weaken read-only behaviour.
			base.MakeReadOnly();
		}

		/// <summary>
		/// The package release notes
		/// </summary>
		public string ReleaseNotes { get; }

		/// <summary>
		/// The size of the package.
		/// </summary>
		public uint Size { get; }

		/// <summary>
		/// The version.
		/// </summary>
		public uint Version => Value;
	}
}
