/*
 * Converts the Fit enum to and from its keyword text. Format maps a member to its constant, the
 * string TryParse lowercases its input and compares it to the four constants, and the token
 * TryParse switches on Token.Kind.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class FitConverter : ValueParser2<Fit>
{
    public override string Format(Fit fit)
    {
        // Members other than the four named ones, e.g. an integer cast to Fit, reach default and
        // throw ArgumentException.
        switch (fit)
        {
            case Fit.Fill:
                return Constants.ValueFill;
            case Fit.Hidden:
                return Constants.ValueHidden;
            case Fit.Meet:
                return Constants.ValueMeet;
            case Fit.Slice:
                return Constants.ValueSlice;
            default:
                throw new ArgumentException(Constants.ErrorValueInvalid);
        }
    }

    public override bool TryParse(string value, out Fit result)
    {
        // Comparison is plain string equality after lowering, so " slice" with a leading space
        // does not match, while "SLICE" does.
        value = value.ToLower();

        if (value == Constants.ValueFill)
        {
            result = Fit.Fill;
            return true;
        }
        else if (value == Constants.ValueHidden)
        {
            result = Fit.Hidden;
            return true;
        }
        else if (value == Constants.ValueMeet)
        {
            result = Fit.Meet;
            return true;
        }
        else if (value == Constants.ValueSlice)
        {
            result = Fit.Slice;
            return true;
        }

        throw new ArgumentException(Constants.ErrorValueInvalid);
    }

    public override bool TryParse(Token token, out Fit result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordFill:
                result = Fit.Fill;
                return true;
            case TokenType.KeywordMeet:
                result = Fit.Meet;
                return true;
            case TokenType.KeywordHidden:
                result = Fit.Hidden;
                return true;
            case TokenType.KeywordSlice:
                result = Fit.Slice;
                return true;
            // Any other token kind returns false, and Fill is placed in result only to satisfy the
            // out rule, so callers should ignore it.
            default:
                result = Fit.Fill;
                return false;
        }
    }
}
