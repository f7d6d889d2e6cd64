/*
 * Converts list-style-position values between the ListStylePosition enum and keyword text, writing
 * each member as its Keywords constant and parsing it back from either a raw string or a Token's
 * kind.
 */
using Spire;
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ListStylePositionConverter : ValueParser2<ListStylePosition>
{
    public override string Format(ListStylePosition value)
    {
        switch (value)
        {
            case ListStylePosition.Outside:
                return Keywords.Outside;
            case ListStylePosition.Inside:
                return Keywords.Inside;
            default:
                throw new ArgumentException(Keywords.Outside);
        }
    }

    public override bool TryParse(string value, out ListStylePosition result)
    {
        // Lowering makes the match case-insensitive against lowercase constants; a null value
        // throws here.
        string keyword = value.ToLower();
        if (keyword == Keywords.Outside)
        {
            result = ListStylePosition.Outside;
            return true;
        }
        else if (keyword == Keywords.Inside)
        {
            result = ListStylePosition.Inside;
            return true;
        }

        // Any other string throws, so the false return is never reached by this overload.
        throw new ArgumentException(Keywords.Outside);
    }

    public override bool TryParse(Token token, out ListStylePosition result)
    {
        TokenType type = token.Kind;
        switch (type)
        {
            case TokenType.KeywordOutside:
                result = ListStylePosition.Outside;
                return true;
            case TokenType.KeywordInside:
                result = ListStylePosition.Inside;
                return true;
            default:
                // Outside only fills the out parameter; the false return is what signals no match.
                result = ListStylePosition.Outside;
                return false;
        }
    }
}
