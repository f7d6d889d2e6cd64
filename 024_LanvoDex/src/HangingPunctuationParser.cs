/*
 * Treats the hanging punctuation property as a keyword property over the HangingPunctuation
 * values. Instance presets HangingPunctuation.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HangingPunctuationParser : KeywordProperty<HangingPunctuation>
{
    internal HangingPunctuationParser(TokenReader css, IList<TokenReader> list)
        : base(PropertyType.HangingPunctuation, css, list)
    {
    }

    internal HangingPunctuationParser(HangingPunctuation value)
        : base(PropertyType.HangingPunctuation, value)
    {
    }

    private HangingPunctuationParser()
        : base()
    {
    }

    protected override TypedProperty<KeywordValue<HangingPunctuation>> CreateEmpty()
    {
        // Built through the parameterless base constructor, unlike the other two constructors,
        // which pass PropertyType.HangingPunctuation.
        return new HangingPunctuationParser();
    }
    public static HangingPunctuationParser Instance()
    {
        return new HangingPunctuationParser(HangingPunctuation.None);
    }
}
