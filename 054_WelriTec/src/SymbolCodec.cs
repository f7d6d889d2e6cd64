/// <summary>
/// Checks font names against fixed strings and maps characters between 0x20–0xFF and 0xF020–0xF0FF,
/// an offset of 61440 (0xF000). EncodeSymbolChar and DecodeSymbolChar undo each other on those
/// ranges and leave every other character unchanged.
/// </summary>
internal class SymbolCodec
{
    public static bool ContainsSymbol(string fontName)
    {
        // True when any of the strings occurs anywhere in fontName; a null fontName throws.
        if (0 <= fontName.IndexOf(WelriTec.Collections.ColumnCollection.b("", 1)))
        {
            return true;
        }
        if (0 <= fontName.IndexOf(WelriTec.Collections.ColumnCollection.b("", 1)))
        {
            return true;
        }
        if (0 <= fontName.IndexOf(WelriTec.Collections.ColumnCollection.b("", 1)))
        {
            return true;
        }
        return 0 <= fontName.IndexOf(WelriTec.Collections.ColumnCollection.b("", 1));
    }

    public static string NormalizeFontName(string fontName)
    {
        // Only exact, case-sensitive matches are mapped; an unmatched name is returned as given.
        if (fontName == WelriTec.Collections.ColumnCollection.b("", 13))
        {
            return WelriTec.Collections.ColumnCollection.b("", 13);
        }
        if (fontName == WelriTec.Collections.ColumnCollection.b("", 13))
        {
            return WelriTec.Collections.ColumnCollection.b("", 13);
        }
        if (fontName == WelriTec.Collections.ColumnCollection.b("", 13))
        {
            return WelriTec.Collections.ColumnCollection.b("", 13);
        }
        if (fontName == WelriTec.Collections.ColumnCollection.b("", 13))
        {
            return WelriTec.Collections.ColumnCollection.b("", 13);
        }
        if (fontName == WelriTec.Collections.ColumnCollection.b("", 13))
        {
            return WelriTec.Collections.ColumnCollection.b("", 13);
        }
        return fontName;
    }

    public static char DecodeSymbolChar(char ch)
    {
        if (IsSymbolRange(ch))
        {
            // For example 0xF041 becomes 0x41; characters outside the range pass through.
            return (char)(ch - 61440);
        }
        return ch;
    }

    public static string DecodeSymbols(string text)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (char ch in text)
        {
            builder.Append(DecodeSymbolChar(ch));
        }
        return builder.ToString();
    }

    public static bool IsSymbolRange(char ch)
    {
        // Accepts 61472..61695 inclusive, that is 0xF020..0xF0FF, the image of IsAnsiChar's range.
        if (ch >= 61472)
        {
            return ch <= 61695;
        }
        return false;
    }

    public static bool IsAnsiChar(char ch)
    {
        if (ch >= ' ')
        {
            return ch <= 255;
        }
        return false;
    }

    public static char EncodeSymbolChar(char ch)
    {
        if (!IsAnsiChar(ch))
        {
            return ch;
        }
        // Only 0x20..0xFF is shifted up, so 'A' (0x41) becomes 0xF041; control characters and
        // anything above 0xFF come back unchanged.
        return (char)(ch + 61440);
    }
}
