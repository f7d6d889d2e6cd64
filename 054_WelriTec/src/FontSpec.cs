/// <summary>
/// Holds a font name, a font file path and a size, storing exactly the values the constructor
/// receives.
/// </summary>
internal class FontSpec
{
    internal string FontName;

    internal string FontPath;

    internal float Size;

    public FontSpec(string fontName, string fontPath, float size)
    {
        FontName = string.Empty;
        FontPath = string.Empty;
        FontName = fontName;
        FontPath = fontPath;
        Size = size;
    }
}
