/*
 * Converts the Orientation enum to and from CSS keyword text. Format turns a value into its
 * keyword, the string TryParse matches raw text, and the Token TryParse maps an already lexed
 * token by its Kind. All three cover the same two values, so a new Orientation member must be
 * added to all three switches or it will not round-trip.
 */
using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Parser;

class OrientationParser : ValueParser2<Orientation>
{
    public override string Format(Orientation value)
    {
        switch (value)
        {
            case Orientation.Portrait:
                return CssKeywords.Portrait;
            case Orientation.Landscape:
                return CssKeywords.Landscape;
            default:
                throw new ArgumentException(CssKeywords.Portrait);
        }
    }

    public override bool TryParse(String value, out Orientation result)
    {
        // Lowercasing first makes the match ignore case, provided the keyword constants are
        // lower-case; a null value fails here before any comparison.
        var iv = value.ToLower();

        if (iv == CssKeywords.Portrait)
        {
            result = Orientation.Portrait;
            return true;
        }
        if (iv == CssKeywords.Landscape)
        {
            result = Orientation.Landscape;
            return true;
        }

        throw new ArgumentException(CssKeywords.Portrait);
    }

    public override bool TryParse(Token type, out Orientation result)
    {
        // The out parameter must be set before the false return, so a token that matches neither
        // keyword leaves Portrait in result.
        result = Orientation.Portrait;

        switch (type.Kind)
        {
            case TokenType.KeywordPortrait:
                result = Orientation.Portrait;
                return true;
            case TokenType.KeywordLandscape:
                result = Orientation.Landscape;
                return true;
            default:
                return false;
        }
    }
}
