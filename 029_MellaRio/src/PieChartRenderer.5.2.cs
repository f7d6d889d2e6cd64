/*
 * Draws a bar-of-pie chart: the leading data points become pie slices, and the trailing points are
 * summed into one extra pie slice and shown again as a stacked vertical bar at the right of the
 * bounds. The point values are first split into a pie array, whose slot 0 holds the bar sum, and a
 * bar array. The pie is then drawn in separate passes for fills, outlines and labels. Each pass
 * repeats the same angle walk so that the fills, edges and labels line up. The optional series
 * lines join the aggregate slice to the bar's corners, and bar labels are drawn last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    private static void DrawBarOfPie(Canvas canvas, ChartData chart, System.Drawing.Rectangle rect, DataSeries3 config)
    {
        // The pie's centre is one radius in from the left edge of the bounds. The bar is barSize
        // wide and 2 * barSize tall, flush with the right edge and vertically centred.
        int radius = chart.GetOffsetX();
        int barSize = chart.GetOffset();
        chart.GetOffsetY();
        DataPoint3 otherPoint = config.GetOtherPoint();
        int pieCenterX = rect.X + radius;
        int pieCenterY = rect.Y + rect.Height / 2;
        int barX = rect.X + rect.Width - barSize;
        int barCenterY = rect.Y + rect.Height / 2;
        chart.GetPictures();
        int seriesIndex = config.GetIndex();
        SeriesCollection2 points = config.GetPoints();
        int pointCount = points.Count;
        int pieCount = 0;
        int barCount = 0;
        // With a single point, both counts are one. The lone value falls into the bar, and the pie
        // holds only the aggregate slice.
        if (pointCount == 1)
        {
            pieCount = 1;
            barCount = 1;
        }
        else
        {
            // By default the bar takes a third of the points, rounded up; for example, 7 points
            // give 3 bar points and 5 pie slots.
            if (config.GetSplitType() == 0 || config.GetSplitValue() <= 0d)
            {
                barCount = ChartRenderHelper.CeilingToInt(pointCount / 3f);
            }
            else
            {
                // The split value is truncated to an integer and capped at the point count. When
                // it equals the count, pieCount is 1 and every point goes to the bar.
                barCount = (int)config.GetSplitValue();
                if (barCount > pointCount)
                    barCount = pointCount;
            }
            // The extra one reserves slot 0 of the pie for the sum of the bar values.
            pieCount = pointCount - barCount + 1;
        }

        double[] pieValues = new double[pieCount];
        double[] barValues = new double[barCount];
        double pieTotal = 0d;
        double barTotal = 0d;
        double total = 0d;
        // The first pieCount - 1 points fill pie slots 1 and up, and the rest fill the bar in
        // order, all as absolute values. With 7 points and 5 pie slots, points 0–3 go to
        // pieValues[1..4] and points 4–6 to barValues[0..2].
        for (int index = 0; index < pointCount; index++)
        {
            if (index + 1 < pieCount)
            {
                pieValues[index + 1] = Math.Abs(points[index].GetValue());
                pieTotal += pieValues[index + 1];
            }
            else
            {
                barValues[index + 1 - pieCount] = Math.Abs(points[index].GetValue());
                barTotal += barValues[index + 1 - pieCount];
            }
            total += Math.Abs(points[index].GetValue());
        }
        // Adding the bar sum back makes pieTotal cover every point.
        pieValues[0] = barTotal;
        pieTotal += barTotal;

        // This centres slice 0 on angle 0, the side facing the bar. If slice 0 is 25% of the pie,
        // the start is -45 and the slice spans -45 to 45 degrees.
        double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
            startAngle = 0d;
        double sweepAngle = 0d;
        // The radius shrinks to leave room for explosion; for example, a radius of 100 with 25%
        // explosion gives 80.
        double pieRadius = (double)radius / (double)(1f + config.GetExplosion() / 100f);
        RectangleF pieBounds = new RectangleF((float)(pieCenterX - pieRadius), (float)(pieCenterY - pieRadius), (float)(2d * pieRadius), (float)(2d * pieRadius));
        double placeAngle = -startAngle;
        for (int index = 0; index < pieValues.Length; index++)
        {
            // Zero-valued slices draw nothing and do not advance the angles.
            if (pieValues[index] == 0d)
                continue;
            DataPoint3 point = null;
            Color color;
            if (index == 0)
            {
                // The aggregate slice takes the palette colour at index pointCount, past the
                // indices the points use. It is written into the other point's fill so that the
                // brush below picks it up.
                color = chart.GetPalette(config.GetColorScheme()).GetColor(pointCount);
                if (otherPoint != null)
                {
                    otherPoint.GetFill().SetForeColor(color);
                    point = otherPoint;
                }
            }
            else
            {
                point = points.GetItem(index - 1);
                color = chart.GetPalette(config.GetColorScheme()).GetColor(index - 1);
            }
            sweepAngle = ComputeSweepAngle(pieValues[index], pieTotal);
            // This keeps the sweep passed to AddPie non-zero.
            if (sweepAngle == 0d)
                sweepAngle = 0.001;
            // After an exploded slice is filled, the canvas transform is reset so the next slice
            // is drawn unshifted.
            if (point != null && point.GetExplosion() > 0f)
                PlaceWithSpiralSearch(point, pieBounds, startAngle, (float)sweepAngle, placeAngle);
            GraphicsPath path = new GraphicsPath();
            path.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweepAngle);
            Brush brush;
            // Only the aggregate slice, when it has no other point, gets a plain solid brush.
            if (point == null)
            {
                brush = new SolidBrush(color);
            }
            else
            {
                GetWidenedPieBounds(pieBounds, (float)startAngle, (float)sweepAngle);
                brush = BrushFactory2.CreateBrush(point.GetFill(), ImageUtil.GetBounds(path));
            }
            canvas.FillPath(brush, path);
            if (brush != null)
                brush.Dispose();
            path.Dispose();
            if (point != null && point.GetExplosion() > 0f)
                canvas.ResetTransform();
            startAngle += sweepAngle;
            placeAngle -= sweepAngle;
        }

        // The outline pass restarts the same angle walk, so each edge falls on its filled slice
        // and is drawn over all the fills.
        startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
            startAngle = 0d;
        placeAngle = -startAngle;
        for (int index = 0; index < pieValues.Length; index++)
        {
            if (pieValues[index] == 0d)
                continue;
            DataPoint3 point = null;
            Color color;
            if (index == 0)
            {
                // The aggregate slice is outlined in black, which is written into the other
                // point's border so the pen uses it.
                color = Color.Black;
                if (otherPoint != null)
                {
                    otherPoint.GetBorder().SetColor(color);
                    point = otherPoint;
                }
            }
            else
            {
                point = points.GetItem(index - 1);
                color = point.GetBorder().GetColor();
            }
            Pen pen = point != null ? LineStyleRenderer.CreatePen(point.GetBorder()) : new Pen(color);
            sweepAngle = ComputeSweepAngle(pieValues[index], pieTotal);
            if (sweepAngle == 0d)
                sweepAngle = 0.001;
            if (point != null && point.GetExplosion() > 0f)
                PlaceWithSpiralSearch(point, pieBounds, startAngle, (float)sweepAngle, placeAngle);
            GraphicsPath outline = new GraphicsPath();
            // A full circle is drawn as an arc, so no radius line is drawn from the centre.
            if (sweepAngle == 360d)
                outline.AddArc(pieBounds, (float)startAngle, (float)sweepAngle);
            else
                outline.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweepAngle);
            canvas.DrawPath(pen, outline);
            if (pen != null)
                pen.Dispose();
            outline.Dispose();
            if (point != null && point.GetExplosion() > 0f)
                canvas.ResetTransform();
            startAngle += sweepAngle;
            placeAngle -= sweepAngle;
        }

        // Segments stack top-down over the bar's 2 * barSize height, in proportion to value. With
        // barSize 50 and values 10 and 30, the heights are 25 and 75.
        double barTop = barCenterY - barSize;
        for (int index = 0; index < barValues.Length; index++)
        {
            if (barValues[index] == 0d)
                continue;
            // Because the pie took the first pieCount - 1 points, this is the point's own index in
            // the series.
            int pointIndex = pieValues.Length - 1 + index;
            Color color = chart.GetPalette(config.GetColorScheme()).GetColor(pointIndex);
            DataPoint3 barPoint = points.GetItem(pointIndex);
            barPoint.GetFill().SetForeColor(color);
            double segmentHeight = Math.Abs(barValues[index]) / barTotal * 2d * barSize;
            RectangleF segment = new RectangleF((float)barX, (float)barTop, (float)barSize, (float)segmentHeight);
            using (Brush brush = BrushFactory2.CreateBrush(barPoint.GetFill(), segment))
            {
                canvas.FillRectangle(brush, segment);
            }
            using (Pen pen = LineStyleRenderer.CreatePen(barPoint.GetBorder()))
            {
                canvas.DrawRectangle(pen, (float)barX, (float)barTop, (float)barSize, (float)segmentHeight);
            }
            barTop += segmentHeight;
        }

        if (config.HasSeriesLines() && pieTotal != 0d)
        {
            PointF barTopLeft = new PointF((float)barX, (float)(barCenterY - barSize));
            PointF barBottomLeft = new PointF((float)barX, (float)(barCenterY + barSize));
            double edgeAngle;
            // If the aggregate slice exceeds half the pie, its own edges would face away from the
            // bar. The lines then start at an angle built from acos(pieRadius / distance) plus
            // asin(barSize / distance). Otherwise they start at the slice's half-angle in radians.
            if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
            {
                double distance = Math.Sqrt(Math.Pow((double)(barCenterY - pieCenterY), 2d) + Math.Pow((double)(barX - pieCenterX), 2d));
                edgeAngle = Math.Acos(pieRadius / distance) + Math.Asin(barSize / distance);
            }
            else
            {
                edgeAngle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
            }
            // Y is subtracted because canvas y grows downward; the lower point mirrors the upper
            // one below the centre.
            PointF upper = new PointF((float)(pieCenterX + pieRadius * Math.Cos(edgeAngle)), (float)(pieCenterY - pieRadius * Math.Sin(edgeAngle)));
            PointF lower = new PointF((float)(pieCenterX + pieRadius * Math.Cos(-edgeAngle)), (float)(pieCenterY - pieRadius * Math.Sin(-edgeAngle)));
            // An exploded other point moves both line starts right by that fraction of pieRadius.
            if (otherPoint != null && otherPoint.GetExplosion() > 0f)
            {
                float shift = (float)(pieRadius * otherPoint.GetExplosion() / 100d);
                upper.X += shift;
                lower.X += shift;
            }
            LineStyleRenderer.DrawLine(canvas, upper, barTopLeft, config.GetSeriesLines());
            LineStyleRenderer.DrawLine(canvas, lower, barBottomLeft, config.GetSeriesLines());
        }

        CellData labels = config.GetDataLabels();
        double percent;
        SizeF labelSize;
        float fontSize;
        // Label angles run counterclockwise with y up, starting at half the aggregate slice and
        // walking down. At 25%, the start is 45, the sweep is 90 and the mid-angle is 0, matching
        // the fill pass.
        startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
        if (pieCount == 1)
            startAngle = 0d;
        float height = chart.GetHeight();
        for (int index = 0; index < pieValues.Length; index++)
        {
            if (pieValues[index] == 0d)
                continue;
            DataPoint3 point = null;
            double explosion = 0d;
            if (index != 0)
                point = points.GetItem(index - 1);
            else if (otherPoint != null)
                point = otherPoint;
            // A point's own label settings replace the series settings, and the replacement
            // carries into later slices.
            if (point != null)
            {
                labels = point.GetDataLabels();
                explosion = point.GetExplosion() / 100f;
            }
            // Default fonts are sized at 0.175 of the chart font size and others at 0.2.
            if (labels.GetTextFormat().GetFont().IsDefault())
                fontSize = chart.GetFontSize() * 0.175f;
            else
                fontSize = chart.GetFontSize() * 0.2f;
            // The percentage is taken against all points, not the pie total; a zero total gives
            // 0.01.
            percent = total == 0d ? 0.01 : pieValues[index] / total;
            labelSize = MeasureCellContent(canvas, chart.GetPictures(), seriesIndex, index - 1, percent, fontSize, height, pieValues[0]);
            sweepAngle = pieTotal == 0d ? 0d : pieValues[index] / pieTotal * 2d * 180d;
            // Explosion offsets the label by a fraction of the full radius, not pieRadius.
            double offset = radius * explosion;
            double midAngle = (startAngle - sweepAngle / 2d) % 360d;
            double angle = midAngle * Math.PI / 180d;
            double distance;
            double labelX;
            double labelY;
            // Labels sit at 0.5 of the radius when centred, at 0.97 for inside end, and otherwise
            // at 1.03 just outside the rim.
            switch (labels.GetPosition())
            {
                case LabelPosition4.Center:
                    distance = offset + pieRadius * 0.5;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    labelX -= labelSize.Width / 2f;
                    // Height is added, not subtracted, because y is flipped below, which lifts the
                    // box so it is centred on the point.
                    labelY += labelSize.Height / 2f;
                    break;
                case LabelPosition4.InsideEnd:
                    distance = offset + pieRadius * 0.97;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    OffsetPointBySide(ref labelX, ref labelY, midAngle, labelSize);
                    break;
                default:
                    distance = offset + pieRadius * 1.03;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    OffsetPointByAngle(ref labelX, ref labelY, midAngle, labelSize);
                    // For custom labels, a manual rotation turns the angle back by that many
                    // degrees and a manual distance adds pieRadius * distance / 500. The position
                    // is then recomputed.
                    if (labels.GetPosition() == LabelPosition4.Custom)
                    {
                        if (!labels.GetTextFormat().IsAutoRotation())
                        {
                            angle -= labels.GetTextFormat().GetRotation() * Math.PI / 180d;
                            angle %= 2d * Math.PI;
                        }
                        if (!labels.GetTextFormat().IsAutoDistance())
                            distance += pieRadius * labels.GetTextFormat().GetDistance() / 500d;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        OffsetPointByAngle(ref labelX, ref labelY, midAngle, labelSize);
                    }
                    break;
            }
            // This converts from centre-relative, y-up values to canvas coordinates.
            labelX = pieCenterX + labelX;
            labelY = pieCenterY - labelY;
            RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            // The aggregate slice is passed as point index -1, together with its value.
            DrawCellContent(canvas, chart, seriesIndex, index - 1, percent, labelBounds, pieValues[0]);
            startAngle -= sweepAngle;
        }

        // Bar labels restart from the series label settings and from the bar's top.
        double barLabelTop = barCenterY - barSize;
        labels = config.GetDataLabels();
        for (int index = 0; index < barValues.Length; index++)
        {
            if (barValues[index] == 0d)
                continue;
            DataPoint3 barPoint = null;
            int pointIndex = pieValues.Length + index - 1;
            // This guard leaves barPoint null when the index is past the series, in which case the
            // current label settings are kept.
            if (pointIndex < points.Count)
                barPoint = points.GetItem(pointIndex);
            if (barPoint != null)
                labels = barPoint.GetDataLabels();
            if (labels.GetTextFormat().GetFont().IsDefault())
                fontSize = chart.GetFontSize() * 0.175f;
            else
                fontSize = chart.GetFontSize() * 0.2f;
            double segmentHeight = Math.Abs(barValues[index]) / barTotal * 2d * barSize;
            double labelX = barX;
            double labelY = barLabelTop;
            barLabelTop += segmentHeight;
            percent = total == 0d ? 0.01 : barValues[index] / total;
            labelSize = MeasureCellContent(canvas, chart.GetPictures(), seriesIndex, pointIndex, percent, fontSize, height, pieValues[0]);
            // Centre labels sit in the middle of the segment, inside-end labels are centred across
            // its top, and others go 1 pixel right of the bar, vertically centred.
            switch (labels.GetPosition())
            {
                case LabelPosition4.Center:
                    labelX += (barSize - labelSize.Width) / 2f;
                    labelY += (segmentHeight - labelSize.Height) / 2d;
                    break;
                case LabelPosition4.InsideEnd:
                    labelX += (barSize - labelSize.Width) / 2f;
                    break;
                default:
                    labelX = labelX + barSize + 1d;
                    labelY += (segmentHeight - labelSize.Height) / 2d;
                    break;
            }
            RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellContent(canvas, chart, seriesIndex, pointIndex, percent, labelBounds, pieValues[0]);
        }
    }
}
