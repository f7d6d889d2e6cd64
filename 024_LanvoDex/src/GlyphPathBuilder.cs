/*
 * Turns one glyph outline into device pixels. Build creates a PathBuilder3 for the given dpi and
 * point size, sets three metrics scaled from the handle, then, depending on RenderSettings.igg(),
 * hints the outline and flattens it into pixel points. Hinting first snaps each Indicator and
 * Spacing in the handle's runs to whole pixels (AlignRun), then moves outline coordinates through
 * the children of each node (ApplyHints, ApplySpacing, ApplyIndicators). Flattening walks the
 * outline's nodes in order while carrying the last end point. It samples lines and cubics in
 * outline units and keeps a sample only when its position inside the pixel suits the direction of
 * travel.
 */
#region Using Directives
using System;
#endregion

/// <summary>
/// Holds one glyph handle with its target resolution and size, and reads every switch, step size
/// and tolerance from RenderSettings.igg() at the moment of use.
/// </summary>
internal class GlyphPathBuilder
{
    /// <summary>
    /// Source of the outline (tqw), the runs (trh), the unitsPerEm divisor (trf) and the three
    /// metrics passed to the builder.
    /// </summary>
    private Handle handle;
    private int dpi;
    private double pointSize;
    public GlyphPathBuilder(Handle glyph, int resolution, double size)
    {
        handle = glyph;
        dpi = resolution;
        pointSize = size;
    }
    public PathBuilder3 Build()
    {
        PathBuilder3 result = new PathBuilder3(dpi, pointSize);
        // unitsPerEm is used throughout as the divisor that turns outline units into pixels: pixel
        // = value * scale / unitsPerEm.
        int unitsPerEm = handle.trf();
        double scale = result.aecn();
        // The first two metrics are floored like the traced points. For the third, integer
        // truncation happens before the division by units per em, so it is rounded toward zero in
        // scaled units, not in pixels.
        result.aeco((int)Math.Floor(handle.tqz() * scale / unitsPerEm));
        result.aecl((int)Math.Floor(handle.tra() * scale / unitsPerEm));
        result.aecm((int)(handle.trd() * scale) / unitsPerEm);
        // Hinting runs only when igp() is on and the handle has at least one run. AlignRun handles
        // every run before ApplyHints reads any outline node.
        if (RenderSettings.igg().igp())
        {
            if (handle.trh().Count > 0)
            {
                foreach (GlyphRun run in handle.trh())
                {
                    AlignRun(run, result);
                }
                ApplyHints(handle.tqw().toe());
            }
        }
        // Flattening is a separate switch, so a build can hint without plotting anything, or plot
        // an outline that was never hinted.
        if (RenderSettings.igg().igq())
        {
            FlattenOutline(handle.tqw(), result, unitsPerEm, scale);
        }
        return result;
    }

