/*
 * Rasterizes a scalable outline onto a pixel surface: ComposePage sizes a PageSurface from the
 * source's metrics, can hint the outline, and then traces it. Hinting first moves each FlowRegion
 * and FlowSegment of every hint group so that one edge lies on the pixel grid (AlignHints). It
 * then pulls the outline's points onto those hints through the elements' setters (SnapElements,
 * SnapToRegion, SnapSegment). Drawing walks the elements as a path with a current point and
 * samples lines and cubic Béziers at steps taken from FontMetrics2.Current(). PlotLinePoint or
 * PlotCurvePoint then decides from each sample's fractional position and direction whether its
 * pixel is set. Coordinates are in font units and become pixels when multiplied by surface.Scale()
 * and divided by UnitsPerEm.
 */
using System;

internal class PageComposer
{
    /// <summary>
    /// Supplies units per em, page metrics, hint groups and the outline whose elements the hinting
    /// steps edit.
    /// </summary>
    private DocumentSource source;
    /// <summary>
    /// Together with resolution, passed to each new PageSurface and used by ToPixels as resolution
    /// * size / 72.
    /// </summary>
    private int size;
    private double resolution;

    public PageComposer(DocumentSource source, int size, double resolution)
    {
        this.source = source;
        this.size = size;
        this.resolution = resolution;
    }

    public PageSurface ComposePage()
    {
        // A fresh surface on each call; its Scale() turns font units into pixels in the steps
        // below.
        PageSurface surface = new PageSurface(size, resolution);
        int unitsPerEm = source.UnitsPerEm();
        double scale = surface.Scale();
        // The first two values are floored like the traced samples; the descent is cast to int
        // before the integer division by unitsPerEm, so both steps truncate toward zero.
        surface.SetWidth((int)Math.Floor(source.Width() * scale / unitsPerEm));
        surface.SetHeight((int)Math.Floor(source.Height() * scale / unitsPerEm));
        surface.SetDescent((int)(source.Descent() * scale) / unitsPerEm);
        // Hinting runs before drawing, and every group is aligned before any element is snapped;
        // with hinting off or no hint groups, the outline is drawn unchanged.
        if (FontMetrics2.Current().HintingEnabled() && source.HintGroups().Count > 0)
        {
            foreach (HintGroup group in source.HintGroups())
            {
                AlignHints(group, surface);
            }
            SnapElements(source.Outline().Elements());
        }
        if (FontMetrics2.Current().OutlineEnabled())
        {
            DrawOutline(source.Outline(), surface, unitsPerEm, scale);
        }
        return surface;
    }

    public double ToPixels(double value)
    {
        // Uses the usual points-to-pixels ratio of 72 points per inch. Example: resolution 96 and
        // size 12 give factor 16; with 1000 units per em, a value of 530 gives 530 * 16 / 1000 =
        // 8.48, truncated toward zero to 8 and returned as a double.
        double factor = (double)resolution * size / 72.0;
        return (int)(value * factor / source.UnitsPerEm());
    }

    private void DrawOutline(PageLayer layer, PageSurface surface, int unitsPerEm, double scale)
    {
        // Current pen position; it starts at the origin, so a line or curve that comes before any
        // BoxElement starts from (0, 0).
        double x = 0d, y = 0d;
        foreach (PageElement element in layer.Elements())
        {
            // A BoxElement only moves the pen, like a move-to, and draws nothing.
            BoxElement box = element as BoxElement;
            if (box != null)
            {
                x = box.X();
                y = box.Y();
            }
            // Frame and glyph elements each draw a straight line from the pen to their point and
            // then move the pen there.
            FrameElement frame = element as FrameElement;
            if (frame != null)
            {
                DrawLine(surface, scale, unitsPerEm, x, y, frame.X(), frame.Y());
                x = frame.X();
                y = frame.Y();
            }
            GlyphElement glyph = element as GlyphElement;
            if (glyph != null)
            {
                DrawLine(surface, scale, unitsPerEm, x, y, glyph.X(), glyph.Y());
                x = glyph.X();
                y = glyph.Y();
            }
            // A curve starts at the pen, bends by its two control points, and leaves the pen at
            // its end point.
            CurveElement curve = element as CurveElement;
            if (curve != null)
            {
                DrawBezier(surface, scale, unitsPerEm, x, y,
                    curve.ControlX1(), curve.ControlY1(), curve.ControlX2(), curve.ControlY2(), curve.EndX(), curve.EndY());
                x = curve.EndX();
                y = curve.EndY();
            }
        }
    }

