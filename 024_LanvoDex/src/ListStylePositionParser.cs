/*
 * Translates ListStylePosition between its enum values and the CSS keywords "outside" and
 * "inside", from strings and from the current TokenReader token. Each method handles exactly the
 * two named values; ToText and TryParse throw on anything else, whereas TryParseTokens returns
 * false.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class ListStylePositionParser : KeywordList<ListStylePosition>
{
    public override string ToText(ListStylePosition data)
    {
        switch (data)
        {
            case ListStylePosition.Outside:
                return "outside";
            case ListStylePosition.Inside:
                return "inside";
        }
        // Thrown for any value that is neither Outside nor Inside, such as a cast integer.
        throw new ArgumentException("listStylePosition");
    }

    public override bool TryParse(string str, out ListStylePosition result)
    {
        // Comparison is case-insensitive, so "Inside" gives ListStylePosition.Inside.
        switch (str.ToLower())
        {
            case "outside":
                result = ListStylePosition.Outside;
                return true;
            case "inside":
                result = ListStylePosition.Inside;
                return true;
        }
        // Text other than the two keywords throws rather than returning false.
        throw new ArgumentException("listStylePosition");
    }

    public override bool TryParseTokens(TokenReader reader, out ListStylePosition result)
    {
        // Outside is the result left in place when the token is not one of the two keywords and
        // false is returned.
        result = ListStylePosition.Outside;

        switch (reader.GetTokenType())
        {
            case TokenType.KeywordOutside:
                result = ListStylePosition.Outside;
                return true;
            case TokenType.KeywordInside:
                result = ListStylePosition.Inside;
                return true;
        }

        return false;
    }
}
