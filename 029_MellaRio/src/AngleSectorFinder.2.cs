/*
 * Draws elbow-shaped connectors from a label rectangle to a target point and shifts pie slices
 * outward while keeping them on the page. DrawConnectorOutline asks GetOutcode which side of the
 * label the target lies on and picks one or two candidate routes from that. It widens each route
 * with a pen from the surface and asks IsPathClear whether it overlaps any obstacle path, then
 * draws only a clear route. RotateAroundCenter uses PointOnCircle to move a slice along its
 * mid-angle and uses ContainsRectangle and IsWithin to step the shift back until the outline fits.
 * Every helper is static and keeps no state between calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct AngleSectorFinder
{
    #region DrawConnectorOutline

    /// <summary>
    /// Draws at most one connector, made of two straight segments: from an anchor on the label edge
    /// out by offset to an elbow, then to target. Corner outcodes (2, 4, 6, 8) try a second anchor
    /// when the first route is blocked or its elbow overshoots the target; side outcodes try one
    /// route; outcode 0 (target inside the label) draws nothing.
    /// </summary>
    private static void DrawConnectorOutline(Canvas context, RectangleF bounds, ArrayList obstacles,
                                             CanvasSurface surface, RectangleF labelBounds, PointF target, float offset)
    {
        // The center of bounds is used only to decide which way to nudge the test end point on
        // each axis.
        PointF center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
        PointF end = target;

        // The tested route ends one unit past the target, away from the center of bounds. For
        // example, center (50,50) and target (80,20) give end (81,19).
        if (target.X < center.X)
            end.X -= 1f;
        else
            end.X += 1f;

        if (target.Y < center.Y)
            end.Y -= 1f;
        else
            end.Y += 1f;

        // Anchors sit one third of the way along each label edge: left and right are one third
        // down the height, top and bottom one third across the width. For label (10,10,60,30),
        // right is (70,20) and bottom is (30,40).
        PointF left = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 3f);
        PointF top = new PointF(labelBounds.Left + labelBounds.Width / 3f, labelBounds.Top);
        PointF right = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 3f);
        PointF bottom = new PointF(labelBounds.Left + labelBounds.Width / 3f, labelBounds.Bottom);
        int outcode = GetOutcode(target, labelBounds);
        GraphicsPath path = new GraphicsPath();
        PointF elbow = PointF.Empty;
        Pen pen = null;

        // Case numbers run clockwise from the right side: 1 right, 2 right-below, 3 below, 4
        // left-below, 5 left, 6 left-above, 7 above, 8 right-above.
        switch (outcode)
        {
            case 1:
                elbow = new PointF(right.X + offset, right.Y);
                path.AddLine(right, elbow);
                path.AddLine(elbow, end);
                // The pen both widens the test path and draws the final line, so the clearance
                // check covers the drawn stroke width.
                pen = surface.__n6b86b273ff34fce19d6b804e(path);
                path.Widen(pen);
                // The elbow test rejects routes whose elbow passes the target horizontally, which
                // would make the second segment double back toward the label.
                if (IsPathClear(context, path, obstacles) && elbow.X <= target.X)
                {
                    // A separate path is drawn because the test path was widened in place and ends
                    // at the nudged point rather than at target.
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(right, elbow);
                    line.AddLine(elbow, target);
                    context.DrawPath(pen, line);
                    line.Dispose();
                }
                break;

            // Right-below target: try the right anchor first, then fall back to the bottom anchor,
            // which drops down by offset.
            case 2:
                elbow = new PointF(right.X + offset, right.Y);
                path.AddLine(right, elbow);
                path.AddLine(elbow, end);
                pen = surface.__n6b86b273ff34fce19d6b804e(path);
                path.Widen(pen);
                if (IsPathClear(context, path, obstacles) && elbow.X <= target.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(right, elbow);
                    line.AddLine(elbow, target);
                    context.DrawPath(pen, line);
                    line.Dispose();
                }
                else
                {
                    path = new GraphicsPath();
                    elbow = new PointF(bottom.X, bottom.Y + offset);
                    path.AddLine(bottom, elbow);
                    path.AddLine(elbow, end);
                    // The first pen is disposed here before being replaced, because the final
                    // disposal after the switch only sees the last pen.
                    if (pen != null)
                        pen.Dispose();
                    pen = surface.__n6b86b273ff34fce19d6b804e(path);
                    path.Widen(pen);
                    if (IsPathClear(context, path, obstacles) && elbow.Y <= target.Y)
                    {
                        GraphicsPath line = new GraphicsPath();
                        line.AddLine(bottom, elbow);
                        line.AddLine(elbow, target);
                        context.DrawPath(pen, line);
                        line.Dispose();
                    }
                }
                break;

            case 3:
                path = new GraphicsPath();
                elbow = new PointF(bottom.X, bottom.Y + offset);
                path.AddLine(bottom, elbow);
                path.AddLine(elbow, end);
                pen = surface.__n6b86b273ff34fce19d6b804e(path);
                path.Widen(pen);
                if (IsPathClear(context, path, obstacles) && elbow.Y <= target.Y)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(bottom, elbow);
                    line.AddLine(elbow, target);
                    context.DrawPath(pen, line);
                    line.Dispose();
                }
                break;

            // Left-below target: try the left anchor first, then the bottom anchor.
            case 4:
                path = new GraphicsPath();
                elbow = new PointF(left.X - offset, left.Y);
                path.AddLine(left, elbow);
                path.AddLine(elbow, end);
                pen = surface.__n6b86b273ff34fce19d6b804e(path);
                path.Widen(pen);
                if (IsPathClear(context, path, obstacles) && elbow.X >= target.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(left, elbow);
                    line.AddLine(elbow, target);
                    context.DrawPath(pen, line);
                    line.Dispose();
                }
                else
                {
                    path = new GraphicsPath();
                    elbow = new PointF(bottom.X, bottom.Y + offset);
                    path.AddLine(bottom, elbow);
                    path.AddLine(elbow, end);
                    if (pen != null)
                        pen.Dispose();
                    pen = surface.__n6b86b273ff34fce19d6b804e(path);
                    path.Widen(pen);
                    if (IsPathClear(context, path, obstacles) && elbow.Y <= target.Y)
                    {
                        GraphicsPath line = new GraphicsPath();
                        line.AddLine(bottom, elbow);
                        line.AddLine(elbow, target);
                        context.DrawPath(pen, line);
                        line.Dispose();
                    }
                }
                break;

            case 5:
                path = new GraphicsPath();
                elbow = new PointF(left.X - offset, left.Y);
                path.AddLine(left, elbow);
                path.AddLine(elbow, end);
                pen = surface.__n6b86b273ff34fce19d6b804e(path);
                path.Widen(pen);
                if (IsPathClear(context, path, obstacles) && elbow.X >= target.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(left, elbow);
                    line.AddLine(elbow, target);
                    context.DrawPath(pen, line);
                    line.Dispose();
                }
                break;

            // Left-above target: try the left anchor first, then the top anchor, which rises by
            // offset.
            case 6:
                path = new GraphicsPath();
                elbow = new PointF(left.X - offset, left.Y);
                path.AddLine(left, elbow);
                path.AddLine(elbow, end);
                pen = surface.__n6b86b273ff34fce19d6b804e(path);
                path.Widen(pen);
                if (IsPathClear(context, path, obstacles) && elbow.X >= target.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(left, elbow);
                    line.AddLine(elbow, target);
                    context.DrawPath(pen, line);
                    line.Dispose();
                }
                else
                {
                    path = new GraphicsPath();
                    elbow = new PointF(top.X, top.Y - offset);
                    path.AddLine(top, elbow);
                    path.AddLine(elbow, end);
                    if (pen != null)
                        pen.Dispose();
                    pen = surface.__n6b86b273ff34fce19d6b804e(path);
                    path.Widen(pen);
                    if (IsPathClear(context, path, obstacles) && elbow.Y >= target.Y)
                    {
                        GraphicsPath line = new GraphicsPath();
                        line.AddLine(top, elbow);
                        line.AddLine(elbow, target);
                        context.DrawPath(pen, line);
                        line.Dispose();
                    }
                }
                break;

            case 7:
                path = new GraphicsPath();
                elbow = new PointF(top.X, top.Y - offset);
                path.AddLine(top, elbow);
                path.AddLine(elbow, end);
                pen = surface.__n6b86b273ff34fce19d6b804e(path);
                path.Widen(pen);
                if (IsPathClear(context, path, obstacles) && elbow.Y >= target.Y)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(top, elbow);
                    line.AddLine(elbow, target);
                    context.DrawPath(pen, line);
                    line.Dispose();
                }
                break;

            // Right-above target: try the right anchor first, then the top anchor.
            case 8:
                path = new GraphicsPath();
                elbow = new PointF(right.X + offset, right.Y);
                path.AddLine(right, elbow);
                path.AddLine(elbow, end);
                pen = surface.__n6b86b273ff34fce19d6b804e(path);
                path.Widen(pen);
                if (IsPathClear(context, path, obstacles) && elbow.X <= target.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(right, elbow);
                    line.AddLine(elbow, target);
                    context.DrawPath(pen, line);
                    line.Dispose();
                }
                else
                {
                    path = new GraphicsPath();
                    elbow = new PointF(top.X, top.Y - offset);
                    path.AddLine(top, elbow);
                    path.AddLine(elbow, end);
                    if (pen != null)
                        pen.Dispose();
                    pen = surface.__n6b86b273ff34fce19d6b804e(path);
                    path.Widen(pen);
                    if (IsPathClear(context, path, obstacles) && elbow.Y >= target.Y)
                    {
                        GraphicsPath line = new GraphicsPath();
                        line.AddLine(top, elbow);
                        line.AddLine(elbow, target);
                        context.DrawPath(pen, line);
                        line.Dispose();
                    }
                }
                break;
        }

        // The pen stays null only for outcode 0 or any value outside 1 to 8.
        if (pen != null)
            pen.Dispose();
    }

    #endregion

    #region IsPathClear

    /// <summary>
    /// Returns true for an empty obstacle list. Each entry must be a GraphicsPath or the cast
    /// throws. The loop stops at the first obstacle whose intersection fails the context check.
    /// </summary>
    private static bool IsPathClear(Canvas context, GraphicsPath path, ArrayList obstacles)
    {
        for (int index = 0; index < obstacles.Count; index++)
        {
            GraphicsPath obstacle = (GraphicsPath)obstacles[index];
            // The region is rebuilt from path for every obstacle because Intersect changes it in
            // place.
            using (Region overlap = new Region(path))
            {
                overlap.Intersect(obstacle);
                // The intersection region is passed to a check obtained from the context, and a
                // false result counts as an overlap.
                if (!context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(overlap))
                    return false;
            }
        }

        return true;
    }

    #endregion

    #region GetOutcode

    /// <summary>
    /// Classifies point against rect on each axis. The comparisons are strict, so a point lying
    /// exactly on an edge counts as inside on that axis.
    /// </summary>
    private static int GetOutcode(PointF point, RectangleF rect)
    {
        int code;

        // Screen Y grows downward, so a Y greater than Bottom means the point lies below the
        // rectangle.
        if (rect.Right < point.X)
        {
            if (rect.Bottom < point.Y)
                code = 2;
            else if (rect.Top > point.Y)
                code = 8;
            else
                code = 1;
        }
        else if (rect.Left > point.X)
        {
            if (rect.Bottom < point.Y)
                code = 4;
            else if (rect.Top > point.Y)
                code = 6;
            else
                code = 5;
        }
        else
        {
            // Horizontally within the rectangle: the code is 3 below, 7 above, or 0 when the point
            // is inside or on the border.
            if (rect.Bottom < point.Y)
                code = 3;
            else if (rect.Top > point.Y)
                code = 7;
            else
                code = 0;
        }

        return code;
    }

    #endregion

    #region PointOnCircle

    /// <summary>
    /// The angle is in degrees and is reduced modulo one full turn, so 450 behaves like 90.
    /// </summary>
    private static PointF PointOnCircle(double centerX, double centerY, double angle, double radius)
    {
        // The calculations for y change as the angle decreases 
        // because of the downward Y coordinate increase.
        double radians = angle * System.Math.PI / 180 % (System.Math.PI * 2);
        double x = radius * System.Math.Cos(radians);
        double y = radius * System.Math.Sin(radians);

        // Subtracting y turns positive angles upward on screen: center (0,0), angle 90 and radius
        // 10 give about (0,-10).
        x = centerX + x;
        y = centerY - y;

        return new PointF((float) x, (float) y);
    }

    #endregion

    #region ContainsRectangle

    /// <summary>
    /// Converts the integer outer rectangle to float coordinates so both rectangles can be compared
    /// with IsWithin.
    /// </summary>
    private static bool ContainsRectangle(RectangleF inner, Rectangle outer)
    {
        RectangleF outerF = new RectangleF(outer.X, outer.Y, outer.Width, outer.Height);
        return IsWithin(inner, outerF);
    }

    #endregion

    #region IsWithin

    private static bool IsWithin(RectangleF inner, RectangleF outer)
    {
        // Edges may touch: a rectangle lying exactly on top of the outer one counts as within.
        return inner.Left >= outer.Left
            && inner.Right <= outer.Right
            && inner.Top >= outer.Top
            && inner.Bottom <= outer.Bottom;
    }

    #endregion

    #region RotateAroundCenter

    /// <summary>
    /// Moves a slice outward along the bisector of its sweep by the point's explosion percentage of
    /// half the slice width. If the resulting outline leaves the page, the percentage is stepped
    /// one unit toward zero until it fits or reaches zero. The final shift is passed to the context
    /// as a translation matrix.
    /// </summary>
    private static void RotateAroundCenter(DataPoint point, RectangleF sliceBounds, double startAngle, double sweepAngle, double endAngle)
    {
        PageRenderer2 page = point.aouv();
        Canvas context = page.__nd59eced1ded07f84c145592f();

        // We check against this.
        Rectangle pageBounds = new Rectangle(0, 0, page.__n5feceb66ffc86f38d952786c(), page.ContentHeight());
        // The explosion value is a percentage of half the slice width. Width 100 with explosion 20
        // gives half 50 and distance 10.
        float explosion = point.__n785f3ec7eb32f30b90cd0fcf();

        double centerX = sliceBounds.X + sliceBounds.Width / 2d;
        double centerY = sliceBounds.Y + sliceBounds.Height / 2d;

        double half = sliceBounds.Width / 2d;
        double distance = half * explosion / 100d;

        // The direction is endAngle minus half the sweep, the middle of the slice. moved keeps the
        // slice size and is centered on the shifted point.
        PointF shifted = PointOnCircle(centerX, centerY, endAngle - sweepAngle / 2d, distance);
        RectangleF moved = new RectangleF((float)(shifted.X - half), (float)(shifted.Y - half), sliceBounds.Width, sliceBounds.Height);
        RectangleF outline = GetPieOutline(moved, startAngle, sweepAngle);

        // The sign of the explosion picks which way to step. A zero explosion takes the second
        // branch, skips its loop and leaves no shift.
        if (explosion > 0f)
        {
            // Each pass lowers the percentage by one and recomputes the outline. For example, 20
            // becomes 19, and width 100 gives distance 9.5.
            while (!ContainsRectangle(outline, pageBounds) && explosion > 0f)
            {
                explosion--;
                distance = half * explosion / 100d;
                shifted = PointOnCircle(centerX, centerY, endAngle - sweepAngle / 2d, distance);
                moved = new RectangleF((float)(shifted.X - half), (float)(shifted.Y - half), sliceBounds.Width, sliceBounds.Height);
                outline = GetPieOutline(moved, startAngle, sweepAngle);
            }
        }
        else
        {
            while (!ContainsRectangle(outline, pageBounds) && explosion < 0f)
            {
                explosion++;
                distance = half * explosion / 100d;
                shifted = PointOnCircle(centerX, centerY, endAngle - sweepAngle / 2d, distance);
                moved = new RectangleF((float)(shifted.X - half), (float)(shifted.Y - half), sliceBounds.Width, sliceBounds.Height);
                outline = GetPieOutline(moved, startAngle, sweepAngle);
            }
        }

        // The translation is the difference between the shifted center and the original center, so
        // it is zero when no shift remains.
        Matrix translation = new Matrix();
        translation.Translate((float)(shifted.X - centerX), (float)(shifted.Y - centerY));
        context.__n6b86b273ff34fce19d6b804e(translation);
    }

    #endregion
}