    /// <summary>
    /// Converts points to pixels at 72 points per inch, then divides by unitsPerEm. Example: 12 pt
    /// at 96 dpi gives a factor of 16, so a value of 500 with unitsPerEm 1000 gives 8.0. The cast
    /// truncates toward zero, so -0.9 becomes 0.
    /// </summary>
    public double ScaleToDevice(double value)
    {
        double factor = pointSize * dpi / 72.0;
        return (int)(value * factor / handle.trf());
    }
    /// <summary>
    /// Each node is drawn from the previous end point (lastX, lastY), which starts at the origin
    /// and moves to each anchor. The type checks are separate ifs, not else-ifs, so the order of
    /// the checks matters only for a node that matches more than one type.
    /// </summary>
    private void FlattenOutline(LineSet outline, PathBuilder3 target, int unitsPerEm, double scale)
    {
        double lastX = 0;
        double lastY = 0;
        foreach (PathNode node in outline.toe())
        {
            if (node is CurveAnchor)
            {
                CurveAnchor anchor = (CurveAnchor)node;
                lastX = anchor.qmw();
                lastY = anchor.qmy();
            }
            if (node is LineSegment2)
            {
                LineSegment2 segment = (LineSegment2)node;
                FlattenLine(target, scale, unitsPerEm, lastX, lastY, segment.asfl(), segment.asfn());
                lastX = segment.asfl();
                lastY = segment.asfn();
            }
            if (node is QuadCurve)
            {
                QuadCurve quad = (QuadCurve)node;
                // A QuadCurve is passed to FlattenLine with only its end point (toz, tpb), so it
                // is sampled as a straight segment from the previous point.
                FlattenLine(target, scale, unitsPerEm, lastX, lastY, quad.toz(), quad.tpb());
                lastX = quad.toz();
                lastY = quad.tpb();
            }
            if (node is CubicCurve)
            {
                CubicCurve cubic = (CubicCurve)node;
                // Argument order is start, first control (tom, too), second control (tor, ton),
                // end (tou, tov).
                FlattenCubic(target, scale, unitsPerEm, lastX, lastY, cubic.tom(), cubic.too(), cubic.tor(), cubic.ton(), cubic.tou(), cubic.tov());
                lastX = cubic.tou();
                lastY = cubic.tov();
            }
        }
    }
    /// <summary>
    /// Samples the segment in steps of igh() outline units along its longer axis, starting at the
    /// start point. The end point is sampled only when a step lands on it exactly. Example: x from
    /// 0 to 10 with igh 2.5 samples 0, 2.5, 5, 7.5 and 10. A zero-length segment takes the y branch
    /// and yields a single sample, so nothing is plotted.
    /// </summary>
    private void FlattenLine(PathBuilder3 target, double scale, int unitsPerEm, double x0, double y0, double x1, double y1)
    {
        double lastX = 0.0;
        double lastY = 0.0;
        int count = 0;
        // A vertical segment, or one that changes more along y, is stepped along y instead, so a
        // steep segment gets as many samples as its height needs.
        if (x0 != x1 && Math.Abs(x1 - x0) >= Math.Abs(y1 - y0))
        {
            double x = x0;
            // The loop test follows the direction of travel, so segments running right-to-left
            // step with a negative increment and stop once past x1.
            while (x1 > x0 ? x <= x1 : x >= x1)
            {
                // The branch condition guarantees x1 != x0 here, so the interpolation never
                // divides by zero.
                double y = ((y1 - y0) * ((x - x0) / (x1 - x0))) + y0;
                // The first two samples (count 0 and 1) only set lastX and lastY. Plotting starts
                // with the third sample, so its direction flags compare against a real earlier
                // sample.
                if (count > 1)
                {
                    PlotLinePoint(target, scale, unitsPerEm, x, y, x > lastX, y > lastY);
                }
                lastX = x;
                lastY = y;
                count++;
                x += (x1 > x0) ? (RenderSettings.igg().igh()) : (-RenderSettings.igg().igh());
            }
        }
        else
        {
            double y = y0;
            while (y1 > y0 ? y <= y1 : y >= y1)
            {
                // The x0 != x1 guard keeps a vertical or zero-length segment at x0. In every other
                // case this branch implies y1 != y0, so the division is defined.
                double x = x0 != x1 ? (x1 - x0) * ((y - y0) / (y1 - y0)) + x0 : x0;
                if (count > 1)
                {
                    PlotLinePoint(target, scale, unitsPerEm, x, y, x > lastX, y > lastY);
                }
                lastX = x;
                lastY = y;
                count++;
                y += (y1 > y0) ? (RenderSettings.igg().igh()) : (-RenderSettings.igg().igh());
            }
        }
    }
    /// <summary>
    /// Evaluates the cubic Bezier in power form, x(t) = ax*t^3 + bx*t^2 + cx*t + x0, with
    /// coefficients built from the four points. The same is done for y.
    /// </summary>
    public void FlattenCubic(PathBuilder3 target, double scale, int unitsPerEm, double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3)
    {
        double lastX = 0;
        double lastY = 0;
        double cx = (3 * (x1 - x0));
        double cy = (3 * (y1 - y0));
        double bx = (3 * (x2 - x1) - cx);
        double by = (3 * (y2 - y1) - cy);
        double ax = (x3 - x0 - cx - bx);
        double ay = (y3 - y0 - cy - by);
        int steps = (int)RenderSettings.igg().igj();
        // With igj() samples, t runs evenly from 0 to 1 inclusive. Example: 5 steps give t = 0,
        // 0.25, 0.5, 0.75 and 1.
        double delta = 1.0 / (steps - 1.0);
        for (int i = 0; i < steps; i++)
        {
            double t = i * delta;
            double x = (ax * Math.Pow(t, 3) + bx * Math.Pow(t, 2.0) + cx * t + x0);
            double y = (ay * Math.Pow(t, 3) + by * Math.Pow(t, 2.0) + cy * t + y0);
            // As in FlattenLine, the samples at i = 0 and 1 only seed lastX and lastY before
            // plotting starts.
            if (i > 1)
            {
                PlotCurvePoint(target, scale, unitsPerEm, x, y, x > lastX, y > lastY);
            }
            lastX = x;
            lastY = y;
        }
    }
    /// <summary>
    /// Scales a sample to pixels, splits it into a floored cell and a fractional offset, and plots
    /// the cell only if the fraction passes the threshold for the direction of travel. When igr()
    /// is on, both direction flags are inverted. Example: px 5.3, py 7.4 moving right and up gives
    /// fracX 0.3 &gt; 0.2 and fracY 0.4 &lt; 0.5, so cell (5, 7) is plotted.
    /// </summary>
    private void PlotLinePoint(PathBuilder3 target, double scale, int unitsPerEm, double x, double y, bool rightward, bool upward)
    {
        if (RenderSettings.igg().igr())
        {
            rightward = !rightward;
            upward = !upward;
        }
        double px = (x * scale) / unitsPerEm;
        double py = (y * scale) / unitsPerEm;
        double fracX = px - Math.Floor(px);
        double fracY = py - Math.Floor(py);
        px = Math.Floor(px);
        py = Math.Floor(py);
        // The four branches cover every combination of the two flags, so the thresholds alone
        // decide whether a sample is dropped.
        if (rightward && upward && fracX > 0.2 && fracY < 0.5)
        {
            target.aecm((int)px, (int)py);
        }
        else if (!rightward && upward && fracX > 0.3 && fracY > 0.5)
        {
            target.aecm((int)px, (int)py);
        }
        else if (rightward && !upward && fracX < 0.7 && fracY < 0.5)
        {
            target.aecm((int)px, (int)py);
        }
        else if (!rightward && !upward && fracX < 0.9 && fracY > 0.5)
        {
            target.aecm((int)px, (int)py);
        }
    }
    /// <summary>
    /// Same as PlotLinePoint with curve-specific thresholds. Example: moving right and up, fracY
    /// must be below 0.3, not 0.5, so a sample at fracY 0.4 that a line would plot is dropped here.
    /// </summary>
    private void PlotCurvePoint(PathBuilder3 target, double scale, int unitsPerEm, double x, double y, bool rightward, bool upward)
    {
        if (RenderSettings.igg().igr())
        {
            rightward = !rightward;
            upward = !upward;
        }
        double px = (x * scale) / unitsPerEm;
        double py = (y * scale) / unitsPerEm;
        double fracX = px - Math.Floor(px);
        double fracY = py - Math.Floor(py);
        px = Math.Floor(px);
        py = Math.Floor(py);
        if (rightward && upward && fracX > 0.2 && fracY < 0.3)
        {
            target.aecm((int)px, (int)py);
        }
        else if (!rightward && upward && fracX > 0.5 && fracY > 0.5)
        {
            target.aecm((int)px, (int)py);
        }
        else if (rightward && !upward && fracX < 0.7 && fracY < 0.5)
        {
            target.aecm((int)px, (int)py);
        }
        else if (!rightward && !upward && fracX < 0.6 && fracY > 0.5)
        {
            target.aecm((int)px, (int)py);
        }
    }
    /// <summary>
    /// Visits each node that has children. For each point, it runs the y coordinate through the
    /// node's Indicators and the x coordinate through its Spacings. ApplySpacing is given the whole
    /// outline so it can also move a matching partner node.
    /// </summary>
    private void ApplyHints(Contour contour)
    {
        foreach (PathNode node in contour)
        {
            // A null child collection means the node has no hints, and it is left untouched.
            if (node.__n6b86b273ff34fce19d6b804e() == null)
            {
                continue;
            }
            if (node is CurveAnchor)
            {
                CurveAnchor anchor = (CurveAnchor)node;
                anchor.qmz(ApplyIndicators(anchor, anchor.qmy()));
                anchor.qmx(ApplySpacing(anchor, anchor.qmw(), anchor.qmy(), handle.tqw().toe()));
            }
            else if (node is LineSegment2)
            {
                LineSegment2 segment = (LineSegment2)node;
                segment.asfo(ApplyIndicators(segment, segment.asfn()));
                segment.asfm(ApplySpacing(segment, segment.asfl(), segment.asfn(), handle.tqw().toe()));
            }
            else if (node is CubicCurve)
            {
                CubicCurve cubic = (CubicCurve)node;
                cubic.toq(ApplyIndicators(cubic, cubic.too()));
                cubic.ton(ApplySpacing(cubic, cubic.tom(), cubic.too(), handle.tqw().toe()));
                cubic.tot(ApplyIndicators(cubic, cubic.ton()));
                cubic.tos(ApplySpacing(cubic, cubic.tor(), cubic.ton(), handle.tqw().toe()));
                cubic.tor(ApplyIndicators(cubic, cubic.tov()));
                cubic.tov(ApplySpacing(cubic, cubic.tou(), cubic.tov(), handle.tqw().toe()));
            }
            else if (node is QuadCurve)
            {
                QuadCurve quad = (QuadCurve)node;
                quad.tpc(ApplyIndicators(quad, quad.tpb()));
                quad.tpa(ApplySpacing(quad, quad.toz(), quad.tpb(), handle.tqw().toe()));
            }
        }
    }
    /// <summary>
    /// The first Spacing child whose __n5feceb66ffc86f38d952786c accepts the position maps it
    /// directly. Otherwise, when igi() is on, the method looks through the contour for another node
    /// at the same cross coordinate, within tolerance igk(), that lies on the opposite side of the
    /// spacing at an equal distance. When one is found, both positions shift by aggv(). If nothing
    /// applies, the position is returned unchanged.
    /// </summary>
    private double ApplySpacing(PathNode owner, double position, double cross, Contour contour)
    {
        foreach (Child child in owner.__n6b86b273ff34fce19d6b804e())
        {
            Spacing spacing = child as Spacing;
            if (spacing == null)
            {
                continue;
            }
            if (spacing.__n5feceb66ffc86f38d952786c(position))
            {
                return spacing.__n6b86b273ff34fce19d6b804e(position);
            }
            if (!RenderSettings.igg().igi())
            {
                continue;
            }
            double gap;
            bool before;
            MeasureGap(spacing, position, out gap, out before);
            foreach (PathNode node in contour)
            {
                // The owner is skipped so a node is never paired with itself. CubicCurve nodes are
                // never considered as partners.
                if (ReferenceEquals(node, owner))
                {
                    continue;
                }
                double otherGap;
                bool otherBefore;
                if (node is CurveAnchor)
                {
                    CurveAnchor anchor = (CurveAnchor)node;
                    if (FloatComparer.kzt(cross, anchor.qmy(), RenderSettings.igg().igk()))
                    {
                        MeasureGap(spacing, anchor.qmw(), out otherGap, out otherBefore);
                        // Two points on the same side of the spacing are not a pair, so the search
                        // moves on to the next node.
                        if (before == otherBefore)
                        {
                            continue;
                        }
                        if (FloatComparer.kzt(Math.Abs(gap), Math.Abs(otherGap), RenderSettings.igg().igk()))
                        {
                            anchor.qmx(anchor.qmw() + spacing.aggv());
                            return position + spacing.aggv();
                        }
                    }
                }
                else if (node is LineSegment2)
                {
                    LineSegment2 segment = (LineSegment2)node;
                    if (FloatComparer.kzt(cross, segment.asfn(), RenderSettings.igg().igk()))
                    {
                        MeasureGap(spacing, segment.asfl(), out otherGap, out otherBefore);
                        if (before == otherBefore)
                        {
                            continue;
                        }
                        if (FloatComparer.kzt(Math.Abs(gap), Math.Abs(otherGap), RenderSettings.igg().igk()))
                        {
                            segment.asfm(segment.asfl() + spacing.aggv());
                            return position + spacing.aggv();
                        }
                    }
                }
                else if (node is QuadCurve)
                {
                    QuadCurve quad = (QuadCurve)node;
                    if (FloatComparer.kzt(cross, quad.tpb(), RenderSettings.igg().igk()))
                    {
                        MeasureGap(spacing, quad.toz(), out otherGap, out otherBefore);
                        if (before == otherBefore)
                        {
                            continue;
                        }
                        if (FloatComparer.kzt(Math.Abs(gap), Math.Abs(otherGap), RenderSettings.igg().igk()))
                        {
                            quad.tpa(quad.toz() + spacing.aggv());
                            return position + spacing.aggv();
                        }
                    }
                }
            }
        }
        // Reached when no Spacing mapped or paired the position, including when the owner has no
        // Spacing children.
        return position;
    }
    /// <summary>
    /// Reports which side of the span [aggs, aggs + aggt] a position is on and how far away it is.
    /// Example: with aggs 100 and aggt 50, position 80 gives before = true and gap 20, and 170
    /// gives gap 20 after. A position of 120 lies inside the span and gives a negative gap of -30,
    /// which callers compare by absolute value.
    /// </summary>
    private void MeasureGap(Spacing spacing, double position, out double gap, out bool before)
    {
        before = false;
        if (position < spacing.aggs())
        {
            before = true;
            gap = spacing.aggs() - position;
        }
        else
        {
            gap = position - (spacing.aggs() + spacing.aggt());
        }
    }
    /// <summary>
    /// Only the first Indicator whose __n5feceb66ffc86f38d952786c accepts the position is applied.
    /// Later indicators are not consulted, and a position no indicator accepts is returned as is.
    /// </summary>
    private double ApplyIndicators(PathNode owner, double position)
    {
        foreach (Child child in owner.__n6b86b273ff34fce19d6b804e())
        {
            Indicator indicator = child as Indicator;
            if (indicator == null)
            {
                continue;
            }
            if (indicator.__n5feceb66ffc86f38d952786c(position))
            {
                return indicator.__n6b86b273ff34fce19d6b804e(position);
            }
        }
        return position;
    }
    /// <summary>
    /// For each Indicator and Spacing in the run, snaps whichever edge lies closer to a whole
    /// pixel, then optionally rounds the length to whole pixels when igo() is on. Offsets of igl()
    /// are added in outline units.
    /// </summary>
    private void AlignRun(GlyphRun run, PathBuilder3 target)
    {
        int unitsPerEm = handle.trf();
        double scale = target.aecn();
        // unit is one pixel expressed in outline units. Example: unitsPerEm 1000 at scale 12 gives
        // about 83.33.
        double unit = unitsPerEm / scale;
        foreach (Child child in run)
        {
            Indicator indicator = child as Indicator;
            if (indicator != null)
            {
                double start = indicator.aghc() * scale / unitsPerEm;
                double startRounded = Math.Round(start);
                double end = (indicator.aghc() + indicator.aghg()) * scale / unitsPerEm;
                double endRounded = Math.Round(end);
                double offset = RenderSettings.igg().igl();
                bool snappedStart;
                // Example: aghc 420 and aghg 100 at scale 12 and unitsPerEm 1000 give a start of
                // 5.04 (off by 0.04) and an end of 6.24 (off by 0.24). The start is closer, so
                // aghf becomes 1000 * 5 / 12 + offset, about 416.67 plus igl().
                if (Math.Abs(start - startRounded) < Math.Abs(end - endRounded))
                {
                    if (indicator.aghg() < 0)
                    {
                        offset = -offset;
                    }
                    indicator.aghf(unitsPerEm * startRounded / scale + offset);
                    indicator.aghc(indicator.aghe() - indicator.aghc());
                    snappedStart = true;
                }
                else
                {
                    if (indicator.aghg() > 0)
                    {
                        offset = -offset;
                    }
                    indicator.aghf(unitsPerEm * endRounded / scale - indicator.aghg() + offset);
                    indicator.aghc(indicator.aghe() - indicator.aghc());
                    snappedStart = false;
                }
                // Lengths of one pixel or less are never resized.
                if (RenderSettings.igg().igo() && Math.Abs(indicator.aghd()) > unit)
                {
                    int cells = (int)(Math.Abs(indicator.aghd()) / unit);
                    // Only lengths within half a pixel above a whole pixel count are rounded down.
                    // Example: 180 with unit 83.33 gives 2 cells and a remainder of 13.33, below
                    // 41.67, so the length becomes 166.67 minus igk().
                    if (cells > 0 && Math.Abs(indicator.aghd()) - cells * unit < unit / 2)
                    {
                        indicator.aghd(cells * unit - RenderSettings.igg().igk());
                        if (indicator.aghd() < 0)
                        {
                            indicator.aghd(-indicator.aghg());
                        }
                        // When the end edge was snapped, the position is recomputed from aghe() so
                        // that the shortened length keeps the snapped end in place.
                        if (!snappedStart)
                        {
                            double delta = Math.Abs(indicator.aghd() - indicator.aghg());
                            indicator.aghf(indicator.aghe() + (indicator.aghd() > 0 ? delta : -delta));
                        }
                    }
                }
                continue;
            }
            // Spacing children get the same start-or-end snapping and length rounding as
            // Indicators, using aggs, aggw, aggv, aggu and aggt.
            Spacing spacing = child as Spacing;
            if (spacing != null)
            {
                double start = spacing.aggs() * scale / unitsPerEm;
                double startRounded = Math.Round(start);
                double end = (spacing.aggs() + spacing.aggw()) * scale / unitsPerEm;
                double endRounded = Math.Round(end);
                double offset = RenderSettings.igg().igl();
                bool snappedStart;
                if (Math.Abs(start - startRounded) < Math.Abs(end - endRounded))
                {
                    if (spacing.aggw() < 0)
                    {
                        offset = -offset;
                    }
                    spacing.aggv(unitsPerEm * startRounded / scale + offset);
                    spacing.aggw(spacing.aggu() - spacing.aggs());
                    snappedStart = true;
                }
                else
                {
                    if (spacing.aggw() > 0)
                    {
                        offset = -offset;
                    }
                    spacing.aggv(unitsPerEm * endRounded / scale - spacing.aggw() + offset);
                    spacing.aggw(spacing.aggu() - spacing.aggs());
                    snappedStart = false;
                }
                if (RenderSettings.igg().igo() && Math.Abs(spacing.aggt()) > unit)
                {
                    int cells = (int)(Math.Abs(spacing.aggt()) / unit);
                    if (cells > 0 && Math.Abs(spacing.aggt()) - cells * unit < unit / 2)
                    {
                        spacing.aggt(cells * unit - RenderSettings.igg().igk());
                        if (spacing.aggt() < 0)
                        {
                            spacing.aggt(-spacing.aggw());
                        }
                        if (!snappedStart)
                        {
                            double delta = Math.Abs(spacing.aggt() - spacing.aggw());
                            spacing.aggv(spacing.aggu() + (spacing.aggt() > 0 ? delta : -delta));
                        }
                    }
                }
            }
        }
    }
}
