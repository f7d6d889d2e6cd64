/*
 * Rasterizes one glyph into a GlyphBitmap. RenderPage sizes the bitmap, sets its cursor and line
 * width from the glyph's metrics, and optionally runs two passes: AdjustHints moves each hint
 * entry onto whole pixels, then SnapOutline pulls the outline points into those entries. The
 * outline is drawn only in verbose mode: DrawOutline walks the segments, and DrawLine and
 * DrawCubicBezier sample them in font units. PlotLinePixel and PlotCurvePixel then convert each
 * sample to pixels and decide whether to set it. Every tunable value is read from the
 * SolverSettings singleton on each use, so a changed setting affects the next sample.
 */
using System;

internal class GlyphRasterizer {
    private Glyph glyph;
    private int dpi;
    private double pointSize;

    public GlyphRasterizer(Glyph glyph, int dpi, double pointSize) {
        this.glyph = glyph;
        this.dpi = dpi;
        this.pointSize = pointSize;
    }

    public GlyphBitmap RenderPage() {
        GlyphBitmap bitmap = new GlyphBitmap(this.dpi, this.pointSize);
        // The value from Flags() is used throughout as the units-per-em divisor, so font units
        // times pixelsPerEm divided by it gives pixels.
        int unitsPerEm = this.glyph.Flags();
        double pixelsPerEm = bitmap.PixelWidth2();
        // Font units are converted to pixels. The cursor is floored like the traced samples; for
        // the line width the product is cast to int before the integer division, so it truncates
        // toward zero.
        bitmap.CursorX2((int)Math.Floor(this.glyph.MinX() * pixelsPerEm / unitsPerEm));
        bitmap.CursorY2((int)Math.Floor(this.glyph.MinY() * pixelsPerEm / unitsPerEm));
        // Example: Advance 600, pixelsPerEm 12 and unitsPerEm 1000 give (int)7200 / 1000 = 7.
        bitmap.LineWidth2((int)(this.glyph.Advance() * pixelsPerEm) / unitsPerEm);
        // Hints are adjusted before the outline is snapped, so the snapping pass sees the adjusted
        // entries. Both passes run only when the cache setting is on and the glyph has at least
        // one metrics collection.
        if (SolverSettings.GetInstance().GetUseCache() && this.glyph.Metrics().Count > 0) {
            foreach (TokenRuleCollection hints in this.glyph.Metrics()) {
                this.AdjustHints(hints, bitmap);
            }
            this.SnapOutline(this.glyph.Contours().Storage());
        }
        // Without verbose mode the returned bitmap carries only the cursor and line width and has
        // no pixels drawn.
        if (SolverSettings.GetInstance().GetVerbose()) {
            this.DrawOutline(this.glyph.Contours(), bitmap, unitsPerEm, pixelsPerEm);
        }
        return bitmap;
    }

    /// <summary>
    /// Converts font units to whole pixels: scale is pixels per em (points times dpi over 72), and
    /// the int cast truncates toward zero before the value is returned as a double. Example: 12 pt
    /// at 96 dpi gives 16, so a value of 500 with unitsPerEm 1000 gives 8.
    /// </summary>
    public double ToPixels(double value) {
        double scale = (this.pointSize * ((double)this.dpi)) / 72.0;
        return (int)((value * scale) / ((double)this.glyph.Flags()));
    }

