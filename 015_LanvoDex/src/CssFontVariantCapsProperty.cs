/*
 * Wraps the font-variant-caps value as an enum-backed property, built from tokens or from a direct
 * value, with Normal as the factory default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class CssFontVariantCapsProperty : EnumPropertyBase<FontVariantCaps>
{
    internal CssFontVariantCapsProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.FontVariantCaps, token, tokens)
    {
    }

    internal CssFontVariantCapsProperty(FontVariantCaps value) : base(PropertyType.FontVariantCaps, value)
    {
    }

    private CssFontVariantCapsProperty()
    {
    }

    /// <summary>
    /// Supplies a blank instance of this exact type through the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<StructValueNode<FontVariantCaps>> CreateInstance()
    {
        return new CssFontVariantCapsProperty();
    }

    public static CssFontVariantCapsProperty CreateDefaultFontVariantCaps()
    {
        return new CssFontVariantCapsProperty(FontVariantCaps.Normal);
    }
}