    private void DrawLine(PageSurface surface, double scale, int unitsPerEm, double x1, double y1, double x2, double y2)
    {
        // Previous sample, used only for the direction flags passed to PlotLinePoint; it starts at
        // the origin.
        double previousX = 0d, previousY = 0d;
        int count = 0;
        // A line that changes more along y, including a vertical one (x1 == x2), is stepped along
        // y instead.
        if (x1 != x2 && Math.Abs(x2 - x1) >= Math.Abs(y2 - y1))
        {
            // Steps along x by LineStep toward x2 and interpolates y; the end is included only
            // when the steps land on x2 exactly. Example: from (0, 0) to (10, 5) with step 1
            // samples x = 0, 1, ..., 10 with y = 0, 0.5, ..., 5.
            double x = x1;
            while (x2 > x1 ? x <= x2 : x >= x2)
            {
                double y = (y2 - y1) * ((x - x1) / (x2 - x1)) + y1;
                // The first two samples only seed previousX and previousY and are never plotted;
                // in the example above plotting starts at (2, 1).
                if (count > 1)
                {
                    PlotLinePoint(surface, scale, unitsPerEm, x, y, (x > previousX), (y > previousY));
                }
                previousX = x;
                previousY = y;
                count++;
                x += x2 > x1 ? FontMetrics2.Current().LineStep() : -FontMetrics2.Current().LineStep();
            }
            return;
        }
        // If y1 == y2 here, the two points coincide, so the loop runs once with x = x1 and plots
        // nothing.
        double current = y1;
        while (y2 > y1 ? current <= y2 : current >= y2)
        {
            double x = y1 != y2 ? (x2 - x1) * ((current - y1) / (y2 - y1)) + x1 : x1;
            if (count > 1)
            {
                PlotLinePoint(surface, scale, unitsPerEm, x, current, (x > previousX), (current > previousY));
            }
            previousX = x;
            previousY = current;
            count++;
            current += y2 > y1 ? FontMetrics2.Current().LineStep() : -FontMetrics2.Current().LineStep();
        }
    }

    public void DrawBezier(PageSurface surface, double scale, int unitsPerEm, double x0,
        double y0, double x1, double y1, double x2, double y2, double x3, double y3)
    {
        // Converts the control points to power-basis coefficients, so B(t) = a t^3 + b t^2 + c t +
        // P0 with c = 3(P1 - P0), b = 3(P2 - P1) - c and a = P3 - P0 - c - b.
        double previousX = 0, previousY = 0, cx = 3 * (x1 - x0);
        double cy = 3 * (y1 - y0);
        double bx = 3 * (x2 - x1) - cx;
        double by = 3 * (y2 - y1) - cy;
        double ax = x3 - x0 - cx - bx;
        double ay = y3 - y0 - cy - by;
        int segments = (int)FontMetrics2.Current().CurveSteps();
        // t runs from 0 to 1 inclusive over the given number of samples: with 5 samples delta is
        // 0.25 and t = 0, 0.25, 0.5, 0.75, 1.
        double delta = 1.0 / (segments - 1.0);
        int step = 0;
        while (step < segments)
        {
            double t = step * delta;
            double x = ax * Math.Pow(t, 3.0) +
                bx * Math.Pow(t, 2.0) + cx * t + x0;
            double y = ay * Math.Pow(t, 3.0) +
                by * Math.Pow(t, 2.0) + cy * t + y0;
            // As in DrawLine, the first two samples are not plotted and only set the previous
            // point.
            if (step > 1)
            {
                PlotCurvePoint(surface, scale, unitsPerEm, x, y,
                    (x > previousX), (y > previousY));
            }
            previousX = x;
            previousY = y;
            step++;
        }
    }

