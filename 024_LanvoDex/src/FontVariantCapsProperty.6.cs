/*
 * Holds the font-variant-caps CSS property as a FontVariantCaps value. It can be built from parsed
 * terms or from a value directly. CreateEmpty supplies a blank instance for the base class, and
 * CreateDefault gives Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantCapsProperty : CssProperty<FontVariantCaps>
{
    internal FontVariantCapsProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.FontVariantCaps, term, terms)
    {
    }

    internal FontVariantCapsProperty(FontVariantCaps value) : base(PropertyType.FontVariantCaps, value)
    {
    }

    private FontVariantCapsProperty()
    {
    }

    protected override CssPropertyBase<EnumValue<FontVariantCaps>> CreateEmpty()
    {
        return new FontVariantCapsProperty();
    }

    public static FontVariantCapsProperty CreateDefault()
    {
        return new FontVariantCapsProperty(FontVariantCaps.Normal);
    }
}
