/*
 * Sizes a device canvas from a document and draws the document's action list onto it as sampled
 * lines and cubic curves. RenderLayout scales the document's width, height and baseline by the
 * canvas resolution over the document resolution. If the Enabled setting is on and resources
 * exist, AlignSegments first moves each resource segment onto device-pixel boundaries and stores
 * its Offset. SnapPoints then moves element coordinates in place using those segments, and SnapX
 * reads the stored Offset values. If Snapping is on, DrawActions walks the actions, and the two
 * plot methods decide, sample by sample, which pixels to set.
 */
using System;

internal class PageRenderer5
{
    /// <summary>
    /// Supplies the size, resources and actions. Its elements are changed in place by SnapPoints
    /// and SnapX.
    /// </summary>
    private DocumentModel document;

    /// <summary>
    /// Passed to Canvas2 and also used by ConvertToDeviceUnits, together with zoom.
    /// </summary>
    private int dpi;

    private double zoom;

    /// <summary>
    /// Stores the arguments without checks. A null document only fails later, when RenderLayout or
    /// ConvertToDeviceUnits reads it.
    /// </summary>
    public PageRenderer5(DocumentModel A_0, int A_1, double A_2)
    {
        this.document = A_0;
        this.dpi = A_1;
        this.zoom = A_2;
    }

    /// <summary>
    /// Builds a new canvas on each call. Snapping writes into the document's elements, so a second
    /// call works from coordinates that were already moved.
    /// </summary>
    public Canvas2 RenderLayout()
    {
        Canvas2 canvas = new Canvas2(this.dpi, this.zoom);
        int resolution = this.document.Resolution();
        double canvasResolution = canvas.Resolution();
        // The first two values are floored like the traced samples. For the baseline the product is
        // cast to int before the integer division by the document resolution, so it is truncated.
        // For example, a width of 612 at resolution 72 on a 96 canvas gives 816 both ways.
        canvas.Width((int)Math.Floor(this.document.Width() * canvasResolution / resolution));
        canvas.Height((int)Math.Floor(this.document.Height() * canvasResolution / resolution));
        canvas.Baseline((int)(this.document.Baseline() * canvasResolution) / resolution);

        // All resources are aligned before any point is snapped, so each segment's Offset and
        // AlignedStart are set before SnapX and SnapY read them.
        if (AppSettings.Instance().Enabled() && this.document.Resources().Count > 0)
        {
            foreach (ResourceCollection resource in this.document.Resources())
            {
                this.AlignSegments(resource, canvas);
            }
            this.SnapPoints(this.document.Actions().Items());
        }

        // Drawing depends only on the Snapping setting, not on Enabled. With it off, the canvas
        // comes back sized but this code sets no pixel on it.
        if (AppSettings.Instance().Snapping())
        {
            this.DrawActions(this.document.Actions(), canvas, resolution, canvasResolution);
        }

        return canvas;
    }

    /// <summary>
    /// Multiplies by zoom * dpi / 72, divides by the document resolution and truncates toward zero,
    /// so the result has no fraction. For example, 720 with zoom 1, dpi 144 and resolution 72 gives
    /// a factor of 2, and 1440 / 72 = 20.
    /// </summary>
    public double ConvertToDeviceUnits(double A_0)
    {
        double factor = (double)this.zoom * this.dpi / 72.0;
        return (int)(A_0 * factor / this.document.Resolution());
    }

