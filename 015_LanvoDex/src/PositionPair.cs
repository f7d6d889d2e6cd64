/*
 * Holds a horizontal and a vertical CssLength2 parsed from one or two tokens. A single token sets
 * the horizontal value and leaves vertical at 0 as a plain number, and a third token is rejected.
 * The parameterless form and CreateDefault give 0 for both.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class PositionPair : CssValueNode
{
    private CssLength2 horizontal;

    private CssLength2 vertical;

    internal PositionPair(IList<CssToken> parts)
        : base(parts[0])
    {
        IParser<CssLength2> parser = new CssLengthParser(true);
        if (parts.Count == 1)
        {
            this.horizontal = parser.Parse(parts[0]);
            this.vertical = new CssLength2(0, CssUnitType.Number);
            return;
        }
        if (parts.Count == 2)
        {
            this.horizontal = parser.Parse(parts[0]);
            this.vertical = parser.Parse(parts[1]);                
            return;
        }           
        // Any list longer than two ends here, and the error points at the first extra token,
        // parts[2].
        throw new CssUnexpectedTokenException(parts[2]);
    }

    internal PositionPair()
        : base(CssToken.CreateEmpty())
    {
        this.horizontal = this.vertical = new CssLength2(0, CssUnitType.Number);
    }

    protected override string RenderText()
    {
        return string.Format("{0} {1}", this.Horizontal, this.Vertical);
    }

    public static PositionPair CreateDefault()
    {
        return new PositionPair();
    }

    public CssLength2 Vertical
    {
        get
        {
            return this.vertical;
        }
    }

    public CssLength2 Horizontal
    {
        get
        {
            return this.horizontal;
        }
    }
}
