using System.Text;
using WelriTec;

/// <summary>
/// Maps characters between the Latin-1 range and the symbol font private use area.
/// </summary>
internal class PrivateAreaCodec
{
    /// <summary>
    /// Checks whether the text holds one of the known markers.
    /// </summary>
    public static bool ContainsMarker(string text)
    {
        int key = 0;
        if (0 <= text.IndexOf(BookmarkStart.b("", key)))
            return true;
        if (0 <= text.IndexOf(BookmarkStart.b("", key)))
            return true;
        if (0 <= text.IndexOf(BookmarkStart.b("", key)))
            return true;
        return 0 <= text.IndexOf(BookmarkStart.b("", key));
    }

    /// <summary>
    /// Replaces a known value by its decoded form; other text is returned unchanged.
    /// </summary>
    public static string DecodeText(string text)
    {
        int key = 0;
        if (text == BookmarkStart.b("", key))
            return BookmarkStart.b("", key);
        if (text == BookmarkStart.b("", key))
            return BookmarkStart.b("", key);
        if (text == BookmarkStart.b("", key))
            return BookmarkStart.b("", key);
        if (text == BookmarkStart.b("", key))
            return BookmarkStart.b("", key);
        if (text == BookmarkStart.b("", key))
            return BookmarkStart.b("", key);
        return text;
    }

    /// <summary>
    /// Moves a private use area character back to the Latin-1 range.
    /// </summary>
    public static char FromPrivateArea(char value)
    {
        if (!IsPrivateAreaChar(value))
            return value;
        return (char)(value - 0xF000);
    }

    /// <summary>
    /// Moves every private use area character of the text back to the Latin-1 range.
    /// </summary>
    public static string FromPrivateAreaString(string text)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char value in text)
        {
            builder.Append(FromPrivateArea(value));
        }
        return builder.ToString();
    }

    public static bool IsPrivateAreaChar(char value)
    {
        return value >= 0xF020 && value <= 0xF0FF;
    }

    public static bool IsLatin1Char(char value)
    {
        return value >= ' ' && value <= 0xFF;
    }

    /// <summary>
    /// Moves a Latin-1 character into the private use area.
    /// </summary>
    public static char ToPrivateArea(char value)
    {
        if (!IsLatin1Char(value))
            return value;
        return (char)(value + 0xF000);
    }
}
