/*
 * Converts FontStretch to and from its CSS keywords, such as ultra-condensed or semi-expanded,
 * from plain text or a token stream. Serialize and TryParse cover the same nine keywords in the
 * same order, so text written by one is read back by the other. TryParseTokens reads one token per
 * call and maps each keyword token type to the matching value.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontStretchConverter : StringConverter<FontStretch>
{
    public override string Serialize(FontStretch fontStretch)
    {
        // Each of the nine cases returns the hyphenated CSS spelling; a number cast to FontStretch
        // that matches none of these cases throws ArgumentException.
        switch (fontStretch)
        {
            case FontStretch.Normal:
                return "normal";
            case FontStretch.UltraCondensed:
                return "ultra-condensed";
            case FontStretch.ExtraCondensed:
                return "extra-condensed";
            case FontStretch.Condensed:
                return "condensed";
            case FontStretch.SemiCondensed:
                return "semi-condensed";
            case FontStretch.SemiExpanded:
                return "semi-expanded";
            case FontStretch.Expanded:
                return "expanded";
            case FontStretch.ExtraExpanded:
                return "extra-expanded";
            case FontStretch.UltraExpanded:
                return "ultra-expanded";
            default:
                throw new ArgumentException("Unknown FontStretch value.");
        }
    }

    public override bool TryParse(string s, out FontStretch fontStretch)
    {
        // Lower-casing first makes the match case-insensitive, so "Semi-Expanded" becomes
        // "semi-expanded" and yields SemiExpanded. The hyphens must be present, and unrecognized
        // text throws ArgumentException, so this method either returns true or throws.
        switch (s.ToLower())
        {
            case "normal":
                fontStretch = FontStretch.Normal;
                return true;
            case "ultra-condensed":
                fontStretch = FontStretch.UltraCondensed;
                return true;
            case "extra-condensed":
                fontStretch = FontStretch.ExtraCondensed;
                return true;
            case "condensed":
                fontStretch = FontStretch.Condensed;
                return true;
            case "semi-condensed":
                fontStretch = FontStretch.SemiCondensed;
                return true;
            case "semi-expanded":
                fontStretch = FontStretch.SemiExpanded;
                return true;
            case "expanded":
                fontStretch = FontStretch.Expanded;
                return true;
            case "extra-expanded":
                fontStretch = FontStretch.ExtraExpanded;
                return true;
            case "ultra-expanded":
                fontStretch = FontStretch.UltraExpanded;
                return true;
            default:
                throw new ArgumentException("Unknown FontStretch value.");
        }
    }

    public override bool TryParseTokens(TokenReader t, out FontStretch propertyValue)
    {
        // Matching is by token type alone; the token's text is not examined here.
        switch (t.NextToken())
        {
            case TokenType.KeywordNormal:
                propertyValue = FontStretch.Normal;
                return true;
            case TokenType.KeywordUltraCondensed:
                propertyValue = FontStretch.UltraCondensed;
                return true;
            case TokenType.KeywordExtraCondensed:
                propertyValue = FontStretch.ExtraCondensed;
                return true;
            case TokenType.KeywordCondensed:
                propertyValue = FontStretch.Condensed;
                return true;
            case TokenType.KeywordSemiCondensed:
                propertyValue = FontStretch.SemiCondensed;
                return true;
            case TokenType.KeywordSemiExpanded:
                propertyValue = FontStretch.SemiExpanded;
                return true;
            case TokenType.KeywordExpanded:
                propertyValue = FontStretch.Expanded;
                return true;
            case TokenType.KeywordExtraExpanded:
                propertyValue = FontStretch.ExtraExpanded;
                return true;
            case TokenType.KeywordUltraExpanded:
                propertyValue = FontStretch.UltraExpanded;
                return true;
            default:
                // Any other token sets Normal as a placeholder and returns false; callers should
                // ignore the value unless the result is true.
                propertyValue = FontStretch.Normal;
                break;
        }
        return false;
    }
}
