using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;

using Microsoft.Win32;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Ps;

/// <summary>
/// Contains misceleanous services.
/// </summary>
internal class Services
{
	private Services()
	{
	}

	/// <summary>
	/// GetResource - will search in the assembly that calls this
	/// routine.
	/// </summary>
	public static Stream GetResource(string name)
	{
		const int key = 6;

		Assembly asm = Assembly.GetCallingAssembly();
		Stream stream = asm.GetManifestResourceStream(name);

		if(stream == null)
		{
			throw new InvalidOperationException(
				String.Format(PdfNamedAction.b("<Errr", key), name));
		}

		return stream;
	}

	/// <summary>
	/// GetFileOrUrlStreamSafe - will produce an URL or file
	/// steam, but it will always seek to the beginning of the
	/// seekable stream.
	/// </summary>
	public static Stream GetFileOrUrlStreamSafe(string path)
	{
		if (PdfStreamReader.IsUrl(path))
		{
			var request = WebRequest.Create(path);
			var response = request.GetResponse();
			var stream = new MemoryStream();
			using (var responseStream = response.GetResponseStream())
				Utils.CopyStream(responseStream, stream);
			stream.Position = 0;
			return stream;
		}
		return File.OpenRead(path);
	}
	
	/// <summary>
	/// GetPlatform - determines the platform we are running on.
	/// </summary>
	public static Platform GetPlatform()
	{
		switch (Environment.OSVersion.Platform)
		{
			case PlatformID.Win32NT:
			case PlatformID.Win32S:
			case PlatformID.Win32Windows:
			case PlatformID.WinCE:
				return Platform.Windows;
			case PlatformID.Unix:
			case PlatformID.MacOSX:
				return Platform.Unix;
			default:
				if ((int)Environment.OSVersion.Platform == 128)
				{
					return Platform.Unix;
				}

				return Platform.MacOS;

		}
	}

	public static bool RunningOnUnix()
	{
		return GetPlatform() == Platform.Unix;
	}

	/// <summary>
	/// IsRunningOnVistaOrHigher - determines whether we are running
	/// on a Windows NT platform with a version later than Vista.
	/// </summary>
	public static bool IsRunningOnVistaOrHigher()
	{
		OperatingSystem os = Environment.OSVersion;
		if (os.Platform != PlatformID.Win32NT)
		{
			return false;
		}

		Version version = os.Version;
		if (version.Major == 6)
		{
			return version.Minor > 0;
		}

		return version.Major > 6;
	}

	public static void EnumerateConfigurationSubDirectories(IDictionary paths)
	{
		try
		{
			string configDirectory = GetConfigurationDirectory();
			if (!Utils.HasText(configDirectory))
			{
				return;
			}
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PdfNamedAction.b("@\xff38", 14), false))
			{
				if(key != null)
				{
					string[] names = key.GetValueNames();
					for (int i = 0; i < names.Length; ++i)
					{
						string name = names[i];
						try
						{
							Object obj = key.GetValue(name);
							string path = (string)obj;
							if( !Path.IsPathRooted( path ) )
								path = Path.Combine(configDirectory, path);

							paths[path] = path;
						}
						catch (ArgumentException)
						{
						}
					}
				}
			}
		}
		catch (Exception)
		{
		}
	}

	public static string GetConfigurationDirectory()
	{
		const int key = 4;

		string configDirectory;
		try
		{
			configDirectory = Path.Combine(
				Environment.GetEnvironmentVariable(PdfNamedAction.b("", key)),
				PdfNamedAction.b("\x1\xFFAE\xFF87\x6", key));
		}
		catch (System.Security.SecurityException)
		{
			configDirectory = string.Empty;
		}
		return configDirectory;
	}

	public static string[] GetLocationFromDocumentationTempFolder()
	{
		return new String[]
			{
				GetHomeDirectory(),
				PdfNamedAction.b("@\xff24\x13\xFF87\xFF9C\x7\x7\xFFDE\x1C\x16\xFFE9\x7\x7\x2\xFFF7", 19),
				PdfNamedAction.b("@\xff24\x13\xFF87\xFF9C\x7\x7\xFFDE\x1C\x16\xFFE9\x7\x7\x2\xFFF7", 19),
				PdfNamedAction.b("@\xff24\x13\xFF87\xFF9C\x7\x7\xFFDE\x1C\x16\xFFE9\x7\x7\x2\xFFF7", 19)
			};
	}

	private static string GetHomeDirectory()
	{
		string homeDir = Environment.GetEnvironmentVariable(PdfNamedAction.b("\x0\xFFA9\xFF8B\x10\x19", 9));

		if (!Utils.HasText(homeDir))
		{
			return string.Empty;
		}

		return Path.Combine(homeDir, PdfNamedAction.b("\x10\xFFD1]]h\x1B", 9));
	}

	/// <summary>
	/// Set culture info
	/// </summary>
	/// <param name="name"></param>
	public static void SetCultureInfo(string name)
	{
		System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(name);
		Thread.CurrentThread.CurrentCulture = culture;
		Thread.CurrentThread.CurrentUICulture = culture;
	}

	/// <summary>
	/// Set culture name
	/// </summary>
	/// <param name="name"></param>
	public static void SetCultureInfo(string name, PsCultureInfo cultureInfo)
	{
		System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(name);

		switch (cultureInfo)
		{
			case PsCultureInfo.CurrentCulture:
				Thread.CurrentThread.CurrentCulture = culture;
				break;
			case PsCultureInfo.CurrentUICulture:
				Thread.CurrentThread.CurrentUICulture = culture;
				break;
		}
	}

	/// <summary>
	/// Get culture info ui
	/// </summary>
	/// <returns></returns>
	public static string GetCultureInfoUI()
	{
		return Thread.CurrentThread.CurrentUICulture.Name;
	}

	/// <summary>
	/// Get culture info
	/// </summary>
	/// <returns></returns>
	public static string GetCultureInfo()
	{
		return Thread.CurrentThread.CurrentCulture.Name;
	}

	/// <summary>
	/// Reset culture info
	/// </summary>
	public static void ResetCultureInfo()
	{
		Thread.CurrentThread.CurrentCulture = CurrentCulture;
		Thread.CurrentThread.CurrentUICulture = CurrentCulture;
	}

	/// <summary>
	/// Set culture info
	/// </summary>
	public static void SetCultureInfo()
	{
		Thread.CurrentThread.CurrentCulture = OriginalCulture;
		Thread.CurrentThread.CurrentUICulture = OriginalCulture;
	}

	/// <summary>
	/// Millisecond counter
	/// </summary>
	/// <returns></returns>
	public static int MilliSecCounter()
	{
		return Environment.TickCount;
	}

	/// <summary>
	/// Culture of the thread when this type was first used
	/// </summary>
	static readonly System.Globalization.CultureInfo OriginalCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

	static readonly System.Globalization.CultureInfo CurrentCulture = new System.Globalization.CultureInfo(PdfNamedAction.b("\x0\xFFF7\x1", 2));
}
