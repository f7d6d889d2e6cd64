/*
 * Rasterizes a glyph outline into a DrawSurface. BuildPage sets the surface origin and advance,
 * optionally hints the outline, then walks the contour segments and plots them as pixels. Hinting
 * runs in two passes that must stay in this order: SnapPart moves each Edge and CurveItem range to
 * the pixel grid and records its NewStart and Delta, then AlignSegments remaps outline points
 * through those ranges, with X going through Edge ranges and Y through CurveItem ranges. Drawing
 * samples straight lines and cubic curves in glyph units, converts each sample to pixels with
 * pixelsPerEm / code, and sets a pixel or not from the sample's fractional position and direction
 * of travel. All tuning comes from the shared GeometryOptions.Instance, and hinting rewrites the
 * glyph's segment and range values in place.
 */
using System;

/// <summary>
/// Renders the outline of a glyph into a pixel surface, optionally snapping its stems to the pixel grid.
/// </summary>
internal class PathRenderer2
{
    /// <summary>
    /// The glyph being drawn; with hinting on, BuildPage changes its segment coordinates and metric
    /// ranges in place, so the glyph keeps the hinted values afterwards.
    /// </summary>
    private GlyphInfo glyph;
    /// <summary>
    /// Pixels per inch, as used by ToDeviceUnits together with the 72 points per inch.
    /// </summary>
    private int resolution;
    private double pointSize;

    public PathRenderer2(GlyphInfo glyph, int resolution, double pointSize)
    {
        this.glyph = glyph;
        this.resolution = resolution;
        this.pointSize = pointSize;
    }

    /// <summary>
    /// Creates the surface for the glyph and draws its outline into it.
    /// </summary>
    public DrawSurface BuildPage()
    {
        // Every glyph-unit to pixel conversion below multiplies by pixelsPerEm and divides by
        // code.
        DrawSurface surface = new DrawSurface(resolution, pointSize);
        int code = glyph.Code;
        double pixelsPerEm = surface.PixelsPerEm;
        // The origin is floored like the traced samples. For example, MinX -50 at 20 pixels per em
        // with code 1000 gives -1, and MinX -75 gives -2. The advance is truncated to an integer
        // before dividing by code, so it is integer division.
        surface.OriginX = (int)Math.Floor(glyph.MinX * pixelsPerEm / code);
        surface.OriginY = (int)Math.Floor(glyph.MinY * pixelsPerEm / code);
        surface.AdvanceWidth = (int)(glyph.Advance * pixelsPerEm) / code;

        // SnapPart must run on every part before AlignSegments, because AlignX reads each Edge's
        // Delta, which SnapPart writes.
        if (GeometryOptions.Instance.UseHinting && glyph.Metrics.Count > 0)
        {
            foreach (ContentPart2 part in glyph.Metrics)
            {
                SnapPart(part, surface);
            }
            // Coordinates change in place, so the drawing below uses the hinted positions.
            AlignSegments(glyph.Contours.Segments);
        }

        if (GeometryOptions.Instance.DrawOutline)
        {
            // With DrawOutline off, the surface carries only its origin and advance width.
            DrawContours(glyph.Contours, surface, code, pixelsPerEm);
        }
        return surface;
    }

    /// <summary>
    /// Converts a value in glyph units to device pixels.
    /// </summary>
    public double ToDeviceUnits(double value)
    {
        // Converts points to pixels at this resolution: 12 points at 96 gives a factor of 16, so
        // 500 units with code 1000 give 8.
        double factor = pointSize * resolution / 72d;
        // The cast truncates toward zero, unlike the floor in BuildPage, so -0.8 pixels gives 0,
        // not -1.
        return (int)(value * factor / glyph.Code);
    }

