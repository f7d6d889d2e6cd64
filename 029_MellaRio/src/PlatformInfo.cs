using System;
using System.IO;
using System.Collections;
using System.Reflection;

internal class PlatformInfo
{

    private PlatformInfo()
    {
    }

    /// <returns> stream of the specified embedded resource </returns>
    public static Stream OpenEmbeddedResource(String A_0)
    {
        var a = Assembly.GetCallingAssembly();
        var b = a.GetManifestResourceStream(A_0);
        if (b == null)
            throw new InvalidOperationException(String
                .Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), A_0));
        return b;
    }

    /// <returns> a <see cref="MemoryStream"/> with the content of the uri, or the opened file </returns>
    public static Stream OpenSource(String A_0)
    {
        if (UriEscaper.ContainsSeparatorChar(A_0))
        {
            var a = System.Net.WebRequest.Create(A_0);
            var b = a.GetResponse();
            var c = new System.IO.MemoryStream();
            using (var d = b.GetResponseStream())
                ByteUtil.CopyStream(d, c);
            c.Position = 0;
            return c;
        }
        return File.OpenRead(A_0);
    }

    /// <returns> true if the current process is 64bits </returns>
    public static bool Is64BitProcess()
    {
        return IntPtr.Size == 8;
    }

    /// <returns> true if the environment variable is set </returns>
    public static bool HasEnvironmentVariable()
    {
        return Environment.GetEnvironmentVariable(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) != null;
    }

    /// <returns> true if the current environment is windows </returns>
    public static bool IsWindows()
    {
        var a = Environment.OSVersion.Platform;
        switch (a)
        {
            case PlatformID.Win32NT:
            case PlatformID.Win32Windows:
            case PlatformID.Win32S:
                return true;
            case PlatformID.MacOSX:
            case PlatformID.Unix:
                return false;
            case PlatformID.Xbox:
                return false;
        }
        return false;
    }

    /// <returns> true if we are running under linux, macos, or similar variations. </returns>
    public static bool IsNotWindows()
    {
        return !IsWindows();
    }

    /// <summary>
    /// Adds all the paths listed under a registry key to a dictionary for quick
    /// access
    /// </summary>
    /// <param name="A_0">
    /// Dictionary receiving the paths
    /// </param>
    public static void CollectRegistryValues(IDictionary A_0)
    {
        var a = CombineEnvironmentPath();
        using (var b = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), false))
        {
            if (b == null)
                return;
            var c = b.GetValueNames();
            var d = c;
            for (var i = 0; i < d.Length; i++)
            {
                var e = d[i];
                var f = (String)b.GetValue(e);
                if (!Path.IsPathRooted(f))
                    f = Path.Combine(a, f);
                A_0[f] = f;
            }
        }
    }

    private static String CombineEnvironmentPath()
    {
        return Path.Combine(Environment.GetEnvironmentVariable(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    }

    /// <returns> the platform-specific base path </returns>
    public static String GetBasePath()
    {
        if (!IsWindows())
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
        return CombineEnvironmentPath();
    }

    /// <returns> the given path unchanged </returns>
    public static String ResolvePath(String A_0)
    {
        return A_0;
    }

    /// <returns> the given path unchanged </returns>
    public static String NormalizePath(String A_0)
    {
        return A_0;
    }
}
