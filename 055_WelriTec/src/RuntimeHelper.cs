/*
 * Static helpers for the runtime environment. They open embedded or external resources, detect the
 * operating system, collect font file paths from the registry and a font folder, and switch the
 * current thread's culture. A static constructor records the culture of the thread that first uses
 * the type and builds a fixed default culture; ResetCulture and RestoreOriginalCulture later apply
 * these. Culture changes affect only the calling thread.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security;
using System.Threading;
using Microsoft.Win32;

internal class RuntimeHelper
{
	private static readonly CultureInfo originalCulture;

	private static readonly CultureInfo defaultCulture;

	/// <summary>
	/// The constructor is private because the type offers only static members.
	/// </summary>
	private RuntimeHelper()
	{
	}

	public static Stream GetEmbeddedResource(string name)
	{
		// GetCallingAssembly returns the assembly of the method that called this one, so the
		// resource must live in that caller's assembly.
		Assembly callingAssembly = Assembly.GetCallingAssembly();
		Stream manifestResourceStream = callingAssembly.GetManifestResourceStream(name);
		if (manifestResourceStream == null)
		{
			throw new InvalidOperationException(string.Format(WelriTec.Collections.ColumnCollection.b("", 4), name));
		}
		return manifestResourceStream;
	}

	public static Stream OpenResourceStream(string path)
	{
		// Paths that are not URLs are opened as local files. URLs are downloaded entirely into
		// memory, and the stream is rewound to position 0 so the caller reads from the start.
		if (!UrlHelper.IsUrl(path))
		{
			return File.OpenRead(path);
		}
		WebRequest webRequest = WebRequest.Create(path);
		WebResponse response = webRequest.GetResponse();
		MemoryStream result = new MemoryStream();
		using (Stream responseStream = response.GetResponseStream())
		{
			StringHelper.CopyStream(responseStream, result);
		}
		result.Position = 0L;
		return result;
	}

	public static WelriTec.Documents.Converters.Platform GetPlatform()
	{
		PlatformID platform = Environment.OSVersion.Platform;
		if (platform == PlatformID.Win32NT
			|| platform == PlatformID.Win32S
			|| platform == PlatformID.Win32Windows
			|| platform == PlatformID.WinCE)
		{
			return WelriTec.Documents.Converters.Platform.Windows;
		}
		if (platform == PlatformID.Unix || platform == PlatformID.MacOSX || (int)platform == 128)
		{
			return WelriTec.Documents.Converters.Platform.Unix;
		}
		// Platform values outside both groups fall through to MacOS.
		return WelriTec.Documents.Converters.Platform.MacOS;
	}

	public static bool IsUnix()
	{
		return GetPlatform() == WelriTec.Documents.Converters.Platform.Unix;
	}

	public static bool IsWindowsVistaOrLater()
	{
		OperatingSystem osVersion = Environment.OSVersion;
		Version version = osVersion.Version;
		if (osVersion.Platform != PlatformID.Win32NT)
		{
			return false;
		}
		// Version 6.0 gives false and 6.1 gives true. Any major version above 6, such as 10.0,
		// gives true.
		if (version.Major == 6)
		{
			return version.Minor > 0;
		}
		return version.Major > 6;
	}

	public static void LoadRegisteredFonts(IDictionary fonts)
	{
		// Any failure ends the scan silently and leaves the entries already added in the
		// dictionary.
		try
		{
			string fontFolder = GetEnvironmentFolderPath();
			if (!StringHelper.HasText(fontFolder))
			{
				return;
			}
			using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(WelriTec.Collections.ColumnCollection.b("", 11), false))
			{
				if (registryKey == null)
				{
					return;
				}
				string[] valueNames = registryKey.GetValueNames();
				for (int i = 0; i < valueNames.Length; i++)
				{
					string valueName = valueNames[i];
					// An ArgumentException for one value skips only that value.
					try
					{
						string fontPath = (string)registryKey.GetValue(valueName);
						// Relative registry entries are resolved against the font folder. Because
						// entries are keyed by path, duplicate paths keep a single entry.
						if (!Path.IsPathRooted(fontPath))
						{
							fontPath = Path.Combine(fontFolder, fontPath);
						}
						fonts[fontPath] = fontPath;
					}
					catch (ArgumentException)
					{
					}
				}
			}
		}
		catch (Exception)
		{
		}
	}

	public static string GetEnvironmentFolderPath()
	{
		string result;
		// Only SecurityException is caught. It becomes an empty path, which makes
		// LoadRegisteredFonts return early.
		try
		{
			result = Path.Combine(Environment.GetEnvironmentVariable(WelriTec.Collections.ColumnCollection.b("", 6)), WelriTec.Collections.ColumnCollection.b("", 6));
		}
		catch (SecurityException)
		{
			result = string.Empty;
		}
		return result;
	}

	public static string[] GetFontFolders()
	{
		// The first slot may be empty when the environment variable is unset.
		string[] result = new string[4];
		result[0] = GetSystemFontFolder();
		result[1] = WelriTec.Collections.ColumnCollection.b("", 5);
		result[2] = WelriTec.Collections.ColumnCollection.b("", 5);
		result[3] = WelriTec.Collections.ColumnCollection.b("", 5);
		return result;
	}

	private static string GetSystemFontFolder()
	{
		string environmentVariable = Environment.GetEnvironmentVariable(WelriTec.Collections.ColumnCollection.b("", 6));
		if (!StringHelper.HasText(environmentVariable))
		{
			return "";
		}
		return Path.Combine(environmentVariable, WelriTec.Collections.ColumnCollection.b("", 6));
	}

	public static int GetTickCount()
	{
		return Environment.TickCount;
	}

	public static void SetCulture(string name)
	{
		// The CultureInfo constructor throws for an unknown name before either thread culture
		// changes.
		CultureInfo cultureInfo = new CultureInfo(name);
		Thread.CurrentThread.CurrentCulture = cultureInfo;
		Thread.CurrentThread.CurrentUICulture = cultureInfo;
	}

	public static void SetCultureFor(string name, WelriTec.Documents.Converters.CultureInfoType cultureInfoType)
	{
		CultureInfo cultureInfo = new CultureInfo(name);
		// Enum values other than the two handled ones leave both cultures unchanged.
		switch (cultureInfoType)
		{
		case WelriTec.Documents.Converters.CultureInfoType.CurrentCulture:
			Thread.CurrentThread.CurrentCulture = cultureInfo;
			break;
		case WelriTec.Documents.Converters.CultureInfoType.CurrentUICulture:
			Thread.CurrentThread.CurrentUICulture = cultureInfo;
			break;
		}
	}

	public static string GetUICultureName()
	{
		return Thread.CurrentThread.CurrentUICulture.Name;
	}

	public static string GetCultureName()
	{
		return Thread.CurrentThread.CurrentCulture.Name;
	}

	public static void ResetCulture()
	{
		Thread.CurrentThread.CurrentCulture = defaultCulture;
		Thread.CurrentThread.CurrentUICulture = defaultCulture;
	}

	public static void RestoreOriginalCulture()
	{
		Thread.CurrentThread.CurrentCulture = originalCulture;
		Thread.CurrentThread.CurrentUICulture = originalCulture;
	}

	/// <summary>
	/// Runs once, before the type is first used, so originalCulture is the culture of that first
	/// thread, which need not be the process default.
	/// </summary>
	static RuntimeHelper()
	{
		originalCulture = Thread.CurrentThread.CurrentCulture;
		defaultCulture = new CultureInfo(WelriTec.Collections.ColumnCollection.b("", 17));
	}
}
