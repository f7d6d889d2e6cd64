/*
 * Converts the Fit enum to and from CSS keywords, turning an enum into keyword text, text into an
 * enum, and a reader's current token type into an enum. An unrecognised keyword makes the text
 * parser throw, while the token reader reports it by returning false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class FitConverter : Converter<Fit>
{
    public override string ToKeyword(Fit obj)
    {
        // Fill, Hidden, Meet and Slice each return one keyword constant. Any other numeric enum
        // value reaches the default branch and throws.
        switch (obj)
        {
            case Fit.Fill:
                return CSSKeyWord.FILL;
            case Fit.Hidden:
                return CSSKeyWord.HIDDEN;
            case Fit.Meet:
                return CSSKeyWord.MEET;
            case Fit.Slice:
                return CSSKeyWord.SLICE;
            default:
                throw new ArgumentException(CSSKeyWord.UNSUPPORTEDTYPE);
        }
    }

    public override bool ParseKeyword(string value, out Fit result)
    {
        // Lowercasing first means "Slice" is compared as "slice". The order of the cases does not
        // change the result, and unmatched text throws ArgumentException instead of returning
        // false.
        switch (value.ToLower())
        {
            case CSSKeyWord.HIDDEN:
                result = Fit.Hidden;
                return true;
            case CSSKeyWord.MEET:
                result = Fit.Meet;
                return true;
            case CSSKeyWord.FILL:
                result = Fit.Fill;
                return true;
            case CSSKeyWord.SLICE:
                result = Fit.Slice;
                return true;
            default:
                throw new ArgumentException(CSSKeyWord.UNSUPPORTEDTYPE);
        }
    }

    public override bool ReadKeyword(CssTokenReader token, out Fit result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordHidden:
                result = Fit.Hidden;
                return true;
            case TokenType.KeywordMeet:
                result = Fit.Meet;
                return true;
            case TokenType.KeywordFill:
                result = Fit.Fill;
                return true;
            case TokenType.KeywordSlice:
                result = Fit.Slice;
                return true;
            default:
                // Fill is assigned only because out parameters must be set. The false result is
                // what tells the caller the token was not a fit keyword.
                result = Fit.Fill;
                return false;
        }
    }
}
