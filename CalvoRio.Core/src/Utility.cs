using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using JetBrains.Annotations;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Strings;
using CalvoRio.Core.Exceptions;

namespace CalvoRio.Core
{
	/// <summary>
	/// General utility class.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// Gets the name and optionally the path of the application.
		/// </summary>
		/// <param name="fileNameOnly">Only return the file name, not the path.</param>
		/// <param name="assembly">The assembly to use. If <see langword="null" />,<see cref="Assembly.GetExecutingAssembly"/> will be used.</param>
		/// <param name="eliminateVsHost">if set to <c>true</c> it will remove 'vshost' from the end of the name.</param>
		public static string GetApplicationFileName(bool fileNameOnly = false, bool eliminateVsHost = true, Assembly assembly = null)
		{
			// A null assembly is passed on to GetPath, which the documentation says uses the
			// executing assembly.
			string name = assembly.GetPath(false);
			if (fileNameOnly)
				name = Path.GetFileName(name);
			// The ".vshost" suffix is removed only from the end of the name.
			if (eliminateVsHost)
				name = name.NotEndWith(".vshost", StringComparison.Ordinal);
			return name;
		}

		/// <summary>
		/// Gets the application path without the filename. (works even if the application has moved in memory)
		/// </summary>
		/// <param name="assembly">The assembly to use. If <see langword="null" />,<see cref="Assembly.GetExecutingAssembly"/> will be used.</param>
		[NotNull]
		public static string GetApplicationPath(Assembly assembly = null)
		{
			return assembly.GetPath(true);
		}

		/// <summary>
		/// Gets the specified configuration setting by its <paramref name="key" />.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <param name="throwException">When <see langword="true" />, the <paramref name="defaultValue"/> is empty, and the key does not exist, an <see cref="ConfigurationErrorsException"/> will be thrown.</param>
		/// <exception cref="ConfigurationErrorsException"><paramref name="throwException"/> is <see langword="true" />, the <paramref name="defaultValue"/> is empty, and the key does not exist.</exception>
		/// <remarks>Note: Configuration settings are retrived from: <c>ConfigurationManager.AppSettings</c></remarks>
		public static string GetConfigurationString([CanBeNull] string key, string defaultValue = null, bool throwException = true)
		{
			string value = defaultValue;
			// A blank or whitespace key is never looked up, and a setting that is only whitespace
			// counts as missing.
			string configValue = StringExtension.StringOrNull(ref key, true, false) ? ConfigurationManager.AppSettings[key] : null;
			// A setting that is present is trimmed before it is returned.
			if (StringExtension.StringOrNull(ref configValue, true, false))
				value = configValue;
			else if (defaultValue == null && throwException)
				throw new ConfigurationErrorsException("The configuration setting key '" + key + "' is missing or does not have a value.");
			return value;
		}

		/// <summary>
		/// Gets the specified configuration setting by <paramref name="key" /> and converts it to the type of <typeparamref name="T" />.
		/// </summary>
		/// <typeparam name="T">The type of the configuration setting.</typeparam>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ConfigurationErrorsException">The configuration setting key '" + key + "' is missing or does not have a value.</exception>
		/// <remarks>Note: Configuration settings are retrived from: <c>ConfigurationManager.AppSettings</c></remarks>
		public static T GetConfigurationValue<T>([CanBeNull] string key, T defaultValue = default) where T : struct
		{
			// The default is passed as text, so the call never throws for a missing key. A default
			// of 0 yields "0", which is converted back to T.
			return (T)ObjectExtension.ChangeDataType(GetConfigurationString(key, defaultValue.ToString()), typeof(T));
		}

		/// <summary>
		/// Gets a <c>ASCII</c> <paramref name="encodingName"/> or a supported .Net encoding from <see cref="Encoding.GetEncoding(string)"/>.
		/// </summary>
		/// <param name="encodingName">Name of the encoding.</param>
		/// <param name="throwException">if set to <c>true</c> any exception will be thrown.</param>
		/// <returns></returns>
		/// <remarks>Unicode based encodings can be found here: http://www.iana.org/assignments/character-sets</remarks>
		/// <exception cref="EncodingException">
		/// The name '" + encodingName + "' was recognized as dot-NET encoding, but it is not supported.
		/// or
		/// Encoding '" + encodingName + "' not supported.
		/// </exception>
		[CanBeNull]
		public static Encoding GetEncoding(string encodingName, bool throwException = true)
		{
			Encoding encoding = null;
			// ASCII names are served by the shared AsciiEncoding instance rather than
			// Encoding.GetEncoding.
			if (AsciiEncoding.IsEncodingAscii(encodingName))
				encoding = Singleton<AsciiEncoding>.Instance;
			else
				try
				{
					encoding = Encoding.GetEncoding(encodingName);
				}
				catch
				{
					// When throwException is false, an unknown name yields null.
					if (throwException)
						throw new EncodingException(encodingName);
				}
			return encoding;
		}

		/// <summary>
		/// Initializes the singletons of the executing assembly.
		/// </summary>
		/// <returns>The number of singletons initialized.</returns>
		public static int InitializeSingletons()
		{
			return Assembly.GetExecutingAssembly().InitializeSingletons();
		}

