/*
 * Builds the closed outline of a rectangle with one corner cut off by a straight diagonal edge,
 * and places the shape's text inside it. The cut length comes from the first placement adjustment,
 * or from a default share of the shorter side, and Shape.aoop picks which corner is cut.
 * RenderContent passes the shape's text and formatting to GeometryHelper3.mxo with a box shifted
 * 10 units right of the start point.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;

internal class CutCornerShape : ShapeRenderer3
{
    internal CutCornerShape(Canvas context, float startX, float startY, LayoutItem item)
        : base(context, startX, startY, item)
    {
    }

    /// <summary>
    /// Returns a new path on each call. The points run clockwise along the edges, so five lines
    /// joining them in order, with the last one back to the first, trace the whole outline.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        PointF[] pointFArray;
        GraphicsPath graphicsPath = new GraphicsPath();
        float single = 0f;
        if (Shape.placement == null || Shape.placement.kqt.Count <= 0)
        {
            // With no adjustments the cut is 16% of the shorter side; for example, 200 by 80
            // bounds give a cut of 12.8.
            single = Math.Min(bounds.Width, bounds.Height) * 0.16f;
        }
        else
        {
            // The adjustment is in 100000ths of the shorter side, so 50000 on 200 by 80 bounds
            // gives a cut of 40.
            single = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
        }
        // A zero or negative cut falls back to the plain rectangle.
        if (single <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        pointFArray = new PointF[5];
        // Case 1 cuts the top-right corner, 2 the bottom-right, 3 the bottom-left and 4 the
        // top-left. The corner point is replaced by two points, each single away from it along one
        // of the two edges that meet there.
        switch (Shape.aoop)
        {
            case 1:
                pointFArray[0] = new PointF(bounds.X, bounds.Y);
                pointFArray[1] = new PointF(bounds.Right - single, bounds.Y);
                pointFArray[2] = new PointF(bounds.Right, bounds.Y + single);
                pointFArray[3] = new PointF(bounds.Right, bounds.Bottom);
                pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                break;
            case 2:
                pointFArray[0] = new PointF(bounds.X, bounds.Y);
                pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                pointFArray[2] = new PointF(bounds.Right, bounds.Bottom - single);
                pointFArray[3] = new PointF(bounds.Right - single, bounds.Bottom);
                pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                break;
            case 3:
                pointFArray[0] = new PointF(bounds.X, bounds.Y);
                pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                pointFArray[2] = new PointF(bounds.Right, bounds.Bottom);
                pointFArray[3] = new PointF(bounds.X + single, bounds.Bottom);
                pointFArray[4] = new PointF(bounds.X, bounds.Bottom - single);
                break;
            case 4:
                pointFArray[0] = new PointF(bounds.X + single, bounds.Y);
                pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                pointFArray[2] = new PointF(bounds.Right, bounds.Bottom);
                pointFArray[3] = new PointF(bounds.X, bounds.Bottom);
                pointFArray[4] = new PointF(bounds.X, bounds.Y + single);
                break;
        }
        graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
        graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
        graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
        graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
        graphicsPath.AddLine(pointFArray[4], pointFArray[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    internal override void RenderContent()
    {
        // The text box keeps the shape's offset size but starts 10 units right of StartX.
        RectangleF rectangleF = new RectangleF(StartX + 10f, StartY, Shape.OffsetBounds().Width, Shape.OffsetBounds().Height);
        GeometryHelper3.mxo(Target, Shape, rectangleF, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
    }
}
