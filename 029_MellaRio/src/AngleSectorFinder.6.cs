/*
 * Lays out one pie-of-bar series: the last points are stacked in a bar beside the pie, and the pie
 * shows the remaining points plus one aggregate slice that stands for the whole bar. PlaceLabels
 * computes the horizontal layout and fills the pie and bar value arrays. It then works in order:
 * slice shapes, slice hit regions, bar rectangles and the series lines joining the aggregate slice
 * to the bar, and finally labels for slices and bar segments. Each pie pass restarts from the same
 * start angle, so the passes stay aligned only while that computation is kept identical. Slice
 * paths use GDI+ clockwise degrees, while label positions are worked out with counter-clockwise
 * angles and y pointing up, then flipped into screen coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct AngleSectorFinder
{
    private static void PlaceLabels(Canvas context, PageRenderer2 renderer, Rectangle bounds, DataSeries2 series)
    {
        int radius = renderer.BorderWidth();
        int barWidth = renderer.RowCount();
        int gapWidth = renderer.HeaderHeight();
        DataPoint otherPoint = series.OtherPoint();
        // The margin is the width left after the pie diameter, the gap and the bar, split evenly
        // on both sides. Example: width 400, radius 100, gap 50, bar 50 gives margin 100, so
        // centerX = X+150 (pie spans X+50..X+250) and barX = X+300.
        int margin = bounds.Width - (2 * radius + gapWidth + barWidth);
        int centerX = bounds.X + margin / 2 + radius;
        int centerY = bounds.Y + bounds.Height / 2;
        int barX = bounds.Right - margin / 2 - barWidth;
        int barCenterY = centerY;
        renderer.Sheets();
        int seriesIndex = series.SeriesIndex();
        PointCollection points = series.Points();
        int pointCount = points.Count;
        int pieCount = 0;
        int barCount = 0;

        // A single point goes entirely to the bar, so the pie holds only the aggregate slice.
        if (pointCount == 1)
        {
            pieCount = 1;
            barCount = 1;
        }
        else
        {
            // With no split setting, about a third of the points go to the bar: 7 points give
            // Round(2.33) = 2 bar points and 6 pie entries. An explicit split count is capped at
            // the point count.
            if (series.SplitType() == 0 || series.SplitValue() <= 0d)
            {
                barCount = GeometryHelper2.Round(pointCount / 3f);
            }
            else
            {
                barCount = (int)series.SplitValue();
                if (barCount > pointCount)
                {
                    barCount = pointCount;
                }
            }
            // The extra pie entry is slot 0, reserved for the aggregate of all bar values.
            pieCount = pointCount - barCount + 1;
        }

        double[] pieValues = new double[pieCount];
        double[] barValues = new double[barCount];
        double pieTotal = 0d;
        double barTotal = 0d;
        double total = 0d;
        for (int k = 0; k < pointCount; k++)
        {
            // Points are split by position: the first pieCount-1 points fill pieValues[1..], the
            // rest fill barValues from index 0. With 7 points and 2 bar points, points 0..4 go to
            // the pie and 5..6 to the bar. Absolute values are used, so negative points still get
            // a positive share.
            if (k + 1 >= pieCount)
            {
                barValues[k + 1 - pieCount] = Math.Abs(points[k].Value());
                barTotal += barValues[k + 1 - pieCount];
            }
            else
            {
                pieValues[k + 1] = Math.Abs(points[k].Value());
                pieTotal += pieValues[k + 1];
            }
            total += Math.Abs(points[k].Value());
        }
        // The aggregate slice is set only after the loop, once barTotal is known, and is counted
        // into pieTotal too. total already includes the bar points once, so it equals pieTotal.
        pieValues[0] = barTotal;
        pieTotal += barTotal;

        // The start angle is minus half the aggregate slice's angle, so that slice is centred on 0
        // degrees, facing the bar. Example: aggregate 25 of 100 gives -45, and the slice sweeps
        // from -45 to +45.
        double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }

        double sweep = 0d;
        // The radius is shrunk so exploded slices stay within the original radius: an explosion of
        // 25 turns 100 into 80.
        double pieRadius = (double)radius / (double)(1f + series.PieExplosion() / 100f);
        RectangleF pieRect = new RectangleF((float)(centerX - pieRadius), (float)(centerY - pieRadius), (float)(2d * pieRadius), (float)(2d * pieRadius));
        // rotation tracks the negated running start angle and is handed to RotateAroundCenter for
        // exploded slices.
        double rotation = -startAngle;

        for (int k = 0; k < pieValues.Length; k++)
        {
            // Zero-valued entries get no shape and do not advance the angle.
            if (pieValues[k] == 0d)
            {
                continue;
            }
            DataPoint point = null;
            if (k != 0)
            {
                point = points.GetItem(k - 1);
            }
            else if (otherPoint != null)
            {
                // The aggregate slice takes the palette colour one past the last point, so it does
                // not clash with any point colour.
                Color[] colors = renderer.ColorScheme().Palette().GetColors(renderer.Scale(), pointCount + 1);
                Color color = colors[pointCount];
                otherPoint.Shape().Set(color);
                point = otherPoint;
            }

            sweep = AngleFraction(pieValues[k], pieTotal);
            // A zero sweep from AngleFraction is bumped to a tiny angle, so the wedge still has a
            // path.
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            // When slot 0 has no aggregate point, the angle still advances, so the following
            // slices keep their place.
            if (point == null)
            {
                startAngle += sweep;
                rotation -= sweep;
                continue;
            }
            if (point.Explosion() > 0f)
            {
                RotateAroundCenter(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), rotation);
            }

            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweep);
            point.Shape().Set(slicePath);
            if (point.Explosion() > 0f)
            {
                context.AdvanceSegment();
            }
            startAngle += sweep;
            rotation -= sweep;
        }

        // The second pass repeats the same angle setup, so the hit regions line up with the shapes
        // built above.
        startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        rotation = -startAngle;

        for (int k = 0; k < pieValues.Length; k++)
        {
            if (pieValues[k] == 0d)
            {
                continue;
            }
            DataPoint point = null;
            if (k != 0)
            {
                point = points.GetItem(k - 1);
            }
            else if (otherPoint != null)
            {
                point = otherPoint;
            }

            sweep = AngleFraction(pieValues[k], pieTotal);
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            if (point == null)
            {
                startAngle += sweep;
                rotation -= sweep;
                continue;
            }
            if (point.Explosion() > 0f)
            {
                RotateAroundCenter(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), rotation);
            }

            GraphicsPath regionPath = new GraphicsPath();
            // A slice covering the whole circle is added as an arc rather than a pie wedge.
            if (sweep != 360d)
            {
                regionPath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweep);
            }
            else
            {
                regionPath.AddArc(pieRect, (float)startAngle, (float)sweep);
            }
            point.Region().Add(regionPath);
            if (point.Explosion() > 0f)
            {
                context.AdvanceSegment();
            }
            startAngle += sweep;
            rotation -= sweep;
        }

        // The bar is 2*barWidth tall and centred on the pie's centre line, and segments are
        // stacked downward from its top. Example: barWidth 50 with values 30 and 10 gives heights
        // 75 and 25. A zero barTotal cannot divide here, because every segment is then zero and
        // skipped.
        double barTop = barCenterY - barWidth;
        for (int k = 0; k < barValues.Length; k++)
        {
            if (barValues[k] == 0d)
            {
                continue;
            }
            // pieValues.Length - 1 is the number of points on the pie, so this index maps bar
            // entry k back to its point.
            int pointIndex = pieValues.Length - 1 + k;
            DataPoint barPoint = points.GetItem(pointIndex);
            double barHeight = Math.Abs(barValues[k]) / barTotal * 2d * barWidth;
            RectangleF barRect = new RectangleF((float)barX, (float)barTop, (float)barWidth, (float)barHeight);
            barPoint.Shape().Set(barRect);
            barPoint.Region().Add(barRect);
            barTop += barHeight;
        }

        if (series.HasSeriesLines() && pieTotal != 0d)
        {
            PointF barTopCorner = new PointF((float)barX, (float)(barCenterY - barWidth));
            PointF barBottomCorner = new PointF((float)barX, (float)(barCenterY + barWidth));
            // When the aggregate slice covers more than half the pie, its edges face away from the
            // bar. The lines then start where the angle from acos(r/d) plus asin(barWidth/d) meets
            // the rim; because barCenterY equals centerY, d is just the horizontal gap between the
            // centre and the bar's left edge.
            if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
            {
                double distance = Math.Sqrt(Math.Pow((double)(barCenterY - centerY), 2d) + Math.Pow((double)(barX - centerX), 2d));
                double angle = Math.Acos(pieRadius / distance) + Math.Asin(barWidth / distance);
                PointF upper = new PointF((float)(centerX + pieRadius * Math.Cos(angle)), (float)(centerY - pieRadius * Math.Sin(angle)));
                PointF lower = new PointF((float)(centerX + pieRadius * Math.Cos(-angle)), (float)(centerY - pieRadius * Math.Sin(-angle)));
                // The aggregate slice is centred on 0 degrees, so its explosion moves it only
                // along x, and the line ends move with it.
                if (otherPoint != null && otherPoint.Explosion() > 0f)
                {
                    float shift = (float)(pieRadius * otherPoint.Explosion() / 100d);
                    upper.X += shift;
                    lower.X += shift;
                }
                series.SeriesLines().Add(upper, barTopCorner);
                series.SeriesLines().Add(lower, barBottomCorner);
            }
            else
            {
                // Otherwise the lines start at the slice's own edge points, half its angle above
                // and below the horizontal, in radians.
                double angle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
                PointF upper = new PointF((float)(centerX + pieRadius * Math.Cos(angle)), (float)(centerY - pieRadius * Math.Sin(angle)));
                PointF lower = new PointF((float)(centerX + pieRadius * Math.Cos(-angle)), (float)(centerY - pieRadius * Math.Sin(-angle)));
                if (otherPoint != null && otherPoint.Explosion() > 0f)
                {
                    float shift = (float)(pieRadius * otherPoint.Explosion() / 100d);
                    upper.X += shift;
                    lower.X += shift;
                }
                series.SeriesLines().Add(upper, barTopCorner);
                series.SeriesLines().Add(lower, barBottomCorner);
            }
        }

        LabelElement label = series.DataLabel();
        double labelValue = pieValues[0];
        SizeF labelSize = new SizeF(0f, 0f);
        double labelX = 0d;
        double labelY = 0d;
        // Label angles run counter-clockwise from the upper edge of the aggregate slice, so its
        // mid-angle comes out at 0. clockwiseAngle mirrors the same position for the BestFit
        // helpers.
        startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
        double clockwiseAngle = -startAngle;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        sweep = 0d;
        float contentHeight = renderer.ContentHeight();
        float fontSize;

        for (int k = 0; k < pieValues.Length; k++)
        {
            if (pieValues[k] == 0d)
            {
                continue;
            }
            DataPoint point = null;
            double explosion = 0d;
            if (k != 0)
            {
                point = points.GetItem(k - 1);
            }
            else if (otherPoint != null)
            {
                point = otherPoint;
            }
            if (point != null)
            {
                // Without a point for slot 0, the label and zero explosion from the previous value
                // are reused.
                label = point.Label();
                explosion = point.Explosion() / 100f;
            }

            // Auto-sized text frames get a font at 0.175 of the label font size, others 0.2.
            if (label.Layout().TextFrame().IsAutoSize())
            {
                fontSize = renderer.LabelFontSize() * 0.175f;
            }
            else
            {
                fontSize = renderer.LabelFontSize() * 0.2f;
            }

            // The value shown is the entry's share of the grand total, for example barTotal/total
            // for the aggregate slice. A zero total shows 0.01 instead.
            labelValue = total == 0d ? 0.01 : pieValues[k] / total;
            // k - 1 is the point index, so the aggregate slice passes -1.
            labelSize = MeasureFormattedText(context, renderer.Sheets(), seriesIndex, k - 1, labelValue, fontSize, contentHeight, pieValues[0]);
            sweep = pieTotal == 0d ? 0d : pieValues[k] / pieTotal * 360d;

            double offset = radius * explosion;
            // Example: start 45 and sweep 90 give a mid-angle of 0, pointing right. The remainder
            // keeps the angle within one turn.
            double midAngle = (startAngle - sweep / 2d) % 360d;
            double midRadians = midAngle * Math.PI / 180d;
            bool placed = false;
            LabelPosition4 position = label.Position();
            labelX = 0d;
            labelY = 0d;

            // The loop runs at most twice, because a failed BestFit switches to OutsideEnd, which
            // always places the label.
            while (!placed)
            {
                LabelPosition4 current = position;
                double distance;
                switch (current)
                {
                    case LabelPosition4.Center:
                        distance = offset + pieRadius * 0.5;
                        labelX = distance * Math.Cos(midRadians);
                        labelY = distance * Math.Sin(midRadians);
                        labelX -= labelSize.Width / 2f;
                        // In y-up coordinates adding half the height gives the top edge, which
                        // becomes the top-left corner after the flip below.
                        labelY += labelSize.Height / 2f;
                        placed = true;
                        break;
                    case LabelPosition4.InsideEnd:
                        distance = offset + pieRadius * 0.96;
                        labelX = distance * Math.Cos(midRadians);
                        labelY = distance * Math.Sin(midRadians);
                        AlignLabelToAngle(ref labelX, ref labelY, midAngle, labelSize);
                        placed = true;
                        break;
                    case LabelPosition4.OutsideEnd:
                    case LabelPosition4.Custom:
                        distance = offset + pieRadius * 1.04;
                        labelX = distance * Math.Cos(midRadians);
                        labelY = distance * Math.Sin(midRadians);
                        PlaceLabelAtAngle(ref labelX, ref labelY, midAngle, labelSize);
                        placed = true;
                        break;
                    case LabelPosition4.BestFit:
                    default:
                        distance = offset + pieRadius * 0.96;
                        labelX = distance * Math.Cos(midRadians);
                        labelY = distance * Math.Sin(midRadians);
                        AlignLabelToAngle(ref labelX, ref labelY, midAngle, labelSize);
                        RectangleF candidate = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                        if (IsLabelClear(context, (float)clockwiseAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, candidate, label))
                        {
                            placed = true;
                        }
                        else
                        {
                            PointF fallback = ComputeLabelPoint(context, (float)clockwiseAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, labelSize, label);
                            // PointF.IsEmpty is also true for (0,0), so a fallback at exactly the
                            // centre counts as no result.
                            if (!fallback.IsEmpty)
                            {
                                labelX = fallback.X;
                                labelY = fallback.Y;
                                placed = true;
                            }
                            else
                            {
                                placed = false;
                                position = LabelPosition4.OutsideEnd;
                            }
                        }
                        break;
                }
            }

            // Labels were positioned relative to the centre with y up, so y is subtracted to get
            // screen coordinates.
            labelX = centerX + labelX;
            labelY = centerY - labelY;
            // For custom labels the layout receives the computed bounds and may move them, so its
            // resulting location is read back.
            if (label.Position() == LabelPosition4.Custom)
            {
                label.Layout().Bounds = new Rectangle(GeometryHelper2.Round(labelX), GeometryHelper2.Round(labelY), GeometryHelper2.Round(labelSize.Width), GeometryHelper2.Round(labelSize.Height));
                label.Layout().Update();
                labelX = label.Layout().Location.X;
                labelY = label.Layout().Location.Y;
            }
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawWrappedCellText(context, renderer, seriesIndex, k - 1, labelValue, labelRect, pieValues[0]);
            // The counter-clockwise angle drops by the sweep and the mirrored clockwise angle
            // rises by it, keeping both at the next slice's edge.
            startAngle -= sweep;
            clockwiseAngle += sweep;
        }

        // Bar labels use screen coordinates directly, walking down the same stacked heights as the
        // bar rectangles.
        double labelTop = barCenterY - barWidth;
        contentHeight = renderer.ContentHeight();
        label = series.DataLabel();
        for (int k = 0; k < barValues.Length; k++)
        {
            if (barValues[k] == 0d)
            {
                continue;
            }
            DataPoint barPoint = null;
            int pointIndex = pieValues.Length + k - 1;
            // The bound check leaves barPoint null for an index past the point list, and the
            // previous label is then kept.
            if (pointIndex < series.Points().Count)
            {
                barPoint = points.GetItem(pointIndex);
            }
            if (barPoint != null)
            {
                label = barPoint.Label();
            }

            if (label.Layout().TextFrame().IsAutoSize())
            {
                fontSize = renderer.LabelFontSize() * 0.175f;
            }
            else
            {
                fontSize = renderer.LabelFontSize() * 0.2f;
            }

            double barHeight = Math.Abs(barValues[k]) / barTotal * 2d * barWidth;
            labelX = barX;
            labelY = labelTop;
            labelTop += barHeight;
            labelValue = total == 0d ? 0.01 : barValues[k] / total;
            labelSize = MeasureFormattedText(context, renderer.Sheets(), seriesIndex, pointIndex, labelValue, fontSize, contentHeight, pieValues[0]);

            switch (label.Position())
            {
                case LabelPosition4.Center:
                    labelX += (barWidth - labelSize.Width) / 2f;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
                // InsideEnd centres the label across the bar and keeps it at the segment's top
                // edge.
                case LabelPosition4.InsideEnd:
                    labelX += (barWidth - labelSize.Width) / 2f;
                    break;
                case LabelPosition4.BestFit:
                // Other positions, including Custom before the layout adjusts it, place the label
                // 1 pixel right of the bar and centre it vertically on the segment.
                default:
                    labelX = labelX + barWidth + 1d;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
            }

            if (label.Position() == LabelPosition4.Custom)
            {
                label.Layout().Bounds = new Rectangle(GeometryHelper2.Round(labelX), GeometryHelper2.Round(labelY), GeometryHelper2.Round(labelSize.Width), GeometryHelper2.Round(labelSize.Height));
                label.Layout().Update();
                labelX = label.Layout().Location.X;
                labelY = label.Layout().Location.Y;
            }
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawWrappedCellText(context, renderer, seriesIndex, pointIndex, labelValue, labelRect, pieValues[0]);
        }
    }
}
