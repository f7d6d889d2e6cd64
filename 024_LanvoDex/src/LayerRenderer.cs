/*
 * Turns a viewport's outline into a monochrome bitmap in pixel space. Render scales the cursor and
 * shade from outline units to pixels. It can then grid-fit each layer's handler list and align
 * every element's coordinates against those handlers, and finally walks the elements as a pen
 * path, sampling lines and cubic curves. A sampled point is marked only when its position inside
 * the pixel passes thresholds chosen by its direction of travel. Grid fitting writes back into the
 * viewport's handlers and elements before drawing, so the drawn shape reflects those changes, and
 * every switch, step size and tolerance comes from the AppConfig singleton.
 */
using System;

/// <summary>
/// Rasterizes the outline of a viewport into a monochrome bitmap.
/// </summary>
internal class LayerRenderer
{
    /// <summary>
    /// Supplies units per em, cursor, shade, layers and elements; Render reads it and, with grid
    /// fitting on, passes adjusted values to its handlers and to its elements' setters.
    /// </summary>
    private Viewport m_viewport;
    /// <summary>
    /// Together with m_pointSize this sets the scale in ToPixels, which is pointSize times
    /// resolution over 72.
    /// </summary>
    private int m_resolution;
    private double m_pointSize;

    public LayerRenderer(Viewport viewport, int resolution, double pointSize)
    {
        m_viewport = viewport;
        m_resolution = resolution;
        m_pointSize = pointSize;
    }

    /// <summary>
    /// Grid-fits the outline when enabled and draws it into a new bitmap.
    /// </summary>
    public MonoBitmap Render()
    {
        // Every unit-to-pixel conversion below multiplies by this bitmap's Pixels and divides by
        // units.
        MonoBitmap bitmap = new MonoBitmap(m_resolution, m_pointSize);
        int units = m_viewport.UnitsPerEm();
        double pixels = bitmap.Pixels;
        // The cursor is floored like the traced points. For the shade the product is truncated
        // before the integer division by units, so it rounds toward zero. For example, cursor 500,
        // 16 pixels and 1000 units give 8 either way.
        bitmap.CursorX = (int)Math.Floor(m_viewport.CursorX() * pixels / units);
        bitmap.CursorY = (int)Math.Floor(m_viewport.CursorY() * pixels / units);
        bitmap.Shade = (int)(m_viewport.Shade() * pixels) / units;

        // Grid fitting runs only when it is enabled and at least one layer exists. All layers are
        // fitted before alignment, because AlignElements reads the handlers that GridFit has just
        // adjusted.
        if (AppConfig.Instance().GridFittingEnabled() && m_viewport.Layers().Count > 0)
        {
            foreach (HandlerList handlers in m_viewport.Layers())
            {
                GridFit(handlers, bitmap);
            }
            AlignElements(m_viewport.Elements().Items());
        }

        // Drawing has its own switch, so with drawing off the grid fitting still happens and the
        // returned bitmap carries only the cursor and shade.
        if (AppConfig.Instance().DrawingEnabled())
        {
            DrawElements(m_viewport.Elements(), bitmap, units, pixels);
        }
        return bitmap;
    }

    /// <summary>
    /// Converts a value in outline units to pixels.
    /// </summary>
    public double ToPixels(double value)
    {
        // For example, 12 points at 96 dpi give a scale of 16; with 1000 units, 530 units become
        // 8.48, and the int cast truncates that toward zero to 8.
        double scale = m_pointSize * m_resolution / 72d;
        return (int)(value * scale / m_viewport.UnitsPerEm());
    }

    private void DrawElements(IElementSource source, MonoBitmap bitmap, int units, double pixels)
    {
        // The pen starts at the origin, so a drawing element with no move before it is drawn from
        // (0, 0).
        double x = 0d;
        double y = 0d;
        // CommandA only moves the pen. Cell and ArcElement, arcs included, draw a straight segment
        // to their point, and CommandC draws a cubic from the pen through two control points. Each
        // drawing element leaves the pen at its end point.
        foreach (Element5 element in source.Items())
        {
            CommandA move = element as CommandA;
            if (move != null)
            {
                x = move.X();
                y = move.Y();
            }

            Cell cell = element as Cell;
            if (cell != null)
            {
                DrawLine(bitmap, pixels, units, x, y, cell.X(), cell.Y());
                x = cell.X();
                y = cell.Y();
            }

            ArcElement arc = element as ArcElement;
            if (arc != null)
            {
                DrawLine(bitmap, pixels, units, x, y, arc.X(), arc.Y());
                x = arc.X();
                y = arc.Y();
            }

            CommandC curve = element as CommandC;
            if (curve != null)
            {
                DrawCubicBezier(bitmap, pixels, units, x, y, curve.Control1X(), curve.Control1Y(), curve.Control2X(), curve.Control2Y(), curve.EndX(), curve.EndY());
                x = curve.EndX();
                y = curve.EndY();
            }
        }
    }

