/*
 * Static helpers for path and URI-like strings. They join a base with a relative part unless that
 * part is already absolute, split text at the first '#', and detect drive-letter paths and scheme
 * prefixes. They also percent-escape and unescape text. Several checks compare against strings
 * produced by PdfNamedAction.b, and the escape helpers lean on NameComparer for emptiness and
 * hex-digit tests.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class UriPathHelper
{
    private const string urls = " <>{}|^[]`\"%";

    /// <summary>
    /// Any of these characters makes NeedsEscaping report true; '%' is left out because a lone '%'
    /// is judged separately by whether a valid escape follows it.
    /// </summary>
    private static readonly char[] invValidUrlChars = new char[]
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

    private static readonly char[] slashes = new char[]
    {
        '/',
        '\\'
    };

    private UriPathHelper()
    {
    }

    /// <summary>
    /// An absolute A_1, such as "C:/x", is returned unchanged and A_0 is ignored; otherwise the two
    /// are joined by CombineUriPath.
    /// </summary>
    public static string CombinePaths(string A_0, string A_1)
    {
        if (!UriPathHelper.IsAbsolute(A_1))
        {
            return UriPathHelper.CombineUriPath(A_0, A_1);
        }
        return A_1;
    }

    public static string CombineEscaped(string A_0, string A_1)
    {
        // Percent sequences in the relative part are decoded before joining, so "a%20b" is
        // combined as "a b".
        A_1 = UriPathHelper.UnescapeString(A_1);
        return UriPathHelper.CombinePaths(A_0, A_1);
    }

    public static string StripFragment(string A_0)
    {
        // Only the first '#' counts: "a.html#top" gives "a.html" here and "top" from GetFragment,
        // and text without '#' gives itself here and an empty string there.
        int num = A_0.IndexOf('#');
        if (num < 0)
        {
            return A_0;
        }
        return A_0.Substring(0, num);
    }

    public static string GetFragment(string A_0)
    {
        int num = A_0.IndexOf('#');
        if (num < 0)
        {
            return string.Empty;
        }
        return A_0.Substring(num + 1);
    }

    public static string JoinWithSeparator(string A_0, string A_1)
    {
        if (A_0 == null)
        {
            A_0 = string.Empty;
        }

        // When A_1 is empty by NameComparer's test, A_0 comes back without the separator, so a
        // null A_0 yields an empty string.
        if (!NameComparer.HasValue(A_1))
        {
            return A_0;
        }

        return A_0 + PdfNamedAction.b("㽞㽬", 5) + A_1;
    }

    public static bool HasSchemeSeparator(string A_0)
    {
        // The colon must sit at index 2 or later: "ab:c" counts, while a drive form like "C:"
        // (colon at 1) does not.
        return A_0.IndexOf(':') > 1;
    }

    public static bool IsRootedPath(string A_0)
    {
        if (!UriPathHelper.IsFullyQualified(A_0))
        {
            return UriPathHelper.StartsWithScheme(A_0);
        }
        return true;
    }

    public static bool IsFullyQualified(string A_0)
    {
        // Needs a letter, a colon and a slash or backslash: "C:\x" passes, "C:x" and "C:" fail.
        return A_0.Length > 2 && UriPathHelper.IsAsciiLetter(A_0[0]) && A_0[1] == ':' && (A_0[2] == '\\' || A_0[2] == '/');
    }

    public static bool StartsWithScheme(string A_0)
    {
        return A_0.StartsWith(PdfNamedAction.b("\u000b\u000f\u000f\u0007┥┧┣┡", 11));
    }

    public static bool StartsWithShortScheme(string A_0)
    {
        return A_0.StartsWith(PdfNamedAction.b("\u0004\u000e\u0013", 3));
    }

    private static bool IsAsciiLetter(char A_0)
    {
        return (A_0 >= 'a' && A_0 <= 'z') || (A_0 >= 'A' && A_0 <= 'Z');
    }

    public static string CombineUriPath(string A_0, string A_1)
    {
        if (!NameComparer.HasValue(A_0))
        {
            return A_1;
        }
        string str;
        // The separator is chosen by whether the base contains a certain string, and it is
        // appended only when the base does not already end with it.
        if (A_0.IndexOf(PdfNamedAction.b("\n", 0)) >= 0)
        {
            str = PdfNamedAction.b(")*", 0);
        }
        else
        {
            str = PdfNamedAction.b("acvey\u007f{", 0);
        }
        if (A_0.EndsWith(str))
        {
            return A_0 + A_1;
        }
        return A_0 + str + A_1;
    }

    public static string TrimTrailingSeparator(string A_0)
    {
        int num = A_0.LastIndexOfAny(UriPathHelper.slashes);
        if (num >= 0)
        {
            // Cuts at the last slash or backslash, keeping at least one character: "a/b/c" gives
            // "a/b" and "/a" gives "/". Text with no separator gets a fixed string instead.
            return A_0.Substring(0, Math.Max(num, 1));
        }

        return PdfNamedAction.b("w", 4);
    }

    public static bool HasPathDelimiterPattern(string A_0)
    {
        int num = A_0.LastIndexOf('.');
        int num2 = A_0.LastIndexOfAny(UriPathHelper.slashes);
        int num3 = A_0.IndexOf(PdfNamedAction.b("aacvat−ab", 5));
        // True only when the last '.' comes after the last slash, as in "dir/file.txt". It turns
        // false again when the searched string starts exactly two characters before that slash.
        // "dir.d/file" gives false.
        if (num <= num2)
        {
            return false;
        }
        return num3 < 0 || num3 + 2 != num2;
    }

    public static bool StartsWithLongScheme(string A_0)
    {
        return A_0.StartsWith(PdfNamedAction.b("\u000fcmn=ucpcce−", 13));
    }

    public static string EscapeIfNeeded(string A_0)
    {
        if (!UriPathHelper.NeedsEscaping(A_0))
        {
            return A_0;
        }
        return UriPathHelper.EscapeString(A_0);
    }

    public static string EscapeString(string A_0)
    {
        StringBuilder stringBuilder = new StringBuilder();
        int i = 0;
        while (i < A_0.Length)
        {
            char c = A_0[i];
            if (!UriPathHelper.IsReservedChar(c))
            {
                stringBuilder.Append(c);
                i++;
            }
            else
            {
                UriPathHelper.AppendEscaped(stringBuilder, c);
                i++;
            }
        }

        return stringBuilder.ToString();
    }

    public static string UnescapeString(string A_0)
    {
        if (!NameComparer.HasValue(A_0))
        {
            return A_0;
        }

        StringBuilder stringBuilder = new StringBuilder();
        int i = 0;
        while (i < A_0.Length)
        {
            char c = A_0[i];
            // Index i+2 must exist for a three-character candidate. A '%' too close to the end, or
            // one followed by non-hex text like "%zz", is copied literally.
            if (c == '%' && i + 2 < A_0.Length)
            {
                string text = A_0.Substring(i, 3);
                if (UriPathHelper.IsEscapeSequence(text))
                {
                    stringBuilder.Append(UriPathHelper.HexDecode(text));
                    i += 3;
                    continue;
                }
            }

            stringBuilder.Append(c);
            i++;
        }

        return stringBuilder.ToString();
    }

    private static bool IsReservedChar(char A_0)
    {
        return PdfNamedAction.b("", 6).IndexOf(A_0) >= 0;
    }

    private static bool NeedsEscaping(string A_0)
    {
        if (!NameComparer.HasValue(A_0))
        {
            return false;
        }

        // Drive-letter paths and scheme-prefixed strings are never reported as needing escaping.
        if (UriPathHelper.IsFullyQualified(A_0) || UriPathHelper.StartsWithScheme(A_0))
        {
            return false;
        }

        if (A_0.IndexOfAny(UriPathHelper.invValidUrlChars) >= 0)
        {
            return true;
        }

        for (int i = 0; i < A_0.Length; i++)
        {
            // A '%' that starts no valid escape forces escaping, as in "50%off". A '%' with fewer
            // than two characters after it, as in "50%", does not.
            if (A_0[i] == '%' && i + 2 < A_0.Length && !UriPathHelper.IsEscapeSequence(A_0.Substring(i, 3)))
            {
                return true;
            }
        }

        return false;
    }

    private static bool IsAbsolute(string A_0)
    {
        // Pass 0 tests for a scheme separator and pass 1 for a drive-letter path. If neither
        // matches, the result falls back to the scheme-prefix test, so any one of the three makes
        // the path absolute.
        for (int i = 0; i < 2; i++)
        {
            if (i == 1)
            {
                if (UriPathHelper.IsFullyQualified(A_0))
                {
                    return true;
                }
            }
            else if (UriPathHelper.HasSchemeSeparator(A_0))
            {
                return true;
            }
        }

        return UriPathHelper.StartsWithScheme(A_0);
    }

    private static bool IsEscapeSequence(string A_0)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i > 0)
            {
                if (!NameComparer.IsHexDigit(A_0[i]))
                {
                    return false;
                }
            }
            else
            {
                // Length and the leading '%' are checked on the first pass, before positions 1 and
                // 2 are indexed.
                if (A_0.Length != 3)
                {
                    return false;
                }

                if (A_0[0] != '%')
                {
                    return false;
                }
            }
        }

        return true;
    }

    private static char HexDecode(string A_0)
    {
        // With hex digit values d1 and d2 the result is d1*16+d2: digit values 4 and 1 give 65.
        return (char)(NameComparer.HexValue(A_0[1]) * 16 + NameComparer.HexValue(A_0[2]));
    }

    private static void AppendEscaped(StringBuilder A_0, char A_1)
    {
        A_0.Append('%');
        // The (byte) cast keeps only the low 8 bits of the character before it is written in hex.
        A_0.Append(NameComparer.ToHexString((byte)A_1));
    }

    public static string CombineFileName(string A_0, string A_1)
    {
        // If A_1 carries any directory part, it is returned as given. Otherwise just its file name
        // is placed in A_0's directory: "docs/a.pdf" with "b.png" combines "docs" and "b.png".
        if (Path.GetFileName(A_1) != A_1)
        {
            return A_1;
        }

        return Path.Combine(Path.GetDirectoryName(A_0), Path.GetFileName(A_1));
    }

    static UriPathHelper()
    {
    }
}
