/*
 * Lays out horizontal bars and their value labels for a chart whose categories sit in slots along
 * a vertical axis. LayoutSeries turns each category sample of one series group into a bar sized as
 * a percentage of that category's absolute total. It clips the bar to the plot bounds, feeds error
 * bars, captions and leader lines, and returns entries for the bars it keeps. LayoutGroups places
 * labels by plain slot index, or hands off to LayoutLabels when the X axis scale is vertical;
 * LayoutLabels places them by category value measured in axis units. Both label paths skip empty,
 * pinned or content-bearing cells and draw every collected label point in one DrawLabelList call
 * at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartRenderer
{
    /// <summary>
    /// Returns one object[] {group index, category index, clipped RectangleF, rightSide} per kept,
    /// unpinned bar. Bars grow along X from the pixel column origin, and each category's slot
    /// height is split among all bar series of the same axis kind.
    /// </summary>
    private static ArrayList LayoutSeries(Canvas canvas, ChartView view, ChartSeriesGroup group, Rectangle bounds, float origin)
    {
        AxisKind kind = group.GetLayoutMode();
        PatternKind2 pattern = PatternKind2.Bar;
        ElementList series = view.GetDataSeries();
        int seriesCount = series.Count;
        ChartLayout axis;
        ChartLayout valueAxis;
        int groupCount;
        IList categories;
        // Primary groups take their category axis from GetXAxis and their value axis from
        // GetTitleBox; secondary groups use GetYAxis and GetLegend. Only bar series of the same
        // kind are counted and stacked together.
        if (kind == AxisKind.Primary)
        {
            axis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
            groupCount = series.CountByKindAndTag(AxisKind.Primary, pattern);
            categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
        }
        else
        {
            axis = view.GetYAxis();
            valueAxis = view.GetLegend();
            groupCount = series.CountByKindAndTag(AxisKind.Secondary, pattern);
            categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().SecondGroups(), view.IsDirty());
        }
        valueAxis.BottomMargin();
        valueAxis.LeftMargin();
        // Overlap and gap width are stored as percentages, so 50 and 100 become 0.5 and 1.0.
        float overlap = group.Overlap() / 100f;
        float gapWidth = group.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int count = categories.Count;
        ValueRange unit = axis.PrimaryUnit();
        int axisEnd = (int) axis.BottomMargin();
        int axisStart = (int) axis.LeftMargin();
        int slotCount;
        // Between categories, or when printing, the unit span gets one extra slot: a difference of
        // 4 gives 5 slots. Otherwise it gives 4 slots, with a floor of 1 so slotHeight never
        // divides by zero.
        if (axis.IsBetweenCategories() || view.IsPrinting())
        {
            slotCount = CellRenderer3.GetUnitDifference(unit, axisStart, axisEnd, view.IsDirty()) + 1;
        }
        else
        {
            slotCount = CellRenderer3.GetUnitDifference(unit, axisStart, axisEnd, view.IsDirty());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        double slotHeight = (double) bounds.Height / (double) slotCount;
        ArrayList leaderLines = new ArrayList();
        for (int by = 0; by < count; ++by)
        {
            ShapeElement cell = group.GetSamples().ItemAt(by);
            // A slot holds groupCount bars, each overlapping the previous by overlap, plus one
            // gap. Example: slotHeight 60, 3 series, overlap 0.5, gap 1.0 gives 60 / (3 - 1 + 1) =
            // 20.
            float barHeight = (float) (slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each category must print as integer text, or int.Parse throws. slotIndex counts axis
            // units from the truncated category to axisEnd.
            int category = int.Parse(categories[by].ToString());
            category = CellRenderer3.TruncateToUnit(unit, category, view.IsDirty());
            int slotIndex = CellRenderer3.GetUnitDifference(unit, category, axisEnd, view.IsDirty());
            float offset = (float) (slotHeight * slotIndex);
            // When categories sit on tick marks rather than between them, the slot is shifted back
            // half a step so the bar centres on the tick.
            if (!axis.IsBetweenCategories() && !view.IsPrinting())
            {
                offset -= (float) (slotHeight / 2.0);
            }
            float top;
            // With FitToPage set on the category axis, slots run downward from bounds.Y; otherwise
            // they run upward from the bottom edge. Half the gap pads the first bar in both cases.
            if (axis.FitToPage())
            {
                top = (float) (bounds.Y + offset + gapHeight / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - offset - gapHeight / 2f;
            }
            IList siblings = series.CollectMatches(kind, new PatternKind2[] { pattern });
            // position does not depend on the category, so a group missing from the matches
            // returns on the first pass with an empty list, before any DrawSeriesLine call.
            int position = series.IndexOfMatch(group, kind, new PatternKind2[] { pattern });
            if (position == -1)
            {
                return result;
            }
            int groupIndex = group.GetIndex();
            // Each later series moves by one bar minus the overlap: 20 - 10 = 10 pixels per
            // position in the example above.
            if (axis.FitToPage())
            {
                top += position * (barHeight - overlapHeight);
            }
            else
            {
                top -= position * (barHeight - overlapHeight);
            }
            ArrayList leaderLine = new ArrayList();
            if (cell != null)
            {
                double value = cell.GetWidthValue();
                double stacked = value;
                double total = 0.0;
                // stacked becomes the outer edge of this bar: its own value plus earlier siblings
                // of the same sign. Example: for the values 30, -10 and 50 at positions 0 to 2,
                // the 50 stacks to 80 and the -10 stays at -10.
                if (value >= 0.0)
                {
                    for (int k = 0; k < position; ++k)
                    {
                        ShapeElement other = ((ChartSeriesGroup) siblings[k]).GetSamples().ItemAt(by);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue > 0.0)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < position; ++k)
                    {
                        ShapeElement other = ((ChartSeriesGroup) siblings[k]).GetSamples().ItemAt(by);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue <= 0.0)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }
                // The total sums absolute values over every sibling, later ones included, so each
                // category's stack fills the same percentage.
                for (int k = 0; k < siblings.Count; ++k)
                {
                    ShapeElement other = ((ChartSeriesGroup) siblings[k]).GetSamples().ItemAt(by);
                    if (other != null)
                    {
                        total += Math.Abs(other.GetWidthValue());
                    }
                }
                float barLength = 0f;
                float barEnd = 0f;
                // A zero total leaves barLength at 0, which later suppresses the caption.
                if (total != 0.0)
                {
                    // The value is converted to a percentage of the total, then scaled by the
                    // value axis span onto the plot width. Example: value 20 of total 100, span
                    // 100, width 400 gives barLength 80; with stacked 100, barEnd is 400.
                    barLength = (float) Math.Abs(value) * 100f / (float) total / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
                    barEnd = (float) Math.Abs(stacked) * 100f / (float) total / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
                }
                bool zeroLength = barLength == 0f;
                ChartSeries3 errorBars = group.GetFillSeries();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double plus = 0.0;
                double minus = 0.0;
                float plusLength = 0f;
                float minusLength = 0f;
                // Error bar amounts are worked out in data units and then taken through the same
                // percent-of-total and pixel scaling as the bars. Custom values beyond the end of
                // their lists count as 0.
                if (errorBars != null)
                {
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            plus = errorBars.Items().Count > by ? errorBars.ToDouble(errorBars.Items()[by]) : 0.0;
                            minus = errorBars.Values().Count > by ? errorBars.ToDouble(errorBars.Values()[by]) : 0.0;
                            break;
                        case StepKind2.FixedValue:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percentage:
                            plus = errorBars.Weight() * Math.Abs(value) / 100.0;
                            minus = plus;
                            break;
                    }
                    // Minus is scaled before plus, but the two are independent; a zero total
                    // zeroes both, so no error bar length is drawn.
                    minus = total != 0.0 ? minus * 100.0 / total : 0.0;
                    plus = total != 0.0 ? plus * 100.0 / total : 0.0;
                    plusLength = (float) plus / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
                    minusLength = (float) minus / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
                    // The anchor moves from origin to the outer end of the stack, to the side
                    // given by the value's sign and by the value axis direction.
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0.0)
                        {
                            anchor.X += barEnd;
                        }
                        else
                        {
                            anchor.X -= barEnd;
                        }
                    }
                    else
                    {
                        if (value < 0.0)
                        {
                            anchor.X -= barEnd;
                        }
                        else
                        {
                            anchor.X += barEnd;
                        }
                    }
                    errorBars.AddPoint(anchor, plusLength, minusLength);
                }
                float left;
                // left is the inner edge: the outer edge barEnd minus this bar's own length,
                // mirrored when the value axis is flipped or the value is negative. Example:
                // origin + 400 - 80 = origin + 320.
                if (valueAxis.FitToPage())
                {
                    left = value >= 0.0 ? origin - barEnd : origin + barEnd - barLength;
                }
                else
                {
                    left = value >= 0.0 ? origin + barEnd - barLength : origin - barEnd;
                }
                RectangleF barRect = new RectangleF(left, top, barLength, barHeight);
                // Vertical clipping trims the top to bounds.Y. The bottom is trimmed only when it
                // overhangs by more than one pixel, and then to bounds.Bottom exactly.
                if (barRect.Y < bounds.Y)
                {
                    barRect.Height -= bounds.Y - barRect.Y;
                    barRect.Y = bounds.Y;
                }
                if (barRect.Bottom > bounds.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - bounds.Bottom;
                }
                // A bar lying wholly outside the plot horizontally gets no caption, entry or
                // leader line point.
                if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
                {
                    if (barRect.X < bounds.X)
                    {
                        barRect.Width -= bounds.X - barRect.X;
                        barRect.X = bounds.X;
                    }
                    if (barRect.Right > bounds.Right)
                    {
                        barRect.Width -= barRect.Right - bounds.Right;
                    }
                    // The bar is kept only if about a third of its height is still visible. For
                    // barHeight 20 the threshold is 19 / 3 ≈ 6.33, so a clipped height of 5.33 or
                    // more passes.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!zeroLength)
                        {
                            DrawCaption(canvas, cell, barRect, view.GetPalette(group.IsSelected()).GetColor(groupIndex), origin, valueAxis);
                        }
                        // rightSide is false when the bar's centre lies left of origin. A nonzero
                        // value otherwise gives true, and a zero value takes the opposite of the
                        // value axis FitToPage flag.
                        bool rightSide;
                        if (barRect.X + barRect.Width / 2f < origin)
                        {
                            rightSide = false;
                        }
                        else if (value != 0.0)
                        {
                            rightSide = true;
                        }
                        else
                        {
                            rightSide = !valueAxis.FitToPage();
                        }
                        object[] entry = new object[4] { groupIndex, by, barRect, rightSide };
                        // Pinned cells still get their caption and leader line point but are left
                        // out of the returned entries.
                        if (!cell.GetIsPinned())
                        {
                            result.Add(entry);
                        }
                        if (group.ShowLeaderLines())
                        {
                            leaderLine.Add(barRect);
                            leaderLine.Add(rightSide);
                        }
                    }
                }
            }
            // This runs for every category, even with an empty leaderLine, and leaderLines is
            // passed by ref so it builds up across categories.
            DrawSeriesLine(canvas, group, ref leaderLines, leaderLine);
        }
        return result;
    }

    /// <summary>
    /// Places one label per series for each of groupCount fixed slots, measuring lengths from
    /// baseValue, then draws all label points together.
    /// </summary>
    internal static void LayoutGroups(
      Canvas canvas,
      ChartView view,
      float origin,
      double baseValue,
      int groupCount)
    {
        ElementList series = view.GetDataSeries();
        int seriesCount = series.Count;
        ChartLayout valueAxis = view.GetTitleBox();
        ChartLayout axis = view.GetXAxis();
        // When the X axis scale is vertical, labels are placed by category value instead of slot
        // index.
        if (axis.PrimaryScale() == Orientation2.Vertical)
        {
            LayoutLabels(canvas, view, origin, baseValue);
            return;
        }
        ArrayList points = new ArrayList();
        // The gap padding each slot is a percentage of the bar height given by the series depth.
        float slotHeight = view.GetGridStyle().Margin() / groupCount;
        float barHeight = view.GetGridStyle().ComputeScale(true, groupCount, seriesCount);
        float fitWidth = view.GetGridStyle().ComputeFitWidth();
        float gap = barHeight * view.GetSeriesDepth() / 100f;
        for (int slot = 0; slot < groupCount; ++slot)
        {
            ArrayList groups = series.SortedCopy();
            for (int index = 0; index < groups.Count; ++index)
            {
                ChartSeriesGroup group = (ChartSeriesGroup) groups[index];
                int groupIndex = group.GetIndex();
                float shift = index * barHeight;
                // Example: slotHeight 50, gap 10, barHeight 15, slot 1, index 2 gives 50 + 5 + 30
                // = 85, measured back from OffsetX. Skipped cells keep their index, so later
                // series do not shift up.
                float position = slotHeight * slot + gap / 2f + shift;
                position = view.GetGridStyle().OffsetX() - position;
                SampleCollection samples = group.GetSamples();
                int pointIndex = slot;
                // With FitToPage on the category axis, slots read samples in reverse order.
                if (axis.FitToPage())
                {
                    pointIndex = groupCount - 1 - pointIndex;
                }
                ShapeElement cell = samples.ItemAt(pointIndex);
                // Null, pinned and content-bearing cells get no label and no point.
                if (cell == null || cell.GetIsPinned() || cell.HasContent())
                {
                    continue;
                }
                double value = valueAxis.ClampToRange(cell.GetWidthValue());
                // The clamped value minus baseValue is scaled by the value axis span onto OffsetY.
                // Example: 75 - 0 over span 100 times 200 gives 150, negated when the value axis
                // is flipped.
                float length = (float) (value - baseValue) / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().OffsetY();
                if (valueAxis.FitToPage())
                {
                    length = -length;
                }
                RenderSeriesLabels(canvas, cell, view, position, barHeight, fitWidth, origin, length, double.NaN);
                PointF labelPoint = ComputeSliceLabelPoint(view, position, barHeight, fitWidth, origin, length);
                points.Add(new object[3] { groupIndex, pointIndex, labelPoint });
            }
        }
        DrawLabelList(canvas, view, points);
    }

    /// <summary>
    /// Variant of LayoutGroups that places each category's labels by the axis-unit distance from
    /// the category value to the axis end.
    /// </summary>
    private static void LayoutLabels(Canvas canvas, ChartView view, float origin, double baseValue)
    {
        ElementList series = view.GetDataSeries();
        ViewRenderer grid = view.GetGridStyle();
        int seriesCount = series.Count;
        ChartLayout valueAxis = view.GetTitleBox();
        ChartLayout axis = view.GetXAxis();
        ArrayList points = new ArrayList();
        int axisStart = (int) axis.LeftMargin();
        int axisEnd = (int) axis.BottomMargin();
        ValueRange unit = axis.PrimaryUnit();
        // Unlike LayoutSeries, this always adds one slot, whatever the category placement.
        int slotCount = CellRenderer3.GetUnitDifference(unit, axisStart, axisEnd, view.IsDirty()) + 1;
        float slotHeight = grid.Margin() / slotCount;
        float barHeight = view.GetGridStyle().ComputeScale(true, slotCount, seriesCount);
        float fitWidth = view.GetGridStyle().ComputeFitWidth();
        float gap = barHeight * view.GetSeriesDepth() / 100f;
        IList categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
        int count = categories.Count;
        for (int index = 0; index < count; ++index)
        {
            int category = int.Parse(categories[index].ToString());
            category = CellRenderer3.TruncateToUnit(unit, category, view.IsDirty());
            int slot = CellRenderer3.GetUnitDifference(unit, category, (int) axis.BottomMargin(), view.IsDirty());
            float offset = (float) (slotHeight * slot);
            float position = offset + gap / 2f;
            // barHeight is added here only so that the decrement inside the loop brings the first
            // series to OffsetX - offset - gap / 2.
            position = view.GetGridStyle().OffsetX() - position + barHeight;
            IList groups = series.SortedCopy();
            for (int groupPosition = 0; groupPosition < groups.Count; ++groupPosition)
            {
                ChartSeriesGroup group = (ChartSeriesGroup) groups[groupPosition];
                int groupIndex = group.GetIndex();
                float step = barHeight;
                // The step comes before the skip checks, so empty or pinned cells still use up
                // their band.
                position -= step;
                SampleCollection samples = group.GetSamples();
                int pointIndex = index;
                // Only the sample index is reversed here; the slot still comes from the unreversed
                // category.
                if (axis.FitToPage())
                {
                    pointIndex = count - 1 - pointIndex;
                }
                ShapeElement cell = samples.ItemAt(pointIndex);
                if (cell == null || cell.GetIsPinned() || cell.HasContent())
                {
                    continue;
                }
                double value = valueAxis.ClampToRange(cell.GetWidthValue());
                float length = (float) (value - baseValue) / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().OffsetY();
                if (valueAxis.FitToPage())
                {
                    length = -length;
                }
                RenderSeriesLabels(canvas, cell, view, position, barHeight, fitWidth, origin, length, double.NaN);
                PointF labelPoint = ComputeSliceLabelPoint(view, position, barHeight, fitWidth, origin, length);
                points.Add(new object[3] { groupIndex, pointIndex, labelPoint });
            }
        }
        // All label points gathered across categories are drawn in one call.
        DrawLabelList(canvas, view, points);
    }
}
