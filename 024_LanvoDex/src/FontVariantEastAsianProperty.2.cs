/*
 * Wraps a FontVariantEastAsian value as a typed CSS property, created either from a parsed
 * property token and its token list or from a value given directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantEastAsianProperty : CssProperty<FontVariantEastAsian>
{
    internal FontVariantEastAsianProperty(CssToken property, IList<CssToken> propertyList)
        : base(PropertyType.FontVariantEastAsian, property, propertyList)
    { }

    internal FontVariantEastAsianProperty(FontVariantEastAsian value)
        : base(PropertyType.FontVariantEastAsian, value)
    { }
    private FontVariantEastAsianProperty()
    {
    }
    /// <summary>
    /// Uses the private parameterless constructor, so the base gets a new, separate instance of
    /// this exact property type.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<FontVariantEastAsian>> CreateDefaultProperty()
    { return new FontVariantEastAsianProperty(); }

    public static FontVariantEastAsianProperty CreateNormal() { return new FontVariantEastAsianProperty(FontVariantEastAsian.Normal); }
}
