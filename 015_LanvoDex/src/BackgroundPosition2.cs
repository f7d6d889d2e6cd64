/*
 * Turns one background-position token into a single CssLength2: the keywords top, right, bottom,
 * left and center become fixed percentages, and any other token goes to a length parser. Length
 * exposes the result and rendering prints it. The two factories build preset values on an empty
 * token without parsing anything.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundPosition2 : CssValueNode
{
    private readonly CssLength2 length;

    internal BackgroundPosition2(CssToken token)
        : base(token)
    {            
        // Keywords map to 0% for top and left, 50% for center and 100% for right and bottom; each
        // branch returns, so the parser below only sees non-keyword tokens.
        if (token.Type == TokenType.KeywordTop)
        {
            this.length = new CssLength2(0, CssUnitType.Percent);
            return;                
        }
        if (token.Type == TokenType.KeywordRight)
        {
            this.length = new CssLength2(100, CssUnitType.Percent);
            return;                
        }
        if (token.Type == TokenType.KeywordBottom)
        {
            this.length = new CssLength2(100, CssUnitType.Percent);
            return;
        }
        if (token.Type == TokenType.KeywordLeft)
        {
            this.length = new CssLength2(0, CssUnitType.Percent);
            return;
        }
        if (token.Type == TokenType.KeywordCenter)
        {
            this.length = new CssLength2(50, CssUnitType.Percent);
            return;
        }            
        this.length = new CssLengthParser(false).Parse(token);
    }

    /// <summary>
    /// Used only by the factories below, so these nodes carry an empty token.
    /// </summary>
    private BackgroundPosition2(CssLength2 size)
        : base(CssToken.CreateEmpty())
    {
        this.length = size;
    }

    public CssLength2 Length
    {
        get
        {
            return this.length;
        }
    }

    protected override string RenderText()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat("{0}", Length);
        return builder.ToString();
    }

    internal static BackgroundPosition2 CreateStart()
    {
        return new BackgroundPosition2(new CssLength2(0, CssUnitType.Percent));
    }

    internal static BackgroundPosition2 CreateCenter()
    {
        return new BackgroundPosition2(new CssLength2(50, CssUnitType.Percent));
    }
}
