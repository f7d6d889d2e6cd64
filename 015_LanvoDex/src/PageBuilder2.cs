/*
 * Renders a Canvas2 into a MonochromeBitmap built from the dpi and zoom given to the constructor.
 * Build copies the canvas offsets into the bitmap. When the settings ask for pixel alignment, it
 * snaps each line and curve transform to whole pixels and then rewrites the coordinates of each
 * segment that has a transform. When outlines are on, it traces the segments into the bitmap.
 * Tracing samples straight lines and cubic Béziers and sends each sample to a plotting method,
 * which sets a pixel only when the sample's place inside that pixel falls in a window picked by
 * the direction of travel. Alignment and adjustment change the transform and segment objects in
 * place, so Build alters the canvas it reads.
 */
using System;

internal class PageBuilder2
{
    /// <summary>
    /// Build reads this canvas's segments and transforms and, under alignment, writes back to them.
    /// </summary>
    private Canvas2 canvas;
    /// <summary>
    /// dpi and zoom go to the MonochromeBitmap constructor and also form the factor in
    /// ConvertLength.
    /// </summary>
    private int dpi;
    private double zoom;

    public PageBuilder2(Canvas2 canvas, int dpi, double zoom)
    {
        this.canvas = canvas;
        this.dpi = dpi;
        this.zoom = zoom;
    }

    public MonochromeBitmap Build()
    {
        MonochromeBitmap bitmap = new MonochromeBitmap(dpi, zoom);
        // Canvas units become pixels as value * pixelWidth / canvasScale everywhere below; with
        // canvasScale 10 and pixelWidth 2, a coordinate of 13 lands at pixel 2.6.
        int canvasScale = canvas.GetScale();
        double pixelWidth = bitmap.PixelWidth();
        // The offsets are floored like the traced samples. The byte offset is truncated to int
        // before the integer division by canvasScale, so it is rounded toward zero twice.
        bitmap.OffsetX((int)Math.Floor(canvas.GetLeft() * pixelWidth / canvasScale));
        bitmap.OffsetY((int)Math.Floor(canvas.GetTop() * pixelWidth / canvasScale));
        bitmap.ByteOffset((int)(canvas.GetByteOffset() * pixelWidth) / canvasScale);
        // Alignment must run before AdjustSegments, because AdjustX reads each line's shift, which
        // AlignTransforms sets.
        if (Config.GetSettings().AlignToPixels() && canvas.GetTransformLists().Count > 0)
        {
            foreach (TransformList transforms in canvas.GetTransformLists())
            {
                AlignTransforms(transforms, bitmap);
            }
            AdjustSegments(canvas.GetSegmentGroup().GetSegments());
        }
        if (Config.GetSettings().DrawOutlines())
        {
            // Drawing comes last, so the outlines use the coordinates produced by the alignment
            // step.
            DrawSegments(canvas.GetSegmentGroup(), bitmap, canvasScale, pixelWidth);
        }
        return bitmap;
    }

    /// <summary>
    /// Uses zoom * dpi / 72 rather than the bitmap's pixel width, and truncates toward zero. With
    /// zoom 1.5, dpi 96 and scale 10, 1005 gives 201 and 1004 gives 200.8, which becomes 200.
    /// </summary>
    public double ConvertLength(double value)
    {
        double factor = zoom * dpi / 72d;
        return (int)(value * factor / canvas.GetScale());
    }

