/*
 * Declares the text-transform property as a keyword property over TextTransform, built from parsed
 * tokens or a given value; CreateEmpty returns a blank instance and CreateDefault uses None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextTransformProperty : sprᶋ<TextTransform>
{
    internal TextTransformProperty(TokenReader term, IList<TokenReader> terms)
        : base(PropertyType.TextTransform, term, terms)
    {
    }

    internal TextTransformProperty(TextTransform expression)
        : base(PropertyType.TextTransform, expression)
    {
    }

    /// <summary>
    /// Only reachable through CreateEmpty, which returns it as a blank instance.
    /// </summary>
    private TextTransformProperty()
    {
    }

    protected override TypedProperty<KeywordValue<TextTransform>> CreateEmpty()
    {
        return new TextTransformProperty();
    }


    public static TextTransformProperty CreateDefault()
    {
        return new TextTransformProperty(TextTransform.None);
    }
}
