/*
 * Groups static helpers for the environment: loading embedded resources, opening local files or
 * URLs as streams, identifying the platform, collecting font file paths from the registry and font
 * folders, and switching the current thread's culture. Culture state lives in two static fields
 * that the static constructor fills once, so RestoreOriginalCulture returns to whatever culture
 * the first thread to touch the class had. Error text and registry, environment and folder names
 * come from PdfNamedAction.DecryptString.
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
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Ps;

internal class SystemHelper
{
    private static readonly CultureInfo originalCulture;
    private static readonly CultureInfo invariantCulture;

    private SystemHelper()
    {
    }

    public static Stream GetEmbeddedResource(String name)
    {
        // GetCallingAssembly searches the assembly that called this method, not this one; a
        // missing name throws instead of returning null.
        Stream stream = Assembly.GetCallingAssembly().GetManifestResourceStream(name);
        if (stream == null)
        {
            throw new InvalidOperationException(String.Format(PdfNamedAction.DecryptString("", 19), name));
        }
        return stream;
    }

    public static Stream OpenUrlOrFile(String path)
    {
        // Paths without a scheme are read straight from disk; anything else goes through
        // WebRequest.
        if (!UriHelper.HasScheme(path))
        {
            return File.OpenRead(path);
        }
        WebRequest request = WebRequest.Create(path);
        WebResponse response = request.GetResponse();
        // The whole response is buffered in memory so the returned stream is seekable, and
        // Position is reset to 0 after copying so callers read from the start.
        MemoryStream stream = new MemoryStream();
        using (Stream inputStream = response.GetResponseStream())
        {
            sprᾘ.CopyStream(inputStream, stream);
        }
        stream.Position = 0L;
        return stream;
    }

    public static Platform GetPlatform()
    {
        PlatformID platform = Environment.OSVersion.Platform;
        if (platform == PlatformID.Win32NT || platform == PlatformID.Win32S || platform == PlatformID.Win32Windows || platform == PlatformID.WinCE)
        {
            return Platform.Windows;
        }
        // Non-Windows platforms are matched by raw numeric code; any code outside the three listed
        // falls through to MacOS.
        Int32 platformCode = (Int32)Environment.OSVersion.Platform;
        if (platformCode == 4 || platformCode == 6 || platformCode == 128)
        {
            return Platform.Unix;
        }
        return Platform.MacOS;
    }

    public static Boolean IsUnix()
    {
        return SystemHelper.GetPlatform() == Platform.Unix;
    }

    public static Boolean IsWindowsVistaOrLater()
    {
        OperatingSystem oSVersion = Environment.OSVersion;
        Version version = oSVersion.Version;
        if (oSVersion.Platform != PlatformID.Win32NT)
        {
            return false;
        }
        if (version.Major == 6)
        {
            return version.Minor > 0;
        }
        return version.Major > 6;
    }

    public static void LoadFontPaths(IDictionary fontPaths)
    {
        try
        {
            string fontFolder = SystemHelper.GetLocalFontFolder();
            // Without a local font folder, relative registry entries cannot be resolved, so
            // nothing is added.
            if (!sprᾘ.IsNotNullOrEmpty(fontFolder))
            {
                return;
            }
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(PdfNamedAction.DecryptString("", 9), false))
            {
                if (registryKey == null)
                {
                    return;
                }
                string[] valueNames = registryKey.GetValueNames();
                for (Int32 i = 0; i < valueNames.Length; i++)
                {
                    try
                    {
                        // A null value makes Path.Combine throw ArgumentNullException, which is an
                        // ArgumentException, so only that entry is skipped.
                        string fontPath = (string)registryKey.GetValue(valueNames[i]);
                        if (!Path.IsPathRooted(fontPath))
                        {
                            fontPath = Path.Combine(fontFolder, fontPath);
                        }
                        // Keying by the path itself merges duplicates, and entries already in the
                        // dictionary stay.
                        fontPaths[fontPath] = fontPath;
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

    public static String GetLocalFontFolder()
    {
        try
        {
            return Path.Combine(Environment.GetEnvironmentVariable(PdfNamedAction.DecryptString("", 7)), PdfNamedAction.DecryptString("", 7));
        }
        catch (SecurityException)
        {
            // A SecurityException while reading the environment yields an empty string, which
            // LoadFontPaths treats as no folder.
            return string.Empty;
        }
    }

    public static String[] GetFontFolders()
    {
        // The first entry is empty when the environment variable read by GetUserFontFolder is
        // unset or empty.
        return new String[]
        {
            SystemHelper.GetUserFontFolder(),
            PdfNamedAction.DecryptString("", 13),
            PdfNamedAction.DecryptString("", 13),
            PdfNamedAction.DecryptString("", 13)
        };
    }

    private static String GetUserFontFolder()
    {
        string environmentVariable = Environment.GetEnvironmentVariable(PdfNamedAction.DecryptString("", 13));
        if (!sprᾘ.IsNotNullOrEmpty(environmentVariable))
        {
            return "";
        }
        return Path.Combine(environmentVariable, PdfNamedAction.DecryptString("", 13));
    }

    public static Int32 GetTickCount()
    {
        // Milliseconds since system start; the Int32 wraps to negative after about 24.9 days, so
        // compare differences rather than absolute values.
        return Environment.TickCount;
    }

    public static void SetCulture(String name)
    {
        CultureInfo cultureInfo = new CultureInfo(name);
        // Culture and UI culture both receive the same instance, and only the calling thread
        // changes.
        Thread.CurrentThread.CurrentCulture = (Thread.CurrentThread.CurrentUICulture = cultureInfo);
    }

    public static void SetCultureFor(String name, PsCultureInfo target)
    {
        CultureInfo cultureInfo = new CultureInfo(name);
        switch (target)
        {
            case PsCultureInfo.CurrentCulture:
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                return;
            case PsCultureInfo.CurrentUICulture:
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                return;
            // Any other target leaves both cultures untouched, although the CultureInfo
            // constructor above has still rejected an unknown name.
            default:
                return;
        }
    }

    public static String GetUICultureName()
    {
        return Thread.CurrentThread.CurrentUICulture.Name;
    }

    public static String GetCultureName()
    {
        return Thread.CurrentThread.CurrentCulture.Name;
    }

    public static void SetInvariantCulture()
    {
        Thread.CurrentThread.CurrentCulture = SystemHelper.invariantCulture;
        Thread.CurrentThread.CurrentUICulture = SystemHelper.invariantCulture;
    }

    public static void RestoreOriginalCulture()
    {
        // Restores the culture captured by the static constructor, not whatever this thread had
        // before SetInvariantCulture.
        Thread.CurrentThread.CurrentCulture = SystemHelper.originalCulture;
        Thread.CurrentThread.CurrentUICulture = SystemHelper.originalCulture;
    }

    static SystemHelper()
    {
        // Captured from whichever thread first triggers the static constructor.
        SystemHelper.originalCulture = Thread.CurrentThread.CurrentCulture;
        SystemHelper.invariantCulture = new CultureInfo(PdfNamedAction.DecryptString("", 9));
    }
}
