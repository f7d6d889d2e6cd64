/*
 * Builds the outline of a vertical block arrow as a GraphicsPath. Two placement values, read as
 * fractions of 100000, set the shaft width and the head length. The shape's orientation value
 * decides whether the tip points up or down. Only the size of the passed rectangle is used, and
 * every point is placed from StartX and StartY. A zero-width shaft can instead give an open stroke
 * or a plain triangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShapeRenderer : ShapeRenderer3
{
    internal ArrowShapeRenderer(Canvas context, float x, float y, LayoutItem item)
        : base(context, x, y, item)
    {
    }

    /// <summary>
    /// Returns the path for the given size. The path comes from the width and head formulas and
    /// then from the case checks below.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float ratio;
        float shaftWidth = 1f;
        float shaftLength = 1f;
        PointF[] points = new PointF[7];
        GraphicsPath graphicsPath = new GraphicsPath();
        if (Shape.placement != null && Shape.placement.kqt.Count > 0)
        {
            // kqt[0] is a fraction of the width in units of 100000, so 50000 gives a shaft half as
            // wide as the box.
            shaftWidth = bounds.Width * Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
            // ratio is above 1 only for boxes taller than wide. This makes the head length below
            // scale with the width rather than the height.
            ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
            // The head length is height minus shaftLength, which is height * kqt[1] / (100000 *
            // ratio). Example: width 100, height 200 and kqt[1] 50000 give ratio 2 and shaftLength
            // 200 * 0.75 = 150, which leaves a 50-unit head. A missing second value counts as
            // 50000.
            shaftLength = bounds.Height * (1f - (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : 50000f) / (100000f * ratio));
        }
        else
        {
            // Without placement values both adjusts default to 50000: a shaft half the width, and
            // the same head formula.
            shaftWidth = bounds.Width * 0.5f;
            ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
            shaftLength = bounds.Height * (1f - 50000f / (100000f * ratio));
        }

        if (shaftWidth <= 0f)
        {
            // A zero-length head (shaftLength equal to the height) gives an open figure: a top
            // edge plus a centre line down to the bottom.
            if (shaftLength == bounds.Height)
            {
                points[0] = new PointF(StartX, StartY);
                points[1] = new PointF(StartX + bounds.Width / 2f, StartY);
                points[2] = new PointF(StartX + bounds.Width, StartY);
                points[3] = new PointF(StartX + bounds.Width / 2f, bounds.Height + StartY);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[1], points[3]);
                return graphicsPath;
            }
            // A head that fills the whole height gives a closed triangle with its apex at top
            // centre. Other zero-width cases fall through to the seven-point outline.
            if (shaftLength <= 0f)
            {
                points[0] = new PointF(StartX + bounds.Width / 2f, StartY);
                points[1] = new PointF(StartX + bounds.Width, bounds.Height + StartY);
                points[2] = new PointF(StartX, bounds.Height + StartY);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[0]);
                return graphicsPath;
            }
        }

        switch (Shape.aoop)
        {
            // The tip is at top centre. The points run left barb, tip, right barb, then the
            // shaft's right top, right bottom, left bottom and left top. The shaft is centred
            // horizontally.
            case 1:
            case 4:
                points[0] = new PointF(StartX, bounds.Height - shaftLength + StartY);
                points[1] = new PointF(bounds.Width / 2f + StartX, StartY);
                points[2] = new PointF(bounds.Width + StartX, bounds.Height - shaftLength + StartY);
                points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + StartX, bounds.Height - shaftLength + StartY);
                points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + StartX, bounds.Height + StartY);
                points[5] = new PointF((bounds.Width - shaftWidth) / 2f + StartX, bounds.Height + StartY);
                points[6] = new PointF((bounds.Width - shaftWidth) / 2f + StartX, bounds.Height - shaftLength + StartY);
                break;
            // Mirror layout: the shaft runs from the top edge down to shaftLength and the head
            // fills the rest, with the tip at bottom centre.
            case 2:
            case 3:
                points[0] = new PointF(StartX + (bounds.Width - shaftWidth) / 2f, StartY);
                points[1] = new PointF(StartX + (bounds.Width - shaftWidth) / 2f + shaftWidth, StartY);
                points[2] = new PointF(StartX + (bounds.Width - shaftWidth) / 2f + shaftWidth, shaftLength + StartY);
                points[3] = new PointF(StartX + bounds.Width, shaftLength + StartY);
                points[4] = new PointF(StartX + bounds.Width / 2f, bounds.Height + StartY);
                points[5] = new PointF(StartX, shaftLength + StartY);
                points[6] = new PointF(StartX + (bounds.Width - shaftWidth) / 2f, shaftLength + StartY);
                break;
        }

        // Joins the seven points in order and then back to the first.
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[0]);
        graphicsPath.CloseFigure();
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
