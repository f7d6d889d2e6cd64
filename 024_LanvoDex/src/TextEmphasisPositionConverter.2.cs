/*
 * Converts the TextEmphasisPosition enum (Above, Below, Left, Right) to and from CSS text. ToText
 * returns a string from PdfNamedAction.DecryptString for each member, TryParse compares lowercased
 * input with such strings, and TryParseToken maps the four keyword token types. The two parse
 * paths differ on failure: the string path throws, and the token path returns false.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class TextEmphasisPositionConverter : CssValueConverter<TextEmphasisPosition>
{
    public override string ToText(TextEmphasisPosition value)
    {
        // All four members have a case; any other numeric value cast to the enum falls through to
        // the ArgumentException.
        switch (value)
        {
            case TextEmphasisPosition.Above:
                return PdfNamedAction.DecryptString("", 14);
            case TextEmphasisPosition.Below:
                return PdfNamedAction.DecryptString("", 14);
            case TextEmphasisPosition.Right:
                return PdfNamedAction.DecryptString("", 14);
            case TextEmphasisPosition.Left:
                return PdfNamedAction.DecryptString("", 14);
        }
        throw new ArgumentException(PdfNamedAction.DecryptString("", 14));
    }

    public override bool TryParse(string value, out TextEmphasisPosition result)
    {
        // Comparisons run in order (Above, Below, Left, Right), and the first equal string sets
        // the result. A null value throws at ToLower.
        string text = value.ToLower();
        if (text == PdfNamedAction.DecryptString("", 2))
        {
            result = TextEmphasisPosition.Above;
            return true;
        }
        if (text == PdfNamedAction.DecryptString("", 2))
        {
            result = TextEmphasisPosition.Below;
            return true;
        }
        if (text == PdfNamedAction.DecryptString("", 2))
        {
            result = TextEmphasisPosition.Left;
            return true;
        }
        if (text == PdfNamedAction.DecryptString("", 2))
        {
            result = TextEmphasisPosition.Right;
            return true;
        }
        // Reached only when no comparison matched, so this method never returns false.
        throw new ArgumentException(PdfNamedAction.DecryptString("", 2));
    }

    public override bool TryParseToken(CssTokenReader token, out TextEmphasisPosition result)
    {
        // Each of the four keyword token types maps to exactly one member. The case order has no
        // effect on the result.
        switch (token.GetTokenType())
        {
            case TokenType.KeywordLeft:
                result = TextEmphasisPosition.Left;
                return true;
            case TokenType.KeywordRight:
                result = TextEmphasisPosition.Right;
                return true;
            case TokenType.KeywordBelow:
                result = TextEmphasisPosition.Below;
                return true;
            case TokenType.KeywordAbove:
                result = TextEmphasisPosition.Above;
                return true;
            default:
                // Above is only a placeholder for the out parameter; the false return marks
                // failure.
                result = TextEmphasisPosition.Above;
                return false;
        }
    }
}
