/*
 * Maps the four grid alignment keywords start, end, center and stretch between the GridAlign enum
 * and CSS. ToCssString writes a keyword, TryParseText reads one from a string, and TryParseToken
 * reads one from the token that a TokenReader returns. Text and token parsing accept the same four
 * keywords, so every value written by ToCssString parses back to itself.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using Parser = LanvoDex.General.Paper.Css.Parser;

internal class GridAlignConverter : EnumBase<GridAlign>
{
    /// <summary>
    /// Values outside the four named members raise ArgumentException.
    /// </summary>
    public override string ToCssString(GridAlign value)
    {
        switch (value)
        {
            case GridAlign.Start:
                return "start";
            case GridAlign.End:
                return "end";
            case GridAlign.Center:
                return "center";
            case GridAlign.Stretch:
                return "stretch";
            default:
                throw new ArgumentException("none");
        }
    }

    /// <summary>
    /// Only the single token from source.Read() is examined. Center, End, Stretch and Start are
    /// tested in that order, but each test is an exact match, so the order does not change the
    /// result.
    /// </summary>
    public override bool TryParseToken(TokenReader source, out GridAlign result)
    {
        Parser.TokenType tokenType = source.Read();
        if (tokenType != Parser.TokenType.KeywordCenter)
        {
            if (tokenType != Parser.TokenType.KeywordEnd)
            {
                if (tokenType == Parser.TokenType.KeywordStretch)
                {
                    result = GridAlign.Stretch;
                    return true;
                }
                if (tokenType == Parser.TokenType.KeywordStart)
                {
                    result = GridAlign.Start;
                    return true;
                }
            }
            else
            {
                result = GridAlign.End;
                return true;
            }
        }
        else
        {
            result = GridAlign.Center;
            return true;
        }
        // On a miss, result is Start and false is returned, so callers must check the return value
        // before using result.
        result = GridAlign.Start;
        return false;
    }

    /// <summary>
    /// Lowers the input before comparing, so "Center" yields Center. A string matching none of the
    /// four keywords throws ArgumentException.
    /// </summary>
    public override bool TryParseText(string value, out GridAlign result)
    {
        if ((value = value.ToLower()) != null)
        {
            if (value == "end")
            {
                result = GridAlign.End;
                return true;
            }
            if (value == "center")
            {
                result = GridAlign.Center;
                return true;
            }
            if (value == "start")
            {
                result = GridAlign.Start;
                return true;
            }
            if (value == "stretch")
            {
                result = GridAlign.Stretch;
                return true;
            }
        }
        throw new ArgumentException("a");
    }
}
