/*
 * Static string helpers for URI and path handling: splitting at '#', classifying strings as
 * scheme-bearing, Windows drive paths or file-scheme, joining parts, and percent-encoding.
 * EscapeIfNeeded calls NeedsEscaping, then EscapeUri, which turns each character found in one
 * delimiter string into a %XX triplet. UnescapeUri decodes only the triplets that
 * IsReservedCharacter accepts, so other percent sequences stay literal.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class UriHelper
{
    /// <summary>
    /// Indexed by a nibble value from 0 to 15 to give its uppercase hex digit.
    /// </summary>
    private static readonly char[] HexDigits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

    /// <summary>
    /// Private so the class cannot be instantiated from outside; every member is static.
    /// </summary>
    private UriHelper()
    {
    }

    public static string GetPathWithoutFragment(string A_0)
    {
        // Only the first '#' counts: for "a#b#c" the path is "a" and GetFragment returns "b#c".
        int index = A_0.IndexOf('#');
        if (index < 0)
        {
            return A_0;
        }
        return A_0.Substring(0, index);
    }

    public static string GetFragment(string A_0)
    {
        int index = A_0.IndexOf('#');
        if (index < 0)
        {
            return string.Empty;
        }
        return A_0.Substring(index + 1);
    }

    public static string CombineUrl(string A_0, string A_1)
    {
        // A null base is treated as empty, so the result may then begin with the separator.
        if (A_0 == null)
        {
            A_0 = string.Empty;
        }
        if (!BitDecoder.alyq(A_1))
        {
            return A_0;
        }
        // Joins with the same string that HasUriScheme and IsVirtualPath search for.
        return A_0 + RecordTableEnumerator.b("", 12) + A_1;
    }

    public static bool IsAbsoluteUri(string A_0)
    {
        // True if any of the three tests passes; IsFileUri applies only the last two.
        if (HasUriScheme(A_0))
        {
            return true;
        }
        if (IsAbsoluteWindowsPath(A_0))
        {
            return true;
        }
        return IsFileScheme(A_0);
    }

    public static bool HasUriScheme(string A_0)
    {
        // The test is greater than zero, not zero: the marker must have at least one character
        // before it, so a string that starts with it, as IsVirtualPath tests, does not count.
        return A_0.IndexOf(RecordTableEnumerator.b("", 12)) > 0;
    }

    public static bool IsFileUri(string A_0)
    {
        if (IsAbsoluteWindowsPath(A_0))
        {
            return true;
        }
        return IsFileScheme(A_0);
    }

    public static bool IsAbsoluteWindowsPath(string A_0)
    {
        // Needs at least three characters, namely a drive letter, a colon and a backslash: "C:\x"
        // passes, while "C:" and "C:/x" do not.
        if (A_0.Length <= 2)
        {
            return false;
        }
        if (!IsAsciiLetter(A_0[0]))
        {
            return false;
        }
        if (A_0[1] != ':')
        {
            return false;
        }
        return A_0[2] == '\\';
    }

    public static bool IsFileScheme(string A_0)
    {
        return A_0.StartsWith(RecordTableEnumerator.b("", 19));
    }

    private static bool IsAsciiLetter(char A_0)
    {
        // ASCII only; letters outside a–z and A–Z, accented ones included, are rejected.
        if (A_0 >= 'a' && A_0 <= 'z')
        {
            return true;
        }
        return A_0 >= 'A' && A_0 <= 'Z';
    }

    public static string ConcatPath(string A_0, string A_1)
    {
        if (!BitDecoder.alyq(A_0))
        {
            return A_1;
        }
        string separator;
        if (A_0.IndexOf(RecordTableEnumerator.b("", 18)) == -1)
        {
            separator = RecordTableEnumerator.b("", 18);
        }
        else
        {
            separator = RecordTableEnumerator.b("", 18);
        }
        // Avoids doubling the separator when the base already ends with it.
        if (A_0.EndsWith(separator))
        {
            return A_0 + A_1;
        }
        return A_0 + separator + A_1;
    }

    public static bool IsVirtualPath(string A_0)
    {
        return A_0.StartsWith(RecordTableEnumerator.b("", 12));
    }

    public static Stream OpenFileStream(string A_0)
    {
        if (HasUriScheme(A_0))
        {
            return OpenFileStream(A_0);
        }
        return File.OpenRead(A_0);
    }

    public static string EscapeIfNeeded(string A_0)
    {
        if (!NeedsEscaping(A_0))
        {
            return A_0;
        }
        return EscapeUri(A_0);
    }

    public static string EscapeUri(string A_0)
    {
        StringBuilder buf = new StringBuilder();
        for (int offset = 0; offset < A_0.Length; offset++)
        {
            char ch = A_0[offset];
            // Only characters in the delimiter string are encoded and everything else is copied
            // unchanged.
            if (IsGenDelims(ch))
            {
                buf.Append(CharEncodeString(ch));
                continue;
            }
            buf.Append(ch);
        }
        return buf.ToString();
    }

    public static string UnescapeUri(string A_0)
    {
        if (!BitDecoder.alyq(A_0))
        {
            return A_0;
        }
        StringBuilder stringBuilder = new StringBuilder();
        int i = 0;
        while (i < A_0.Length)
        {
            char chr = A_0[i];
            // The check i + 2 < Length guarantees a full three-character triplet, so a trailing
            // "%" or "%4" is copied literally.
            if (chr == '%' && i + 2 < A_0.Length)
            {
                string str = A_0.Substring(i, 3);
                // A triplet that IsReservedCharacter rejects stays encoded, and the loop moves on
                // by one character.
                if (IsReservedCharacter(str))
                {
                    stringBuilder.Append(ParseHex(str));
                    i = i + 3;
                    continue;
                }
            }
            stringBuilder.Append(chr);
            i++;
        }
        return stringBuilder.ToString();
    }

    private static bool IsGenDelims(char A_0)
    {
        return RecordTableEnumerator.b("", 9).IndexOf(A_0) >= 0;
    }

    private static bool NeedsEscaping(string A_0)
    {
        if (!BitDecoder.alyq(A_0))
        {
            return false;
        }
        if (IsAbsoluteWindowsPath(A_0))
        {
            return false;
        }
        if (IsFileScheme(A_0))
        {
            return false;
        }
        // Any character of the string that CombineUrl uses as its separator forces escaping.
        if (A_0.IndexOfAny(RecordTableEnumerator.b("", 12).ToCharArray()) >= 0)
        {
            return true;
        }
        // Otherwise escaping is needed only if some full '%' triplet is one that UnescapeUri would
        // not decode; an incomplete trailing triplet is ignored.
        for (int i = 0; i < A_0.Length; i++)
        {
            if (A_0[i] == '%' && i + 2 < A_0.Length)
            {
                if (!IsReservedCharacter(A_0.Substring(i, 3)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private static bool IsReservedCharacter(string A_0)
    {
        // Accepts only '%' followed by two characters that BitDecoder.alyq passes, and then only
        // if the decoded character is in a fixed set.
        if (A_0.Length != 3)
        {
            return false;
        }
        if (A_0[0] != '%')
        {
            return false;
        }
        if (!BitDecoder.alyq(A_0[1]))
        {
            return false;
        }
        if (!BitDecoder.alyq(A_0[2]))
        {
            return false;
        }
        return RecordTableEnumerator.b("", 13).IndexOf(ParseHex(A_0)) >= 0;
    }

    private static char ParseHex(string A_0)
    {
        // Combines the two digit values as high and low nibble: if alyr yields 4 and 1, the
        // character is 4 * 16 + 1 = 65, 'A'.
        return (char)(BitDecoder.alyr(A_0[1]) * 16 + BitDecoder.alyr(A_0[2]));
    }

    private static string CharEncodeString(char A_0)
    {
        StringBuilder stringBuilder = new StringBuilder(3);
        stringBuilder.Length = 3;
        stringBuilder[0] = '%';
        // Uses only the low eight bits, the high nibble through mask 240 and shift 4 and the low
        // nibble through mask 15, so a space (0x20) gives "%20".
        stringBuilder[1] = HexDigits[(A_0 & 240) >> 4];
        stringBuilder[2] = HexDigits[A_0 & 15];
        return stringBuilder.ToString();
    }
}
