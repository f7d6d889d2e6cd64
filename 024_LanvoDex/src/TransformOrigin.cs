/*
 * Holds a transform origin as a horizontal and a vertical Length. One constructor takes a single
 * token and length and uses them for both axes. Another takes separate tokens and lengths for each
 * axis, and the base keeps the horizontal token.
 */
using LanvoDex.General.Paper.Css.Model;

class TransformOrigin : ValueBase
{
    private readonly Length m_xOffset;
    private readonly Length m_yOffset;
    private TokenReader m_yOffsetStyle;

    internal TransformOrigin(TokenReader style, Length offset)
        : this(style, offset, style, offset)
    {
    }

    internal TransformOrigin(TokenReader xOffsetStyle, Length xOffset, TokenReader yOffsetstyle, Length yOffset)
        : base(xOffsetStyle)
    {
        this.m_xOffset = xOffset;
        this.m_yOffset = yOffset;
        this.m_yOffsetStyle = yOffsetstyle;
    }

    public Length XOffset
    {
        get { return this.m_xOffset; }
    }

    public Length YOffset
    {
        get { return this.m_yOffset; }
    }

    protected override string ToCssText()
    {
        // The vertical offset is written first and the horizontal second, with nothing between
        // them.
        return this.YOffset + "" + this.XOffset;
    }

    public static TransformOrigin Initial
    {
        // Both offsets start at 0px.
        get { return new TransformOrigin(TokenReader.Initial, new Length(0f, CssUnitType.Px), TokenReader.Initial, new Length(0f, CssUnitType.Px)); }
    }
}
