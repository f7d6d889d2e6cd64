using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.IO;
using System.Net;
using Microsoft.Win32;
using WelriTec;
using WelriTec.Documents.Converters;

internal class CultureHelper
{
    // Fields
    private static readonly CultureInfo originalCulture;
    private static readonly CultureInfo fixedCulture;

    // Methods
    private CultureHelper()
    {
    }

    public static Stream OpenEmbeddedResource(string resourceName)
    {
        Assembly callingAssembly = Assembly.GetCallingAssembly();
        Stream manifestResourceStream = callingAssembly.GetManifestResourceStream(resourceName);
        if (manifestResourceStream == null)
        {
            throw new InvalidOperationException(string.Format(BookmarkStart.b("", 15), resourceName));
        }
        return manifestResourceStream;
    }

#if CULTUREHELPER_OPENSTREAM_UNUSED // named by nothing; its URL test FontNameHelper.ᜎ is held nowhere (twins SpireSrc.cs:111 PathUtil.IsUrl, 055 RuntimeHelper.cs:34 UrlHelper.IsUrl, neither declared)
    public static Stream OpenStream(string location)
    {
        if (FontNameHelper.ᜎ(location))
        {
            WebRequest request = WebRequest.Create(location);
            WebResponse response = request.GetResponse();
            MemoryStream stream = new MemoryStream();
            Stream stream2 = response.GetResponseStream();
            try
            {
                CommonHelper.CopyStream(stream2, stream);
            }
            finally
            {
                if (stream2 != null)
                {
                    ((IDisposable) stream2).Dispose();
                }
            }
            stream.Position = 0L;
            return stream;
        }
        return File.OpenRead(location);
    }
#endif

    public static Platform GetPlatform()
    {
        PlatformID platform = Environment.OSVersion.Platform;
        bool isWindows = (platform == PlatformID.Win32NT) || (platform == PlatformID.Win32S)
            || (platform == PlatformID.Win32Windows) || (platform == PlatformID.WinCE);
        if (isWindows)
        {
            return Platform.Windows;
        }
        int platformCode = (int) Environment.OSVersion.Platform;
        if ((platformCode == 4) || (platformCode == 6) || (platformCode == 128))
        {
            return Platform.Unix;
        }
        return Platform.MacOS;
    }

    public static bool IsUnix()
    {
        return (GetPlatform() == Platform.Unix);
    }

    public static bool IsWindowsVistaOrLater()
    {
        OperatingSystem operatingSystem = Environment.OSVersion;
        Version version = operatingSystem.Version;
        if (operatingSystem.Platform != PlatformID.Win32NT)
        {
            return false;
        }
        if (version.Major == 6)
        {
            return (version.Minor > 0);
        }
        return (version.Major > 6);
    }

    public static void LoadRegistryPaths(IDictionary paths)
    {
        try
        {
            string userFolder = GetUserFolder();
            if (CommonHelper.IsNotNullOrEmpty(userFolder))
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(BookmarkStart.b("", 14), false))
                {
                    if (key != null)
                    {
                        foreach (string valueName in key.GetValueNames())
                        {
                            try
                            {
                                string path = (string) key.GetValue(valueName);
                                if (!Path.IsPathRooted(path))
                                {
                                    path = Path.Combine(userFolder, path);
                                }
                                paths[path] = path;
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

    public static string GetUserFolder()
    {
        string path;
        try
        {
            path = Path.Combine(Environment.GetEnvironmentVariable(BookmarkStart.b("", 3)), BookmarkStart.b("", 3));
        }
        catch (System.Security.SecurityException)
        {
            path = string.Empty;
        }
        return path;
    }

    public static string[] GetSearchPaths()
    {
        string environmentFolder = GetEnvironmentFolder();
        return new string[] { environmentFolder, BookmarkStart.b("", 5), BookmarkStart.b("", 5), BookmarkStart.b("", 5) };
    }

    private static string GetEnvironmentFolder()
    {
        string environmentVariable = Environment.GetEnvironmentVariable(BookmarkStart.b("", 0x12));
        if (!CommonHelper.IsNotNullOrEmpty(environmentVariable))
        {
            return "";
        }
        return Path.Combine(environmentVariable, BookmarkStart.b("", 0x12));
    }

    public static int GetTickCount()
    {
        return Environment.TickCount;
    }

    public static void SetCulture(string cultureName)
    {
        CultureInfo info = new CultureInfo(cultureName);
        Thread.CurrentThread.CurrentCulture = info;
        Thread.CurrentThread.CurrentUICulture = info;
    }

    public static void SetCulture(string cultureName, CultureInfoType cultureType)
    {
        CultureInfo info = new CultureInfo(cultureName);
        switch (cultureType)
        {
            case CultureInfoType.CurrentCulture:
                Thread.CurrentThread.CurrentCulture = info;
                return;

            case CultureInfoType.CurrentUICulture:
                Thread.CurrentThread.CurrentUICulture = info;
                return;

            default:
                return;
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

    public static void UseFixedCulture()
    {
        Thread.CurrentThread.CurrentCulture = fixedCulture;
        Thread.CurrentThread.CurrentUICulture = fixedCulture;
    }

    public static void RestoreCulture()
    {
        Thread.CurrentThread.CurrentCulture = originalCulture;
        Thread.CurrentThread.CurrentUICulture = originalCulture;
    }

    static CultureHelper()
    {
        originalCulture = Thread.CurrentThread.CurrentCulture;
        fixedCulture = new CultureInfo(BookmarkStart.b("", 0x13));
    }
}
