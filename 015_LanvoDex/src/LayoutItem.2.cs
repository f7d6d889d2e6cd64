/*
 * A layout span with a settable width and fixed values for everything else: zero depth and height,
 * a BreakLine span type, and null container and range.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class LayoutItem : spr᫇
{
    private double width;

    public ContentStream Container()
    {
        return null;
    }

    public double Width
    {
        get { return width; }
        set { width = value; }
    }

    double spr᫇.ᜀ()
    {
        return this.Width;
    }

    public double Depth
    {
        get { return 0d; }
    }

    public BasicLayoutSpanType SpanType
    {
        get { return BasicLayoutSpanType.BreakLine; }
    }

    public IRange Range
    {
        get { return null; }
    }

    public double Height
    {
        get { return 0d; }
        // Values assigned here are discarded, so Height always reads 0.
        set { }
    }

    public LayoutItem()
    {
    }
}
