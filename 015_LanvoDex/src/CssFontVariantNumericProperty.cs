/*
 * Enum-backed property for font-variant-numeric, created from tokens or from a FontVariantNumeric
 * value; the factory default is Normal.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class CssFontVariantNumericProperty : EnumPropertyBase<FontVariantNumeric>
{
    internal CssFontVariantNumericProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.FontVariantNumeric, token, tokens)
    {
    }

    internal CssFontVariantNumericProperty(FontVariantNumeric value) : base(PropertyType.FontVariantNumeric, value)
    {
    }

    /// <summary>
    /// Private and called only by CreateInstance, so the base class can get an empty object of this
    /// exact type.
    /// </summary>
    private CssFontVariantNumericProperty()
    {
    }

    protected override PropertyBase<StructValueNode<FontVariantNumeric>> CreateInstance()
    {
        return new CssFontVariantNumericProperty();
    }

    public static CssFontVariantNumericProperty CreateDefaultFontVariantNumeric()
    {
        return new CssFontVariantNumericProperty(FontVariantNumeric.Normal);
    }
}
