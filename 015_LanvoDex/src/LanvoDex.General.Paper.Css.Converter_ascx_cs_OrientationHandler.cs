/*
 * Converts the Orientation enum to and from its CSS text in three independent ways. Format turns a
 * value into text, TryParse matches a lowercased string, and TryParseToken maps one token type
 * read from a TokenReader. Every text comes from PdfNamedAction.Check with the local id, and the
 * members share no state, so they can be called in any order.
 */
#pragma warning disable
using System;

internal class OrientationHandler : CssValueHandler<LanvoDex.General.Paper.Css.Orientation>
{
    /// <summary>
    /// Only Portrait and Landscape produce text; any other value, such as an out-of-range integer
    /// cast to Orientation, falls out of the switch to the ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Orientation value)
    {
        int id = 0;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Orientation.Portrait:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Orientation.Landscape:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Check("", id));
    }

    public override bool TryParse(string input, out LanvoDex.General.Paper.Css.Orientation o)
    {
        int id = 15;
        // Lowering makes the match case-insensitive against the texts from Check; ToLower uses the
        // current culture and throws NullReferenceException when input is null.
        string text = input.ToLower();
        if (text == LanvoDex.Actions.PdfNamedAction.Check("", id))
        {
            o = LanvoDex.General.Paper.Css.Orientation.Portrait;
            return true;
        }
        if (text == LanvoDex.Actions.PdfNamedAction.Check("", id))
        {
            o = LanvoDex.General.Paper.Css.Orientation.Landscape;
            return true;
        }
        // An unmatched string throws ArgumentException rather than returning false, so this method
        // yields true or an exception, never false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Check("", id));
    }

    public override bool TryParseToken(TokenReader input, out LanvoDex.General.Paper.Css.Orientation o)
    {
        // Only the landscape and portrait keyword tokens succeed; any other token type sets o to
        // Portrait and returns false, so callers must test the result before trusting o.
        LanvoDex.General.Paper.Css.Parser.TokenType type = input.ReadTokenType();
        switch (type)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLandscape:
                o = LanvoDex.General.Paper.Css.Orientation.Landscape;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPortrait:
                o = LanvoDex.General.Paper.Css.Orientation.Portrait;
                return true;
        }
        o = LanvoDex.General.Paper.Css.Orientation.Portrait;
        return false;
    }
}
