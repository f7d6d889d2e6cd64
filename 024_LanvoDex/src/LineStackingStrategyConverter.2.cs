/*
 * Converts the line stacking strategy between the LineStackingStrategy enum, a string and a CSS
 * token. The four members InlineLineHeight, BlockLineHeight, MaxHeight and GridHeight are handled
 * in that order in every method. Strings written and accepted come from PdfNamedAction.b. Writing
 * a value and parsing a string throw ArgumentException on anything unmapped, while the token
 * overload returns false for an unknown token kind.
 */
#region Using directives
using  System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
#endregion

internal class LineStackingStrategyConverter : CssValueConverter<LineStackingStrategy>
{
    #region Methods
    public override String ConvertToString(LineStackingStrategy value)
    {
        // An enum value outside the four named members, for example one cast from an integer,
        // reaches the throw after the switch.
        switch (value)
        {
            case LineStackingStrategy.InlineLineHeight:
                return PdfNamedAction.b("", 16);

            case LineStackingStrategy.BlockLineHeight:
                return PdfNamedAction.b("", 16);

            case LineStackingStrategy.MaxHeight:
                return PdfNamedAction.b("", 16);

            case LineStackingStrategy.GridHeight:
                return PdfNamedAction.b("", 16);
        }

        throw new ArgumentException(PdfNamedAction.b("", 16));
    }

    public override Boolean ConvertToValue(CssTokenReader token, out LineStackingStrategy converted)
    {
        // Four keyword token kinds map one-to-one onto the four strategies; a token of any other
        // kind, including other keywords, falls through to the false return.
        switch (token.zcw())
        {
            case TokenType.KeywordInlineLineHeight:
                converted = LineStackingStrategy.InlineLineHeight;
                return true;

            case TokenType.KeywordBlockLineHeight:
                converted = LineStackingStrategy.BlockLineHeight;
                return true;

            case TokenType.KeywordMaxHeight:
                converted = LineStackingStrategy.MaxHeight;
                return true;

            case TokenType.KeywordGridHeight:
                converted = LineStackingStrategy.GridHeight;
                return true;
        }

        // InlineLineHeight is only the placeholder written for the out parameter when no keyword
        // matched.
        converted = LineStackingStrategy.InlineLineHeight;
        return false;
    }

    public override Boolean ConvertToValue(String value, out LineStackingStrategy converted)
    {
        // Lowering first means "MAX" and "max" compare alike; a null value throws from ToLower,
        // and checks run top to bottom with the first equal one deciding.
        String lowered = value.ToLower();

        if (lowered == PdfNamedAction.b("", 4))
        {
            converted = LineStackingStrategy.InlineLineHeight;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 4))
        {
            converted = LineStackingStrategy.BlockLineHeight;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 4))
        {
            converted = LineStackingStrategy.MaxHeight;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 4))
        {
            converted = LineStackingStrategy.GridHeight;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("", 4));
    }
    #endregion
}
