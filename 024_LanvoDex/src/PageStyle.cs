/*
 * Holds a one-byte level and exposes it as a single style attribute whose value is the level
 * formatted into a decoded template; it reports no child elements.
 */
using LanvoDex.Actions;

internal class PageStyle : ElementBase, IAttributeSource
{
    private byte level;

    public byte GetLevel()
    {
        return level;
    }

    public void SetLevel(byte value)
    {
        level = value;
    }

    internal PageStyle()
    {
    }

    internal PageStyle(byte value) : this()
    {
        level = value;
    }

    public string Describe()
    {
        int formatKey = 14;
        return string.Format(PdfNamedAction.DecodeString(@"", formatKey), level);
    }

    public ContentElement[] GetElements()
    {
        return new ContentElement[]{};
    }

    /// <summary>
    /// Explicit implementation that forwards to GetElements, so callers through the ElementBase
    /// interface also receive an empty array.
    /// </summary>
    ContentElement[] ElementBase.GetChildElements()
    {
        return GetElements();
    }

    public StyleAttribute[] GetAttributes()
    {
        int nameKey = 11;
        return new StyleAttribute[]{new StyleAttribute(PdfNamedAction.DecodeString(@"", nameKey), Describe())};
    }
}