    /// <summary>
    /// Keeps a current point that starts at (0, 0). A Point2D only moves it. ArcShape and
    /// OffsetAction draw a straight line to their X, Y. CurveShape draws a cubic ending at X3, Y3.
    /// Any segment drawn before the first Point2D starts at the origin, and elements of other types
    /// are ignored.
    /// </summary>
    private void DrawActions(ActionList A_0, Canvas2 A_1, int A_2, double A_3)
    {
        double num = 0.0;
        double num2 = 0.0;
        foreach (Element3 element in A_0.Items())
        {
            Point2D point = element as Point2D;
            if (point != null)
            {
                num = point.X();
                num2 = point.Y();
            }

            ArcShape arc = element as ArcShape;
            if (arc != null)
            {
                this.DrawLine(A_1, A_3, A_2, num, num2, arc.X(), arc.Y());
                num = arc.X();
                num2 = arc.Y();
            }

            OffsetAction offset = element as OffsetAction;
            if (offset != null)
            {
                this.DrawLine(A_1, A_3, A_2, num, num2, offset.X(), offset.Y());
                num = offset.X();
                num2 = offset.Y();
            }

            CurveShape curve = element as CurveShape;
            if (curve != null)
            {
                this.DrawCubicCurve(A_1, A_3, A_2, num, num2, curve.X1(), curve.Y1(), curve.X2(),
                    curve.Y2(), curve.X3(), curve.Y3());
                num = curve.X3();
                num2 = curve.Y3();
            }
        }
    }

    /// <summary>
    /// Draws from (A_3, A_4) to (A_5, A_6) in document units. It samples every Scale units along
    /// the longer axis and reaches the end point only when it falls on a step. For example, (0,0)
    /// to (10,2) with Scale 1 samples x = 0..10 with y = 0.2x.
    /// </summary>
    private void DrawLine(Canvas2 A_0, double A_1, int A_2, double A_3, double A_4, double A_5, double A_6)
    {
        double previousX = 0.0;
        double previousY = 0.0;
        int count = 0;

        // A line with equal x values, or one that changes more along y, is stepped along y, so a
        // steep line gets as many samples as its height needs.
        if (A_3 == A_5 || Math.Abs(A_6 - A_4) > Math.Abs(A_5 - A_3))
        {
            double y = A_4;
            while (A_6 > A_4 ? y <= A_6 : y >= A_6)
            {
                // When both points are equal, the general formula would compute 0 * (0 / 0) = NaN.
                // The ternary keeps x at A_3 for vertical and zero-length lines.
                double lineX = A_3 == A_5 ? A_3 : (A_5 - A_3) * ((y - A_4) / (A_6 - A_4)) + A_3;
                // The first two samples only set previousX and previousY, and plotting starts with
                // the third sample. A line that gives fewer than three samples therefore sets no
                // pixel; a zero-length line, for instance, gives only one.
                if (count > 1)
                {
                    this.PlotLinePixel(A_0, A_1, A_2, lineX, y, lineX > previousX, y > previousY);
                }
                previousX = lineX;
                previousY = y;
                count++;
                // Scale is read on every step, and its sign is flipped to move toward the end
                // point.
                y += A_6 > A_4 ? AppSettings.Instance().Scale() : -AppSettings.Instance().Scale();
            }
            return;
        }

        // In this branch A_5 differs from A_3, because equal x values take the y branch, so the
        // division below never divides by zero.
        double x = A_3;
        while (A_5 > A_3 ? x <= A_5 : x >= A_5)
        {
            double y = (A_6 - A_4) * ((x - A_3) / (A_5 - A_3)) + A_4;
            if (count > 1)
            {
                this.PlotLinePixel(A_0, A_1, A_2, x, y, x > previousX, y > previousY);
            }
            previousX = x;
            previousY = y;
            count++;
            x += A_5 > A_3 ? AppSettings.Instance().Scale() : -AppSettings.Instance().Scale();
        }
    }

