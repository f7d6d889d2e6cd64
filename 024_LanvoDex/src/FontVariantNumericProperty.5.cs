/*
 * Holds the font-variant-numeric CSS property as a FontVariantNumeric value. It can be built from
 * parsed terms or set directly. CreateEmpty returns a blank instance for the base class, and
 * CreateDefault produces the Normal value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantNumericProperty : CssProperty<FontVariantNumeric>
{
    internal FontVariantNumericProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.FontVariantNumeric, term, terms)
    {
    }

    internal FontVariantNumericProperty(FontVariantNumeric value) : base(PropertyType.FontVariantNumeric, value)
    {
    }

    private FontVariantNumericProperty()
    {
    }

    protected override CssPropertyBase<EnumValue<FontVariantNumeric>> CreateEmpty()
    {
        return new FontVariantNumericProperty();
    }

    public static FontVariantNumericProperty CreateDefault()
    {
        return new FontVariantNumericProperty(FontVariantNumeric.Normal);
    }
}
