/*
 * Converts the four Fit members to and from lowercase keywords. Format gives the keyword for a
 * member, the string TryParse lowercases text before matching it, and the token TryParse decides
 * from the current token type alone.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

internal class FitConverter : CssValueConverter<Fit>
{
    /// <summary>
    /// Any value outside the four named members, such as (Fit)99, throws ArgumentException.
    /// </summary>
    public override string Format(Fit value)
    {
        switch (value)
        {
            case Fit.Fill:
                return "fill";
            case Fit.Meet:
                return "meet";
            case Fit.Hidden:
                return "hidden";
            case Fit.Slice:
                return "slice";
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool TryParse(string value, out Fit result)
    {
        // Lowercasing first makes matching case-insensitive, so "SLICE" gives Fit.Slice.
        switch (value.ToLower())
        {
            case "fill":
                result = Fit.Fill;
                return true;
            case "hidden":
                result = Fit.Hidden;
                return true;
            case "meet":
                result = Fit.Meet;
                return true;
            case "slice":
                result = Fit.Slice;
                return true;
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool TryParse(CssTokenReader value, out Fit result)
    {
        switch (value.GetTokenType())
        {
            case TokenType.KeywordMeet:
                result = Fit.Meet;
                return true;
            case TokenType.KeywordSlice:
                result = Fit.Slice;
                return true;
            case TokenType.KeywordHidden:
                result = Fit.Hidden;
                return true;
            case TokenType.KeywordFill:
                result = Fit.Fill;
                return true;
            // Unmatched tokens return false with Fill in result, because an out parameter must be
            // set on every path, so result is meaningful only when true is returned.
            default:
                result = Fit.Fill;
                return false;
        }
    }
}
