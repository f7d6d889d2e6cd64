/*
 * Converts DropInitialBeforeAdjust values to and from CSS keyword text for the parser. Serialize
 * turns each listed value into a string from PdfNamedAction.GetString. TryParseText lowercases raw
 * text and compares it, in order, with strings looked up the same way. TryParseToken maps lexer
 * token types straight to enum values. The two parse paths fail differently: text throws on no
 * match, while tokens return false, so callers must handle both.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialBeforeAdjustParser : KeywordParser<DropInitialBeforeAdjust>
{
    /// <summary>
    /// Enum values not listed below, such as an integer cast to the enum, reach the default branch
    /// and throw ArgumentException instead of serializing to a fallback.
    /// </summary>
    public override string Serialize(DropInitialBeforeAdjust A_0)
    {
        switch (A_0)
        {
            case DropInitialBeforeAdjust.BeforeEdge:
                return PdfNamedAction.GetString("", 0);
            case DropInitialBeforeAdjust.Central:
                return PdfNamedAction.GetString("", 0);
            case DropInitialBeforeAdjust.Middle:
                return PdfNamedAction.GetString("", 0);
            case DropInitialBeforeAdjust.Mathematical:
                return PdfNamedAction.GetString("", 0);
            case DropInitialBeforeAdjust.TextBeforeEdge:
                return PdfNamedAction.GetString("", 0);
            case DropInitialBeforeAdjust.Hanging:
                return PdfNamedAction.GetString("", 0);
            default:
                throw new ArgumentException(PdfNamedAction.GetString("", 0));
        }
    }

    public override bool TryParseText(string A_0, out DropInitialBeforeAdjust A_1)
    {
        // ToLower uses the current culture, which makes matching case-insensitive, and a null A_0
        // throws NullReferenceException here before any comparison runs.
        string text = A_0.ToLower();
        // The comparisons run top to bottom and the first equal string decides the result, so
        // their order matters if two lookups ever yield the same text.
        if (text == PdfNamedAction.GetString("", 8))
        {
            A_1 = DropInitialBeforeAdjust.BeforeEdge;
            return true;
        }
        if (text == PdfNamedAction.GetString("", 8))
        {
            A_1 = DropInitialBeforeAdjust.TextBeforeEdge;
            return true;
        }
        if (text == PdfNamedAction.GetString("", 8))
        {
            A_1 = DropInitialBeforeAdjust.Central;
            return true;
        }
        if (text == PdfNamedAction.GetString("", 8))
        {
            A_1 = DropInitialBeforeAdjust.Middle;
            return true;
        }
        if (text == PdfNamedAction.GetString("", 8))
        {
            A_1 = DropInitialBeforeAdjust.Hanging;
            return true;
        }
        if (text == PdfNamedAction.GetString("", 8))
        {
            A_1 = DropInitialBeforeAdjust.Mathematical;
            return true;
        }
        // Unmatched text throws rather than returning false, so on this path the bool result is
        // true whenever the method returns at all.
        throw new ArgumentException(PdfNamedAction.GetString("", 8));
    }

    /// <summary>
    /// Token matching works on the lexer's token type alone, with no text comparison, so it does
    /// not depend on the strings used by TryParseText.
    /// </summary>
    public override bool TryParseToken(Token A_0, out DropInitialBeforeAdjust A_1)
    {
        switch (A_0.GetTokenType())
        {
            case TokenType.KeywordBeforeEdge:
                A_1 = DropInitialBeforeAdjust.BeforeEdge;
                return true;
            case TokenType.KeywordCentral:
                A_1 = DropInitialBeforeAdjust.Central;
                return true;
            case TokenType.KeywordMiddle:
                A_1 = DropInitialBeforeAdjust.Middle;
                return true;
            // Ideographic is a recognized keyword token but is unsupported here; it reports
            // failure, and BeforeEdge is assigned only because the out parameter must be set.
            case TokenType.KeywordIdeographic:
                A_1 = DropInitialBeforeAdjust.BeforeEdge;
                return false;
            case TokenType.KeywordMathematical:
                A_1 = DropInitialBeforeAdjust.Mathematical;
                return true;
            case TokenType.KeywordTextBeforeEdge:
                A_1 = DropInitialBeforeAdjust.TextBeforeEdge;
                return true;
            // TextAfterEdge is likewise rejected, with the same placeholder value.
            case TokenType.KeywordTextAfterEdge:
                A_1 = DropInitialBeforeAdjust.BeforeEdge;
                return false;
            case TokenType.KeywordHanging:
                A_1 = DropInitialBeforeAdjust.Hanging;
                return true;
            // Any other token also fails, with BeforeEdge as the required out placeholder.
            default:
                A_1 = DropInitialBeforeAdjust.BeforeEdge;
                return false;
        }
    }
}
