/*
 * Converts between the AlignmentAdjust enum and its hyphenated lower-case keywords in both
 * directions, through Format and two TryParse overrides of ValueParser2. Format writes the keyword
 * for a value. The token overload maps a tokenizer keyword kind to a value. The string overload
 * lowercases its input and matches it against the same keywords Format writes, so formatted output
 * parses back to the same value. On unknown input the token form returns false, while the string
 * form throws.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignmentAdjustConverter : ValueParser2<AlignmentAdjust>
{
    /// <summary>
    /// Each of the twelve cases listed maps to the spelling the string TryParse accepts, e.g.
    /// TextBeforeEdge gives "text-before-edge". Any other value, such as an integer cast to the
    /// enum, reaches default and throws ArgumentException.
    /// </summary>
    public override string Format(AlignmentAdjust value)
    {
        switch (value)
        {
            case AlignmentAdjust.BeforeEdge:
                return "before-edge";
            case AlignmentAdjust.AfterEdge:
                return "after-edge";
            case AlignmentAdjust.Central:
                return "central";
            case AlignmentAdjust.Middle:
                return "middle";
            case AlignmentAdjust.Baseline:
                return "baseline";
            case AlignmentAdjust.Ideographic:
                return "ideographic";
            case AlignmentAdjust.Alphabetic:
                return "alphabetic";
            case AlignmentAdjust.Hanging:
                return "hanging";
            case AlignmentAdjust.Mathematical:
                return "mathematical";
            case AlignmentAdjust.Auto:
                return "auto";
            case AlignmentAdjust.TextAfterEdge:
                return "text-after-edge";
            case AlignmentAdjust.TextBeforeEdge:
                return "text-before-edge";
            default:
                throw new ArgumentException("value");
        }
    }
    /// <summary>
    /// Matches on token.Kind alone, so the token's text is never examined; each keyword kind has
    /// its own case.
    /// </summary>
    public override bool TryParse(Token token, out AlignmentAdjust result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordTextBeforeEdge:
                result = AlignmentAdjust.TextBeforeEdge;
                return true;
            case TokenType.KeywordTextAfterEdge:
                result = AlignmentAdjust.TextAfterEdge;
                return true;
            case TokenType.KeywordBeforeEdge:
                result = AlignmentAdjust.BeforeEdge;
                return true;
            case TokenType.KeywordAfterEdge:
                result = AlignmentAdjust.AfterEdge;
                return true;
            case TokenType.KeywordCentral:
                result = AlignmentAdjust.Central;
                return true;
            case TokenType.KeywordMiddle:
                result = AlignmentAdjust.Middle;
                return true;
            case TokenType.KeywordBaseline:
                result = AlignmentAdjust.Baseline;
                return true;
            case TokenType.KeywordIdeographic:
                result = AlignmentAdjust.Ideographic;
                return true;
            case TokenType.KeywordAlphabetic:
                result = AlignmentAdjust.Alphabetic;
                return true;
            case TokenType.KeywordHanging:
                result = AlignmentAdjust.Hanging;
                return true;
            case TokenType.KeywordMathematical:
                result = AlignmentAdjust.Mathematical;
                return true;
            case TokenType.KeywordAuto:
                result = AlignmentAdjust.Auto;
                return true;
            // Assigns Auto on failure because the out parameter must be set on every path; since
            // Auto is also a valid result, callers must rely on the false return value.
            default:
                result = AlignmentAdjust.Auto;
                return false;
        }
    }
    public override bool TryParse(string value, out AlignmentAdjust result)
    {
        // Lowercasing first makes the match case-insensitive: "Text-Before-Edge" becomes
        // "text-before-edge" and hits the first case. The whole string is compared without
        // trimming, and value must be non-null for ToLower.
        string tempstr = value.ToLower();
        switch (tempstr)
        {
            case "text-before-edge":
                result = AlignmentAdjust.TextBeforeEdge;
                return true;
            case "text-after-edge":
                result = AlignmentAdjust.TextAfterEdge;
                return true;
            case "before-edge":
                result = AlignmentAdjust.BeforeEdge;
                return true;
            case "after-edge":
                result = AlignmentAdjust.AfterEdge;
                return true;
            case "central":
                result = AlignmentAdjust.Central;
                return true;
            case "middle":
                result = AlignmentAdjust.Middle;
                return true;
            case "baseline":
                result = AlignmentAdjust.Baseline;
                return true;
            case "ideographic":
                result = AlignmentAdjust.Ideographic;
                return true;
            case "alphabetic":
                result = AlignmentAdjust.Alphabetic;
                return true;
            case "hanging":
                result = AlignmentAdjust.Hanging;
                return true;
            case "mathematical":
                result = AlignmentAdjust.Mathematical;
                return true;
            case "auto":
                result = AlignmentAdjust.Auto;
                return true;
        }
        // Reached only when no case matched; unlike the token overload, this throws instead of
        // returning false.
        throw new ArgumentException("value");
    }
}
