/*
 * Converts between BaselineShift values and the CSS keywords sub, baseline and super in both
 * directions. Format writes the keyword for a value, one TryParse maps a lexer Token by its Kind,
 * and the other matches lowercased text. All three use the same three-keyword mapping, so a new
 * BaselineShift member needs a case in each.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Really for superscript and subscript handling...
/// </summary>
class BaselineShiftCssConverter : ValueParser2<BaselineShift>
{
    public override string Format(BaselineShift value)
    {
        switch (value)
        {
            case BaselineShift.Sub:
                return "sub";
            case BaselineShift.Baseline:
                return "baseline";
            case BaselineShift.Super:
                return "super";
            default:
                // Any value outside the three named members, such as a cast integer, ends here.
                throw new ArgumentException("value");
        }
    }

    public override bool TryParse(Token token, out BaselineShift value)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordSub:
                value = BaselineShift.Sub;
                return true;

            case TokenType.KeywordBaseline:
                value = BaselineShift.Baseline;
                return true;

            case TokenType.KeywordSuper:
                value = BaselineShift.Super;
                return true;

            // KeywordMiddle is recognised but rejected: the call fails and leaves value as
            // Baseline, just as for an unknown token.
            case TokenType.KeywordMiddle:
                value = BaselineShift.Baseline;
                return false;

            default:
                value = BaselineShift.Baseline;
                return false;
        }
    }

    public override bool TryParse(string value, out BaselineShift v)
    {
        // Lowercasing first lets "SUB" or "Super" match; a null value throws here before any
        // comparison.
        string s = value.ToLower();

        if (s == "sub")
        {
            v = BaselineShift.Sub;
            return true;
        }
        else if (s == "baseline")
        {
            v = BaselineShift.Baseline;
            return true;
        }
        else if (s == "super")
        {
            v = BaselineShift.Super;
            return true;
        }
        else
        {
            // Unrecognised text, for example "middle", throws here instead of returning false.
            throw new ArgumentException("value");
        }
    }
}
