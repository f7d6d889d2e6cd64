/*
 * Converts the OverflowWrap enum to and from CSS text. Format maps Normal and BreakWord to text,
 * TryParse maps a lowercased string back, and TryParseToken maps one token type read from a
 * TokenReader. Texts come from PdfNamedAction.Check with a local id, and the three members keep no
 * shared state.
 */
#pragma warning disable
using System;

internal class OverflowWrapHandler : CssValueHandler<LanvoDex.General.Paper.Css.Model.OverflowWrap>
{
    /// <summary>
    /// Values other than Normal and BreakWord, for example an integer cast to the enum, reach the
    /// ArgumentException after the switch.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.OverflowWrap value)
    {
        int id = 19;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.OverflowWrap.BreakWord:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Check("", id));
    }

    public override bool TryParse(string input, out LanvoDex.General.Paper.Css.Model.OverflowWrap o)
    {
        int id = 7;
        // Comparison is against the lowered input, so mixed-case text matches; a null input throws
        // NullReferenceException here before any comparison.
        string text = input.ToLower();
        if (text == LanvoDex.Actions.PdfNamedAction.Check("", id))
        {
            o = LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal;
            return true;
        }
        if (text == LanvoDex.Actions.PdfNamedAction.Check("", id))
        {
            o = LanvoDex.General.Paper.Css.Model.OverflowWrap.BreakWord;
            return true;
        }
        // No match means an exception, not a false result, so a caller wanting a soft failure has
        // to catch ArgumentException.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Check("", id));
    }

    public override bool TryParseToken(TokenReader input, out LanvoDex.General.Paper.Css.Model.OverflowWrap o)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType type = input.ReadTokenType();
        // A normal keyword token maps to Normal and a break-word token to BreakWord; every other
        // token type returns false with o set to Normal as a placeholder.
        if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
        {
            o = LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal;
            return true;
        }
        if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBreakWord)
        {
            o = LanvoDex.General.Paper.Css.Model.OverflowWrap.BreakWord;
            return true;
        }
        o = LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal;
        return false;
    }
}
