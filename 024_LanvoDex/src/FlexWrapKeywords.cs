/*
 * Maps FlexWrap values to CSS keyword text and back, both from raw strings and from the current
 * token of a TokenReader. ToText and TryParse are inverses for the three named values, so text
 * written by ToText parses back to the same value. TryParseTokens reports unknown tokens with
 * false, while the string path throws instead.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class FlexWrapKeywords : KeywordList<FlexWrap>
{
    public override string ToText(FlexWrap data)
    {
        switch (data)
        {
            case FlexWrap.Nowrap:
                return "nowrap";
            case FlexWrap.Wrap:
                return "wrap";
            case FlexWrap.WrapReverse:
                // The enum name WrapReverse is written with the hyphenated CSS spelling, which
                // TryParse accepts back.
                return "wrap-reverse";
        }
        throw new ArgumentException("flexWrap");
    }

    public override bool TryParse(string str, out FlexWrap result)
    {
        // Lowercasing first lets "Wrap-Reverse" match "wrap-reverse"; a null str throws here.
        switch (str.ToLower())
        {
            case "nowrap":
                result = FlexWrap.Nowrap;
                return true;
            case "wrap":
                result = FlexWrap.Wrap;
                return true;
            case "wrap-reverse":
                result = FlexWrap.WrapReverse;
                return true;
        }
        // Unrecognised text ends in ArgumentException rather than false, so false is never
        // returned from this method.
        throw new ArgumentException("flexWrap");
    }

    public override bool TryParseTokens(TokenReader reader, out FlexWrap result)
    {
        // Nowrap is assigned only so the out parameter is set when the method returns false.
        result = FlexWrap.Nowrap;

        // Only the three keyword token types succeed; anything else falls through to false.
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordNowrap:
                result = FlexWrap.Nowrap;
                return true;
            case TokenType.KeywordWrap:
                result = FlexWrap.Wrap;
                return true;
            case TokenType.KeywordWrapReverse:
                result = FlexWrap.WrapReverse;
                return true;
        }

        return false;
    }
}
