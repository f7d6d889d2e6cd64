/*
 * Gathers static runtime helpers: opening embedded resources or local and remote streams,
 * detecting the OS platform and Windows version, collecting framework install paths from the
 * registry and environment, and switching the current thread's culture. The culture methods share
 * two cultures that the static constructor fixes once, so RestoreOriginalCulture returns to the
 * culture that was current when the type was first used. A small factory at the end builds
 * hashtables whose keys ignore case.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Globalization;
using System.Threading;
using System.Collections;

using Microsoft.Win32;

using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Ps;

internal class RuntimeHelper
{
    static readonly CultureInfo originalCulture;
    static readonly CultureInfo usCulture;

    private RuntimeHelper()
    {
    }

    public static Stream OpenEmbeddedResource(string nameResource)
    {
        // GetCallingAssembly resolves the resource in the assembly of the method that called this
        // one, so the name must match a resource embedded there.
        Assembly asm = Assembly.GetCallingAssembly();
        Stream s = asm.GetManifestResourceStream(nameResource);
        if (s == null) 
        {
            throw new InvalidOperationException(string.Format(MsgStrings._499, nameResource));
        }
        return s;
    }

    public static Stream OpenStreamFromSource(string nameResource) 
    {
        MemoryStream ms;
        Stream stream;
        // Only names with a URI scheme are fetched over the network; anything else is opened as a
        // local file and returned directly without copying.
        if (UriHelper.HasScheme(nameResource))
        {
            WebRequest wr = WebRequest.Create(nameResource);
            WebResponse ws = wr.GetResponse();
            ms = new MemoryStream();
            stream = ws.GetResponseStream();
        }
        else
            return File.OpenRead(nameResource);
        // The response body is copied into memory and rewound, so the caller gets a seekable
        // stream positioned at its start.
        using (stream)
        {
            Guard.CopyStream(stream, ms);
        }
        ms.Position = 0;
        return ms;
    }

    public static Platform GetPlatform() 
    {
        switch(Environment.OSVersion.Platform)
        {
            case PlatformID.Win32S:
            case PlatformID.Win32NT:
            case PlatformID.Win32Windows:
            case PlatformID.WinCE:
                return Platform.Windows;
            default:
                // Non-Windows platforms are matched by raw enum value; any value outside the three
                // listed falls through to MacOS.
                int pl = (int)Environment.OSVersion.Platform;
                if (pl == 4 || pl == 6 || pl == 128)
                    return Platform.Unix;
                else
                    return Platform.MacOS;
        }
    }

    public static bool IsUnixPlatform() 
    {
        return (GetPlatform() == Platform.Unix);
    }

    public static bool IsWindows7OrLater() 
    {
        OperatingSystem os = Environment.OSVersion;
        Version vs = os.Version;
        // Example: version 6.0 gives false, 6.1 gives true, 10.0 gives true; any non-NT platform
        // is always false.
        if (os.Platform == PlatformID.Win32NT) 
        {
            if (vs.Major == 6)
                return vs.Minor > 0;
            if (vs.Major > 6)
                return true;
        }
        return false;
    }

    public static void LoadRegistryEntries(IDictionary table)
	{
        try
        {
            String installRoot = GetEnvironmentCombinedPath();
            // Nothing is read when the combined path is empty, which happens when reading WINDIR
            // raises a security exception.
            if (Guard.IsNotNullOrEmpty(installRoot))
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\.NETFramework", false))
                {
                    if (key != null)
                    {
                        String[] names = key.GetValueNames();
                        foreach (string name in names)
                        {
                            try 
                            {
                                // Relative registry values are resolved against the install root,
                                // and each path is stored as both key and value, so duplicates
                                // collapse into one entry.
                                String path = (string) key.GetValue(name);
                                if(!Path.IsPathRooted(path))
                                {
                                    path = Path.Combine(installRoot,path);
                                }
                                table[path]=path;
                            } catch(ArgumentException)
                            {
                            }
                        }
                    }
                }
            }
        }
        catch(Exception) 
        {
        }
	}

    public static string GetEnvironmentCombinedPath()
    {
        string winDir;
        try
        {
            winDir = Path.Combine(System.Environment.GetEnvironmentVariable("WINDIR"), "Microsoft.NET");
        }
        catch (System.Security.SecurityException)
        {
            winDir = string.Empty;
        }
        return winDir;
    }
	 
    public static string[] GetSearchPaths()
    {
        // The first entry is the SystemRoot framework folder, or an empty string when SystemRoot
        // is unset, followed by fixed folder names.
        return new String[]{GetWindowsRoot(),"v1.2.3705", "v1.1.4322","v1.0.3705"};
    }

    private static string GetWindowsRoot()
    {
        string winDir=Environment.GetEnvironmentVariable("SystemRoot");
        if (!Guard.IsNotNullOrEmpty(winDir))
            return "";
        return Path.Combine(winDir,"Microsoft.NET");
    }

    public static int GetTickCount() 
    {
        return Environment.TickCount;
    }

    public static void SetCulture(string nameCulture) 
    {
        CultureInfo cult = new CultureInfo(nameCulture);

        Thread.CurrentThread.CurrentCulture = cult;
        Thread.CurrentThread.CurrentUICulture = cult;
    }

    public static void SetCultureByTarget(string nameCulture, PsCultureInfo kindCulture) 
    {
        CultureInfo cult = new CultureInfo(nameCulture);
        // Only the selected culture property changes; any other enum value leaves both untouched.
        switch (kindCulture) 
		{
            case PsCultureInfo.CurrentCulture:
                Thread.CurrentThread.CurrentCulture = cult;
                break;
            case PsCultureInfo.CurrentUICulture:
                Thread.CurrentThread.CurrentUICulture = cult;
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

    public static void SetInvariantCulture() 
    {
        // Sets both cultures to the en-US instance created once in the static constructor.
        Thread.CurrentThread.CurrentCulture = usCulture;
        Thread.CurrentThread.CurrentUICulture = usCulture;
    }

    public static void RestoreOriginalCulture() 
    {
        Thread.CurrentThread.CurrentCulture = originalCulture;
        Thread.CurrentThread.CurrentUICulture = originalCulture;
    }

    static RuntimeHelper()
    {
        // Captures whichever thread first triggers type initialization, so the restored culture
        // comes from that thread.
        originalCulture = Thread.CurrentThread.CurrentCulture;
        usCulture=new CultureInfo("en-US");
    }
}

internal class CollectionFactory
{
    private CollectionFactory()
    {
    }

    public static IDictionary CreateCaseInsensitiveDictionary()
    {
        // Keys differing only in letter case map to the same entry.
        return System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
    }
}
