using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

using CalvoRio.Core.Collections;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Exceptions;
using CalvoRio.Core.Properties;
using System.Collections.Generic;
using CalvoRio.Core.Strings;

namespace CalvoRio.Core.Networking
{
	/// <summary>
	/// This extends the System.Net.WebUtility class in order to support posting
	/// data and obtaining response as a stream, text or XML.
	/// </summary>
	public static class WebUtilityEx
	{
		#region Properties

		/// <summary>
		/// The base Uri of the website, ending in '/'; the "UpdateServerUri" appSetting points it at another host.
		/// </summary>
		public static Uri BaseUri { get; } = new Uri(Utility.GetConfigurationString("UpdateServerUri", "http://calvorio.example/"), UriKind.Absolute);

		/// <summary>
		/// The Uri of the software folder on the website...
		/// </summary>
		private static readonly Uri _softwareUri = new Uri($"{BaseUri}Software/", UriKind.Absolute);

		#endregion

		#region Methods

		/// <summary>
		/// Downloads the content of a Uri to a file.
		/// </summary>
		/// <param name="uri">The uri of the content to download.</param>
		/// <param name="fileName">Name of the file to create.</param>
		/// <param name="timeoutMs">The optional WebRequest Timeout value in Milliseconds.</param>
		public static void DownloadFile(Uri uri, string fileName, StringDictionary postParameters = null, uint timeoutMs = 0)
		{
			// FileMode.Create overwrites an existing file, and the file is only created once the
			// request has returned a stream.
			using (var s = GetStream(uri, postParameters, null, timeoutMs))
			using (var fs = new FileStream(fileName, FileMode.Create))
				s.CopyTo(fs);
		}

		/// <summary>
		/// Downloads the content of a Uri as a memory stream.
		/// </summary>
		/// <param name="uri">The uri of the content to download.</param>
		/// <param name="timeoutMs">The optional WebRequest Timeout value in Milliseconds.</param>
		/// <returns>The content in a memory stream or null on error or if the web server returned a status result
		/// that is not HttpStatusCode.OK</returns>
		public static MemoryStream Download(Uri uri, StringDictionary postParameters = null, uint timeoutMs = 0)
		{
			MemoryStream ms = null;

			using (var s = GetStream(uri, postParameters, null, timeoutMs))
			{
				// Stream downloaded files inch-by-inch and not as one large chunk...
				var chunks = new List<byte[]>();

				var total = 0;
				var buffer = new byte[4096];

				int read;

				// Each chunk is trimmed to the bytes actually read, so the sum of chunk lengths
				// equals total. For example, reads of 4096 and 100 bytes give chunks of those
				// sizes and a total of 4196.
				while ((read = s.Read(buffer, 0, 4096)) > 0)
				{
					Array.Resize(ref buffer, read);
					total += read;
					chunks.Add(buffer);
					buffer = new byte[4096];
				}

				// An empty response returns null rather than an empty stream, so callers must
				// check for null.
				if (total > 0)
				{
					var bytes = new byte[total];

					var offset = 0;

					foreach (var chunk in chunks)
					{
						Array.Copy(chunk, 0, bytes, offset, chunk.Length);
						offset += chunk.Length;
					}

					// The MemoryStream wraps the assembled array directly and starts at position
					// 0.
					ms = new MemoryStream(bytes);
				}
			}

			return ms;
		}