    private void DrawLine(MonoBitmap bitmap, double pixels, int units, double x0, double y0, double x1, double y1)
    {
        double previousX = 0d;
        double previousY = 0d;
        int count = 0;
        // The axis with the larger change is the one stepped, so consecutive samples are at most
        // one step apart on both axes. A zero-length segment falls to the else branch, takes one
        // sample and plots nothing. In the else branch x0 != x1 implies y1 != y0, so its division
        // is defined.
        if (x0 != x1 && Math.Abs(x1 - x0) >= Math.Abs(y1 - y0))
        {
            // The step is LineStep toward x1, and the loop stops at the last sample not past x1,
            // so x1 itself is sampled only when the steps land on it exactly.
            for (double x = x0; x1 > x0 ? x <= x1 : x >= x1; x += x1 > x0 ? AppConfig.Instance().LineStep() : -AppConfig.Instance().LineStep())
            {
                double y = (y1 - y0) * ((x - x0) / (x1 - x0)) + y0;
                // Plotting begins with the third sample; the first two only set previousX and
                // previousY, which feed the direction flags.
                if (count > 1)
                {
                    PlotLinePoint(bitmap, pixels, units, x, y, x > previousX, y > previousY);
                }
                previousX = x;
                previousY = y;
                count++;
            }
        }
        else
        {
            for (double y = y0; y1 > y0 ? y <= y1 : y >= y1; y += y1 > y0 ? AppConfig.Instance().LineStep() : -AppConfig.Instance().LineStep())
            {
                // A vertical segment keeps x fixed at x0 instead of interpolating.
                double x = x0 != x1 ? (x1 - x0) * ((y - y0) / (y1 - y0)) + x0 : x0;
                if (count > 1)
                {
                    PlotLinePoint(bitmap, pixels, units, x, y, x > previousX, y > previousY);
                }
                previousX = x;
                previousY = y;
                count++;
            }
        }
    }

    /// <summary>
    /// Samples a cubic Bezier curve and plots its points.
    /// </summary>
    public void DrawCubicBezier(MonoBitmap bitmap, double pixels, int units, double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3)
    {
        double previousX = 0d;
        double previousY = 0d;
        // These are power-basis coefficients: ax t^3 + bx t^2 + cx t + x0 equals the Bernstein
        // form of the cubic, giving x0 at t = 0 and x3 at t = 1.
        double cx = 3d * (x1 - x0);
        double cy = 3d * (y1 - y0);
        double bx = 3d * (x2 - x1) - cx;
        double by = 3d * (y2 - y1) - cy;
        double ax = x3 - x0 - cx - bx;
        double ay = y3 - y0 - cy - by;
        int samples = (int)AppConfig.Instance().CurveSamples();
        // Samples are spread evenly over [0, 1]; for example, 11 samples give a step of 0.1 and t
        // values 0, 0.1, up to 1.
        double step = 1d / (samples - 1d);
        for (int i = 0; i < samples; i++)
        {
            double t = i * step;
            double x = ax * Math.Pow(t, 3d) + bx * Math.Pow(t, 2d) + cx * t + x0;
            double y = ay * Math.Pow(t, 3d) + by * Math.Pow(t, 2d) + cy * t + y0;
            // As in DrawLine, the first two samples are not plotted and only seed the direction
            // comparison.
            if (i > 1)
            {
                PlotCurvePoint(bitmap, pixels, units, x, y, x > previousX, y > previousY);
            }
            previousX = x;
            previousY = y;
        }
    }

    private void PlotLinePoint(MonoBitmap bitmap, double pixels, int units, double x, double y, bool increasingX, bool increasingY)
    {
        // InvertDirection flips both flags, so each case below then applies the thresholds of the
        // opposite direction.
        if (AppConfig.Instance().InvertDirection())
        {
            increasingX = !increasingX;
            increasingY = !increasingY;
        }
        // Example: x = 330 with 16 pixels and 1000 units gives 5.28, so column 5 with fractionX
        // 0.28. A pixel coordinate of -0.3 gives column -1 with fraction 0.7.
        double pixelX = x * pixels / units;
        double pixelY = y * pixels / units;
        // Flooring keeps the fraction in [0, 1) for negative coordinates too.
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);