    private void DrawContours(ContourList contours, DrawSurface surface, int code, double scale)
    {
        // The pen starts at (0, 0), so a contour that does not open with a Point2D draws its first
        // line from the glyph origin.
        double x = 0d;
        double y = 0d;
        foreach (ICloneablePoint segment in contours.Segments)
        {
            // A Point2D only moves the pen and draws nothing.
            Point2D point = segment as Point2D;
            if (point != null)
            {
                x = point.X;
                y = point.Y;
            }

            // An ArcSegment is drawn as a straight line from the pen to its end point.
            ArcSegment arc = segment as ArcSegment;
            if (arc != null)
            {
                PlotLine(surface, scale, code, x, y, arc.X, arc.Y);
                x = arc.X;
                y = arc.Y;
            }

            CloseContourSegment close = segment as CloseContourSegment;
            if (close != null)
            {
                PlotLine(surface, scale, code, x, y, close.X, close.Y);
                x = close.X;
                y = close.Y;
            }

            // The current pen position serves as the curve's start point, and its end point
            // becomes the new pen.
            CubicCurveSegment cubic = segment as CubicCurveSegment;
            if (cubic != null)
            {
                PlotCubicCurve(surface, scale, code, x, y, cubic.X1, cubic.Y1, cubic.X2, cubic.Y2, cubic.X3, cubic.Y3);
                x = cubic.X3;
                y = cubic.Y3;
            }
        }
    }

    /// <summary>
    /// Samples the line every LineStep glyph units along the axis it changes more on, so a steep or
    /// vertical line steps along y. The first two samples are counted but not plotted, because the
    /// direction flags need a real previous sample and previous starts at zero.
    /// </summary>
    private void PlotLine(DrawSurface surface, double scale, int code, double x0, double y0, double x1, double y1)
    {
        double previousX = 0d;
        double previousY = 0d;
        int count = 0;

        // Vertical lines take this branch. Here y1 - y0 is used as a divisor only when x0 differs
        // from x1, and then |y1 - y0| is greater than |x1 - x0|, which is greater than zero.
        if (x0 == x1 || Math.Abs(y1 - y0) > Math.Abs(x1 - x0))
        {
            double y = y0;
            // The end is included only when a step lands on it exactly. LineStep must be positive
            // for the loop to end. A zero-length line yields one sample and plots nothing.
            while (y1 > y0 ? y <= y1 : y >= y1)
            {
                double lineX = x0 == x1 ? x0 : (x1 - x0) * ((y - y0) / (y1 - y0)) + x0;
                if (count > 1)
                {
                    PlotLinePoint(surface, scale, code, lineX, y, lineX > previousX, y > previousY);
                }
                previousX = lineX;
                previousY = y;
                count++;
                y += y1 > y0 ? GeometryOptions.Instance.LineStep : -GeometryOptions.Instance.LineStep;
            }
            return;
        }

        double x = x0;
        // x0 differs from x1 in this branch, so the slope divisor below is never zero.
        while (x1 > x0 ? x <= x1 : x >= x1)
        {
            double lineY = (y1 - y0) * ((x - x0) / (x1 - x0)) + y0;
            if (count > 1)
            {
                PlotLinePoint(surface, scale, code, x, lineY, x > previousX, lineY > previousY);
            }
            previousX = x;
            previousY = lineY;
            count++;
            x += x1 > x0 ? GeometryOptions.Instance.LineStep : -GeometryOptions.Instance.LineStep;
        }
    }

