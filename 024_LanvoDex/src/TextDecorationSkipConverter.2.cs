/*
 * Converts the TextDecorationSkip enum (None, Objects, Spaces, Ink, Edges) to and from CSS text.
 * ToText maps each member to a string from PdfNamedAction.DecryptString, TryParse compares
 * lowercased input with such strings in a fixed order, and TryParseToken maps keyword token types
 * from a CssTokenReader. Only the current token's type is read, so which token is current is left
 * to the caller.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class TextDecorationSkipConverter : CssValueConverter<TextDecorationSkip>
{
    public override string ToText(TextDecorationSkip value)
    {
        // Each of the five members has a case; a value outside them, for example an integer cast
        // to the enum, reaches the ArgumentException.
        switch (value)
        {
            case TextDecorationSkip.None:
                return PdfNamedAction.DecryptString("", 6);
            case TextDecorationSkip.Objects:
                return PdfNamedAction.DecryptString("", 6);
            case TextDecorationSkip.Spaces:
                return PdfNamedAction.DecryptString("", 6);
            case TextDecorationSkip.Ink:
                return PdfNamedAction.DecryptString("", 6);
            case TextDecorationSkip.Edges:
                return PdfNamedAction.DecryptString("", 6);
        }
        throw new ArgumentException(PdfNamedAction.DecryptString("", 6));
    }

    public override bool TryParse(string value, out TextDecorationSkip result)
    {
        // Lowercasing makes the match ignore letter case, and a null value throws here. The tests
        // then run from None to Edges, and the first equal string decides the result.
        string text = value.ToLower();
        if (text == PdfNamedAction.DecryptString("", 18))
        {
            result = TextDecorationSkip.None;
            return true;
        }
        if (text == PdfNamedAction.DecryptString("", 18))
        {
            result = TextDecorationSkip.Objects;
            return true;
        }
        if (text == PdfNamedAction.DecryptString("", 18))
        {
            result = TextDecorationSkip.Spaces;
            return true;
        }
        if (text == PdfNamedAction.DecryptString("", 18))
        {
            result = TextDecorationSkip.Ink;
            return true;
        }
        if (text == PdfNamedAction.DecryptString("", 18))
        {
            result = TextDecorationSkip.Edges;
            return true;
        }
        // No branch returns false, so unmatched text ends in an exception rather than a false
        // result.
        throw new ArgumentException(PdfNamedAction.DecryptString("", 18));
    }

    public override bool TryParseToken(CssTokenReader token, out TextDecorationSkip result)
    {
        TokenType tokenType = token.GetTokenType();
        // KeywordNone is tested before the switch, but the effect is the same as a case: None and
        // true.
        if (tokenType == TokenType.KeywordNone)
        {
            result = TextDecorationSkip.None;
            return true;
        }
        switch (tokenType)
        {
            case TokenType.KeywordObjects:
                result = TextDecorationSkip.Objects;
                return true;
            case TokenType.KeywordSpaces:
                result = TextDecorationSkip.Spaces;
                return true;
            case TokenType.KeywordInk:
                result = TextDecorationSkip.Ink;
                return true;
            case TokenType.KeywordEdges:
                result = TextDecorationSkip.Edges;
                return true;
            default:
                // None only fills the out parameter when the token is not one of the five
                // keywords; the false return is what callers must check.
                result = TextDecorationSkip.None;
                return false;
        }
    }
}
