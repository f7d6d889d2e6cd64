/*
 * Draws two outward-facing curly braces from eight quarter-circle arcs, fills the area between
 * them when there is a fill, and then draws the contents. The fill and the stroke use the same
 * arcs, so they line up. The stroke path, unlike the fill path, is split into a right brace and a
 * left brace.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class ArcFrameShape : ShapeRenderer3
{
    internal ArcFrameShape(Canvas A_0, float A_1, float A_2, LayoutItem A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void Render()
    {
        float num;
        float num2 = 0f;
        float x = Shape.OffsetX();
        float y = Shape.OffsetY();
        RectangleF rectangleF = Shape.OffsetBounds();
        float width = rectangleF.Width;
        rectangleF = Shape.OffsetBounds();
        float height = rectangleF.Height;
        Pen pen = GeometryHelper3.Create(Shape.PaddingCalc());
        if (Shape.placement != null && Shape.placement.Values.Count > 0)
        {
            num2 = Convert.ToSingle(Shape.placement.Values[0]);
        }
        else
        {
            num2 = 8333f;
        }
        // The arc radius is a fraction of the shorter side, where 100000 is one whole. For a 200
        // by 100 bound and the default 8333: num = 100 * 8333 / 100000 = 8.333.
        num = ((float)((width <= height) ? width : height) * num2) / 100000f;
        if (!Shape.LayoutHandler().IsEmpty())
        {
            // The arcs run clockwise from the top right: down the right brace, whose tip meets the
            // right edge at mid-height, then up the left brace. CloseFigure joins the last arc to
            // the first along the top.
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddArc(x + width - 3f * num, y, 2f * num, 2f * num, 270f, 90f);
            graphicsPath.AddArc(x + width - num, y + height / 2f - 2f * num, 2f * num, 2f * num, 180f, -90f);
            graphicsPath.AddArc(x + width - num, y + height / 2f, 2f * num, 2f * num, 270f, -90f);
            graphicsPath.AddArc(x + width - 3f * num, y + height - 2f * num, 2f * num, 2f * num, 0f, 90f);
            graphicsPath.AddArc(x + num, y + height - 2f * num, 2f * num, 2f * num, 90f, 90f);
            graphicsPath.AddArc(x - num, y + height / 2f, 2f * num, 2f * num, 0f, -90f);
            graphicsPath.AddArc(x - num, y + height / 2f - 2f * num, 2f * num, 2f * num, 90f, -90f);
            graphicsPath.AddArc(x + num, y, 2f * num, 2f * num, 180f, 90f);
            graphicsPath.CloseFigure();
            Brush brush = GeometryHelper3.Create(Shape.LayoutHandler(), graphicsPath);
            // The fill is drawn before the stroke so that it does not cover the outline.
            Target.DrawPath(brush, graphicsPath);
        }
        if (!Shape.PaddingCalc().IsEmpty())
        {
            GraphicsPath graphicsPath2 = new GraphicsPath();
            graphicsPath2.StartFigure();
            graphicsPath2.AddArc(x + width - 3f * num, y, 2f * num, 2f * num, 270f, 90f);
            graphicsPath2.AddArc(x + width - num, y + height / 2f - 2f * num, 2f * num, 2f * num, 180f, -90f);
            graphicsPath2.AddArc(x + width - num, y + height / 2f, 2f * num, 2f * num, 270f, -90f);
            graphicsPath2.AddArc(x + width - 3f * num, y + height - 2f * num, 2f * num, 2f * num, 0f, 90f);
            // A new figure here drops the straight bottom edge, and no CloseFigure follows, so the
            // top edge is not stroked either.
            graphicsPath2.StartFigure();
            graphicsPath2.AddArc(x + num, y + height - 2f * num, 2f * num, 2f * num, 90f, 90f);
            graphicsPath2.AddArc(x - num, y + height / 2f, 2f * num, 2f * num, 0f, -90f);
            graphicsPath2.AddArc(x - num, y + height / 2f - 2f * num, 2f * num, 2f * num, 90f, -90f);
            graphicsPath2.AddArc(x + num, y, 2f * num, 2f * num, 180f, 90f);
            graphicsPath2.StartFigure();
            Target.DrawPath(pen, graphicsPath2);
        }
        // The contents are drawn last, above the fill and the outline.
        base.RenderContent();
    }
}
