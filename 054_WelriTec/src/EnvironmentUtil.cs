/*
 * Static helpers over the process environment: opening resources, files or downloaded streams,
 * classifying the operating system, gathering font paths from a machine registry subkey, building
 * search paths, and setting thread cultures. The only shared state is the two cultures fixed by
 * the static constructor. The reset methods assign one of them to both culture properties of the
 * calling thread.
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
using WelriTec;
using WelriTec.Documents.Converters;

internal class EnvironmentUtil
{
	private static readonly CultureInfo originalCulture;

	private static readonly CultureInfo invariantCulture;

	private EnvironmentUtil()
	{
	}

	public static Stream GetResourceStream(string resourceName)
	{
		// The resource is looked up in the assembly of the method that called this one, not in the
		// assembly holding this class. A missing name becomes an InvalidOperationException instead
		// of a null stream.
		Assembly callingAssembly = Assembly.GetCallingAssembly();
		Stream manifestResourceStream = callingAssembly.GetManifestResourceStream(resourceName);
		if (manifestResourceStream == null)
		{
			throw new InvalidOperationException(string.Format(BookmarkStart.b("", 8), resourceName));
		}
		return manifestResourceStream;
	}

	public static Stream OpenStream(string path)
	{
		// Paths that FileHelper.ᜎ rejects are opened as local files; the rest are fetched with
		// WebRequest and copied whole into memory.
		if (!FileHelper.ᜎ(path))
		{
			return File.OpenRead(path);
		}
		WebRequest webRequest = WebRequest.Create(path);
		WebResponse response = webRequest.GetResponse();
		MemoryStream memoryStream = new MemoryStream();
		using (Stream stream = response.GetResponseStream())
		{
			StringHelper.ᜀ(stream, memoryStream);
		}
		// Rewinds the copy so the caller reads from the first byte.
		memoryStream.Position = 0L;
		return memoryStream;
	}

	public static Platform GetPlatform()
	{
		PlatformID platformID = Environment.OSVersion.Platform;
		bool isWindows = platformID == PlatformID.Win32NT
			|| platformID == PlatformID.Win32S
			|| platformID == PlatformID.Win32Windows
			|| platformID == PlatformID.WinCE;
		if (isWindows)
		{
			return Platform.Windows;
		}
		// Unix, MacOSX and the raw code 128 all map to Unix; any other non-Windows value maps to
		// MacOS.
		int platformCode = (int)Environment.OSVersion.Platform;
		if (platformCode == (int)PlatformID.Unix || platformCode == (int)PlatformID.MacOSX || platformCode == 128)
		{
			return Platform.Unix;
		}
		return Platform.MacOS;
	}

	public static bool IsUnix()
	{
		return GetPlatform() == Platform.Unix;
	}

	public static bool IsWindowsVistaOrLater()
	{
		OperatingSystem oSVersion = Environment.OSVersion;
		Version version = oSVersion.Version;
		if (oSVersion.Platform != PlatformID.Win32NT)
		{
			return false;
		}
		// Only NT versions above 6.0 pass: 10.0 and 6.1 return true, while 6.0 and 5.1 return
		// false.
		if (version.Major > 6)
		{
			return true;
		}
		if (version.Major == 6)
		{
			return version.Minor > 0;
		}
		return false;
	}

	public static void LoadFontPaths(IDictionary fontPaths)
	{
		// Any exception outside the per-value catch, such as one raised while building the home
		// directory, silently ends the whole scan. In that case fontPaths keeps only what was
		// added so far, and registry values are read only when StringHelper.ᜋ accepts the home
		// directory.
		try
		{
			string text = GetHomeDirectory();
			if (StringHelper.ᜋ(text))
			{
				RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(BookmarkStart.b("", 17), writable: false);
				if (registryKey != null)
				{
					using (registryKey)
					{
						string[] valueNames = registryKey.GetValueNames();
						foreach (string name in valueNames)
						{
							try
							{
								string text2 = (string)registryKey.GetValue(name);
								if (!Path.IsPathRooted(text2))
								{
									// Relative entries are resolved against the home directory.
									// The path is both key and value, so repeats collapse into one
									// entry.
									text2 = Path.Combine(text, text2);
								}
								fontPaths[text2] = text2;
							}
							catch (ArgumentException)
							{
							}
						}
					}
				}
			}
		}
		catch (Exception)
		{
		}
	}

	public static string GetHomeDirectory()
	{
		string result;
		try
		{
			// Only a SecurityException is turned into an empty result; other exceptions from the
			// lookup or Path.Combine reach the caller.
			result = Path.Combine(Environment.GetEnvironmentVariable(BookmarkStart.b("", 7)), BookmarkStart.b("", 7));
		}
		catch (SecurityException)
		{
			result = string.Empty;
		}
		return result;
	}

	public static string[] GetSearchPaths()
	{
		return new string[4]
		{
			GetUserSearchPath(),
			BookmarkStart.b("", 17),
			BookmarkStart.b("", 17),
			BookmarkStart.b("", 17)
		};
	}

	private static string GetUserSearchPath()
	{
		string environmentVariable = Environment.GetEnvironmentVariable(BookmarkStart.b("", 15));
		// When StringHelper.ᜋ rejects the variable's value, the first search path is an empty
		// string.
		if (!StringHelper.ᜋ(environmentVariable))
		{
			return "";
		}
		return Path.Combine(environmentVariable, BookmarkStart.b("", 15));
	}

	public static int GetTickCount()
	{
		return Environment.TickCount;
	}

	public static void SetCulture(string cultureName)
	{
		// CultureInfo throws for a name it does not recognise, before either thread setting
		// changes.
		CultureInfo cultureInfo = new CultureInfo(cultureName);
		Thread.CurrentThread.CurrentCulture = cultureInfo;
		Thread.CurrentThread.CurrentUICulture = cultureInfo;
	}

	public static void SetCulture(string cultureName, CultureInfoType cultureInfoType)
	{
		CultureInfo cultureInfo = new CultureInfo(cultureName);
		// Any other CultureInfoType value leaves both settings unchanged.
		switch (cultureInfoType)
		{
			case CultureInfoType.CurrentCulture:
				Thread.CurrentThread.CurrentCulture = cultureInfo;
				break;
			case CultureInfoType.CurrentUICulture:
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

	public static void ResetToInvariantCulture()
	{
		Thread.CurrentThread.CurrentCulture = invariantCulture;
		Thread.CurrentThread.CurrentUICulture = invariantCulture;
	}

	public static void ResetToOriginalCulture()
	{
		Thread.CurrentThread.CurrentCulture = originalCulture;
		Thread.CurrentThread.CurrentUICulture = originalCulture;
	}

	static EnvironmentUtil()
	{
		// Captured from whichever thread first touches this class, so ResetToOriginalCulture
		// applies that culture, not the calling thread's own earlier one.
		originalCulture = Thread.CurrentThread.CurrentCulture;
		invariantCulture = new CultureInfo(BookmarkStart.b("", 18));
	}
}