        // The direction picks which thresholds apply. Rising x and y need fractionX above 0.2 and
        // fractionY below 0.5, so the column-5 point above is marked when its fractionY is under
        // one half.
        if (increasingY)
        {
            if (increasingX)
            {
                if (fractionX > 0.2 && fractionY < 0.5)
                    bitmap.MarkPixel((int)pixelX, (int)pixelY);
            }
            else if (fractionX > 0.3 && fractionY > 0.5)
            {
                bitmap.MarkPixel((int)pixelX, (int)pixelY);
            }
        }
        else
        {
            if (increasingX)
            {
                if (fractionX < 0.7 && fractionY < 0.5)
                    bitmap.MarkPixel((int)pixelX, (int)pixelY);
            }
            else if (fractionX < 0.9 && fractionY > 0.5)
            {
                bitmap.MarkPixel((int)pixelX, (int)pixelY);
            }
        }
    }

    private void PlotCurvePoint(MonoBitmap bitmap, double pixels, int units, double x, double y, bool increasingX, bool increasingY)
    {
        if (AppConfig.Instance().InvertDirection())
        {
            increasingX = !increasingX;
            increasingY = !increasingY;
        }
        // Same scheme as PlotLinePoint with curve thresholds. The fractionY cutoff for rising x
        // and y is 0.3, and the fractionX cutoffs for the two falling-x cases are 0.5 and 0.6; the
        // rising-x, falling-y case matches the line.
        double pixelX = x * pixels / units;
        double pixelY = y * pixels / units;
        double fractionX = pixelX - Math.Floor(pixelX);
        double fractionY = pixelY - Math.Floor(pixelY);
        pixelX = Math.Floor(pixelX);
        pixelY = Math.Floor(pixelY);

        if (increasingY)
        {
            if (increasingX)
            {
                if (fractionX > 0.2 && fractionY < 0.3)
                    bitmap.MarkPixel((int)pixelX, (int)pixelY);
            }
            else if (fractionX > 0.5 && fractionY > 0.5)
            {
                bitmap.MarkPixel((int)pixelX, (int)pixelY);
            }
        }
        else
        {
            if (increasingX)
            {
                if (fractionX < 0.7 && fractionY < 0.5)
                    bitmap.MarkPixel((int)pixelX, (int)pixelY);
            }
            else if (fractionX < 0.6 && fractionY > 0.5)
            {
                bitmap.MarkPixel((int)pixelX, (int)pixelY);
            }
        }
    }

    private void AlignElements(ElementList elements)
    {
        foreach (Element5 element in elements)
        {
            // Elements with no handler list are left as they are.
            if (element.Handlers() == null)
                continue;

            CommandA move = element as CommandA;
            Cell cell;
            CommandC curve;
            ArcElement arc;
            if (move != null)
            {
                // Y is aligned first, and the aligned Y goes to AlignX, whose neighbour search
                // compares it with the other elements' current Y.
                move.SetY(AlignY(move, move.Y()));
                move.SetX(AlignX(move, move.X(), move.Y(), m_viewport.Elements().Items()));
            }
            else if ((cell = element as Cell) != null)
            {
                cell.SetY(AlignY(cell, cell.Y()));
                cell.SetX(AlignX(cell, cell.X(), cell.Y(), m_viewport.Elements().Items()));
            }
            else if ((curve = element as CommandC) != null)
            {
                // Each control point and the end point of a curve is aligned separately, Y before
                // X for each.
                curve.SetControl1Y(AlignY(curve, curve.Control1Y()));
                curve.SetControl1X(AlignX(curve, curve.Control1X(), curve.Control1Y(), m_viewport.Elements().Items()));
                curve.SetControl2Y(AlignY(curve, curve.Control2Y()));
                curve.SetControl2X(AlignX(curve, curve.Control2X(), curve.Control2Y(), m_viewport.Elements().Items()));
                curve.SetEndY(AlignY(curve, curve.EndY()));
                curve.SetEndX(AlignX(curve, curve.EndX(), curve.EndY(), m_viewport.Elements().Items()));
            }
            else if ((arc = element as ArcElement) != null)
            {
                arc.SetY(AlignY(arc, arc.Y()));
                arc.SetX(AlignX(arc, arc.X(), arc.Y(), m_viewport.Elements().Items()));
            }
        }
    }

    private double AlignX(Element5 element, double x, double y, ElementList elements)
    {
        // Only CurveLine handlers count here. The first one that contains x, or finds a matching
        // neighbour, decides the result; x comes back unchanged when none does.
        foreach (CurveTerm term in element.Handlers())
        {
            CurveLine line = term as CurveLine;
            if (line == null)
                continue;
            if (line.Contains(x))
                return line.Apply(x);
            // With neighbour alignment on, a point outside the line looks for a partner on the
            // other side.
            if (!AppConfig.Instance().AlignNeighbours())
                continue;

            double distance;
            bool before;
            Distance(line, x, out distance, out before);
            // A partner is a move, cell or arc other than this element, at the same y within
            // Tolerance, on the opposite side of the line and at an equal distance within
            // Tolerance; curves are never partners. The partner is shifted by the same Shift as
            // this point. For example, with Start 100 and Length 50, points at 80 and 170 are both
            // 20 away, so both move.
            foreach (Element5 other in elements)
            {
                if (ReferenceEquals(other, element))
                    continue;

                double otherDistance;
                bool otherBefore;
                CommandA move = other as CommandA;
                Cell cell;
                ArcElement arc;
                if (move != null)
                {
                    if (!FloatComparison.AreEqual(y, move.Y(), AppConfig.Instance().Tolerance()))
                        continue;
                    Distance(line, move.X(), out otherDistance, out otherBefore);
                    if (before == otherBefore)
                        continue;
                    if (!FloatComparison.AreEqual(Math.Abs(distance), Math.Abs(otherDistance), AppConfig.Instance().Tolerance()))
                        continue;
                    move.SetX(move.X() + line.Shift());
                    return x + line.Shift();
                }
                else if ((cell = other as Cell) != null)
                {
                    if (!FloatComparison.AreEqual(y, cell.Y(), AppConfig.Instance().Tolerance()))
                        continue;
                    Distance(line, cell.X(), out otherDistance, out otherBefore);
                    if (before == otherBefore)
                        continue;
                    if (!FloatComparison.AreEqual(Math.Abs(distance), Math.Abs(otherDistance), AppConfig.Instance().Tolerance()))
                        continue;
                    cell.SetX(cell.X() + line.Shift());
                    return x + line.Shift();
                }
                else if ((arc = other as ArcElement) != null)
                {
                    if (!FloatComparison.AreEqual(y, arc.Y(), AppConfig.Instance().Tolerance()))
                        continue;
                    Distance(line, arc.X(), out otherDistance, out otherBefore);
                    if (before == otherBefore)
                        continue;
                    if (!FloatComparison.AreEqual(Math.Abs(distance), Math.Abs(otherDistance), AppConfig.Instance().Tolerance()))
                        continue;
                    arc.SetX(arc.X() + line.Shift());
                    return x + line.Shift();
                }
            }
        }
        return x;
    }

    private void Distance(CurveLine line, double value, out double distance, out bool before)
    {
        // A value below Start is before the line and measured from Start. Any other value is
        // measured from Start + Length, which gives a negative distance when the value lies below
        // that end.
        before = false;
        if (value < line.Start())
        {
            before = true;
            distance = line.Start() - value;
            return;
        }
        distance = value - (line.Start() + line.Length());
    }

    private double AlignY(Element5 element, double y)
    {
        // The first SliderRange whose IsWithin accepts y decides the result through Advance; y
        // comes back unchanged when none does.
        foreach (CurveTerm term in element.Handlers())
        {
            SliderRange range = term as SliderRange;
            if (range == null)
                continue;
            if (!range.IsWithin(y))
                continue;
            return range.Advance(y);
        }
        return y;
    }

    private void GridFit(HandlerList handlers, MonoBitmap bitmap)
    {
        int units = m_viewport.UnitsPerEm();
        double pixels = bitmap.Pixels;
        // With 1000 units and 16 pixels one pixel is 62.5 units, and the examples below use these
        // numbers.
        double unitsPerPixel = units / pixels;
        foreach (CurveTerm term in handlers)
        {
            SliderRange range = term as SliderRange;
            if (range != null)
            {
                double start = range.Origin() * pixels / units;
                double roundedStart = Math.Round(start);
                double end = (range.Origin() + range.Width()) * pixels / units;
                double roundedEnd = Math.Round(end);
                double offset = AppConfig.Instance().SnapOffset();
                bool snappedStart;
                // The edge nearer a whole pixel is snapped, and the other edge follows. Example:
                // Origin 130 and Width 200 map to 2.08 and 5.28. The start is off by 0.08 against
                // 0.28, so it goes to pixel 2, which is 125 units plus the signed SnapOffset.
                if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd))
                {
                    // SnapOffset is negated for a negative Width when the start is snapped, and
                    // for a positive Width when the end is snapped.
                    if (range.Width() < 0d)
                        offset = -offset;
                    range.IsValid(units * roundedStart / pixels + offset);
                    range.Scale(range.Position() - range.Origin());
                    snappedStart = true;
                }
                else
                {
                    if (range.Width() > 0d)
                        offset = -offset;
                    // Snapping the end puts the start at the rounded end minus Width: with end
                    // pixel 5 that is 312.5 - 200 = 112.5, before the offset.
                    range.IsValid(units * roundedEnd / pixels - range.Width() + offset);
                    range.Scale(range.Position() - range.Origin());
                    snappedStart = false;
                }

                if (!AppConfig.Instance().SnapToGrid())
                    continue;
                // Length snapping needs an Extent longer than one pixel, with under half a pixel
                // left over beyond a whole number of pixels. Extent 200 gives 3 pixels (187.5)
                // with 12.5 left, so Width becomes 187.5 minus Tolerance. Extent 220 leaves 32.5,
                // which is above 31.25, so it is kept.
                if (!(Math.Abs(range.Extent()) > unitsPerPixel))
                    continue;
                int count = (int)(Math.Abs(range.Extent()) / unitsPerPixel);
                if (count <= 0)
                    continue;
                if (!(Math.Abs(range.Extent()) - count * unitsPerPixel < unitsPerPixel / 2d))
                    continue;
                range.Width(count * unitsPerPixel - AppConfig.Instance().Tolerance());
                // Width takes the sign of Extent.
                if (range.Extent() < 0d)
                    range.Width(-range.Width());
                // A snapped start stays where it is. Otherwise the position moves by the gap
                // between Extent and the new Width, in the direction of Extent's sign.
                if (snappedStart)
                    continue;
                double excess = Math.Abs(range.Extent() - range.Width());
                double position = range.Position();
                range.IsValid(position + (range.Extent() > 0d ? excess : -excess));
            }
            else
            {
                CurveLine line = term as CurveLine;
                if (line == null)
                    continue;

                // CurveLine handlers go through the same edge choice, offset signs and length
                // snapping, with Start, Delta, Target and Length in the roles that Origin, Width,
                // Position and Extent play for ranges.
                double start = line.Start() * pixels / units;
                double roundedStart = Math.Round(start);
                double end = (line.Start() + line.Delta()) * pixels / units;
                double roundedEnd = Math.Round(end);
                double offset = AppConfig.Instance().SnapOffset();
                bool snappedStart;
                if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd))
                {
                    if (line.Delta() < 0d)
                        offset = -offset;
                    line.SetTarget(units * roundedStart / pixels + offset);
                    line.SetDelta(line.Target() - line.Start());
                    snappedStart = true;
                }
                else
                {
                    if (line.Delta() > 0d)
                        offset = -offset;
                    line.SetTarget(units * roundedEnd / pixels - line.Delta() + offset);
                    line.SetDelta(line.Target() - line.Start());
                    snappedStart = false;
                }

                if (!AppConfig.Instance().SnapToGrid())
                    continue;
                if (!(Math.Abs(line.Length()) > unitsPerPixel))
                    continue;
                int count = (int)(Math.Abs(line.Length()) / unitsPerPixel);
                if (count <= 0)
                    continue;
                if (!(Math.Abs(line.Length()) - count * unitsPerPixel < unitsPerPixel / 2d))
                    continue;
                line.SetDelta(count * unitsPerPixel - AppConfig.Instance().Tolerance());
                if (line.Length() < 0d)
                    line.SetDelta(-line.Delta());
                if (snappedStart)
                    continue;
                // As for ranges: when the start was not snapped, Target moves by |Length - Delta|
                // in the direction of Length's sign.
                double excess = Math.Abs(line.Length() - line.Delta());
                double target = line.Target();
                line.SetTarget(target + (line.Length() > 0d ? excess : -excess));
            }
        }
    }
}
