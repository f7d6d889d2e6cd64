/*
 * Draws a pie whose slices are pushed outward from the centre, and then places their labels. The
 * first pass adds up the absolute slice values and walks the slices in order. It fills and
 * outlines each slice as a pie wedge shifted along its middle angle, and keeps every wedge path.
 * The second pass replays the same angles to put each label at the outer edge of its shifted
 * wedge. When leader lines apply, it uses the kept paths and their combined bounds to draw them,
 * then disposes the paths.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer2
{
    private static void DrawExplodedPie(Canvas canvas, ChartView view, Rectangle bounds, ChartSeriesGroup group)
    {
        view.GetDataSeries();
        int groupIndex = group.GetIndex();
        // Sum of absolute values, so negative values still take up a positive share of the circle.
        double total = 0d;
        SampleCollection points = group.lcu();
        for (int k = 0; k < points.Count; k++)
        {
            total += Math.Abs(points.GetElement(k).GetWidthValue());
        }

        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // GDI+ pie angles run clockwise from the positive x-axis, so minus 90 starts at the top;
        // midAngle tracks the same edge counterclockwise in maths convention.
        double startAngle = group.Rotation() - 90f;
        double sweepAngle = 0d;
        double midAngle = 90f - group.Rotation();
        GraphicsPath piePath = new GraphicsPath();
        ArrayList slicePaths = new ArrayList();
        // Shrinks the radius so the most exploded slice still fits: a shorter side of 200 with 25
        // gives radius 80, and 80 × 1.25 = 100.
        double radius = Math.Min(bounds.Width, bounds.Height) / 2d / (1f + group.Offset() / 100f);

        for (int t = 0; t < points.Count; t++)
        {
            points.ncx(t).ChildShapes();
            sweepAngle = ComputeSweepAngle(points.GetElement(t).GetWidthValue(), total);
            // With rotation 0 and a first slice of 90°, midAngle 90 gives 45°, and the minus sign
            // on sin puts the wedge upper right, where the clockwise sweep from -90 to 0 lies.
            double angle = (midAngle - sweepAngle / 2d) * Math.PI / 180d % (2d * Math.PI);
            ShapeElement point = points.ncx(t);
            // The cached height is read as a percentage of the radius to shift the wedge by.
            double explosion = point.GetCachedHeight() / 100f;
            double offset = radius * explosion;
            double sliceX = centerX + offset * Math.Cos(angle);
            double sliceY = centerY - offset * Math.Sin(angle);
            RectangleF sliceRect = new RectangleF((float)(sliceX - radius), (float)(sliceY - radius), (float)(2d * radius), (float)(2d * radius));
            // A zero-value slice gets a tiny sweep only after its direction is computed, so AddPie
            // still receives a non-zero sweep.
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }

            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(sliceRect.X, sliceRect.Y, sliceRect.Width, sliceRect.Height, (float)startAngle, (float)sweepAngle);
            RectangleF pieBounds = GetPieBounds(sliceRect, (double)(float)startAngle, (double)(float)sweepAngle);
            using (Brush brush = BrushFactory3.CreateBrush(point.PageSetup(), pieBounds))
            {
                canvas.FillPath(brush, slicePath);
            }

            // The combined path only supplies pieArea, the bounds used for leader lines.
            piePath.AddPath(slicePath, false);
            slicePaths.Add(slicePath);
            using (Pen pen = LineStyleRenderer.CreateDashedPen(point.CommandQueue()))
            {
                canvas.DrawPath(pen, slicePath);
            }

            startAngle += sweepAngle;
            midAngle -= sweepAngle;
        }

        // Reset so the label pass walks the same middle angles as the drawing pass.
        midAngle = 90f - group.Rotation();
        RectangleF pieArea = GraphicsUtilities.GetPathBounds(piePath);
        piePath.Dispose();
        for (int index = 0; index < points.Count; index++)
        {
            ShapeElement item = points.ncx(index);
            PageOverlay label = item.ChildShapes();
            // With a zero total, every slice reports a 0.01 share instead of dividing by zero.
            double share = total == 0d ? 0.01 : Math.Abs(item.GetWidthValue()) / total;
            sweepAngle = ComputeSweepAngle(points.GetElement(index).GetWidthValue(), total);
            double labelDegrees = (midAngle - sweepAngle / 2d) % 360d;
            double labelAngle = labelDegrees * Math.PI / 180d;
            label.Angle = labelAngle;
            double labelExplosion = item.GetCachedHeight() / 100f;
            // Label origin is at distance radius × (1 + explosion), the outer rim of the shifted
            // wedge.
            double labelX = centerX + (1d + labelExplosion) * radius * Math.Cos(labelAngle);
            double labelY = centerY - (1d + labelExplosion) * radius * Math.Sin(labelAngle);
            RectangleF labelBounds = label.ClipBounds;
            RenderCell(canvas, view, groupIndex, index, share, labelBounds, 0d);
            label.Origin = new PointF((float)labelX, (float)labelY);
            float leaderLength = (float)(radius * DefaultInset);
            if (group.IsEnabled())
            {
                LabelPosition position = label.GetAnchor();
                if (position == LabelPosition.BestFit || position == LabelPosition.Automatic)
                {
                    DrawArrowSegments(canvas, pieArea, slicePaths, group.GetAreaFormat(), labelBounds, label.Origin, leaderLength);
                }
            }

            midAngle -= sweepAngle;
        }

        // Slice paths stay alive until here because the leader-line drawing tests against them.
        foreach (GraphicsPath path in slicePaths)
        {
            path.Dispose();
        }
    }
}