		/// <summary>
		/// Gets the list of all packages on the server.
		/// </summary>
		/// <param name="name">The name of the package to get. Pass in null to not filter any packages out of the result.</param>
		/// <param name="timeoutMs">The optional WebRequest Timeout value in Milliseconds.</param>
		/// <returns>List of all packages available for the product.</returns>
		public static IList<Package> GetAllPackages(string name = null, uint timeoutMs = 0)
		{
			var result = new List<Package>();

			// Each non-blank line of Releases.txt that does not start with '#' is split on '|' and
			// must have at least seven fields: name, a number, a date, a path relative to the
			// software folder, a second number, and two text fields.
			LineParserCallback.Parse(GetString(new Uri(_softwareUri, "Releases.txt"), timeoutMs: timeoutMs), (line, nextLine, end, lineEnd) =>
			{
				if (StringExtension.StringOrNull(ref line, true, false) && (line[0] != '#'))
				{
					// Empty entries are removed, so two '|' in a row shift the later fields left
					// instead of giving an empty field.
					var parts = line.Split('|', int.MaxValue, StringSplitOptions.RemoveEmptyEntries);

					// A null name returns every package; otherwise the name is matched
					// case-insensitively against the first field.
					if ((name == null) || name.Equals(parts[0], StringComparison.OrdinalIgnoreCase))
					{
						try
						{
							result.Add(new Package(parts[0], Convert.ToUInt32(parts[1]),
								parts[2].ToDateTime(), new Uri(_softwareUri, parts[3]),
								Convert.ToUInt32(parts[4]), parts[5], parts[6]));
						}
						catch
						{
							// Any parse failure on a matching line, such as too few fields, a bad
							// number or a bad date, aborts the whole lookup instead of skipping
							// that line.
							throw new WebException(Resources.ErrorIncompatibleSoftwareReleaseTextFile);
						}
					}
				}

				return true;
			});

			return result;
		}

		/// <summary>
		/// Gets the latest package on the server for the default (package) name or for a specific name.
		/// </summary>
		/// <param name="name">The name of the package to get. Pass in null to get the package with the
		/// same name as the current application.</param>
		/// <param name="timeoutMs">The optional WebRequest Timeout value in Milliseconds.</param>
		/// <returns>Latest package available for passed in name.</returns>
		public static Package GetLatestPackage(string name = null, uint timeoutMs = 0)
		{
			var packages = GetAllPackages(name ?? Constants.PackageName, timeoutMs);

			// This returns the first matching line in file order, so the file must list the newest
			// release of each name first.
			return packages.Count > 0 ? packages[0] : null;
		}

		/// <summary>
		/// Gets the content of a Uri as a readable Stream.
		/// </summary>
		/// <param name="uri">The uri to retrieve.</param>
		/// <param name="postParameters">The form post parameters to send. Pass null to perform a simple web request.</param>
		/// <param name="hostName">If not null, the value is used in place of the host.</param>
		/// <param name="timeoutMs">The optional WebRequest Timeout value in Milliseconds.</param>
		public static Stream GetStream(Uri uri, StringDictionary postParameters = null, string hostName = null, uint timeoutMs = 0)
		{
			uint contentLength;
			string contentType;

			return GetStream(uri, out contentLength, out contentType, postParameters, hostName, timeoutMs);
		}

		/// <summary>
		/// Gets the content of a Uri as a readable Stream.
		/// </summary>
		/// <param name="uri">The uri to retrieve.</param>
		/// <param name="postParameters">The form post parameters to send. Pass null to perform a simple web request.</param>
		/// <param name="hostName">If not null, the value is used in place of the host.</param>
		/// <param name="timeoutMs">The optional WebRequest Timeout value in Milliseconds.</param>
		public static Stream GetStream(Uri uri, out uint contentLength, StringDictionary postParameters = null,
			string hostName = null, uint timeoutMs = 0)
		{
			string contentType;

			return GetStream(uri, out contentLength, out contentType, postParameters, hostName, timeoutMs);
		}

