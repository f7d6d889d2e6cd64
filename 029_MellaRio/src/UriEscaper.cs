/*
 * Splits and joins paths at '#', classifies paths as drive paths, paths starting with a backslash,
 * or paths containing a space, and percent-escapes a fixed set of reserved characters.
 * EscapeString turns each reserved character, '%' included, into %XX with upper-case hex digits.
 * UnescapeString turns back only escapes that decode to a reserved character other than '%'.
 * NeedsEscaping decides whether UnescapeIfLetter runs EscapeString at all. It leaves drive and
 * backslash paths alone and flags raw reserved characters, or a '%' that does not begin such an
 * escape.
 */
using System;
using System.Text;

internal class UriEscaper
{
    private const string ReservedCharsWithPercent = " <>{}|^[]`\"%";
    private const string ReservedChars = " <>{}|^[]`\"";
    /// <summary>
    /// Filled by the static constructor and indexed by a 4-bit value.
    /// </summary>
    private static readonly char[] HexDigits;

    private UriEscaper()
    {
    }

    public static string StripFragment(string path)
    {
        // Only the first '#' splits, so "a#b#c" gives path "a" and fragment "b#c".
        int index = path.IndexOf('#');
        if (index < 0)
        {
            return path;
        }
        return path.Substring(0, index);
    }

    public static string GetFragment(string path)
    {
        int index = path.IndexOf('#');
        if (index < 0)
        {
            return string.Empty;
        }
        return path.Substring(index + 1);
    }

    public static string Combine(string path, string fragment)
    {
        if (path == null)
        {
            path = string.Empty;
        }
        if (ByteUtil.IsNotNullOrEmpty(fragment))
        {
            return path + "#" + fragment;
        }
        return path;
    }

    public static bool IsRooted(string path)
    {
        return UriEscaper.IsDrivePath(path) || UriEscaper.ContainsSeparatorChar(path) || UriEscaper.IsFileUri(path);
    }

    public static bool ContainsSeparatorChar(string path)
    {
        // True only when a space occurs after the first character; a leading space alone does not
        // count.
        return path.IndexOf(' ') > 0;
    }

    public static bool IsAbsoluteUri(string path)
    {
        return UriEscaper.IsDrivePath(path) || UriEscaper.IsFileUri(path);
    }

    public static bool IsDrivePath(string path)
    {
        // Needs a letter, a colon and a backslash, so "C:\" qualifies but "C:" does not.
        return path.Length > 2
            && UriEscaper.IsAsciiLetter(path[0])
            && path[1] == ':'
            && path[2] == '\\';
    }

    public static bool IsFileUri(string path)
    {
        return path.StartsWith("\\");
    }

    private static bool IsAsciiLetter(char value)
    {
        if (value >= 'a')
        {
            if (value <= 'z')
            {
                return true;
            }
        }
        if (value >= 'A')
        {
            return value <= 'Z';
        }
        return false;
    }

    public static string JoinEscaped(string path, string fragment)
    {
        if (!ByteUtil.IsNotNullOrEmpty(path))
        {
            return fragment;
        }
        string separator = "#";
        // Avoids a doubled separator: "a#" plus "b" and "a" plus "b" both give "a#b".
        if (path.EndsWith(separator))
        {
            return path + fragment;
        }
        return path + separator + fragment;
    }

    public static bool IsUrlPrefixed(string path)
    {
        return path.StartsWith("file://");
    }

    public static System.IO.Stream OpenStream(string path)
    {
        if (UriEscaper.ContainsSeparatorChar(path))
        {
            return UriEscaper.OpenStream(path);
        }
        return System.IO.File.OpenRead(path);
    }

    public static string UnescapeIfLetter(string path)
    {
        if (UriEscaper.NeedsEscaping(path))
        {
            return UriEscaper.EscapeString(path);
        }
        return path;
    }

    public static string EscapeString(string value)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < value.Length; i++)
        {
            char c = value[i];
            if (UriEscaper.IsReservedChar(c))
            {
                stringBuilder.Append(UriEscaper.EncodeEscape(c));
            }
            else
            {
                stringBuilder.Append(c);
            }
        }
        return stringBuilder.ToString();
    }

    public static string UnescapeString(string value)
    {
        if (!ByteUtil.IsNotNullOrEmpty(value))
        {
            return value;
        }

        StringBuilder sb = new StringBuilder();
        int index = 0;
        while (index < value.Length)
        {
            char c = value[index];
            // Requires three characters from the '%' onward, so a '%' in the last two positions is
            // copied as is.
            if (c == '%' && index + 2 < value.Length)
            {
                string text = value.Substring(index, 3);
                // "%25" stays as it is, because '%' is not in the set checked here.
                if (UriEscaper.IsEscapedReservedChar(text))
                {
                    sb.Append(UriEscaper.DecodeEscape(text));
                    index += 3;
                    continue;
                }
            }
            sb.Append(c);
            index++;
        }
        return sb.ToString();
    }

    private static bool IsReservedChar(char value)
    {
        return " <>{}|^[]`\"%".IndexOf(value) >= 0;
    }

    private static bool NeedsEscaping(string path)
    {
        if (!ByteUtil.IsNotNullOrEmpty(path))
        {
            return false;
        }
        if (UriEscaper.IsDrivePath(path))
        {
            return false;
        }
        if (UriEscaper.IsFileUri(path))
        {
            return false;
        }
        // This list leaves out '%', which is checked separately below.
        if (path.IndexOfAny(" <>{}|^[]`\"".ToCharArray()) >= 0)
        {
            return true;
        }
        for (int i = 0; i < path.Length; i++)
        {
            // For example "%zz" or "%41" returns true, because neither is an escape of a reserved
            // character.
            if (path[i] == '%' && i + 2 < path.Length && !UriEscaper.IsEscapedReservedChar(path.Substring(i, 3)))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsEscapedReservedChar(string text)
    {
        if (text.Length != 3)
        {
            return false;
        }
        if (text[0] != '%')
        {
            return false;
        }
        if (!ByteUtil.IsHexDigit(text[1]) || !ByteUtil.IsHexDigit(text[2]))
        {
            return false;
        }
        return " <>{}|^[]`\"".IndexOf(UriEscaper.DecodeEscape(text)) >= 0;
    }

    private static char DecodeEscape(string text)
    {
        // The first digit is the high nibble and the second the low one, so "%7C" gives 7 * 16 +
        // 12 = 124.
        return (char)(ByteUtil.HexDigitValue(text[1]) * 16 + ByteUtil.HexDigitValue(text[2]));
    }

    private static string EncodeEscape(char value)
    {
        StringBuilder stringBuilder = new StringBuilder(3);
        // Setting Length first creates three slots that can then be assigned by index.
        stringBuilder.Length = 3;
        stringBuilder[0] = '%';
        // Only the low eight bits are encoded, which covers every reserved character, since all of
        // them are ASCII; a space (0x20) becomes "%20".
        stringBuilder[1] = UriEscaper.HexDigits[(value & 0xF0) >> 4];
        stringBuilder[2] = UriEscaper.HexDigits[value & 0x0F];
        return stringBuilder.ToString();
    }

    static UriEscaper()
    {
        UriEscaper.HexDigits = new char[]
        {
            '0',
            '1',
            '2',
            '3',
            '4',
            '5',
            '6',
            '7',
            '8',
            '9',
            'A',
            'B',
            'C',
            'D',
            'E',
            'F'
        };
    }
}
