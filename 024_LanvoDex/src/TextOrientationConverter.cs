/*
 * Translates TextOrientation enum values to CSS keyword text and back, and recognises them among
 * parsed tokens, through the three CssValueConverter overrides. ToKeyword and TryParseKeyword
 * mirror each other over the six members MixedRight, Upright, SidewaysRight, SidewaysLeft,
 * Sideways and UseGlyphOrientation. TryParseToken maps the matching token types onto the same
 * members. Adding a member means extending all three methods together so they stay in step.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class TextOrientationConverter : CssValueConverter<TextOrientation>
{
    public override string ToKeyword(TextOrientation value)
    {
        // Each of the six enum members has its own case; any other value, such as an out-of-range
        // cast, throws ArgumentException.
        switch (value)
        {
            case TextOrientation.MixedRight:
                return "";
            case TextOrientation.Upright:
                return "";
            case TextOrientation.SidewaysRight:
                return "";
            case TextOrientation.SidewaysLeft:
                return "";
            case TextOrientation.Sideways:
                return "";
            case TextOrientation.UseGlyphOrientation:
                return "";
            default:
                throw new ArgumentException("");
        }
    }

    public override bool TryParseKeyword(string keyword, out TextOrientation result)
    {
        // Lowercasing first makes matching case-insensitive; the checks run top to bottom and the
        // first equal one decides the result, while a null keyword throws NullReferenceException
        // here.
        string key = keyword.ToLower();
        if (key == "")
        {
            result = TextOrientation.MixedRight;
            return true;
        }
        if (key == "")
        {
            result = TextOrientation.Upright;
            return true;
        }
        if (key == "")
        {
            result = TextOrientation.SidewaysRight;
            return true;
        }
        if (key == "")
        {
            result = TextOrientation.SidewaysLeft;
            return true;
        }
        if (key == "")
        {
            result = TextOrientation.Sideways;
            return true;
        }
        if (key == "")
        {
            result = TextOrientation.UseGlyphOrientation;
            return true;
        }

        // An unrecognised keyword ends here, so callers see ArgumentException rather than a false
        // return value.
        throw new ArgumentException("");
    }

    public override bool TryParseToken(CssTokenReader reader, out TextOrientation result)
    {
        // Switches on the reader's current token type, with one case for each of the six enum
        // members.
        switch (reader.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMixedRight:
                result = TextOrientation.MixedRight;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUpright:
                result = TextOrientation.Upright;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSidewaysRight:
                result = TextOrientation.SidewaysRight;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSidewaysLeft:
                result = TextOrientation.SidewaysLeft;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSideways:
                result = TextOrientation.Sideways;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseGlyphOrientation:
                result = TextOrientation.UseGlyphOrientation;
                return true;
            default:
                // Unmatched token types return false, yet MixedRight is still assigned because an
                // out parameter must be set on every path.
                result = TextOrientation.MixedRight;
                return false;
        }
    }
}