    /// <summary>
    /// Converts the Bezier from (A_3, A_4) through controls (A_5, A_6) and (A_7, A_8) to (A_9,
    /// A_10) into power form: c = 3(P1 - P0), b = 3(P2 - P1) - c, a = P3 - P0 - c - b. It then
    /// samples MaxScale evenly spaced t values from 0 to 1 inclusive. Unlike DrawLine, the sample
    /// count does not depend on the curve's length.
    /// </summary>
    public void DrawCubicCurve(Canvas2 A_0, double A_1, int A_2, double A_3, double A_4, double A_5,
        double A_6, double A_7, double A_8, double A_9, double A_10)
    {
        double previousX = 0.0;
        double previousY = 0.0;
        double num6 = 3.0 * (A_5 - A_3);
        double num7 = 3.0 * (A_6 - A_4);
        double num8 = 3.0 * (A_7 - A_5) - num6;
        double num9 = 3.0 * (A_8 - A_6) - num7;
        double num10 = A_9 - A_3 - num6 - num8;
        double num11 = A_10 - A_4 - num7 - num9;
        int num12 = (int)AppSettings.Instance().MaxScale();
        // With MaxScale 5 the step is 0.25, giving t = 0, 0.25, 0.5, 0.75, 1. As in DrawLine,
        // samples 0 and 1 are not plotted, so a MaxScale of 2 or less draws nothing.
        double num13 = 1.0 / (num12 - 1.0);
        for (int num14 = 0; num14 < num12; num14++)
        {
            double num15 = num14 * num13;
            double x =
                num10 * Math.Pow(num15, 3.0) + num8 * Math.Pow(num15, 2.0) + num6 * num15 + A_3;
            double y =
                num11 * Math.Pow(num15, 3.0) + num9 * Math.Pow(num15, 2.0) + num7 * num15 + A_4;
            if (num14 > 1)
            {
                this.PlotCurvePixel(A_0, A_1, A_2, x, y, x > previousX, y > previousY);
            }
            previousX = x;
            previousY = y;
        }
    }

    /// <summary>
    /// Converts a sample to device units by canvas resolution over document resolution. It sets the
    /// pixel only if the fractional position falls in a window chosen by the direction flags: A_5
    /// means x grew since the previous sample and A_6 means y grew. A fractional y of exactly 0.5
    /// never plots, because every branch uses a strict comparison.
    /// </summary>
    private void PlotLinePixel(Canvas2 A_0, double A_1, int A_2, double A_3, double A_4, bool A_5,
        bool A_6)
    {
        // DebugMode inverts both flags, so the window for the opposite direction is used.
        if (AppSettings.Instance().DebugMode())
        {
            A_5 = !A_5;
            A_6 = !A_6;
        }

        double num = A_3 * A_1 / A_2;
        double num2 = A_4 * A_1 / A_2;
        // The fractional part within the device pixel. Flooring keeps it in [0, 1) for negative
        // coordinates too.
        double num3 = num - Math.Floor(num);
        double num4 = num2 - Math.Floor(num2);
        num = Math.Floor(num);
        num2 = Math.Floor(num2);

        bool plot;
        // For example, with both values growing, a device position of (10.4, 20.3) has fractions
        // 0.4 and 0.3, which passes this test and sets pixel (10, 20).
        if (A_5 && A_6)
        {
            plot = num3 > 0.2 && num4 < 0.5;
        }
        else if (A_6)
        {
            plot = num3 > 0.3 && num4 > 0.5;
        }
        else if (A_5)
        {
            plot = num3 < 0.7 && num4 < 0.5;
        }
        else
        {
            plot = num3 < 0.9 && num4 > 0.5;
        }

        if (plot)
        {
            A_0.SetPixel((int)num, (int)num2);
        }
    }

    /// <summary>
    /// Same conversion and pixel test as PlotLinePixel, but with different windows. When both
    /// values grow, the fractional y must be below 0.3, and a lone growing y needs a fractional x
    /// above 0.5.
    /// </summary>
    private void PlotCurvePixel(Canvas2 A_0, double A_1, int A_2, double A_3, double A_4, bool A_5,
        bool A_6)
    {
        if (AppSettings.Instance().DebugMode())
        {
            A_5 = !A_5;
            A_6 = !A_6;
        }

        double num = A_3 * A_1 / A_2;
        double num2 = A_4 * A_1 / A_2;
        double num3 = num - Math.Floor(num);
        double num4 = num2 - Math.Floor(num2);
        num = Math.Floor(num);
        num2 = Math.Floor(num2);

        bool plot;
        if (A_5 && A_6)
        {
            plot = num3 > 0.2 && num4 < 0.3;
        }
        else if (A_6)
        {
            plot = num3 > 0.5 && num4 > 0.5;
        }
        else if (A_5)
        {
            plot = num3 < 0.7 && num4 < 0.5;
        }
        else
        {
            plot = num3 < 0.6 && num4 > 0.5;
        }

        if (plot)
        {
            A_0.SetPixel((int)num, (int)num2);
        }
    }

