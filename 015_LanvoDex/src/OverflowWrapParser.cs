/*
 * Converts the OverflowWrap enum to and from CSS keyword text. Format emits the keyword for a
 * value, one TryParse compares lowercased raw text, and the other reads only a lexed Token's Kind.
 * The Normal and BreakWord pairs must stay the same in all three methods for a value to survive a
 * format-then-parse round trip.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class OverflowWrapParser : ValueParser2<OverflowWrap>
{
    public override string Format(OverflowWrap value)
    {
        switch (value)
        {
            case OverflowWrap.Normal:
                return CssKeywords.Normal;
            case OverflowWrap.BreakWord:
                return CssKeywords.BreakWord;
            default:
                throw new ArgumentException(CssKeywords.Normal);
        }
    }

    public override bool TryParse(String value, out OverflowWrap result)
    {
        // The comparison is case-insensitive only if the CssKeywords constants are lower-case, so
        // text such as "Break-Word" relies on this step; value must not be null.
        var iv = value.ToLower();

        if (iv == CssKeywords.Normal)
        {
            result = OverflowWrap.Normal;
            return true;
        }
        if (iv == CssKeywords.BreakWord)
        {
            result = OverflowWrap.BreakWord;
            return true;
        }

        throw new ArgumentException(CssKeywords.Normal);
    }

    public override bool TryParse(Token type, out OverflowWrap result)
    {
        // Preset so the out parameter is assigned on the false path, where result reads Normal.
        result = OverflowWrap.Normal;

        switch (type.Kind)
        {
            case TokenType.KeywordNormal:
                result = OverflowWrap.Normal;
                return true;
            case TokenType.KeywordBreakWord:
                result = OverflowWrap.BreakWord;
                return true;
            default:
                return false;
        }
    }
}
