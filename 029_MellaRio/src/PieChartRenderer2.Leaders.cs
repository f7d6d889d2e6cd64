using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer2
{
    /// <summary>
    /// Draws a bent leader line from the side of a label facing the anchor point,
    /// trying a second side where the label sits diagonally to the anchor.
    /// </summary>
    /// <param name="canvas">Canvas to draw on.</param>
    /// <param name="pieBounds">Bounds of the pie.</param>
    /// <param name="obstacles">Paths the leader line must not overlap.</param>
    /// <param name="lineStyle">Style of the leader line.</param>
    /// <param name="labelBounds">Bounds of the label.</param>
    /// <param name="anchor">Point the leader line ends at.</param>
    /// <param name="elbowLength">Length of the first segment out of the label.</param>
    private static void DrawArrowSegments(Canvas canvas, RectangleF pieBounds, ArrayList obstacles, ElementStyle lineStyle, RectangleF labelBounds, PointF anchor, float elbowLength)
    {
        // The ±1 nudge pushes the end point one pixel away from the pie centre, so the path tested
        // for clearance stops just short of the slice edge the anchor sits on and is not counted
        // as overlapping that slice.
        PointF point = new PointF(pieBounds.X + pieBounds.Width / 2f, pieBounds.Y + pieBounds.Height / 2f);
        PointF point2 = anchor;
        if (anchor.X < point.X)
        {
            point2.X -= 1f;
        }
        else
        {
            point2.X += 1f;
        }
        if (anchor.Y < point.Y)
        {
            point2.Y -= 1f;
        }
        else
        {
            point2.Y += 1f;
        }
        PointF point3 = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 2f);
        PointF point4 = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
        PointF point5 = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 2f);
        PointF point6 = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
        // Region codes run clockwise from the right: 1 right, 2 lower right, 3 below, 4 lower
        // left, 5 left, 6 upper left, 7 above, 8 upper right. Code 0, an anchor inside the label,
        // matches no case, so no line is drawn.
        int num = GetRegionCode(anchor, labelBounds);
        Pen pen = LineStyleRenderer.CreateDashedPen(lineStyle);
        try
        {
            PointF point7;
            switch (num)
            {
            case 1:
                point7 = new PointF(point5.X + elbowLength, point5.Y);
                if (IsLeaderClear(canvas, obstacles, pen, point5, point7, point2) && point7.X <= anchor.X)
                {
                    DrawLeader(canvas, pen, point5, point7, anchor);
                }
                break;
            case 2:
                point7 = new PointF(point5.X + elbowLength, point5.Y);
                if (IsLeaderClear(canvas, obstacles, pen, point5, point7, point2) && point7.X <= anchor.X)
                {
                    DrawLeader(canvas, pen, point5, point7, anchor);
                    break;
                }
                point7 = new PointF(point6.X, point6.Y + elbowLength);
                // Y grows downward here, so a bottom elbow is valid only while it stays above or
                // level with the anchor.
                if (IsLeaderClear(canvas, obstacles, pen, point6, point7, point2) && point7.Y <= anchor.Y)
                {
                    DrawLeader(canvas, pen, point6, point7, anchor);
                }
                break;
            case 3:
                point7 = new PointF(point6.X, point6.Y + elbowLength);
                if (IsLeaderClear(canvas, obstacles, pen, point6, point7, point2) && point7.Y <= anchor.Y)
                {
                    DrawLeader(canvas, pen, point6, point7, anchor);
                }
                break;
            case 4:
                point7 = new PointF(point3.X - elbowLength, point3.Y);
                if (IsLeaderClear(canvas, obstacles, pen, point3, point7, point2) && point7.X >= anchor.X)
                {
                    DrawLeader(canvas, pen, point3, point7, anchor);
                    break;
                }
                point7 = new PointF(point6.X, point6.Y + elbowLength);
                if (IsLeaderClear(canvas, obstacles, pen, point6, point7, point2) && point7.Y <= anchor.Y)
                {
                    DrawLeader(canvas, pen, point6, point7, anchor);
                }
                break;
            case 5:
                point7 = new PointF(point3.X - elbowLength, point3.Y);
                if (IsLeaderClear(canvas, obstacles, pen, point3, point7, point2) && point7.X >= anchor.X)
                {
                    DrawLeader(canvas, pen, point3, point7, anchor);
                }
                break;
            case 6:
                point7 = new PointF(point3.X - elbowLength, point3.Y);
                if (IsLeaderClear(canvas, obstacles, pen, point3, point7, point2) && point7.X >= anchor.X)
                {
                    DrawLeader(canvas, pen, point3, point7, anchor);
                    break;
                }
                point7 = new PointF(point4.X, point4.Y - elbowLength);
                if (IsLeaderClear(canvas, obstacles, pen, point4, point7, point2) && point7.Y >= anchor.Y)
                {
                    DrawLeader(canvas, pen, point4, point7, anchor);
                }
                break;
            case 7:
                point7 = new PointF(point4.X, point4.Y - elbowLength);
                if (IsLeaderClear(canvas, obstacles, pen, point4, point7, point2) && point7.Y >= anchor.Y)
                {
                    DrawLeader(canvas, pen, point4, point7, anchor);
                }
                break;
            case 8:
                point7 = new PointF(point5.X + elbowLength, point5.Y);
                if (IsLeaderClear(canvas, obstacles, pen, point5, point7, point2) && point7.X <= anchor.X)
                {
                    DrawLeader(canvas, pen, point5, point7, anchor);
                    break;
                }
                point7 = new PointF(point4.X, point4.Y - elbowLength);
                if (IsLeaderClear(canvas, obstacles, pen, point4, point7, point2) && point7.Y >= anchor.Y)
                {
                    DrawLeader(canvas, pen, point4, point7, anchor);
                }
                break;
            }
        }
        finally
        {
            // The pen is disposed even when a clearance test throws, since every leader drawn by
            // this call shares it.
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Checks whether a two-segment line, widened by the pen, overlaps none of the obstacles.
    /// </summary>
    private static bool IsLeaderClear(Canvas canvas, ArrayList obstacles, Pen pen, PointF start, PointF elbow, PointF end)
    {
        // The path is widened by the pen so that clearance is tested against the stroke as drawn,
        // dash width included, not against a zero-width line.
        using (GraphicsPath graphicsPath = new GraphicsPath())
        {
            graphicsPath.AddLine(start, elbow);
            graphicsPath.AddLine(elbow, end);
            graphicsPath.Widen(pen);
            return IsPathVisible(canvas, graphicsPath, obstacles);
        }
    }

    /// <summary>
    /// Draws a two-segment line.
    /// </summary>
    private static void DrawLeader(Canvas canvas, Pen pen, PointF start, PointF elbow, PointF end)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(start, elbow);
        graphicsPath.AddLine(elbow, end);
        canvas.DrawPath(pen, graphicsPath);
        graphicsPath.Dispose();
    }

    /// <summary>
    /// Checks that the path overlaps none of the given paths.
    /// </summary>
    /// <param name="canvas">Canvas the paths are drawn on.</param>
    /// <param name="path">Path to check.</param>
    /// <param name="obstacles">Paths already taken.</param>
    /// <returns>True when no overlap was found.</returns>
    private static bool IsPathVisible(Canvas canvas, GraphicsPath path, ArrayList obstacles)
    {
        // This returns false at the first obstacle that overlaps. An empty list always gives true.
        for (int i = 0; i < obstacles.Count; i++)
        {
            GraphicsPath alternativeShape = (GraphicsPath)obstacles[i];
            // A fresh region is needed per obstacle because Intersect changes the region in place.
            Region region = new Region(path);
            try
            {
                region.Intersect(alternativeShape);
                if (!canvas.Context().IsRegionEmpty(region))
                {
                    return false;
                }
            }
            finally
            {
                region.Dispose();
            }
        }
        return true;
    }

    /// <summary>
    /// Tells where a point lies relative to a rectangle.
    /// </summary>
    /// <param name="point">Point</param>
    /// <param name="rect">Rectangle</param>
    /// <returns>0 inside, 1 right, 2 lower right, 3 below, 4 lower left, 5 left, 6 upper left, 7 above, 8 upper right.</returns>
    private static int GetRegionCode(PointF point, RectangleF rect)
    {
        int num = 0;
        // Points on an edge count as inside along that axis, because every test is strict. A point
        // exactly level with the top edge and right of the label gives 1, not 8.
        if (rect.Right < point.X)
        {
            num = 1;
            if (rect.Bottom < point.Y)
            {
                num = 2;
            }
            else if (rect.Top > point.Y)
            {
                num = 8;
            }
        }
        else if (rect.Left > point.X)
        {
            num = 5;
            if (rect.Bottom < point.Y)
            {
                num = 4;
            }
            else if (rect.Top > point.Y)
            {
                num = 6;
            }
        }
        else
        {
            if (rect.Bottom < point.Y)
            {
                num = 3;
            }
            else if (rect.Top > point.Y)
            {
                num = 7;
            }
            else
            {
                num = 0;
            }
        }
        return num;
    }

    /// <summary>
    /// Method to provide points from radian details.
    /// </summary>
    /// <param name="centerX">Center value</param>
    /// <param name="centerY">Center value</param>
    /// <param name="angle">Angle value in degrees</param>
    /// <param name="radius">Radius value</param>
    /// <returns>Return point.</returns>
    private static PointF PointOnCircle(double centerX, double centerY, double angle, double radius)
    {
        double num = angle * Math.PI / 180.0;
        // The sine is subtracted below because screen Y grows downward, so positive angles turn
        // counter-clockwise on screen. For example, angle 90, radius 10 and centre (0,0) give
        // (0,-10), straight up.
        double num2 = radius * Math.Cos(num % (Math.PI * 2.0));
        double num3 = radius * Math.Sin(num % (Math.PI * 2.0));
        num2 = centerX + num2;
        num3 = centerY - num3;
        return new PointF((float)num2, (float)num3);
    }

    /// <summary>
    /// Checks whether the first rectangle lies within the integer rectangle.
    /// </summary>
    /// <param name="inner">Rectangle</param>
    /// <param name="outer">Rectangle</param>
    /// <returns>Return Boolean value.</returns>
    private static bool ContainsRectangle(RectangleF inner, Rectangle outer)
    {
        // The integer chart area is widened to float so that both rectangles are compared with one
        // rule.
        RectangleF rect1 = new RectangleF(outer.X, outer.Y, outer.Width, outer.Height);
        return IsRectangleInside(inner, rect1);
    }

    /// <summary>
    /// Checks whether the first rectangle lies within the second.
    /// </summary>
    /// <param name="inner">Rectangle</param>
    /// <param name="outer">Rectangle</param>
    /// <returns>Return Boolean value.</returns>
    private static bool IsRectangleInside(RectangleF inner, RectangleF outer)
    {
        // Shared edges count as inside, so a rectangle equal to the outer one passes.
        return inner.Left >= outer.Left && inner.Top >= outer.Top && inner.Right <= outer.Right && inner.Bottom <= outer.Bottom;
    }

    /// <summary>
    /// Moves an exploded slice back towards the center until its bounds fit the chart,
    /// then applies the resulting offset to the canvas.
    /// </summary>
    /// <param name="shape">Slice shape.</param>
    /// <param name="bounds">Pie bounds.</param>
    /// <param name="startAngle">Start angle.</param>
    /// <param name="sweepAngle">Sweep angle.</param>
    /// <param name="centerAngle">Center angle.</param>
    private static void ScaleLabelToFit(ShapeElement shape, RectangleF bounds, double startAngle, double sweepAngle, double centerAngle)
    {
        ChartView chartView = shape.Workbook();
        Canvas canvas = chartView.GetCanvas();
        Rectangle rect = new Rectangle(0, 0, chartView.Width, chartView.get_Height());
        // The cached height is read as the slice offset in percent of the radius. Its sign sets
        // the direction of the loop below.
        float num = shape.GetCachedHeight();
        double num2 = bounds.X + (double)bounds.Width / 2.0;
        double num3 = bounds.Y + (double)bounds.Height / 2.0;
        double num4 = (double)bounds.Width / 2.0;
        // Offset distance equals the radius times the percent. For example, width 200 and height
        // 25 give radius 100 and a shift of 25.
        double num5 = num4 * (double)num / 100.0;
        // The slice is moved along the angle centerAngle − sweepAngle/2, and the same angle is
        // used in the loop.
        PointF pointF = PointOnCircle(num2, num3, centerAngle - sweepAngle / 2.0, num5);
        // The moved pie keeps the original size. Its top-left corner is the offset centre minus
        // the radius on both axes, which assumes a circular pie.
        RectangleF sliceBounds = new RectangleF((float)((double)pointF.X - num4), (float)((double)pointF.Y - num4), bounds.Width, bounds.Height);
        // With a zero offset, direction is 0 and the loop never runs, so the translation below is
        // zero.
        float direction = num > 0f ? 1f : (num < 0f ? -1f : 0f);
        // Each pass reduces the offset by one percentage point towards zero until the slice's
        // bounds fit the chart. If nothing fits, it ends at offset 0, the unexploded position.
        // Each pass recomputes the bounds from the moved rectangle.
        for (RectangleF rectangleF = GetPieBounds(sliceBounds, startAngle, sweepAngle); num * direction > 0f && !ContainsRectangle(rectangleF, rect); rectangleF = GetPieBounds(sliceBounds, startAngle, sweepAngle))
        {
            num -= direction;
            if (num * direction < 0f)
            {
                num = 0f;
            }
            num5 = num4 * (double)num / 100.0;
            pointF = PointOnCircle(num2, num3, centerAngle - sweepAngle / 2.0, num5);
            sliceBounds = new RectangleF((float)((double)pointF.X - num4), (float)((double)pointF.Y - num4), bounds.Width, bounds.Height);
        }
        Matrix matrix = new Matrix();
        // The translation is the final offset of the centre, and it is applied to the canvas for
        // whatever is drawn next.
        matrix.Translate((float)((double)pointF.X - num2), (float)((double)pointF.Y - num3));
        canvas.MultiplyTransform(matrix);
    }
}
