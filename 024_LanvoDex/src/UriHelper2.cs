/*
 * Static helpers that resolve, split, join and percent-escape URI and path strings. ResolveUri and
 * ResolveEscapedUri use IsRootedUri to decide whether a URI stays as it is or is joined onto a
 * base by JoinUri. EncodeUri runs NeedsEscaping before EscapeUriChars, and UnescapeUri decodes
 * valid percent triples. The static constructor fills the UnsafeChars and PathSeparators arrays
 * that several checks share.
 */
using System;
using System.IO;
using System.Text;

internal class UriHelper2
{
    private const string UnsafeCharsText = " <>{}|^[]`\"%";

    /// <summary>
    /// NeedsEscaping reports true as soon as any of these characters appears.
    /// </summary>
    private static readonly char[] UnsafeChars;

    /// <summary>
    /// Holds both slash styles, so separator searches accept forward and back slashes alike.
    /// </summary>
    private static readonly char[] PathSeparators;

    private UriHelper2() { }

    /// <summary>
    /// Rooted input is returned unchanged. For example "C:/a" is kept because IsWindowsDrivePath
    /// matches it, even though its colon at index 1 fails HasDeviceColon.
    /// </summary>
    public static string ResolveUri(string baseUri, string uri)
    {
        if (!IsRootedUri(uri))
        {
            return JoinUri(baseUri, uri);
        }
        return uri;
    }

    public static string ResolveEscapedUri(string baseUri, string uri)
    {
        // Unescaping comes before the root test, so an escaped drive letter or scheme is
        // recognised once it is decoded.
        uri = UnescapeUri(uri);
        if (!IsRootedUri(uri))
        {
            return JoinUri(baseUri, uri);
        }
        return uri;
    }

    public static string GetPathPart(string uri)
    {
        // The split is at the first '#', so "a#b#c" gives the path "a", and GetFragment gives
        // "b#c".
        int index = uri.IndexOf('#');
        if (index < 0)
        {
            return uri;
        }
        return uri.Substring(0, index);
    }

    public static string GetFragment(string uri)
    {
        int index = uri.IndexOf('#');
        if (index < 0)
        {
            return string.Empty;
        }
        return uri.Substring(index + 1);
    }

    /// <summary>
    /// A null first becomes empty, and a second that fails aaxq returns first alone. Unlike
    /// JoinUri, the separator is inserted even if first already ends with it.
    /// </summary>
    public static string CombineUriPaths(string first, string second)
    {
        if (first == null)
        {
            first = string.Empty;
        }
        if (!StringUtil.aaxq(second))
        {
            return first;
        }
        return first + spr2536.aawt("\u1ddd") + second;
    }

    public static bool HasDeviceColon(string uri)
    {
        // The result is true only when the first colon is past index 1. "http:" (colon at 4)
        // counts, while "C:" (colon at 1) and ":x" do not.
        return uri.IndexOf(':') > 1;
    }

    public static bool IsAbsolutePath(string uri)
    {
        if (!IsWindowsDrivePath(uri))
        {
            return HasFileScheme(uri);
        }
        return true;
    }

    public static bool IsWindowsDrivePath(string uri)
    {
        // At least three characters are needed: a letter, a colon, then a slash or backslash. So
        // "C:" alone is rejected.
        if (uri.Length <= 2)
        {
            return false;
        }
        if (!IsAsciiLetter(uri[0]))
        {
            return false;
        }
        if (uri[1] != ':')
        {
            return false;
        }
        if (uri[2] == '\\')
        {
            return true;
        }
        return uri[2] == '/';
    }

    public static bool HasFileScheme(string uri)
    {
        return uri.StartsWith(spr2536.aawt("\u1de6\u1de3\u1ddd\u1dd2\u1dce\u1ddd\u1dc7"));
    }

    public static bool HasSchemeSeparator(string uri)
    {
        return uri.StartsWith(spr2536.aawt("\u1dd6\u1de1\u1dd5"));
    }

    /// <summary>
    /// Only ASCII letters pass, so accented or other non-ASCII letters are rejected.
    /// </summary>
    private static bool IsAsciiLetter(char c)
    {
        if (c >= 'a' && c <= 'z')
        {
            return true;
        }
        return c >= 'A' && c <= 'Z';
    }

    public static string JoinUri(string baseUri, string uri)
    {
        // When baseUri fails aaxq, uri is returned alone. Otherwise the separator is added only if
        // the base does not already end with it.
        if (!StringUtil.aaxq(baseUri))
        {
            return uri;
        }
        string separator = spr2536.aawt("\u1ddd");
        if (!baseUri.EndsWith(separator))
        {
            return baseUri + separator + uri;
        }
        return baseUri + uri;
    }

    public static string TrimToLastSeparator(string path)
    {
        // The result is the text before the last slash of either kind: "a/b/c" gives "a/b".
        // Math.Max keeps a leading separator, so "/file" gives "/" rather than an empty string.
        int index = path.LastIndexOfAny(PathSeparators);
        if (index >= 0)
        {
            return path.Substring(0, Math.Max(index, 1));
        }
        return spr2536.aawt("\u1ddd");
    }

