/*
 * Models font-variant-numeric as a single FontVariantNumeric keyword, created from parsed tokens
 * or from an enum value, with normal available as a ready-made value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

//http://www.w3.org/TR/css3-fonts/#propdef-font-variant-numeric
internal class FontVariantNumericProperty : KeywordProperty<FontVariantNumeric>
{
    internal FontVariantNumericProperty(
        TokenReader sourceToken,
        IList<TokenReader> tokens
        )
        : base(PropertyType.FontVariantNumeric, sourceToken, tokens)
    { }

    internal FontVariantNumericProperty(FontVariantNumeric value)
        : base(PropertyType.FontVariantNumeric, value)
    { }

    private FontVariantNumericProperty()
    { }

    /// <summary>
    /// Gives the base class a blank instance of this concrete type through the private constructor.
    /// </summary>
    protected override TypedProperty<KeywordValue<FontVariantNumeric>> CreateEmpty()
    {
        return new FontVariantNumericProperty();
    }

    public static FontVariantNumericProperty FromNormal()
    {
        return new FontVariantNumericProperty(FontVariantNumeric.Normal);
    }
}
