/*
 * Draws a pie-of-pie chart. The last points of the series are taken out of the main pie, summed
 * into one combined slice kept at slot 0, and drawn again as a second pie to the right. Render
 * places both pies inside the bounds and splits the values. It then draws in a fixed order: main
 * fills, main outlines, second fills, second outlines, so each pie's outlines lie over its fills.
 * After that come two connector lines from the combined slice to the second pie, then one label
 * per slice. Drawing angles are GDI+ degrees, clockwise from the positive x-axis; the connector
 * and label math uses counterclockwise angles with y pointing up, flipped to screen space at the
 * end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// preview supplies the two radii and the gap between the pies. series supplies the points, the
    /// split setting, the radius shrink and the leader-line switch.
    /// </summary>
    private static void Render(Canvas canvas, PagePreview preview, Rectangle bounds, ChartSeries2 series)
    {
        int mainRadius = preview.DpiValueHost();
        int secondRadius = preview.OffsetX();
        int spacing = preview.ScreenDpiHost();
        LayoutNode current = series.CurrentPoint();
        // margin is the width left after both diameters and the gap, split evenly on the two
        // sides. Example: width 500, radii 100 and 50, spacing 40 gives margin 160. The main
        // center is then at X+180 and the second at Right-130, so the centers are 190 apart.
        int margin = bounds.Width - (2 * mainRadius + spacing + 2 * secondRadius);
        int mainCenterX = bounds.X + margin / 2 + mainRadius;
        int mainCenterY = bounds.Y + bounds.Height / 2;
        int secondCenterX = bounds.Right - margin / 2 - secondRadius;
        int secondCenterY = mainCenterY;
        preview.PageListHost();
        int seriesIndex = series.SeriesIndex();
        SampleCollection2 points = series.Points();
        int count = points.Count;
        int mainCount = 0;
        int secondCount = 0;
        // With a single point, mainCount 1 leaves the main pie with only the combined slot, and
        // the loop below sends that one point to the second pie.
        if (count == 1)
        {
            mainCount = 1;
            secondCount = 1;
        }
        else
        {
            // The second pie holds ceil(count/3) points by default, or else the integer part of
            // BubbleSize capped at count.
            if (series.MarkerShape() == 0 || series.BubbleSize() <= 0d)
            {
                secondCount = RenderHelpers.CeilingToInt(count / 3f);
            }
            else
            {
                secondCount = (int)series.BubbleSize();
                if (secondCount > count)
                {
                    secondCount = count;
                }
            }
            // The +1 reserves values[0] for the combined slice. Example: count 7 gives secondCount
            // 3 and mainCount 5, so values[1..4] hold points 0..3 and secondValues[0..2] hold
            // points 4..6.
            mainCount = count - secondCount + 1;
        }

        double[] values = new double[mainCount];
        double[] secondValues = new double[secondCount];
        double mainSum = 0d;
        double secondSum = 0d;
        double total = 0d;
        // Point i goes to the second pie once i+1 reaches mainCount. Absolute values are used, so
        // a negative point still gets a positive share.
        for (int index = 0; index < count; index++)
        {
            if (index + 1 >= mainCount)
            {
                secondValues[index + 1 - mainCount] = Math.Abs(points.GetSample(index).GetWidthValue());
                secondSum += secondValues[index + 1 - mainCount];
            }
            else
            {
                values[index + 1] = Math.Abs(points.GetSample(index).GetWidthValue());
                mainSum += values[index + 1];
            }
            total += Math.Abs(points.GetSample(index).GetWidthValue());
        }
        // Because the combined slot holds secondSum, mainSum ends equal to total.
        values[0] = secondSum;
        mainSum += secondSum;

        // Main pie: slices
        double startAngle = mainSum == 0d ? 0d : -Math.Abs(values[0]) / mainSum * 360d / 2d;
        // The start angle above centers the combined slice on 0 degrees, facing the second pie.
        // Example: combined 90 of 360 gives -45, so the slice spans -45 to 45. With only the
        // combined slot, drawing starts at 0.
        if (mainCount == 1)
        {
            startAngle = 0d;
        }
        double sweepAngle = 0d;
        // The radius is divided by 1 + Width/100. Example: Width 25 and mainRadius 100 give 80,
        // leaving 25 percent of 80 as spare room up to 100.
        double mainPieRadius = mainRadius / (double)(1f + series.Width() / 100f);
        RectangleF mainBounds = new RectangleF((float)(mainCenterX - mainPieRadius), (float)(mainCenterY - mainPieRadius),
            (float)(2d * mainPieRadius), (float)(2d * mainPieRadius));
        // remaining starts at the negated start angle, drops by each sweep, and is passed with
        // each slice to DrawRotatedBand.
        double remaining = -startAngle;
        for (int index = 0; index < values.Length; index++)
        {
            // Zero-valued slots draw nothing and do not move the start angle.
            if (values[index] == 0d)
            {
                continue;
            }
            LayoutNode point = null;
            // Slot k above 0 is point k-1. Slot 0 is the combined slice, drawn through current
            // when there is one.
            if (index != 0)
            {
                point = points.GetSample(index - 1);
            }
            else if (current != null)
            {
                // The palette is asked for count+1 colors, and the last one, index count, gives
                // the combined slice a color after every point's.
                Color[] colors = preview.StyleSetHost().GetPalette().GetColors(preview.ActivePage(), count + 1);
                current.GetChildLayoutField().SetSolidColor(colors[count]);
                point = current;
            }
            // A zero sweep from ComputeArcAngle is replaced by 0.001 degree, so the slice still
            // gets a path and the angles still advance.
            sweepAngle = ComputeArcAngle(values[index], mainSum);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            // A combined slot with no current point is not drawn, but its sweep still advances the
            // angles so every other slice keeps its place.
            if (point == null)
            {
                startAngle += sweepAngle;
                remaining -= sweepAngle;
                continue;
            }
            // For a point with a positive cached height, DrawRotatedBand is called first and the
            // canvas transform is reset after the fill, so that transform does not reach the next
            // slice.
            if (point.GetCachedHeight() > 0f)
            {
                DrawRotatedBand(point, mainBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remaining);
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(mainBounds.X, mainBounds.Y, mainBounds.Width, mainBounds.Height, (float)startAngle, (float)sweepAngle);
            point.GetChildLayoutField().FillArea(path);
            if (point.GetCachedHeight() > 0f)
            {
                canvas.ResetTransform();
            }
            startAngle += sweepAngle;
            remaining -= sweepAngle;
        }

        // Main pie: outlines
        startAngle = mainSum == 0d ? 0d : -Math.Abs(values[0]) / mainSum * 360d / 2d;
        // The outline pass repeats the start angle and sweeps of the fill pass exactly, so each
        // outline traces its filled slice.
        if (mainCount == 1)
        {
            startAngle = 0d;
        }
        remaining = -startAngle;
        for (int index = 0; index < values.Length; index++)
        {
            if (values[index] == 0d)
            {
                continue;
            }
            LayoutNode point = null;
            if (index != 0)
            {
                point = points.GetSample(index - 1);
            }
            else if (current != null)
            {
                point = current;
            }
            sweepAngle = ComputeArcAngle(values[index], mainSum);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (point == null)
            {
                startAngle += sweepAngle;
                remaining -= sweepAngle;
                continue;
            }
            if (point.GetCachedHeight() > 0f)
            {
                DrawRotatedBand(point, mainBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remaining);
            }
            GraphicsPath outline = new GraphicsPath();
            // A full 360-degree slice uses a bare arc, since AddPie would also draw a radius line
            // from the center.
            if (sweepAngle == 360d)
            {
                outline.AddArc(mainBounds, (float)startAngle, (float)sweepAngle);
            }
            else
            {
                outline.AddPie(mainBounds.X, mainBounds.Y, mainBounds.Width, mainBounds.Height, (float)startAngle, (float)sweepAngle);
            }
            point.GetMainController().DrawPath(outline);
            if (point.GetCachedHeight() > 0f)
            {
                canvas.ResetTransform();
            }
            startAngle += sweepAngle;
            remaining -= sweepAngle;
        }

        // Second pie: slices
        startAngle = mainSum == 0d ? 0d : Math.Abs(values[0]) / mainSum * 360d / 2d;
        // The second pie starts at plus half the combined angle. Example: combined 90 of 360
        // starts it at 45 degrees.
        if (mainCount == 1)
        {
            startAngle = 0d;
        }
        // The second radius gets the same Width shrink as the main one.
        double secondPieRadius = secondRadius / (double)(1f + series.Width() / 100f);
        RectangleF secondBounds = new RectangleF((float)(secondCenterX - secondPieRadius), (float)(secondCenterY - secondPieRadius),
            (float)(2d * secondPieRadius), (float)(2d * secondPieRadius));
        remaining = -startAngle;
        for (int index = 0; index < secondValues.Length; index++)
        {
            if (secondValues[index] == 0d)
            {
                continue;
            }
            // Second-pie slot k is point mainCount-1+k, since values.Length equals mainCount.
            LayoutNode point = points.GetSample(values.Length - 1 + index);
            sweepAngle = ComputeArcAngle(secondValues[index], secondSum);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (point.GetCachedHeight() > 0f)
            {
                DrawRotatedBand(point, secondBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remaining);
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweepAngle);
            point.GetChildLayoutField().FillArea(path);
            if (point.GetCachedHeight() > 0f)
            {
                canvas.ResetTransform();
            }
            startAngle += sweepAngle;
            remaining -= sweepAngle;
        }

        // Second pie: outlines
        startAngle = mainSum == 0d ? 0d : Math.Abs(values[0]) / mainSum * 360d / 2d;
        if (mainCount == 1)
        {
            startAngle = 0d;
        }
        remaining = -startAngle;
        // These arrays record each drawn second-pie slice's GDI+ start and sweep for the connector
        // lookups. Skipped zero slots keep start 0 and sweep 0.
        double[] sliceStarts = new double[secondValues.Length];
        double[] sliceSweeps = new double[secondValues.Length];
        for (int index = 0; index < secondValues.Length; index++)
        {
            if (secondValues[index] == 0d)
            {
                continue;
            }
            LayoutNode point = points.GetSample(values.Length - 1 + index);
            sweepAngle = ComputeArcAngle(secondValues[index], secondSum);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (point.GetCachedHeight() > 0f)
            {
                DrawRotatedBand(point, secondBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remaining);
            }
            GraphicsPath outline = new GraphicsPath();
            if (sweepAngle == 360d)
            {
                outline.AddArc(secondBounds, (float)startAngle, (float)sweepAngle);
            }
            else
            {
                outline.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweepAngle);
            }
            point.GetMainController().DrawPath(outline);
            if (point.GetCachedHeight() > 0f)
            {
                canvas.ResetTransform();
            }
            sliceStarts[index] = startAngle;
            sliceSweeps[index] = sweepAngle;
            startAngle += sweepAngle;
            remaining -= sweepAngle;
        }

        // Connector lines between the pies
        if (series.ShowLeaderLines() && mainSum != 0d)
        {
            // The combined angle is compared in radians. Example: 200 of 360 gives about 3.49,
            // which is more than pi. In that case the lines run along the outer common tangents of
            // both circles instead of starting at the combined slice's edges.
            if (Math.Abs(values[0]) / mainSum * 2d * Math.PI > Math.PI)
            {
                // acos((R1-R2)/d) gives the tangent point angle on both circles, where d is the
                // center distance. Example: R1 80, R2 40, d 190 gives acos(0.2105), about 1.359
                // rad. The upper points use +angle, the lower ones -angle, and sin is subtracted
                // because screen y grows downward.
                double angle = Math.Acos((mainPieRadius - secondPieRadius) / (secondCenterX - mainCenterX));
                PointF upperStart = new PointF((float)(mainCenterX + mainPieRadius * Math.Cos(angle)), (float)(mainCenterY - mainPieRadius * Math.Sin(angle)));
                PointF upperEnd = new PointF((float)(secondCenterX + secondPieRadius * Math.Cos(angle)), (float)(secondCenterY - secondPieRadius * Math.Sin(angle)));
                PointF lowerStart = new PointF((float)(mainCenterX + mainPieRadius * Math.Cos(-angle)), (float)(mainCenterY - mainPieRadius * Math.Sin(-angle)));
                PointF lowerEnd = new PointF((float)(secondCenterX + secondPieRadius * Math.Cos(-angle)), (float)(secondCenterY - secondPieRadius * Math.Sin(-angle)));
                // The combined slice is centered on 0 degrees, so its offset is purely to the
                // right. Only x moves, by the explosion percent of the main radius.
                if (current != null && current.GetCachedHeight() > 0f)
                {
                    float shift = (float)(mainPieRadius * current.GetCachedHeight() / 100d);
                    upperStart.X += shift;
                    lowerStart.X += shift;
                }
                // angle in degrees is read as a clockwise GDI+ angle, so it finds the second-pie
                // slice under the lower end. 360 minus it finds the slice under the upper end.
                int slice = FindContainingAngleRange(sliceStarts, sliceSweeps, angle * 180d / Math.PI);
                LayoutNode slicePoint = series.Points().GetSample(values.Length - 1 + slice);
                if (slicePoint.GetCachedHeight() > 0f)
                {
                    float shift = (float)(secondPieRadius * slicePoint.GetCachedHeight() / 100d);
                    // 360 - start - sweep/2 turns the slice's clockwise middle into a
                    // counterclockwise angle. Example: start 30, sweep 60 gives 300 degrees, about
                    // 5.236 rad. The end point then moves that way by the slice's explosion share
                    // of the second radius.
                    double sliceAngle = (360d - sliceStarts[slice] - sliceSweeps[slice] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    lowerEnd.X += (float)(shift * Math.Cos(sliceAngle));
                    lowerEnd.Y -= (float)(shift * Math.Sin(sliceAngle));
                }
                slice = FindContainingAngleRange(sliceStarts, sliceSweeps, 360d - angle * 180d / Math.PI);
                slicePoint = series.Points().GetSample(values.Length - 1 + slice);
                if (slicePoint.GetCachedHeight() > 0f)
                {
                    float shift = (float)(secondPieRadius * slicePoint.GetCachedHeight() / 100d);
                    double sliceAngle = (360d - sliceStarts[slice] - sliceSweeps[slice] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    upperEnd.X += (float)(shift * Math.Cos(sliceAngle));
                    upperEnd.Y -= (float)(shift * Math.Sin(sliceAngle));
                }
                series.SurfaceFormat().DrawLine(upperStart, upperEnd);
                series.SurfaceFormat().DrawLine(lowerStart, lowerEnd);
            }
            else
            {
                // edgeAngle is half the combined slice in radians, the angle of its upper edge.
                // Example: 90 of 360 gives pi/4. With only the combined slot, the lines start at
                // 0.
                double edgeAngle = Math.Abs(values[0]) / mainSum * Math.PI;
                if (mainCount == 1)
                {
                    edgeAngle = 0d;
                }
                double startX = mainCenterX + mainPieRadius * Math.Cos(edgeAngle);
                double startY = mainCenterY - mainPieRadius * Math.Sin(edgeAngle);
                double distance = Math.Sqrt(Math.Pow(startY - secondCenterY, 2d) + Math.Pow(startX - secondCenterX, 2d));
                // pi - angle is the direction from the second center toward the start point,
                // turned by acos(r2/distance). That gives the point where a line from the start
                // point just touches the second circle.
                double angle = Math.Acos((secondCenterX - startX) / distance) + Math.Acos(secondPieRadius / distance);
                PointF upperStart = new PointF((float)startX, (float)startY);
                PointF upperEnd = new PointF((float)(secondCenterX + secondPieRadius * Math.Cos(Math.PI - angle)), (float)(secondCenterY - secondPieRadius * Math.Sin(Math.PI - angle)));
                // The lower line mirrors the upper one: it starts at -edgeAngle and ends at
                // angle+pi.
                PointF lowerStart = new PointF((float)(mainCenterX + mainPieRadius * Math.Cos(-edgeAngle)), (float)(mainCenterY - mainPieRadius * Math.Sin(-edgeAngle)));
                PointF lowerEnd = new PointF((float)(secondCenterX + secondPieRadius * Math.Cos(angle + Math.PI)), (float)(secondCenterY - secondPieRadius * Math.Sin(angle + Math.PI)));
                if (current != null && current.GetCachedHeight() > 0f)
                {
                    float shift = (float)(mainPieRadius * current.GetCachedHeight() / 100d);
                    upperStart.X += shift;
                    lowerStart.X += shift;
                }
                // The second-pie slice lookup and the explosion shift of the end points work as in
                // the branch above.
                int slice = FindContainingAngleRange(sliceStarts, sliceSweeps, angle * 180d / Math.PI);
                LayoutNode slicePoint = series.Points().GetSample(values.Length - 1 + slice);
                if (slicePoint.GetCachedHeight() > 0f)
                {
                    float shift = (float)(secondPieRadius * slicePoint.GetCachedHeight() / 100d);
                    double sliceAngle = (360d - sliceStarts[slice] - sliceSweeps[slice] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    lowerEnd.X += (float)(shift * Math.Cos(sliceAngle));
                    lowerEnd.Y -= (float)(shift * Math.Sin(sliceAngle));
                }
                slice = FindContainingAngleRange(sliceStarts, sliceSweeps, 360d - angle * 180d / Math.PI);
                slicePoint = series.Points().GetSample(values.Length - 1 + slice);
                if (slicePoint.GetCachedHeight() > 0f)
                {
                    float shift = (float)(secondPieRadius * slicePoint.GetCachedHeight() / 100d);
                    double sliceAngle = (360d - sliceStarts[slice] - sliceSweeps[slice] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    upperEnd.X += (float)(shift * Math.Cos(sliceAngle));
                    upperEnd.Y -= (float)(shift * Math.Sin(sliceAngle));
                }
                series.SurfaceFormat().DrawLine(upperStart, upperEnd);
                series.SurfaceFormat().DrawLine(lowerStart, lowerEnd);
            }
        }

        // Data labels
        DataLabelRenderer labels = series.DataLabels();
        // Label angles count counterclockwise, so starting at plus half the combined angle puts
        // the combined label's middle at 0. labelAngle carries the negated running angle into the
        // best-fit checks.
        startAngle = mainSum == 0d ? 0d : Math.Abs(values[0]) / mainSum * 180d;
        double labelAngle = -startAngle;
        if (mainCount == 1)
        {
            startAngle = 0d;
        }
        sweepAngle = 0d;
        float height = preview.Height();
        // Slot 0 is the combined slice, slots up to mainCount-1 are main points, and the rest are
        // second-pie points. Slot index minus 1 is the point index in both pies.
        for (int index = 0; index < values.Length + secondValues.Length; index++)
        {
            LayoutNode point = null;
            double explosion = 0d;
            if (index != 0)
            {
                point = points.GetSample(index - 1);
            }
            else if (current != null)
            {
                point = current;
            }
            // A point uses its own footer labels and explosion percent. With no point, labels
            // stays the series DataLabels.
            if (point != null)
            {
                labels = point.GetFooterElement();
                explosion = point.GetCachedHeight() / 100f;
            }
            float fontSize;
            // The font size is a fraction of the preview width: 0.175 when Line.HasKind, else 0.2.
            if (labels.Source().Line.HasKind())
            {
                fontSize = preview.Width() * 0.175f;
            }
            else
            {
                fontSize = preview.Width() * 0.2f;
            }
            double ratio = values[0];
            SizeF labelSize = new SizeF(0f, 0f);
            double labelX = 0d;
            double labelY = 0d;
            double offset = 0d;
            double radius;
            if (index < mainCount)
            {
                // ratio is measured against all points, and 0.01 when total is 0, while the sweep
                // is measured against the slice's own pie sum.
                ratio = total == 0d ? 0.01 : values[index] / total;
                sweepAngle = mainSum == 0d ? 0d : values[index] / mainSum * 360d;
                radius = mainPieRadius;
                offset = mainPieRadius * explosion;
            }
            else
            {
                ratio = total == 0d ? 0.01 : secondValues[index - mainCount] / total;
                // At the first second-pie slot the angles restart at minus half the combined
                // angle. Counterclockwise, that equals the GDI+ start used to draw the second pie.
                if (index == mainCount)
                {
                    startAngle = mainSum == 0d ? 0d : -Math.Abs(values[0]) / mainSum * 180d;
                    labelAngle = -startAngle;
                    if (mainCount == 1)
                    {
                        startAngle = 0d;
                    }
                }
                sweepAngle = secondSum == 0d ? 0d : secondValues[index - mainCount] / secondSum * 360d;
                radius = secondPieRadius;
                offset = secondPieRadius * explosion;
            }
            // Text is measured before the zero-sweep check. Slot 0 passes point index -1 together
            // with the combined value values[0].
            labelSize = MeasureText(canvas, preview.PageListHost(), seriesIndex, index - 1, ratio, fontSize, height, values[0]);
            // Zero-sweep slots get no label and do not advance the angles.
            if (sweepAngle == 0d)
            {
                continue;
            }

            // Label coordinates are relative to the pie center with y pointing up, until they are
            // converted below.
            double middleAngle = (startAngle - sweepAngle / 2d) % 360d;
            double angle = middleAngle * Math.PI / 180d;
            bool placed = false;
            LabelPosition position = labels.GetAnchor();
            // The loop runs at most twice. Only a failed BestFit sets OutsideEnd, and OutsideEnd
            // always places the label.
            while (!placed)
            {
                double distance;
                switch (position)
                {
                    // The box sits halfway out and is shifted by half its size. Height is added
                    // because y still points up.
                    case LabelPosition.Center:
                        distance = offset + radius * 0.5;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        labelX -= labelSize.Width / 2f;
                        labelY += labelSize.Height / 2f;
                        placed = true;
                        break;
                    case LabelPosition.InsideEnd:
                        distance = offset + radius * 0.96;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        PieChartRenderer2.OffsetPointByInnerAngle(ref labelX, ref labelY, middleAngle, labelSize);
                        placed = true;
                        break;
                    case LabelPosition.OutsideEnd:
                    case LabelPosition.Custom:
                        distance = offset + radius * 1.04;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        PieChartRenderer2.OffsetPointByAngle(ref labelX, ref labelY, middleAngle, labelSize);
                        placed = true;
                        break;
                    // BestFit tries the inside end first, then FindLabelLocation. An empty point
                    // from it means no spot was found.
                    case LabelPosition.BestFit:
                    default:
                        distance = offset + radius * 0.96;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        PieChartRenderer2.OffsetPointByInnerAngle(ref labelX, ref labelY, middleAngle, labelSize);
                        RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                        if (IsLabelVisible(canvas, (float)labelAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, labelBounds, labels))
                        {
                            placed = true;
                        }
                        else
                        {
                            PointF location = FindLabelLocation(canvas, (float)labelAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, labelSize, labels);
                            if (!location.IsEmpty)
                            {
                                labelX = location.X;
                                labelY = location.Y;
                                placed = true;
                            }
                            else
                            {
                                placed = false;
                                position = LabelPosition.OutsideEnd;
                            }
                        }
                        break;
                }
            }

            // Converts to screen space: add the center x and subtract y, since screen y grows
            // downward.
            if (index < mainCount)
            {
                labelX = mainCenterX + labelX;
                labelY = mainCenterY - labelY;
            }
            else
            {
                labelX = secondCenterX + labelX;
                labelY = secondCenterY - labelY;
            }
            // Custom labels store the computed box as OriginalBounds, call UpdateBounds, and take
            // their final position from the resulting Bounds. The check reads the label anchor,
            // not the placed position.
            if (labels.GetAnchor() == LabelPosition.Custom)
            {
                labels.Source().OriginalBounds = new Rectangle(RenderHelpers.CeilingToInt(labelX), RenderHelpers.CeilingToInt(labelY),
                    RenderHelpers.CeilingToInt(labelSize.Width), RenderHelpers.CeilingToInt(labelSize.Height));
                labels.Source().UpdateBounds();
                labelX = labels.Source().Bounds.X;
                labelY = labels.Source().Bounds.Y;
            }
            RectangleF textBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(canvas, preview, seriesIndex, index - 1, ratio, textBounds, values[0]);
            // startAngle drops counterclockwise to follow the clockwise drawing order, while
            // labelAngle grows by the same sweep.
            startAngle -= sweepAngle;
            labelAngle += sweepAngle;
        }
    }
}