    private void DrawOutline(Outline outline, GlyphBitmap bitmap, int unitsPerEm, double pixelsPerEm) {
        // The pen position is kept in font units and starts at the origin, so a drawing segment
        // that comes before any MovablePoint is drawn from (0, 0).
        double x = 0.0;
        double y = 0.0;
        foreach (ICloneableSink segment in outline.Storage()) {
            // A MovablePoint only moves the pen. Vertex and LinePoint draw a straight line from
            // the pen, and AffineMatrix is drawn as a cubic; each of these then leaves the pen at
            // its end point.
            MovablePoint start = segment as MovablePoint;
            if (start != null) {
                x = start.X();
                y = start.Y();
            }
            Vertex vertex = segment as Vertex;
            if (vertex != null) {
                this.DrawLine(bitmap, pixelsPerEm, unitsPerEm, x, y, vertex.X(), vertex.Y());
                x = vertex.X();
                y = vertex.Y();
            }
            LinePoint linePoint = segment as LinePoint;
            if (linePoint != null) {
                this.DrawLine(bitmap, pixelsPerEm, unitsPerEm, x, y, linePoint.X(), linePoint.Y());
                x = linePoint.X();
                y = linePoint.Y();
            }
            AffineMatrix curve = segment as AffineMatrix;
            if (curve != null) {
                // M11/M12 and M21/M22 serve as the two control points and Dx/Dy as the end point.
                this.DrawCubicBezier(bitmap, pixelsPerEm, unitsPerEm, x, y, curve.M11(), curve.M12(), curve.M21(), curve.M22(), curve.Dx(), curve.Dy());
                x = curve.Dx();
                y = curve.Dy();
            }
        }
    }

    private void DrawLine(GlyphBitmap bitmap, double pixelsPerEm, int unitsPerEm, double x0, double y0, double x1, double y1) {
        double prevX = 0.0;
        double prevY = 0.0;
        int count = 0;
        // Lines are stepped along x unless they change more along y or are vertical, so a steep
        // line gets as many samples as its height needs. The step size comes from the weight
        // setting, which must be positive or the loop never ends.
        if (x0 != x1 && Math.Abs(x1 - x0) >= Math.Abs(y1 - y0)) {
            for (double x = x0; (x1 > x0) ? (x <= x1) : (x >= x1); x += (x1 > x0) ? SolverSettings.GetInstance().GetWeight() : -SolverSettings.GetInstance().GetWeight()) {
                // Linear interpolation on x. The divisor x1 - x0 is never zero here because this
                // branch requires x0 != x1.
                double y = ((y1 - y0) * ((x - x0) / (x1 - x0))) + y0;
                // A sample is plotted only once earlier samples exist, since the direction flags
                // compare it with the previous sample.
                if (count > 1) {
                    this.PlotLinePixel(bitmap, pixelsPerEm, unitsPerEm, x, y, x > prevX, y > prevY);
                }
                prevX = x;
                prevY = y;
                count++;
            }
        }
        else {
            for (double y = y0; (y1 > y0) ? (y <= y1) : (y >= y1); y += (y1 > y0) ? SolverSettings.GetInstance().GetWeight() : -SolverSettings.GetInstance().GetWeight()) {
                // When x0 == x1 the x stays fixed, which avoids dividing by zero. Otherwise |y1 -
                // y0| exceeds |x1 - x0|, so y1 - y0 is nonzero. A single-point line (both ends
                // equal) runs this loop exactly once.
                double x = (x0 != x1) ? ((x1 - x0) * ((y - y0) / (y1 - y0))) + x0 : x0;
                if (count > 1) {
                    this.PlotLinePixel(bitmap, pixelsPerEm, unitsPerEm, x, y, x > prevX, y > prevY);
                }
                prevX = x;
                prevY = y;
                count++;
            }
        }
    }

