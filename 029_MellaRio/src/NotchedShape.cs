/*
 * Builds a horizontal band that spans 13.5% to 86.5% of the bounds width and is centred
 * vertically. Its height comes from the first Shape.aorn.ktl entry scaled by 1/100000 of the
 * shorter side, or 0.24153 of it when that entry is absent. A height of zero or less turns the
 * band into a single centre line. Points are offset by OriginalLeft and OriginalTop, and bounds.X
 * and bounds.Y are ignored.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
internal class NotchedShape : ShapeRenderer7
{
    internal NotchedShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float bandHeight;
        if (Shape.aorn == null || Shape.aorn.ktl.Count <= 0)
        {
            bandHeight = Math.Min(bounds.Width, bounds.Height) * 0.24153f;
        }
        else
        {
            bandHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
        }
        // A negative entry also lands here, so the band never has a negative height.
        if (bandHeight <= 0f)
        {
            PointF start = new PointF(0.135f * bounds.Width + OriginalLeft, bounds.Height / 2f + OriginalTop);
            PointF end = new PointF(0.865f * bounds.Width + OriginalLeft, bounds.Height / 2f + OriginalTop);
            graphicsPath.AddLine(start, end);
            // StartFigure leaves this path as an open line segment, so it is not closed like the
            // band.
            graphicsPath.StartFigure();
            return graphicsPath;
        }
        // With 200 by 100 bounds and the default height of 24.153, the top edge sits at y = 37.92
        // and runs from x = 27 to x = 173.
        PointF topLeft = new PointF(0.135f * bounds.Width + OriginalLeft, (bounds.Height - bandHeight) / 2f + OriginalTop);
        PointF topRight = new PointF(0.865f * bounds.Width + OriginalLeft, (bounds.Height - bandHeight) / 2f + OriginalTop);
        PointF bottomRight = new PointF(0.865f * bounds.Width + OriginalLeft, (bounds.Height - bandHeight) / 2f + bandHeight + OriginalTop);
        PointF bottomLeft = new PointF(0.135f * bounds.Width + OriginalLeft, (bounds.Height - bandHeight) / 2f + bandHeight + OriginalTop);
        graphicsPath.AddLine(topLeft, topRight);
        graphicsPath.AddLine(topRight, bottomRight);
        graphicsPath.AddLine(bottomRight, bottomLeft);
        graphicsPath.AddLine(bottomLeft, topLeft);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
