/*
 * Converts the five text-transform keywords (capitalize, uppercase, lowercase, none and
 * full-width) between the enum, parser tokens and text. Formatting and text parsing are inverses
 * for these values: Format gives the lowercase keyword and TryParseText accepts it in any case, so
 * FullWidth formats as "full-width" and parses back to FullWidth.
 */
using System;
using LanvoDex.General.Paper.Uof;
using System.Windows.Forms;
using LanvoDex.General.Paper.Ofd;
using LanvoDex.General.Paper.Css.Syntax;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;

using LanvoDex.General.Paper.Uof.Op;
using LanvoDex.Xmp.Core;

class TextTransformConverter : KeywordConverter<TextTransform>
{
    public override string Format(TextTransform A_0)
    {
        switch (A_0)
        {
            case TextTransform.Capitalize:
                return "capitalize";
            case TextTransform.Uppercase:
                return "uppercase";
            case TextTransform.Lowercase:
                return "lowercase";
            case TextTransform.None:
                return "none";
            case TextTransform.FullWidth:
                return "full-width";
            default:
                // Values outside the five named members throw ArgumentException.
                throw new ArgumentException("value");
        }
    }

    public override bool TryParseText(string A_0, out TextTransform A_1)
    {
        // The hyphen is part of the keyword: "FullWidth" lowercases to "fullwidth", matches no
        // case and throws ArgumentException.
        switch (A_0.ToLower())
        {
            case "capitalize":
                A_1 = TextTransform.Capitalize;
                return true;
            case "uppercase":
                A_1 = TextTransform.Uppercase;
                return true;
            case "lowercase":
                A_1 = TextTransform.Lowercase;
                return true;
            case "none":
                A_1 = TextTransform.None;
                return true;
            case "full-width":
                A_1 = TextTransform.FullWidth;
                return true;
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool TryParseToken(TokenReader A_0, out TextTransform A_1)
    {
        // Only the five keyword token types succeed; any other token returns false with Capitalize
        // placed in the out value as a required filler, so callers must check the result first.
        switch (A_0.GetTokenType())
        {
            case TokenType.KeywordNone:
                A_1 = TextTransform.None;
                return true;
            case TokenType.KeywordFullWidth:
                A_1 = TextTransform.FullWidth;
                return true;
            case TokenType.KeywordCapitalize:
                A_1 = TextTransform.Capitalize;
                return true;
            case TokenType.KeywordUppercase:
                A_1 = TextTransform.Uppercase;
                return true;
            case TokenType.KeywordLowercase:
                A_1 = TextTransform.Lowercase;
                return true;
            default:
                A_1 = TextTransform.Capitalize;
                return false;
        }
    }
}
