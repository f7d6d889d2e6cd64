/// <summary>
/// Formats a value through the palette's mlh call and renders the resulting buffer as text.
/// </summary>
internal struct ValueFormatter2
{
    internal static string FormatWithEngine(ColorPalette palette, object value, string format)
    {
        MarkedTextBuffer buffer;
        // An empty format string is passed on as null.
        if (format == "")
        {
            format = null;
        }

        buffer = palette.mlh(format, value, false);
        return buffer.FormatText(0, true);
    }
}