    private void PlotLinePoint(PageSurface surface, double scale, int unitsPerEm, double x, double y, bool risingX, bool risingY)
    {
        // Inverting swaps both direction flags, so each sample is tested against the thresholds of
        // the opposite direction.
        if (FontMetrics2.Current().InvertRounding())
        {
            risingX = !risingX;
            risingY = !risingY;
        }
        double pixelX = x * scale / unitsPerEm;
        double pixelY = y * scale / unitsPerEm;
        // Flooring keeps the fraction in the range 0 to 1 for negative coordinates too.
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);
        // Each direction pair has its own thresholds on the fraction within the cell, and the
        // pixel is set only when both pass. A coordinate equal to the previous one counts as not
        // rising. Example: rising in x and y at (3.4, 7.2) gives fractions 0.4 > 0.2 and 0.2 <
        // 0.5, so pixel (3, 7) is set.
        if (risingY)
        {
            if (risingX)
            {
                if (fractionX > 0.2 && fractionY < 0.5)
                {
                    surface.SetPixel((int)pixelX, (int)pixelY);
                }
            }
            else
            {
                if (fractionX > 0.3 && fractionY > 0.5)
                {
                    surface.SetPixel((int)pixelX, (int)pixelY);
                }
            }
        }
        else
        {
            if (risingX)
            {
                if (fractionX < 0.7 && fractionY < 0.5)
                {
                    surface.SetPixel((int)pixelX, (int)pixelY);
                }
            }
            else
            {
                if (fractionX < 0.9 && fractionY > 0.5)
                {
                    surface.SetPixel((int)pixelX, (int)pixelY);
                }
            }
        }
    }

    private void PlotCurvePoint(PageSurface surface, double scale, int unitsPerEm, double x,
        double y, bool risingX, bool risingY)
    {
        if (FontMetrics2.Current().InvertRounding())
        {
            risingX = !risingX;
            risingY = !risingY;
        }
        // Same cell and fraction split as PlotLinePoint; only the thresholds differ, for example
        // fractionY < 0.3 instead of 0.5 when rising on both axes.
        double pixelX = x * scale / unitsPerEm;
        double pixelY = y * scale / unitsPerEm;
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);
        if (risingY)
        {
            if (risingX)
            {
                if (fractionX > 0.2 && fractionY < 0.3)
                {
                    surface.SetPixel((int)pixelX, (int)pixelY);
                }
            }
            else
            {
                if (fractionX > 0.5 && fractionY > 0.5)
                {
                    surface.SetPixel((int)pixelX, (int)pixelY);
                }
            }
        }
        else
        {
            if (risingX)
            {
                if (fractionX < 0.7 && fractionY < 0.5)
                {
                    surface.SetPixel((int)pixelX, (int)pixelY);
                }
            }
            else
            {
                if (fractionX < 0.6 && fractionY > 0.5)
                {
                    surface.SetPixel((int)pixelX, (int)pixelY);
                }
            }
        }
    }

    private void SnapElements(ElementCollection2 elements)
    {
        foreach (PageElement element in elements)
        {
            // Elements without hints keep their coordinates.
            if (element.Hints() == null)
            {
                continue;
            }
            BoxElement box = element as BoxElement;
            if (box != null)
            {
                // y is snapped to a region first, and SnapSegment gets the new y, so its same-row
                // test against neighbours uses the snapped value.
                box.SetY(SnapToRegion(box, box.Y()));
                box.SetX(SnapSegment(box, box.X(), box.Y(), source.Outline().Elements()));
                continue;
            }
            FrameElement frame = element as FrameElement;
            if (frame != null)
            {
                frame.SetY(SnapToRegion(frame, frame.Y()));
                frame.SetX(SnapSegment(frame, frame.X(), frame.Y(), source.Outline().Elements()));
                continue;
            }
            CurveElement curve = element as CurveElement;
            if (curve != null)
            {
                // Each of the curve's three points is snapped separately, y before x, against the
                // same hint list.
                curve.SetControlY1(SnapToRegion(curve, curve.ControlY1()));
                curve.SetControlX1(SnapSegment(curve, curve.ControlX1(), curve.ControlY1(), source.Outline().Elements()));
                curve.SetControlY2(SnapToRegion(curve, curve.ControlY2()));
                curve.SetControlX2(SnapSegment(curve, curve.ControlX2(), curve.ControlY2(), source.Outline().Elements()));
                curve.SetEndY(SnapToRegion(curve, curve.EndY()));
                curve.SetEndX(SnapSegment(curve, curve.EndX(), curve.EndY(), source.Outline().Elements()));
                continue;
            }
            GlyphElement glyph = element as GlyphElement;
            if (glyph != null)
            {
                glyph.SetY(SnapToRegion(glyph, glyph.Y()));
                glyph.SetX(SnapSegment(glyph, glyph.X(), glyph.Y(), source.Outline().Elements()));
            }
        }
    }

    private double SnapSegment(PageElement element, double x, double y, ElementCollection2 elements)
    {
        // The first FlowSegment hint that either contains x or finds a mirrored neighbour decides
        // the result; other hint types are ignored here.
        foreach (ListItem hint in element.Hints())
        {
            FlowSegment segment = hint as FlowSegment;
            if (segment == null)
            {
                continue;
            }
            if (segment.Contains(x))
            {
                return segment.Snap(x);
            }
            if (!FontMetrics2.Current().AlignNeighbours())
            {
                continue;
            }
            // A point outside the segment can still move if another element on the same row,
            // within Tolerance, lies on the other side of the segment at the same distance. Both
            // then shift by segment.Shift(), which keeps the pair symmetric. Example: with a
            // segment starting at 100 of width 20, x = 90 (10 before) pairs with a neighbour at
            // 130 (10 after).
            double gap;
            bool before;
            MeasureGap(segment, x, out gap, out before);
            // Only box, frame and glyph elements are checked as neighbours; the matching
            // neighbour's X is changed here as a side effect, and only the first match moves.
            foreach (PageElement other in elements)
            {
                if (ReferenceEquals(other, element))
                {
                    continue;
                }
                double otherGap;
                bool otherBefore;
                BoxElement box = other as BoxElement;
                if (box != null)
                {
                    if (!NumberHelper.AreClose(y, box.Y(), FontMetrics2.Current().Tolerance()))
                    {
                        continue;
                    }
                    MeasureGap(segment, box.X(), out otherGap, out otherBefore);
                    if (before == otherBefore ||
                        !NumberHelper.AreClose(Math.Abs(gap), Math.Abs(otherGap), FontMetrics2.Current().Tolerance()))
                    {
                        continue;
                    }
                    box.SetX(box.X() + segment.Shift());
                    return x + segment.Shift();
                }
                FrameElement frame = other as FrameElement;
                if (frame != null)
                {
                    if (!NumberHelper.AreClose(y, frame.Y(), FontMetrics2.Current().Tolerance()))
                    {
                        continue;
                    }
                    MeasureGap(segment, frame.X(), out otherGap, out otherBefore);
                    if (before == otherBefore ||
                        !NumberHelper.AreClose(Math.Abs(gap), Math.Abs(otherGap), FontMetrics2.Current().Tolerance()))
                    {
                        continue;
                    }
                    frame.SetX(frame.X() + segment.Shift());
                    return x + segment.Shift();
                }
                GlyphElement glyph = other as GlyphElement;
                if (glyph != null)
                {
                    if (!NumberHelper.AreClose(y, glyph.Y(), FontMetrics2.Current().Tolerance()))
                    {
                        continue;
                    }
                    MeasureGap(segment, glyph.X(), out otherGap, out otherBefore);
                    if (before == otherBefore ||
                        !NumberHelper.AreClose(Math.Abs(gap), Math.Abs(otherGap), FontMetrics2.Current().Tolerance()))
                    {
                        continue;
                    }
                    glyph.SetX(glyph.X() + segment.Shift());
                    return x + segment.Shift();
                }
            }
        }
        return x;
    }

    private void MeasureGap(FlowSegment segment, double value, out double gap, out bool before)
    {
        // Measures from the segment's start when value lies before it, otherwise from its far edge
        // at start + Width(); that second gap is negative when value falls inside, which is why
        // callers compare absolute gaps.
        before = false;
        if (value < segment.Start())
        {
            before = true;
            gap = segment.Start() - value;
            return;
        }
        gap = value - (segment.Start() + segment.Width());
    }

    private double SnapToRegion(PageElement element, double value)
    {
        // Returns the snap of the first FlowRegion that contains the value; if none does, the
        // value comes back unchanged.
        foreach (ListItem hint in element.Hints())
        {
            FlowRegion region = hint as FlowRegion;
            if (region != null)
            {
                if (region.Contains(value))
                {
                    return region.Snap(value);
                }
            }
        }
        return value;
    }

    private void AlignHints(HintGroup group, PageSurface surface)
    {
        int unitsPerEm = source.UnitsPerEm();
        double scale = surface.Scale();
        // One pixel in font units; for example 1000 units per em at a scale of 20 gives 50.
        double pixel = unitsPerEm / scale;
        foreach (ListItem item in group)
        {
            FlowRegion region = item as FlowRegion;
            if (region != null)
            {
                // Both edges are converted to pixels and rounded; the edge with the smaller
                // rounding error is placed on the grid, and a tie goes to the end edge.
                double start = region.Start() * scale / unitsPerEm;
                double roundedStart = Math.Round(start);
                double end = (region.Start() + region.Length()) * scale / unitsPerEm;
                double roundedEnd = Math.Round(end);
                // EdgeOffset's sign is chosen so the placed edge moves toward the region's
                // interior: for a positive length a start edge moves toward larger values and an
                // end edge toward smaller ones.
                double offset = FontMetrics2.Current().EdgeOffset();
                bool startAligned = false;
                if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd))
                {
                    if (region.Length() < 0)
                    {
                        offset = -offset;
                    }
                    region.SetPosition(unitsPerEm * roundedStart / scale + offset);
                    // Offset records how far alignment moved the region from its original start.
                    region.SetOffset(region.Position() - region.Start());
                    startAligned = true;
                }
                else
                {
                    if (region.Length() > 0)
                    {
                        offset = -offset;
                    }
                    region.SetPosition(unitsPerEm * roundedEnd / scale - region.Length() + offset);
                    region.SetOffset(region.Position() - region.Start());
                }
                // If the width exceeds a whole number of pixels by less than half a pixel, it is
                // cut to that many pixels minus Tolerance. Example with pixel 50: width 110 is 2
                // pixels plus 10, so it becomes 100 - Tolerance; width 130 has 30 over and is
                // kept.
                if (FontMetrics2.Current().FitWidths() && Math.Abs(region.Width()) > pixel)
                {
                    int pixels = (int)(Math.Abs(region.Width()) / pixel);
                    if (pixels > 0 && Math.Abs(region.Width()) - pixels * pixel < pixel / 2)
                    {
                        region.SetWidth(pixels * pixel - FontMetrics2.Current().Tolerance());
                        if (region.Width() < 0)
                        {
                            region.SetWidth(-region.Length());
                        }
                        // When the end edge was aligned, the position moves by the difference
                        // between the new width and the length, toward larger values for a
                        // positive width.
                        if (!startAligned)
                        {
                            double change = Math.Abs(region.Width() - region.Length());
                            region.SetPosition(region.Position() + (region.Width() > 0 ? change : -change));
                        }
                    }
                }
                continue;
            }
            FlowSegment segment = item as FlowSegment;
            if (segment != null)
            {
                // Same grid alignment and width fitting as for regions above, applied to a flow
                // segment.
                double start = segment.Start() * scale / unitsPerEm;
                double roundedStart = Math.Round(start);
                double end = (segment.Start() + segment.Length()) * scale / unitsPerEm;
                double roundedEnd = Math.Round(end);
                double offset = FontMetrics2.Current().EdgeOffset();
                bool startAligned = false;
                if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd))
                {
                    if (segment.Length() < 0)
                    {
                        offset = -offset;
                    }
                    segment.SetPosition(unitsPerEm * roundedStart / scale + offset);
                    segment.SetOffset(segment.Position() - segment.Start());
                    startAligned = true;
                }
                else
                {
                    if (segment.Length() > 0)
                    {
                        offset = -offset;
                    }
                    segment.SetPosition(unitsPerEm * roundedEnd / scale - segment.Length() + offset);
                    segment.SetOffset(segment.Position() - segment.Start());
                }
                if (FontMetrics2.Current().FitWidths() && Math.Abs(segment.Width()) > pixel)
                {
                    int pixels = (int)(Math.Abs(segment.Width()) / pixel);
                    if (pixels > 0 && Math.Abs(segment.Width()) - pixels * pixel < pixel / 2)
                    {
                        segment.SetWidth(pixels * pixel - FontMetrics2.Current().Tolerance());
                        if (segment.Width() < 0)
                        {
                            segment.SetWidth(-segment.Length());
                        }
                        if (!startAligned)
                        {
                            double change = Math.Abs(segment.Width() - segment.Length());
                            segment.SetPosition(segment.Position() + (segment.Width() > 0 ? change : -change));
                        }
                    }
                }
            }
        }
    }
}
