/*
 * Draws the elbowed leader line from a pie label to its slice anchor, plus geometry helpers for
 * the pie renderer. DrawCalloutOutline works out which side of the label box the anchor lies on
 * and tries the matching label edges in turn. For each edge it builds a widened trial path and
 * asks HasVisibleIntersection whether it overlaps any path in the supplied list. It draws the
 * first edge whose line is clear and whose elbow does not pass the anchor. DrawRotatedBand moves
 * an exploded slice outward along its bisector, shrinking the explosion until the widened bounds
 * fit the page, and leaves that shift on the canvas transform.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Draws nothing when the anchor lies inside or on the label box, or when every candidate edge
    /// is blocked or overshoots. The pen stays in use across iterations, so the one that built the
    /// accepted trial path also draws the outline.
    /// </summary>
    private static void DrawCalloutOutline(Canvas canvas, RectangleF pieBounds, ArrayList paths, LineFormat lineFormat,
                                           RectangleF labelBounds, PointF anchor, float length)
    {
        const int RightEdge = 0;
        const int BottomEdge = 1;
        const int LeftEdge = 2;
        const int TopEdge = 3;

        PointF center = new PointF(pieBounds.X + pieBounds.Width / 2f, pieBounds.Y + pieBounds.Height / 2f);
        // The trial end sits one unit past the anchor on each axis, away from the pie center, so
        // the tested line runs slightly beyond the line that is drawn.
        PointF end = anchor;
        if (anchor.X < center.X)
        {
            end.X -= 1f;
        }
        else
        {
            end.X += 1f;
        }
        if (anchor.Y < center.Y)
        {
            end.Y -= 1f;
        }
        else
        {
            end.Y += 1f;
        }

        // Left and right edges attach a third of the way down the label; top and bottom attach a
        // third of the way across.
        PointF leftPoint = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 3f);
        PointF topPoint = new PointF(labelBounds.Left + labelBounds.Width / 3f, labelBounds.Top);
        PointF rightPoint = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 3f);
        PointF bottomPoint = new PointF(labelBounds.Left + labelBounds.Width / 3f, labelBounds.Bottom);

        int[] edges;
        // Diagonal sides offer two edges, tried in the listed order, so for an anchor below-right
        // the right edge wins if it is usable.
        switch (GetPointSide(anchor, labelBounds))
        {
            case 1:
                edges = new int[] { RightEdge };
                break;
            case 2:
                edges = new int[] { RightEdge, BottomEdge };
                break;
            case 3:
                edges = new int[] { BottomEdge };
                break;
            case 4:
                edges = new int[] { LeftEdge, BottomEdge };
                break;
            case 5:
                edges = new int[] { LeftEdge };
                break;
            case 6:
                edges = new int[] { LeftEdge, TopEdge };
                break;
            case 7:
                edges = new int[] { TopEdge };
                break;
            case 8:
                edges = new int[] { RightEdge, TopEdge };
                break;
            default:
                edges = new int[0];
                break;
        }

        Pen pen = null;
        foreach (int edge in edges)
        {
            PointF start;
            PointF elbow;
            switch (edge)
            {
                case RightEdge:
                    start = rightPoint;
                    elbow = new PointF(rightPoint.X + length, rightPoint.Y);
                    break;
                case BottomEdge:
                    start = bottomPoint;
                    elbow = new PointF(bottomPoint.X, bottomPoint.Y + length);
                    break;
                case LeftEdge:
                    start = leftPoint;
                    elbow = new PointF(leftPoint.X - length, leftPoint.Y);
                    break;
                default:
                    start = topPoint;
                    elbow = new PointF(topPoint.X, topPoint.Y - length);
                    break;
            }

            GraphicsPath testPath = new GraphicsPath();
            testPath.AddLine(start, elbow);
            testPath.AddLine(elbow, end);
            // The previous iteration's pen is released only here, just before it is replaced; the
            // last one is released after the loop.
            if (pen != null)
            {
                pen.Dispose();
            }
            pen = lineFormat.CreatePenForPath(testPath);
            // Widening turns the thin line into the area the stroke covers, so the overlap test
            // accounts for line width.
            testPath.Widen(pen);

            // A true result means no listed path overlaps the trial stroke.
            bool clear = HasVisibleIntersection(canvas, testPath, paths);
            testPath.Dispose();
            if (!clear)
            {
                continue;
            }

            bool towardAnchor;
            // Rejects an elbow that already lies beyond the anchor; for example, a right-edge
            // elbow at X 120 with the anchor at X 110 would make the line double back.
            switch (edge)
            {
                case RightEdge:
                    towardAnchor = elbow.X <= anchor.X;
                    break;
                case BottomEdge:
                    towardAnchor = elbow.Y <= anchor.Y;
                    break;
                case LeftEdge:
                    towardAnchor = elbow.X >= anchor.X;
                    break;
                default:
                    towardAnchor = elbow.Y >= anchor.Y;
                    break;
            }
            if (!towardAnchor)
            {
                continue;
            }

            GraphicsPath outline = new GraphicsPath();
            outline.AddLine(start, elbow);
            // The drawn line ends exactly at the anchor, not at the nudged end used for testing.
            outline.AddLine(elbow, anchor);
            canvas.DrawPath(pen, outline);
            outline.Dispose();
            break;
        }

        if (pen != null)
        {
            pen.Dispose();
        }
    }

    /// <summary>
    /// Returns true when the list is empty or when no listed path shares any area with the given
    /// path, as measured against the canvas context. It stops at the first overlap and returns
    /// false.
    /// </summary>
    private static bool HasVisibleIntersection(Canvas canvas, GraphicsPath path, ArrayList paths)
    {
        for (int i = 0; i < paths.Count; i++)
        {
            GraphicsPath other = (GraphicsPath)paths[i];
            // A fresh region is built from the path for each list entry, because Intersect changes
            // the region in place.
            using (Region region = new Region(path))
            {
                region.Intersect(other);
                if (!canvas.Context().IsRegionEmpty(region))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns 1 to 8 going clockwise from right (1 right, 2 below-right, 3 below, up to 8
    /// above-right) and 0 when the point is inside the box. Comparisons are strict, so a point on
    /// an edge counts as level with the box on that axis; for example, X equal to rect.Right does
    /// not count as right.
    /// </summary>
    private static int GetPointSide(PointF point, RectangleF rect)
    {
        if (rect.Right < point.X)
        {
            if (rect.Bottom < point.Y)
            {
                return 2;
            }
            if (rect.Top > point.Y)
            {
                return 8;
            }
            return 1;
        }
        if (rect.Left > point.X)
        {
            if (rect.Bottom < point.Y)
            {
                return 4;
            }
            if (rect.Top > point.Y)
            {
                return 6;
            }
            return 5;
        }
        if (rect.Bottom < point.Y)
        {
            return 3;
        }
        if (rect.Top > point.Y)
        {
            return 7;
        }
        return 0;
    }

    private static PointF PointOnCircle(double centerX, double centerY, double angleDegrees, double radius)
    {
        // Degrees are converted to radians and reduced modulo a full turn.
        double radians = angleDegrees * Math.PI / 180d % (2d * Math.PI);
        double x = centerX + radius * Math.Cos(radians);
        // Y is subtracted because screen Y grows downward, so angles turn counterclockwise on
        // screen; for example, center (100,100), angle 90, radius 10 gives (100,90).
        double y = centerY - radius * Math.Sin(radians);
        return new PointF((float)x, (float)y);
    }

    private static bool IsContainedIn(RectangleF rect, Rectangle rangeRect)
    {
        RectangleF range = new RectangleF(rangeRect.X, rangeRect.Y, rangeRect.Width, rangeRect.Height);
        return IsContainedIn(rect, range);
    }

    /// <summary>
    /// Inclusive on every edge, so a box equal to the range counts as contained.
    /// </summary>
    private static bool IsContainedIn(RectangleF rect, RectangleF rangeRect)
    {
        return rect.Left >= rangeRect.Left
            && rect.Right <= rangeRect.Right
            && rect.Top >= rangeRect.Top
            && rect.Bottom <= rangeRect.Bottom;
    }

    private static void DrawRotatedBand(LayoutNode node, RectangleF bounds, double extent, double sweepAngle, double angle)
    {
        PagePreview preview = node.GetContext();
        Canvas canvas = preview.Canvas;
        Rectangle pageRect = new Rectangle(0, 0, preview.Width(), preview.Height());
        // The explosion value is a percentage of the radius: with a width of 200 the radius is
        // 100, and an explosion of 10 gives an offset of 10.
        float explosion = node.GetCachedHeight();
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double radius = bounds.Width / 2d;
        double offset = radius * explosion / 100d;
        // The slice is pushed along its middle direction, half the sweep back from the given
        // angle.
        PointF shiftedCenter = PointOnCircle(centerX, centerY, angle - sweepAngle / 2d, offset);
        RectangleF shiftedBounds = new RectangleF((float)(shiftedCenter.X - radius), (float)(shiftedCenter.Y - radius), bounds.Width, bounds.Height);
        RectangleF pieBounds = GetWidenedPieBounds(shiftedBounds, extent, sweepAngle);

        if (explosion > 0f)
        {
            // Steps the explosion one unit at a time toward zero, recomputing the widened bounds,
            // until they fit inside the page or the explosion reaches zero.
            while (!IsContainedIn(pieBounds, pageRect) && explosion > 0f)
            {
                explosion--;
                offset = radius * explosion / 100d;
                shiftedCenter = PointOnCircle(centerX, centerY, angle - sweepAngle / 2d, offset);
                shiftedBounds = new RectangleF((float)(shiftedCenter.X - radius), (float)(shiftedCenter.Y - radius), bounds.Width, bounds.Height);
                pieBounds = GetWidenedPieBounds(shiftedBounds, extent, sweepAngle);
            }
        }
        else
        {
            while (!IsContainedIn(pieBounds, pageRect) && explosion < 0f)
            {
                explosion++;
                offset = radius * explosion / 100d;
                shiftedCenter = PointOnCircle(centerX, centerY, angle - sweepAngle / 2d, offset);
                shiftedBounds = new RectangleF((float)(shiftedCenter.X - radius), (float)(shiftedCenter.Y - radius), bounds.Width, bounds.Height);
                pieBounds = GetWidenedPieBounds(shiftedBounds, extent, sweepAngle);
            }
        }

        // Only the translation from the original center to the shifted one is applied, and it is
        // multiplied into the canvas transform, so later drawing on this canvas is offset until
        // the caller resets the transform.
        Matrix matrix = new Matrix();
        matrix.Translate((float)(shiftedCenter.X - centerX), (float)(shiftedCenter.Y - centerY));
        canvas.MultiplyTransform(matrix);
    }
}
