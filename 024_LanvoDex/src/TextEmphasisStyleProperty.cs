/*
 * Declares the text-emphasis-style property, whose value is a StyleMetrics parsed from the
 * declaration's tokens; the value constructor is private, so outside parsing only CreateDefault
 * builds one with a value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextEmphasisStyleProperty : TypedProperty<StyleMetrics>
{
    internal TextEmphasisStyleProperty(TokenReader term, IList<TokenReader> terms)
        : base(PropertyType.TextEmphasisStyle, term, terms)
    {
    }

    private TextEmphasisStyleProperty(StyleMetrics expression)
        : base(PropertyType.TextEmphasisStyle, expression)
    {
    }

    private TextEmphasisStyleProperty()
    {
    }

    internal override StyleMetrics Header(IList<TokenReader> terms)
    {
        // ᜊ() and all of the terms feed ValueParser2, and its ᜂ() result becomes the StyleMetrics.
        ValueParser2 parser = new ValueParser2(ᜊ(), terms);
        return new StyleMetrics(parser.ᜂ());
    }

    protected override TypedProperty<StyleMetrics> CreateEmpty()
    {
        return new TextEmphasisStyleProperty();
    }

    internal static TextEmphasisStyleProperty CreateDefault()
    {
        return new TextEmphasisStyleProperty(StyleMetrics.ᜁ());
    }
}
