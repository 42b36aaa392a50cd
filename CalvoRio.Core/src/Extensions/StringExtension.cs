using System;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using CalvoRio.Core.Logging;
using CalvoRio.Core.Strings;

namespace CalvoRio.Core.Extensions
{
	/// <summary>
	/// A static class to hold string extension methods
	/// </summary>
	public static class StringExtension
	{
		#region Before and After

		/// <summary>
		/// Returns the portion of a string after the StartTag string. Case senstive by default. Example: EverythingAfterThisWord("hello world").After("hello") == " world"
		/// </summary>
		/// <param name="s">The string to search</param>
		/// <param name="startTag">The tag to search for, after that point will be returned.</param>
		/// <param name="trim">Should result be trimmed?</param>
		/// <param name="ignoreCase">Should case be ignored?</param>
		/// <returns>A portion of s that is after strat tag, or null if tag is not found.</returns>
		public static string After(this string s, string startTag, bool trim = true, bool ignoreCase = false)
		{
			return Between(s, startTag, null, trim, ignoreCase);
		}

		/// <summary>
		/// Returns the portion of a string before the EndTag string. Case senstive by default. Example: EverythingBeforeThisWord("bye world").Before("world") == "bye"
		/// </summary>
		/// <param name="s">The string to search</param>
		/// <param name="endTag">The tag to search for, everything before will be returned.</param>
		/// <param name="trim">Should result be trimmed?</param>
		/// <param name="ignoreCase">Should case be ignored?</param>
		/// <returns>A portion of s that is before End Tag, or null if tag is not found.</returns>
		public static string Before(this string s, string endTag, bool trim = true, bool ignoreCase = false)
		{
			return Between(s, null, endTag, trim, ignoreCase);
		}

		/// <summary>
		/// Returns the portion of a string between the Start and End Tags string. Case senstive by default.
		/// </summary>
		/// <param name="s">The string to be searched</param>
		/// <param name="startTag">Searched for string, everything before this will be removed</param>
		/// <param name="endTag">Searched for string, everything before this will be removed</param>
		/// <param name="trim">Trim the resulting string?</param>
		/// <param name="ignoreCase">Should case be ignored?</param>
		/// <returns>A portion of s that is after start tag and before end tag or null if either tag is not found</returns>
		public static string Between(this string s, string startTag, string endTag = null, bool trim = true, bool ignoreCase = false)
		{
			return Between(s, startTag, endTag, trim, out int start, out int end, ignoreCase);
		}

		/// <param name="s">The string to be searched</param>
		/// <param name="startTag">Searched for string, everything before this will be removed</param>
		/// <param name="endTag">Searched for string, everything before this will be removed</param>
		/// <param name="trim">Trim the resulting string?</param>
		/// <param name="start">Index start position</param>
		/// <param name="end">Index end position</param>
		/// <param name="ignoreCase">Should case be ignored?</param>
		/// <returns>A portion of s that is after start tag and before end tag or null if either tag is not found</returns>
		public static string Between(this string s, string startTag, string endTag, bool trim, out int start, out int end, bool ignoreCase = false)
		{
			return Between(s, startTag, endTag, trim, out start, out end, false, out _, ignoreCase);
		}

		/// <summary>
		/// Returns the portion of a string between the Start and End Tags string. Case senstive by default. And returns the index of start positon
		/// </summary>
		/// <param name="s">The string to be searched</param>
		/// <param name="startTag">Searched for string, everything before this will be removed</param>
		/// <param name="endTag">Searched for string, everything before this will be removed</param>
		/// <param name="trim">Trim the resulting string?</param>
		/// <param name="start">Index start position</param>
		/// <param name="end">Index end position</param>
		/// <param name="ignoreCase">Should case be ignored?</param>
		/// <param name="removeFromOriginalString">Remove the string from the original string?</param>
		/// <param name="removedFromOriginalString">The string that was removed from the original string</param>
		/// <returns>A portion of s that is after start tag and before end tag or null if either tag is not found</returns>
		public static string Between(this string s, string startTag, string endTag, bool trim, out int start, out int end,
			bool removeFromOriginalString, out string removedFromOriginalString, bool ignoreCase = false)
		{
			end = -1;
			removedFromOriginalString = null;
			string result = null;
			StringComparison comparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;

			// A null or empty start tag means "from the beginning of the string"; this is how
			// Before() works. The search honours ignoreCase and uses the current culture.
			start = string.IsNullOrEmpty(startTag) ? 0 : s.IndexOf(startTag, comparison);

			if (start > -1)
			{
				// When startTag is null or empty, start is 0, so the content begins at index 0;
				// otherwise it begins just past the start tag.
				int beginIndex = start + startTag?.Length ?? 0;
				// A null or empty end tag means "to the end of the string"; this is how After()
				// works. The end tag is searched only from beginIndex on, so it cannot match
				// inside or before the start tag.
				end = string.IsNullOrEmpty(endTag) ? s.Length : s.IndexOf(endTag, beginIndex, comparison);

				// The test is strictly greater than, so a tag pair with nothing between it ("<>"
				// style) returns null rather than an empty string. A missing end tag (-1) also
				// lands in the else branch.
				if (end > beginIndex)
				{
					result = s.Substring(beginIndex, end - beginIndex);

					if (trim)
					{
						// Trimming can turn whitespace-only content into null, so the result may
						// be null even when both tags were found.
						StringOrNull(ref result, true, false);
					}

					// The removed text is what remains once the tags and the content between them
					// are cut out. For example, with s = "a[x]b" and tags "[" and "]", the result
					// is "x" and the remainder is "ab".
					if (removeFromOriginalString)
					{
						if (start > 0)
						{
							removedFromOriginalString = s.Substring(0, start);
						}

						// end equals s.Length only when no end tag was given, and then there is no
						// tail to keep.
						if (end < s.Length)
						{
							removedFromOriginalString += s.Substring(end + (endTag?.Length ?? 0));
						}

						// When the tags spanned the whole string, the remainder is reported as
						// null, not as an empty string.
						if (string.IsNullOrEmpty(removedFromOriginalString))
						{
							removedFromOriginalString = null;
						}
					}
				}
				else
				{
					// An empty or missing match always reports end as -1, whatever the end-tag
					// search returned.
					end = -1;
				}
			}

			return result;
		}

		#endregion

		/// <summary>
		/// Throws an exception if the has isn't an exact hash length
		/// </summary>
		/// <param name="s"></param>
		public static void CheckHash(this string s)
		{
			// Null passes this check; only a non-null string of the wrong length throws.
			if (s != null && s.Length != 64)
			{
				throw new ArgumentException("Hash's must be exactly 64 characters in length, and should be generated by the string.ToHash() method.", nameof(s));
			}
		}

		/// <summary>
		/// Trims, sets to null if empty string, then checks not null and throws ArgumentNullException if there's no value
		/// </summary>
		/// <param name="s"></param>
		/// <param name="trim"></param>
		/// <param name="throwException"></param>
		/// <returns>The string itself</returns>
		public static string CheckNotEmpty(this string s, bool trim = true, bool throwException = true)
		{
			StringOrNull(ref s, trim, throwException);
			return s;
		}

