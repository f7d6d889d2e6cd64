/// <summary>
/// Builds a FontDescriptor2 from a name, size and style, and subclasses supply the font data
/// through CreateFontInfo. The shorter CreateFont overloads pass a null alternate name and reuse
/// the style as the lookup style, so each one ends in the five-argument overload. That overload
/// pairs the found data with the size and the requested style.
/// </summary>
internal abstract class FontFactory 
{
    public abstract FontInfo CreateFontInfo(string name, System.Drawing.FontStyle style, string alternateName);

    public FontDescriptor2 CreateFont(string name, float size, System.Drawing.FontStyle style)
    {
        return CreateFont(name, size, style, (string) null);
    }

    public FontDescriptor2 CreateFont(string name, float size, System.Drawing.FontStyle style, string alternateName)
    {
        return this.CreateFont(name, size, style, alternateName, style);
    }

    public FontDescriptor2 CreateFont(string name, float size, System.Drawing.FontStyle style, string alternateName, System.Drawing.FontStyle lookupStyle)
    {
        return new FontDescriptor2(size, style, CreateFontInfo(name, lookupStyle, alternateName));
    }

    protected FontFactory()
    {
    }
}