    /// <summary>
    /// Walks the segments in order, keeping a pen position. Each EllipseSegment or PointSegment
    /// draws a straight line from the pen to its point, a BezierSegment2 draws a curve from the
    /// pen, and each then moves the pen to its end. Other segment types are passed over.
    /// </summary>
    private void DrawSegments(SegmentGroup group, MonochromeBitmap bitmap, int canvasScale, double pixelWidth)
    {
        // The pen starts at the origin, so a line or curve that comes before any arc is drawn from
        // (0, 0).
        double x = 0d;
        double y = 0d;
        foreach (SegmentBase segment in group.GetSegments())
        {
            // An arc only moves the pen and draws nothing.
            ArcSegment2 arc = segment as ArcSegment2;
            if (arc != null)
            {
                x = arc.GetX();
                y = arc.GetY();
            }
            EllipseSegment ellipse = segment as EllipseSegment;
            if (ellipse != null)
            {
                DrawLine(bitmap, pixelWidth, canvasScale, x, y, ellipse.GetX(), ellipse.GetY());
                x = ellipse.GetX();
                y = ellipse.GetY();
            }
            PointSegment point = segment as PointSegment;
            if (point != null)
            {
                DrawLine(bitmap, pixelWidth, canvasScale, x, y, point.GetX(), point.GetY());
                x = point.GetX();
                y = point.GetY();
            }
            BezierSegment2 bezier = segment as BezierSegment2;
            if (bezier != null)
            {
                DrawBezier(bitmap, pixelWidth, canvasScale, x, y, bezier.GetControl1X(), bezier.GetControl1Y(), bezier.GetControl2X(), bezier.GetControl2Y(), bezier.GetEndX(), bezier.GetEndY());
                x = bezier.GetEndX();
                y = bezier.GetEndY();
            }
        }
    }

    /// <summary>
    /// Samples the segment LineStep apart along its longer axis and plots from the third sample on.
    /// </summary>
    private void DrawLine(MonochromeBitmap bitmap, double pixelWidth, int canvasScale, double x1, double y1, double x2, double y2)
    {
        double lastX = 0d;
        double lastY = 0d;
        int count = 0;
        // A line that changes more along y, including a vertical one, is stepped along y instead,
        // so a steep line gets as many samples as its height needs.
        if (x1 == x2 || Math.Abs(y2 - y1) > Math.Abs(x2 - x1))
        {
            double y = y1;
            // The end point is sampled only if a step lands on it exactly. A zero-length line
            // yields one sample and plots nothing.
            while (y2 > y1 ? y <= y2 : y >= y2)
            {
                // The division by y2 - y1 cannot be by zero here, because x1 != x2 reaches this
                // line only when |y2 - y1| > |x2 - x1|.
                double lineX = x1 == x2 ? x1 : (x2 - x1) * ((y - y1) / (y2 - y1)) + x1;
                // Samples 0 and 1 are not plotted. The direction flags compare against the
                // previous sample, and before sample 1 lastX and lastY are still 0. On an exactly
                // vertical line lineX equals lastX, so right is false before any inversion.
                if (count > 1 && x1 == x2)
                {
                    PlotVerticalPoint(bitmap, pixelWidth, canvasScale, lineX, y, lineX > lastX, y > lastY);
                }
                else if (count > 1)
                {
                    PlotPoint(bitmap, pixelWidth, canvasScale, lineX, y, lineX > lastX, y > lastY);
                }
                lastX = lineX;
                lastY = y;
                count++;
                // The step sign follows the direction of travel, so the loop also runs for lines
                // drawn toward smaller y.
                y += y2 > y1 ? Config.GetSettings().LineStep() : -Config.GetSettings().LineStep();
            }
            return;
        }
        // x1 != x2 is certain here, so the division below is safe. A horizontal line gives y equal
        // to lastY, so down is false.
        double x = x1;
        while (x2 > x1 ? x <= x2 : x >= x2)
        {
            // y is interpolated linearly from x, one sample per LineStep in x.
            double y = (y2 - y1) * ((x - x1) / (x2 - x1)) + y1;
            if (count > 1)
            {
                PlotPoint(bitmap, pixelWidth, canvasScale, x, y, x > lastX, y > lastY);
            }
            lastX = x;
            lastY = y;
            count++;
            x += x2 > x1 ? Config.GetSettings().LineStep() : -Config.GetSettings().LineStep();
        }
    }

