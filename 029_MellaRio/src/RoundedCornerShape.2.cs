/*
 * Builds a rectangle outline with rounded corners from two radii, each given as a share of the
 * shorter side. The first radius rounds one diagonal pair of corners and the second radius rounds
 * the other pair. When Shape.aoop is 1 or 3 the first radius goes on the top-left and bottom-right
 * corners, and when it is 2 or 4 it goes on the top-right and bottom-left. If only one radius is
 * nonzero, the other pair stays square and the outline mixes arcs with straight edges. If neither
 * radius is set, the plain rectangle is returned.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;

internal class RoundedCornerShape : ShapeRenderer3
{
    internal RoundedCornerShape(Canvas context, float startX, float startY, LayoutItem item)
        : base(context, startX, startY, item)
    {
    }

    /// <summary>
    /// Returns a new path on each call. Two arc boxes, each twice its radius across, start at the
    /// top-left and are moved from corner to corner between arcs, so the order of the X and Y
    /// assignments decides where each arc lands.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float single = 0f;
        float single1 = 0f;
        PointF[] pointFArray = new PointF[6];
        GraphicsPath graphicsPath = new GraphicsPath();
        if (Shape.placement == null || Shape.placement.kqt.Count <= 0)
        {
            // Without adjustments only the first radius is set, at 16% of the shorter side (16 for
            // 200 by 100 bounds), so only one diagonal pair of corners is rounded.
            single = Math.Min(bounds.Width, bounds.Height) * 0.16f;
            single1 = 0f;
        }
        else
        {
            // Adjustments are in 100000ths of the shorter side, so 25000 on 200 by 100 bounds
            // gives 25. A list holding a single value keeps the default zero second radius.
            single = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
            single1 = Math.Min(bounds.Width, bounds.Height) * (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : 0f) / 100000f;
        }
        // Both radii at zero, or a non-positive first radius with a zero second radius, gives the
        // plain rectangle.
        if (single <= 0f && single1 == 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        RectangleF rectangleF = new RectangleF(bounds.Location, new SizeF(single * 2f, single * 2f));
        RectangleF rectangleF1 = new RectangleF(bounds.Location, new SizeF(single1 * 2f, single1 * 2f));
        // With both radii set, the four arcs are added clockwise from the top-left. An open
        // GraphicsPath figure joins the end of each arc to the start of the next with a straight
        // segment, so the edges need no explicit lines.
        if (single != 0f && single1 != 0f)
        {
            switch (Shape.aoop)
            {
                // Example: 200 by 100 bounds with adjustments 25000 and 10000 give radii 25 and
                // 10. The top-left arc box is 50 by 50 at the bounds' corner, and the top-right
                // box is 20 by 20 at Right - 20.
                case 1:
                case 3:
                    graphicsPath.AddArc(rectangleF, 180f, 90f);
                    rectangleF1.X = bounds.Right - single1 * 2f;
                    graphicsPath.AddArc(rectangleF1, 270f, 90f);
                    // rectangleF is still at the top-left, so both X and Y must move before the
                    // bottom-right arc.
                    rectangleF.X = bounds.Right - single * 2f;
                    rectangleF.Y = bounds.Bottom - single * 2f;
                    graphicsPath.AddArc(rectangleF, 0f, 90f);
                    // rectangleF1 still holds the top-right X, so X is reset to Left as well as Y
                    // moved down.
                    rectangleF1.X = bounds.Left;
                    rectangleF1.Y = bounds.Bottom - single1 * 2f;
                    graphicsPath.AddArc(rectangleF1, 90f, 90f);
                    break;
                case 2:
                case 4:
                    graphicsPath.AddArc(rectangleF1, 180f, 90f);
                    rectangleF.X = bounds.Right - single * 2f;
                    graphicsPath.AddArc(rectangleF, 270f, 90f);
                    rectangleF1.X = bounds.Right - single1 * 2f;
                    rectangleF1.Y = bounds.Bottom - single1 * 2f;
                    graphicsPath.AddArc(rectangleF1, 0f, 90f);
                    rectangleF.X = bounds.Left;
                    rectangleF.Y = bounds.Bottom - single * 2f;
                    graphicsPath.AddArc(rectangleF, 90f, 90f);
                    break;
            }
        }
        else if (single != 0f)
        {
            switch (Shape.aoop)
            {
                case 1:
                case 3:
                    pointFArray[0] = new PointF(bounds.X + single, bounds.Y);
                    pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                    pointFArray[2] = new PointF(bounds.Right, bounds.Bottom - single);
                    pointFArray[3] = new PointF(bounds.Right - single, bounds.Bottom);
                    pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                    pointFArray[5] = new PointF(bounds.X, bounds.Y + single);
                    graphicsPath.AddArc(rectangleF, 180f, 90f);
                    graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                    graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                    rectangleF.X = bounds.Right - single * 2f;
                    rectangleF.Y = bounds.Bottom - single * 2f;
                    graphicsPath.AddArc(rectangleF, 0f, 90f);
                    graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                    graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
                    break;
                case 2:
                case 4:
                    // Cases 2 and 4 start at the square top-left corner, and the last line returns
                    // from the left edge to that start.
                    pointFArray[0] = new PointF(bounds.X, bounds.Y);
                    pointFArray[1] = new PointF(bounds.Right - single, bounds.Y);
                    pointFArray[2] = new PointF(bounds.Right, bounds.Y + single);
                    pointFArray[3] = new PointF(bounds.Right, bounds.Bottom);
                    pointFArray[4] = new PointF(bounds.X + single, bounds.Bottom);
                    pointFArray[5] = new PointF(bounds.X, bounds.Bottom - single);
                    graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                    rectangleF.X = bounds.Right - single * 2f;
                    graphicsPath.AddArc(rectangleF, 270f, 90f);
                    graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
                    graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                    rectangleF.X = bounds.Left;
                    rectangleF.Y = bounds.Bottom - single * 2f;
                    graphicsPath.AddArc(rectangleF, 90f, 90f);
                    graphicsPath.AddLine(pointFArray[5], pointFArray[0]);
                    break;
            }
        }
        else if (single1 != 0f)
        {
            switch (Shape.aoop)
            {
                case 1:
                case 3:
                    pointFArray[0] = new PointF(bounds.X, bounds.Y);
                    pointFArray[1] = new PointF(bounds.Right - single1, bounds.Y);
                    pointFArray[2] = new PointF(bounds.Right, bounds.Y + single1);
                    pointFArray[3] = new PointF(bounds.Right, bounds.Bottom);
                    pointFArray[4] = new PointF(bounds.X + single1, bounds.Bottom);
                    pointFArray[5] = new PointF(bounds.X, bounds.Bottom - single1);
                    graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                    rectangleF1.X = bounds.Right - single1 * 2f;
                    graphicsPath.AddArc(rectangleF1, 270f, 90f);
                    graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
                    graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                    rectangleF1.X = bounds.Left;
                    rectangleF1.Y = bounds.Bottom - single1 * 2f;
                    graphicsPath.AddArc(rectangleF1, 90f, 90f);
                    graphicsPath.AddLine(pointFArray[5], pointFArray[0]);
                    break;
                case 2:
                case 4:
                    pointFArray[0] = new PointF(bounds.X + single1, bounds.Y);
                    pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                    pointFArray[2] = new PointF(bounds.Right, bounds.Bottom - single1);
                    pointFArray[3] = new PointF(bounds.Right - single1, bounds.Bottom);
                    pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                    pointFArray[5] = new PointF(bounds.X, bounds.Y + single1);
                    graphicsPath.AddArc(rectangleF1, 180f, 90f);
                    graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                    graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                    rectangleF1.X = bounds.Right - single1 * 2f;
                    rectangleF1.Y = bounds.Bottom - single1 * 2f;
                    graphicsPath.AddArc(rectangleF1, 0f, 90f);
                    graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                    graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
                    break;
            }
        }
        // CloseFigure draws the left edge back to the first arc in the four-arc case. Where the
        // last line already reaches the start point, it adds nothing visible.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
