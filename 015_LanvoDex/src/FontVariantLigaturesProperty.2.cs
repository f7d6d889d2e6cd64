/*
 * Declares the font-variant-ligatures style property as an EnumProperty over FontVariantLigatures
 * and adds no parsing of its own. It fixes the property type, supplies a blank instance through
 * the private constructor, and starts from Normal as its initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantLigaturesProperty : EnumProperty<FontVariantLigatures>
{
    internal FontVariantLigaturesProperty(TokenReader token, IList<TokenReader> terms)
        : base(PropertyType.FontVariantLigatures, token, terms)
    {
    }

    internal FontVariantLigaturesProperty(FontVariantLigatures value)
        : base(PropertyType.FontVariantLigatures, value)
    {
    }

    private FontVariantLigaturesProperty()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<FontVariantLigatures>> CreateInstance()
    {
        return new FontVariantLigaturesProperty();
    }

    public static FontVariantLigaturesProperty CreateInitial()
    {
        return new FontVariantLigaturesProperty(FontVariantLigatures.Normal);
    }
}
