/*
 * Draws a multi-ring doughnut chart. Each series in the list becomes one concentric ring, with the
 * first series innermost, and each non-zero point becomes a ring sector whose sweep comes from
 * ComputeSweepAngle over the series' absolute-value total. Both methods make two passes: the first
 * fills and outlines every sector, and the second repeats the same angle arithmetic to centre each
 * point's label on its sector through MeasureCellContent and DrawCellContent. Start angle and hole
 * size come from the first series only. DrawSeriesLayer differs by shrinking the outer radius to
 * leave room for the first series' explosion and by sizing auto-fit labels from the grown ring
 * radius.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    // Methods
    private static void DrawSeries(Canvas context, ChartData chart, Rectangle bounds, IList seriesList)
    {
        // The list must hold at least one DataSeries3, and its first entry supplies the start
        // angle and hole size shared by every ring.
        DataSeries3 firstSeries = (DataSeries3)seriesList[0];
        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        // Radii come from the width alone, and the hole size is a percentage of the outer radius.
        // Example: width 200 and hole 50 give outerRadius 100 and innerRadius 50; with two series
        // ringWidth is 25, so the rings span 50 to 75 and 75 to 100.
        double outerRadius = bounds.Width / 2d;
        double innerRadius = outerRadius * holeSize / 100d;
        double ringWidth = (outerRadius - innerRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // The bounds are pulled in by outerRadius minus innerRadius on each side so the rectangle
        // traces the hole's edge; in the example above it becomes 100 wide, offset 50 from the
        // bounds.
        RectangleF ringRect = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        ringRect.X += (float)(outerRadius - innerRadius);
        ringRect.Y += (float)(outerRadius - innerRadius);
        ringRect.Width -= 2f * (float)(outerRadius - innerRadius);
        ringRect.Height -= 2f * (float)(outerRadius - innerRadius);
        // radius tracks the inner edge of the ring being drawn and grows by ringWidth after each
        // series.
        double radius = innerRadius;

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries3 series = (DataSeries3)seriesList[seriesIndex];
            series.GetSeriesIndex();
            double total = 0d;
            SeriesCollection2 points = series.GetPoints();
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points[i].GetValue());
            }
            // GDI+ arc angles run clockwise from the positive x axis, so subtracting 90 makes a
            // first slice angle of 0 start at the top of the circle.
            double startAngle = firstSliceAngle - 90f;
            double spanAngle = 0d;
            for (int i = 0; i < points.Count; i++)
            {
                DataPoint3 point = points.GetItem(i);
                // Zero-valued points get no sector and do not advance startAngle.
                if (points[i].GetValue() == 0d)
                {
                    continue;
                }
                spanAngle = ComputeSweepAngle(points[i].GetValue(), total);
                if (spanAngle == 0d)
                {
                    // A tiny sweep replaces zero so the arcs and the path built from them still
                    // have extent.
                    spanAngle = 0.001;
                }
                // Only the outermost ring is exploded. Its centre moves outward along the slice's
                // middle angle by the point's explosion percentage of outerRadius, and the arc
                // rectangle is rebuilt around that centre; for example, explosion 10 with
                // outerRadius 100 shifts the centre 10 units.
                if (seriesIndex == seriesList.Count - 1)
                {
                    // Using 360 minus the angle together with a subtracted sine converts the
                    // clockwise screen angle to the counter-clockwise convention of Math.Cos and
                    // Math.Sin, so computed points line up with the GDI+ arcs.
                    double midAngle = (360d - startAngle - spanAngle / 2d) * Math.PI / 180d;
                    double offset = outerRadius * point.GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + offset * Math.Cos(midAngle);
                    centerY = bounds.Y + bounds.Height / 2d - offset * Math.Sin(midAngle);
                    ringRect.X = (float)(centerX - radius);
                    ringRect.Y = (float)(centerY - radius);
                    ringRect.Width = (float)(2d * radius);
                    ringRect.Height = (float)(2d * radius);
                }

                // The outline is traced as the inner arc forward, a line out to the outer edge at
                // the end angle, the outer arc backward, and a line back in at the start angle,
                // which gives a closed ring segment.
                GraphicsPath path = new GraphicsPath();
                RectangleF innerRect = ChartRenderHelper.CloneRectangleF(ringRect);
                path.AddArc(innerRect, (float)startAngle, (float)spanAngle);
                double angle = (360d - startAngle - spanAngle) * Math.PI / 180d;
                PointF innerEnd = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
                PointF outerEnd = new PointF((float)(centerX + (radius + ringWidth) * Math.Cos(angle)), (float)(centerY - (radius + ringWidth) * Math.Sin(angle)));
                path.AddLine(innerEnd, outerEnd);
                // The outer arc rectangle is the inner one widened by ringWidth on every side.
                RectangleF outerRect = ChartRenderHelper.CloneRectangleF(ringRect);
                outerRect.X -= (float)ringWidth;
                outerRect.Y -= (float)ringWidth;
                outerRect.Width += 2f * (float)ringWidth;
                outerRect.Height += 2f * (float)ringWidth;
                path.AddArc(outerRect, (float)(startAngle + spanAngle), -(float)spanAngle);
                angle = (360d - startAngle) * Math.PI / 180d;
                PointF innerStart = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
                PointF outerStart = new PointF((float)(centerX + (radius + ringWidth) * Math.Cos(angle)), (float)(centerY - (radius + ringWidth) * Math.Sin(angle)));
                path.AddLine(outerStart, innerStart);

                // The brush is created for this sector's bounds, so the fill is laid out over the
                // sector alone.
                RectangleF pathBounds = ImageUtil.GetBounds(path);
                using (Brush brush = BrushFactory2.CreateBrush(point.GetFill(), pathBounds))
                {
                    context.FillPath(brush, path);
                }
                using (Pen pen = LineStyleRenderer.CreatePen(point.GetLine()))
                {
                    context.DrawPath(pen, path);
                }
                path.Dispose();
                // Each sector starts where the previous non-zero sector ended.
                startAngle += spanAngle;
            }
            // Growing the rectangle by ringWidth makes the next series' inner edge meet this
            // series' outer edge.
            radius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // The drawing pass can leave the centre at the last exploded slice, so it is reset before
        // labels are placed.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;
        float labelWidth;
        // Without auto-fit a label may take a fifth of the chart width; with auto-fit it may take
        // the full outer diameter.
        if (!chart.GetOutline().GetAutoFit())
        {
            labelWidth = chart.GetWidth() * 0.2f;
        }
        else
        {
            labelWidth = (float)(2d * outerRadius);
        }
        float labelHeight = chart.GetHeight();

        // Labels are a separate pass run after all rings are painted, so no later sector covers
        // them; the totals and angles repeat the drawing pass so each label matches its sector.
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries3 series = (DataSeries3)seriesList[seriesIndex];
            int index = series.GetSeriesIndex();
            SeriesCollection2 points = series.GetPoints();
            double startAngle = firstSliceAngle - 90f;
            double spanAngle = 0d;
            double total = 0d;
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points[i].GetValue());
            }
            // Labels sit midway across their ring; with the example numbers, series 1 gives 50 +
            // 25 + 12.5 = 87.5.
            radius = innerRadius + seriesIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points[pointIndex].GetValue() == 0d)
                {
                    continue;
                }
                // percent is the point's share of the absolute total, with 0.01 used when the
                // total is zero.
                double percent = total == 0d ? 0.01 : Math.Abs(points[pointIndex].GetValue()) / total;
                SizeF labelSize = MeasureCellContent(context, chart.GetPictures(), index, pointIndex, percent, labelWidth, labelHeight, 0d);
                spanAngle = ComputeSweepAngle(points[pointIndex].GetValue(), total);
                double midAngle = (360d - startAngle - spanAngle / 2d) * Math.PI / 180d;
                // Labels on the outermost ring follow the same explosion offset as its sectors.
                if (seriesIndex == seriesList.Count - 1)
                {
                    double offset = outerRadius * points[pointIndex].GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + offset * Math.Cos(midAngle);
                    centerY = bounds.Y + bounds.Height / 2d - offset * Math.Sin(midAngle);
                }
                double labelX = centerX + radius * Math.Cos(midAngle);
                double labelY = centerY - radius * Math.Sin(midAngle);
                // Subtracting half the measured size centres the label on the sector's middle
                // point instead of anchoring it at a corner.
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawCellContent(context, chart, index, pointIndex, percent, labelRect, 0d);
                startAngle += spanAngle;
            }
        }
    }

    /// <summary>
    /// Same two-pass drawing as DrawSeries, except the first ring rectangle is built around the
    /// centre from innerRadius rather than by insetting the bounds.
    /// </summary>
    private static void DrawSeriesLayer(Canvas context, ChartData chart, Rectangle bounds, IList seriesList)
    {
        DataSeries3 firstSeries = (DataSeries3)seriesList[0];
        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        // Dividing by one plus the first series' explosion fraction keeps exploded slices inside
        // the bounds; for example, width 200 with explosion 25 gives 100 / 1.25 = 80.
        double outerRadius = bounds.Width / 2d / (1f + firstSeries.GetExplosion() / 100f);
        double innerRadius = outerRadius * holeSize / 100d;
        double ringWidth = (outerRadius - innerRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double radius = innerRadius;
        RectangleF ringRect = RectangleF.Empty;
        // The starting rectangle is the hole itself: centred in the bounds with side 2 *
        // innerRadius.
        ringRect.X = (float)(centerX - radius);
        ringRect.Y = (float)(centerY - radius);
        ringRect.Width = (float)(2d * radius);
        ringRect.Height = (float)(2d * radius);

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries3 series = (DataSeries3)seriesList[seriesIndex];
            series.GetSeriesIndex();
            double total = 0d;
            SeriesCollection2 points = series.GetPoints();
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points[i].GetValue());
            }
            double startAngle = firstSliceAngle - 90f;
            double spanAngle = 0d;
            for (int i = 0; i < points.Count; i++)
            {
                DataPoint3 point = points.GetItem(i);
                if (points[i].GetValue() == 0d)
                {
                    continue;
                }
                spanAngle = ComputeSweepAngle(points[i].GetValue(), total);
                if (spanAngle == 0d)
                {
                    spanAngle = 0.001;
                }
                // As in DrawSeries, only the outermost ring is exploded, with offsets scaled by
                // the reduced outerRadius.
                if (seriesIndex == seriesList.Count - 1)
                {
                    double midAngle = (360d - startAngle - spanAngle / 2d) * Math.PI / 180d;
                    double offset = outerRadius * point.GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + offset * Math.Cos(midAngle);
                    centerY = bounds.Y + bounds.Height / 2d - offset * Math.Sin(midAngle);
                    ringRect.X = (float)(centerX - radius);
                    ringRect.Y = (float)(centerY - radius);
                    ringRect.Width = (float)(2d * radius);
                    ringRect.Height = (float)(2d * radius);
                }

                GraphicsPath path = new GraphicsPath();
                RectangleF innerRect = ChartRenderHelper.CloneRectangleF(ringRect);
                path.AddArc(innerRect, (float)startAngle, (float)spanAngle);
                double angle = (360d - startAngle - spanAngle) * Math.PI / 180d;
                PointF innerEnd = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
                PointF outerEnd = new PointF((float)(centerX + (radius + ringWidth) * Math.Cos(angle)), (float)(centerY - (radius + ringWidth) * Math.Sin(angle)));
                path.AddLine(innerEnd, outerEnd);
                RectangleF outerRect = ChartRenderHelper.CloneRectangleF(ringRect);
                outerRect.X -= (float)ringWidth;
                outerRect.Y -= (float)ringWidth;
                outerRect.Width += 2f * (float)ringWidth;
                outerRect.Height += 2f * (float)ringWidth;
                path.AddArc(outerRect, (float)(startAngle + spanAngle), -(float)spanAngle);
                angle = (360d - startAngle) * Math.PI / 180d;
                PointF innerStart = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
                PointF outerStart = new PointF((float)(centerX + (radius + ringWidth) * Math.Cos(angle)), (float)(centerY - (radius + ringWidth) * Math.Sin(angle)));
                path.AddLine(outerStart, innerStart);

                RectangleF pathBounds = ImageUtil.GetBounds(path);
                using (Brush brush = BrushFactory2.CreateBrush(point.GetFill(), pathBounds))
                {
                    context.FillPath(brush, path);
                }
                using (Pen pen = LineStyleRenderer.CreatePen(point.GetLine()))
                {
                    context.DrawPath(pen, path);
                }
                path.Dispose();
                startAngle += spanAngle;
            }
            // Moves the inner edge out to where the next series' ring begins.
            radius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // Resets the centre that the exploded outer ring may have moved.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;
        float labelWidth;
        if (!chart.GetOutline().GetAutoFit())
        {
            labelWidth = chart.GetWidth() * 0.2f;
        }
        else
        {
            // After the drawing loop, radius has grown by ringWidth once per series, so it equals
            // outerRadius apart from rounding, and auto-fit labels get the reduced diameter.
            labelWidth = (float)(2d * radius);
        }
        float labelHeight = chart.GetHeight();

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries3 series = (DataSeries3)seriesList[seriesIndex];
            int index = series.GetSeriesIndex();
            SeriesCollection2 points = series.GetPoints();
            double startAngle = firstSliceAngle - 90f;
            double spanAngle = 0d;
            double total = 0d;
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points[i].GetValue());
            }
            // Puts the label radius halfway across this series' ring.
            radius = innerRadius + seriesIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points[pointIndex].GetValue() == 0d)
                {
                    continue;
                }
                double percent = total == 0d ? 0.01 : Math.Abs(points[pointIndex].GetValue()) / total;
                SizeF labelSize = MeasureCellContent(context, chart.GetPictures(), index, pointIndex, percent, labelWidth, labelHeight, 0d);
                spanAngle = ComputeSweepAngle(points[pointIndex].GetValue(), total);
                double midAngle = (360d - startAngle - spanAngle / 2d) * Math.PI / 180d;
                // The outermost ring's label centre shifts with its slice's explosion.
                if (seriesIndex == seriesList.Count - 1)
                {
                    double offset = outerRadius * points[pointIndex].GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + offset * Math.Cos(midAngle);
                    centerY = bounds.Y + bounds.Height / 2d - offset * Math.Sin(midAngle);
                }
                double labelX = centerX + radius * Math.Cos(midAngle);
                double labelY = centerY - radius * Math.Sin(midAngle);
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                // The label is drawn inside the rectangle centred on the sector's middle point.
                DrawCellContent(context, chart, index, pointIndex, percent, labelRect, 0d);
                startAngle += spanAngle;
            }
        }
    }
}
