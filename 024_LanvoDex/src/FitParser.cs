/*
 * Converts the Fit enumeration to and from CSS keyword text in three ways: from an enum value to
 * its lowercase keyword, from a keyword string to an enum value, and from the current token of a
 * TokenReader to an enum value. All three mappings cover the same four values, so adding a value
 * means updating each switch.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class FitParser : KeywordList<Fit>
{
    public override string ToText(Fit data)
    {
        switch (data)
        {
            case Fit.Fill:
                return "fill";
            case Fit.Hidden:
                return "hidden";
            case Fit.Meet:
                return "meet";
            case Fit.Slice:
                return "slice";
        }
        // Reached only for a value outside the four named members, for example an integer cast to
        // Fit.
        throw new ArgumentException("fit");
    }

    public override bool TryParse(string str, out Fit result)
    {
        // Matching is case-insensitive through lowercasing, so "MEET" yields Fit.Meet; a null str
        // throws before the switch is reached.
        switch (str.ToLower())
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
        }
        // Unknown text throws ArgumentException instead of giving false, so this method never
        // returns false and callers must catch the exception.
        throw new ArgumentException("fit");
    }

    public override bool TryParseTokens(TokenReader reader, out Fit result)
    {
        // The out parameter needs a value on the false path; Fill serves only as a placeholder
        // there.
        result = Fit.Fill;

        // Decides from the token type alone, with no text comparison; any token type other than
        // the four keywords returns false.
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordHidden:
                result = Fit.Hidden;
                return true;
            case TokenType.KeywordFill:
                result = Fit.Fill;
                return true;
            case TokenType.KeywordMeet:
                result = Fit.Meet;
                return true;
            case TokenType.KeywordSlice:
                result = Fit.Slice;
                return true;
        }

        return false;
    }
}