    /// <summary>
    /// Evaluates the cubic in power form a·t³ + b·t² + c·t + p0, using coefficients derived from
    /// the four control points. Example for x: 0, 0, 100, 100 gives cx = 0, bx = 300 and ax = -200,
    /// so t = 0.5 yields -25 + 75 = 50.
    /// </summary>
    public void DrawCubicBezier(GlyphBitmap bitmap, double pixelsPerEm, int unitsPerEm, double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3) {
        double prevX = 0.0;
        double prevY = 0.0;
        double cx = 3.0 * (x1 - x0);
        double cy = 3.0 * (y1 - y0);
        double bx = (3.0 * (x2 - x1)) - cx;
        double by = (3.0 * (y2 - y1)) - cy;
        double ax = x3 - x0 - cx - bx;
        double ay = y3 - y0 - cy - by;
        int steps = (int)SolverSettings.GetInstance().GetLimit();
        // The increment spreads steps samples evenly over t from 0 to 1 inclusive. For example, 5
        // steps give t = 0, 0.25, 0.5, 0.75 and 1.
        double increment = 1.0 / (steps - 1.0);
        for (int i = 0; i < steps; i++) {
            double t = i * increment;
            double x = (ax * Math.Pow(t, 3.0)) + (bx * Math.Pow(t, 2.0)) + (cx * t) + x0;
            double y = (ay * Math.Pow(t, 3.0)) + (by * Math.Pow(t, 2.0)) + (cy * t) + y0;
            // Plotting starts at the third sample (i == 2), after a previous sample exists to give
            // the direction of travel.
            if (i > 1) {
                this.PlotCurvePixel(bitmap, pixelsPerEm, unitsPerEm, x, y, x > prevX, y > prevY);
            }
            prevX = x;
            prevY = y;
        }
    }

    private void PlotLinePixel(GlyphBitmap bitmap, double pixelsPerEm, int unitsPerEm, double x, double y, bool risingX, bool risingY) {
        // Strict mode inverts both direction flags, so the opposite quadrant's fraction window is
        // used.
        if (SolverSettings.GetInstance().GetStrict()) {
            risingX = !risingX;
            risingY = !risingY;
        }
        double px = (x * pixelsPerEm) / ((double)unitsPerEm);
        double py = (y * pixelsPerEm) / ((double)unitsPerEm);
        // Each coordinate is split into its whole pixel and a fractional part. The pixel is set
        // only when both fractions fall inside the window chosen by the direction of travel.
        double fracX = px - Math.Floor(px);
        double fracY = py - Math.Floor(py);
        px = Math.Floor(px);
        py = Math.Floor(py);
        if (risingY) {
            if (risingX) {
                // Example: px 4.35 and py 7.2 while rising in both axes give fracX 0.35 > 0.2 and
                // fracY 0.2 < 0.5, so pixel (4, 7) is set.
                if ((fracX > 0.2) && (fracY < 0.5)) {
                    bitmap.SetPixel((int)px, (int)py);
                }
            }
            else if ((fracX > 0.3) && (fracY > 0.5)) {
                bitmap.SetPixel((int)px, (int)py);
            }
        }
        else if (risingX) {
            if ((fracX < 0.7) && (fracY < 0.5)) {
                bitmap.SetPixel((int)px, (int)py);
            }
        }
        else if ((fracX < 0.9) && (fracY > 0.5)) {
            bitmap.SetPixel((int)px, (int)py);
        }
    }

    /// <summary>
    /// Mirrors PlotLinePixel step for step. Only the fraction windows differ, in the rising-y
    /// quadrants and the falling-both quadrant.
    /// </summary>
    private void PlotCurvePixel(GlyphBitmap bitmap, double pixelsPerEm, int unitsPerEm, double x, double y, bool risingX, bool risingY) {
        if (SolverSettings.GetInstance().GetStrict()) {
            risingX = !risingX;
            risingY = !risingY;
        }
        double px = (x * pixelsPerEm) / ((double)unitsPerEm);
        double py = (y * pixelsPerEm) / ((double)unitsPerEm);
        double fracX = px - Math.Floor(px);
        double fracY = py - Math.Floor(py);
        px = Math.Floor(px);
        py = Math.Floor(py);
        if (risingY) {
            if (risingX) {
                if ((fracX > 0.2) && (fracY < 0.3)) {
                    bitmap.SetPixel((int)px, (int)py);
                }
            }
            else if ((fracX > 0.5) && (fracY > 0.5)) {
                bitmap.SetPixel((int)px, (int)py);
            }
        }
        else if (risingX) {
            if ((fracX < 0.7) && (fracY < 0.5)) {
                bitmap.SetPixel((int)px, (int)py);
            }
        }
        else if ((fracX < 0.6) && (fracY > 0.5)) {
            bitmap.SetPixel((int)px, (int)py);
        }
    }

