/*
 * Maps a voice pitch between the five-value Pitch enum and its keywords. Format emits one keyword
 * per value. The token overload of TryParse switches on the token kind. The string overload
 * lowercases the text and tests it against each keyword in turn. Parsing accepts slightly more
 * than Format can produce, because one extra token kind is folded into XLow.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

class PitchParser : ValueParser2<Pitch>
{
    public override String Format(Pitch value)
    {
        switch (value)
        {
            case Pitch.XLow:
                return Keywords.XLow;
            case Pitch.Low:
                return Keywords.Low;
            case Pitch.Medium:
                return Keywords.Medium;
            case Pitch.High:
                return Keywords.High;
            case Pitch.XHigh:
                return Keywords.XHigh;
            default:
                throw new ArgumentException(Keywords.VALUE_NOT_SUPPORTED);
        }
    }

    public override Boolean TryParse(Token token, out Pitch resolved)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordXLow:
            // A token of kind KeywordLeftSide also resolves to XLow, so parsing and formatting are
            // not one-to-one: such a token formats back as the XLow keyword.
            case TokenType.KeywordLeftSide:
                resolved = Pitch.XLow;
                return true;
            case TokenType.KeywordLow:
                resolved = Pitch.Low;
                return true;
            case TokenType.KeywordMedium:
                resolved = Pitch.Medium;
                return true;
            case TokenType.KeywordHigh:
                resolved = Pitch.High;
                return true;
            case TokenType.KeywordXHigh:
                resolved = Pitch.XHigh;
                return true;
            default:
                // XLow is just the value the out parameter needs when no case matched; the false
                // return tells the caller that nothing was parsed.
                resolved = Pitch.XLow;
                return false;
        }
    }

    public override Boolean TryParse(String text, out Pitch resolved)
    {
        // The matches below are exact equality against the lowercased input, so surrounding
        // whitespace makes every test fail, and null text throws at this call.
        var keyword = text.ToLower();

        if (keyword == Keywords.Low)
        {
            resolved = Pitch.Low;
            return true;
        }

        if (keyword == Keywords.Medium)
        {
            resolved = Pitch.Medium;
            return true;
        }

        if (keyword == Keywords.High)
        {
            resolved = Pitch.High;
            return true;
        }

        if (keyword == Keywords.XHigh)
        {
            resolved = Pitch.XHigh;
            return true;
        }

        if (keyword == Keywords.XLow)
        {
            resolved = Pitch.XLow;
            return true;
        }

        // Unrecognised text throws ArgumentException instead of returning false, unlike the token
        // overload.
        throw new ArgumentException(Keywords.VALUE_NOT_SUPPORTED);
    }
}
