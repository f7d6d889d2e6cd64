/*
 * Converts text-decoration values between TextDecoration enum members, lexer tokens and strings.
 * ToCss maps each of the five members to a string built by PdfNamedAction.b with argument 5. The
 * token TryParse maps keyword token kinds one to one. The string TryParse lowercases the text and
 * compares it with strings built by PdfNamedAction.b with argument 16.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Text decoration property
/// </summary>
internal class TextDecorationConverter : ValueParser2<TextDecoration> {
    public override string ToCss(TextDecoration value)
    {
        switch (value)
        {
            case TextDecoration.None:
                return PdfNamedAction.b(
                    "", 5);
            case TextDecoration.Underline:
                return PdfNamedAction.b(
                    "", 5);
            case TextDecoration.Overline:
                return PdfNamedAction.b(
                    ""
                    , 5);
            case TextDecoration.LineThrough:
                return PdfNamedAction.b(
                    "", 5);
            case TextDecoration.Blink:
                return PdfNamedAction.b(
                    ""
                    , 5);
            // Values outside the five named members throw ArgumentException.
            default:
                throw new ArgumentException(
                    PdfNamedAction.b(
                        ""
                        , 5));
        }
    }


    public override bool TryParse(Token token, out 
    TextDecoration result)
    {
        // Each recognised keyword returns true at once, so no shared exit follows the switch.
        switch (token.Kind()) {
            case TokenType.KeywordUnderline:
                result = 
                TextDecoration.Underline;
                return true;
            case TokenType.KeywordOverline:
                result = 
                TextDecoration.Overline;
                return true;
            case TokenType.KeywordLineThrough:
                result = 
                TextDecoration.LineThrough;
                return true;
            case TokenType.KeywordBlink:
                result = TextDecoration.Blink;
                return true;
            case TokenType.KeywordNone:
                result = 
                TextDecoration.None;
                return true;
            // Any other kind yields false with result set to None. KeywordNone also produces None,
            // so callers must check the return value to tell the two cases apart.
            default:
                result = TextDecoration.None;
                return false;
        }
    }


    public override bool TryParse(string text, 
    out TextDecoration result)
    {
        string name = null;
        // The checks run in the order underline, line-through, overline, blink, none, and the
        // first match wins; a null text throws from ToLower.
        if ((name = text.ToLower()) == PdfNamedAction.b(
            "", 16)) {
            result = TextDecoration.Underline;
            return true;
        }

        if (name == PdfNamedAction.b(
            "", 16)) {
            result = TextDecoration.LineThrough;
            return true;
        }

        if (name == PdfNamedAction.b(
            "", 16)) {
            result = TextDecoration.Overline;
            return true;
        }

        if (name == PdfNamedAction.b(
            "", 16)) {
            result = TextDecoration.Blink;
            return true;
        }

        if (name == PdfNamedAction.b(
            "", 16)) {
            result = TextDecoration.None;
            return true;
        }

        // Text that matches none of the checks throws ArgumentException rather than returning
        // false.
        throw new ArgumentException(
            PdfNamedAction.b(
                "", 16));
    }
}