    /// <summary>
    /// Segments whose Point() is null carry no hint entries and are left untouched.
    /// </summary>
    private void SnapOutline(SegmentCollection segments) {
        foreach (ICloneableSink segment in segments) {
            if (segment.Point() == null) {
                continue;
            }
            MovablePoint start;
            Vertex vertex;
            AffineMatrix curve;
            LinePoint linePoint;
            if ((start = segment as MovablePoint) != null) {
                // Y is snapped before X because SnapX receives the new y and pairs this point with
                // other points that share that y.
                start.Y(this.SnapY(start, start.Y()));
                start.X(this.SnapX(start, start.X(), start.Y(), this.glyph.Contours().Storage()));
            }
            else if ((vertex = segment as Vertex) != null) {
                vertex.Y(this.SnapY(vertex, vertex.Y()));
                vertex.X(this.SnapX(vertex, vertex.X(), vertex.Y(), this.glyph.Contours().Storage()));
            }
            else if ((curve = segment as AffineMatrix) != null) {
                // For a curve, both control points and the end point are snapped, each as a y then
                // x pair.
                curve.M12(this.SnapY(curve, curve.M12()));
                curve.M11(this.SnapX(curve, curve.M11(), curve.M12(), this.glyph.Contours().Storage()));
                curve.M22(this.SnapY(curve, curve.M22()));
                curve.M21(this.SnapX(curve, curve.M21(), curve.M22(), this.glyph.Contours().Storage()));
                curve.Dy(this.SnapY(curve, curve.Dy()));
                curve.Dx(this.SnapX(curve, curve.Dx(), curve.Dy(), this.glyph.Contours().Storage()));
            }
            else if ((linePoint = segment as LinePoint) != null) {
                linePoint.Y(this.SnapY(linePoint, linePoint.Y()));
                linePoint.X(this.SnapX(linePoint, linePoint.X(), linePoint.Y(), this.glyph.Contours().Storage()));
            }
        }
    }

    /// <summary>
    /// Returns the snapped x, and may also move one partner point in place. If x satisfies
    /// range.Map, the result of range.IsInRange(x) is returned. Otherwise, when enabled, the method
    /// looks for another move, vertex or line point that has nearly the same y, lies on the
    /// opposite side of the range and sits at nearly the same absolute distance. Both points are
    /// then shifted by range.Offset(). Curve segments are never taken as partners.
    /// </summary>
    private double SnapX(ICloneableSink point, double x, double y, SegmentCollection segments) {
        foreach (Entry2 entry in point.Point()) {
            ToleranceRange range = entry as ToleranceRange;
            if (range == null) {
                continue;
            }
            if (range.Map(x)) {
                return range.IsInRange(x);
            }
            if (!SolverSettings.GetInstance().GetEnabled()) {
                continue;
            }
            double distance;
            bool before;
            // Example: with Start 100 and Span 50, x = 90 is before at distance 10, and a partner
            // at 160 is not before at distance 160 - 150 = 10. Their distances match, so both
            // points shift.
            this.GetDistance(range, x, out distance, out before);
            foreach (ICloneableSink other in segments) {
                if (other == point) {
                    continue;
                }
                double otherDistance;
                bool otherBefore;
                MovablePoint start;
                Vertex vertex;
                LinePoint linePoint;
                if ((start = other as MovablePoint) != null) {
                    if (!MathUtil.NearlyEqual(y, start.Y(), SolverSettings.GetInstance().GetThreshold())) {
                        continue;
                    }
                    this.GetDistance(range, start.X(), out otherDistance, out otherBefore);
                    if (before == otherBefore) {
                        continue;
                    }
                    if (!MathUtil.NearlyEqual(Math.Abs(distance), Math.Abs(otherDistance), SolverSettings.GetInstance().GetThreshold())) {
                        continue;
                    }
                    start.X(start.X() + range.Offset());
                    // The first matching partner ends the search: the partner is moved in place
                    // and this point's shifted x is returned.
                    return x + range.Offset();
                }
                else if ((vertex = other as Vertex) != null) {
                    if (!MathUtil.NearlyEqual(y, vertex.Y(), SolverSettings.GetInstance().GetThreshold())) {
                        continue;
                    }
                    this.GetDistance(range, vertex.X(), out otherDistance, out otherBefore);
                    if (before == otherBefore) {
                        continue;
                    }
                    if (!MathUtil.NearlyEqual(Math.Abs(distance), Math.Abs(otherDistance), SolverSettings.GetInstance().GetThreshold())) {
                        continue;
                    }
                    vertex.X(vertex.X() + range.Offset());
                    return x + range.Offset();
                }
                else if ((linePoint = other as LinePoint) != null) {
                    if (!MathUtil.NearlyEqual(y, linePoint.Y(), SolverSettings.GetInstance().GetThreshold())) {
                        continue;
                    }
                    this.GetDistance(range, linePoint.X(), out otherDistance, out otherBefore);
                    if (before == otherBefore) {
                        continue;
                    }
                    if (!MathUtil.NearlyEqual(Math.Abs(distance), Math.Abs(otherDistance), SolverSettings.GetInstance().GetThreshold())) {
                        continue;
                    }
                    linePoint.X(linePoint.X() + range.Offset());
                    return x + range.Offset();
                }
            }
        }
        // With no range entry or no matching partner, x comes back unchanged.
        return x;
    }

