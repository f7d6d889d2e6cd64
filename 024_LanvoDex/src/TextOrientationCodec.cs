/*
 * Converts TextOrientation values to and from lowercase CSS keyword text, and reads them from a
 * token stream. ToText and TryParseText use the same six spellings, so text written by ToText
 * parses back to the same value. TryParseText goes through a keyword-to-index map kept on
 * CssKeywordTable and built on first use, then turns the index into the enum value with a switch.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TextOrientationCodec : ValueParserBase<TextOrientation>
{
    public override string ToText(TextOrientation value)
    {
        // Any value outside the six named members, such as an integer cast to TextOrientation,
        // throws ArgumentException.
        switch (value)
        {

            case TextOrientation.MixedRight:
                return "mixedright";
            case TextOrientation.Upright:
                return "upright"; ;
            case TextOrientation.SidewaysRight:
                return "sidewaysright";
            case TextOrientation.SidewaysLeft:
                return "sidewaysleft";
            case TextOrientation.Sideways:
                return "sideways";
            case TextOrientation.UseGlyphOrientation:
                return "useglyphorientation";
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool TryParseText(string value, out TextOrientation result)
    {
        // Lowercasing makes the match case-insensitive, so "Upright" finds "upright"; value must
        // not be null.
        value = value.ToLower();
        // The map is built once and stored in the shared table, so later calls reuse it; its
        // indices 0 to 5 must stay in step with the switch below.
        if (CssKeywordTable.TextOrientationMap == null)
        {
            Dictionary<string, int> mapper = new Dictionary<string, int>(6);
            mapper.Add("mixedright", 0);
            mapper.Add("upright", 1);
            mapper.Add("sidewaysright", 2);
            mapper.Add("sidewaysleft", 3);
            mapper.Add("sideways", 4);
            mapper.Add("useglyphorientation", 5);
            CssKeywordTable.TextOrientationMap = mapper;
        }

        int hidden;
        // An unknown keyword throws ArgumentException rather than returning false, so a normal
        // return is always true.
        if (!CssKeywordTable.TextOrientationMap.TryGetValue(value, out hidden))
            throw new ArgumentException("value");

        switch (hidden)
        {
            case 0:
                result = TextOrientation.MixedRight;
                break;
            case 1:
                result = TextOrientation.Upright;
                break;
            case 2:
                result = TextOrientation.SidewaysRight;
                break;
            case 3:
                result = TextOrientation.SidewaysLeft;
                break;
            case 4:
                result = TextOrientation.Sideways;
                break;
            case 5:
                result = TextOrientation.UseGlyphOrientation;
                break;
            default:
                throw new ArgumentException("value");
        }
        return true;
    }

    public override bool TryParseToken(CssTokenReader stream, out TextOrientation result)
    {
        // Exactly one token type is read; if it is none of the six keywords, result falls back to
        // MixedRight and false is returned.
        var tokenType = stream.GetNextTokenType();
        switch (tokenType)
        {

            case TokenType.KeywordMixedRight:
                result = TextOrientation.MixedRight;
                break;
            case TokenType.KeywordUpright:
                result = TextOrientation.Upright;
                break;
            case TokenType.KeywordSidewaysRight:
                result = TextOrientation.SidewaysRight;
                break;
            case TokenType.KeywordSidewaysLeft:
                result = TextOrientation.SidewaysLeft;
                break;
            case TokenType.KeywordSideways:
                result = TextOrientation.Sideways;
                break;
            case TokenType.KeywordUseGlyphOrientation:
                result = TextOrientation.UseGlyphOrientation;
                break;
            default:
                result = TextOrientation.MixedRight;
                return false;
        }
        return true;
    }
}
