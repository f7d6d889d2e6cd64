/*
 * Models line-stacking-strategy as a single LineStackingStrategy keyword, constructed from the
 * declaration's source token and value tokens, or directly from an enum value when no text was
 * parsed.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

//http://dev.w3.org/csswg/css3-linebox/#line-stacking-strategy
internal class LineStackingStrategyProperty : KeywordProperty<LineStackingStrategy>
{
    internal LineStackingStrategyProperty(
        TokenReader sourceToken,
        IList<TokenReader> tokens
        )
        : base(PropertyType.LineStackingStrategy, sourceToken, tokens)
    { }

    internal LineStackingStrategyProperty(LineStackingStrategy value)
        : base(PropertyType.LineStackingStrategy, value)
    { }

    private LineStackingStrategyProperty()
    { }

    protected override TypedProperty<KeywordValue<LineStackingStrategy>> CreateEmpty()
    {
        return new LineStackingStrategyProperty();
    }

    /// <summary>
    /// Supplies the inline-line-height keyword as a prebuilt value, built from the enum rather than
    /// tokens.
    /// </summary>
    public static LineStackingStrategyProperty FromInlineLineHeight()
    {
        return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
    }
}