    /// <summary>
    /// Samples a cubic Bezier curve and plots its points.
    /// </summary>
    public void PlotCubicCurve(DrawSurface surface, double scale, int code, double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3)
    {
        double startX = x0;
        double startY = y0;
        double previousX = 0d;
        double previousY = 0d;
        // These are the power-basis coefficients of the cubic Bezier, P(t) = a t^3 + b t^2 + c t +
        // P0, with c = 3(P1 - P0), b = 3(P2 - P1) - c and a = P3 - P0 - c - b.
        double cx = 3d * (x1 - startX);
        double cy = 3d * (y1 - startY);
        double bx = 3d * (x2 - x1) - cx;
        double by = 3d * (y2 - y1) - cy;
        double ax = x3 - startX - cx - bx;
        double ay = y3 - startY - cy - by;
        int steps = (int)GeometryOptions.Instance.CurveSteps;
        // Samples t from 0 to 1 inclusive; with 5 steps, t takes the values 0, 0.25, 0.5, 0.75 and
        // 1.
        double increment = 1d / (steps - 1d);

        for (int index = 0; index < steps; index++)
        {
            double t = index * increment;
            double x = ax * Math.Pow(t, 3d) + bx * Math.Pow(t, 2d) + cx * t + startX;
            double y = ay * Math.Pow(t, 3d) + by * Math.Pow(t, 2d) + cy * t + startY;
            // As in PlotLine, the first two samples only seed the direction flags. With 5 steps,
            // only t = 0.5, 0.75 and 1 are plotted, and the start point at t = 0 is never plotted
            // by the curve.
            if (index > 1)
            {
                PlotCurvePoint(surface, scale, code, x, y, x > previousX, y > previousY);
            }
            previousX = x;
            previousY = y;
        }
    }

    private void PlotLinePoint(DrawSurface surface, double scale, int code, double x, double y, bool increasingX, bool increasingY)
    {
        // InvertDirection flips both flags at once, which swaps the quadrant whose thresholds
        // apply.
        if (GeometryOptions.Instance.InvertDirection)
        {
            increasingX = !increasingX;
            increasingY = !increasingY;
        }

        // Floor rather than truncation sends negative coordinates to the pixel below: -0.25
        // becomes pixel -1 with fraction 0.75.
        double pixelX = x * scale / code;
        double pixelY = y * scale / code;
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);

        // Each direction quadrant has its own window on the sample's position inside the pixel.
        // For example, moving up and right at (3.4, 7.2) gives fractions 0.4 and 0.2, which pass
        // the 0.2 and 0.5 limits, so pixel (3, 7) is set.
        bool draw;
        if (increasingY)
        {
            if (increasingX)
                draw = fractionX > 0.2 && fractionY < 0.5;
            else
                draw = fractionX > 0.3 && fractionY > 0.5;
        }
        else
        {
            if (increasingX)
                draw = fractionX < 0.7 && fractionY < 0.5;
            else
                draw = fractionX < 0.9 && fractionY > 0.5;
        }

