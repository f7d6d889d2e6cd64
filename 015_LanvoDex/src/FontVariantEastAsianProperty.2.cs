/*
 * Binds the font-variant-east-asian property to the FontVariantEastAsian enumeration, leaving
 * value parsing to EnumStyleProperty, so the token constructor passes its input straight to the
 * base. This class adds only an empty instance and a default of Normal.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Values;

internal class FontVariantEastAsianProperty : EnumStyleProperty<FontVariantEastAsian>
{
    internal FontVariantEastAsianProperty(TokenReader component, System.Collections.Generic.IList<TokenReader> components)
        : base(PropertyType.FontVariantEastAsian, component, components)
    {
    }

    internal FontVariantEastAsianProperty(FontVariantEastAsian value)
        : base(PropertyType.FontVariantEastAsian, value)
    {
    }

    private FontVariantEastAsianProperty()
    {
    }

    protected override TypedStyleProperty<EnumValue<FontVariantEastAsian>> CreateInstance()
    {
        return new FontVariantEastAsianProperty();
    }

    public static FontVariantEastAsianProperty CreateDefault()
    {
        return new FontVariantEastAsianProperty(FontVariantEastAsian.Normal);
    }
}
