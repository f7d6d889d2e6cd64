/*
 * Converts the resize keywords none, both, horizontal and vertical between the Resize enum and
 * CSS. ToCssString handles output, TryParseText handles strings and TryParseToken handles one
 * parser token. Both parse paths accept the same four keywords, so output from ToCssString parses
 * back to the same member.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using Parser = LanvoDex.General.Paper.Css.Parser;

internal class ResizeConverter : EnumBase<Resize>
{
    /// <summary>
    /// Unnamed Resize values, such as a cast integer, raise ArgumentException.
    /// </summary>
    public override string ToCssString(Resize value)
    {
        switch (value)
        {
            case Resize.None:
                return "none";
            case Resize.Both:
                return "both";
            case Resize.Horizontal:
                return "horizontal";
            case Resize.Vertical:
                return "vertical";
            default:
                throw new ArgumentException("none");
        }
    }

    /// <summary>
    /// Input is lowered first, so "Both" yields Both. Unrecognised text throws ArgumentException
    /// rather than returning false.
    /// </summary>
    public override bool TryParseText(string value, out Resize result)
    {
        if ((value = value.ToLower()) != null)
        {
            if (value == "both")
            {
                result = Resize.Both;
                return true;
            }
            if (value == "horizontal")
            {
                result = Resize.Horizontal;
                return true;
            }
            if (value == "none")
            {
                result = Resize.None;
                return true;
            }
            if (value == "vertical")
            {
                result = Resize.Vertical;
                return true;
            }
        }
        throw new ArgumentException("a");
    }

    public override bool TryParseToken(TokenReader source, out Resize result)
    {
        Parser.TokenType tokenType = source.Read();
        // KeywordNone is checked first and returns at once. The remaining three keywords are
        // tested in the nested checks below.
        if (tokenType == Parser.TokenType.KeywordNone)
        {
            result = Resize.None;
            return true;
        }
        if (tokenType != Parser.TokenType.KeywordBoth)
        {
            if (tokenType != Parser.TokenType.KeywordHorizontal)
            {
                if (tokenType == Parser.TokenType.KeywordVertical)
                {
                    result = Resize.Vertical;
                    return true;
                }
            }
            else
            {
                result = Resize.Horizontal;
                return true;
            }
        }
        else
        {
            result = Resize.Both;
            return true;
        }
        // A false return means result holds the None fallback, not a parsed none keyword.
        result = Resize.None;
        return false;
    }
}