    /// <summary>
    /// Distance is measured from the range's start when the value lies before it, and from start
    /// plus span otherwise. A value inside the range therefore gets a negative distance, which is
    /// why callers compare absolute values.
    /// </summary>
    private void GetDistance(ToleranceRange range, double value, out double distance, out bool before) {
        before = false;
        if (value >= range.Start()) {
            distance = value - (range.Start() + range.Span());
        }
        else {
            before = true;
            distance = range.Start() - value;
        }
    }

    /// <summary>
    /// The first HintZone whose Contains accepts y decides the clamped result. Later zones are not
    /// consulted, and y is unchanged when no zone accepts it.
    /// </summary>
    private double SnapY(ICloneableSink point, double y) {
        foreach (Entry2 entry in point.Point()) {
            HintZone zone;
            if ((zone = entry as HintZone) == null) {
                continue;
            }
            if (zone.Contains(y)) {
                return zone.Clamp(y);
            }
        }
        return y;
    }

    private void AdjustHints(TokenRuleCollection hints, GlyphBitmap bitmap) {
        int unitsPerEm = this.glyph.Flags();
        double pixelsPerEm = bitmap.PixelWidth2();
        // Font units per pixel. For example, unitsPerEm 1000 at 12 pixels per em gives about
        // 83.33.
        double unitsPerPixel = unitsPerEm / pixelsPerEm;
        foreach (Entry2 entry in hints) {
            HintZone zone = entry as HintZone;
            if (zone != null) {
                double start = (zone.Start() * pixelsPerEm) / unitsPerEm;
                double roundedStart = Math.Round(start);
                double end = ((zone.Start() + zone.Width()) * pixelsPerEm) / unitsPerEm;
                double roundedEnd = Math.Round(end);
                double epsilon = SolverSettings.GetInstance().GetEpsilon();
                bool snappedStart;
                // The zone edge that lies closer to a whole pixel is the one aligned. Example with
                // 1000 units and 12 px: Start 410 maps to 4.92 (off by 0.08) and end 710 maps to
                // 8.52 (off by 0.48), so the start is moved to 1000·5/12 ≈ 416.67 plus epsilon.
                if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd)) {
                    // The epsilon sign is chosen from the width's sign so that the nudge points
                    // into the zone rather than past the aligned edge; the end-aligned branch
                    // below flips it the other way.
                    if (zone.Width() < 0.0) {
                        epsilon = -epsilon;
                    }
                    zone.IsInRange((unitsPerEm * roundedStart) / pixelsPerEm + epsilon);
                    // Map receives the difference Lower() - Start() after the move.
                    zone.Map(zone.Lower() - zone.Start());
                    snappedStart = true;
                }
                else {
                    if (zone.Width() > 0.0) {
                        epsilon = -epsilon;
                    }
                    zone.IsInRange((unitsPerEm * roundedEnd) / pixelsPerEm - zone.Width() + epsilon);
                    zone.Map(zone.Lower() - zone.Start());
                    snappedStart = false;
                }
                // When the zone spans more than one pixel and its excess over a whole pixel count
                // is under half a pixel, the width is set to that pixel count minus the threshold,
                // keeping the span's sign. Example: span 260 with about 83.33 units per pixel
                // gives 3 pixels and an excess of 10, so the width becomes 250 - threshold. A span
                // of 300 leaves an excess of 50, so nothing changes.
                if (SolverSettings.GetInstance().GetAllowReset() && Math.Abs(zone.Span()) > unitsPerPixel) {
                    int pixels = (int)(Math.Abs(zone.Span()) / unitsPerPixel);
                    if (pixels > 0 && Math.Abs(zone.Span()) - pixels * unitsPerPixel < unitsPerPixel / 2.0) {
                        zone.Width(pixels * unitsPerPixel - SolverSettings.GetInstance().GetThreshold());
                        if (zone.Span() < 0.0) {
                            zone.Width(-zone.Width());
                        }
                        // If the end was the aligned edge, Lower is shifted by the width change
                        // toward the span's sign, so the aligned end stays where it was.
                        if (!snappedStart) {
                            double shift = Math.Abs(zone.Span() - zone.Width());
                            zone.IsInRange(zone.Lower() + ((zone.Span() > 0.0) ? shift : -shift));
                        }
                    }
                }
                continue;
            }
            // ToleranceRange entries get the same alignment and width reset as hint zones, using
            // Offset and SetExtent in place of IsInRange and Map. Entries of any other type are
            // skipped.
            ToleranceRange range = entry as ToleranceRange;
            if (range == null) {
                continue;
            }
            double rangeStart = (range.Start() * pixelsPerEm) / unitsPerEm;
            double roundedRangeStart = Math.Round(rangeStart);
            double rangeEnd = ((range.Start() + range.Width()) * pixelsPerEm) / unitsPerEm;
            double roundedRangeEnd = Math.Round(rangeEnd);
            double rangeEpsilon = SolverSettings.GetInstance().GetEpsilon();
            bool snappedRangeStart;
            if (Math.Abs(rangeStart - roundedRangeStart) < Math.Abs(rangeEnd - roundedRangeEnd)) {
                if (range.Width() < 0.0) {
                    rangeEpsilon = -rangeEpsilon;
                }
                range.Offset((unitsPerEm * roundedRangeStart) / pixelsPerEm + rangeEpsilon);
                range.SetExtent(range.Lower() - range.Start());
                snappedRangeStart = true;
            }
            else {
                if (range.Width() > 0.0) {
                    rangeEpsilon = -rangeEpsilon;
                }
                range.Offset((unitsPerEm * roundedRangeEnd) / pixelsPerEm - range.Width() + rangeEpsilon);
                range.SetExtent(range.Lower() - range.Start());
                snappedRangeStart = false;
            }
            if (SolverSettings.GetInstance().GetAllowReset() && Math.Abs(range.Span()) > unitsPerPixel) {
                int pixels = (int)(Math.Abs(range.Span()) / unitsPerPixel);
                if (pixels > 0 && Math.Abs(range.Span()) - pixels * unitsPerPixel < unitsPerPixel / 2.0) {
                    range.Width(pixels * unitsPerPixel - SolverSettings.GetInstance().GetThreshold());
                    if (range.Span() < 0.0) {
                        range.Width(-range.Width());
                    }
                    if (!snappedRangeStart) {
                        double shift = Math.Abs(range.Span() - range.Width());
                        range.Offset(range.Lower() + ((range.Span() > 0.0) ? shift : -shift));
                    }
                }
            }
        }
    }
}