		/// <summary>
		/// Checks that the string's length is exactly 32
		/// </summary>
		/// <param name="s"></param>
		/// <exception cref="ArgumentException">Throws an exception if the string is not null and not exactly 32 characters long</exception>
		/// <returns>The string being tested</returns>
		public static string CheckUniqueId(this string s)
		{
			// Null passes this check, as in CheckHash.
			if (s != null && s.Length != 32)
			{
				throw new ArgumentException("Unique ID's must be exactly 32 characters in length, and should be generated by the Utility.CreateUniqueID() method.", nameof(s));
			}
			return s;
		}

		/// <summary>Returns true if the given string contains any of the characters in the given string.</summary>
		public static bool ContainsAny(this string s, string characters)
		{
			return s.IndexOfAny(characters.ToCharArray()) > -1;
		}

		/// <summary>
		/// Returns the number of occurrences of the given character within the given string.
		/// </summary>
		/// <param name="s">The string to search.</param>
		/// <param name="c">The character to look for.</param>
		/// <returns>The number of occurrences of c.</returns>
		/// <example>
		/// int count = "these,are,sample,words".CountCharacters(','); // count = 3
		/// </example>
		public static int CountCharacters(this string s, char c)
		{
			int count = 0;

			foreach (char character in s)
			{
				if (character == c)
				{
					count += 1;
				}
			}

			return count;
		}

		/// <summary>Creates a new 32 character Guid string in all lower case with all dashes removed.</summary>
		public static string CreateUniqueId()
		{
			// Removing the dashes leaves 32 hex characters, the length that CheckUniqueId
			// requires.
			return Guid.NewGuid().ToString().Replace("-", "").ToLower();
		}

		/// <summary>Appends a string to the given string if it doesn't already end with the given string.EndWith("one.txt", ".txt") == "one.txt", EndWith("two", ".txt") == "two.text"</summary>
		///<param name="s">The string that should end with the give string</param>
		///<param name="endWith">The string that the given string should end with</param>
		///<param name="comparison">The type of string comparison to be used, Ordinal by default</param>
		///<returns>The given string with the appended string, only if the given string didn't already end with the appended string</returns>
		public static string EndWith(this string s, string endWith, StringComparison comparison = StringComparison.Ordinal)
		{
			if (string.IsNullOrEmpty(s))
			{
				// A null or empty input returns endWith itself, which may also be null.
				s = endWith;
			}
			else
			{
				if (!s.EndsWith(endWith, comparison))
				{
					s += endWith;
				}
			}

			return s;
		}

		/// <summary>
		/// Converts the given string's value to the specified enumeration type.  Case insensitive by default.
		/// </summary>
		/// <typeparam name="T">The enumeration type to convert the given string to</typeparam>
		/// <param name="enumValue">The string to convert to an equivilent enumeration value (removes any dashes first)</param>
		/// <param name="defaultValue">The default value to return if the string is null, empty or invalid</param>
		/// <param name="throwException">If this is true and the enum value in the string is not valid, then an exception will be thrown.  defaultValue is not returned, the exception is.</param>
		/// <returns>Returns the enum value for the given string value.  Using a string for the defaultValue parm ensures that a null value is never returned.</returns>
		public static T FindEnumValue<T>(this string enumValue, T defaultValue = default, bool throwException = false)
		{
			// Dashes are removed so that dashed text can match an enum name without dashes. A null
			// string throws here. Enum.Parse also accepts numeric text.
			if (enumValue.IndexOf('-') > -1)
			{
				enumValue = enumValue.Replace("-", null);
			}

			try
			{
				defaultValue = (T)Enum.Parse(typeof(T), enumValue, ignoreCase: true);
			}
			catch (ArgumentException)
			{
				if (throwException)
				{
					throw;
				}
			}

			return defaultValue;
		}

		/// <summary>Converts the LogEventTypes enum named string to an enum value.</summary>
		/// <param name="enumValue">String name of the LogEventTypes enum value</param>
		/// <param name="defaultValue">The LogEventType value if the given string is null or invalid</param>
		/// <returns>The given string converted into an appropriate LogEventTypes enum value.</returns>
		public static LogEventTypes FindEnumValue(this string enumValue, LogEventTypes defaultValue)
		{
			if (StringOrNull(ref enumValue, true, false))
			{
				// These short and long aliases are mapped first, because they are not
				// LogEventTypes member names. Anything else falls through to the general parse.
				switch (enumValue.ToLower())
				{
					case "info":
					case "information":
					case "informational":
						defaultValue = LogEventTypes.Info;
						break;
					case "warn":
					case "warning":
						defaultValue = LogEventTypes.Warning;
						break;
					default:
						defaultValue = FindEnumValue<LogEventTypes>(enumValue, defaultValue, false);
						break;
				}
			}

			return defaultValue;
		}

		/// <summary>
		/// Returns the letters at the end of the string or null if there are none.
		/// </summary>
		/// <param name="s">The string to process</param>
		/// <returns></returns>
		public static string GetLastLetters(this string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}

			int i = s.Length - 1;

			for (; i > -1; i--)
			{
				if (!char.IsLetter(s[i]))
				{
					break;
				}
			}

			// When the last character is not a letter there are no trailing letters. For example,
			// "file.mp3" gives null and "file.txt" gives "txt".
			if (i >= (s.Length - 1))
			{
				return null;
			}

			return s.Substring(i + 1);
		}

		/// <summary>Returns all the letters found in the given string</summary>
		/// <returns>A string containing all the letters found in the string processed or null if no letters were found.</returns>
		public static string GetLetters(this string s, uint startingIndex = 0, bool stopAtFirstNonLetter = false)
		{
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}

			StringBuilder builder = new StringBuilder();

			foreach (char c in s)
			{
				// startingIndex counts characters skipped from the start, not letters.
				if (startingIndex > 0)
				{
					startingIndex--;
				}
				else if (char.IsLetter(c))
				{
					builder.Append(c);
				}
				else if (stopAtFirstNonLetter)
				{
					break;
				}
			}

			if (builder.Length > 0)
			{
				return builder.ToString();
			}

