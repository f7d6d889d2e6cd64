/*
 * A line-break span for basic layout in which only the width can be set, and the explicit
 * interface member returns that width. Margin, padding, content and parent are always 0 or null,
 * and setting Margin does nothing.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class LayoutSpan : dralalor᫄
{
    private double width;

    public FigureData Content()
    {
        return null;
    }

    public double Width
    {
        get { return width; }
        set { width = value; }
    }

    double dralalor᫄.ᜀ()
    {
        return this.Width;
    }

    public double Margin
    {
        get { return 0d; }
        set { }
    }

    public BasicLayoutSpanType SpanType
    {
        get { return BasicLayoutSpanType.BreakLine; }
    }

    public sprᱍ Parent
    {
        get { return null; }
    }

    public double Padding
    {
        get { return 0d; }
    }
}
