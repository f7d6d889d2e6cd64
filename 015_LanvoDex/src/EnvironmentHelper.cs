/*
 * Gathers static helpers that hide platform and runtime details: opening embedded resources and
 * streams, classifying the operating system, collecting font file paths from the registry and from
 * environment-based folders, and switching thread cultures. The private constructor blocks
 * instances, so every member is used through the type. The static constructor records the thread's
 * culture at type initialization and builds a second fixed culture, and UseInvariantCulture and
 * RestoreOriginalCulture only swap between those two stored objects. The registry key, environment
 * variable, folder and culture names are produced at run time by PdfNamedAction.b.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Ps;
using LanvoDex.Actions;

internal class EnvironmentHelper
{
    /// <summary>
    /// Compared with the raw PlatformID value in GetPlatform's default branch, where a match maps
    /// to Unix.
    /// </summary>
    private const int MonoUnixPlatformId = 128;

    /// <summary>
    /// Culture of the thread that first triggers type initialization, captured once;
    /// RestoreOriginalCulture writes it into both the culture and the UI culture.
    /// </summary>
    private static readonly CultureInfo originalCulture;

    private static readonly CultureInfo fixedCulture;

    private EnvironmentHelper()
    {
    }

    public static Stream OpenEmbeddedResource(string name)
    {
        // The lookup uses the assembly that called this method, not this helper's own assembly, so
        // resource names must belong to the caller.
        Assembly callingAssembly = Assembly.GetCallingAssembly();
        Stream manifestResourceStream = callingAssembly.GetManifestResourceStream(name);
        if (manifestResourceStream == null)
        {
            // A missing resource is reported with a message from PdfNamedAction.b, formatted with
            // the requested name.
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("\u0084\u0085\u0086\u0087\u0080\u008b\u0088\u008d\u008c\u008f\u008e\u0081\u007f\u0095\u0094\u0097\u0096\u0099\u0098\u008d\u00a4\u00ff\u00fc\u00fd\u00fa\u00fb\u00f8\u00f9\u00fe\u00f7\u00f4\u00f5\u00f2\u00f3\u00f0\u00f1\u00f6\u00e7\u00e0\u00e1\u00e2\u00e3\u00e4\u00e5\u00ea\u00eb\u00e8\u00e9\u00de\u00df\u00dc\u00dd\u00da\u00db\u00e6\u00d7\u00d0\u00d1\u00d2\u00d3\u00d4\u00d5\u00ba\u00bb\u00b8\u00b9\u00be\u00bf\u00bc\u00bd\u00b2\u00b3\u00b0\u00b1\u00b6\u00a7\u0090\u0091\u0092\u0093\u0094\u0095\u00aa\u00ab\u00a8\u00a9\u009e\u009f\u009c\u009d\u009a\u009b\u00a6\u0097\u00b8\u0086\u0081\u0084\u0087\u0082\u0085\u0080\u0083\u0098\u0082\u009f\u009e\u009d\u009c\u009b\u0098\u00a2\u00ad\u00bd\u00b0\u00b1\u00b2\u00b3\u00b4\u00b5\u00aa\u00ab\u00a8\u00a9\u00ae\u00af\u00ac\u00ad\u00a2\u00b3\u00b4\u00b5\u00b6\u00b7\u00b8\u00b9\u00be\u00bf\u00bc\u00bd\u00b2\u00b3\u00b0\u00b1\u00b6\u0089\u0068\u0069\u006a\u006b\u006c\u006d\u0062\u0063\u0060\u0061\u0066\u0067\u0064\u0065\u006a\u0076\u006f\u0070\u0071\u0072\u0073\u0074\u0079\u0078\u007b\u007c\u007d\u007e\u007f\u0080\u0085\u0086\u0083\u0084\u0089\u008a\u0087\u0088\u007d\u008b\u0092\u0093\u0090\u0091\u0096\u0097\u0094\u0095\u008a\u00db\u00b6\u00f7\u00f4\u00f5\u00f2\u00f3\u00f0\u00f1\u00f6\u00e7\u00e0\u00e1\u00e2\u00e3\u00e4\u00e5\u00ba\u00bb\u00b8\u00b9\u00be\u00ab\u00aa\u00ad\u00ac\u00af\u00ae\u00ff\u00b2\u00a3\u00a4\u00a5\u00a6\u00a7\u00a8\u00ad\u00c7\u00d0\u00d1\u00d2\u00d3\u00d4\u00d5\u00da\u00db\u00d8\u00d9\u00de\u00df\u00dc\u00dd\u00d2\u00e4\u00e5\u00e6\u00e7\u00e8\u00e9\u00ee\u00ef\u00ec\u00ed\u00e2\u00d9\u00d6\u00d7\u00d4\u00d5\u00d2\u00d3\u00d0\u00d1\u00d6", 12), name));
        }

        return manifestResourceStream;
    }

    public static Stream OpenStream(string path)
    {
        // When UriResolver.HasDriveLetter accepts the path, the content is fetched through
        // WebRequest and fully buffered in memory; otherwise the path is opened as a local file
        // for reading.
        if (UriResolver.HasDriveLetter(path))
        {
            WebResponse response = WebRequest.Create(path).GetResponse();
            MemoryStream memoryStream = new MemoryStream();
            using (Stream stream = response.GetResponseStream())
            {
                DataUtilities.CopyStream(stream, memoryStream);
            }

            // Rewinds after the copy so the caller reads from the first byte; without it the
            // returned stream would appear empty.
            memoryStream.Position = 0L;
            return memoryStream;
        }

        return File.OpenRead(path);
    }

    public static Platform GetPlatform()
    {
        Platform result;
        PlatformID platform = Environment.OSVersion.Platform;

        switch (platform)
        {
            case PlatformID.Win32S:
            case PlatformID.Win32Windows:
            case PlatformID.Win32NT:
            case PlatformID.WinCE:
                result = Platform.Windows;
                break;
            case PlatformID.Unix:
            case PlatformID.MacOSX:
                result = Platform.Unix;
                break;
            default:
                // Any other value: 128 is treated as Unix, and everything else, for example
                // PlatformID.Xbox, as MacOS.
                result = ((int)platform == MonoUnixPlatformId ? Platform.Unix : Platform.MacOS);
                break;
        }

        return result;
    }

    public static bool IsUnix()
    {
        return GetPlatform() == Platform.Unix;
    }

    public static bool IsWindows7OrLater()
    {
        OperatingSystem osVersion = Environment.OSVersion;
        Version version = osVersion.Version;
        // Only NT versions count: 6.1 and higher return true, while 6.0 and 5.x return false; any
        // non-NT platform is false whatever its version.
        if (osVersion.Platform == PlatformID.Win32NT)
        {
            if (version.Major > 6)
            {
                return true;
            }

            if (version.Major == 6)
            {
                return version.Minor > 0;
            }
        }

        return false;
    }

    public static void LoadFontRegistry(IDictionary fonts)
    {
        try
        {
            // Fills fonts with font file paths read from registry values, using each path as both
            // key and value, so duplicates collapse to one entry. Any exception outside the
            // per-value handler is swallowed and can leave fonts partly filled.
            string fontsPath = GetWindowsFontsPath();
            // Without a folder to resolve relative names against, nothing is read.
            if (DataUtilities.IsNonEmpty(fontsPath))
            {
                // Opened read-only; a missing key ends the method quietly.
                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(PdfNamedAction.b("\u0008\t\n\u000b\u0018\u0019\u0014\u0015\u0016\u0017\u0012\u0013\u000c\u000d\u000a\u000b\u007f~{|y", 5), false))
                {
                    if (registryKey == null)
                    {
                        return;
                    }

                    string[] array = registryKey.GetValueNames();
                    foreach (string name in array)
                    {
                        string fontFile;
                        // An ArgumentException from one value, such as invalid path characters
                        // reaching Path.Combine, skips only that value and the loop continues.
                        try
                        {
                            fontFile = (string)registryKey.GetValue(name);
                            // Bare names are joined to the folder, e.g. a value "a.ttf" becomes
                            // fontsPath plus "a.ttf"; rooted paths are kept unchanged.
                            if (!Path.IsPathRooted(fontFile))
                            {
                                fontFile = Path.Combine(fontsPath, fontFile);
                            }

                            fonts[fontFile] = fontFile;
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }

                return;
            }
        }
        catch (Exception)
        {
        }
    }

    public static string GetWindowsFontsPath()
    {
        string result;
        try
        {
            // Only a SecurityException is mapped to an empty string; if the variable is unset, its
            // null reaches Path.Combine and the ArgumentNullException goes to the caller.
            result = Path.Combine(Environment.GetEnvironmentVariable(PdfNamedAction.b("*+,-%$!*", 15)), PdfNamedAction.b("/0123", 15));
        }
        catch (System.Security.SecurityException)
        {
            result = string.Empty;
        }

        return result;
    }

    public static string[] GetFontSearchPaths()
    {
        // Always four entries: the first is empty when the home-based path cannot be built, and
        // the other three are fixed names.
        return new string[4]
        {
            GetHomeFontsPath(),
            PdfNamedAction.b("'()*", 10),
            PdfNamedAction.b("<=>?", 10),
            PdfNamedAction.b("xyz{", 10)
        };
    }

    private static string GetHomeFontsPath()
    {
        string environmentVariable = Environment.GetEnvironmentVariable(PdfNamedAction.b("\"#$%\u001b\u001a\u001d\u001c\u001f", 11));
        // An unset or empty variable yields an empty string rather than a path relative to the
        // working directory.
        if (!DataUtilities.IsNonEmpty(environmentVariable))
        {
            return "";
        }

        return Path.Combine(environmentVariable, PdfNamedAction.b("&'()\u001c\u001b\u001e\u001d", 11));
    }

    public static int GetTickCount()
    {
        // Milliseconds since system start as an int, which wraps to negative after about 24.9
        // days, so compare differences rather than raw values.
        return Environment.TickCount;
    }

    public static void SetCulture(string name)
    {
        // An unknown name throws here before either thread setting changes; only the current
        // thread is affected.
        CultureInfo cultureInfo = new CultureInfo(name);
        Thread.CurrentThread.CurrentCulture = cultureInfo;
        Thread.CurrentThread.CurrentUICulture = cultureInfo;
    }

    public static void SetCultureFor(string name, PsCultureInfo target)
    {
        // Built before the switch, so an invalid name throws even when target matches neither
        // case, which otherwise changes nothing.
        CultureInfo cultureInfo = new CultureInfo(name);
        switch (target)
        {
            case PsCultureInfo.CurrentCulture:
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                break;
            case PsCultureInfo.CurrentUICulture:
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                break;
        }
    }

    public static string GetCurrentUICultureName()
    {
        return Thread.CurrentThread.CurrentUICulture.Name;
    }

    public static string GetCurrentCultureName()
    {
        return Thread.CurrentThread.CurrentCulture.Name;
    }

    public static void UseInvariantCulture()
    {
        Thread.CurrentThread.CurrentCulture = fixedCulture;
        Thread.CurrentThread.CurrentUICulture = fixedCulture;
    }

    public static void RestoreOriginalCulture()
    {
        // The UI culture is set to the captured CurrentCulture, not to the UI culture the thread
        // originally had.
        Thread.CurrentThread.CurrentCulture = originalCulture;
        Thread.CurrentThread.CurrentUICulture = originalCulture;
    }

    static EnvironmentHelper()
    {
        originalCulture = Thread.CurrentThread.CurrentCulture;
        // Created once per type initialization and shared by every thread that calls
        // UseInvariantCulture.
        fixedCulture = new CultureInfo(PdfNamedAction.b("*+,-%$!", 10));
    }
}