        if (draw)
        {
            surface.SetPixel((int)pixelX, (int)pixelY);
        }
    }

    /// <summary>
    /// Uses the same pixel split and direction quadrants as PlotLinePoint, but with its own
    /// thresholds, several of them narrower than those for lines.
    /// </summary>
    private void PlotCurvePoint(DrawSurface surface, double scale, int code, double x, double y, bool increasingX, bool increasingY)
    {
        if (GeometryOptions.Instance.InvertDirection)
        {
            increasingX = !increasingX;
            increasingY = !increasingY;
        }

        double pixelX = x * scale / code;
        double pixelY = y * scale / code;
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);

        if (increasingY)
        {
            if (increasingX)
            {
                if (fractionX > 0.2 && fractionY < 0.3)
                    surface.SetPixel((int)pixelX, (int)pixelY);
                else if (fractionX > 0.5 && fractionY < 0.3)
                    surface.SetPixel((int)pixelX, (int)pixelY + 1);
            }
            else if (fractionX > 0.5 && fractionY > 0.5)
            {
                surface.SetPixel((int)pixelX, (int)pixelY);
            }
        }
        else
        {
            if (increasingX)
            {
                if (fractionX < 0.7 && fractionY < 0.5)
                    surface.SetPixel((int)pixelX, (int)pixelY);
            }
            else if (fractionX < 0.6 && fractionY > 0.5)
            {
                surface.SetPixel((int)pixelX, (int)pixelY);
            }
        }
    }

    /// <summary>
    /// Runs after SnapPart, so every range already holds its snapped NewStart and Delta.
    /// </summary>
    private void AlignSegments(SegmentList segments)
    {
        foreach (ICloneablePoint segment in segments)
        {
            // A segment with no ranges attached keeps its coordinates.
            if (segment.Location == null)
                continue;

            Point2D point = segment as Point2D;
            if (point != null)
            {
                // Y is aligned first because AlignX looks for partner points at the aligned Y.
                point.Y = AlignY(point, point.Y);
                point.X = AlignX(point, point.X, point.Y, glyph.Contours.Segments);
                continue;
            }

            ArcSegment arc = segment as ArcSegment;
            if (arc != null)
            {
                arc.Y = AlignY(arc, arc.Y);
                arc.X = AlignX(arc, arc.X, arc.Y, glyph.Contours.Segments);
                continue;
            }

            CubicCurveSegment cubic = segment as CubicCurveSegment;
            if (cubic != null)
            {
                // Each cubic control point and the end point are aligned on their own, all against
                // the segment's single Location list.
                cubic.Y1 = AlignY(cubic, cubic.Y1);
                cubic.X1 = AlignX(cubic, cubic.X1, cubic.Y1, glyph.Contours.Segments);
                cubic.Y2 = AlignY(cubic, cubic.Y2);
                cubic.X2 = AlignX(cubic, cubic.X2, cubic.Y2, glyph.Contours.Segments);
                cubic.Y3 = AlignY(cubic, cubic.Y3);
                cubic.X3 = AlignX(cubic, cubic.X3, cubic.Y3, glyph.Contours.Segments);
                continue;
            }

            CloseContourSegment close = segment as CloseContourSegment;
            if (close != null)
            {
                close.Y = AlignY(close, close.Y);
                close.X = AlignX(close, close.X, close.Y, glyph.Contours.Segments);
            }
        }
    }

    /// <summary>
    /// The first Edge in the point's Location that contains x decides the result through its Map.
    /// With AlignNeighbours on, an x outside an edge can instead move by that edge's Delta together
    /// with a partner: another Point2D, ArcSegment or CloseContourSegment at the same y within
    /// Epsilon, on the opposite side of the edge and at the same distance from it. For example,
    /// with Start 100 and Width 20, x = 90 lies 10 before the edge and a partner at 130 lies 10
    /// after it, so both shift by Delta. Cubic segments are never partners.
    /// </summary>
    private double AlignX(ICloneablePoint point, double x, double y, SegmentList segments)
    {
        foreach (IBaseRange range in point.Location)
        {
            Edge edge = range as Edge;
            if (edge == null)
                continue;

            if (edge.Contains(x))
                return edge.Map(x);

            if (!GeometryOptions.Instance.AlignNeighbours)
                continue;

            double distance;
            bool before;
            MeasureDistance(edge, x, out distance, out before);

            foreach (ICloneablePoint other in segments)
            {
                // This is a reference comparison, so a point is never its own partner.
                if (other == point)
                    continue;

                double otherDistance;
                bool otherBefore;

                Point2D otherPoint = other as Point2D;
                if (otherPoint != null)
                {
                    if (!Tolerance.IsClose(y, otherPoint.Y, GeometryOptions.Instance.Epsilon))
                        continue;
                    MeasureDistance(edge, otherPoint.X, out otherDistance, out otherBefore);
                    if (before == otherBefore)
                        continue;
                    if (!Tolerance.IsClose(Math.Abs(distance), Math.Abs(otherDistance), GeometryOptions.Instance.Epsilon))
                        continue;
                    // The partner is moved in place, and the first partner found ends the search,
                    // so later edges are not tried.
                    otherPoint.X = otherPoint.X + edge.Delta;
                    return x + edge.Delta;
                }

                ArcSegment otherArc = other as ArcSegment;
                if (otherArc != null)
                {
                    if (!Tolerance.IsClose(y, otherArc.Y, GeometryOptions.Instance.Epsilon))
                        continue;
                    MeasureDistance(edge, otherArc.X, out otherDistance, out otherBefore);
                    if (before == otherBefore)
                        continue;
                    if (!Tolerance.IsClose(Math.Abs(distance), Math.Abs(otherDistance), GeometryOptions.Instance.Epsilon))
                        continue;
                    otherArc.X = otherArc.X + edge.Delta;
                    return x + edge.Delta;
                }

                CloseContourSegment otherClose = other as CloseContourSegment;
                if (otherClose != null)
                {
                    if (!Tolerance.IsClose(y, otherClose.Y, GeometryOptions.Instance.Epsilon))
                        continue;
                    MeasureDistance(edge, otherClose.X, out otherDistance, out otherBefore);
                    if (before == otherBefore)
                        continue;
                    if (!Tolerance.IsClose(Math.Abs(distance), Math.Abs(otherDistance), GeometryOptions.Instance.Epsilon))
                        continue;
                    otherClose.X = otherClose.X + edge.Delta;
                    return x + edge.Delta;
                }
            }
        }
        return x;
    }

    /// <summary>
    /// distance is positive before the edge (Start - value). Otherwise it is value minus the edge
    /// end Start + Width, which is negative for a value inside the span when Width is positive.
    /// Callers compare only absolute values.
    /// </summary>
    private void MeasureDistance(Edge edge, double value, out double distance, out bool before)
    {
        before = false;
        if (value < edge.Start)
        {
            before = true;
            distance = edge.Start - value;
            return;
        }
        distance = value - (edge.Start + edge.Width);
    }

    /// <summary>
    /// Only CurveItem ranges are used for y, just as only Edge ranges are used for x. The first
    /// range containing y wins; otherwise y is returned unchanged.
    /// </summary>
    private double AlignY(ICloneablePoint point, double y)
    {
        foreach (IBaseRange range in point.Location)
        {
            CurveItem item = range as CurveItem;
            if (item == null)
                continue;
            if (item.Contains(y))
                return item.Map(y);
        }
        return y;
    }

    /// <summary>
    /// Snaps each range of the part to the pixel grid, writing NewStart and Delta, and also
    /// NewWidth when SnapWidths is set. Edge and CurveItem ranges follow the same rules.
    /// </summary>
    private void SnapPart(ContentPart2 part, DrawSurface surface)
    {
        int code = glyph.Code;
        double pixelsPerEm = surface.PixelsPerEm;
        // Glyph units per pixel: code 1000 at 20 pixels per em gives 50.
        double unit = code / pixelsPerEm;

        foreach (IBaseRange range in part)
        {
            CurveItem curve = range as CurveItem;
            if (curve != null)
            {
                double start = curve.Start * pixelsPerEm / code;
                double roundedStart = Math.Round(start);
                double end = (curve.Start + curve.NewWidth) * pixelsPerEm / code;
                double roundedEnd = Math.Round(end);
                double offset = GeometryOptions.Instance.SnapOffset;
                bool snappedStart;

                // Snaps whichever boundary lies nearer a whole pixel, and a tie snaps the end.
                // With unit 50, Start 105 and NewWidth 60, the start is at 2.1 pixels (off by 0.1)
                // and the end at 3.3 (off by 0.3). The start therefore goes to pixel 2, NewStart
                // becomes 100 plus the offset, and Delta becomes NewStart - 105.
                if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd))
                {
                    // The offset always points into the range: forward from a snapped start when
                    // the width is positive, and backward when the width is negative.
                    if (curve.NewWidth < 0d)
                        offset = -offset;
                    curve.NewStart = code * roundedStart / pixelsPerEm + offset;
                    curve.Delta = curve.NewStart - curve.Start;
                    snappedStart = true;
                }
                else
                {
                    if (curve.NewWidth > 0d)
                        offset = -offset;
                    // The start is placed so that NewStart + NewWidth falls on the snapped end
                    // pixel, before the offset is applied.
                    curve.NewStart = code * roundedEnd / pixelsPerEm - curve.NewWidth + offset;
                    curve.Delta = curve.NewStart - curve.Start;
                    snappedStart = false;
                }

                if (!GeometryOptions.Instance.SnapWidths)
                    continue;
                // A width is only snapped if it is longer than one pixel and rounds down by less
                // than half a pixel. With a unit of 50, a width of 110 becomes 2 pixels (remainder
                // 10), but a width of 130 is left alone (remainder 30). A negative width is counted
                // by its size and gets its sign back below.
                if (!(Math.Abs(curve.Width) > unit))
                    continue;
                int pixels = (int)(Math.Abs(curve.Width) / unit);
                if (pixels <= 0)
                    continue;
                if (!(Math.Abs(curve.Width) - pixels * unit < unit / 2d))
                    continue;

                curve.NewWidth = pixels * unit - GeometryOptions.Instance.Epsilon;
                if (curve.Width < 0d)
                    curve.NewWidth = -curve.NewWidth;
                // When the start was snapped, it stays put and the width shrinks at the end.
                if (snappedStart)
                    continue;

                // When the end was snapped, NewStart moves by the amount the width shrank. This
                // keeps start plus the new width at the snapped end when NewWidth equalled Width
                // beforehand; a Width of 110 becoming 100 - Epsilon moves NewStart by 10 +
                // Epsilon.
                double difference = Math.Abs(curve.Width - curve.NewWidth);
                curve.NewStart = curve.NewStart + (curve.Width > 0d ? difference : -difference);
                continue;
            }

            // Edges are snapped exactly like the curve items above, with the same nearer-boundary
            // choice, offset direction and width rules.
            Edge edge = range as Edge;
            if (edge == null)
                continue;

            double edgeStart = edge.Start * pixelsPerEm / code;
            double roundedEdgeStart = Math.Round(edgeStart);
            double edgeEnd = (edge.Start + edge.NewWidth) * pixelsPerEm / code;
            double roundedEdgeEnd = Math.Round(edgeEnd);
            double edgeOffset = GeometryOptions.Instance.SnapOffset;
            bool edgeSnappedStart;

            if (Math.Abs(edgeStart - roundedEdgeStart) < Math.Abs(edgeEnd - roundedEdgeEnd))
            {
                if (edge.NewWidth < 0d)
                    edgeOffset = -edgeOffset;
                edge.NewStart = code * roundedEdgeStart / pixelsPerEm + edgeOffset;
                edge.Delta = edge.NewStart - edge.Start;
                edgeSnappedStart = true;
            }
            else
            {
                if (edge.NewWidth > 0d)
                    edgeOffset = -edgeOffset;
                edge.NewStart = code * roundedEdgeEnd / pixelsPerEm - edge.NewWidth + edgeOffset;
                edge.Delta = edge.NewStart - edge.Start;
                edgeSnappedStart = false;
            }

            if (!GeometryOptions.Instance.SnapWidths)
                continue;
            if (!(Math.Abs(edge.Width) > unit))
                continue;
            int edgePixels = (int)(Math.Abs(edge.Width) / unit);
            if (edgePixels <= 0)
                continue;
            if (!(Math.Abs(edge.Width) - edgePixels * unit < unit / 2d))
                continue;

            edge.NewWidth = edgePixels * unit - GeometryOptions.Instance.Epsilon;
            if (edge.Width < 0d)
                edge.NewWidth = -edge.NewWidth;
            if (edgeSnappedStart)
                continue;

            double edgeDifference = Math.Abs(edge.Width - edge.NewWidth);
            // As for curve items, this keeps the snapped end in place after the width shrinks.
            edge.NewStart = edge.NewStart + (edge.Width > 0d ? edgeDifference : -edgeDifference);
        }
    }
}
