/*
 * Static helpers classify a URL or path as absolute (scheme, drive root or a prefix test), join
 * relative ones onto a base path, split off fragments and directories, and percent-escape or
 * unescape characters. Resolve and ResolveUnescaped are the entry points that combine these
 * checks; escaping and unescaping share IsEscapeSequence, so text already holding valid "%XX" runs
 * is left as is. PageEnumerator keeps a PageList, an index and a current value, and Advance moves
 * the index before reading the new current value.
 */
using System;
using System.Linq;
using System.Text;

internal class UrlUtil
{
    private const string UnsafeChars = " <>{}|^[]`\"%";

    /// <summary>
    /// Unlike the constant above, this set has no '%'; NeedsEscape handles '%' separately so that
    /// valid escape sequences don't force a re-escape.
    /// </summary>
    private static readonly char[] UnsafeCharArray = new char[]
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

    private static readonly char[] PathSeparators = new char[]
    {
        '/',
        '\\'
    };

    /// <summary>
    /// All members are static, so the private constructor stops instances being created.
    /// </summary>
    private UrlUtil()
    {
    }

    public static string Resolve(string basePath, string url)
    {
        if (!UrlUtil.IsAbsolute(url))
        {
            return UrlUtil.JoinPath(basePath, url);
        }
        return url;
    }

    public static string ResolveUnescaped(string basePath, string url)
    {
        // Unescaping comes first so the absolute check sees decoded text: "C%3A/x" becomes "C:/x",
        // which counts as drive-rooted and is returned without joining.
        url = UrlUtil.Unescape(url);
        if (!UrlUtil.IsAbsolute(url))
        {
            return UrlUtil.JoinPath(basePath, url);
        }
        return url;
    }

    public static string RemoveFragment(string url)
    {
        // Only the first '#' counts: "a#b#c" gives "a" here and "b#c" from GetFragment.
        int num = url.IndexOf('#');
        if (num < 0)
        {
            return url;
        }
        return url.Substring(0, num);
    }

    public static string GetFragment(string url)
    {
        int num = url.IndexOf('#');
        if (num < 0)
        {
            return string.Empty;
        }
        return url.Substring(num + 1);
    }

    public static string JoinWithSeparator(string first, string second)
    {
        if (first == null)
        {
            first = string.Empty;
        }
        // When second has no text, first comes back without a trailing separator.
        if (!GeneralUtils.HasText(second))
        {
            return first;
        }
        return first + LanvoDex.Actions.PdfNamedAction.b("", 8) + second;
    }

    public static bool HasScheme(string url)
    {
        // The colon must be past index 1, so "http:x" (colon at 4) has a scheme, while "C:\x"
        // (colon at 1) is left to IsDriveRooted.
        return url.IndexOf(':') > 1;
    }

    public static bool IsRooted(string path)
    {
        if (!UrlUtil.IsDriveRooted(path))
        {
            return UrlUtil.IsFileUri(path);
        }
        return true;
    }

    public static bool IsDriveRooted(string path)
    {
        // Needs at least three characters: "C:" alone or "C:x" is not drive-rooted, "C:/x" is.
        if (path.Length <= 2)
        {
            return false;
        }
        if (!UrlUtil.IsLatinLetter(path[0]))
        {
            return false;
        }
        if (path[1] != ':')
        {
            return false;
        }
        if (path[2] == '\\')
        {
            return true;
        }
        return path[2] == '/';
    }

    public static bool IsFileUri(string url)
    {
        return url.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    public static bool StartsWithUnsafeChar(string url)
    {
        return url.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    private static bool IsLatinLetter(char c)
    {
        if (c >= 'a' && c <= 'z')
        {
            return true;
        }
        // Checks ASCII letters only: 'a'..'z' pass first, anything below 'A' fails, and the rest
        // pass only up to 'Z'.
        if (c < 'A')
        {
            return false;
        }
        return c <= 'Z';
    }

    public static string JoinPath(string basePath, string relativePath)
    {
        if (!GeneralUtils.HasText(basePath))
        {
            return relativePath;
        }
        string text = LanvoDex.Actions.PdfNamedAction.b("", 3);
        // The separator is added only when basePath lacks it, so a base that already ends with it
        // gets no second one.
        if (basePath.EndsWith(text))
        {
            return basePath + relativePath;
        }
        return basePath + text + relativePath;
    }

    public static string GetDirectory(string path)
    {
        int num = path.LastIndexOfAny(UrlUtil.PathSeparators);
        if (num >= 0)
        {
            // Math.Max keeps at least one character, so "/x" gives "/" instead of an empty string;
            // "a/b/c.txt" gives "a/b".
            return path.Substring(0, Math.Max(num, 1));
        }
        return LanvoDex.Actions.PdfNamedAction.b("", 14);
    }

    public static bool HasFileExtension(string path)
    {
        int dotIndex = path.LastIndexOf('.');
        int separatorIndex = path.LastIndexOfAny(UrlUtil.PathSeparators);
        int markerIndex = path.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 5));
        // The dot must come after the last separator: "dir.v1/file" has the dot at 3 and the
        // separator at 6, so it has no extension.
        if (dotIndex <= separatorIndex)
        {
            return false;
        }
        if (markerIndex < 0)
        {
            return true;
        }
        // When the looked-up string occurs, the result is false only if its first match starts two
        // characters before the last separator.
        return markerIndex + 2 != separatorIndex;
    }

