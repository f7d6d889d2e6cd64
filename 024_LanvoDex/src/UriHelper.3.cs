using System;
using System.IO;
using System.Text;

/// <summary>
/// Extended Uri class that provides more functionality for merging Urls and such..<br />
/// </summary>
internal class UriHelper
{
    /// <summary>
    /// A collection of invalid URL characters
    /// </summary>
    private const string InvalidUrlChars = " <>{}|^[]`\"%";

    /// <summary>
    /// Invalid URL characters that require escaping (without the escape char itself)
    /// </summary>
    private static readonly char[] InvalidUrlCharArray = new[] { ' ', '<', '>', '{', '}', '|', '^', '[', ']', '`', '"' };

    /// <summary>
    /// URI separators
    /// </summary>
    private static readonly char[] UriSeparators = new[] { '/', '\\' };

    /// <summary>
    /// Private constructor since all methods are static
    /// </summary>
    private UriHelper()
    {
    }

    /// <summary>
    /// Combine the two URLs that don't lose any vital information<br/>
    /// </summary>
    /// <param name="rootUrl">The base Url</param>
    /// <param name="newUrl">The Url to merge</param>
    /// <returns>An absolute Url</returns>
    public static string Combine(string rootUrl, string newUrl)
    {
        if (!IsAbsolutePath(newUrl))
            return JoinSegments(rootUrl, newUrl);

        return newUrl;
    }

    /// <summary>
    /// Combine the two URLs after unescaping the new url.
    /// </summary>
    /// <param name="rootUrl">The base Url to use (the one the second comes from)</param>
    /// <param name="newUrl">The Url to merge (relative)</param>
    /// <returns>An absolute Url</returns>
    public static string CombineUnescaped(string rootUrl, string newUrl)
    {
        newUrl = Unescape(newUrl);
        if (!IsAbsolutePath(newUrl))
            return JoinSegments(rootUrl, newUrl);

        return newUrl;
    }

    /// <summary>
    /// Return the url without any fragment part (#).
    /// </summary>
    /// <param name="url"> </param>
    /// <returns></returns>
    public static string StripFragment(string url)
    {
        int index = url.IndexOf('#');
        if (index < 0)
            return url;

        return url.Substring(0, index);
    }

    /// <summary>
    /// Return the url fragment if any, else an empty string.
    /// </summary>
    /// <param name="url"> </param>
    /// <returns></returns>
    public static string GetFragment(string url)
    {
        int index = url.IndexOf('#');
        if (index < 0)
            return string.Empty;

        return url.Substring(index + 1);
    }

    /// <summary>
    /// Appends the part to the url with a separator, if the part is not empty.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="part"></param>
    /// <returns></returns>
    public static string CombineUrl(string url, string part)
    {
        if (url == null)
            url = string.Empty;

        if (!AlignmentHelper.ablu(part))
            return url;

        return url + "/" + part;
    }

    /// <summary>
    /// Does the path contain a scheme or drive colon after the first char?
    /// </summary>
    /// <param name="path">The path to check</param>
    public static bool HasSchemeColon(string path)
    {
        return path.IndexOf(':') > 1;
    }

    /// <summary>
    /// Is this a rooted path (drive letter or leading separator)?
    /// </summary>
    /// <param name="path">The path to check</param>
    public static bool IsRootedPath(string path)
    {
        if (IsWindowsRooted(path))
            return true;

        return StartsWithSeparator(path);
    }

    /// <summary>
    /// Is this a full path starting with drive letter
    /// </summary>
    /// <param name="path">Path to validate</param>
    /// <returns>True if has drive letter</returns>
    public static bool IsWindowsRooted(string path)
    {
        if (path.Length <= 2)
            return false;

        if (!IsAsciiLetter(path[0]) || path[1] != ':')
            return false;

        return path[2] == '\\' || path[2] == '/';
    }

    public static bool StartsWithSeparator(string path)
    {
        return path.StartsWith("/");
    }

    public static bool StartsWithSpecialPrefix(string path)
    {
        return path.StartsWith("http://");
    }

    private static bool IsAsciiLetter(char c)
    {
        if (c >= 'a' && c <= 'z')
            return true;

        return c >= 'A' && c <= 'Z';
    }

    /// <summary>
    /// Adds the new URL to the root URL using the separator style of the root.
    /// </summary>
    /// <param name="rootUrl"></param>
    /// <param name="newUrl"></param>
    /// <returns></returns>
    public static string JoinSegments(string rootUrl, string newUrl)
    {
        if (!AlignmentHelper.ablu(rootUrl))
            return newUrl;

        string separator = rootUrl.IndexOf("\\") == -1 ? "/" : "\\";

        if (rootUrl.EndsWith(separator))
            return rootUrl + newUrl;

        return rootUrl + separator + newUrl;
    }

