/*
 * Defines the font-variant-east-asian CSS property as an enum-valued property over
 * FontVariantEastAsian, built either from parsed tokens or directly from an enum value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class FontVariantEastAsianProperty : CssEnumProperty<FontVariantEastAsian>
{
    internal FontVariantEastAsianProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.FontVariantEastAsian, token, tokens)
    {

    }
    internal FontVariantEastAsianProperty(FontVariantEastAsian value) : base(PropertyType.FontVariantEastAsian, value)
    {

    }
    FontVariantEastAsianProperty()
    {

    }
    protected override ValueProperty<CssValue3<FontVariantEastAsian>> CreateInstance()
    {
        return new FontVariantEastAsianProperty();
    }
    /// <summary>
    /// Builds a property holding FontVariantEastAsian.Normal through the value constructor, with no
    /// tokens.
    /// </summary>
    public static FontVariantEastAsianProperty Normal()
    {
        return new FontVariantEastAsianProperty(FontVariantEastAsian.Normal);
    }
}