		/// <summary>
		/// Gets a value indicating whether the current process is a 64-bit process.
		/// </summary>
		public static bool Is64BitApp => Environment.Is64BitProcess;

		/// <summary>
		/// Gets a value indicating whether the current operating system is a 64-bit operating system.
		/// </summary>
		public static bool Is64BitOs => Environment.Is64BitOperatingSystem;


		/// <summary>
		/// Set the specified <paramref name="s" /> to null if it is empty.
		/// </summary>
		/// <param name="s">The s.</param>
		public static bool SetStringNull(ref string s)
		{
			// Only an empty string becomes null; whitespace is kept.
			if (s != null && s.Length == 0)
				s = null;
			return s != null;
		}

		/// <summary>
		/// Sets the value of <paramref name="o" /> to <paramref name="value" /> using <see cref="object.Equals" />.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="o">The field to change.</param>
		/// <param name="value">The value.</param>
		public static bool SetValue<T>(ref T o, T value)
		{
			bool result = false;
			// The static object.Equals handles nulls on either side.
			if (!Equals(o, value))
			{
				o = value;
				// The return value tells callers whether to raise a change notification.
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Sets the value of <paramref name="s" /> to <paramref name="value" /> using <see langword="Equals" />.
		/// This will also trim the <paramref name="value" />.
		/// If the value is <see langword="null"/> or white space, the <paramref name="s" /> will be set to <c>null</c>.
		/// </summary>
		/// <param name="s">The field to change.</param>
		/// <param name="value">The value.</param>
		public static bool SetValue(ref string s, string value)
		{
			return SetValue(ref s, value, true);
		}

		/// <summary>
		/// Sets the value of <paramref name="s" /> to <paramref name="value" /> using <see langword="Equals" />.
		/// The <paramref name="trim"/> parameter controls the trimming functionality.
		/// When <paramref name="trim"/> is <see langword="false"/>, and <paramref name="value"/> is empty, <paramref name="s" /> will be set to <c>null</c>.
		/// </summary>
		/// <param name="s">The field to change.</param>
		/// <param name="value">The value.</param>
		/// <param name="trim">if set to <c>true</c> trim the <paramref name="value"/>. If the <paramref name="value"/> is <see langword="null"/> or white space, the <paramref name="s" /> will be set to <c>null</c>.</param>
		public static bool SetValue(ref string s, string value, bool trim)
		{
			// With trim, whitespace-only text is set to null; without it, only empty text is.
			if (trim)
				StringExtension.StringOrNull(ref value, true, false);
			else
				SetStringNull(ref value);
			return SetValue<string>(ref s, value);
		}

		/// <summary>
		/// Swaps the specified <paramref name="o1" /> with <paramref name="o2" />.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="o1">The field 1.</param>
		/// <param name="o2">The field 2.</param>
		public static bool Swap<T>(ref T o1, ref T o2)
		{
			T tempSwap = o1;
			o1 = o2;
			o2 = tempSwap;
			// The result is true when the two values differed, so swapping two equal values
			// returns false.
			return !Equals(o1, o2);
		}


		/// <summary>
		/// Returns an object reference to the <paramref name="o" /> parameter, or, if that is null, assigns to <paramref name="defaultValue" /> and then returns it.
		/// </summary>
		/// <param name="o">A reference type to check first.</param>
		/// <param name="defaultValue">A default value to assign and return, in case <paramref name="o" /> is null.</param>
		public static T ObjectOrDefault<T>(ref T o, T defaultValue) where T : class
		{
			// The default is also written back into the caller's variable.
			if (o == null)
				o = defaultValue;
			return o;
		}

		/// <summary>
		/// Converts a 32 bit unsigned integer to a signed integer.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns><paramref name="value" /> as a signed integer.</returns>
		public static int SafeInt(uint value)
		{
			// Values above int.MaxValue are clamped rather than wrapped. Example: 3000000000 gives
			// 2147483647.
			if (value > int.MaxValue)
				return int.MaxValue;
			return (int)value;
		}

		/// <summary>
		/// Converts a 32 bit unsigned integer to a signed 16 bit integer.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns><paramref name="value" /> as a signed 16 bit integer.</returns>
		public static short SafeShort(uint value)
		{
			// Example: 40000 gives 32767.
			if (value > short.MaxValue)
				return short.MaxValue;
			return (short)value;
		}


		/// <summary>
		/// Calls the specified <paramref name="callback" /> within a try/catch block.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <param name="throwException">When <see langword="true"/>, a caught exception is thrown.</param>
		/// <returns>Any generated  <see cref="Exception" />, otherwise <see langword="null" />.</returns>
		/// <exception cref="Exception">Re-throws any generated <see cref="Exception" />, using the stacktrace from the original throw.</exception>
		public static Exception Try(Action callback, bool throwException = false)
		{
			Exception returnValue = null;

			// With throwException set, the callback runs unguarded, so the exception keeps its
			// original stack trace.
			if (throwException)
				callback();
			else
				try
				{
					callback();
				}
				catch (Exception exception)
				{
					returnValue = exception;
				}

			return returnValue;
		}
	}
}
