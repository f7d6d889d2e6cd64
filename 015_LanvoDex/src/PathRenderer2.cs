/*
 * Rasterizes a glyph outline into a PixelCanvas. Render sets the canvas origin and advance from
 * the GlyphState bounds. When hinting is on and metrics exist, FitBox fits each BoundingBox's
 * nodes to the pixel grid, and SnapSegments then moves segment points in place using their Bounds.
 * Tracing walks the segments with a current point, samples lines at a fixed step and curves at a
 * fixed count of parameter values, and sets at most one pixel per sample based on where it falls
 * inside its pixel and the direction of travel. Flags, steps and tolerances are read from
 * Services.Current() at each use.
 */
using System;
internal class PathRenderer2 {
    /// <summary>
    /// The glyph whose bounds, metrics and segments are read; hinting writes moved points back into
    /// its segments, so a second Render starts from already moved points.
    /// </summary>
    private GlyphState state;
    /// <summary>
    /// dpi and pointSize go to the PixelCanvas constructor and, in ToUnits, form the factor
    /// pointSize * dpi / 72.
    /// </summary>
    private int dpi;
    private double pointSize;
    public PathRenderer2(GlyphState glyphState, int resolution, double size) {
        state = glyphState;
        dpi = resolution;
        pointSize = size;
    }
    public PixelCanvas Render() {
        PixelCanvas canvas = new PixelCanvas(dpi, pointSize);
        int rank = state.Rank();
        double scale = canvas.Scale();
        // Outline coordinates are divided by Rank after scaling, so canvas pixel = coordinate *
        // Scale / Rank; the origin is floored like the traced samples.
        canvas.SetOriginX((int)Math.Floor(state.MinX() * scale / rank));
        canvas.SetOriginY((int)Math.Floor(state.MinY() * scale / rank));
        // The product is truncated to int before the integer division by rank, so the advance is
        // cut toward zero twice: Spacing 1000, Scale 2.5 and Rank 1000 give 2500 / 1000 = 2.
        canvas.SetAdvance((int)(state.Spacing() * scale) / rank);
        // Hinting runs before tracing because it moves segment points in place, and SnapSegments
        // only runs when at least one metric box exists.
        if (Services.Current().UseHinting()) {
            if (state.Metrics().Count > 0) {
                foreach (BoundingBox box in state.Metrics()) {
                    FitBox(box, canvas);
                }
                SnapSegments(state.Items().Segments());
            }
        }
        // Tracing reads the segments after hinting, so with both flags on it draws the snapped and
        // aligned points.
        if (Services.Current().UseOutlineTrace()) {
            TraceOutline(state.Items(), canvas, rank, scale);
        }
        return canvas;
    }
    /// <summary>
    /// Uses pointSize * dpi / 72 rather than the canvas Scale, then truncates toward zero: 12 pt at
    /// 72 dpi gives factor 12, so 1000 at Rank 1000 becomes 12.
    /// </summary>
    public double ToUnits(double value) {
        double factor = pointSize * dpi / 72.0;
        return (int)(value * factor / state.Rank());
    }
    /// <summary>
    /// Walks the segments with a current point that starts at (0, 0). ArcSegment2 only moves that
    /// point, line and close segments draw a straight run from it, and cubic curves use it as their
    /// first control point; each drawing segment leaves its end as the new current point. Segments
    /// of any other type are skipped and leave the point unchanged.
    /// </summary>
    private void TraceOutline(ContourShape contour, PixelCanvas canvas, int rank, double scale) {
        double lastX = 0;
        double lastY = 0;
        foreach (IPathSegment segment in contour.Segments()) {
            ArcSegment2 start = segment as ArcSegment2;
            if (start != null) {
                lastX = start.X();
                lastY = start.Y();
            }
            LinearSegment line = segment as LinearSegment;
            if (line != null) {
                TraceLine(canvas, scale, rank, lastX, lastY, line.X(), line.Y());
                lastX = line.X();
                lastY = line.Y();
            }
            CloseSegment close = segment as CloseSegment;
            if (close != null) {
                TraceLine(canvas, scale, rank, lastX, lastY, close.X(), close.Y());
                lastX = close.X();
                lastY = close.Y();
            }
            CubicCurveSegment curve = segment as CubicCurveSegment;
            if (curve != null) {
                TraceCubicCurve(canvas, scale, rank, lastX, lastY, curve.X1(), curve.Y1(), curve.X2(), curve.Y2(), curve.X3(), curve.Y3());
                lastX = curve.X3();
                lastY = curve.Y3();
            }
        }
    }
    private void TraceLine(PixelCanvas canvas, double scale, int rank, double x1, double y1, double x2, double y2) {
        double lastX = 0;
        double lastY = 0;
        int count = 0;
        // Steps along the axis that changes more; a steep or vertical line falls to the y loop, and
        // a line with equal ends yields one sample and plots nothing.
        if (x1 != x2 && Math.Abs(x2 - x1) >= Math.Abs(y2 - y1)) {
            // The step sign follows the direction of travel and the loop stops once x passes x2,
            // so when the step does not divide the run the last sample falls short of x2.
            for (double x = x1; x2 > x1 ? x <= x2 : x >= x2; x += (x2 > x1) ? Services.Current().LineStep() : -Services.Current().LineStep()) {
                double y = (y2 - y1) * ((x - x1) / (x2 - x1)) + y1;
                // The first two samples are never plotted; later ones compare with the previous
                // sample for direction. With x1 = 0, x2 = 10 and step 1, samples 0 to 10 are made
                // and x = 2 to 10 are plotted.
                if (count > 1) {
                    PlotLinePoint(canvas, scale, rank, x, y, (x > lastX), (y > lastY));
                }
                lastX = x;
                lastY = y;
                count++;
            }
            return;
        }
        for (double y = y1; y2 > y1 ? y <= y2 : y >= y2; y += (y2 > y1) ? Services.Current().LineStep() : -Services.Current().LineStep()) {
            // Equal y values only reach here when the x values are equal too, so x1 is used
            // instead of dividing by zero.
            double x = y1 != y2 ? (x2 - x1) * ((y - y1) / (y2 - y1)) + x1 : x1;
            if (count > 1) {
                PlotLinePoint(canvas, scale, rank, x, y, (x > lastX), (y > lastY));
            }
            lastX = x;
            lastY = y;
            count++;
        }
    }
    /// <summary>
    /// Evaluates the cubic Bezier with control points (x0, y0) to (x3, y3) in power form a t^3 + b
    /// t^2 + c t + p0, where c = 3(p1 - p0), b = 3(p2 - p1) - c and a = p3 - p0 - c - b, which
    /// expands to the usual Bernstein form.
    /// </summary>
    public void TraceCubicCurve(PixelCanvas canvas, double scale, int rank, double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3) {
        double lastX = 0;
        double lastY = 0;
        double cx = 3 * (x1 - x0);
        double cy = 3 * (y1 - y0);
        double bx = 3 * (x2 - x1) - cx;
        double by = 3 * (y2 - y1) - cy;
        double ax = x3 - x0 - cx - bx;
        double ay = y3 - y0 - cy - by;
        int steps = (int)Services.Current().CurveSteps();
        // delta spreads t from 0 to exactly 1 over steps samples: with 5 steps, t = 0, 0.25, 0.5,
        // 0.75 and 1.
        double delta = 1.0 / (steps - 1.0);
        for (int step = 0; step < steps; step++) {
            double t = step * delta;
            double x = ax * Math.Pow(t, 3) + bx * Math.Pow(t, 2) + cx * t + x0;
            double y = ay * Math.Pow(t, 3) + by * Math.Pow(t, 2) + cy * t + y0;
            // As with lines, the first two samples are not plotted, so with 5 steps only t = 0.5,
            // 0.75 and 1 are drawn.
            if (step > 1) {
                PlotCurvePoint(canvas, scale, rank, x, y, (x > lastX), (y > lastY));
            }
            lastX = x;
            lastY = y;
        }
    }
    /// <summary>
    /// Sets the pixel holding the sample only when the sample's position inside it lies in a window
    /// chosen by the direction of travel; UsePixelSnap swaps each window with the one for the
    /// opposite direction.
    /// </summary>
    private void PlotLinePoint(PixelCanvas canvas, double scale, int rank, double x, double y, bool increasingX, bool increasingY) {
        if (Services.Current().UsePixelSnap()) {
            increasingX = !increasingX;
            increasingY = !increasingY;
        }
        double pixelX = x * scale / rank;
        double pixelY = y * scale / rank;
        // Fraction is the position inside the pixel; flooring keeps it in [0, 1) for negative
        // coordinates too.
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);
        // For rising x and y the sample needs fractionX above 0.2 and fractionY below 0.5: pixel
        // position (3.25, 7.4) sets (3, 7), while (3.1, 7.4) sets nothing.
        if (increasingY) {
            if (increasingX) {
                if (fractionX > 0.2 && fractionY < 0.5) {
                    canvas.SetPixel((int)pixelX, (int)pixelY);
                }
            } else if (fractionX > 0.3 && fractionY > 0.5) {
                canvas.SetPixel((int)pixelX, (int)pixelY);
            }
        } else if (increasingX) {
            if (fractionX < 0.7 && fractionY < 0.5) {
                canvas.SetPixel((int)pixelX, (int)pixelY);
            }
        } else if (fractionX < 0.9 && fractionY > 0.5) {
            canvas.SetPixel((int)pixelX, (int)pixelY);
        }
    }
    /// <summary>
    /// Same direction windows as PlotLinePoint with the curve's own limits: rising x and y needs
    /// fractionY below 0.3 instead of 0.5, falling x with rising y needs fractionX above 0.5
    /// instead of 0.3, and falling x and y needs fractionX below 0.6 instead of 0.9.
    /// </summary>
    private void PlotCurvePoint(PixelCanvas canvas, double scale, int rank, double x, double y, bool increasingX, bool increasingY) {
        if (Services.Current().UsePixelSnap()) {
            increasingX = !increasingX;
            increasingY = !increasingY;
        }
        double pixelX = x * scale / rank;
        double pixelY = y * scale / rank;
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);
        if (increasingY) {
            if (increasingX) {
                if (fractionX > 0.2 && fractionY < 0.3) {
                    canvas.SetPixel((int)pixelX, (int)pixelY);
                }
            } else if (fractionX > 0.5 && fractionY > 0.5) {
                canvas.SetPixel((int)pixelX, (int)pixelY);
            }
        } else if (increasingX) {
            if (fractionX < 0.7 && fractionY < 0.5) {
                canvas.SetPixel((int)pixelX, (int)pixelY);
            }
        } else if (fractionX < 0.6 && fractionY > 0.5) {
            canvas.SetPixel((int)pixelX, (int)pixelY);
        }
    }
    /// <summary>
    /// Moves each point of every segment that has Bounds: Y goes through SnapCoordinate first and X
    /// is then aligned using the snapped Y. Segments are handled in list order, so partners earlier
    /// in the list already have snapped Y values and later ones still have their original Y.
    /// Segments without Bounds keep their points.
    /// </summary>
    private void SnapSegments(SegmentList segments) {
        foreach (IPathSegment segment in segments) {
            if (segment.Bounds() == null) {
                continue;
            }
            ArcSegment2 arc = segment as ArcSegment2;
            if (arc != null) {
                arc.SetY(SnapCoordinate(arc, arc.Y()));
                // AlignStem searches state.Items().Segments(), which is the same list Render
                // passes in, so partners come from the whole outline.
                arc.SetX(AlignStem(arc, arc.X(), arc.Y(), state.Items().Segments()));
                continue;
            }
            LinearSegment line = segment as LinearSegment;
            if (line != null) {
                line.SetY(SnapCoordinate(line, line.Y()));
                line.SetX(AlignStem(line, line.X(), line.Y(), state.Items().Segments()));
                continue;
            }
            CubicCurveSegment curve = segment as CubicCurveSegment;
            if (curve != null) {
                curve.SetY1(SnapCoordinate(curve, curve.Y1()));
                curve.SetX1(AlignStem(curve, curve.X1(), curve.Y1(), state.Items().Segments()));
                curve.SetY2(SnapCoordinate(curve, curve.Y2()));
                curve.SetX2(AlignStem(curve, curve.X2(), curve.Y2(), state.Items().Segments()));
                curve.SetY3(SnapCoordinate(curve, curve.Y3()));
                curve.SetX3(AlignStem(curve, curve.X3(), curve.Y3(), state.Items().Segments()));
                continue;
            }
            CloseSegment close = segment as CloseSegment;
            if (close != null) {
                close.SetY(SnapCoordinate(close, close.Y()));
                close.SetX(AlignStem(close, close.X(), close.Y(), state.Items().Segments()));
            }
        }
    }
    /// <summary>
    /// Returns the new X for a point and may move one partner point too. The first Anchor in Bounds
    /// that contains x maps it directly. Otherwise, with AlignStems on, it looks for another line,
    /// arc or close point at nearly the same y, on the opposite side of that anchor at nearly the
    /// same distance; both are moved by the anchor's Shift and the search stops. Curve points are
    /// never partners, and with no match x comes back unchanged.
    /// </summary>
    private double AlignStem(IPathSegment segment, double x, double y, SegmentList segments) {
        foreach (ChildNode node in segment.Bounds()) {
            Anchor anchor = node as Anchor;
            if (anchor == null) {
                continue;
            }
            if (anchor.Contains(x)) {
                return anchor.Map(x);
            }
            if (!Services.Current().AlignStems()) {
                continue;
            }
            double distance;
            bool before;
            Measure(anchor, x, out distance, out before);
            // Example: an anchor with Start 100 and Extent 20 spans 100 to 120; x = 90 is before
            // at distance 10, and a point at 130 on the same height is after at distance 10, so
            // both move by Shift.
            foreach (IPathSegment other in segments) {
                // Compared as object references so a segment never pairs with itself, whatever
                // equality operators its type defines.
                if ((object)other == (object)segment) {
                    continue;
                }
                double otherDistance;
                bool otherBefore;
                ArcSegment2 arc = other as ArcSegment2;
                if (arc != null) {
                    if (Numeric2.NearlyEqual(y, arc.Y(), Services.Current().Tolerance())) {
                        Measure(anchor, arc.X(), out otherDistance, out otherBefore);
                        if (before != otherBefore && Numeric2.NearlyEqual(Math.Abs(distance), Math.Abs(otherDistance), Services.Current().Tolerance())) {
                            // The partner's X is written directly; if it comes later in the list,
                            // SnapSegments aligns this already shifted value again.
                            arc.SetX(arc.X() + anchor.Shift());
                            return x + anchor.Shift();
                        }
                    }
                    continue;
                }
                LinearSegment line = other as LinearSegment;
                if (line != null) {
                    if (Numeric2.NearlyEqual(y, line.Y(), Services.Current().Tolerance())) {
                        Measure(anchor, line.X(), out otherDistance, out otherBefore);
                        if (before != otherBefore && Numeric2.NearlyEqual(Math.Abs(distance), Math.Abs(otherDistance), Services.Current().Tolerance())) {
                            line.SetX(line.X() + anchor.Shift());
                            return x + anchor.Shift();
                        }
                    }
                    continue;
                }
                CloseSegment close = other as CloseSegment;
                if (close != null) {
                    if (Numeric2.NearlyEqual(y, close.Y(), Services.Current().Tolerance())) {
                        Measure(anchor, close.X(), out otherDistance, out otherBefore);
                        if (before != otherBefore && Numeric2.NearlyEqual(Math.Abs(distance), Math.Abs(otherDistance), Services.Current().Tolerance())) {
                            close.SetX(close.X() + anchor.Shift());
                            return x + anchor.Shift();
                        }
                    }
                }
            }
        }
        return x;
    }
    /// <summary>
    /// Gap from value to the range Start to Start + Extent: below Start it reports before with a
    /// positive distance, otherwise value minus the far end. Start 100, Extent 20: 90 gives before
    /// and 10, 130 gives after and 10, 110 gives after and -10.
    /// </summary>
    private void Measure(Anchor anchor, double value, out double distance, out bool before) {
        before = false;
        if (value < anchor.Start()) {
            before = true;
            distance = anchor.Start() - value;
            return;
        }
        distance = value - (anchor.Start() + anchor.Extent());
    }
    /// <summary>
    /// The first BoundedSegment in Bounds that contains the value decides its mapping, so order
    /// matters when ranges overlap; Anchor nodes are ignored and values outside every range return
    /// unchanged.
    /// </summary>
    private double SnapCoordinate(IPathSegment segment, double value) {
        foreach (ChildNode node in segment.Bounds()) {
            BoundedSegment bounded = node as BoundedSegment;
            if (bounded != null && bounded.Contains(value)) {
                return bounded.Map(value);
            }
        }
        return value;
    }
    /// <summary>
    /// Fits each node of the box to the pixel grid in place. unit is one pixel in outline units:
    /// Rank 1000 and Scale 10 give 100. For each BoundedSegment or Anchor, the edge lying closer to
    /// a pixel boundary is rounded, the shift is set so that edge lands there, and PixelBias is
    /// added with a sign taken from the width's sign. Other node types are skipped.
    /// </summary>
    private void FitBox(BoundingBox box, PixelCanvas canvas) {
        int rank = state.Rank();
        double scale = canvas.Scale();
        double unit = rank / scale;
        foreach (ChildNode node in box) {
            BoundedSegment segment = node as BoundedSegment;
            if (segment != null) {
                double start = segment.Start() * scale / rank;
                double roundedStart = Math.Round(start);
                double end = (segment.Start() + segment.Width()) * scale / rank;
                double roundedEnd = Math.Round(end);
                double bias = Services.Current().PixelBias();
                bool startFitted;
                // Start 1230 and Width 250 at unit 100 give 12.3 and 14.8; 0.3 is not below 0.2,
                // so the end is fitted: shift = 1500 - 250 = 1250, minus the bias since the width
                // is positive. Equal distances also fit the end.
                if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd)) {
                    if (segment.Width() < 0) {
                        bias = -bias;
                    }
                    segment.SetShift(rank * roundedStart / scale + bias);
                    segment.SetWidth(segment.End() - segment.Start());
                    startFitted = true;
                } else {
                    if (segment.Width() > 0) {
                        bias = -bias;
                    }
                    segment.SetShift(rank * roundedEnd / scale - segment.Width() + bias);
                    segment.SetWidth(segment.End() - segment.Start());
                    startFitted = false;
                }
                // Stem adjustment only runs for nodes whose extent is more than one pixel.
                if (!Services.Current().AdjustStemWidths() || !(Math.Abs(segment.Extent()) > unit)) {
                    continue;
                }
                // cells is the count of whole pixels; the extent shrinks only when the remainder
                // is under half a pixel: at unit 100, extent 230 becomes 200 minus Tolerance,
                // while 280 is left alone.
                int cells = (int)(Math.Abs(segment.Extent()) / unit);
                if (cells <= 0 || !(Math.Abs(segment.Extent()) - cells * unit < unit / 2)) {
                    continue;
                }
                segment.SetExtent(cells * unit - Services.Current().Tolerance());
                // The new extent is negative only when Tolerance exceeds cells * unit; then the
                // negated Width is used instead.
                if (segment.Extent() < 0) {
                    segment.SetExtent(-segment.Width());
                }
                // When the end was fitted, the shift is recomputed from End, moved by the gap
                // between the new extent and the width, with the extent's sign.
                if (!startFitted) {
                    double excess = Math.Abs(segment.Extent() - segment.Width());
                    segment.SetShift(segment.End() + (segment.Extent() > 0 ? excess : -excess));
                }
                continue;
            }
            // Anchors repeat the fitting and stem-width steps of bounded segments; a
            // BoundedSegment node never reaches here because its branch ends with continue.
            Anchor anchor = node as Anchor;
            if (anchor == null) {
                continue;
            }
            double low = anchor.Start() * scale / rank;
            double roundedLow = Math.Round(low);
            double high = (anchor.Start() + anchor.Width()) * scale / rank;
            double roundedHigh = Math.Round(high);
            double offset = Services.Current().PixelBias();
            bool lowFitted;
            if (Math.Abs(low - roundedLow) < Math.Abs(high - roundedHigh)) {
                if (anchor.Width() < 0) {
                    offset = -offset;
                }
                anchor.SetShift(rank * roundedLow / scale + offset);
                anchor.SetWidth(anchor.End() - anchor.Start());
                lowFitted = true;
            } else {
                if (anchor.Width() > 0) {
                    offset = -offset;
                }
                anchor.SetShift(rank * roundedHigh / scale - anchor.Width() + offset);
                anchor.SetWidth(anchor.End() - anchor.Start());
                lowFitted = false;
            }
            if (!Services.Current().AdjustStemWidths() || !(Math.Abs(anchor.Extent()) > unit)) {
                continue;
            }
            int anchorCells = (int)(Math.Abs(anchor.Extent()) / unit);
            if (anchorCells <= 0 || !(Math.Abs(anchor.Extent()) - anchorCells * unit < unit / 2)) {
                continue;
            }
            anchor.SetExtent(anchorCells * unit - Services.Current().Tolerance());
            if (anchor.Extent() < 0) {
                anchor.SetExtent(-anchor.Width());
            }
            if (!lowFitted) {
                double anchorExcess = Math.Abs(anchor.Extent() - anchor.Width());
                anchor.SetShift(anchor.End() + (anchor.Extent() > 0 ? anchorExcess : -anchorExcess));
            }
        }
    }
}
