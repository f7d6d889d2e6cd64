/*
 * Holds the font variant numeric property as an enum value, built either from a parsed CSS value
 * with its argument list or from an enum member directly. The base class makes blank copies
 * through CreateInstance and the private constructor. CreateNormal returns the Normal value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantNumericProperty : EnumProperty<FontVariantNumeric>
{
    internal FontVariantNumericProperty(CssValue3 cssValue, System.Collections.Generic.IList<CssValue3> values)
        : base(PropertyType.FontVariantNumeric, cssValue, values)
    {
    }

    internal FontVariantNumericProperty(FontVariantNumeric fontVariantNumeric)
        : base(PropertyType.FontVariantNumeric, fontVariantNumeric)
    {
    }

    private FontVariantNumericProperty()
        : base()
    {
    }

    protected override PropertyBase<EnumValue<FontVariantNumeric>> CreateInstance()
    {
        return new FontVariantNumericProperty();
    }

    public static FontVariantNumericProperty CreateNormal() { return new FontVariantNumericProperty(FontVariantNumeric.Normal); }
}