    public static bool HasSpecialPrefix(string url)
    {
        return url.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    public static string EscapeIfNeeded(string url)
    {
        if (UrlUtil.NeedsEscape(url))
        {
            return UrlUtil.Escape(url);
        }
        return url;
    }

    public static string Escape(string url)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < url.Length; i++)
        {
            char c = url[i];
            if (!UrlUtil.NeedsEscaping(c))
            {
                stringBuilder.Append(c);
            }
            else
            {
                // Each listed character becomes '%' followed by GeneralUtils.ByteToHexChars of its
                // value cast to byte.
                UrlUtil.AppendEscaped(stringBuilder, c);
            }
        }
        return stringBuilder.ToString();
    }

    public static string Unescape(string url)
    {
        if (!GeneralUtils.HasText(url))
        {
            return url;
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        int i = 0;
        while (i < url.Length)
        {
            char c = url[i];
            // A '%' is decoded only when two more characters follow and form hex digits: "a%41b"
            // yields 'a', the character 65, then 'b', while "%4" or "%zz" is copied unchanged.
            if (c == '%' && i + 2 < url.Length)
            {
                string text = url.Substring(i, 3);
                if (UrlUtil.IsEscapeSequence(text))
                {
                    stringBuilder.Append(UrlUtil.DecodeEscapeSequence(text));
                    i += 3;
                    continue;
                }
            }
            stringBuilder.Append(c);
            i++;
        }
        return stringBuilder.ToString();
    }

    private static bool NeedsEscaping(char c)
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 16).IndexOf(c) >= 0;
    }

    private static bool NeedsEscape(string url)
    {
        if (!GeneralUtils.HasText(url))
        {
            return false;
        }
        // Drive-rooted paths and strings passing IsFileUri are never escaped, whatever they
        // contain.
        if (UrlUtil.IsDriveRooted(url))
        {
            return false;
        }
        if (UrlUtil.IsFileUri(url))
        {
            return false;
        }
        if (url.IndexOfAny(UrlUtil.UnsafeCharArray) >= 0)
        {
            return true;
        }
        for (int i = 0; i < url.Length; i++)
        {
            // A '%' with two following characters that aren't hex digits forces escaping
            // ("100%zz"), while a '%' near the end ("100%") does not.
            if (url[i] == '%' && i + 2 < url.Length && !UrlUtil.IsEscapeSequence(url.Substring(i, 3)))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsAbsolute(string url)
    {
        if (UrlUtil.HasScheme(url))
        {
            return true;
        }
        if (UrlUtil.IsDriveRooted(url))
        {
            return true;
        }
        return UrlUtil.IsFileUri(url);
    }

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
        if (!GeneralUtils.IsHexDigit(text[1]))
        {
            return false;
        }
        return GeneralUtils.IsHexDigit(text[2]);
    }

    private static char DecodeEscapeSequence(string text)
    {
        // Relies on IsEscapeSequence having passed; the result is high digit times 16 plus low
        // digit, so at most 255.
        return (char)(GeneralUtils.HexDigitValue(text[1]) * 16 + GeneralUtils.HexDigitValue(text[2]));
    }

    private static void AppendEscaped(System.Text.StringBuilder builder, char c)
    {
        builder.Append('%');
        builder.Append(GeneralUtils.ByteToHexChars((byte)c));
    }

    public static string CombinePath(string basePath, string fileName)
    {
        // A bare file name with no directory part goes into basePath's directory, so "/docs/a.pdf"
        // with "b.pdf" gives b.pdf inside "/docs"; any other fileName is returned unchanged.
        if (System.IO.Path.GetFileName(fileName) == fileName)
        {
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(basePath), System.IO.Path.GetFileName(fileName));
        }
        return fileName;
    }
}

internal class PageEnumerator
{
    public int _index;

    public PageList source;

    public int current;

    public PageEnumerator(PageList source, int index, int current)
    {
        this.source = source;
        this._index = index;
        this.current = current;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasNext()
    {
        return this.source.pjz() <= this._index;
    }

    public void Advance()
    {
        // The index moves first, so current always holds the value read for the new index.
        this._index++;
        this.current = this.source.pjw(this._index);
    }
}