    /// <summary>
    /// Elements without a parent are skipped, because SnapX and SnapY walk the parent's parts. Each
    /// Y is snapped before its X, since SnapX pairs elements by their Y value. SnapX may shift
    /// another element's X; if that element comes later in this loop, it is snapped again from the
    /// shifted value.
    /// </summary>
    private void SnapPoints(PageCollection2 A_0)
    {
        foreach (Element3 element in A_0)
        {
            if (element.Parent() == null)
            {
                continue;
            }

            Point2D point = element as Point2D;
            if (point != null)
            {
                point.Y(this.SnapY(point, point.Y()));
                point.X(this.SnapX(point, point.X(), point.Y(), this.document.Actions().Items()));
                continue;
            }

            ArcShape arc = element as ArcShape;
            if (arc != null)
            {
                arc.Y(this.SnapY(arc, arc.Y()));
                arc.X(this.SnapX(arc, arc.X(), arc.Y(), this.document.Actions().Items()));
                continue;
            }

            CurveShape curve = element as CurveShape;
            if (curve != null)
            {
                curve.Y1(this.SnapY(curve, curve.Y1()));
                curve.X1(this.SnapX(curve, curve.X1(), curve.Y1(), this.document.Actions().Items()));
                curve.Y2(this.SnapY(curve, curve.Y2()));
                curve.X2(this.SnapX(curve, curve.X2(), curve.Y2(), this.document.Actions().Items()));
                curve.Y3(this.SnapY(curve, curve.Y3()));
                curve.X3(this.SnapX(curve, curve.X3(), curve.Y3(), this.document.Actions().Items()));
                continue;
            }

            OffsetAction offset = element as OffsetAction;
            if (offset != null)
            {
                offset.Y(this.SnapY(offset, offset.Y()));
                offset.X(this.SnapX(offset, offset.X(), offset.Y(), this.document.Actions().Items()));
            }
        }
    }

    /// <summary>
    /// Returns Map(x) from the first Segment whose Contains accepts x. Otherwise, when Visible is
    /// on, it looks for a partner on the same row (Y within Threshold) that lies on the other side
    /// of the segment at the same absolute distance. It then shifts both the partner and x by the
    /// segment's Offset. With no match, x is returned unchanged.
    /// </summary>
    private double SnapX(Element3 A_0, double A_1, double A_2, PageCollection2 A_3)
    {
        foreach (ElementPart part in A_0.Parent())
        {
            Segment segment = part as Segment;
            if (segment == null)
            {
                continue;
            }

            if (segment.Contains(A_1))
            {
                return segment.Map(A_1);
            }

            if (!AppSettings.Instance().Visible())
            {
                continue;
            }

            double distance;
            bool before;
            this.MeasureDistance(segment, A_1, out distance, out before);

            // For example, a segment with Start 10 and Length 5 ends at 15. An x of 8 is 2 before
            // it, and a partner at x = 17 on the same row is 2 after it, so both move by Offset.
            // The search returns on the first partner found, so at most one other element moves
            // per call.
            foreach (Element3 other in A_3)
            {
                // Compares references, so an element is never paired with itself even if equality
                // is overloaded.
                if ((object)other == (object)A_0)
                {
                    continue;
                }

                double otherDistance;
                bool otherBefore;

                Point2D point = other as Point2D;
                if (point != null)
                {
                    if (!FloatComparer.AreEqualWithin(A_2, point.Y(), AppSettings.Instance().Threshold()))
                    {
                        continue;
                    }
                    this.MeasureDistance(segment, point.X(), out otherDistance, out otherBefore);
                    if (before == otherBefore ||
                        !FloatComparer.AreEqualWithin(Math.Abs(distance), Math.Abs(otherDistance),
                            AppSettings.Instance().Threshold()))
                    {
                        continue;
                    }
                    point.X(point.X() + segment.Offset());
                    return A_1 + segment.Offset();
                }

                ArcShape arc = other as ArcShape;
                if (arc != null)
                {
                    if (!FloatComparer.AreEqualWithin(A_2, arc.Y(), AppSettings.Instance().Threshold()))
                    {
                        continue;
                    }
                    this.MeasureDistance(segment, arc.X(), out otherDistance, out otherBefore);
                    if (before == otherBefore ||
                        !FloatComparer.AreEqualWithin(Math.Abs(distance), Math.Abs(otherDistance),
                            AppSettings.Instance().Threshold()))
                    {
                        continue;
                    }
                    arc.X(arc.X() + segment.Offset());
                    return A_1 + segment.Offset();
                }

                OffsetAction offset = other as OffsetAction;
                if (offset != null)
                {
                    if (!FloatComparer.AreEqualWithin(A_2, offset.Y(), AppSettings.Instance().Threshold()))
                    {
                        continue;
                    }
                    this.MeasureDistance(segment, offset.X(), out otherDistance, out otherBefore);
                    if (before == otherBefore ||
                        !FloatComparer.AreEqualWithin(Math.Abs(distance), Math.Abs(otherDistance),
                            AppSettings.Instance().Threshold()))
                    {
                        continue;
                    }
                    offset.X(offset.X() + segment.Offset());
                    return A_1 + segment.Offset();
                }
            }
        }

        return A_1;
    }

