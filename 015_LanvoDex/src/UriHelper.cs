/*
 * Works on URI and path strings: splitting and joining at the '#' fragment, joining base and
 * relative paths, classifying strings as drive paths or file, http or data URIs, and
 * percent-escaping or unescaping. CombineUri and CombineEscapedUri use IsAbsoluteUri to decide
 * whether the relative part replaces the base or is appended through ConcatWithSeparator.
 * EscapeIfNeeded asks NeedsEscaping first and only then rewrites the whole string through
 * EscapeUnsafeChars. Every member is static, and the only shared state is the two character arrays
 * filled once in the static constructor.
 */
using System;
using System.IO;
using System.Text;

internal class UriHelper
{
    /// <summary>
    /// These are the characters of InvalidUriChars plus '%'. Once escaping starts, every '%' is
    /// rewritten, including one that already begins a valid sequence.
    /// </summary>
    private const string UnsafeChars = " <>{}|^[]`\"%";
    private static readonly char[] InvalidUriChars;
    private static readonly char[] PathSeparators;

    static UriHelper()
    {
        // '%' is left out here because NeedsEscaping checks it separately. A string whose only '%'
        // characters begin valid escapes is therefore left unescaped.
        InvalidUriChars = new char[] { ' ', '<', '>', '{', '}', '|', '^', '[', ']', '`', '"' };
        PathSeparators = new char[] { '/', '\\' };
    }

    /// <summary>
    /// The private constructor means the class is used only through its static members.
    /// </summary>
    private UriHelper()
    {
    }

    public static string CombineUri(string basePath, string relativePath)
    {
        if (!IsAbsoluteUri(relativePath))
        {
            return ConcatWithSeparator(basePath, relativePath);
        }
        return relativePath;
    }

    public static string CombineEscapedUri(string basePath, string relativePath)
    {
        // Unescaping first means the absolute check and the returned text both use the decoded
        // form, so an encoded ':' counts toward the scheme test.
        relativePath = UnescapeString(relativePath);
        if (!IsAbsoluteUri(relativePath))
        {
            return ConcatWithSeparator(basePath, relativePath);
        }
        return relativePath;
    }

    public static string GetPathWithoutFragment(string uri)
    {
        int num = uri.IndexOf('#');
        if (num >= 0)
        {
            return uri.Substring(0, num);
        }
        return uri;
    }

    public static string GetFragment(string uri)
    {
        // The split is at the first '#', so "a#b#c" gives the fragment "b#c". Without a '#', the
        // result is empty.
        int num = uri.IndexOf('#');
        if (num < 0)
        {
            return string.Empty;
        }
        return uri.Substring(num + 1);
    }

    public static string JoinUri(string path, string fragment)
    {
        if (path == null)
        {
            path = string.Empty;
        }
        // This reverses GetPathWithoutFragment and GetFragment for strings with a single '#'. '#'
        // is added only when the fragment passes IsNotEmpty.
        if (!CommonHelpers.IsNotEmpty(fragment))
        {
            return path;
        }
        return path + "#" + fragment;
    }

    public static bool HasSchemeSeparator(string uri)
    {
        // The colon must sit past index 1, so the drive colon at index 1 in "C:\\a" is not taken
        // as a scheme, while "http:" puts it at 4.
        return uri.IndexOf(':') > 1;
    }

    public static bool IsRooted(string path)
    {
        if (!IsRootedDrivePath(path))
        {
            return StartsWithFileScheme(path);
        }
        return true;
    }

