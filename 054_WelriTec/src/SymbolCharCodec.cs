/// <summary>
/// Converts between private-use characters and plain ones: U+F020 to U+F0FF map to U+0020 to U+00FF
/// by subtracting 0xF000, and encoding adds it back; other characters pass unchanged. It also tests
/// text for fixed marker strings and maps whole-string matches.
/// </summary>
internal class SymbolCharCodec
{
    /// <summary>
    /// A null text throws NullReferenceException at the first IndexOf call.
    /// </summary>
    public static bool ContainsMarker(string text)
    {
        if (0 <= text.IndexOf(""))
            return true;
        if (0 <= text.IndexOf(""))
            return true;
        if (0 <= text.IndexOf(""))
            return true;
        return 0 <= text.IndexOf("");
    }

    public static string DecodeMarkers(string text)
    {
        if (text == "")
            return "";
        if (text == "")
            return "";
        if (text == "")
            return "";
        if (text == "")
            return "";
        if (text == "")
            return "";
        return text;
    }
#region Methods

    public static char DecodeSymbolChar(char value)
    {
        return (!IsPrivateUseSymbol(value)) ? value : ((char)(value - 0xF000));
    }

    /// <summary>
    /// U+F041 becomes U+0041 ('A'), while U+F01F stays unchanged because it lies below the range.
    /// </summary>
    public static string DecodeSymbols(string text)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (char ch in text)
        {
            builder.Append(DecodeSymbolChar(ch));
        }
        return builder.ToString();
    }

    public static bool IsPrivateUseSymbol(char value)
    {
        return (value >= 0xF020) && (value <= 0xf0ff);
    }

    public static bool IsLatin1Char(char value)
    {
        return (value >= 0x20) && (value <= 0xff);
    }

    /// <summary>
    /// 'A' (0x41) becomes U+F041, which DecodeSymbolChar maps back; characters below 0x20 are left
    /// alone.
    /// </summary>
    public static char EncodeSymbolChar(char value)
    {
        return (!IsLatin1Char(value)) ? value : ((char)(value + 0xF000));
    }
#endregion
}
