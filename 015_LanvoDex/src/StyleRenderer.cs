/*
 * Path step that draws a straight line from the context's current point to the resolved style
 * point.
 */
using System.Drawing;


#pragma warning disable 1591


internal class StyleRenderer : PointTransformBase
{
    private StylePoint style;

    public StyleRenderer()
    {
    }

    public StyleRenderer(StylePoint style)
    {
        this.style = style;
    }

    internal StylePoint Style()
    {
        return style;
    }

    internal void Style(StylePoint value)
    {
        style = value;
    }

    public void Draw(DrawContext context, PathFigure2 figure)
    {
        // Afterwards the current point moves to the line's end, so the next step continues from
        // there.
        PointF pointF = context.Resolve(style);
        figure.AddLine(context.CurrentPoint(), pointF);
        context.CurrentPoint(pointF);
    }
}
