/*
 * Static helpers that open an embedded resource, a URI or a local file as a stream, report the
 * process bitness, whether an environment variable is set and whether the OS is Windows, and
 * collect paths listed in a registry key into a dictionary. Every fixed string, such as the
 * message format, variable names, registry key and default path, comes from
 * RecordTableEnumerator.b.
 */
using System.IO;
using System.Net;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Reflection;
using Microsoft.Win32;

internal class AssemblyResources {
    /// <summary>
    /// The private constructor prevents instances, since every member is static.
    /// </summary>
    private AssemblyResources() {
    }

    public static Stream OpenManifestResource(string name) {
        // GetCallingAssembly yields the assembly of the caller, so the resource is looked up there
        // and not in this assembly.
        var callingAssembly = Assembly.GetCallingAssembly();
        Stream manifestResourceStream = callingAssembly.GetManifestResourceStream(name);
        // GetManifestResourceStream returns null for an unknown name, so callers get an exception
        // instead of a null stream.
        if (manifestResourceStream == null) {
            throw new
 InvalidOperationException(string.Format(RecordTableEnumerator.b("", 3), name));
        }
        return manifestResourceStream;
    }

    public static Stream OpenSourceStream(string path) {
        if (UriHelper.HasUriScheme(path)) {
            // For a path with a URI scheme, the response stream and an in-memory target go to
            // BitDecoder.alyq, and the response stream is disposed once that call returns.
            WebRequest request = WebRequest.Create(path);
            WebResponse response = request.GetResponse();
            MemoryStream target = new MemoryStream();
            using (Stream stream = response.GetResponseStream()) {
                BitDecoder.alyq(stream, target);
            }
            // Rewinds the buffer so the caller reads from the start.
            target.Position = 0L;
            return target;
        }
        return File.OpenRead(path);
    }

    public static bool Is64BitProcess() {
        // An 8-byte pointer means a 64-bit process and 4 bytes means 32-bit.
        return IntPtr.Size == 8;
    }

    public static bool HasEnvironmentFlag() {
        // This is true whenever the variable exists, whatever its value.
        return Environment.GetEnvironmentVariable(RecordTableEnumerator.b("", 1)) != null;
    }

    public static bool IsWindows() {
        var platform = Environment.OSVersion.Platform;
        switch (platform) {
        case PlatformID.Win32NT:
        case PlatformID.Win32S:
        case PlatformID.Win32Windows:
            return true;
        }
        return false;
    }

    public static bool IsNotWindows() {
        return !IsWindows();
    }

    /// <summary>
    /// Opens an HKLM key read-only and returns with no change if the key is absent. Relative values
    /// are joined to the base directory, and each path is both key and value, so repeated paths
    /// collapse into one entry.
    /// </summary>
    public static void LoadRegistryPaths(IDictionary paths) {
        string baseDirectory = GetBaseDirectory();
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RecordTableEnumerator.b("", 4), false)) {
            if (key == null) {
                return;
            }
            foreach (string valueName in key.GetValueNames()) {
                var path = (string)key.GetValue(valueName);
                if (!Path.IsPathRooted(path)) {
                    path = Path.Combine(baseDirectory, path);
                }
                paths[path] = path;
            }
        }
    }

    private static string GetBaseDirectory() {
        // If the environment variable is unset, Path.Combine gets null and throws
        // ArgumentNullException.
        return Path.Combine(Environment.GetEnvironmentVariable(RecordTableEnumerator.b("", 16)), RecordTableEnumerator.b("", 16));
    }

    public static string GetDefaultPath() {
        return (!IsWindows()) ? RecordTableEnumerator.b("", 13) : GetBaseDirectory();
    }

    public static string NormalizePath(string path) {
        return path;
    }

    public static string PassThrough(string value) {
        return value;
    }
}