    /// <summary>
    /// Expands the cubic Bézier into a * t^3 + b * t^2 + c * t + start for each axis. For example,
    /// with start 0, controls 1 and 2 and end 3, cx = 3, bx = 0 and ax = 0, so x = 3t, a straight
    /// run at an even rate.
    /// </summary>
    public void DrawBezier(MonochromeBitmap bitmap, double pixelWidth, int canvasScale, double startX, double startY, double control1X, double control1Y, double control2X, double control2Y, double endX, double endY)
    {
        double lastX = 0d;
        double lastY = 0d;
        double cx = 3d * (control1X - startX);
        double cy = 3d * (control1Y - startY);
        double bx = 3d * (control2X - control1X) - cx;
        double by = 3d * (control2Y - control1Y) - cy;
        double ax = endX - startX - cx - bx;
        double ay = endY - startY - cy - by;
        int steps = (int)Config.GetSettings().BezierSteps();
        // t runs from 0 to 1 inclusive in steps samples; 5 steps give t = 0, 0.25, 0.5, 0.75 and
        // 1.
        double increment = 1d / (steps - 1d);
        for (int index = 0; index < steps; index++)
        {
            double t = index * increment;
            double x = ax * Math.Pow(t, 3d) + bx * Math.Pow(t, 2d) + cx * t + startX;
            double y = ay * Math.Pow(t, 3d) + by * Math.Pow(t, 2d) + cy * t + startY;
            // As in DrawLine, the first two samples only seed lastX and lastY.
            if (index > 1)
            {
                PlotPoint(bitmap, pixelWidth, canvasScale, x, y, x > lastX, y > lastY);
            }
            lastX = x;
            lastY = y;
        }
    }

