/*
 * Converts between the five TextTransform values and the keywords capitalize, uppercase,
 * lowercase, none and full-width. It works in both directions, from either raw text or a parsed
 * term's token type.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class TextTransformConverter : CssEnumConverter<TextTransform>
{
    public override string ToString(TextTransform value)
    {
        switch (value)
        {
            case TextTransform.Capitalize: return @"capitalize";
            case TextTransform.Uppercase: return @"uppercase";
            case TextTransform.Lowercase: return @"lowercase";
            case TextTransform.None: return @"none";
            case TextTransform.FullWidth: return @"full-width";
        }
        // Any value outside the five named members throws instead of producing text.
        throw new ArgumentException("value");
    }

    public override bool TryParse(string text, out TextTransform value)
    {
        // Matching ignores case through ToLower, so "UPPERCASE" gives Uppercase. Unknown text
        // throws ArgumentException instead of returning false, so this overload only ever returns
        // true.
        switch (text.ToLower())
        {
            case @"lowercase":
                value = TextTransform.Lowercase;
                break;
            case @"uppercase":
                value = TextTransform.Uppercase;
                break;
            case @"none":
                value = TextTransform.None;
                break;
            case @"full-width":
                value = TextTransform.FullWidth;
                break;
            case @"capitalize":
                value = TextTransform.Capitalize;
                break;
            default:
                throw new ArgumentException("text");
        }
        return true;
    }

    public override bool TryParse(CssTerm c, out TextTransform value)
    {
        // The token type, not the term's text, decides the result, so each keyword must already
        // have been recognized as its own token type.
        switch (c.TokenType)
        {
            case TokenType.KeywordNone:
                value = TextTransform.None;
                break;
            case TokenType.KeywordUppercase:
                value = TextTransform.Uppercase;
                break;
            case TokenType.KeywordLowercase:
                value = TextTransform.Lowercase;
                break;
            case TokenType.KeywordFullWidth:
                value = TextTransform.FullWidth;
                break;
            case TokenType.KeywordCapitalize:
                value = TextTransform.Capitalize;
                break;
            // Unrecognized tokens report false and leave value at Capitalize, so the out parameter
            // is always assigned.
            default:
                value = TextTransform.Capitalize;
                return false;
        }
        return true;
    }
}
