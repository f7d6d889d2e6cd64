/*
 * Converts the alignment-baseline keywords between three forms: parser tokens, raw strings and the
 * model enum, with CSS text as output. TryReadToken and TryParse map their input onto the same
 * enum members, and ToCss emits the lowercase hyphenated spelling that TryParse accepts, so a
 * value written by ToCss parses back to itself. The methods hold no state and may be called in any
 * order.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using Model = LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Plugs into the generic PropertyConverter machinery with the enum as its value type; each
/// override only switches over a fixed table.
/// </summary>
class AlignmentBaselineCodec : PropertyConverter<Model.AlignmentBaseline>
{

    /// <summary>
    /// Decides by the token's Type alone, so a keyword token maps straight to the member of the
    /// same name without reading any token text.
    /// </summary>
    public override bool TryReadToken(ICssToken token, out Model.AlignmentBaseline value)
    {
        switch (token.Type)
        {
            case TokenType.KeywordBaseline:
                value = Model.AlignmentBaseline.Baseline;
                return true;
            case TokenType.KeywordAlphabetic:
                value = Model.AlignmentBaseline.Alphabetic;
                return true;
            case TokenType.KeywordAfterEdge:
                value = Model.AlignmentBaseline.AfterEdge;
                return true;
            case TokenType.KeywordBeforeEdge:
                value = Model.AlignmentBaseline.BeforeEdge;
                return true;
            case TokenType.KeywordCentral:
                value = Model.AlignmentBaseline.Central;
                return true;
            case TokenType.KeywordHanging:
                value = Model.AlignmentBaseline.Hanging;
                return true;
            case TokenType.KeywordIdeographic:
                value = Model.AlignmentBaseline.Ideographic;
                return true;
            case TokenType.KeywordMathematical:
                value = Model.AlignmentBaseline.Mathematical;
                return true;
            case TokenType.KeywordMiddle:
                value = Model.AlignmentBaseline.Middle;
                return true;
            case TokenType.KeywordTextAfterEdge:
                value = Model.AlignmentBaseline.TextAfterEdge;
                return true;
            case TokenType.KeywordTextBeforeEdge:
                value = Model.AlignmentBaseline.TextBeforeEdge;
                return true;
            case TokenType.KeywordUseScript:
                value = Model.AlignmentBaseline.UseScript;
                return true;
            // Any other token type yields false; Baseline is assigned only because the out
            // parameter must be set before returning, so callers should go by the return value.
            default:
                value = Model.AlignmentBaseline.Baseline;
                return false;
        }
    }

    /// <summary>
    /// Unlike TryReadToken, an unmatched string does not return false but falls through to the
    /// exception below, so callers must be ready to catch ArgumentException.
    /// </summary>
    public override bool TryParse(string value, out Model.AlignmentBaseline result)
    {
        // Lowercasing makes the match case-insensitive: "Text-After-Edge" becomes
        // "text-after-edge" and gives TextAfterEdge. A null string fails here with
        // NullReferenceException before any case is tried.
        switch (value.ToLower())
        {
            case "central":
                result = Model.AlignmentBaseline.Central;
                return true;
            case "after-edge":
                result = Model.AlignmentBaseline.AfterEdge;
                return true;
            case "alphabetic":
                result = Model.AlignmentBaseline.Alphabetic;
                return true;
            case "middle":
                result = Model.AlignmentBaseline.Middle;
                return true;
            case "hanging":
                result = Model.AlignmentBaseline.Hanging;
                return true;
            case "before-edge":
                result = Model.AlignmentBaseline.BeforeEdge;
                return true;
            case "ideographic":
                result = Model.AlignmentBaseline.Ideographic;
                return true;
            case "mathematical":
                result = Model.AlignmentBaseline.Mathematical;
                return true;
            case "baseline":
                result = Model.AlignmentBaseline.Baseline;
                return true;
            case "text-before-edge":
                result = Model.AlignmentBaseline.TextBeforeEdge;
                return true;
            case "text-after-edge":
                result = Model.AlignmentBaseline.TextAfterEdge;
                return true;
            case "use-script":
                result = Model.AlignmentBaseline.UseScript;
                return true;
        }
        throw new ArgumentException("The specified value is not valid.");
    }

    /// <summary>
    /// Writes the CSS keyword for each member; the strings are the same ones TryParse matches, so
    /// UseScript gives "use-script" and parses back to UseScript.
    /// </summary>
    public override string ToCss(Model.AlignmentBaseline value)
    {
        switch (value)
        {
            case Model.AlignmentBaseline.Baseline: return "baseline";
            case Model.AlignmentBaseline.Alphabetic: return "alphabetic";
            case Model.AlignmentBaseline.AfterEdge: return "after-edge";
            case Model.AlignmentBaseline.BeforeEdge: return "before-edge";
            case Model.AlignmentBaseline.Central: return "central";
            case Model.AlignmentBaseline.Hanging: return "hanging";
            case Model.AlignmentBaseline.Ideographic: return "ideographic";
            case Model.AlignmentBaseline.Mathematical: return "mathematical";
            case Model.AlignmentBaseline.Middle: return "middle";
            case Model.AlignmentBaseline.TextAfterEdge: return "text-after-edge";
            case Model.AlignmentBaseline.TextBeforeEdge: return "text-before-edge";
            case Model.AlignmentBaseline.UseScript: return "use-script";
            // Any enum value not listed above, such as an integer cast to the enum, throws
            // ArgumentException with no message.
            default: throw new ArgumentException();
        }
    }
}