    public static bool IsRootedDrivePath(string path)
    {
        // The path needs at least three characters: a letter, ':', then '/' or '\\'. "C:" and
        // "C:foo" are rejected.
        if (path.Length <= 2)
        {
            return false;
        }
        if (!IsLetter(path[0]))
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

    public static bool StartsWithFileScheme(string uri)
    {
        return uri.StartsWith("file://");
    }

    public static bool StartsWithKnownScheme(string uri)
    {
        return uri.StartsWith("http://");
    }

    private static bool IsLetter(char c)
    {
        // Only ASCII letters pass; accented letters return false.
        if (c < 'A' || c > 'Z')
        {
            if (c >= 'a')
            {
                return c <= 'z';
            }
            return false;
        }
        return true;
    }

    public static string ConcatWithSeparator(string basePath, string relativePath)
    {
        if (!CommonHelpers.IsNotEmpty(basePath))
        {
            return relativePath;
        }
        string text;
        if (basePath.IndexOf("/") == -1)
        {
            text = "/";
        }
        else
        {
            text = "/";
        }
        // '/' is added only when the base does not already end with it, so "a/" with "b" and "a"
        // with "b" both give "a/b". A base rejected by IsNotEmpty returns relativePath as is.
        if (!basePath.EndsWith(text))
        {
            return basePath + text + relativePath;
        }
        return basePath + relativePath;
    }

    public static string GetParentDirectory(string path)
    {
        int num = path.LastIndexOfAny(PathSeparators);
        if (num >= 0)
        {
            // Math.Max keeps a leading root: "/a" has its separator at 0 and yields "/", while
            // "a/b" yields "a". With no separator at all, the result is "/".
            return path.Substring(0, Math.Max(num, 1));
        }
        return "/";
    }

    public static bool HasFileExtension(string path)
    {
        int num = path.LastIndexOf('.');
        int num2 = path.LastIndexOfAny(PathSeparators);
        int num3 = path.IndexOf("://", StringComparison.Ordinal);
        if (num <= num2)
        {
            return false;
        }
        if (num3 < 0)
        {
            return true;
        }
        return num3 + 2 != num2;
    }

    public static bool IsSpecialScheme(string uri)
    {
        return uri.StartsWith("data:");
    }

    public static string EscapeIfNeeded(string uri)
    {
        if (!NeedsEscaping(uri))
        {
            return uri;
        }
        return EscapeUnsafeChars(uri);
    }

    public static string EscapeUnsafeChars(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (!IsUnsafeChar(c))
            {
                stringBuilder.Append(c);
                continue;
            }
            AppendEscaped(stringBuilder, c);
        }
        return stringBuilder.ToString();
    }

    public static string UnescapeString(string text)
    {
        if (!CommonHelpers.IsNotEmpty(text))
        {
            return text;
        }
        StringBuilder stringBuilder = new StringBuilder();
        int i = 0;
        while (i < text.Length)
        {
            char c = text[i];
            // A '%' among the last two characters cannot hold a full sequence and is copied
            // literally. So is any '%' not followed by two hex digits.
            if (c == '%' && i + 2 < text.Length)
            {
                string value = text.Substring(i, 3);
                if (IsEscapeSequence(value))
                {
                    // Each sequence becomes one char: the first digit's value times 16 plus the
                    // second's. "%20" gives 2*16+0 = 32, and multi-byte sequences come out as
                    // separate chars.
                    stringBuilder.Append(DecodeEscapeSequence(value));
                    i += 3;
                }
                else
                {
                    stringBuilder.Append(c);
                    i++;
                }
            }
            else
            {
                stringBuilder.Append(c);
                i++;
            }
        }
        return stringBuilder.ToString();
    }

    private static bool IsUnsafeChar(char c)
    {
        return UnsafeChars.IndexOf(c) >= 0;
    }

    private static bool NeedsEscaping(string uri)
    {
        if (!CommonHelpers.IsNotEmpty(uri))
        {
            return false;
        }
        if (IsRootedDrivePath(uri))
        {
            return false;
        }
        if (StartsWithFileScheme(uri))
        {
            return false;
        }
        if (uri.IndexOfAny(InvalidUriChars) >= 0)
        {
            return true;
        }
        for (int i = 0; i < uri.Length; i++)
        {
            // This uses the same bound as UnescapeString: a '%' within the final two characters is
            // not examined.
            if (uri[i] == '%' && i + 2 < uri.Length && !IsEscapeSequence(uri.Substring(i, 3)))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsAbsoluteUri(string uri)
    {
        if (!HasSchemeSeparator(uri) && !IsRootedDrivePath(uri))
        {
            return StartsWithFileScheme(uri);
        }
        return true;
    }

    private static bool IsEscapeSequence(string value)
    {
        if (value.Length == 3 && value[0] == '%' &&
            CommonHelpers.IsHexDigit(value[1]))
        {
            return CommonHelpers.IsHexDigit(value[2]);
        }
        return false;
    }

    private static char DecodeEscapeSequence(string value)
    {
        return (char)((CommonHelpers.HexDigitValue(value[1]) * 16) + CommonHelpers.HexDigitValue(value[2]));
    }

    private static void AppendEscaped(StringBuilder builder, char c)
    {
        builder.Append('%');
        // The byte cast keeps the low eight bits only. Every char in UnsafeChars is ASCII, so
        // nothing is lost for them.
        builder.Append(CommonHelpers.ToHexChars((byte)c));
    }

    public static string CombineWithDirectory(string basePath, string fileName)
    {
        // If GetFileName returns the input unchanged, fileName has no directory part. It is then
        // placed in the directory of basePath, which is treated as a file path; "d/a.txt" with
        // "b.txt" puts b.txt under d. Otherwise fileName is returned unchanged.
        if (Path.GetFileName(fileName) == fileName)
        {
            return Path.Combine(Path.GetDirectoryName(basePath),
                Path.GetFileName(fileName));
        }
        return fileName;
    }
}