    public static bool IsValidFileName(string path)
    {
        int dotIndex = path.LastIndexOf('.');
        int separatorIndex = path.LastIndexOfAny(PathSeparators);
        int markerIndex = path.IndexOf(spr2536.aawt("\u1de8\u1dda\u1dda\u1dae"));
        // The last dot must come after the last separator, so "dir.x/file" fails and "a/b.txt"
        // passes. A path with neither a dot nor a separator (-1 <= -1) also fails.
        if (dotIndex <= separatorIndex)
        {
            return false;
        }
        if (markerIndex < 0)
        {
            return true;
        }
        return markerIndex + 2 != separatorIndex;
    }

    public static bool HasLongScheme(string uri)
    {
        return uri.StartsWith(spr2536.aawt("\u1dde\u1dda\u1dd1\u1dd2\u1ddb\u1de0"));
    }

    public static string EncodeUri(string uri)
    {
        if (!NeedsEscaping(uri))
        {
            return uri;
        }
        return EscapeUriChars(uri);
    }

    public static string EscapeUriChars(string uri)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < uri.Length; i++)
        {
            char c = uri[i];
            // A character in the IsReservedChar set becomes '%' plus aaxm of its value cast to
            // byte, which keeps only the low 8 bits; every other character is copied as is.
            if (!IsReservedChar(c))
            {
                stringBuilder.Append(c);
            }
            else
            {
                AppendEscaped(stringBuilder, c);
            }
        }
        return stringBuilder.ToString();
    }

    public static string UnescapeUri(string uri)
    {
        if (!StringUtil.aaxq(uri))
        {
            return uri;
        }
        StringBuilder stringBuilder = new StringBuilder();
        int i = 0;
        while (i < uri.Length)
        {
            char c = uri[i];
            // A triple is tried only when two characters follow the '%'. A '%' in either of the
            // last two positions is copied literally.
            if (c == '%' && i + 2 < uri.Length)
            {
                string text = uri.Substring(i, 3);
                if (IsEscapeSequence(text))
                {
                    stringBuilder.Append(DecodeEscape(text));
                    i += 3;
                    continue;
                }
            }
            stringBuilder.Append(c);
            i++;
        }
        return stringBuilder.ToString();
    }

    private static bool IsReservedChar(char c)
    {
        return spr2536.aawt("\u1ddc\u1ddd\u1dda\u1dd9\u1dda\u1dcb\u1dee\u1dce\u1de6\u1dd9").IndexOf(c) >= 0;
    }

    /// <summary>
    /// Drive paths and file-scheme strings never need escaping. Otherwise the check looks for any
    /// unsafe character, or any '%' that does not start a valid triple.
    /// </summary>
    private static bool NeedsEscaping(string uri)
    {
        if (!StringUtil.aaxq(uri))
        {
            return false;
        }
        if (IsWindowsDrivePath(uri))
        {
            return false;
        }
        if (HasFileScheme(uri))
        {
            return false;
        }
        if (uri.IndexOfAny(UnsafeChars) >= 0)
        {
            return true;
        }
        for (int i = 0; i < uri.Length; i++)
        {
            if (uri[i] == '%' && i + 2 < uri.Length && !IsEscapeSequence(uri.Substring(i, 3)))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsRootedUri(string uri)
    {
        if (HasDeviceColon(uri))
        {
            return true;
        }
        if (IsWindowsDrivePath(uri))
        {
            return true;
        }
        return HasFileScheme(uri);
    }

    /// <summary>
    /// Accepts exactly three characters: a '%' followed by two characters that both pass aaxl.
    /// </summary>
    private static bool IsEscapeSequence(string text)
    {
        if (text.Length != 3)
        {
            return false;
        }
        if (text[0] != '%')
        {
            return false;
        }
        if (!StringUtil.aaxl(text[1]))
        {
            return false;
        }
        return StringUtil.aaxl(text[2]);
    }

    private static char DecodeEscape(string text)
    {
        // Treats the aaxp values of the two characters as the high and low base-16 digits of one
        // character code.
        return (char)(StringUtil.aaxp(text[1]) * 16 + StringUtil.aaxp(text[2]));
    }

    private static void AppendEscaped(StringBuilder builder, char c)
    {
        builder.Append('%');
        builder.Append(StringUtil.aaxm((byte)c));
    }

    public static string CombineWithDirectory(string basePath, string fileName)
    {
        // A fileName with no directory part is placed in basePath's directory, so "d/x.txt" with
        // "y.txt" combines "d" and "y.txt". A fileName with a directory part is returned
        // unchanged.
        if (Path.GetFileName(fileName) == fileName)
        {
            return Path.Combine(Path.GetDirectoryName(basePath), Path.GetFileName(fileName));
        }
        return fileName;
    }

    static UriHelper2()
    {
        // Holds the characters of UnsafeCharsText except '%', because a '%' is judged by whether
        // it starts a valid escape triple.
        UnsafeChars = new char[11]
        {
            ' ',
            '<',
            '>',
            '{',
            '}',
            '|',
            '^',
            '[',
            ']',
            '`',
            '"'
        };
        PathSeparators = new char[2] { '/', '\\' };
    }
}
