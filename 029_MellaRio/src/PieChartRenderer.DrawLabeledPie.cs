/*
 * Draws a pie-of-bar chart: the last points of the series are pulled out of the pie, summed into
 * one combined slice, and shown again as a stacked bar to the right of the pie. The method first
 * splits point values into a main array (slot 0 holds the combined total) and a second array. It
 * then fills every pie slice, outlines them in a second pass, and draws the bar segments and
 * optional leader lines joining the combined slice to the bar. Last, it places and draws labels
 * for the pie slices and then for the bar segments.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    private static void DrawLabeledPie(Canvas canvas, PagePreview preview, Rectangle bounds, ChartSeries2 series)
    {
        int pieRadius = preview.DpiValueHost();
        int barSize = preview.OffsetX();
        int gapWidth = preview.ScreenDpiHost();
        LayoutNode otherPoint = series.CurrentPoint();
        // Horizontal space left after the pie diameter, gap and bar; half goes on each side.
        // Example: width 600, pieRadius 150, gap 50, bar 80 gives freeWidth 170, so the pie centre
        // sits 85 + 150 from the left and the bar's left edge 85 + 80 from the right.
        int freeWidth = bounds.Width - (2 * pieRadius + gapWidth + barSize);
        int pieCenterX = bounds.X + freeWidth / 2 + pieRadius;
        int pieCenterY = bounds.Y + bounds.Height / 2;
        int barLeft = bounds.Right - freeWidth / 2 - barSize;
        int barCenterY = pieCenterY;
        preview.PageListHost();
        int seriesIndex = series.SeriesIndex();
        SampleCollection2 points = series.Points();
        int pointCount = points.Count;
        int mainCount = 0;
        int secondCount = 0;

        // A single point makes both counts 1, so that point goes to the bar and also forms the
        // whole pie as the combined slice.
        if (pointCount == 1)
        {
            mainCount = 1;
            secondCount = 1;
        }
        else
        {
            if (series.MarkerShape() == 0 || series.BubbleSize() <= 0d)
            {
                // Without an explicit size, a third of the points, rounded up, go to the bar: six
                // points give two bar points and mainCount 5.
                secondCount = RenderHelpers.CeilingToInt(pointCount / 3f);
            }
            else
            {
                // The requested bar count is truncated and capped at the point count; when it
                // equals the point count, mainCount becomes 1 and every point lands in the bar.
                secondCount = (int)series.BubbleSize();
                if (secondCount > pointCount)
                    secondCount = pointCount;
            }
            // The extra one reserves slot 0 for the combined slice.
            mainCount = pointCount - secondCount + 1;
        }

        double[] mainValues = new double[mainCount];
        double[] secondValues = new double[secondCount];
        double mainTotal = 0d;
        double secondTotal = 0d;
        double total = 0d;
        // Points 0 .. mainCount-2 go to mainValues[1..], shifted by one past slot 0; the rest go
        // to secondValues in order. With six points and mainCount 5, points 0-3 fill main slots
        // 1-4 and points 4-5 fill second slots 0-1.
        for (int k = 0; k < pointCount; k++)
        {
            if (k + 1 >= mainCount)
            {
                secondValues[k + 1 - mainCount] = Math.Abs(points.GetSample(k).GetWidthValue());
                secondTotal += secondValues[k + 1 - mainCount];
            }
            else
            {
                mainValues[k + 1] = Math.Abs(points.GetSample(k).GetWidthValue());
                mainTotal += mainValues[k + 1];
            }
            total += Math.Abs(points.GetSample(k).GetWidthValue());
        }
        // The combined slice's size is the bar's total, and it also counts toward the pie total.
        mainValues[0] = secondTotal;
        mainTotal += secondTotal;

        // Starts the first slice at minus half its sweep so the combined slice is centred on the
        // 0° axis facing the bar. Example: a combined share of 25% gives a 90° sweep and a start
        // of -45°.
        double startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        if (mainCount == 1)
            startAngle = 0d;

        double sweep = 0d;
        // series.Width shrinks the drawn radius by that percentage: 10 gives pieRadius / 1.1.
        double radius = pieRadius / (double)(1f + series.Width() / 100f);
        RectangleF pieRect = new RectangleF((float)(pieCenterX - radius), (float)(pieCenterY - radius),
            (float)(2d * radius), (float)(2d * radius));
        // rotation runs opposite to startAngle and is handed to DrawRotatedBand with each slice.
        double rotation = -startAngle;

        // First pass fills every slice; outlines come in a later pass so none is covered by a
        // neighbouring fill.
        for (int k = 0; k < mainValues.Length; k++)
        {
            LayoutNode slice = null;
            // Zero-valued slots are skipped, so an empty bar total drops the combined slice from
            // the pie.
            if (mainValues[k] == 0d)
                continue;

            if (k != 0)
            {
                slice = points.GetSample(k - 1);
            }
            else if (otherPoint != null)
            {
                // Asks the palette for one colour more than the point count and gives the extra
                // one to the combined slice, so it differs from each point's own colour.
                Color[] colors = preview.StyleSetHost().GetPalette().GetColors(preview.ActivePage(), pointCount + 1);
                otherPoint.GetChildLayoutField().SetSolidColor(colors[pointCount]);
                slice = otherPoint;
            }

            sweep = ComputeArcAngle(mainValues[k], mainTotal);
            // A zero sweep is replaced by 0.001° before the path is built.
            if (sweep == 0d)
                sweep = 0.001;

            // Slices with a positive cached height get DrawRotatedBand before the fill, and the
            // canvas transform is reset after it so later slices start from an untransformed
            // canvas.
            if (slice.GetCachedHeight() > 0f)
                DrawRotatedBand(slice, pieRect, startAngle, (float)sweep, rotation);

            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweep);
            slice.GetChildLayoutField().FillArea(slicePath);

            if (slice.GetCachedHeight() > 0f)
                canvas.ResetTransform();

            startAngle += sweep;
            rotation -= sweep;
        }

        // Angles restart from the same centred position so the outlines line up with the fills.
        startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        if (mainCount == 1)
            startAngle = 0d;
        rotation = -startAngle;

        for (int k = 0; k < mainValues.Length; k++)
        {
            LayoutNode slice = null;
            if (mainValues[k] == 0d)
                continue;

            if (k != 0)
                slice = points.GetSample(k - 1);
            else if (otherPoint != null)
                slice = otherPoint;

            sweep = ComputeArcAngle(mainValues[k], mainTotal);
            if (sweep == 0d)
                sweep = 0.001;

            if (slice.GetCachedHeight() > 0f)
                DrawRotatedBand(slice, pieRect, startAngle, (float)sweep, rotation);

            GraphicsPath outline = new GraphicsPath();
            // A slice covering the full circle is outlined as a plain arc, which leaves out the
            // radial edges a pie path would add.
            if (sweep != 360d)
                outline.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweep);
            else
                outline.AddArc(pieRect, (float)startAngle, (float)sweep);
            slice.GetMainController().DrawPath(outline);

            if (slice.GetCachedHeight() > 0f)
                canvas.ResetTransform();

            startAngle += sweep;
            rotation -= sweep;
        }

        // The bar is 2 * barSize tall, centred on the pie's vertical centre, and split in
        // proportion to the second values. Example: values 30 and 10 with barSize 100 give
        // segments of 150 and 50, top to bottom.
        double barTop = barCenterY - barSize;
        for (int k = 0; k < secondValues.Length; k++)
        {
            if (secondValues[k] == 0d)
                continue;

            LayoutNode bar = points.GetSample(mainValues.Length - 1 + k);
            double barHeight = Math.Abs(secondValues[k]) / secondTotal * 2d * barSize;
            RectangleF barRect = new RectangleF((float)barLeft, (float)barTop, (float)barSize, (float)barHeight);
            bar.GetChildLayoutField().FillArea(barRect);
            bar.GetMainController().DrawRectangle(barRect);
            barTop += barHeight;
        }

        // Leader lines run from the pie edge to the bar's top-left and bottom-left corners; they
        // are skipped when the pie total is zero.
        if (series.ShowLeaderLines() && mainTotal != 0d)
        {
            PointF upperEnd = new PointF((float)barLeft, (float)(barCenterY - barSize));
            PointF lowerEnd = new PointF((float)barLeft, (float)(barCenterY + barSize));
            double angle;
            // When the combined slice covers more than half the circle, its edges face away from
            // the bar, so the angle is taken from the distance between the pie centre and the bar
            // edge, the radius and barSize instead. The y-values are equal here, so that distance
            // is just barLeft - pieCenterX.
            if (Math.Abs(mainValues[0]) / mainTotal * 2d * Math.PI > Math.PI)
            {
                double centerDistance = Math.Sqrt(Math.Pow((barCenterY - pieCenterY), 2d)
                    + Math.Pow((barLeft - pieCenterX), 2d));
                angle = Math.Acos(radius / centerDistance) + Math.Asin(barSize / centerDistance);
            }
            else
            {
                // Otherwise the lines start at the slice's own edges, half its sweep above and
                // below the axis, in radians.
                angle = Math.Abs(mainValues[0]) / mainTotal * Math.PI;
            }

            // Sine terms are subtracted from the centre y because screen y grows downward;
            // upperStart is therefore above the centre and lowerStart mirrors it below.
            PointF upperStart = new PointF((float)(pieCenterX + radius * Math.Cos(angle)),
                (float)(pieCenterY - radius * Math.Sin(angle)));
            PointF lowerStart = new PointF((float)(pieCenterX + radius * Math.Cos(-angle)),
                (float)(pieCenterY - radius * Math.Sin(-angle)));

            // A positive cached height on the combined point moves both start points right by that
            // percentage of the radius.
            if (otherPoint.GetCachedHeight() > 0f)
            {
                float shift = (float)(radius * otherPoint.GetCachedHeight() / 100d);
                upperStart.X += shift;
                lowerStart.X += shift;
            }

            series.SurfaceFormat().DrawLine(upperStart, upperEnd);
            series.SurfaceFormat().DrawLine(lowerStart, lowerEnd);
        }

        DataLabelRenderer labels = series.DataLabels();
        // Label angles use the counter-clockwise convention of the y flip further down: startAngle
        // is the combined slice's upper edge, and labelStartAngle is its negative, passed to the
        // visibility checks.
        startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 180d;
        double labelStartAngle = -startAngle;
        if (mainCount == 1)
            startAngle = 0d;

        sweep = 0d;
        float pageHeight = preview.Height();
        for (int k = 0; k < mainValues.Length; k++)
        {
            if (mainValues[k] == 0d)
                continue;

            LayoutNode slice = null;
            double explosion = 0d;
            if (k != 0)
                slice = points.GetSample(k - 1);
            else if (otherPoint != null)
                slice = otherPoint;

            if (slice != null)
            {
                // A slice's own label settings replace the series defaults, and its cached height,
                // read as a percentage, becomes the explosion fraction.
                labels = slice.GetFooterElement();
                explosion = slice.GetCachedHeight() / 100f;
            }

            float fontSize;
            if (labels.Source().Line.HasKind())
                fontSize = preview.Width() * 0.175f;
            else
                fontSize = preview.Width() * 0.2f;

            // Each label value is the slot's share of all points; an all-zero series gives 0.01. k
            // - 1 is -1 for the combined slice.
            double labelValue = total == 0d ? 0.01 : mainValues[k] / total;
            SizeF labelSize = MeasureText(canvas, preview.PageListHost(), seriesIndex, k - 1, labelValue, fontSize, pageHeight, mainValues[0]);

            sweep = mainTotal == 0d ? 0d : mainValues[k] / mainTotal * 360d;
            double offset = pieRadius * explosion;
            // The middle of the slice sits half a sweep clockwise from its start; the combined
            // slice's middle works out to 0°.
            double middleAngle = (startAngle - sweep / 2d) % 360d;
            double middleRadians = middleAngle * Math.PI / 180d;
            bool placed = false;
            LabelPosition position = labels.GetAnchor();
            double labelX = 0d;
            double labelY = 0d;

            // Center, InsideEnd, OutsideEnd and Custom settle in one pass. Any other anchor tries
            // an inside-end spot, then FindLabelLocation, and if that returns an empty point,
            // switches to OutsideEnd and loops once more.
            while (!placed)
            {
                double distance;
                switch (position)
                {
                    case LabelPosition.Center:
                        distance = offset + radius * 0.5;
                        labelX = distance * Math.Cos(middleRadians);
                        labelY = distance * Math.Sin(middleRadians);
                        labelX -= labelSize.Width / 2f;
                        labelY += labelSize.Height / 2f;
                        placed = true;
                        break;
                    case LabelPosition.InsideEnd:
                        // 0.96 of the radius keeps the point just inside the rim; OutsideEnd and
                        // Custom use 1.04 to sit just outside.
                        distance = offset + radius * 0.96;
                        labelX = distance * Math.Cos(middleRadians);
                        labelY = distance * Math.Sin(middleRadians);
                        PieChartRenderer2.OffsetPointByInnerAngle(ref labelX, ref labelY, middleAngle, labelSize);
                        placed = true;
                        break;
                    case LabelPosition.OutsideEnd:
                    case LabelPosition.Custom:
                        distance = offset + radius * 1.04;
                        labelX = distance * Math.Cos(middleRadians);
                        labelY = distance * Math.Sin(middleRadians);
                        PieChartRenderer2.OffsetPointByAngle(ref labelX, ref labelY, middleAngle, labelSize);
                        placed = true;
                        break;
                    default:
                        distance = offset + radius * 0.96;
                        labelX = distance * Math.Cos(middleRadians);
                        labelY = distance * Math.Sin(middleRadians);
                        PieChartRenderer2.OffsetPointByInnerAngle(ref labelX, ref labelY, middleAngle, labelSize);
                        RectangleF candidate = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                        if (IsLabelVisible(canvas, (float)labelStartAngle, (float)startAngle, (float)sweep,
                            pieRadius, (float)offset, candidate, labels))
                        {
                            placed = true;
                        }
                        else
                        {
                            PointF location = FindLabelLocation(canvas, (float)labelStartAngle, (float)startAngle, (float)sweep,
                                pieRadius, (float)offset, labelSize, labels);
                            if (!location.IsEmpty)
                            {
                                labelX = location.X;
                                labelY = location.Y;
                                placed = true;
                            }
                            else
                            {
                                position = LabelPosition.OutsideEnd;
                            }
                        }
                        break;
                }
            }

            // Offsets were computed with y up and relative to the pie centre, so they are moved to
            // the centre and y is flipped for the canvas.
            labelX = pieCenterX + labelX;
            labelY = pieCenterY - labelY;

            // For Custom labels the computed box is stored as OriginalBounds, UpdateBounds adjusts
            // it, and the label is drawn at the adjusted Bounds position.
            if (labels.GetAnchor() == LabelPosition.Custom)
            {
                labels.Source().OriginalBounds = new Rectangle(RenderHelpers.CeilingToInt(labelX), RenderHelpers.CeilingToInt(labelY),
                    RenderHelpers.CeilingToInt(labelSize.Width), RenderHelpers.CeilingToInt(labelSize.Height));
                labels.Source().UpdateBounds();
                labelX = labels.Source().Bounds.X;
                labelY = labels.Source().Bounds.Y;
            }

            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(canvas, preview, seriesIndex, k - 1, labelValue, labelRect, mainValues[0]);
            // Stepping startAngle down moves clockwise to the next slice while labelStartAngle
            // tracks the same edge with the opposite sign.
            startAngle -= sweep;
            labelStartAngle += sweep;
        }

        // Bar labels walk the segments again from the top, matching the heights used when the bar
        // was drawn.
        barTop = barCenterY - barSize;
        pageHeight = preview.Height();
        labels = series.DataLabels();
        for (int k = 0; k < secondValues.Length; k++)
        {
            if (secondValues[k] == 0d)
                continue;

            LayoutNode bar = null;
            // Maps the segment back to its point with the same offset used when splitting, so
            // second slot 0 with mainCount 5 is point 4.
            int pointIndex = mainValues.Length - 1 + k;
            if (pointIndex < series.Points().Count)
                bar = points.GetSample(pointIndex);

            // Without a matching point, the label settings from the previous iteration, or the
            // series defaults, stay in use.
            if (bar != null)
                labels = bar.GetFooterElement();

            float fontSize;
            if (labels.Source().Line.HasKind())
                fontSize = preview.Width() * 0.175f;
            else
                fontSize = preview.Width() * 0.2f;

            double barHeight = Math.Abs(secondValues[k]) / secondTotal * 2d * barSize;
            double labelX = barLeft;
            double labelY = barTop;
            barTop += barHeight;

            double labelValue = total == 0d ? 0.01 : secondValues[k] / total;
            SizeF labelSize = MeasureText(canvas, preview.PageListHost(), seriesIndex, pointIndex, labelValue, fontSize, pageHeight, mainValues[0]);

            switch (labels.GetAnchor())
            {
                // Center centres the label in its segment; InsideEnd centres it horizontally at
                // the segment's top; every other anchor, Custom included, places it one unit right
                // of the bar and centred vertically.
                case LabelPosition.Center:
                    labelX += (barSize - labelSize.Width) / 2f;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
                case LabelPosition.InsideEnd:
                    labelX += (barSize - labelSize.Width) / 2f;
                    break;
                default:
                    labelX = labelX + barSize + 1d;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
            }

            if (labels.GetAnchor() == LabelPosition.Custom)
            {
                labels.Source().OriginalBounds = new Rectangle(RenderHelpers.CeilingToInt(labelX), RenderHelpers.CeilingToInt(labelY),
                    RenderHelpers.CeilingToInt(labelSize.Width), RenderHelpers.CeilingToInt(labelSize.Height));
                labels.Source().UpdateBounds();
                labelX = labels.Source().Bounds.X;
                labelY = labels.Source().Bounds.Y;
            }

            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(canvas, preview, seriesIndex, pointIndex, labelValue, labelRect, mainValues[0]);
        }
    }
}
