/*
 * Holds a two-part value, a horizontal side and a vertical side, parsed from one or two tokens and
 * printed as "first second". Left and right keywords go to the first slot and top and bottom
 * keywords to the second. Other tokens fill the first slot, then the second. A slot left empty
 * after parsing gets Side.zdy().
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal partial class BoxSidesValue : CssValueNode
{
    /// <summary>
    /// Needs at least one token, because tokens[0] is read before the body runs. Three or more
    /// tokens throw ParseException2 on the third.
    /// </summary>
    internal BoxSidesValue(IList<CssToken> tokens) : base(tokens[0])
    {
        if (tokens.Count == 1)
        {
            AssignSide(tokens[0]);
        }
        else
        {
            if (tokens.Count != 2)
                throw new ParseException2(tokens[2]);
            AssignSide(tokens[0]);
            AssignSide(tokens[1]);
        }
        if (firstSide == null)
            firstSide = Side.zdy();
        if (secondSide == null)
            secondSide = Side.zdy();
    }

    private static bool IsHorizontalKeyword(CssToken token)
    {
        return token.zcw() == TokenType.KeywordLeft || token.zcw() == TokenType.KeywordRight;
    }

    private static bool IsVerticalKeyword(CssToken token)
    {
        return token.zcw() == TokenType.KeywordTop || token.zcw() == TokenType.KeywordBottom;
    }

    /// <summary>
    /// Tracing "top left": top sets the second slot, then left sets the first, so ToCss prints
    /// "left top". With "left right", right overwrites the first slot and the second slot gets the
    /// default.
    /// </summary>
    private void AssignSide(CssToken token)
    {
        if (IsHorizontalKeyword(token))
            firstSide = new Side(token);
        else if (IsVerticalKeyword(token))
            secondSide = new Side(token);
        else if (firstSide == null)
        {
            firstSide = new Side(token);
        }
        else
        {
            secondSide = new Side(token);
        }
    }

    private BoxSidesValue(Side first, Side second)
        : base(CssToken.zcy())
    {
        firstSide = first;
        secondSide = second;
    }

    protected override string ToCss()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("{0} {1}", First, Second);
        return stringBuilder.ToString();
    }

    public Side First
    {
        get { return firstSide; }
    }

    public Side Second
    {
        get { return secondSide; }
    }

    public static BoxSidesValue CreateDefault()
    {
        return new BoxSidesValue(Side.zdy(), Side.zdy());
    }
}
