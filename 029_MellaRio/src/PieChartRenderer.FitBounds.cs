/*
 * Places pie-chart data labels around their slices and shrinks the pie's bounds to make room for
 * them. LayoutLabels computes each label's rectangle from the slice values, the series rotation
 * and the chosen LabelPosition. It uses AdjustInsideEndLabel and AdjustOutsideEndLabel to anchor
 * each box by its slice's mid angle. ComputeLabelInset and FitBounds read those rectangles back
 * from the labels, so a layout pass must run before either one measures anything. FitBounds
 * alternates layout passes with shrinking the ref bounds, then retries the overlap arrangement up
 * to ten times.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Bounds is passed by ref, so when the overlay host is enabled the caller gets back the shrunk
    /// rectangle; otherwise it is unchanged. Labels are laid out on the final bounds and then moved
    /// by the overlap loop.
    /// </summary>
    internal static void FitBounds(Canvas graphics, PagePreview preview, ref Rectangle bounds, ChartSeries2 series)
    {
        // ComputeLabelInset reads LabelBounds, so labels must first be laid out on the current
        // bounds.
        LayoutLabels(graphics, preview, bounds, series);
        if (series.Workbook().OverlayHost().IsEnabled())
        {
            float inset = 0f;
            inset = ComputeLabelInset(bounds, series);
            // The cap stops the pie from shrinking too far: with width 200 the inset per side is
            // at most 60, leaving at least 80.
            if (inset > bounds.Width * 0.3f)
            {
                inset = bounds.Width * 0.3f;
            }
            RectangleF innerBounds = new RectangleF();
            innerBounds.X = bounds.X + inset;
            innerBounds.Width = bounds.Width - 2f * inset;
            innerBounds.Y = bounds.Y + inset;
            innerBounds.Height = bounds.Height - 2f * inset;
            // Laying labels out on the inset pie before grouping means the overlap groups describe
            // labels placed on that smaller pie, while the search still uses the original bounds.
            LayoutLabels(graphics, preview, innerBounds, series);
            // The result is read as lists of point indices, one list per group.
            ArrayList overlapping = FindItemsInRectangle(series, bounds);
            // Restores the full-size layout, because the shift below is measured from labels
            // placed on the unshrunk bounds.
            LayoutLabels(graphics, preview, bounds, series);
            float shift = 0f;
            for (int pointIndex = 0; pointIndex < series.Points().Count; pointIndex++)
            {
                // Points in any overlap group are skipped; only ungrouped labels anchored
                // Automatic or OutsideEnd feed the shift.
                bool grouped = false;
                for (int groupIndex = 0; groupIndex < overlapping.Count; groupIndex++)
                {
                    ArrayList group = (ArrayList)overlapping[groupIndex];
                    for (int k = 0; k < group.Count; k++)
                    {
                        if ((int)group[k] == pointIndex)
                        {
                            grouped = true;
                            break;
                        }
                    }
                    if (grouped)
                    {
                        break;
                    }
                }
                if (grouped)
                {
                    continue;
                }
                LayoutNode point = series.Points().GetSample(pointIndex);
                DataLabelRenderer label = point.GetFooterElement();
                if (label.GetAnchor() == LabelPosition.Automatic || label.GetAnchor() == LabelPosition.OutsideEnd)
                {
                    // Shift is updated through ref, so it accumulates over all qualifying labels.
                    GetShiftFromRectangle(bounds, label.LabelBounds, ref shift);
                }
            }
            // Same 30% cap as the inset above.
            if (shift > bounds.Width * 0.3f)
            {
                shift = bounds.Width * 0.3f;
            }
            // Bounds are integer, so the shift is truncated: a shift of 12.7 moves X and Y by 12
            // and shrinks Width and Height by (int)25.4 = 25.
            bounds.X += (int)shift;
            bounds.Width -= (int)(shift * 2f);
            bounds.Y += (int)shift;
            bounds.Height -= (int)(shift * 2f);
        }
        // Final layout on the possibly shrunk bounds; everything after this step works from these
        // label rectangles.
        LayoutLabels(graphics, preview, bounds, series);
        // Bounds.Width / 2 is integer division and serves as the radius here and in the offset
        // calls below; a width of 201 gives 100.
        UpdateEdgeEndpoints(series, bounds.Width / 2);
        ArrayList groups = FindItemsInRectangle(series, bounds);
        int attempt = 0;
        // At most 10 rounds, and none at all when no overlap groups are found.
        while (attempt < 10 && groups.Count > 0)
        {
            OffsetLabels(series, bounds.Width / 2, groups);
            // Each group is copied item by item, so OffsetMatchingLabels sees the groups as they
            // stood at the start of this round, whatever ApplyLabelLayout does to them.
            ArrayList previousGroups = new ArrayList();
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                ArrayList group = (ArrayList)groups[groupIndex];
                ArrayList copy = new ArrayList();
                for (int k = 0; k < group.Count; k++)
                {
                    copy.Add(group[k]);
                }
                previousGroups.Add(copy);
            }
            ArrayList arranged = new ArrayList();
            ApplyLabelLayout(series, groups, bounds, bounds, arranged);
            OffsetMatchingLabels(series, bounds.Width / 2, previousGroups, arranged);
            // Groups are searched again after the labels have moved.
            groups = FindItemsInRectangle(series, bounds);
            int itemCount = 0;
            foreach (ArrayList group in groups)
            {
                itemCount += group.Count;
            }
            // The method ends when arranged holds as many entries as the new groups have items in
            // total; for example, groups of 3 and 2 items need 5 arranged entries.
            if (arranged.Count == itemCount)
            {
                return;
            }
            attempt++;
        }
    }

    /// <summary>
    /// Integer overload that converts the bounds and delegates.
    /// </summary>
    internal static float ComputeLabelInset(Rectangle bounds, ChartSeries2 series)
    {
        return ComputeLabelInset(RenderHelpers.ToRectangleF(bounds), series);
    }

    /// <summary>
    /// Measures the current LabelBounds without laying anything out, accumulating through
    /// ComputeMinimalShift from 0 for ungrouped Automatic or OutsideEnd labels. The result is 0 if
    /// no label qualifies.
    /// </summary>
    internal static float ComputeLabelInset(RectangleF bounds, ChartSeries2 series)
    {
        // Grouping here uses GroupOverlappingItems, not FindItemsInRectangle.
        ArrayList groups = GroupOverlappingItems(series, bounds);
        float inset = 0f;
        for (int pointIndex = 0; pointIndex < series.Points().Count; pointIndex++)
        {
            bool grouped = false;
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                ArrayList group = (ArrayList)groups[groupIndex];
                for (int k = 0; k < group.Count; k++)
                {
                    if ((int)group[k] == pointIndex)
                    {
                        grouped = true;
                        break;
                    }
                }
                if (grouped)
                {
                    break;
                }
            }
            if (grouped)
            {
                continue;
            }
            LayoutNode point = series.Points().GetSample(pointIndex);
            DataLabelRenderer label = point.GetFooterElement();
            if (label.GetAnchor() == LabelPosition.Automatic || label.GetAnchor() == LabelPosition.OutsideEnd)
            {
                ComputeMinimalShift(bounds, label.LabelBounds, ref inset);
            }
        }
        return inset;
    }

    /// <summary>
    /// Integer overload that copies the rectangle into float form and delegates.
    /// </summary>
    internal static void LayoutLabels(Canvas graphics, PagePreview preview, Rectangle bounds, ChartSeries2 series)
    {
        RectangleF labelBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        LayoutLabels(graphics, preview, labelBounds, series);
    }

    /// <summary>
    /// Gives every point's label an angle and a screen rectangle. Slices are walked in point order,
    /// clockwise from 90 minus the rotation, and each label is anchored at its slice's mid angle.
    /// </summary>
    internal static void LayoutLabels(Canvas graphics, PagePreview preview, RectangleF bounds, ChartSeries2 series)
    {
        int seriesIndex = series.SeriesIndex();
        double total = 0d;
        SampleCollection2 points = series.Points();
        for (int i = 0; i < points.Count; i++)
        {
            // Absolute values are used, so negative points still take a share of the pie.
            total += Math.Abs(points.GetSample(i).GetWidthValue());
        }
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Angles are in degrees, with 0 at the right and counterclockwise positive; with rotation
        // 0 the first slice starts at the top.
        double startAngle = 90f - series.Rotation();
        double sweepAngle = 0d;
        double reverseAngle = -startAngle;
        float height = preview.Height();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            LayoutNode point = points.GetSample(pointIndex);
            DataLabelRenderer label = point.GetFooterElement();
            float spacing;
            // Text spacing is 20% of the preview width, or 17.5% when the label's line HasKind.
            if (!label.Source().Line.HasKind())
            {
                spacing = preview.Width() * 0.2f;
            }
            else
            {
                spacing = preview.Width() * 0.175f;
            }
            double ratio;
            // When all values are zero, each label is measured with a nominal ratio of 0.01
            // instead of dividing by zero.
            if (total == 0d)
            {
                ratio = 0.01;
            }
            else
            {
                ratio = Math.Abs(points.GetSample(pointIndex).GetWidthValue()) / total;
            }
            SizeF labelSize = MeasureText(graphics, preview.PageListHost(), seriesIndex, pointIndex, ratio, spacing, height, 0d);
            sweepAngle = ComputeArcAngle(points.GetSample(pointIndex).GetWidthValue(), total);
            // C# % keeps the sign, so mid angles past 0 go negative rather than wrapping, and the
            // adjust helpers cover that range. Example: start 90 with sweep 60 gives 60; the next
            // start 30 with sweep 120 gives -30.
            double midAngle = (startAngle - sweepAngle / 2d) % 360d;
            double midAngleRadians = midAngle * Math.PI / 180d;
            label.Angle = midAngleRadians;
            // The explosion is a percentage turned into a fraction of the radius: 25 gives 0.25.
            double explosion = point.GetCachedHeight() / 100f;
            double radius;
            if (preview.ViewModeValue() != PatternKind2.PieExploded)
            {
                // Outside exploded mode the radius shrinks so radius plus explosion offset still
                // fits the bounds. Example: shorter side 200, explosion 0.25 gives 100 / 1.25 = 80.
                radius = Math.Min(bounds.Width, bounds.Height) / 2d / (1d + explosion);
            }
            else
            {
                // In exploded mode the full half side is used, so the explosion offset can push
                // slices past the bounds.
                radius = Math.Min(bounds.Width, bounds.Height) / 2d;
            }
            // Every position below is measured from the center along the mid angle, starting at
            // this offset.
            double offset = radius * explosion;
            double x = 0d;
            double y = 0d;
            bool placed = false;
            LabelPosition position = label.GetAnchor();
            // Every case sets placed except the default one when no spot is found, which switches
            // to OutsideEnd, so this loop runs at most twice.
            while (!placed)
            {
                double distance;
                switch (position)
                {
                    // Here x and y are relative to the center with y pointing up. Subtracting half
                    // the width and adding half the height makes (x, y) the top-left corner of a
                    // box centered on the point.
                    case LabelPosition.Center:
                        distance = offset + radius * 0.5;
                        x = distance * Math.Cos(midAngleRadians);
                        y = distance * Math.Sin(midAngleRadians);
                        x -= labelSize.Width / 2f;
                        y += labelSize.Height / 2f;
                        placed = true;
                        break;
                    case LabelPosition.InsideEnd:
                        distance = offset + radius * 0.96;
                        x = distance * Math.Cos(midAngleRadians);
                        y = distance * Math.Sin(midAngleRadians);
                        AdjustInsideEndLabel(ref x, ref y, midAngle, labelSize);
                        placed = true;
                        break;
                    case LabelPosition.OutsideEnd:
                    case LabelPosition.Custom:
                        distance = offset + radius * 1.04;
                        x = distance * Math.Cos(midAngleRadians);
                        y = distance * Math.Sin(midAngleRadians);
                        AdjustOutsideEndLabel(ref x, ref y, midAngle, labelSize);
                        placed = true;
                        break;
                    // Automatic and any other value try inside-end first, then FindLabelLocation,
                    // then fall back to outside-end.
                    default:
                        distance = offset + radius * 0.96;
                        x = distance * Math.Cos(midAngleRadians);
                        y = distance * Math.Sin(midAngleRadians);
                        AdjustInsideEndLabel(ref x, ref y, midAngle, labelSize);
                        RectangleF candidate = new RectangleF((float)x, (float)y, labelSize.Width, labelSize.Height);
                        if (IsLabelVisible(graphics, (float)reverseAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, candidate, label))
                        {
                            placed = true;
                        }
                        else
                        {
                            PointF location = FindLabelLocation(graphics, (float)reverseAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, labelSize, label);
                            // A location of exactly (0,0) counts as empty and triggers the
                            // fallback.
                            if (!location.IsEmpty)
                            {
                                x = location.X;
                                y = location.Y;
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
            // Converts from center-relative, y-up units to screen coordinates where y grows
            // downward.
            x = centerX + x;
            y = centerY - y;
            // Custom labels write a ceiling-rounded rectangle to OriginalBounds and then take
            // their position from the source's Bounds after UpdateBounds; the size stays the
            // measured one.
            if (label.GetAnchor() == LabelPosition.Custom)
            {
                label.Source().OriginalBounds = new Rectangle(RenderHelpers.CeilingToInt(x), RenderHelpers.CeilingToInt(y), RenderHelpers.CeilingToInt(labelSize.Width), RenderHelpers.CeilingToInt(labelSize.Height));
                label.Source().UpdateBounds();
                x = label.Source().Bounds.X;
                y = label.Source().Bounds.Y;
            }
            RectangleF labelBounds = new RectangleF((float)x, (float)y, labelSize.Width, labelSize.Height);
            // Advances to the next slice: startAngle moves clockwise by the sweep and reverseAngle
            // moves the other way.
            reverseAngle += sweepAngle;
            startAngle -= sweepAngle;
            label.LabelBounds = labelBounds;
            label.innerBounds = labelBounds;
        }
    }

    /// <summary>
    /// Moves the label's top-left corner so the box lies outward from the anchor point. Here x is
    /// the left edge and y the top edge in y-up, center-relative units, and the angle is in degrees
    /// as computed in LayoutLabels.
    /// </summary>
    private static void AdjustOutsideEndLabel(ref double x, ref double y, double angle, System.Drawing.SizeF labelSize)
    {
        // Horizontally, near the bottom the box slides left from 0 to its full width, with -90
        // giving half. On the left side it ends at the anchor, across the top it is centered at 90
        // and -270, and on the right it starts at the anchor.
        if (angle <= -67.5 && angle >= -112.5)
        {
            x = x - (-67.5 - angle) * labelSize.Width / 45d;
        }
        else if (angle <= -112.5 && angle >= -247.5)
        {
            x = x - labelSize.Width;
        }
        else if (angle <= -247.5 && angle >= -292.5)
        {
            x = x - (angle - -292.5) * labelSize.Width / 45d;
        }
        else if (angle >= 67.5 && angle <= 90d)
        {
            x = x - (angle - 67.5) * labelSize.Width / 45d;
        }

        // Adding the height lifts the box so its bottom rests on the anchor. On the right, 45
        // gives full height, 0 half and -45 none; on the left, -135 gives none and -225 full. The
        // top gets full height, -360 gets half like 0, and the bottom gets none so the label hangs
        // below.
        if (angle <= -135d && angle >= -225d)
        {
            y = y + (-135d - angle) * labelSize.Height / 90d;
        }
        else if (angle <= -225d && angle >= -315d)
        {
            y = y + labelSize.Height;
        }
        else if (angle <= 90d && angle >= 45d)
        {
            y = y + labelSize.Height;
        }
        else if (angle < -315d && angle >= -360d)
        {
            y = y + (angle - -405d) * labelSize.Height / 90d;
        }
        else if (angle <= 45d && angle >= -45d)
        {
            y = y + (angle - -45d) * labelSize.Height / 90d;
        }
    }

    /// <summary>
    /// Inward counterpart of the outside adjustment: the box is moved so it lies from the anchor
    /// toward the pie center.
    /// </summary>
    private static void AdjustInsideEndLabel(ref double x, ref double y, double angle, System.Drawing.SizeF labelSize)
    {
        // On the right side (and at -292.5 or below) the box ends at the anchor. Near the bottom
        // the shift grows from 0 at -112.5 to the full width at -67.5; near the top, 90 gives half
        // and 67.5 full. The left side is unchanged, so the label extends rightward.
        if (angle >= -112.5 && angle <= -67.5)
        {
            x = x - (angle - -112.5) * labelSize.Width / 45d;
        }
        else if (angle >= -292.5 && angle <= -247.5)
        {
            x = x - (-247.5 - angle) * labelSize.Width / 45d;
        }
        else if (angle > 67.5 && angle <= 90d)
        {
            x = x - (112.5 - angle) * labelSize.Width / 45d;
        }
        else if ((angle >= -67.5 && angle <= 67.5) || angle <= -292.5)
        {
            x = x - labelSize.Width;
        }

        // Around 0 the lift runs from full at -22.5 to none at 22.5, and -360 also gives half.
        // Around -180 it runs from none at -202.5 to full at -157.5. The lower half is lifted
        // fully so the box sits above the anchor; the upper half is unchanged and hangs below it.
        if (angle <= 22.5 && angle >= -22.5)
        {
            y = y + (22.5 - angle) * labelSize.Height / 45d;
        }
        else if (angle <= -337.5)
        {
            y = y + (-337.5 - angle) * labelSize.Height / 45d;
        }
        else if (angle >= -202.5 && angle <= -157.5)
        {
            y = y + (angle - -202.5) * labelSize.Height / 45d;
        }
        else if (angle >= -157.5 && angle <= -22.5)
        {
            y = y + labelSize.Height;
        }
    }
}
