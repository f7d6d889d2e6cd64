/*
 * Turns one CSS background-position token into a percentage length. The edge and center keywords
 * map to fixed percentages, and any other token goes to a general value parser. TryParse reports
 * failure through its return value, while Parse turns the same failure into an exception.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>Parses a background position keyword or length.</summary>
internal class BackgroundPositionParser : ValueParser<CssLength>
{
    public BackgroundPositionParser()
    {
    }

    public override bool TryParse(Token token, out CssLength result)
    {
        // Top and left both give 0%, and bottom and right both give 100%. The result carries no
        // axis, so the caller decides which axis it applies to.
        switch (token.Kind)
        {
            case TokenType.KeywordLeft:
            case TokenType.KeywordTop:
                result = new CssLength(0f, CssUnitType.Percent);
                return true;
            case TokenType.KeywordCenter:
                result = new CssLength(50f, CssUnitType.Percent);
                return true;
            case TokenType.KeywordRight:
            case TokenType.KeywordBottom:
                result = new CssLength(100f, CssUnitType.Percent);
                return true;
        }

        // A new parser is created on every call, and that parser alone decides whether a
        // non-keyword token succeeds.
        return new CssValueParser().TryParse(token, out result);
    }

    public override CssLength Parse(Token token)
    {
        CssLength result;
        if (!TryParse(token, out result))
        {
            throw new UnexpectedTokenException(token);
        }

        return result;
    }
}
