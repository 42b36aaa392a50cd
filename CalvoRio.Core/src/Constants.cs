using System;
using System.Diagnostics;
using System.Reflection;
using CalvoRio.Core.Patterns;
using CalvoRio.Core.Strings;

namespace CalvoRio.Core
{
	/// <summary>
	/// Application wide constants and settings.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The default buffer size.
		/// </summary>
		public const int BufferSize = 16384;

		/// <summary>
		/// The minute symbol.
		/// </summary>
		public static readonly string MinuteSymbol;

		/// <summary>
		/// Not available text.
		/// </summary>
		public const string NA = "N/A";

		/// <summary>
		/// OK text.
		/// </summary>
		public const string OK = "OK";

		/// <summary>
		/// A regular expression matching html tags.
		/// </summary>
		public const string RegExHtmlTags = "<(.|\n)*?>|&nbsp;";

		/// <summary>
		/// Unknown text.
		/// </summary>
		public const string Unknown = "Unknown";

		/// <summary>
		/// Carriage return and line feed.
		/// </summary>
		public static readonly string CrLf = "\r\n";

		/// <summary>
		/// Carriage return and line feed as bytes.
		/// </summary>
		public static readonly byte[] CrLfBytes = Singleton<AsciiEncoding>.Instance.GetBytes(CrLf);

		/// <summary>
		/// Carriage return and line feed as chars.
		/// </summary>
		public static readonly char[] CrLfChars = { '\r', '\n' };

		/// <summary>
		/// The length of <see cref="CrLf"/>.
		/// </summary>
		public static readonly int CrLfLength = CrLf.Length;

		/// <summary>
		/// The degree symbol.
		/// </summary>
		public static readonly string DegreeSymbol = "°";

		/// <summary>
		/// Two carriage return and line feeds.
		/// </summary>
		public static readonly string DoubleCrLf = string.Concat(CrLf, CrLf);

		/// <summary>
		/// Two carriage return and line feeds as bytes.
		/// </summary>
		public static readonly byte[] DoubleCrLfBytes = Singleton<AsciiEncoding>.Instance.GetBytes(DoubleCrLf);

		/// <summary>
		/// Gets or sets a value indicating whether the application is in design mode.
		/// </summary>
		public static bool IsDesignMode { get; set; } = true;

		/// <summary>
		/// Gets or sets the license type.
		/// </summary>
		public static LicenseTypes LicenseType { get; set; } = LicenseTypes.Internal;

		/// <summary>
		/// Static fields with initializers are assigned before this constructor body runs.
		/// </summary>
		static Constants()
		{
			MinuteSymbol = "'";
			// This checks for the Mono runtime type that only Mono loads.
			IsMono = Type.GetType("Mono.Runtime") != null;
			// Missing or unreadable version info is ignored, and the properties keep their
			// defaults.
			Utility.Try(() =>
			{
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Utility.GetApplicationFileName());
				AppCopyright = versionInfo.LegalCopyright;
				AppTitle = versionInfo.FileDescription;
				// Only the major part of the file version is kept.
				AppVersion = (uint)versionInfo.FileMajorPart;
			});
			// AppTitle is never null after type initialization.
			if (AppTitle == null)
				AppTitle = Unknown;
			// PackageName follows AppTitle until Initialize sets it.
			PackageName = AppTitle;
			// IgnoreCase makes reflection lookups that use these flags match member names in any
			// case.
			BindingFlags = System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy;
		}

		/// <summary>
		/// Gets the application copyright.
		/// </summary>
		public static string AppCopyright { get; private set; }

		/// <summary>
		/// Gets the application title.
		/// </summary>
		public static string AppTitle { get; private set; }

		/// <summary>
		/// Gets the application major version.
		/// </summary>
		public static uint AppVersion { get; private set; }

		/// <summary>
		/// Gets or sets the beta version.
		/// </summary>
		public static short BetaVersion { get; set; }

		/// <summary>
		/// Gets or sets the default binding flags.
		/// </summary>
		public static BindingFlags BindingFlags { get; set; }

		/// <summary>
		/// Gets the license title and agreement text for the current <see cref="LicenseType"/>.
		/// </summary>
		/// <param name="title">The license title.</param>
		/// <param name="licenseAgreement">The license agreement text.</param>
		public static void GetLicenseText(out string title, out string licenseAgreement)
		{
			// Any licence type without a case, including Internal, gets this title and a null
			// agreement.
			title = "Internal Use Only";
			licenseAgreement = null;
			switch (LicenseType)
			{
				case LicenseTypes.Commercial:
					title = Properties.Resources.LicenseCommercialTitle;
					licenseAgreement = Properties.Resources.LicenseCommercial;
					break;
				case LicenseTypes.Free:
					title = Properties.Resources.LicenseFreeTitle;
					licenseAgreement = Properties.Resources.LicenseFree;
					break;
				case LicenseTypes.OpenSourceGpl:
					title = Properties.Resources.LicenseOpenSourceTitle;
					licenseAgreement = Properties.Resources.LicenseOpenSourceGPL;
					break;
				case LicenseTypes.OpenSourceLgpl:
					title = Properties.Resources.LicenseOpenSourceTitle;
					licenseAgreement = Properties.Resources.LicenseOpenSourceLGPL;
					break;
			}
		}

		/// <summary>
		/// Initializes the constants for the running application.
		/// </summary>
		/// <param name="licenseType">The license type.</param>
		/// <param name="appTitle">The application title.</param>
		/// <param name="packageName">The package name. If not specified, <paramref name="appTitle"/> is used.</param>
		/// <exception cref="ArgumentOutOfRangeException">licenseType</exception>
		public static void Initialize(LicenseTypes licenseType, string appTitle = null, string packageName = null)
		{
			// The default value of the enum is rejected, so a caller must choose a licence type.
			if (licenseType == default(LicenseTypes))
				throw new ArgumentOutOfRangeException("licenseType");
			LicenseType = licenseType;
			// Calling Initialize is what switches the library into run mode.
			IsDesignMode = false;
			if (appTitle != null)
			{
				AppTitle = appTitle;
				// The package name follows a new title only when no package name is given.
				if (packageName == null)
					packageName = appTitle;
			}

			if (packageName != null)
				PackageName = packageName;
		}

		/// <summary>
		/// Gets a value indicating whether the application runs on Mono.
		/// </summary>
		public static bool IsMono { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the application is in run mode.
		/// </summary>
		public static bool IsRunMode => !IsDesignMode;

		/// <summary>
		/// Gets the package name.
		/// </summary>
		public static string PackageName { get; private set; }
	}
}