    /// <summary>
    /// Has the same structure as PlotPoint but its own windows. It is used only for exactly
    /// vertical lines, where right is false unless InvertPlotting flips it.
    /// </summary>
    private void PlotVerticalPoint(MonochromeBitmap bitmap, double pixelWidth, int canvasScale, double x, double y, bool right, bool down)
    {
        if (Config.GetSettings().InvertPlotting())
        {
            right = !right;
            down = !down;
        }
        // The floored value picks the pixel, and the fraction says where in that pixel the sample
        // lies.
        double pixelX = x * pixelWidth / canvasScale;
        double pixelY = y * pixelWidth / canvasScale;
        // Flooring keeps the fraction in 0..1 for negative coordinates too.
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);
        // Each direction pair has its own window on the fractions. Only the pixel containing the
        // sample is ever set.
        if (down && right)
        {
            if (fractionX > 0.2 && fractionY < 0.5)
            {
                bitmap.SetPixel((int)pixelX, (int)pixelY);
            }
        }
        else if (down)
        {
            if (fractionX > 0.3 && fractionY > 0.5)
            {
                bitmap.SetPixel((int)pixelX, (int)pixelY);
            }
        }
        else if (right)
        {
            if (fractionX < 0.7 && fractionY < 0.5)
            {
                bitmap.SetPixel((int)pixelX, (int)pixelY);
            }
        }
        else
        {
            if (fractionX < 0.9 && fractionY > 0.5)
            {
                bitmap.SetPixel((int)pixelX, (int)pixelY);
            }
        }
    }

    /// <summary>
    /// Sets a pixel at the sample when its in-pixel fractions fit the window for its direction. For
    /// example, with pixelWidth 2 and canvasScale 10, the point (13, 27) is pixel (2, 5) with
    /// fractions 0.6 and 0.4. It is set when moving right and up (0.6 &lt; 0.7, 0.4 &lt; 0.5), but
    /// not when moving right and down, since 0.4 is not under 0.3.
    /// </summary>
    private void PlotPoint(MonochromeBitmap bitmap, double pixelWidth, int canvasScale, double x, double y, bool right, bool down)
    {
        // Inverting flips both flags at once, so a sample moving down-right uses the up-left
        // window.
        if (Config.GetSettings().InvertPlotting())
        {
            right = !right;
            down = !down;
        }
        double pixelX = x * pixelWidth / canvasScale;
        double pixelY = y * pixelWidth / canvasScale;
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);
        if (down && right)
        {
            if (fractionX > 0.2 && fractionY < 0.3)
            {
                bitmap.SetPixel((int)pixelX, (int)pixelY);
            }
            else if (fractionX > 0.5 && fractionY < 0.3)
            {
                bitmap.SetPixel((int)pixelX, (int)pixelY + 1);
            }
        }
        else if (down)
        {
            if (fractionX > 0.5 && fractionY > 0.5)
            {
                bitmap.SetPixel((int)pixelX, (int)pixelY);
            }
        }
        else if (right)
        {
            if (fractionX < 0.7 && fractionY < 0.5)
            {
                bitmap.SetPixel((int)pixelX, (int)pixelY);
            }
        }
        else
        {
            if (fractionX < 0.6 && fractionY > 0.5)
            {
                bitmap.SetPixel((int)pixelX, (int)pixelY);
            }
        }
    }

    /// <summary>
    /// Rewrites the coordinates of each segment that has a transform. Each point's Y is mapped
    /// first and stored, so AdjustX matches other segments against the new Y. A Bezier gets this
    /// for both controls and its end.
    /// </summary>
    private void AdjustSegments(ElementCollection4 segments)
    {
        foreach (SegmentBase segment in segments)
        {
            if (segment.GetTransform() == null)
            {
                continue;
            }
            ArcSegment2 arc = segment as ArcSegment2;
            if (arc != null)
            {
                arc.SetY(AdjustY(arc, arc.GetY()));
                // The whole group is passed in, so AdjustX can compare against segments already
                // adjusted and ones not yet reached.
                arc.SetX(AdjustX(arc, arc.GetX(), arc.GetY(), canvas.GetSegmentGroup().GetSegments()));
                continue;
            }
            EllipseSegment ellipse = segment as EllipseSegment;
            if (ellipse != null)
            {
                ellipse.SetY(AdjustY(ellipse, ellipse.GetY()));
                ellipse.SetX(AdjustX(ellipse, ellipse.GetX(), ellipse.GetY(), canvas.GetSegmentGroup().GetSegments()));
                continue;
            }
            BezierSegment2 bezier = segment as BezierSegment2;
            if (bezier != null)
            {
                bezier.SetControl1Y(AdjustY(bezier, bezier.GetControl1Y()));
                bezier.SetControl1X(AdjustX(bezier, bezier.GetControl1X(), bezier.GetControl1Y(), canvas.GetSegmentGroup().GetSegments()));
                bezier.SetControl2Y(AdjustY(bezier, bezier.GetControl2Y()));
                bezier.SetControl2X(AdjustX(bezier, bezier.GetControl2X(), bezier.GetControl2Y(), canvas.GetSegmentGroup().GetSegments()));
                bezier.SetEndY(AdjustY(bezier, bezier.GetEndY()));
                bezier.SetEndX(AdjustX(bezier, bezier.GetEndX(), bezier.GetEndY(), canvas.GetSegmentGroup().GetSegments()));
                continue;
            }
            PointSegment point = segment as PointSegment;
            if (point != null)
            {
                point.SetY(AdjustY(point, point.GetY()));
                point.SetX(AdjustX(point, point.GetX(), point.GetY(), canvas.GetSegmentGroup().GetSegments()));
            }
        }
    }

    /// <summary>
    /// Returns x mapped by the first LineSegment2 in the transform that contains it. Failing that,
    /// and with ShiftAdjacentSegments on, it looks for a partner point. If none of these apply, x
    /// comes back unchanged.
    /// </summary>
    private double AdjustX(SegmentBase segment, double x, double y, ElementCollection4 segments)
    {
        foreach (Element3 element in segment.GetTransform())
        {
            LineSegment2 line = element as LineSegment2;
            if (line == null)
            {
                continue;
            }
            if (line.Contains(x))
            {
                return line.Map(x);
            }
            // The partner search needs an ArcSegment2, EllipseSegment or PointSegment at nearly
            // the same y that sits on the other side of the line at nearly the same distance.
            // Beziers are never partners.
            if (!Config.GetSettings().ShiftAdjacentSegments())
            {
                continue;
            }
            double distance;
            bool before;
            GetDistance(line, x, out distance, out before);
            foreach (SegmentBase other in segments)
            {
                // ReferenceEquals keeps the segment from pairing with itself.
                if (ReferenceEquals(other, segment))
                {
                    continue;
                }
                double otherDistance;
                bool otherBefore;
                ArcSegment2 arc = other as ArcSegment2;
                if (arc != null)
                {
                    if (!NumberHelper.NearlyEqual(y, arc.GetY(), Config.GetSettings().Tolerance()))
                    {
                        continue;
                    }
                    GetDistance(line, arc.GetX(), out otherDistance, out otherBefore);
                    // Requiring opposite sides and matching absolute distances means both points
                    // lie at the same distance on either side of the line.
                    if (before == otherBefore || !NumberHelper.NearlyEqual(Math.Abs(distance), Math.Abs(otherDistance), Config.GetSettings().Tolerance()))
                    {
                        continue;
                    }
                    // The partner is moved in place. If it has a transform and comes later in the
                    // list, AdjustSegments starts from this shifted X, and both points move by the
                    // same shift.
                    arc.SetX(arc.GetX() + line.GetShift());
                    return x + line.GetShift();
                }
                EllipseSegment ellipse = other as EllipseSegment;
                if (ellipse != null)
                {
                    if (!NumberHelper.NearlyEqual(y, ellipse.GetY(), Config.GetSettings().Tolerance()))
                    {
                        continue;
                    }
                    GetDistance(line, ellipse.GetX(), out otherDistance, out otherBefore);
                    if (before == otherBefore || !NumberHelper.NearlyEqual(Math.Abs(distance), Math.Abs(otherDistance), Config.GetSettings().Tolerance()))
                    {
                        continue;
                    }
                    ellipse.SetX(ellipse.GetX() + line.GetShift());
                    return x + line.GetShift();
                }
                PointSegment point = other as PointSegment;
                if (point != null)
                {
                    if (!NumberHelper.NearlyEqual(y, point.GetY(), Config.GetSettings().Tolerance()))
                    {
                        continue;
                    }
                    GetDistance(line, point.GetX(), out otherDistance, out otherBefore);
                    if (before == otherBefore || !NumberHelper.NearlyEqual(Math.Abs(distance), Math.Abs(otherDistance), Config.GetSettings().Tolerance()))
                    {
                        continue;
                    }
                    point.SetX(point.GetX() + line.GetShift());
                    return x + line.GetShift();
                }
            }
        }
        return x;
    }

    /// <summary>
    /// Measures how far x lies outside the line's drawn span, using start + drawLength as the far
    /// end. With start 100 and drawLength 50, x = 80 is before the span at distance 20 and x = 170
    /// is after it at distance 20, so the two would pair in AdjustX.
    /// </summary>
    private void GetDistance(LineSegment2 line, double x, out double distance, out bool before)
    {
        before = false;
        if (x < line.GetStart())
        {
            before = true;
            distance = line.GetStart() - x;
            return;
        }
        // For x inside the span this distance is negative, which AdjustX's absolute-value
        // comparison does not distinguish from outside.
        distance = x - (line.GetStart() + line.GetDrawLength());
    }

    /// <summary>
    /// Returns y mapped by the first CurveSegment in the transform that contains it, or y
    /// unchanged.
    /// </summary>
    private double AdjustY(SegmentBase segment, double y)
    {
        foreach (Element3 element in segment.GetTransform())
        {
            CurveSegment curve = element as CurveSegment;
            if (curve != null && curve.Contains(y))
            {
                return curve.Map(y);
            }
        }
        return y;
    }

    private void AlignTransforms(TransformList transforms, MonochromeBitmap bitmap)
    {
        int canvasScale = canvas.GetScale();
        double pixelWidth = bitmap.PixelWidth();
        // unit is canvas units per pixel; canvasScale 10 and pixelWidth 2 give 5.
        double unit = canvasScale / pixelWidth;
        foreach (Element3 element in transforms)
        {
            CurveSegment curve = element as CurveSegment;
            if (curve != null)
            {
                double start = curve.GetStart() * pixelWidth / canvasScale;
                double roundedStart = Math.Round(start);
                double end = (curve.GetStart() + curve.GetLength()) * pixelWidth / canvasScale;
                double roundedEnd = Math.Round(end);
                double offset = Config.GetSettings().SnapOffset();
                bool startSnapped;
                // Snaps whichever end lies nearer a pixel boundary, and snaps the end on a tie.
                // Math.Round rounds halves to even, so 2.5 goes to 2. For example, with unit 5,
                // start 12 and length 23, the start is at 2.4 pixels and the end at exactly 7, so
                // the end is snapped.
                if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd))
                {
                    // The sign flips in both branches make a positive SnapOffset move the snapped
                    // end toward the inside of the segment, whichever way its length runs.
                    if (curve.GetLength() < 0d)
                    {
                        offset = -offset;
                    }
                    curve.SetPosition(canvasScale * roundedStart / pixelWidth + offset);
                    // The shift is the distance the segment moved, which AdjustX applies to
                    // partner points.
                    curve.SetShift(curve.GetPosition() - curve.GetStart());
                    startSnapped = true;
                }
                else
                {
                    if (curve.GetLength() > 0d)
                    {
                        offset = -offset;
                    }
                    curve.SetPosition(canvasScale * roundedEnd / pixelWidth - curve.GetLength() + offset);
                    curve.SetShift(curve.GetPosition() - curve.GetStart());
                    startSnapped = false;
                }
                if (Config.GetSettings().SnapLengths() && Math.Abs(curve.GetDrawLength()) > unit)
                {
                    // Steps are counted on the size of the draw length, and a negative one gets its
                    // sign back below. For example, with unit 500, a draw length of 1100 gives
                    // 2 steps. The 100 left over is under 250, so the draw length becomes 1000 -
                    // Tolerance.
                    int steps = (int)(Math.Abs(curve.GetDrawLength()) / unit);
                    if (steps > 0 && Math.Abs(curve.GetDrawLength()) - steps * unit < unit / 2d)
                    {
                        curve.SetDrawLength(steps * unit - Config.GetSettings().Tolerance());
                        if (curve.GetDrawLength() < 0d)
                        {
                            curve.SetDrawLength(-curve.GetLength());
                        }
                        // If the end was snapped, moving the position by the difference keeps the
                        // end in place when 0 < drawLength <= length. The new start plus the new
                        // draw length equals the old position plus length.
                        if (!startSnapped)
                        {
                            double difference = Math.Abs(curve.GetDrawLength() - curve.GetLength());
                            curve.SetPosition(curve.GetPosition() + (curve.GetDrawLength() > 0d ? difference : -difference));
                        }
                    }
                }
                continue;
            }
            // Lines are snapped exactly like curves.
            LineSegment2 line = element as LineSegment2;
            if (line == null)
            {
                continue;
            }
            double lineStart = line.GetStart() * pixelWidth / canvasScale;
            double roundedLineStart = Math.Round(lineStart);
            double lineEnd = (line.GetStart() + line.GetLength()) * pixelWidth / canvasScale;
            double roundedLineEnd = Math.Round(lineEnd);
            double lineOffset = Config.GetSettings().SnapOffset();
            bool lineStartSnapped;
            if (Math.Abs(lineStart - roundedLineStart) < Math.Abs(lineEnd - roundedLineEnd))
            {
                if (line.GetLength() < 0d)
                {
                    lineOffset = -lineOffset;
                }
                line.SetPosition(canvasScale * roundedLineStart / pixelWidth + lineOffset);
                line.SetShift(line.GetPosition() - line.GetStart());
                lineStartSnapped = true;
            }
            else
            {
                if (line.GetLength() > 0d)
                {
                    lineOffset = -lineOffset;
                }
                line.SetPosition(canvasScale * roundedLineEnd / pixelWidth - line.GetLength() + lineOffset);
                line.SetShift(line.GetPosition() - line.GetStart());
                lineStartSnapped = false;
            }
            if (Config.GetSettings().SnapLengths() && Math.Abs(line.GetDrawLength()) > unit)
            {
                int lineSteps = (int)(Math.Abs(line.GetDrawLength()) / unit);
                // A remainder of half a unit or more leaves the draw length alone. With unit 5,
                // 13.5 gives 2 steps and a remainder of 3.5, so it stays 13.5.
                if (lineSteps > 0 && Math.Abs(line.GetDrawLength()) - lineSteps * unit < unit / 2d)
                {
                    line.SetDrawLength(lineSteps * unit - Config.GetSettings().Tolerance());
                    if (line.GetDrawLength() < 0d)
                    {
                        line.SetDrawLength(-line.GetLength());
                    }
                    if (!lineStartSnapped)
                    {
                        double lineDifference = Math.Abs(line.GetDrawLength() - line.GetLength());
                        line.SetPosition(line.GetPosition() + (line.GetDrawLength() > 0d ? lineDifference : -lineDifference));
                    }
                }
            }
        }
    }
}
