/*
 * Converts the RelativeFontSize values Larger and Smaller to and from the CSS keywords "larger"
 * and "smaller". ToText writes the keyword, ReadToken matches the type of the current token from a
 * TokenReader, and TryParse matches a string without regard to case.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class RelativeFontSizeConverter : EnumConverter<RelativeFontSize>
{
    public override String ToText(RelativeFontSize member)
    {
        switch (member)
        {
            case RelativeFontSize.Larger:
                return "larger";

            case RelativeFontSize.Smaller:
                return "smaller";

            default:
                // Any other member value, such as an integer cast to RelativeFontSize that names
                // no member, throws.
                throw new ArgumentException("member");
        }
    }

    public override Boolean ReadToken(TokenReader tokenToParse, out RelativeFontSize value)
    {
        switch (tokenToParse.GetTokenType())
        {
            case TokenType.KeywordLarger:
                value = RelativeFontSize.Larger;
                return true;

            case TokenType.KeywordSmaller:
                value = RelativeFontSize.Smaller;
                return true;

            default:
                // The out parameter must be assigned on every path, so callers should check for a
                // false result before they use value.
                value = RelativeFontSize.Larger;
                return false;
        }
    }

    public override Boolean TryParse(String stringToParse, out RelativeFontSize value)
    {
        switch (stringToParse.ToLower())
        {
            case "smaller":
                value = RelativeFontSize.Smaller;
                return true;

            case "larger":
                value = RelativeFontSize.Larger;
                return true;

            default:
                throw new ArgumentException("stringToParse");
        }
    }
}