			return null;
		}

		/// <summary>Returns all the numbers found in the given string</summary>
		/// <param name="s">The string to process</param>
		/// <param name="startingIndex">The starting point to look for numbers in the string</param>
		/// <param name="allowDecimal">Only the first decimal point found is allowed for the each number returned.</param>
		/// <param name="stopAtFirstNonNumber">Stop looking for numbers once the first non number character has been found</param>
		/// <returns>A string containing all the numbers found in the string processed or null if no numbers were found.</returns>
		public static string GetNumbers(this string s, uint startingIndex = 0, bool allowDecimal = false, bool stopAtFirstNonNumber = false)
		{
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}

			StringBuilder builder = new StringBuilder();

			foreach (char c in s)
			{
				if (startingIndex > 0)
				{
					startingIndex -= 1;
					continue;
				}

				// The decimal allowance is used up by the first dot in the whole string, not per
				// number. For example, "a1.2.3" gives "1.23".
				if (c == '.' & allowDecimal)
				{
					builder.Append(c);
					allowDecimal = false;
				}
				else if (char.IsDigit(c))
				{
					builder.Append(c);
				}
				else if (stopAtFirstNonNumber)
				{
					break;
				}
			}

			if (builder.Length > 0)
			{
				return builder.ToString();
			}

			return null;
		}

		/// <summary>
		/// Gets the location of the first set of matched start and end tags -- supports nested tags.
		/// </summary>
		/// <param name="html">The HTML source to process</param>
		/// <param name="tag">The end tag value to locate</param>
		/// <returns>An int[2] { start tag location, end tag location }. If start tag is not found or the closing tag is not found, -1 is returned for both int values</returns>
		public static int[] GetMatchingHtmlStartAndEndTagIndices(this string html, string tag)
		{
			int[] start_end = new int[] { -1, -1 };
			int firstChar = 0;
			string openTag = "<" + tag;

			while (firstChar < html.Length)
			{
				start_end[0] = html.IndexOf(openTag, firstChar, StringComparison.CurrentCultureIgnoreCase);

				//If the tag is not found, we're done
				if (start_end[0] < 0)
				{
					break;
				}

				int startTagLastIndex = start_end[0] + openTag.Length;
				firstChar = startTagLastIndex;

				//If the character following the tag is not part of an appropriate starting tag then exit now and start searching again
				if ((startTagLastIndex < html.Length) && (html[startTagLastIndex] == ' ' || html[startTagLastIndex] == '>' || html[startTagLastIndex] == '\r'
				                                          || html[startTagLastIndex] == '\t' || html[startTagLastIndex] == '\n'))
				{
					//Found the matching opening tag, now match it to the ending tag
					var closeTag = "</" + tag;
					int nesting = 0;
					int? innerStartTagIndex = null;

					int? endTag = null;

					while (firstChar < html.Length && start_end[1] < 0)
					{
						// Each cached index is reused until the loop consumes it. Only the branch
						// that consumes an opener or a closer clears that cache, so the other one
						// is not searched again.
						innerStartTagIndex = innerStartTagIndex ?? html.IndexOf(openTag, firstChar, StringComparison.CurrentCultureIgnoreCase);
						endTag = endTag ?? html.IndexOf(closeTag, firstChar, StringComparison.CurrentCultureIgnoreCase);

						//If the closing tag is not found at all, stop searching
						if (endTag < 0)
						{
							firstChar = html.Length;
						}
						else if (innerStartTagIndex >= 0 && innerStartTagIndex < endTag)
						{
							//Nested tag found
							nesting++;
							firstChar = innerStartTagIndex.Value + openTag.Length;
							innerStartTagIndex = null;
						}
						else if (nesting > 0)
						{
							//This ending tag closes a nested tag
							nesting--;
							firstChar = endTag.Value + closeTag.Length;
							endTag = null;
						}
						else
						{
							//The closing tag is found
							firstChar = html.Length;
							// The stored end value is the close tag's index plus the length of
							// "</tag" plus one. For "<b>x</b>" with tag "b", that is 5 + 3 + 1 =
							// 9.
							start_end[1] = endTag.Value + closeTag.Length + 1;
						}
					}
				}
			}

			// Any opener without a matching closer makes both indices -1, so callers only need to
			// test one of them.
			if (start_end[1] < 0) //if there was no matching end tag, then neither tags match
			{
				start_end[0] = -1;
			}

			return start_end;
		}

		/// <summary>Returns the mime type for an extension.  Does not include scenarios with multiple extensions.  Returns MimeTypes.Unknown if mapping is not found.</summary>
		public static MimeTypes GetMimeType(this string s)
		{
			MimeTypes mimeType = MimeTypes.Unknown;

			// The extension is taken as the trailing letters, so a name ending in a digit always
			// gives Unknown.
			switch (s.GetLastLetters()?.ToLower())
			{
				case "gif":
					mimeType = MimeTypes.ImageGif;
					break;
				case "jpg":
				case "jpeg":
					mimeType = MimeTypes.ImageJpeg;
					break;
				case "png":
					mimeType = MimeTypes.ImagePng;
					break;
				case "svg":
					mimeType = MimeTypes.ImageSvg;
					break;
				case "css":
					mimeType = MimeTypes.TextCss;
					break;
				case "htm":
				case "html":
					mimeType = MimeTypes.TextHtml;
					break;
				case "js":
					mimeType = MimeTypes.TextJavaScript;
					break;
				case "json":
					mimeType = MimeTypes.TextJson;
					break;
				case "plain":
				case "txt":
					mimeType = MimeTypes.TextPlain;
					break;
				case "xml":
					mimeType = MimeTypes.TextXml;
					break;
			}

			return mimeType;
		}

		/// <summary>
		/// Returns the string with spaces between each word, distinguished as lower to upper casing, by default first letter will be uppered cased
		/// </summary>
		/// <param name="s"></param>
		/// <param name="firstIsUpperCase">If true, the first non-space character will always be uppered cased.</param>
		/// <returns></returns>
		public static string GetSpaced(this string s, bool firstIsUpperCase = true)
		{
			StringBuilder builder = new StringBuilder();
			int length = s.Length;
			bool lastWasLower = false;

			for (int x = 0; x < length; x++)
			{
				char c = s[x];

				// A space goes in only where a lower-case letter is followed by an upper-case one,
				// so "helloWorld" becomes "Hello World". A run of capitals such as "ABc" is not
				// split.
				if ((x == 0 & firstIsUpperCase) || (lastWasLower && char.IsUpper(c)))
				{
					if (x > 0)
					{
						builder.Append(' ');
					}

					c = char.ToUpper(c);
				}

				builder.Append(c);
				lastWasLower = char.IsLower(c);
			}

			return builder.ToString();
		}

		/// <summary>Determines if the string contains any white space.</summary>
		/// <param name="s">The string to process</param>
		/// <returns>True if the string contains any white space.</returns>
		public static bool HasWhiteSpace(this string s)
		{
			bool hasWhiteSpace = false;

			foreach (char c in s)
			{
				if (char.IsWhiteSpace(c))
				{
					hasWhiteSpace = true;
					break;
				}
			}

			return hasWhiteSpace;
		}

		/// <summary>Locates all indices of the specified character in the given string.  Similar to IndexOf() except that it does not return the first occurrence only.</summary>
		/// <param name="s">The string to search.</param>
		/// <param name="c">The character to search for.</param>
		/// <returns>A list of indices where the specified character was found.</returns>
		/// <example>
		///  List&lt;int&gt; indices = "these,are,sample,words".IndexOfCharacters(','); // indices.Count = 3
		///  The three positions would be 5, 9 and 16
		///  </example>
		public static System.Collections.Generic.List<int> IndexOfCharacters(this string s, char c)
		{
			System.Collections.Generic.List<int> indices = null;
			int count = s.CountCharacters(c);

			if (count > 0)
			{
				indices = new System.Collections.Generic.List<int>(count);
				int length = s.Length;

				for (int x = 0; x < length; x += 1)
				{
					if (s[x] == c)
					{
						indices.Add(x);
					}
				}
			}

			// An empty list is returned when there is no match, so the result is never null.
			return indices ?? new System.Collections.Generic.List<int>();
		}

		/// <summary>Determines if the string contains only Letters and Digits.  Case sensitive.</summary>
		/// <param name="s">The string to test.</param>
		/// <param name="allowLowerCase">True if lower case characters are allowed</param>
		/// <param name="allowUpperCase">True if upper case characters are allowed</param>
		/// <param name="allowNumbers">True if numbers are allowed</param>
		/// <returns>True if the string contains all the correct characters, false if it does not.</returns>
		private static bool IsAlphaX(this string s, bool allowLowerCase, bool allowUpperCase, bool allowNumbers)
		{
			bool isAlpha = false;

			if ((allowLowerCase | allowUpperCase | allowNumbers) && !string.IsNullOrEmpty(s))
			{
				isAlpha = true;

				foreach (char c in s)
				{
					if (char.IsLower(c))
					{
						isAlpha = allowLowerCase;
					}
					else if (char.IsUpper(c))
					{
						isAlpha = allowUpperCase;
					}
					else if (char.IsNumber(c))
					{
						isAlpha = allowNumbers;
					}
					else
					{
						isAlpha = false;
					}

					if (!isAlpha)
					{
						break;
					}
				}
			}

			return isAlpha;
		}

		/// <summary>
		/// Determines if the string contain only Letters.
		/// </summary>
		/// <param name="s">The string to</param>
		/// <param name="allowLowerCase">True to allow lower case letters</param>
		/// <param name="allowUpperCase">True to allow upper case letters</param>
		/// <returns>True is the string contains only letters</returns>
		public static bool IsAlpha(this string s, bool allowLowerCase = true, bool allowUpperCase = true)
		{
			return IsAlphaX(s, allowLowerCase, allowUpperCase, false);
		}

		/// <summary>Determines if the string contains only Letters and Digits.</summary>
		/// <param name="s">The string to test.</param>
		/// <param name="allowLowerCase">True if lower case characters are allowed</param>
		/// <param name="allowUpperCase">True if upper case characters are allowed</param>
		/// <returns>True if the string contains only letters and numbers.</returns>
		public static bool IsAlphaNumeric(this string s, bool allowLowerCase = true, bool allowUpperCase = true)
		{
			return IsAlphaX(s, allowLowerCase, allowUpperCase, true);
		}

		/// <summary>Returns true if the given string is not true.  Example: "yes".IsFalse() returns false.</summary>
		public static bool IsFalse(this string s)
		{
			return !IsTrue(s);
		}

		/// <summary>Determines if the string passed could be enitre file name</summary>
		private static bool IsLegalFileSystemName(this string pathOrFileName, bool forPath)
		{
			bool isLegal = false;

			if (!string.IsNullOrEmpty(pathOrFileName))
			{
				Validator validator = new Validator
				{
					AllowAll = true
				};

				if (forPath)
				{
					validator.DisallowIllegalPathCharacters();
				}
				else
				{
					validator.DisallowIllegalFileNameCharacters();
				}

				System.Collections.Generic.Dictionary<int, ValidateFailedReasons> errors = validator.GetErrors(pathOrFileName);
				isLegal = errors.Count == 0;
				if (!isLegal)
				{
					isLegal = true;

					foreach (System.Collections.Generic.KeyValuePair<int, ValidateFailedReasons> error in errors)
					{
						switch (error.Value)
						{
							// These failure reasons concern number formatting, not file names, so
							// they do not make a name illegal. Any other reason does.
							case ValidateFailedReasons.DuplicateDecimal:
							case ValidateFailedReasons.NegativeInWrongLocation:
							case ValidateFailedReasons.DuplicateColonNotAllowed:
							case ValidateFailedReasons.ColonNotAllowed:
								break;
							default:
								isLegal = false;
								break;
						}

						if (!isLegal)
						{
							break;
						}
					}
				}
			}

			return isLegal;
		}

		/// <summary>Determines if the string could be a complete file name that is legal on the file system.</summary>
		/// <param name="fileName">The string to test</param>
		/// <returns>True if the string is legal to use as a file name on a file system.</returns>
		public static bool IsLegalFileName(this string fileName)
		{
			bool isLegal = false;

			// Names that start or end with a dot, or that contain "..", are rejected before any
			// character check is made.
			if (!string.IsNullOrEmpty(fileName) && !fileName.StartsWith(".") && !fileName.EndsWith(".") && !fileName.Contains(".."))
			{
				isLegal = fileName.IsLegalFileSystemName(false);
			}

			return isLegal;
		}

		/// <summary>Determines if the string could be partial or complete file system path that is legal on the file system.</summary>
		/// <param name="path">The string to test</param>
		/// <returns>True if the string is legal to use as a file name on a file system.</returns>
		public static bool IsLegalFilePath(this string path)
		{
			return path.IsLegalFileSystemName(true);
		}

		/// <summary>
		/// Determines if the string contains only Numeric Digits
		/// </summary>
		/// <param name="s">The string to test</param>
		/// <returns>True if the string contains only digits.</returns>
		public static bool IsNumeric(this string s, bool allowNegative = false, bool allowDecimal = false, bool allowZeroInFirstPosition = false)
		{
			// Only this exact combination (no sign, no decimal, leading zeros allowed) skips the
			// Validator. It then accepts any run of char.IsNumber characters.
			if (!allowNegative && !allowDecimal && allowZeroInFirstPosition)
			{
				return s.IsAlphaX(false, false, true);
			}

			if (string.IsNullOrEmpty(s))
			{
				return false;
			}

			Validator validator = new Validator
			{
				AllowDecimalNumbers = allowDecimal,
				AllowNegativeNumbers = allowNegative,
				AllowNumbers = true,
				AllowZeroInFirstPosition = allowZeroInFirstPosition
			};

			return validator.IsValid(s, true, true);
		}

		/// <summary>
		/// Determines if a string is quoted
		/// </summary>
		/// <param name="s">The string to check</param>
		/// <returns>True if the string is qooted</returns>
		public static bool IsQuoted(this string s)
		{
			if (s == null)
			{
				return false;
			}

			int x = s.Length;
			return x > 1 && s[0].IsQuote(false) && s[x - 1].IsQuote(false);
		}

		/// <summary>
		/// Determines if a string is quoted
		/// </summary>
		/// <param name="s">The string to check</param>
		/// <param name="unquoted">The unquoted string if it is quoted</param>
		/// <returns>True if the string is qooted</returns>
		public static bool IsQuoted(this string s, out string unquoted)
		{
			unquoted = null;
			bool isQuoted = s.IsQuoted();

			// A string that is only two quote characters counts as quoted, but unquoted stays
			// null.
			if (isQuoted && s.Length > 2)
			{
				unquoted = s.Substring(1, s.Length - 2);
			}

			return isQuoted;
		}

		/// <summary>
		/// Returns true if the given string's value is equivalent to true in some form (1, on, t, true, y or yes; case insensitive)
		/// </summary>
		public static bool IsTrue(this string s)
		{
			bool result = false;

			if (!string.IsNullOrEmpty(s))
			{
				var lower = s.ToLower();

				// The test is on the lower-cased exact value, so surrounding spaces make it false.
				if (lower == "1" || lower == "on" || lower == "t" || lower == "true" || lower == "y" || lower == "yes")
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>Indicates whether the string contains Unicode characters.</summary>
		/// <param name="s">The string to test</param>
		/// <returns>True if any characters are greater than 127; false if it's not a string or is less than 128.</returns>
		public static bool IsUnicode(this string s)
		{
			bool isUnicode = false;

			if (!string.IsNullOrEmpty(s))
			{
				foreach (char c in s)
				{
					// Any character above 127 counts, so accented letters in the Latin range are
					// included.
					if (c > 127)
					{
						isUnicode = true;
						break;
					}
				}
			}

			return isUnicode;
		}

		/// <summary>
		/// Returns a MailAddress if the address is a valid email address.  Null otherwise.
		/// </summary>
		public static MailAddress IsValidEmailAddress(this string s)
		{
			MailAddress address = null;

			// The '@' must come after at least one character before MailAddress is tried. A parse
			// failure returns null.
			if (s != null && s.IndexOf('@') > 0)
			{
				try
				{
					address = new MailAddress(s);
				}
				catch (FormatException)
				{
					// Ignore exception.
				}
			}

			return address;
		}

		/// <summary>
		/// Determines if a string contains white space characters only
		/// </summary>
		/// <param name="s">The string to test</param>
		/// <param name="start">Optional start position</param>
		/// <param name="length">Optional length of characters from start position to test</param>
		/// <returns>True if all characters are white space characters else false</returns>
		public static bool IsWhiteSpace(this string s, int start = 0, int length = 0)
		{
			if (s == null)
			{
				return false;
			}

			bool whiteSpace = false;

			int len = s.Length;

			if (len > 0)
			{
				if (start < 0)
				{
					start = 0;
				}

				// A length below 1 means "to the end of the string". A start past the end gives a
				// length of zero or less, and the result is false.
				if (length < 1)
				{
					length = len - start;
				}
				else
				{
					length = Math.Min(length, len - start);
				}

				if (length > 0)
				{
					int end = start + length;

					for (int j = start; j < end; j++)
					{
						whiteSpace = char.IsWhiteSpace(s[j]);

						if (!whiteSpace)
						{
							break;
						}
					}
				}
			}

			return whiteSpace;
		}

		/// <summary>
		/// Determines if a string is wrapped by angle brackets
		/// </summary>
		/// <param name="s">The string to check</param>
		/// <returns>True if the string is wrapped</returns>
		public static bool IsWrapped(this string s)
		{
			if (s == null)
			{
				return false;
			}

			int x = s.Length;
			return x > 1 && s[0] == '<' && s[x - 1] == '>';
		}

		/// <summary>
		/// Determines if a string is wrapped by angle brackets
		/// </summary>
		/// <param name="s">The string to test</param>
		/// <param name="unwrapped">The string without the wrapping angle brackets</param>
		/// <returns>True if the string is wrapped</returns>
		public static bool IsWrapped(this string s, out string unwrapped)
		{
			unwrapped = null;
			bool isWrapped = s.IsWrapped();

			// "<>" counts as wrapped, but unwrapped stays null.
			if (isWrapped && s.Length > 2)
			{
				unwrapped = s.Substring(1, s.Length - 2);
			}

			return isWrapped;
		}

		/// <summary>
		/// Returns the string wrapped by the given element name, or the empty element version if the string is empty.
		/// </summary>
		/// <param name="s"></param>
		/// <param name="elementName"></param>
		/// <returns></returns>
		public static string MakeElement(this string s, string elementName)
		{
			// Blank content always gives the self-closing form, even when elementName is blank.
			return string.IsNullOrWhiteSpace(s)
				? $"<{elementName}/>"
				: string.IsNullOrWhiteSpace(elementName)
					? s
					: $"<{elementName}>{s}</{elementName}>";
		}

		/// <summary>
		/// Removes the given string from the end of the given string for as long as it ends with it. NotEndWith("one.txt...", ".") == "one.txt"
		/// </summary>
		///<param name="s">The string that should not end with the give string</param>
		///<param name="notEndWith">The string that the given string should not end with</param>
		///<param name="comparison">The type of string comparison to be used, Ordinal by default</param>
		///<returns>The given string without the given string at its end, or null</returns>
		public static string NotEndWith(this string s, string notEndWith, StringComparison comparison = StringComparison.Ordinal)
		{
			if (!string.IsNullOrEmpty(s))
			{
				if (!string.IsNullOrEmpty(notEndWith))
				{
					int end = notEndWith.Length;

					// Repeated endings are all removed. For example, "a..." with "." gives "a".
					while (s.EndsWith(notEndWith, comparison))
					{
						s = s.Substring(0, s.Length - end);
					}

					if (s.Length == 0)
					{
						s = null;
					}
				}
			}
			else
			{
				s = null;
			}

			return s;
		}

		/// <summary>Trims the beginning of a string if it starts with the given string. NotStartsWith("!@#one.txt", "!@#") == "one.txt"</summary>
		/// <param name="s">The string that should not start with the give string</param>
		/// <param name="notStartWith">The string that the given string should not start with</param>
		/// <param name="comparison">The type of string comparison to be used, Ordinal by default</param>
		/// <returns>The given string without the given string at the match, or null</returns>
		public static string NotStartWith(this string s, string notStartWith, StringComparison comparison = StringComparison.Ordinal)
		{
			if (!string.IsNullOrEmpty(s))
			{
				if (!string.IsNullOrEmpty(notStartWith))
				{
					int length = notStartWith.Length;

					// Repeated prefixes are all removed, the same way NotEndWith removes repeated
					// endings.
					while (s.StartsWith(notStartWith, comparison))
					{
						s = s.Substring(length);
					}

					// A string made entirely of the prefix becomes null rather than empty.
					if (s.Length == 0)
					{
						s = null;
					}
				}
			}
			else
			{
				s = null;
			}

			return s;
		}

		/// <summary>
		/// Quotes a string
		/// </summary>
		/// <param name="s">The string to quote</param>
		/// <returns></returns>
		public static string Quote(this string s)
		{
			//Will return the same string if it is already quoted.
			//Will return a quoted string if there is leading and/or trailing white space.
			return s.IsQuoted() ? s : $"\"{s}\"";
		}

		/// <summary>
		/// Remove all CrLf pair character (i.e. Environment.NewLine) and whitespace that follows it
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static string RemoveCrLfAndTrailingWhiteSpace(this string s)
		{
			StringBuilder builder;
			string returnValue;

			int firstIndex = s.IndexOf(Constants.CrLf, StringComparison.Ordinal);
			if (firstIndex > -1)
			{
				builder = new StringBuilder();
				int lastIndex = 0;

				while (firstIndex > -1)
				{
					if (firstIndex > lastIndex)
					{
						builder.Append(s.Substring(lastIndex, firstIndex - lastIndex));
					}

					// This skips the two characters of the CrLf pair and then every whitespace
					// character after it, including further line breaks.
					lastIndex = firstIndex + Constants.CrLfLength;

					for (; lastIndex < s.Length && char.IsWhiteSpace(s[lastIndex]); lastIndex++)
					{
					}

					firstIndex = s.IndexOf(Constants.CrLf, lastIndex, StringComparison.OrdinalIgnoreCase);

					// The remaining text is appended only once no further pair is found.
					if (firstIndex == -1 && lastIndex < s.Length)
					{
						builder.Append(s.Substring(lastIndex));
					}
				}

				returnValue = builder.ToString();
			}
			else
			{
				returnValue = s;
			}

			return returnValue;
		}

		/// <summary>
		/// Removes all white space characters from the given string.
		/// </summary>
		/// <param name="s">The string to process</param>
		/// <returns>A string without any white space characters</returns>
		public static string RemoveWhiteSpace(this string s)
		{
			// When there is no whitespace, the same instance is returned without being copied.
			if (!s.HasWhiteSpace())
			{
				return s;
			}

			StringBuilder builder = new StringBuilder(s.Length);

			foreach (char c in s)
			{
				if (!char.IsWhiteSpace(c))
				{
					builder.Append(c);
				}
			}

			return builder.ToString();
		}

		/// <summary>Replaces all instances of the given find string with the given replace string.</summary>
		/// <param name="s">The string to search</param>
		/// <param name="find">The string to find</param>
		/// <param name="replace">The string to replace found instances with</param>
		/// <returns>True if a replacement was made</returns>
		public static bool ReplaceEx(ref string s, string find, string replace)
		{
			bool replaced = false;

			if (!string.IsNullOrEmpty(s))
			{
				// When find equals replace, no replacement is reported, because nothing would
				// change.
				if (!string.IsNullOrEmpty(find) && s.Contains(find) && find != replace)
				{
					replaced = true;
					s = s.Replace(find, replace);

					// Replacing every character yields null rather than empty, which matches
					// StringOrNull.
					if (s.Length == 0)
					{
						s = null;
					}
				}
			}
			else
			{
				// Empty input is normalised to null, even though nothing was replaced.
				s = null;
			}

			return replaced;
		}


		/// <summary>Replaces all instances of the given find string with the given replace string.</summary>
		/// <param name="s">The string to search</param>
		/// <param name="find">The string to find</param>
		/// <param name="replace">The string to replace found instances with</param>
		/// <returns>The string with the replacements made</returns>
		public static string ReplaceEx(this string s, string find, string replace)
		{
			return ReplaceEx(s, find, replace, out _);
		}

		/// <summary>Replaces all instances of the given find string with the given replace string.</summary>
		/// <param name="s">The string to search</param>
		/// <param name="find">The string to find</param>
		/// <param name="replace">The string to replace found instances with</param>
		/// <param name="didReplacement">True if a replacement was made</param>
		/// <returns>The string with the replacements made</returns>
		public static string ReplaceEx(this string s, string find, string replace, out bool didReplacement)
		{
			didReplacement = ReplaceEx(ref s, find, replace);
			return s;
		}

		/// <summary>
		/// Returns the index of the first non-whitespace character in a string
		/// </summary>
		/// <param name="s"></param>
		/// <param name="startIndex"></param>
		/// <returns></returns>
		public static int SkipWhiteSpace(this string s, int startIndex = 0)
		{
			int length = s.Length;

			if (length > 0)
			{
				for (; startIndex < length && char.IsWhiteSpace(s[startIndex]); startIndex++)
				{
				}
			}
			else
			{
				// An empty string always returns 0, even when startIndex was larger.
				startIndex = 0;
			}

			return startIndex;
		}

		public static string[] Split(this string s, char c, int count = int.MaxValue, StringSplitOptions splitOptions = StringSplitOptions.None)
		{
			return s.Split(new[] { c }, count, splitOptions);
		}

		public delegate void SplitCallback(int startIndex, int endIndex, bool splitCharacterFound);

		/// <summary>
		/// Calls the given callback once for each string found, indicating whether it was ended by the split character
		/// </summary>
		/// <param name="s"></param>
		/// <param name="find"></param>
		/// <param name="callback"></param>
		public static void Split(this string s, char find, SplitCallback callback)
		{
			int length = s.Length;

			if (length > 0)
			{
				bool hasSplitCharacter = false;
				int startPosition = 0;

				for (int x = 0; x < length; x += 1)
				{
					if (s[x] == find)
					{
						// Consecutive split characters produce no callback for the empty piece
						// between them. For example, "a,,b" with ',' calls back (0,0,true) and
						// then (3,3,false).
						if (x != startPosition)
						{
							hasSplitCharacter = false;
							callback(startPosition, x - 1, true);
						}

						startPosition = x + 1;
					}
					else
					{
						hasSplitCharacter = true;
					}
				}

				// The final piece is reported with false because no split character ended it.
				// Input that ends with the split character gets no trailing callback.
				if (hasSplitCharacter)
				{
					callback(startPosition, length - 1, false);
				}
			}
		}

		/// <summary>Splits a datetime or time string into its parts: year (or hour), month (or minute), day (or second), and Time: milliseconds.</summary>
		/// <param name="s">The string to split.</param>
		/// <param name="forTime">True if this is for getting at time values</param>
		/// <returns>A list of integers containing the date or time elements from the string</returns>
		/// <exception cref="ArgumentNullException">A null string is not valid.</exception>
		/// <exception cref="ArgumentOutOfRangeException">If the string length is 0</exception>
		public static System.Collections.Generic.List<int> SplitDateTime(this string s, bool forTime)
		{
			System.Collections.Generic.List<int> parts = new System.Collections.Generic.List<int>(forTime ? 4 : 3);

			for (int x = 0; x < (forTime ? 4 : 3); x++)
			{
				parts.Add(0);
			}

			string[] dateOrTime = null;
			int lastSpace;
			// An empty string throws here, because index 0 is read before any length check.
			bool isTicks = s[0] == '@';

			// For times, only the text after the last space is used, so a leading date part is
			// ignored.
			if (forTime && (lastSpace = s.LastIndexOf(' ')) > -1)
			{
				s = s.Substring(lastSpace + 1);
			}

			// An '@' prefix keeps only the digits, which are then split by position below.
			if (isTicks)
			{
				var builder = new StringBuilder(s.Length);

				foreach (char c in s)
				{
					if (char.IsDigit(c))
					{
						builder.Append(c);
					}
				}

				s = builder.ToString();
			}
			else
			{
				char[] delims = { ':', '.', '-', '/', '\\', ' ' };
				dateOrTime = s.Split(delims);
			}

			// More than one piece means a delimiter was present. Otherwise the digits are split by
			// fixed width.
			if (dateOrTime != null && dateOrTime.Length > 1)
			{
				parts[0] = dateOrTime[0].ChangeNumericType<int>(true);

				if (dateOrTime.Length > 1 && !string.IsNullOrEmpty(dateOrTime[1]))
				{
					parts[1] = dateOrTime[1].ChangeNumericType<int>(true);
				}

				if (dateOrTime.Length > 2 && !string.IsNullOrEmpty(dateOrTime[2]))
				{
					parts[2] = dateOrTime[2].ChangeNumericType<int>(true);
				}

				if (forTime && dateOrTime.Length > 3)
				{
					parts[3] = dateOrTime[3].ToMilliseconds();
				}
			}
			else if (s.Length > 0)
			{
				int length = s.Length;

				if (forTime)
				{
					// A compact time is read as HHMMSS followed by fractional digits. For example,
					// "143015250" gives 14, 30, 15 and 250 ms.
					parts[0] = length >= 2 ? s.Substring(0, 2).ChangeNumericType<int>(true) : s.ChangeNumericType<int>(true);

					if (length >= 4)
					{
						parts[1] = s.Substring(2, 2).ChangeNumericType<int>(true);
					}
					else if (length == 3)
					{
						parts[1] = s.Substring(2).ChangeNumericType<int>(true);
					}

					if (length >= 6)
					{
						parts[2] = s.Substring(4, 2).ChangeNumericType<int>(true);
					}
					else if (length == 5)
					{
						parts[2] = s.Substring(4).ChangeNumericType<int>(true);
					}

					if (length > 6)
					{
						parts[3] = s.Substring(6).ToMilliseconds();
					}
				}
				else
				{
					// A compact date is read as YYYYMMDD. For example, "12345678" gives 1234, 56
					// and 78. Shorter input fills only the leading parts, and the others stay 0.
					parts[0] = length >= 4 ? s.Substring(0, 4).ChangeNumericType<int>(true) : s.ChangeNumericType<int>(true);

					if (length >= 6)
					{
						parts[1] = s.Substring(4, 2).ChangeNumericType<int>(true);
					}
					else if (length == 5)
					{
						parts[1] = s.Substring(4).ChangeNumericType<int>(true);
					}

					if (length >= 8)
					{
						parts[2] = s.Substring(6, 2).ChangeNumericType<int>(true);
					}
					else if (length == 7)
					{
						parts[2] = s.Substring(6).ChangeNumericType<int>(true);
					}
				}
			}

			return parts;
		}

		/// <summary>
		/// Splits the string into a key and a value at the separator. Returns true if both a key and a value were found.
		/// </summary>
		/// <param name="s"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <param name="separator"></param>
		/// <returns></returns>
		public static bool SplitKeyValue(this string s, out string key, out string value, char separator = '=')
		{
			key = s;
			value = null;

			if (StringOrNull(ref key, true, false))
			{
				int x = s.IndexOf(separator);

				// The separator must not be the first or the last character. For example, "a=b"
				// gives key "a" and value "b", while "=b" and "a=" return false.
				if (x > 0 && x < (s.Length - 1))
				{
					value = s.Substring(x + 1);

					if (StringOrNull(ref value, true, false))
					{
						// The key is narrowed only after a non-empty value is found. Otherwise the
						// key stays as the whole trimmed string.
						key = s.Substring(0, x);
						StringOrNull(ref key, true, false);
					}
				}
			}

			return key != null && value != null;
		}

		/// <summary>Determines if the string begins with whitespace</summary>
		/// <param name="s">The string to check</param>
		public static bool StartsWithWhiteSpace(this string s)
		{
			// An empty string returns false; a null string throws.
			return s.Length > 0 && char.IsWhiteSpace(s[0]);
		}

		/// <summary>
		/// Sets the string value to null if it's only whitespace, set to 0, or just returns left and right trimmed value
		/// </summary>
		/// <param name="s">The string to change</param>
		/// <param name="trimLeft">Trim leading white space</param>
		/// <param name="trimRight">Trim ending white space</param>
		/// <param name="throwException">WIll throw an ArgumentNullException on s if the string finishes null</param>
		/// <returns>True if the reference string is not null when leaving this method.</returns>
		public static bool StringOrNull(ref string s, bool trimLeft, bool trimRight, bool throwException)
		{
			if (s != null)
			{
				int length = s.Length;

				if (length > 0)
				{
					if (trimLeft & trimRight)
					{
						// Trim allocates a new string, so it is called only when an edge character
						// really is whitespace.
						if (char.IsWhiteSpace(s[0]) || (length > 1 && char.IsWhiteSpace(s[length - 1])))
						{
							s = s.Trim();
						}
					}
					else if (trimLeft)
					{
						if (char.IsWhiteSpace(s[0]))
						{
							s = s.TrimStart();
						}
					}
					else if (trimRight)
					{
						if (char.IsWhiteSpace(s[length - 1]))
						{
							s = s.TrimEnd();
						}
					}

					// After trimming, an empty result always becomes null. Callers can therefore
					// test for null alone.
					if (s.Length == 0)
					{
						s = null;
					}
				}
				else
				{
					s = null;
				}
			}

			// CheckNotNull is reached only when s is null and an exception was requested.
			if (s == null & throwException)
			{
				s.CheckNotNull(true, null, null);
			}

			return s != null;
		}

		/// <summary>Sets the string value to the given replacement value if it's only whitespace, null, or has a 0 length</summary>
		/// <param name="s">The string to check</param>
		/// <returns>The replacement string or the current string if it was valid.</returns>
		public static string StringOrUnknown(this string s)
		{
			return string.IsNullOrWhiteSpace(s) ? Constants.Unknown : s;
		}

		/// <summary>
		/// Sets the string value to null if the string is empty, and trims the string
		/// </summary>
		public static bool StringOrNull(ref string s, bool trim = true, bool throwException = false)
		{
			return StringOrNull(ref s, trim, trim, throwException);
		}

		/// <summary>Strips Html from the given string and returns the plain text</summary>
		/// <param name="html">The HTML to strip</param>
		/// <param name="hadHtml">Out paramter that indicates if the string passed had HTML when done</param>
		/// <returns>The HTML stripped string value</returns>
		public static string StripHtml(this string html, out bool hadHtml)
		{
			var replaced = _html.Replace(html, "");

			// Output that is only whitespace becomes null. In that case hadHtml is true for any
			// non-null input.
			if (replaced.IsWhiteSpace())
			{
				replaced = null;
			}

			hadHtml = replaced != html;

			return replaced?.Length > 0 ? replaced : null;
		}

		public static string StripHtml(this string html)
		{
			return html.StripHtml(out _);
		}

		/// <summary>
		/// Converts a String containing a date to a .NET DateTime object. If the format is passed, that format must be used.
		/// </summary>
		/// <param name="s">The string to convert</param>
		/// <param name="format">The format to use to convert the string, pass null to use the internal logic.</param>
		/// <returns>A DateTime object representing the date</returns>
		public static DateTime ToDateTime(this string s, string format = null)
		{
			DateTime dateTime;

			// A plain number is read as seconds past midnight today. For example, "3661" gives
			// 01:01:01 on today's date. Whole days in the value are dropped, because only the
			// hour, minute, second and millisecond parts are used.
			if (format == null && s.IsNumeric(true, true))
			{
				DateTime now = DateTime.Now;
				TimeSpan ts = TimeSpan.FromSeconds(s.ChangeNumericType<double>(true));
				dateTime = new DateTime(now.Year, now.Month, now.Day, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
			}
			else if ((format != null && DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
			         || (DateTime.TryParse(s, out dateTime) && format == null))
			{
				//The string has been handled.
				int lastDot;
				// The fraction after the last dot is read again through ToMilliseconds, so ".5"
				// gives 500 ms and ".25" gives 250 ms. When it works out to zero, the parsed value
				// is kept as it is. Only a dot after the time's last colon starts a fraction, so a
				// date written with dots, such as "05.01.2024", keeps its parsed value.
				if (format == null && (lastDot = s.LastIndexOf('.')) > s.LastIndexOf(':') && s.IndexOf(':') > -1)
				{
					int milliseconds = s.Substring(lastDot + 1).ToMilliseconds();

					if (milliseconds > 0)
					{
						dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, milliseconds);
					}
				}
			}
			else
			{
				// This is the fallback when a format was given but did not match, or when general
				// parsing failed.
				if (!DateTime.TryParse(s, out dateTime))
				{
					var parts = s.SplitDateTime(false);

					if (parts.Exists(part => part != 0))
					{
						// TimeSpan.MaxValue marks "no time part", which ToTimeSpan also returns
						// when it cannot convert.
						TimeSpan ts = TimeSpan.MaxValue;

						// A space after the first character is taken to mean a time follows the
						// date.
						if (s.LastIndexOf(' ') > 0)
						{
							ts = s.ToTimeSpan();
						}

						dateTime = ts != TimeSpan.MaxValue
							? new DateTime(parts[0], parts[1], parts[2], ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds)
							: new DateTime(parts[0], parts[1], parts[2]);
					}
					else
					{
						throw new Exception("Could not parse DateTime string.");
					}
				}
			}

			return dateTime;
		}

		/// <summary>Converts the given string to a hash</summary>
		/// <param name="s">The string that needs a hash</param>
		/// <returns>The Hex string of the password</returns>
		public static string ToHash(this string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}

			Hash hash = new Hash(Hash.HashTypes.SHA256);

			return hash.FromString(s);
		}

		/// <summary>Converts a string of milliseconds to the correct number. Supports 1- (or t-) and 2-digit milliseconds; digits past the third are dropped.</summary>
		/// <param name="s">The string to convert to milliseconds.</param>
		/// <returns>The number of milliseconds or 0 if the string could not be converted</returns>
		public static int ToMilliseconds(this string s)
		{
			int milliseconds = 0;

			// This check accepts digits only, including leading zeros, so "05" gives 50. A sign or
			// a dot gives 0.
			if (s.IsNumeric(false, false, true))
			{
				milliseconds = (s.Length > 3 ? s.Substring(0, 3) : s).ChangeNumericType<int>(true);

				switch (s.Length)
				{
					case 1:
						// Short fractions are scaled as tenths and hundredths: "5" gives 500 and
						// "25" gives 250. Three digits are taken as they stand, so "250" gives 250,
						// and longer fractions keep their first three, so "1234" gives 123.
						milliseconds = milliseconds * 100;
						break;
					case 2:
						milliseconds = milliseconds * 10;
						break;
				}
			}

			return milliseconds;
		}

		/// <summary>Makes a string into a "pascal" version of itself. Great for clean up data coming from a database field that was not named to allow easy tomfoolery with standard C# objects.</summary>
		/// <param name="s">The string to convert</param>
		/// <remarks>test_id = TEST_ID = Test_Id = TestId, this_is_a_test = This_is_a_test = ThisIsATest, id = Id = ID = Id, a = A, test_a_id = TEST_A_ID = Test_A_ID = TestAId</remarks>
		public static string ToPascal(this string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}

			StringBuilder builder = new StringBuilder(s.Length);
			char[] delims = { '_', '-', ' ' };
			string[] parts = s.Split(delims, StringSplitOptions.RemoveEmptyEntries);

			foreach (string part in parts)
			{
				builder.Append(part[0].ToString(CultureInfo.InvariantCulture).ToUpper());

				if (part.Length > 1)
				{
					string rest = part.Substring(1);

					// A single word keeps its mixed case unless it is all upper case, so "TestId"
					// stays as it is and "ID" becomes "Id". Multi-word input always has the rest
					// of each word lowered.
					if (parts.Length == 1)
					{
						builder.Append(rest == rest.ToUpper() ? rest.ToLower() : rest);
					}
					else
					{
						builder.Append(rest.ToLower());
					}
				}
			}

			return builder.ToString();
		}

		/// <summary>Converts a string containing into a .NET TimeSpan object or TimeSpan.MaxValue if it is not valid.</summary>
		/// <param name="s">The string to convert</param>
		/// <returns>A valid TimeSpan or TimeSpan.MaxValue if the string could not be converted</returns>
		public static TimeSpan ToTimeSpan(this string s)
		{
			// Max is the return for Timespan Max values when Min and Max are Zero, which this method will never do.
			TimeSpan ts = TimeSpan.MaxValue;

			if (s.IsNumeric(true, true))
			{
				ts = TimeSpan.FromSeconds(s.ChangeNumericType<double>(true));
			}
			else
			{
				var parts = s.SplitDateTime(true);

				// Minutes or seconds of 60 or more are no time, so such text returns MaxValue.
				if (parts[1] < 60 && parts[2] < 60)
				{
					// The days component is always 0, so every value comes from hours, minutes,
					// seconds and milliseconds.
					ts = new TimeSpan(0, parts[0], parts[1], parts[2], parts[3]);
				}
			}

			return ts;
		}

		/// <summary>Truncates a string to the max length passed return it, removing after 3 characters are removed, and appending "..."</summary>
		/// <param name="s">The string to truncate</param>
		/// <param name="length">The max length the string can be</param>
		/// <returns>The string truncated to the length passed.</returns>
		public static string Truncate(this string s, int length)
		{
			if (s.Length > length)
			{
				// When length is 3 or less, the result is just "...".
				s = length - 3 > 0 ? s.Substring(0, length - 3) : null;
				s += "...";
			}

			return s;
		}

		/// <summary>
		/// Returns the string without angle brackets around it
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static string Unwrap(this string s)
		{
			return s.IsWrapped(out string unwrapped) ? unwrapped : s;
		}

		/// <summary>
		/// Wraps a string with angle brackets
		/// </summary>
		/// <param name="s">The string to wrap</param>
		/// <returns></returns>
		public static string Wrap(this string s)
		{
			return s.IsWrapped() ? s : $"<{s}>";
		}

		/// <summary>Defines a Regex Object for InnerHtml and OuterHtml methods</summary>
		private static readonly Regex _html = new Regex(Constants.RegExHtmlTags, RegexOptions.Compiled | RegexOptions.IgnoreCase);
	}
}
