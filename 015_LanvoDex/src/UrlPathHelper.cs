/*
 * Static string helpers for link targets and file paths: they split off '#' fragments, test for
 * schemes, drive-letter paths and file or mail prefixes, and join a base with a relative path.
 * ResolveUri returns absolute targets as given and appends the rest to the base through
 * CombinePaths, while ResolveEscapedUri first decodes %XX sequences with EscapeUri.
 * NormalizeEscapes goes the other way, percent-encoding characters through UnescapeUri, but only
 * when HasUnescapedCharacters finds a raw unsafe character or a stray '%'. The class keeps no
 * state.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;

internal class UrlPathHelper
{
    private const string UnsafeCharacters = " <>{}|^[]`\"%";
    /// <summary>
    /// Characters whose raw presence makes HasUnescapedCharacters report that a URI needs encoding.
    /// </summary>
    private static readonly char[] UnsafeUriChars = new char[] { ' ', '<', '>', '{', '}', '|', '^', '[', ']', '`', '"' };
    /// <summary>
    /// Both slash kinds, so GetDirectory and HasEncodedSeparator treat Windows and URL style paths
    /// alike.
    /// </summary>
    private static readonly char[] PathSeparators = new char[] { '/', '\\' };

    private UrlPathHelper()
    {
    }

    public static string ResolveUri(string baseUri, string uri)
    {
        if (IsAbsolute(uri))
        {
            return uri;
        }
        return CombinePaths(baseUri, uri);
    }

    public static string ResolveEscapedUri(string baseUri, string uri)
    {
        // Decoding happens before the absolute check, so an encoded target such as one with %3A is
        // tested as the decoded text.
        uri = EscapeUri(uri);
        if (IsAbsolute(uri))
        {
            return uri;
        }
        return CombinePaths(baseUri, uri);
    }

    public static string StripFragment(string uri)
    {
        // Only the first '#' counts: "a#b#c" yields "a" here and "b#c" in GetFragment.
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

    public static string JoinPaths(string first, string second)
    {
        // A null first part is treated as empty; an empty second part leaves the first unchanged
        // with no joiner appended.
        if (first == null)
        {
            first = string.Empty;
        }
        if (DataUtils.IsNonEmpty(second))
        {
            return first + PdfNamedAction.b("", 5) + second;
        }
        return first;
    }

    public static bool HasScheme(string uri)
    {
        return uri.IndexOf(':') > 1;
    }

    public static bool IsLocalPath(string uri)
    {
        if (IsWindowsPath(uri))
        {
            return true;
        }
        return IsFileScheme(uri);
    }

    public static bool IsWindowsPath(string uri)
    {
        // At least three characters are needed, so a bare "C:" is not a Windows path; "C:\x" and
        // "C:/x" are.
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

    public static bool IsFileScheme(string uri)
    {
        return uri.StartsWith(PdfNamedAction.b("", 9));
    }

    public static bool IsMailto(string uri)
    {
        return uri.StartsWith(PdfNamedAction.b("", 6));
    }

    private static bool IsAsciiLetter(char c)
    {
        if (c >= 'a' && c <= 'z')
        {
            return true;
        }
        if (c < 'A')
        {
            return false;
        }
        return c <= 'Z';
    }

    public static string CombinePaths(string basePath, string relativePath)
    {
        // With no base the relative part is returned as is.
        if (!DataUtils.IsNonEmpty(basePath))
        {
            return relativePath;
        }
        string separator;
        if (basePath.IndexOf(PdfNamedAction.b("", 4)) == -1)
        {
            separator = PdfNamedAction.b("", 4);
        }
        else
        {
            separator = PdfNamedAction.b("", 4);
        }
        // Avoids a doubled separator when the base already ends with one.
        if (basePath.EndsWith(separator))
        {
            return basePath + relativePath;
        }
        return basePath + separator + relativePath;
    }

    public static string GetDirectory(string path)
    {
        int index = path.LastIndexOfAny(PathSeparators);
        if (index >= 0)
        {
            // Math.Max keeps a leading root separator: "/file" has its separator at 0 and yields
            // "/", while "a/b/c" yields "a/b".
            return path.Substring(0, Math.Max(index, 1));
        }
        return PdfNamedAction.b("", 15);
    }

    public static bool HasEncodedSeparator(string path)
    {
        int dotIndex = path.LastIndexOf('.');
        int separatorIndex = path.LastIndexOfAny(PathSeparators);
        int markerIndex = path.IndexOf(PdfNamedAction.b("", 15));
        // False when the last dot falls before the last separator, meaning the final segment has
        // no dot.
        if (dotIndex <= separatorIndex)
        {
            return false;
        }
        if (markerIndex < 0)
        {
            return true;
        }
        // With the marker present, the result is false only when it starts exactly two characters
        // before the last separator.
        return markerIndex + 2 != separatorIndex;
    }

    public static bool HasLongPathPrefix(string path)
    {
        return path.StartsWith(PdfNamedAction.b("", 19));
    }

    public static string NormalizeEscapes(string uri)
    {
        // Strings that are already well formed, local paths and file URIs come back unchanged.
        if (!HasUnescapedCharacters(uri))
        {
            return uri;
        }
        return UnescapeUri(uri);
    }

    public static string UnescapeUri(string uri)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < uri.Length; i++)
        {
            char c = uri[i];
            // Each matching character becomes '%' plus the hex of its low byte; all others are
            // copied as is.
            if (IsUnsafeChar(c))
            {
                AppendEscape(builder, c);
            }
            else
            {
                builder.Append(c);
            }
        }
        return builder.ToString();
    }

    public static string EscapeUri(string uri)
    {
        if (!DataUtils.IsNonEmpty(uri))
        {
            return uri;
        }
        StringBuilder builder = new StringBuilder();
        int i = 0;
        while (i < uri.Length)
        {
            char c = uri[i];
            // A '%' is decoded only when a full valid three-character sequence follows, e.g.
            // "a%20b" becomes "a b"; a trailing or non-hex '%' is kept literally.
            if (c == '%' && i + 2 < uri.Length)
            {
                string sequence = uri.Substring(i, 3);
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

    private static bool IsUnsafeChar(char c)
    {
        return PdfNamedAction.b("", 13).IndexOf(c) >= 0;
    }

    private static bool HasUnescapedCharacters(string uri)
    {
        if (!DataUtils.IsNonEmpty(uri))
        {
            return false;
        }
        if (IsWindowsPath(uri))
        {
            return false;
        }
        if (IsFileScheme(uri))
        {
            return false;
        }
        if (uri.IndexOfAny(UnsafeUriChars) >= 0)
        {
            return true;
        }
        for (int i = 0; i < uri.Length; i++)
        {
            // A '%' counts as stray only when two characters follow it and they are not a valid
            // escape, so a trailing "100%" is not flagged.
            if (uri[i] == '%' && i + 2 < uri.Length && !IsEscapeSequence(uri.Substring(i, 3)))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsAbsolute(string uri)
    {
        if (HasScheme(uri))
        {
            return true;
        }
        if (IsWindowsPath(uri))
        {
            return true;
        }
        return IsFileScheme(uri);
    }

    private static bool IsEscapeSequence(string sequence)
    {
        if (sequence.Length != 3)
        {
            return false;
        }
        if (sequence[0] != '%')
        {
            return false;
        }
        if (!DataUtils.IsHexDigit(sequence[1]))
        {
            return false;
        }
        return DataUtils.IsHexDigit(sequence[2]);
    }

    private static char DecodeEscape(string sequence)
    {
        // Combines the two hex digits as high and low nibble: "%4A" gives 4 * 16 + 10 = 74, the
        // letter 'J'.
        return (char)(DataUtils.HexDigitValue(sequence[1]) * 16 + DataUtils.HexDigitValue(sequence[2]));
    }

    private static void AppendEscape(StringBuilder builder, char c)
    {
        builder.Append('%');
        builder.Append(DataUtils.ByteToHexChars((byte)c));
    }

    public static string CombineWithFileName(string basePath, string path)
    {
        // A bare file name (no directory part) is placed beside basePath's file; a path with any
        // directory part is returned unchanged.
        if (Path.GetFileName(path) == path)
        {
            return Path.Combine(Path.GetDirectoryName(basePath), Path.GetFileName(path));
        }
        return path;
    }
}
