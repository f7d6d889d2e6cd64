/*
 * Converts characters between their plain values and a private-use block by a fixed offset of
 * 0xF000, one char at a time. It also tests strings against fixed literals.
 */
using System;

internal class SymbolFontEncoding
{
    public static bool ContainsMarker(string s)
    {
        return 0 <= s.IndexOf("")
            || 0 <= s.IndexOf("")
            || 0 <= s.IndexOf("")
            || 0 <= s.IndexOf("");
    }

    public static string NormalizeName(string str)
    {
        if (str == "")
        {
            return "";
        }
        if (str == "")
        {
            return "";
        }
        if (str == "")
        {
            return "";
        }
        if (str == "")
        {
            return "";
        }
        if (str == "")
        {
            return "";
        }

        return str;
    }

    public static bool IsSymbolRange(char ch)
    {
        return '\uF020' <= ch && ch <= '\uF0FF';
    }

    public static bool IsLatin1Printable(char ch)
    {
        return ' ' <= ch && ch <= '\u00FF';
    }

    public static char UnmapSymbolChar(char ch)
    {
        if (!IsSymbolRange(ch))
        {
            return ch;
        }

        return (char)(ch - 0xF000);
    }

    public static string UnmapSymbolString(string s)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        char ch;
        // A null s throws at s.Length.
        for (int i = 0; i < s.Length; i++)
        {
            ch = s[i];
            builder.Append(UnmapSymbolChar(ch));
        }
        
        return builder.ToString();
    }

    public static char MapToSymbolChar(char ch)
    {
        if (!IsLatin1Printable(ch))
        {
            return ch;
        }

        // This inverts UnmapSymbolChar: ' ' (0x20) becomes U+F020 and U+00FF becomes U+F0FF, the
        // ends of IsSymbolRange, so mapping then unmapping returns any char in this range.
        return (char)(ch + 0xF000);
    }
}
