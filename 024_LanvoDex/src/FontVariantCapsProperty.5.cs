/*
 * Holds the font variant caps property as an enum value, built either from parsed CSS values with
 * their arguments or straight from an enum member. CreateInstance gives the base class blank
 * instances through the private constructor, and CreateNormal supplies the Normal value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantCapsProperty : EnumProperty<FontVariantCaps>
{
    internal FontVariantCapsProperty(CssValue3 cssValue, System.Collections.Generic.IList<CssValue3> values)
        : base(PropertyType.FontVariantCaps, cssValue, values)
    {
    }

    internal FontVariantCapsProperty(FontVariantCaps fontVariantCaps)
        : base(PropertyType.FontVariantCaps, fontVariantCaps)
    {
    }

    private FontVariantCapsProperty()
        : base()
    {
    }

    protected override PropertyBase<EnumValue<FontVariantCaps>> CreateInstance()
    {
        return new FontVariantCapsProperty();
    }

    public static FontVariantCapsProperty CreateNormal() { return new FontVariantCapsProperty(FontVariantCaps.Normal); }
}
