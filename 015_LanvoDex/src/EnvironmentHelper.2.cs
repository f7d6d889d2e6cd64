/*
 * Static helpers for the runtime environment: opening embedded resources, local files or URLs as
 * streams, classifying the operating system, collecting paths from a registry key relative to a
 * per-user folder, and switching the current thread's culture. The private constructor blocks
 * instances, and every member is static. The static constructor captures the culture in effect
 * when the type is first used and builds a fixed default culture. The two Restore methods put one
 * of those back on the current thread. Registry failures are swallowed and leave the dictionary as
 * far as it got, while the profile lookup turns a security failure into an empty string.
 */
using System;
using System.IO;
using System.Net;
using System.Resources;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Collections;
using Microsoft.Win32;
using System.Threading;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Ps;

internal class EnvironmentHelper
{
    /// <summary>
    /// Culture of whichever thread first touches this type, captured by the static constructor.
    /// </summary>
    private static readonly CultureInfo originalCulture;

    private static readonly CultureInfo defaultCulture;

    private EnvironmentHelper()
    {
    }

    public static Stream OpenEmbeddedResource(string name)
    {
        // The resource is looked up in the assembly of the method that called this one, not in
        // this helper's own assembly.
        Assembly callingAssembly = Assembly.GetCallingAssembly();
        Stream manifestResourceStream = callingAssembly.GetManifestResourceStream(name);
        if (manifestResourceStream == null)
        {
            // A missing resource raises an error instead of returning a null stream, and the
            // message includes the requested name.
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("-I\u008e\u309a\u70bc\u34ab", 4), name));
        }
        return manifestResourceStream;
    }

    public static Stream OpenStreamFromLocation(string location)
    {
        // Text without a scheme separator is treated as a file path and opened directly.
        if (!UriHelper.HasSchemeSeparator(location))
        {
            return File.OpenRead(location);
        }
        WebRequest request = WebRequest.Create(location);
        WebResponse response = request.GetResponse();
        // The whole response is buffered in memory, so the response stream can be closed before
        // returning.
        MemoryStream memoryStream = new MemoryStream();
        using (Stream stream = response.GetResponseStream())
        {
            CommonHelpers.CopyStream(stream, memoryStream);
        }
        // Rewinds after copying; without this, readers would start at the end and see no data.
        memoryStream.Position = 0L;
        return memoryStream;
    }

    public static Platform GetPlatform()
    {
        PlatformID platform = Environment.OSVersion.Platform;
        bool isWindows = platform == PlatformID.Win32NT
            || platform == PlatformID.Win32S
            || platform == PlatformID.Win32Windows
            || platform == PlatformID.WinCE;
        if (isWindows)
        {
            return Platform.Windows;
        }
        // Raw codes 4, 6 and 128 count as Unix, and any other non-Windows value falls through to
        // MacOS.
        int platformCode = (int)Environment.OSVersion.Platform;
        if (platformCode == 4 || platformCode == 6 || platformCode == 128)
        {
            return Platform.Unix;
        }
        return Platform.MacOS;
    }

    public static bool IsUnix()
    {
        return GetPlatform() == Platform.Unix;
    }

    public static bool IsModernWindows()
    {
        OperatingSystem oSVersion = Environment.OSVersion;
        if (oSVersion.Platform != PlatformID.Win32NT)
        {
            return false;
        }
        Version version = oSVersion.Version;
        // Version 6.0 returns false and 6.1 returns true; any major version above 6 is true and
        // any below 6 is false.
        if (version.Major == 6)
        {
            return version.Minor > 0;
        }
        return version.Major > 6;
    }

    public static void FillRegistryEntries(IDictionary entries)
    {
        try
        {
            string profilePath = GetUserProfilePath();
            // With an empty profile path no key is opened, and the method returns without touching
            // the entries.
            RegistryKey key = CommonHelpers.IsNotEmpty(profilePath) ? Registry.LocalMachine.OpenSubKey(PdfNamedAction.b("-I\u008e\u309bԑړ\u0784\u094c\u6bef\u3596ـ੅೪\u09d2\ueb44\uc083\ub9d9\uc6f7\ue10a\uee57\ued55\ue862\ue182\ue170\ue72b\u8feb", 4), false) : null;
            if (key == null)
            {
                return;
            }
            try
            {
                string[] valueNames = key.GetValueNames();
                string[] array = valueNames;
                for (int i = 0; i < array.Length; i++)
                {
                    string name = array[i];
                    string path;
                    try
                    {
                        // A null value makes Path.Combine throw ArgumentNullException, which is an
                        // ArgumentException, so that value is skipped. A non-string value throws
                        // InvalidCastException, which ends the loop through the outer catch and
                        // keeps the entries already added.
                        path = (string)key.GetValue(name);
                        if (!Path.IsPathRooted(path))
                        {
                            path = Path.Combine(profilePath, path);
                        }
                        // Each path is both key and value, so duplicates coming from different
                        // value names collapse into one entry.
                        entries[path] = path;
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            finally
            {
                if (key != null)
                {
                    ((IDisposable)key).Dispose();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    public static string GetUserProfilePath()
    {
        string result;
        // Only a SecurityException becomes an empty string; other failures reach the caller, such
        // as an unset variable making Path.Combine throw.
        try
        {
            result = Path.Combine(Environment.GetEnvironmentVariable(PdfNamedAction.b("N", 17)), PdfNamedAction.b("\u8e12\uea36\ueed6\uecf3\uecbaꊀ\ue468\uf137\u3494\u5e2e\u40da\u020a\u024f\u43d8\u033e\u76b1\ub042\uc573\ud061\uc9dd\uc42d\udb2a\uc446\u9b54\u1c88\u7965\u7c00\u5953\u9b69\u60a2", 17));
        }
        catch (SecurityException)
        {
            result = string.Empty;
        }
        return result;
    }

    public static string[] GetSearchPaths()
    {
        // The first entry is an empty string when its environment variable is unset or empty; the
        // other three are fixed.
        return new string[]
        {
            GetEnvironmentPath(),
            PdfNamedAction.b("\u8115\uea27\ueed1\uecf1\uecb1ꊂ\ue463\uf114\u3496\u5e28\u40d0\u0206\u0241\u43dd\u033a\u76b2\ub004\uc562\ud072\uc9dc\uc42f\udb33\udd66\uda56\ueac9", 9),
            PdfNamedAction.b("Ἶ\uea21\ueec5\uecf6\uecacꊅ\ue46c\uf133\u3492\u5e39\u40d6\u0217\u024b\u43d3\u032d\u76b5\ub012\uc53c\ud06c\uc9dc\uc43e", 9),
            PdfNamedAction.b("\u811d\uea35\ueec7\uecf4\uecbe", 9)
        };
    }

    private static string GetEnvironmentPath()
    {
        string environmentVariable = Environment.GetEnvironmentVariable(PdfNamedAction.b("寂", 9));
        if (!CommonHelpers.IsNotEmpty(environmentVariable))
        {
            return "";
        }
        return Path.Combine(environmentVariable, PdfNamedAction.b("寀", 9));
    }

    public static int GetTickCount()
    {
        return Environment.TickCount;
    }

    public static void SetCurrentCulture(string name)
    {
        CultureInfo cultureInfo = new CultureInfo(name);
        Thread.CurrentThread.CurrentCulture = cultureInfo;
        Thread.CurrentThread.CurrentUICulture = cultureInfo;
    }

    public static void SetCulture(string name, PsCultureInfo target)
    {
        CultureInfo cultureInfo = new CultureInfo(name);
        // Target values other than the two named cases leave the thread unchanged, although the
        // culture is still constructed and its name validated.
        switch (target)
        {
            case PsCultureInfo.CurrentCulture:
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                return;
            default:
                return;
            case PsCultureInfo.CurrentUICulture:
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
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

    public static void RestoreDefaultCulture()
    {
        // Culture and UI culture get the same value, as in SetCurrentCulture.
        Thread.CurrentThread.CurrentCulture = defaultCulture;
        Thread.CurrentThread.CurrentUICulture = defaultCulture;
    }

    public static void RestoreOriginalCulture()
    {
        // Both are set to the captured CurrentCulture, so the UI culture in effect at capture time
        // is not restored.
        Thread.CurrentThread.CurrentCulture = originalCulture;
        Thread.CurrentThread.CurrentUICulture = originalCulture;
    }

    static EnvironmentHelper()
    {
        originalCulture = Thread.CurrentThread.CurrentCulture;
        defaultCulture = new CultureInfo(PdfNamedAction.b("!?A\u008f棃㕧中\uecf8\ue471ꊎ\ue46c\ue07f\ue1c8\u825f\u2249ۅ\ub3e5ԇ܌\u089f\u4352Ꭷ\u2b21ෳ\u5ad9㫛猘浴\u8979厃ߋԨ়\ubd4fऊ刮", 18));
    }
}
