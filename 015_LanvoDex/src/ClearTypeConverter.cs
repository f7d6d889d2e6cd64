/*
 * Converts the CSS clear value between the ClearType enum and its keyword text. Format maps a
 * member to its constant, one TryParse lowercases a raw string and compares it to the same
 * constants, and the other maps an already lexed Token by its Kind. The methods share no state, so
 * one instance can serve any number of calls.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class ClearTypeConverter : ValueParser2<ClearType>
{
    public override string Format(ClearType clearType)
    {
        // Only the four named members have a keyword; any other value, such as an integer cast to
        // ClearType, falls to default and throws.
        switch (clearType)
        {
            case ClearType.Left:
                return Constants.ValueLeft;
            case ClearType.Right:
                return Constants.ValueRight;
            case ClearType.Both:
                return Constants.ValueBoth;
            case ClearType.None:
                return Constants.ValueNone;
            default:
                throw new ArgumentException(Constants.ErrorValueInvalid);
        }
    }

    public override bool TryParse(string value, out ClearType result)
    {
        // Lowercasing first makes the match case-insensitive, e.g. "BOTH" becomes "both" before
        // the comparisons.
        value = value.ToLower();

        if (value == Constants.ValueBoth)
        {
            result = ClearType.Both;
            return true;
        }
        else if (value == Constants.ValueLeft)
        {
            result = ClearType.Left;
            return true;
        }
        else if (value == Constants.ValueNone)
        {
            result = ClearType.None;
            return true;
        }
        else if (value == Constants.ValueRight)
        {
            result = ClearType.Right;
            return true;
        }

        throw new ArgumentException(Constants.ErrorValueInvalid);
    }

    public override bool TryParse(Token token, out ClearType result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordNone:
                result = ClearType.None;
                return true;
            case TokenType.KeywordLeft:
                result = ClearType.Left;
                return true;
            case TokenType.KeywordRight:
                result = ClearType.Right;
                return true;
            case TokenType.KeywordBoth:
                result = ClearType.Both;
                return true;
        }

        // The out parameter must be assigned on every path, so Left fills it; only the false
        // return tells the caller the token was no clear keyword.
        result = ClearType.Left;
        return false;
    }
}
