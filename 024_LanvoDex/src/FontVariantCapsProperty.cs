/*
 * Represents the font-variant-caps property over the FontVariantCaps enum. Parsing and storage
 * come from CssEnumProperty; this class adds the property type, a bare instance for CreateDefault
 * and a Default of Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


internal class FontVariantCapsProperty
    : CssEnumProperty<FontVariantCaps>
{
    internal FontVariantCapsProperty(CssTerm tokenValue, IList<CssTerm> values)
        : base(PropertyType.FontVariantCaps, tokenValue, values)
    {
    }

    internal FontVariantCapsProperty(FontVariantCaps position)
        : base(PropertyType.FontVariantCaps, position)
    {
    }

    private FontVariantCapsProperty()
        : base()
    {
    }

    protected override CssProperty<CssEnumValue<FontVariantCaps>> CreateDefault()
    {
        return new FontVariantCapsProperty();
    }

    public static FontVariantCapsProperty Default
    {
        // Each read builds a new instance, so callers never share one.
        get { return new FontVariantCapsProperty(FontVariantCaps.Normal); }
    }
}