    /// <summary>
    /// Get the path of the string - everything before the last separator char.
    /// </summary>
    /// <param name="url">the url to get the parent part from</param>
    /// <returns>the parent path</returns>
    public static string GetParentDirectory(string url)
    {
        int index = url.LastIndexOfAny(UriSeparators);
        if (index >= 0)
            return url.Substring(0, Math.Max(index, 1));

        return string.Empty;
    }

    /// <summary>
    /// Does the path end with a file name (has an extension after the last separator)?
    /// </summary>
    /// <param name="path">the path to check</param>
    public static bool IsFileName(string path)
    {
        int dotIndex = path.LastIndexOf('.');
        int separatorIndex = path.LastIndexOfAny(UriSeparators);
        int schemeIndex = path.IndexOf("://");

        if (dotIndex <= separatorIndex)
            return false;

        if (schemeIndex < 0)
            return true;

        return schemeIndex + 2 != separatorIndex;
    }

    public static bool StartsWithFilePrefix(string path)
    {
        return path.StartsWith("file://");
    }

    /// <summary>
    /// Check if the given URL contains illegal characters<br />
    /// If found any then make escape of it (replace them by valid characters)
    /// </summary>
    /// <param name="url">The URL to check</param>
    /// <returns>The URL safe to use</returns>
    public static string EnsureEscaped(string url)
    {
        if (!NeedsEscaping(url))
            return url;

        return Escape(url);
    }

    /// <summary>
    /// Replace every invalid character ({InvalidUrlChars}) by its escaped form.
    /// </summary>
    /// <param name="url">The URL to escape</param>
    /// <returns>The escaped URL</returns>
    public static string Escape(string url)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < url.Length; i++)
        {
            char c = url[i];
            if (IsInvalidChar(c))
                AppendEscaped(builder, c);
            else
                builder.Append(c);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Replace every valid escape sequence (%XX) by the char it stands for.
    /// </summary>
    /// <param name="url">The URL to unescape</param>
    /// <returns>The unescaped URL</returns>
    public static string Unescape(string url)
    {
        if (!AlignmentHelper.ablu(url))
            return url;

        StringBuilder builder = new StringBuilder();
        int i = 0;
        while (i < url.Length)
        {
            char c = url[i];
            if (c == '%' && i + 2 < url.Length)
            {
                string sequence = url.Substring(i, 3);
                if (IsEscapeSequence(sequence))
                {
                    builder.Append(DecodeEscape(sequence));
                    i += 3;
                    continue;
                }
            }
            builder.Append(c);
            i++;
        }
        return builder.ToString();
    }

    private static bool IsInvalidChar(char c)
    {
        return InvalidUrlChars.IndexOf(c) >= 0;
    }

    private static bool NeedsEscaping(string url)
    {
        if (!AlignmentHelper.ablu(url))
            return false;

        if (IsWindowsRooted(url) || StartsWithSeparator(url))
            return false;

        if (url.IndexOfAny(InvalidUrlCharArray) >= 0)
            return true;

        for (int i = 0; i < url.Length; i++)
        {
            if (url[i] == '%' && i + 2 < url.Length && !IsEscapeSequence(url.Substring(i, 3)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Is this a valid absolute file path?
    /// </summary>
    /// <param name="path">Path to validate</param>
    /// <returns>Is Valid?</returns>
    private static bool IsAbsolutePath(string path)
    {
        if (HasSchemeColon(path))
            return true;

        // Does it begin with c:\ or c:/?
        if (IsWindowsRooted(path))
            return true;

        return StartsWithSeparator(path);
    }

    private static bool IsEscapeSequence(string sequence)
    {
        return sequence.Length == 3
            && sequence[0] == '%'
            && AlignmentHelper.ablp(sequence[1])
            && AlignmentHelper.ablp(sequence[2]);
    }

    private static char DecodeEscape(string sequence)
    {
        return (char)(AlignmentHelper.ablt(sequence[1]) * 16 + AlignmentHelper.ablt(sequence[2]));
    }

    private static void AppendEscaped(StringBuilder builder, char c)
    {
        builder.Append('%');
        builder.Append(AlignmentHelper.ablq((byte)c));
    }

    /// <summary>
    /// If the new path is a bare file name, place it in the directory of the root path.
    /// </summary>
    /// <param name="rootPath">The path whose directory is used</param>
    /// <param name="newPath">The path to combine</param>
    /// <returns>The combined path</returns>
    public static string CombineWithFileName(string rootPath, string newPath)
    {
        if (Path.GetFileName(newPath) == newPath)
            return Path.Combine(Path.GetDirectoryName(rootPath), Path.GetFileName(newPath));

        return newPath;
    }
}