    /// <summary>
    /// Sets A_3 and returns the gap to Start when x lies before the segment. Otherwise it returns x
    /// minus the end (Start + Length), which is negative for an x inside, so callers compare
    /// absolute values.
    /// </summary>
    private void MeasureDistance(Segment A_0, double A_1, out double A_2, out bool A_3)
    {
        A_3 = false;
        if (A_1 < A_0.Start())
        {
            A_3 = true;
            A_2 = A_0.Start() - A_1;
            return;
        }
        A_2 = A_1 - (A_0.Start() + A_0.Length());
    }

    /// <summary>
    /// Only PathSegment parts are considered, and the first one that contains y maps it. Otherwise
    /// y is returned as is.
    /// </summary>
    private double SnapY(Element3 A_0, double A_1)
    {
        foreach (ElementPart part in A_0.Parent())
        {
            PathSegment segment = part as PathSegment;
            if (segment == null)
            {
                continue;
            }

            if (segment.Contains(A_1))
            {
                return segment.Map(A_1);
            }
        }

        return A_1;
    }

    /// <summary>
    /// For each part, it converts the start and end to device pixels and snaps whichever lies
    /// nearer a whole pixel, with ties going to the end. Precision is signed so it nudges the
    /// snapped edge toward the segment's interior. With resolution 72, canvas 96, start 10 and
    /// length 30, both ends are 0.333 off, so the end snaps to 53, giving AlignedStart 9.75 -
    /// Precision and Offset -0.25 - Precision.
    /// </summary>
    private void AlignSegments(ResourceCollection A_0, Canvas2 A_1)
    {
        int resolution = this.document.Resolution();
        double canvasResolution = A_1.Resolution();
        // Document units per device pixel; for example, 72 / 96 = 0.75.
        double pixelSize = resolution / canvasResolution;

        foreach (ElementPart part in A_0)
        {
            PathSegment path = part as PathSegment;
            if (path != null)
            {
                double start = path.Start() * canvasResolution / resolution;
                double roundedStart = Math.Round(start);
                double end = (path.Start() + path.OriginalLength()) * canvasResolution / resolution;
                double roundedEnd = Math.Round(end);
                double precision = AppSettings.Instance().Precision();
                bool startAligned;

                if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd))
                {
                    if (path.OriginalLength() < 0.0)
                    {
                        precision = -precision;
                    }
                    path.AlignedStart(resolution * roundedStart / canvasResolution + precision);
                    path.Offset(path.AlignedStart() - path.Start());
                    startAligned = true;
                }
                else
                {
                    if (path.OriginalLength() > 0.0)
                    {
                        precision = -precision;
                    }
                    path.AlignedStart(resolution * roundedEnd / canvasResolution - path.OriginalLength() + precision);
                    path.Offset(path.AlignedStart() - path.Start());
                    startAligned = false;
                }

                // When Active is on, a length longer than one pixel is cut to a whole number of
                // pixels, less Threshold, but only if it exceeds that count by less than half a
                // pixel. With pixel size 0.75, a length of 3.1 (4 pixels plus 0.1) becomes 3.0 -
                // Threshold, while 3.5 is left unchanged.
                if (!AppSettings.Instance().Active() || !(Math.Abs(path.Length()) > pixelSize))
                {
                    continue;
                }

                int pixels = (int)(Math.Abs(path.Length()) / pixelSize);
                if (pixels <= 0 || !(Math.Abs(path.Length()) - pixels * pixelSize < pixelSize / 2.0))
                {
                    continue;
                }

                path.Length(pixels * pixelSize - AppSettings.Instance().Threshold());
                if (path.Length() < 0.0)
                {
                    path.Length(-path.OriginalLength());
                }

                // When the end was snapped, the start moves by the change in length so the end
                // stays on its pixel. Offset, set above, is not recomputed here.
                if (!startAligned)
                {
                    double difference = Math.Abs(path.Length() - path.OriginalLength());
                    double alignedStart = path.AlignedStart();
                    path.AlignedStart(alignedStart + (path.Length() > 0.0 ? difference : -difference));
                }
                continue;
            }

