/*
 * Lays out the data labels of a pie or doughnut series: for each sample it computes the slice's
 * mid angle, the leader-line origin on the slice edge and the label rectangle, then shrinks the
 * plot rectangle to make room for outside labels and repeatedly rearranges clustered labels.
 * Results live in each sample's overlay (Angle, Origin, Bounds, ClipBounds, ContentBounds). Every
 * layout pass overwrites them, so the measuring and arranging helpers always read the most recent
 * pass. The offset helpers turn an anchor point on a circle into a label corner, depending on
 * which side of the pie the angle falls.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer2
{
    /// <summary>
    /// The rectangle is passed by ref: when the plot area is enabled it is shrunk by the measured
    /// label gap, and the caller sees the reduced rectangle.
    /// </summary>
    internal static void LayoutLevelsInRect(Canvas canvas, ChartView view, ref Rectangle bounds, ChartSeriesGroup group)
    {
        // The first pass fills in every overlay so that the clustering and measuring below have
        // label positions to work on.
        LayoutLevels(canvas, view, bounds, group);
        ArrayList clusters;

        if (group.GetChartView().GetPlotArea().IsEnabled())
        {
            // The margin is first measured against the full rectangle and capped at 30% of its
            // width. For example, a width of 400 allows at most 120.
            float margin = MeasureSliceWidthFromRect(bounds, group);
            if (margin > bounds.Width * 0.3f)
                margin = bounds.Width * 0.3f;

            // The trial layout inside the rectangle shrunk by the margin on all sides gives the
            // clusters that are computed from it.
            RectangleF inner = new RectangleF(bounds.X + margin, bounds.Y + margin, bounds.Width - 2f * margin, bounds.Height - 2f * margin);
            LayoutSunburstLevels(canvas, view, inner, group);
            clusters = ClusterIndices(group, bounds);
            // The trial pass left positions for the inner rectangle, so the full rectangle is laid
            // out again before the gaps are measured.
            LayoutLevels(canvas, view, bounds, group);

            float gap = 0f;
            for (int index = 0; index < group.GetSamples().Count; index++)
            {
                // Samples listed in any cluster are skipped. They are handled by the arranging
                // loop further down. The membership test is a linear scan over all clusters.
                bool clustered = false;
                for (int i = 0; i < clusters.Count; i++)
                {
                    ArrayList cluster = (ArrayList)clusters[i];
                    for (int j = 0; j < cluster.Count; j++)
                    {
                        if ((int)cluster[j] == index)
                        {
                            clustered = true;
                            break;
                        }
                    }
                    if (clustered)
                        break;
                }
                if (clustered)
                    continue;

                ShapeElement shape = group.GetSamples().GetShape(index);
                PageOverlay overlay = shape.ChildShapes();
                // Auto and Outside labels are measured by their final ClipBounds. BestFit labels
                // use Bounds, which LayoutSunburstLevels sets before its BestFit rotation and
                // push.
                if (overlay.GetAnchor() == LabelPosition.Auto || overlay.GetAnchor() == LabelPosition.Outside)
                {
                    MeasureGap(bounds, overlay.ClipBounds, ref gap);
                }
                else if (overlay.GetAnchor() == LabelPosition.BestFit)
                {
                    MeasureGap(bounds, overlay.Bounds, ref gap);
                }
            }

            if (gap > bounds.Width * 0.3f)
                gap = bounds.Width * 0.3f;

            // The casts truncate. A gap of 12.7 moves X and Y by 12 and reduces Width and Height
            // by 25, since 25.4 truncates to 25.
            bounds.X += (int)gap;
            bounds.Width -= (int)(gap * 2f);
            bounds.Y += (int)gap;
            bounds.Height -= (int)(gap * 2f);
        }

        LayoutLevels(canvas, view, bounds, group);
        // The width is halved in integer arithmetic before the conversion to double, so a width of
        // 301 gives a radius of 150.
        ApplyLeaderLines(group, (double)(bounds.Width / 2));
        clusters = ClusterIndices(group, bounds);

        // The loop runs at most 10 rounds. It returns early when no clusters remain or when every
        // member of the recomputed clusters was placed. After 10 rounds it leaves the positions
        // from the last pass.
        for (int attempt = 0; attempt < 10; attempt++)
        {
            if (clusters.Count <= 0)
                return;

            OffsetLabelGroups(group, (double)(bounds.Width / 2), clusters);

            // The snapshot keeps the cluster membership as it was before ArrangeLabelGroups runs.
            // SetLeaderAnchors receives this snapshot together with the list of placed labels.
            ArrayList copies = new ArrayList();
            for (int i = 0; i < clusters.Count; i++)
            {
                ArrayList source = (ArrayList)clusters[i];
                ArrayList copy = new ArrayList();
                for (int j = 0; j < source.Count; j++)
                {
                    copy.Add(source[j]);
                }
                copies.Add(copy);
            }

            ArrayList placed = new ArrayList();
            ArrangeLabelGroups(group, clusters, bounds, bounds, placed);
            SetLeaderAnchors(group, (double)(bounds.Width / 2), copies, placed);
            // Clusters are recomputed from the new positions. The round counts as done only when
            // the number of placed labels equals the total member count.
            clusters = ClusterIndices(group, bounds);

            int total = 0;
            foreach (ArrayList item in clusters)
            {
                total += item.Count;
            }

            if (placed.Count == total)
                return;
        }
    }

    /// <summary>
    /// This adapts the integer rectangle to the float overload.
    /// </summary>
    internal static float MeasureSliceWidthFromRect(Rectangle bounds, ChartSeriesGroup group)
    {
        RectangleF area = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);

        return MeasureSliceWidth(area, group);
    }

    /// <summary>
    /// This adds up the offsets that labels outside any cluster need, using the same anchor rules
    /// as the gap loop in LayoutLevelsInRect. With no unclustered labels the result is 0.
    /// </summary>
    internal static float MeasureSliceWidth(RectangleF bounds, ChartSeriesGroup group)
    {
        ArrayList clusters = ClusterOverlapping(group, bounds);
        float width = 0f;

        for (int index = 0; index < group.GetSamples().Count; index++)
        {
            bool clustered = false;
            for (int i = 0; i < clusters.Count; i++)
            {
                ArrayList cluster = (ArrayList)clusters[i];
                for (int j = 0; j < cluster.Count; j++)
                {
                    if ((int)cluster[j] == index)
                    {
                        clustered = true;
                        break;
                    }
                }
                if (clustered)
                    break;
            }
            if (clustered)
                continue;

            ShapeElement shape = group.GetSamples().GetShape(index);
            PageOverlay overlay = shape.ChildShapes();
            if (overlay.GetAnchor() == LabelPosition.Auto || overlay.GetAnchor() == LabelPosition.Outside)
            {
                MeasureOffset(bounds, overlay.ClipBounds, ref width);
            }
            else if (overlay.GetAnchor() == LabelPosition.BestFit)
            {
                MeasureOffset(bounds, overlay.Bounds, ref width);
            }
        }

        return width;
    }

    /// <summary>
    /// This converts the integer rectangle and runs a full label layout on it.
    /// </summary>
    internal static void LayoutLevels(Canvas canvas, ChartView view, Rectangle bounds, ChartSeriesGroup group)
    {
        RectangleF area = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        LayoutSunburstLevels(canvas, view, area, group);
    }

    /// <summary>
    /// Angles are in degrees, counterclockwise from the positive x axis, starting at 90 minus the
    /// group rotation. Each slice's sweep is subtracted in turn, so the angles run clockwise and
    /// become negative.
    /// </summary>
    internal static void LayoutSunburstLevels(Canvas canvas, ChartView view, RectangleF bounds, ChartSeriesGroup group)
    {
        int groupIndex = group.GetIndex();
        double total = 0d;
        SampleCollection samples = group.GetSamples();
        for (int i = 0; i < samples.Count; i++)
        {
            // Absolute values are used, so negative samples still get a share and a slice.
            total += Math.Abs(samples.GetSample(i).GetWidthValue());
        }

        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double startAngle = 90f - group.Rotation();
        double sweep = 0d;

        for (int index = 0; index < samples.Count; index++)
        {
            ShapeElement shape = samples.GetShape(index);
            PageOverlay overlay = shape.ChildShapes();

            // The font size passed to MeasureCell is 17.5% or 20% of the view width, depending on
            // the format mode.
            float fontSize;
            if (overlay.GetDocument().GetFormatSettings().HasMode())
                fontSize = view.GetWidth() * 0.175f;
            else
                fontSize = view.GetWidth() * 0.2f;

            float height = view.get_Height();

            // If every value is zero, each label is measured with a nominal share of 0.01, which
            // avoids dividing by zero.
            double share;
            if (total == 0d)
                share = 0.01;
            else
                share = Math.Abs(samples.GetSample(index).GetWidthValue()) / total;

            SizeF labelSize = MeasureCell(canvas, view.GetDataSeries(), groupIndex, index, share, fontSize, height, 0d);
            sweep = ComputeSweepAngle(samples.GetSample(index).GetWidthValue(), total);
            // The C# remainder keeps the sign. With a start of 90, a first sweep of 60 gives a mid
            // angle of 60. The next start is 30, and a sweep of 120 gives -30.
            double midAngle = (startAngle - sweep / 2d) % 360d;
            double radians = midAngle * Math.PI / 180d;
            overlay.Angle = radians;
            // The cached height is read as an explosion percentage: 10 gives 0.1.
            double explosion = shape.GetCachedHeight() / 100f;

            // For a pie, the radius is reduced so that the exploded slice, at (1 + explosion)
            // times the radius, still fits in the smaller side. A doughnut uses half the width and
            // ignores the height.
            double radius;
            if (view.GetChartType() != PatternKind2.Doughnut)
                radius = Math.Min(bounds.Width, bounds.Height) / 2d / (1d + explosion);
            else
                radius = bounds.Width / 2d;

            double offset = radius * explosion;
            // The origin lies on the exploded outer edge along the mid angle. Y is subtracted
            // because screen y grows downward while these offsets use y-up math.
            double originX = (explosion + 1d) * radius * Math.Cos(radians);
            double originY = (explosion + 1d) * radius * Math.Sin(radians);
            overlay.Origin = new PointF((float)(centerX + originX), (float)(centerY - originY));

            double x = 0d;
            double y = 0d;
            double distance;
            switch (overlay.GetAnchor())
            {
                case LabelPosition.Center:
                    distance = offset + radius * 0.5;
                    x = distance * Math.Cos(radians);
                    y = distance * Math.Sin(radians);
                    // Subtracting half the width and adding half the height, in y-up terms,
                    // centers the label on the point at half the radius.
                    x -= labelSize.Width / 2f;
                    y += labelSize.Height / 2f;
                    break;

                case LabelPosition.InsideEnd:
                    distance = offset + radius * 0.97;
                    x = distance * Math.Cos(radians);
                    y = distance * Math.Sin(radians);
                    OffsetPointByInnerAngle(ref x, ref y, midAngle, labelSize);
                    break;

                // Outside, Auto, BestFit and any other anchor start just beyond the rim, at 1.03
                // times the radius.
                default:
                    distance = offset + radius * 1.03;
                    x = distance * Math.Cos(radians);
                    y = distance * Math.Sin(radians);
                    OffsetPointByAngle(ref x, ref y, midAngle, labelSize);
                    // Bounds keeps this pre-adjustment rectangle in screen coordinates. The
                    // BestFit branch changes only the final ClipBounds and ContentBounds.
                    overlay.Bounds = new RectangleF((float)(centerX + x), (float)(centerY - y), labelSize.Width, labelSize.Height);

                    if (overlay.GetAnchor() == LabelPosition.BestFit)
                    {
                        if (!overlay.GetDocument().IsWrapped())
                        {
                            // The angle is rotated by BoundsLeft degrees and reduced modulo 2π.
                            // The corner offset below still uses the original midAngle.
                            radians -= overlay.GetDocument().BoundsLeft() * Math.PI / 180d;
                            radians %= 2 * Math.PI;
                        }

                        if (!overlay.GetDocument().IsVisible())
                        {
                            // The label is pushed outward by the line count in units of
                            // radius/500. For example, 50 lines on a radius of 100 add 10.
                            distance += radius * overlay.GetDocument().GetLineCount() / 500d;
                        }

                        x = distance * Math.Cos(radians);
                        y = distance * Math.Sin(radians);
                        OffsetPointByAngle(ref x, ref y, midAngle, labelSize);
                    }
                    break;
            }

            // The result goes back to screen coordinates. The y-up convention means the point
            // becomes the label's top-left corner after the y flip.
            x = centerX + x;
            y = centerY - y;
            RectangleF labelBounds = new RectangleF((float)x, (float)y, labelSize.Width, labelSize.Height);
            startAngle -= sweep;
            // ClipBounds and ContentBounds get the same rectangle. For BestFit labels this differs
            // from Bounds.
            overlay.ClipBounds = labelBounds;
            overlay.ContentBounds = labelBounds;
        }
    }

    /// <summary>
    /// This moves the corner of an outside label so the label lies away from the pie. For x, the
    /// label's right edge sits at the point on the left side (-112.5 to -247.5). Near the bottom
    /// and top, the shift is interpolated.
    /// </summary>
    internal static void OffsetPointByAngle(ref double x, ref double y, double angle, SizeF size)
    {
        // Ranges are tested in order, so a shared boundary such as -112.5 takes the first match.
        // At -90 the shift is half the width, so the label is centered under the point.
        if (angle <= -67.5 && angle >= -112.5)
        {
            x = x - (-67.5 - angle) * size.Width / 45d;
        }
        else if (angle <= -112.5 && angle >= -247.5)
        {
            x = x - size.Width;
        }
        else if (angle <= -247.5 && angle >= -292.5)
        {
            x = x - (angle - -292.5) * size.Width / 45d;
        }
        else if (angle >= 67.5 && angle <= 90d)
        {
            x = x - (angle - 67.5) * size.Width / 45d;
        }

        // Adding the height lifts the label above the point, for the top quadrant. Adding nothing
        // lets it hang below, for the bottom. The sides interpolate: at 0 or -360 it adds half the
        // height, which centers the label vertically.
        if (angle <= -135d && angle >= -225d)
        {
            y = y + (-135d - angle) * size.Height / 90d;
        }
        else if (angle <= -225d && angle >= -315d)
        {
            y = y + size.Height;
        }
        else if (angle <= 90d && angle >= 45d)
        {
            y = y + size.Height;
        }
        else if (angle < -315d && angle >= -360d)
        {
            // At -315 this adds the full height, and at -360 it adds half the height.
            y = y + (angle - -405d) * size.Height / 90d;
        }
        else if (angle <= 45d && angle >= -45d)
        {
            y = y + (angle - -45d) * size.Height / 90d;
        }
    }

    /// <summary>
    /// This is the inner variant. It shifts the label so that it extends from an edge point back
    /// toward the center.
    /// </summary>
    internal static void OffsetPointByInnerAngle(ref double x, ref double y, double angle, SizeF size)
    {
        // At -112.5 there is no shift and at -67.5 the full width. The right side (-67.5 to 67.5)
        // always shifts by the full width, so the label extends leftward into the slice.
        if (angle >= -112.5 && angle <= -67.5)
        {
            x = x - (angle - -112.5) * size.Width / 45d;
        }
        else if (angle >= -292.5 && angle <= -247.5)
        {
            x = x - (-247.5 - angle) * size.Width / 45d;
        }
        else if (angle > 67.5 && angle <= 90d)
        {
            x = x - (112.5 - angle) * size.Width / 45d;
        }
        else if (angle >= -67.5 && angle <= 67.5)
        {
            x = x - size.Width;
        }
        else if (angle <= -292.5)
        {
            x = x - size.Width;
        }

        // The lower half (-157.5 to -22.5) lifts the label by its full height. The upper half
        // leaves it hanging below the point. Near 0 and -180 the shift is interpolated: at 0 it
        // adds half the height.
        if (angle <= 22.5 && angle >= -22.5)
        {
            y = y + (22.5 - angle) * size.Height / 45d;
        }
        else if (angle <= -337.5)
        {
            y = y + (-337.5 - angle) * size.Height / 45d;
        }
        else if (angle >= -202.5 && angle <= -157.5)
        {
            y = y + (angle - -202.5) * size.Height / 45d;
        }
        else if (angle >= -157.5 && angle <= -22.5)
        {
            y = y + size.Height;
        }
    }
}