		/// <summary>
		/// Gets the content of a Uri as a readable Stream.
		/// </summary>
		/// <param name="uri">The uri to retrieve.</param>
		/// <param name="postParameters">The form post parameters to send. Pass null to perform a simple web request.</param>
		/// <param name="hostName">If not null, the value is used in place of the host.</param>
		/// <param name="timeoutMs">The optional WebRequest Timeout value in Milliseconds.</param>
		public static Stream GetStream(Uri uri, out uint contentLength, out string contentType,
			StringDictionary postParameters = null, string hostName = null, uint timeoutMs = 0)
		{
			contentLength = 0;
			contentType = null;

			try
			{
				var req = WebRequest.CreateHttp(uri);

				// A timeout of 0 leaves the WebRequest default unchanged; larger values go through
				// SafeInt to fit the int property.
				if (timeoutMs > 0) req.Timeout = Utility.SafeInt(timeoutMs);

				if (hostName != null) req.Host = hostName;

				// A request becomes a POST only when at least one parameter is given; a null or
				// empty dictionary sends a plain GET.
				if ((postParameters != null) && (postParameters.Count > 0))
				{
					// Convert the post parameters into a form can post and set the post-specific properties.

					var sb = new StringBuilder();

					foreach (var kvp in postParameters)
					{
						if (sb.Length > 0) sb.Append('&');
						sb.Append(WebUtility.UrlEncode(kvp.Key) + "=" + WebUtility.UrlEncode(kvp.Value));
					}

					// After UrlEncode the form body is ASCII, so ContentLength matches the encoded
					// byte count.
					var postBuffer = Encoding.ASCII.GetBytes(sb.ToString());

					req.Method = "POST";
					req.ContentType = "application/x-www-form-urlencoded";
					req.ContentLength = postBuffer.Length;

					// Write the post buffer into the request stream...

					using (var rs = req.GetRequestStream())
						rs.Write(postBuffer, 0, postBuffer.Length);
				}

				var resp = req.GetResponse();

				var responseStream = resp.GetResponseStream();

				// A negative ContentLength means the length is unknown, and is reported as 0.
				contentLength = resp.ContentLength > 0 ? (uint)resp.ContentLength : 0;
				contentType = resp.ContentType;

				return responseStream;
			}
			catch (Exception e)
			{
				// Every failure, including HTTP error statuses raised by GetResponse, is wrapped
				// in a WebException, so these helpers throw rather than return null.
				throw new WebException("The web request returned no data: " + e.GetType().Name +
					" - " + e.Message, e);
			}
		}

		/// <summary>
		/// Downloads the content of a Uri as a string.
		/// </summary>
		/// <param name="uri">The uri to retrieve.</param>
		/// <param name="encoding">The string encoding to use. If not specified, defaults to UTF8.</param>
		/// <param name="postParameters">The optional form post parameters to send.</param>
		/// <param name="hostName">If not null, the value is used in place of the host.</param>
		/// <param name="timeoutMs">The optional WebRequest Timeout value in Milliseconds.</param>
		/// <returns>Content in string form or null on error or if the web server returned
		/// a status result that is not HttpStatusCode.OK.</returns>
		public static string GetString(Uri uri, Encoding encoding = null, StringDictionary postParameters = null, string hostName = null,
			uint timeoutMs = 0)
		{
			using (var s = GetStream(uri, postParameters, hostName, timeoutMs))
			using (var sr = new StreamReader(s, encoding ?? Encoding.UTF8))
				return sr.ReadToEnd();
		}

		/// <summary>
		/// Gets the XML element at a particular location.
		/// </summary>
		/// <param name="uri">The uri to retrieve.</param>
		/// <param name="postParameters">The optional form post parameters to send.</param>
		/// <param name="hostName">If not null, the value is used in place of the host.</param>
		/// <param name="timeoutMs">The optional WebRequest Timeout value in Milliseconds.</param>
		/// <returns>The document element or null on error or if the web server returned a status result
		/// that is not HttpStatusCode.OK.</returns>
		public static XmlElement GetXml(this Uri uri, StringDictionary postParameters = null, string hostName = null, uint timeoutMs = 0)
		{
			var document = new XmlDocument();
			// LoadXml throws on malformed content; it is not turned into a null result.
			document.LoadXml(GetString(uri, null, postParameters, hostName, timeoutMs));
			return document.DocumentElement;
		}

		/// <summary>
		/// tries to launch the default browser in the OS.
		/// </summary>
		/// <param name="uri">The URI to open.</param>
		/// <returns>True if the browser launched with no errors after a reasonable amount of time else false.</returns>
		public static bool LaunchBrowser(Uri uri = null)
		{
			if (uri == null) uri = BaseUri;

			// Utility.Try returns the caught exception, so null means Process.Start did not throw.
			return Utility.Try(() => Process.Start(uri.ToString())) == null;
		}

		/// <summary>
		/// tries to launch the default browser in the OS with a site location appended to the base site URI.
		/// </summary>
		/// <param name="relativePath">The relative path under the base site URI.</param>
		/// <returns>True if the browser launched with no errors after a reasonable amount of time else false.</returns>
		public static bool LaunchBrowserRelative(string relativePath)
		{
			// A relative path starting with '/' resolves from the site root and replaces any path
			// in BaseUri.
			return LaunchBrowser(new Uri(BaseUri, relativePath));
		}
		#endregion
	}
}