            // Same alignment as the PathSegment branch, for plain Segment parts. A PathSegment
            // never reaches here, because that branch always continues.
            Segment segment = part as Segment;
            if (segment == null)
            {
                continue;
            }

            double segmentStart = segment.Start() * canvasResolution / resolution;
            double roundedSegmentStart = Math.Round(segmentStart);
            double segmentEnd = (segment.Start() + segment.OriginalLength()) * canvasResolution / resolution;
            double roundedSegmentEnd = Math.Round(segmentEnd);
            double segmentPrecision = AppSettings.Instance().Precision();
            bool segmentStartAligned;

            if (Math.Abs(segmentStart - roundedSegmentStart) < Math.Abs(segmentEnd - roundedSegmentEnd))
            {
                if (segment.OriginalLength() < 0.0)
                {
                    segmentPrecision = -segmentPrecision;
                }
                segment.AlignedStart(resolution * roundedSegmentStart / canvasResolution + segmentPrecision);
                segment.Offset(segment.AlignedStart() - segment.Start());
                segmentStartAligned = true;
            }
            else
            {
                if (segment.OriginalLength() > 0.0)
                {
                    segmentPrecision = -segmentPrecision;
                }
                segment.AlignedStart(resolution * roundedSegmentEnd / canvasResolution - segment.OriginalLength() + segmentPrecision);
                segment.Offset(segment.AlignedStart() - segment.Start());
                segmentStartAligned = false;
            }

            if (!AppSettings.Instance().Active() || !(Math.Abs(segment.Length()) > pixelSize))
            {
                continue;
            }

            int segmentPixels = (int)(Math.Abs(segment.Length()) / pixelSize);
            if (segmentPixels <= 0 || !(Math.Abs(segment.Length()) - segmentPixels * pixelSize < pixelSize / 2.0))
            {
                continue;
            }

            segment.Length(segmentPixels * pixelSize - AppSettings.Instance().Threshold());
            if (segment.Length() < 0.0)
            {
                segment.Length(-segment.OriginalLength());
            }

            if (!segmentStartAligned)
            {
                double difference = Math.Abs(segment.Length() - segment.OriginalLength());
                double alignedStart = segment.AlignedStart();
                segment.AlignedStart(alignedStart + (segment.Length() > 0.0 ? difference : -difference));
            }
        }
    }
}
