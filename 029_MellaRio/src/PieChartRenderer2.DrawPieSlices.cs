/*
 * Draws a multi-ring pie (doughnut) chart with GDI+, one ring per series group from the hole
 * outward; each nonzero data point becomes a closed ring-segment path that is filled and outlined.
 * A second pass over the same groups recomputes the same angles and places each point's label at
 * the middle of its segment. Rotation and hole size come from the first group and apply to every
 * ring, and only the outermost ring can be exploded. The two methods run the same steps, but
 * RenderPieSeries shrinks the radius by the first group's Offset percentage; both call
 * ComputeSweepAngle, MeasureCell and RenderCell of the same struct.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using MellaRio;


internal partial struct PieChartRenderer2
{
    /// <summary>
    /// groups must hold at least one item and every item must be a ChartSeriesGroup, since
    /// groups[0] and the casts throw otherwise. The radius comes from bounds.Width alone, and
    /// slices are drawn before any label, so labels paint over every ring.
    /// </summary>
    static void DrawPieSlices(
        Canvas canvas,
        ChartView view,
        Rectangle bounds,
        IList groups)
    {
        var firstGroup = (ChartSeriesGroup)groups[0];
        var rotation = firstGroup.Rotation();
        var holeSize = firstGroup.HoleSize();
        var radius = bounds.Width / 2.0;
        // Example: a bounds width of 200 and HoleSize 50 give radius 100 and holeRadius 50; with
        // two groups ringWidth is 25, so ring 0 spans radii 50 to 75 and ring 1 spans 75 to 100.
        var holeRadius = radius * holeSize / 100.0;
        var ringWidth = (radius - holeRadius) / groups.Count;
        var centerX = bounds.X + bounds.Width / 2.0;
        var centerY = bounds.Y + bounds.Height / 2.0;
        var ringRect = new RectangleF(
            bounds.X,
            bounds.Y,
            bounds.Width,
            bounds.Height);
        // Insetting by radius - holeRadius on each side turns the bounds into the hole's bounding
        // box: a 200x200 bounds with holeRadius 50 is inset by 50, giving a 100x100 rectangle at
        // the center.
        ringRect.X += (float)(radius - holeRadius);
        ringRect.Y += (float)(radius - holeRadius);
        ringRect.Width -= 2f * (float)(radius - holeRadius);
        ringRect.Height -= 2f * (float)(radius - holeRadius);
        var innerRadius = holeRadius;
        // Rings go innermost first; after each ring, innerRadius and ringRect grow by ringWidth,
        // so the next ring's inner edge is this ring's outer edge.
        for (var ringIndex = 0; ringIndex < groups.Count; ++ringIndex)
        {
            var group = (ChartSeriesGroup)groups[ringIndex];
            group.GetIndex();
            // The total uses absolute values, so negative points take a share of the circle like
            // positive ones.
            var total = 0.0;
            var samples = group.GetSamples();
            for (var sumIndex = 0; sumIndex < samples.Count; ++sumIndex)
            {
                total += Math.Abs(samples.GetItem(sumIndex).GetWidthValue());
            }
            // GDI+ measures angles clockwise from 3 o'clock, so subtracting 90 makes a rotation of
            // 0 start the first slice at 12 o'clock.
            double startAngle = rotation - 90f;
            var sweepAngle = 0.0;
            for (var pointIndex = 0; pointIndex < samples.Count; ++pointIndex)
            {
                var shape = samples.GetShape(pointIndex);
                // A zero-valued point gets no path and does not advance startAngle, so the next
                // slice starts where the previous one ended.
                if (samples.GetItem(pointIndex).GetWidthValue() == 0)
                {
                    continue;
                }
                sweepAngle = ComputeSweepAngle(samples.GetItem(pointIndex).GetWidthValue(), total);
                // A zero sweep is replaced by 0.001 degrees so the point still produces a sliver
                // of arc rather than an empty one.
                if (sweepAngle == 0)
                {
                    sweepAngle = 0.001;
                }
                // Only the outermost ring is exploded: the center moves outward along the slice's
                // mid-angle by GetCachedHeight percent of the radius. For example, radius 100 and
                // a value of 10 move it 10 units. ringRect is then rebuilt around the moved center
                // so that both arcs follow it.
                if (ringIndex == groups.Count - 1)
                {
                    // 360 - angle, together with subtracting the sine from the Y value, converts a
                    // clockwise GDI+ angle on a y-down screen into ordinary trigonometry; both
                    // give the point (cx + r cos a, cy + r sin a).
                    var explodeAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI
                        / 180.0;
                    var explodeDistance = radius * shape.GetCachedHeight() / 100.0;
                    var offsetX = explodeDistance * Math.Cos(explodeAngle);
                    var offsetY = explodeDistance * Math.Sin(explodeAngle);
                    centerX = bounds.X + bounds.Width / 2.0 + offsetX;
                    centerY = bounds.Y + bounds.Height / 2.0 - offsetY;
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2.0 * innerRadius);
                    ringRect.Height = (float)(2.0 * innerRadius);
                }
                // The path runs along the inner arc clockwise, out along the end edge, back along
                // the outer arc counterclockwise, then in along the start edge, which makes a
                // single closed segment outline.
                var path = new GraphicsPath();
                var innerRect = DrawingUtils.CloneRectangleF(ringRect);
                path.AddArc(innerRect, (float)startAngle, (float)sweepAngle);
                // This is the angle at the slice's end (startAngle + sweepAngle), where the inner
                // arc finishes.
                var angle = (360.0 - startAngle - sweepAngle) * Math.PI / 180.0;
                var pointX = innerRadius * Math.Cos(angle);
                var pointY = innerRadius * Math.Sin(angle);
                pointX = centerX + pointX;
                pointY = centerY - pointY;
                var innerEnd = new PointF((float)pointX, (float)pointY);
                pointX = (innerRadius + ringWidth) * Math.Cos(angle);
                pointY = (innerRadius + ringWidth) * Math.Sin(angle);
                pointX = centerX + pointX;
                pointY = centerY - pointY;
                var outerEnd = 
                    new PointF((float)pointX, (float)pointY);
                path.AddLine(innerEnd, outerEnd);
                var outerRect = DrawingUtils.CloneRectangleF(ringRect);
                outerRect.X -= (float)ringWidth;
                outerRect.Y -= (float)ringWidth;
                outerRect.Width += 2f * (float)ringWidth;
                outerRect.Height += 2f * (float)ringWidth;
                // The outer arc starts at the end angle with a negative sweep, so it runs backward
                // and joins the end edge without crossing the segment.
                path.AddArc(outerRect, (float)(startAngle + sweepAngle), -(float)sweepAngle);
                angle = (360.0 - startAngle) * Math.PI / 180.0;
                pointX = innerRadius * Math.Cos(angle);
                pointY = innerRadius * Math.Sin(angle);
                pointX = centerX + pointX;
                pointY = centerY - pointY;
                var innerStart = new PointF((float)pointX, (float)pointY);
                pointX = (innerRadius + ringWidth) * Math.Cos(angle);
                pointY = (innerRadius + ringWidth) * Math.Sin(angle);
                pointX = centerX + pointX;
                pointY = centerY - pointY;
                var outerStart =
                    new PointF((float)pointX, (float)pointY);
                // Drawing the start edge from outer to inner returns the outline to the first
                // point of the inner arc.
                path.AddLine(outerStart, innerStart);
                var pathBounds = GraphicsUtilities.GetPathBounds(path);
                // The brush takes shape.PageSetup() and the path's bounding box; the finally
                // blocks dispose the brush and the pen even when drawing throws.
                var brush = BrushFactory3.CreateBrush(shape.PageSetup(), pathBounds);
                try
                {
                    canvas.FillPath(brush, path);
                }
                finally
                {
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
                var pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue());
                try
                {
                    canvas.DrawPath(pen, path);
                }
                finally
                {
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                }
                // Each point builds its own GraphicsPath, which is disposed here before the next
                // point.
                path.Dispose();
                // Start angles accumulate, so each slice begins where the last drawn slice ended.
                startAngle += sweepAngle;
            }
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }
        // The explode step for the last ring left centerX and centerY moved; they are reset to the
        // true center before labels are placed.
        centerX = bounds.X + bounds.Width / 2.0;
        centerY = bounds.Y + bounds.Height / 2.0;
        float maxLabelWidth;
        // With the plot area enabled, labels may be up to a fifth of the view's width; otherwise
        // they are limited to the pie's diameter.
        if (view.GetPlotArea().IsEnabled())
        {
            maxLabelWidth = view.GetWidth() * 0.2f;
        }
        else
        {
            maxLabelWidth = (float)(2.0 * radius);
        }
        float maxLabelHeight = view.get_Height();
        for (var ringIndex = 0; ringIndex < groups.Count; ++ringIndex)
        {
            var group = (ChartSeriesGroup)groups[ringIndex];
            var groupIndex = group.GetIndex();
            var samples = group.GetSamples();
            // The label pass repeats the draw pass's angle and total logic, so each label lines up
            // with the slice it belongs to.
            double startAngle = rotation - 90f;
            var sweepAngle = 0.0;
            var total = 0.0;
            for (var sumIndex = 0; sumIndex < samples.Count; ++sumIndex)
            {
                total += Math.Abs(samples.GetItem(sumIndex).GetWidthValue());
            }
            // The label sits midway across its ring: in the 200-wide example, ring 1 gives 50 + 25
            // + 12.5 = 87.5.
            var labelRadius = holeRadius + ringIndex * ringWidth + ringWidth / 2.0;
            for (var pointIndex = 0; pointIndex < samples.Count; ++pointIndex)
            {
                if (samples.GetItem(pointIndex).GetWidthValue() == 0)
                {
                    continue;
                }
                // The ratio is this point's absolute share of the ring's total, and it is passed
                // to both MeasureCell and RenderCell.
                double ratio;
                if (total == 0)
                {
                    ratio = 0.01;
                }
                else
                {
                    ratio = Math.Abs(samples.GetItem(pointIndex).GetWidthValue()) / total;
                }
                // The label is measured first, because its size is needed to center it on the
                // anchor point.
                var labelSize = MeasureCell(
                    canvas,
                    view.GetDataSeries(),
                    groupIndex,
                    pointIndex,
                    ratio,
                    maxLabelWidth,
                    maxLabelHeight,
                    0.0);
                // Unlike the draw pass, a zero sweep is not raised to 0.001 here; the difference
                // only shifts angles by that tiny amount.
                sweepAngle = ComputeSweepAngle(
                    samples.GetItem(pointIndex).GetWidthValue(),
                    total);
                // Labels on the outer ring take the same explode offset, so they move with their
                // exploded slice.
                if (ringIndex == groups.Count - 1)
                {
                    var explodeAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI
                        / 180.0;
                    var explodeDistance = radius *
                        samples.GetItem(pointIndex).GetCachedHeight()
                        / 100.0;
                    var offsetX = explodeDistance * Math.Cos(explodeAngle);
                    var offsetY = explodeDistance * Math.Sin(explodeAngle);
                    centerX = bounds.X + bounds.Width / 2.0 + offsetX;
                    centerY = bounds.Y + bounds.Height / 2.0 - offsetY;
                }
                // The anchor is at the slice's mid-angle, converted the same way as the path
                // points.
                var midAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
                var labelX = labelRadius * Math.Cos(midAngle);
                var labelY = labelRadius * Math.Sin(midAngle);
                labelX = centerX + labelX;
                labelY = centerY - labelY;
                // Subtracting half the label size centers the label rectangle on the anchor
                // instead of placing its corner there.
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                var labelRect = new RectangleF(
                    (float)labelX,
                    (float)labelY,
                    labelSize.Width,
                    labelSize.Height);
                RenderCell(
                    canvas,
                    view,
                    groupIndex,
                    pointIndex,
                    ratio,
                    labelRect,
                    0.0);
                startAngle += sweepAngle;
            }
        }
    }
    /// <summary>
    /// Same two-pass rendering as DrawPieSlices, with the same preconditions on groups, except that
    /// the radius also leaves room for the first group's Offset percentage and the hole rectangle
    /// is built directly around the center.
    /// </summary>
    static void RenderPieSeries(
        Canvas canvas,
        ChartView view,
        Rectangle bounds,
        IList groups)
    {
        var firstGroup = (ChartSeriesGroup)groups[0];
        var rotation = firstGroup.Rotation();
        var holeSize = firstGroup.HoleSize();
        // Dividing by 1 + Offset/100 makes radius * (1 + Offset/100) fill half the width: a width
        // of 200 with Offset 25 gives radius 80, and 80 * 1.25 = 100.
        var radius = bounds.Width / 2.0 / 
            (1f + firstGroup.Offset() / 100f);
        // holeRadius and ringWidth follow from the reduced radius, so the rings and hole shrink
        // with it.
        var holeRadius = radius * holeSize / 100.0;
        var ringWidth = (radius - holeRadius) / groups.Count;
        var centerX = bounds.X + bounds.Width / 2.0;
        var centerY = bounds.Y + bounds.Height / 2.0;
        var innerRadius = holeRadius;
        // ringRect starts as the hole's bounding box, centered on the bounds center with side 2 *
        // holeRadius, and grows by ringWidth after each ring.
        var ringRect = RectangleF.Empty;
        ringRect.X = (float)(centerX - innerRadius);
        ringRect.Y = (float)(centerY - innerRadius);
        ringRect.Width = (float)(2.0 * innerRadius);
        ringRect.Height = (float)(2.0 * innerRadius);
        for (var ringIndex = 0; ringIndex < groups.Count; ++ringIndex)
        {
            var group = (ChartSeriesGroup)groups[ringIndex];
            group.GetIndex();
            var total = 0.0;
            var samples = group.GetSamples();
            for (var sumIndex = 0; sumIndex < samples.Count; ++sumIndex)
            {
                total += Math.Abs(samples.GetItem(sumIndex).GetWidthValue());
            }
            double startAngle = rotation - 90f;
            var sweepAngle = 0.0;
            for (var pointIndex = 0; pointIndex < samples.Count; ++pointIndex)
            {
                var shape = samples.GetShape(pointIndex);
                if (samples.GetItem(pointIndex).GetWidthValue() == 0)
                {
                    continue;
                }
                sweepAngle = ComputeSweepAngle(samples.GetItem(pointIndex).GetWidthValue(), total);
                if (sweepAngle == 0)
                {
                    sweepAngle = 0.001;
                }
                // As in DrawPieSlices, the explode distance is a percentage of the reduced radius,
                // and ringRect is recentered for every point of the outer ring.
                if (ringIndex == groups.Count - 1)
                {
                    var explodeAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI
                        / 180.0;
                    var explodeDistance = radius * shape.GetCachedHeight() / 100.0;
                    var offsetX = explodeDistance * Math.Cos(explodeAngle);
                    var offsetY = explodeDistance * Math.Sin(explodeAngle);
                    centerX = bounds.X + bounds.Width / 2.0 + offsetX;
                    centerY = bounds.Y + bounds.Height / 2.0 - offsetY;
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2.0 * innerRadius);
                    ringRect.Height = (float)(2.0 * innerRadius);
                }
                // The segment outline is built in the same four steps as in DrawPieSlices: inner
                // arc, end edge, reversed outer arc, start edge.
                var path = new GraphicsPath();
                var innerRect = DrawingUtils.CloneRectangleF(ringRect);
                path.AddArc(innerRect, (float)startAngle, (float)sweepAngle);
                var angle = (360.0 - startAngle - sweepAngle) * Math.PI / 180.0;
                var pointX = innerRadius * Math.Cos(angle);
                var pointY = innerRadius * Math.Sin(angle);
                pointX = centerX + pointX;
                pointY = centerY - pointY;
                var innerEnd = new PointF((float)pointX, (float)pointY);
                pointX = (innerRadius + ringWidth) * Math.Cos(angle);
                pointY = (innerRadius + ringWidth) * Math.Sin(angle);
                pointX = centerX + pointX;
                pointY = centerY - pointY;
                var outerEnd =
                    new PointF((float)pointX, (float)pointY);
                path.AddLine(innerEnd, outerEnd);
                var outerRect = DrawingUtils.CloneRectangleF(ringRect);
                outerRect.X -= (float)ringWidth;
                outerRect.Y -= (float)ringWidth;
                outerRect.Width += 2f * (float)ringWidth;
                outerRect.Height += 2f * (float)ringWidth;
                path.AddArc(outerRect, (float)(startAngle + sweepAngle), -(float)sweepAngle);
                angle = (360.0 - startAngle) * Math.PI / 180.0;
                pointX = innerRadius * Math.Cos(angle);
                pointY = innerRadius * Math.Sin(angle);
                pointX = centerX + pointX;
                pointY = centerY - pointY;
                var innerStart = new PointF((float)pointX, (float)pointY);
                pointX = (innerRadius + ringWidth) * Math.Cos(angle);
                pointY = (innerRadius + ringWidth) * Math.Sin(angle);
                pointX = centerX + pointX;
                pointY = centerY - pointY;
                var outerStart =
                    new PointF((float)pointX, (float)pointY);
                path.AddLine(outerStart, innerStart);
                var pathBounds = GraphicsUtilities.GetPathBounds(path);
                var brush = BrushFactory3.CreateBrush(shape.PageSetup(), pathBounds);
                try
                {
                    canvas.FillPath(brush, path);
                }
                finally
                {
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
                var pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue());
                try
                {
                    canvas.DrawPath(pen, path);
                }
                finally
                {
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                }
                path.Dispose();
                startAngle += sweepAngle;
            }
            // Advancing the inner radius and growing ringRect on every side keep the next ring
            // flush against this one.
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }
        // The center is restored because drawing the exploded outer ring left it shifted.
        centerX = bounds.X + bounds.Width / 2.0;
        centerY = bounds.Y + bounds.Height / 2.0;
        float maxLabelWidth;
        if (view.GetPlotArea().IsEnabled())
        {
            maxLabelWidth = view.GetWidth() * 0.2f;
        }
        else
        {
            // After the ring loop, innerRadius equals holeRadius + groups.Count * ringWidth, which
            // is the radius up to rounding, so this limit is the pie's diameter.
            maxLabelWidth = (float)(2.0 * innerRadius);
        }
        float maxLabelHeight = view.get_Height();
        for (var ringIndex = 0; ringIndex < groups.Count; ++ringIndex)
        {
            var group = (ChartSeriesGroup)groups[ringIndex];
            var groupIndex = group.GetIndex();
            var samples = group.GetSamples();
            double startAngle = rotation - 90f;
            var sweepAngle = 0.0;
            var total = 0.0;
            for (var sumIndex = 0; sumIndex < samples.Count; ++sumIndex)
            {
                total += Math.Abs(samples.GetItem(sumIndex).GetWidthValue());
            }
            // The label radius uses the reduced holeRadius and ringWidth, matching the rings that
            // were drawn.
            var labelRadius = holeRadius + ringIndex * ringWidth + ringWidth / 2.0;
            for (var pointIndex = 0; pointIndex < samples.Count; ++pointIndex)
            {
                if (samples.GetItem(pointIndex).GetWidthValue() == 0)
                {
                    continue;
                }
                double ratio;
                if (total == 0)
                {
                    ratio = 0.01;
                }
                else
                {
                    ratio = Math.Abs(samples.GetItem(pointIndex).GetWidthValue()) / total;
                }
                var labelSize = MeasureCell(
                    canvas,
                    view.GetDataSeries(),
                    groupIndex,
                    pointIndex,
                    ratio,
                    maxLabelWidth,
                    maxLabelHeight,
                    0.0);
                sweepAngle = ComputeSweepAngle(
                    samples.GetItem(pointIndex).GetWidthValue(),
                    total);
                // The outer ring's labels move by the same GetCachedHeight percentage of the
                // reduced radius as their slices.
                if (ringIndex == groups.Count - 1)
                {
                    var explodeAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI
                        / 180.0;
                    var explodeDistance = radius *
                        samples.GetItem(pointIndex).GetCachedHeight()
                        / 100.0;
                    var offsetX = explodeDistance * Math.Cos(explodeAngle);
                    var offsetY = explodeDistance * Math.Sin(explodeAngle);
                    centerX = bounds.X + bounds.Width / 2.0 + offsetX;
                    centerY = bounds.Y + bounds.Height / 2.0 - offsetY;
                }
                // Label angles accumulate from the same rotation - 90 start and skip zero values
                // the same way as the draw pass, so each label stays over its slice.
                var midAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
                var labelX = labelRadius * Math.Cos(midAngle);
                var labelY = labelRadius * Math.Sin(midAngle);
                labelX = centerX + labelX;
                labelY = centerY - labelY;
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                var labelRect = new RectangleF(
                    (float)labelX,
                    (float)labelY,
                    labelSize.Width,
                    labelSize.Height);
                RenderCell(
                    canvas,
                    view,
                    groupIndex,
                    pointIndex,
                    ratio,
                    labelRect,
                    0.0);
                // Advancing by the sweep keeps label positions in step with the slice boundaries
                // drawn earlier.
                startAngle += sweepAngle;
            }
        }
    }
}
