/*
 * Converts LineStackingStrategy values to and from text through the sprួ base. Format maps each of
 * the four enum values to a string fetched from PdfNamedAction.b with key 3, and throws
 * ArgumentException for any other value. TryParseToken maps the token type a TokenReader reports
 * to the matching value and returns false for other tokens. TryParse lowercases a string and
 * compares it against strings fetched with key 16.
 */
using System;
using LanvoDex.General.Paper.Css;

internal class LineStackingStrategyConverter : sprួ<LanvoDex.General.Paper.Css.Model.LineStackingStrategy>
{
    public override string Format(LanvoDex.General.Paper.Css.Model.LineStackingStrategy A_0)
    {
        // Every return in Format, including the error message, is fetched through PdfNamedAction.b
        // with this key; the switch only picks which return runs.
        int stringKey = 3;

        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);

            case LanvoDex.General.Paper.Css.Model.LineStackingStrategy.BlockLineHeight:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);

            case LanvoDex.General.Paper.Css.Model.LineStackingStrategy.MaxHeight:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);

            case LanvoDex.General.Paper.Css.Model.LineStackingStrategy.GridHeight:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);

            // A value cast from an integer that names none of the four members lands here and
            // throws.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
    }

    public override bool TryParseToken(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.LineStackingStrategy A_1)
    {
        // Only the token type that ᜅ() returns drives the mapping.
        switch (A_0.ᜅ())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.BlockLineHeight;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.MaxHeight;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.GridHeight;
                return true;

            // The out parameter must be set on every path, so tokens that do not match get
            // InlineLineHeight along with false; callers must check the return value, not the
            // output.
            default:
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight;
                return false;
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.LineStackingStrategy A_1)
    {
        int stringKey = 16;
        string lower;
        // ToLower uses the current culture, so the comparisons below ignore letter case.
        if ((lower = A_0.ToLower()) == null)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }

        // The checks run top to bottom, and the first comparison that matches decides the result.
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.BlockLineHeight;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.MaxHeight;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.GridHeight;
            return true;
        }

        // Text that matches none of the four comparisons ends here with an ArgumentException.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
    }
}
