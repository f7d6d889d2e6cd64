/*
 * Converts drop-initial after-adjust values between the DropInitialAfterAdjust enum, keyword text
 * and lexer tokens, for the ValueParser2 base. Format writes an enum member out as its Keywords
 * constant. The string TryParse reads that same set of Keywords constants back. The Token TryParse
 * matches on the token's Kind instead of its text, so keyword spelling plays no part there.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialAdjustParser : ValueParser2<DropInitialAfterAdjust>
{
    /// <summary>
    /// Each of the eight members maps to one Keywords constant, so for example Hanging becomes
    /// Keywords.Hanging; a value outside these eight throws ArgumentException.
    /// </summary>
    public override string Format(DropInitialAfterAdjust value)
    {
        switch (value)
        {
            case DropInitialAfterAdjust.Central:
                return Keywords.Central;
            case DropInitialAfterAdjust.Middle:
                return Keywords.Middle;
            case DropInitialAfterAdjust.AfterEdge:
                return Keywords.AfterEdge;
            case DropInitialAfterAdjust.TextAfterEdge:
                return Keywords.TextAfterEdge;
            case DropInitialAfterAdjust.Ideographic:
                return Keywords.Ideographic;
            case DropInitialAfterAdjust.Alphabetic:
                return Keywords.Alphabetic;
            case DropInitialAfterAdjust.Hanging:
                return Keywords.Hanging;
            case DropInitialAfterAdjust.Mathematical:
                return Keywords.Mathematical;
            default:
                throw new ArgumentException("Unknown value " + value + " of drop initial after adjust!");
        }
    }

    public override bool TryParse(string value, out DropInitialAfterAdjust parsedValue)
    {
        // The input is lowercased before it is compared, so "Central" and "CENTRAL" reach the same
        // case as "central"; a null string fails here in ToLower before any match is tried.
        switch (value.ToLower())
        {
            case Keywords.Central:
                parsedValue = DropInitialAfterAdjust.Central;
                return true;
            case Keywords.Middle:
                parsedValue = DropInitialAfterAdjust.Middle;
                return true;
            case Keywords.AfterEdge:
                parsedValue = DropInitialAfterAdjust.AfterEdge;
                return true;
            case Keywords.TextAfterEdge:
                parsedValue = DropInitialAfterAdjust.TextAfterEdge;
                return true;
            case Keywords.Ideographic:
                parsedValue = DropInitialAfterAdjust.Ideographic;
                return true;
            case Keywords.Alphabetic:
                parsedValue = DropInitialAfterAdjust.Alphabetic;
                return true;
            case Keywords.Hanging:
                parsedValue = DropInitialAfterAdjust.Hanging;
                return true;
            case Keywords.Mathematical:
                parsedValue = DropInitialAfterAdjust.Mathematical;
                return true;
            // Unmatched text throws here instead of returning false, so callers of this overload
            // cannot rely on the bool result to reject bad input.
            default:
                throw new ArgumentException("Unknown value " + value + " of drop initial after adjust!");
        }
    }

    /// <summary>
    /// Only the token's Kind is read, so a token whose text is a keyword but whose Kind is not one
    /// of these eight is rejected.
    /// </summary>
    public override bool TryParse(Token value, out DropInitialAfterAdjust parsedValue)
    {
        switch (value.Kind)
        {
            case TokenType.KeywordCentral:
                parsedValue = DropInitialAfterAdjust.Central;
                return true;
            case TokenType.KeywordMiddle:
                parsedValue = DropInitialAfterAdjust.Middle;
                return true;
            case TokenType.KeywordAfterEdge:
                parsedValue = DropInitialAfterAdjust.AfterEdge;
                return true;
            case TokenType.KeywordTextAfterEdge:
                parsedValue = DropInitialAfterAdjust.TextAfterEdge;
                return true;
            case TokenType.KeywordIdeographic:
                parsedValue = DropInitialAfterAdjust.Ideographic;
                return true;
            case TokenType.KeywordAlphabetic:
                parsedValue = DropInitialAfterAdjust.Alphabetic;
                return true;
            case TokenType.KeywordHanging:
                parsedValue = DropInitialAfterAdjust.Hanging;
                return true;
            case TokenType.KeywordMathematical:
                parsedValue = DropInitialAfterAdjust.Mathematical;
                return true;
        }
        // The out parameter must be assigned before returning, so Central is set only as a
        // placeholder; the false return marks it as not parsed.
        parsedValue = DropInitialAfterAdjust.Central;
        return false;
    }
}
