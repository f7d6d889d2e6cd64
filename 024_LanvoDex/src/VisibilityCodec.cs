/*
 * Converts Visibility values to and from the lowercase CSS keywords visible, hidden and collapse,
 * and reads them from a token stream. Text parsing matches the keywords directly with a switch
 * instead of a lookup table.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class VisibilityCodec : ValueParserBase<Visibility>
{
    public override string ToText(Visibility value)
    {
        switch (value)
        {
            case Visibility.Visible:
                return "visible";
            case Visibility.Hidden:
                return "hidden"; ;
            case Visibility.Collapse:
                return "collapse";
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool TryParseText(string value, out Visibility result)
    {
        // Matching is case-insensitive, so "HIDDEN" yields Hidden; an unrecognised word throws
        // ArgumentException, so a normal return is always true.
        value = value.ToLower();
        switch (value)
        {
            case "collapse":
                result = Visibility.Collapse;
                break;
            case "visible":
                result = Visibility.Visible;
                break;
            case "hidden":
                result = Visibility.Hidden;
                break;
            default:
                throw new ArgumentException("value");
        }
        return true;
    }

    public override bool TryParseToken(CssTokenReader stream, out Visibility result)
    {
        // One token type is read; anything other than the three keywords sets result to Visible
        // and returns false.
        var tokenType = stream.GetNextTokenType();
        switch (tokenType)
        {
            case TokenType.KeywordCollapse:
                result = Visibility.Collapse;
                break;
            case TokenType.KeywordVisible:
                result = Visibility.Visible;
                break;
            case TokenType.KeywordHidden:
                result = Visibility.Hidden;
                break;
            default:
                result = Visibility.Visible;
                return false;
        }
        return true;
    }
}
