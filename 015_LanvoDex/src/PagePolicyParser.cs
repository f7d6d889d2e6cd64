/*
 * Translates a page policy between the PagePolicy enum and the keywords Start, First and Last.
 * Format writes the keyword for a value. The token overload of TryParse switches on a kind the
 * tokenizer already assigned, and the string overload compares lowercased text with each keyword
 * in turn. None of them keeps state, so they can be called in any order.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

class PagePolicyParser : ValueParser2<PagePolicy>
{
    public override String Format(PagePolicy value)
    {
        switch (value)
        {
            case PagePolicy.Start:
                return Keywords.Start;
            case PagePolicy.First:
                return Keywords.First;
            case PagePolicy.Last:
                return Keywords.Last;
            default:
                throw new ArgumentException(Keywords.VALUE_NOT_SUPPORTED);
        }
    }

    public override Boolean TryParse(Token token, out PagePolicy resolved)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordFirst:
                resolved = PagePolicy.First;
                return true;
            case TokenType.KeywordLast:
                resolved = PagePolicy.Last;
                return true;
            case TokenType.KeywordStart:
                resolved = PagePolicy.Start;
                return true;
            default:
                // Start only fills the required out parameter for an unrecognised token kind; it
                // is not a parsed result, so the false return is what counts.
                resolved = PagePolicy.Start;
                return false;
        }
    }

    public override Boolean TryParse(String text, out PagePolicy resolved)
    {
        // Calling ToLower on null text throws NullReferenceException, and a check below matches
        // only when its keyword constant equals the lowercased input.
        var keyword = text.ToLower();

        if (keyword == Keywords.Start)
        {
            resolved = PagePolicy.Start;
            return true;
        }

        if (keyword == Keywords.First)
        {
            resolved = PagePolicy.First;
            return true;
        }

        if (keyword == Keywords.Last)
        {
            resolved = PagePolicy.Last;
            return true;
        }

        // An unmatched keyword ends here with ArgumentException, so this overload never returns
        // false.
        throw new ArgumentException(Keywords.VALUE_NOT_SUPPORTED);
    }
}
