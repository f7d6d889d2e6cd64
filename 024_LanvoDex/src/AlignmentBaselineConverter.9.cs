/*
 * Converts AlignmentBaseline values to and from text in three independent ways: a string constant
 * for each of the twelve members, a name string matched against those constants, and the next
 * token of a CSS context matched against keyword token types. No state is shared between the
 * methods. The string parser reports an unknown name by throwing, while the token parser returns
 * false.
 */
using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Render;
using LanvoDex.General.Paper.Css.Values;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Each member maps to one constant and one keyword token, so adding a member means extending all
/// three switches.
/// </summary>
internal class AlignmentBaselineConverter : EnumConverterBase<AlignmentBaseline>
{
    /// <summary>
    /// Any value outside the twelve listed members, such as an undefined integer cast to the enum,
    /// reaches the default branch and throws.
    /// </summary>
    public override string ConvertToString(AlignmentBaseline value)
    {
        switch (value)
        {
            case AlignmentBaseline.Baseline:
                return Constants.Baseline;
            case AlignmentBaseline.UseScript:
                return Constants.UseScript;
            case AlignmentBaseline.BeforeEdge:
                return Constants.BeforeEdge;
            case AlignmentBaseline.TextBeforeEdge:
                return Constants.TextBeforeEdge;
            case AlignmentBaseline.AfterEdge:
                return Constants.AfterEdge;
            case AlignmentBaseline.TextAfterEdge:
                return Constants.TextAfterEdge;
            case AlignmentBaseline.Central:
                return Constants.Central;
            case AlignmentBaseline.Middle:
                return Constants.Middle;
            case AlignmentBaseline.Ideographic:
                return Constants.Ideographic;
            case AlignmentBaseline.Alphabetic:
                return Constants.Alphabetic;
            case AlignmentBaseline.Hanging:
                return Constants.Hanging;
            case AlignmentBaseline.Mathematical:
                return Constants.Mathematical;
            default:
                throw new ArgumentException("Invalid value");
        }
    }

    /// <summary>
    /// Despite its Try form, this overload never returns false: a match returns true and anything
    /// else throws ArgumentException.
    /// </summary>
    public override bool TryParse(string name, out AlignmentBaseline value)
    {
        // The name is lowercased with the current culture before it is compared with the
        // constants, and a null name fails here with a NullReferenceException.
        switch (name.ToLower())
        {
            case Constants.Baseline:
                {
                    value = AlignmentBaseline.Baseline;
                    return true;
                }
            case Constants.UseScript:
                {
                    value = AlignmentBaseline.UseScript;
                    return true;
                }
            case Constants.BeforeEdge:
                {
                    value = AlignmentBaseline.BeforeEdge;
                    return true;
                }
            case Constants.TextBeforeEdge:
                {
                    value = AlignmentBaseline.TextBeforeEdge;
                    return true;
                }
            case Constants.Ideographic:
                {
                    value = AlignmentBaseline.Ideographic;
                    return true;
                }
            case Constants.Alphabetic:
                {
                    value = AlignmentBaseline.Alphabetic;
                    return true;
                }
            case Constants.Hanging:
                {
                    value = AlignmentBaseline.Hanging;
                    return true;
                }
            case Constants.AfterEdge:
                {
                    value = AlignmentBaseline.AfterEdge;
                    return true;
                }
            case Constants.TextAfterEdge:
                {
                    value = AlignmentBaseline.TextAfterEdge;
                    return true;
                }
            case Constants.Mathematical:
                {
                    value = AlignmentBaseline.Mathematical;
                    return true;
                }
            case Constants.Central:
                {
                    value = AlignmentBaseline.Central;
                    return true;
                }
            case Constants.Middle:
                {
                    value = AlignmentBaseline.Middle;
                    return true;
                }
            // An unmatched name throws instead of leaving value at a default, so callers must
            // catch rather than test the result.
            default:
                {
                    throw new ArgumentException("Invalid value");
                }
        }
    }

    /// <summary>
    /// Exactly one token is consumed from the context whether or not it matches, and the shown code
    /// does not put a non-matching token back.
    /// </summary>
    public override bool TryParse(CssContext context, out AlignmentBaseline value)
    {
        // An out parameter must be assigned on every path, so Baseline is preset and is what
        // callers see when false is returned.
        value = AlignmentBaseline.Baseline;
        var token = context.NextToken();

        switch (token)
        {
            case TokenType.KeywordBaseline:
                value = AlignmentBaseline.Baseline;
                break;
            case TokenType.KeywordUseScript:
                value = AlignmentBaseline.UseScript;
                break;
            case TokenType.KeywordBeforeEdge:
                value = AlignmentBaseline.BeforeEdge;
                break;
            case TokenType.KeywordTextBeforeEdge:
                value = AlignmentBaseline.TextBeforeEdge;
                break;
            case TokenType.KeywordIdeographic:
                value = AlignmentBaseline.Ideographic;
                break;
            case TokenType.KeywordAlphabetic:
                value = AlignmentBaseline.Alphabetic;
                break;
            case TokenType.KeywordHanging:
                value = AlignmentBaseline.Hanging;
                break;
            case TokenType.KeywordAfterEdge:
                value = AlignmentBaseline.AfterEdge;
                break;
            case TokenType.KeywordTextAfterEdge:
                value = AlignmentBaseline.TextAfterEdge;
                break;
            case TokenType.KeywordMathematical:
                value = AlignmentBaseline.Mathematical;
                break;
            case TokenType.KeywordCentral:
                value = AlignmentBaseline.Central;
                break;
            case TokenType.KeywordMiddle:
                value = AlignmentBaseline.Middle;
                break;
            // Any token other than the twelve keywords yields false, leaving value as Baseline.
            default: { return false; }
        }

        return true;
    }
}
