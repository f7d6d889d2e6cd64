/*
 * Lays out horizontal chart bars for every series and data point of a page preview, records one
 * label anchor per bar it lays out, and passes the full anchor list to ResizeLabels once at the
 * end. The two internal methods compute a baseline from the value axis. When the category axis
 * orientation is TimeScale, each hands off to a time-based variant; otherwise it walks rowCount
 * rows. Row or group height, bar height, depth and gap all come from the preview's header band.
 * Vertical position comes from the row or time-unit group, and bar length is a share of the
 * value-axis span scaled to band width. The stacked paths buffer each row's segments through
 * PlaceEntry and pass them to LayoutSeries only after every series in that row has been visited.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper
{
    /// <summary>
    /// Lays out one bar per series inside each time-unit group, moving each series down one bar
    /// height so series sit side by side. Length runs from origin to the point value after the
    /// value axis ToLog transform, and each bar laid out adds a {seriesIndex, pointIndex, anchor}
    /// record for ResizeLabels.
    /// </summary>
    private static void PlaceBarLabels(Canvas canvas, PagePreview preview, float baseline, double origin)
    {
        SegmentCollection segments = preview.PageListHost();
        ShapeStyle band = preview.HeaderBandHost();
        int segmentCount = segments.Count;
        LogarithmicAxis valueAxis = preview.RulerTopHost();
        LogarithmicAxis categoryAxis = preview.HorizontalBar();
        ArrayList labels = new ArrayList();
        int max = (int)categoryAxis.LeftMargin();
        int min = (int)categoryAxis.BottomMargin();
        ValueRange range = categoryAxis.Kind();
        // The group count is the unit difference between the category axis margins plus one, so
        // both ends are counted: a difference of 4 gives 5 groups.
        int groups = LabelRenderer.GetUnitDifference(range, max, min, preview.IsDirty()) + 1;
        float groupHeight = band.Inset() / groups;
        // segmentCount is passed here, while the stacked paths pass 1, matching the per-series
        // stepping of top below.
        float barHeight = preview.HeaderBandHost().ComputeOffset(true, groups, segmentCount);
        float depth = preview.HeaderBandHost().ScaledHeight();
        // GapVertical is a percentage of bar height: a bar height of 20 with GapVertical 50 gives
        // a gap of 10, and half of it is applied above each group.
        float gap = barHeight * preview.GapVertical() / 100f;
        ArrayList categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        int categoryCount = categories.Count;
        float top = 0f;

        for (int category = 0; category < categoryCount; category++)
        {
            // Each flattened category must print as an integer; otherwise int.Parse throws
            // FormatException.
            int index = int.Parse(categories[category].ToString());
            index = LabelRenderer.TruncateToUnit(range, index, preview.IsDirty());
            // Truncating to the axis unit before measuring from the axis minimum gives the group
            // index, which scales groupHeight into the group's vertical offset.
            int level = LabelRenderer.GetUnitDifference(range, index, (int)categoryAxis.BottomMargin(), preview.IsDirty());
            float offset = (float)(groupHeight * level);
            top = offset + gap / 2f;
            // The added barHeight is removed by the first subtraction in the series loop, so
            // series 0 starts at Top minus offset minus half the gap.
            top = preview.HeaderBandHost().Top() - top + barHeight;
            IList series = segments.GetSortedCopy();

            for (int k = 0; k < series.Count; k++)
            {
                ChartSeries2 item = (ChartSeries2)series[k];
                int seriesIndex = item.SeriesIndex();
                // top moves down before the skip test, so a missing point still reserves its slot
                // and later series keep their positions.
                top -= barHeight;
                SampleCollection2 points = item.Points();
                int pointIndex = category;
                if (categoryAxis.FitToPage())
                {
                    // A reversed category axis mirrors the point index: with 5 categories,
                    // category 0 reads point 4.
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                LayoutNode node = points.GetSample(pointIndex);
                // Missing points and points whose GetIsExpanded is true get no bar and no label.
                if (node == null || node.GetIsExpanded())
                {
                    continue;
                }

                double value = valueAxis.ToLog(node.GetWidthValue());
                // Length is the value's distance from origin as a share of the value-axis span,
                // times band width: origin 0, margins 0 and 100, value 25 and width 400 give 100.
                // A reversed value axis negates it.
                float length = (float)(value - origin) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Width();
                if (valueAxis.FitToPage())
                {
                    length = -length;
                }

                // NaN fills the end slot that the stacked paths fill from TryDistributeValue.
                LayoutSeries(canvas, node, preview, top, barHeight, depth, baseline, length, double.NaN);
                PointF anchor = ComputeLabelPoint(preview, top, barHeight, depth, baseline, length);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
        }

        ResizeLabels(canvas, preview, labels);
    }

    /// <summary>
    /// Stacks all series for a row into a single bar on a non-time category axis. TimeScale axes go
    /// to PlaceStackedLabels instead. rowCount fixes both the number of rows and the point index
    /// read from each series.
    /// </summary>
    internal static void PlaceSegmentLabels(Canvas canvas, PagePreview preview, double origin, int rowCount)
    {
        SegmentCollection segments = preview.PageListHost();
        LogarithmicAxis valueAxis = preview.RulerTopHost();
        LogarithmicAxis categoryAxis = preview.HorizontalBar();
        float baseline;
        // A reversed value axis starts bars at the band's right edge; otherwise they start at the
        // left edge.
        if (preview.RulerTopHost().FitToPage())
        {
            baseline = preview.HeaderBandHost().Left() + preview.HeaderBandHost().Width();
        }
        else
        {
            baseline = preview.HeaderBandHost().Left();
        }

        if (categoryAxis.Orientation() == Orientation2.TimeScale)
        {
            PlaceStackedLabels(canvas, preview, baseline, origin);
            return;
        }

        ArrayList labels = new ArrayList();
        float rowHeight = preview.HeaderBandHost().Inset() / rowCount;
        // A single slot is requested, because every series in a row shares one bar.
        float barHeight = preview.HeaderBandHost().ComputeOffset(true, rowCount, 1);
        float depth = preview.HeaderBandHost().ScaledHeight();
        float gap = barHeight * preview.GapVertical() / 100f;

        for (int row = 0; row < rowCount; row++)
        {
            // A fresh list per row collects this row's segments through PlaceEntry; they are
            // passed to LayoutSeries only after the series loop finishes.
            ArrayList entries = new ArrayList();
            IList series = segments.GetSortedCopy();

            for (int k = 0; k < series.Count; k++)
            {
                ChartSeries2 item = (ChartSeries2)series[k];
                int seriesIndex = item.SeriesIndex();
                // Every series in a row gets the same top, so segments line up horizontally within
                // one bar.
                float top = rowHeight * row + gap / 2f;
                top = preview.HeaderBandHost().Top() - top;
                SampleCollection2 points = item.Points();
                int pointIndex = row;
                if (categoryAxis.FitToPage())
                {
                    pointIndex = rowCount - 1 - pointIndex;
                }

                LayoutNode node = points.GetSample(pointIndex);
                int position = k;
                if (node == null || node.GetIsExpanded())
                {
                    continue;
                }

                double start = node.GetWidthValue();
                double end;
                // TryDistributeValue may rewrite start and supplies end from the whole series list
                // and this position. A false result drops the segment with no bar or label.
                if (!RenderHelpers.TryDistributeValue(ref start, out end, series, position, pointIndex, valueAxis.LeftMargin(), valueAxis.BottomMargin()))
                {
                    continue;
                }

                float startLength;
                // Only k == 0 measures its start from the axis minimum; later series use start
                // directly. With margins 0 and 100, width 200, start 20 and end 50: startLength
                // 40, endLength 100, labelX = baseline + 60. When reversed, labelX = baseline − 60
                // and startLength is −40.
                if (k != 0)
                {
                    startLength = (float)start / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Width();
                }
                else
                {
                    startLength = (float)(start - valueAxis.BottomMargin()) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Width();
                }

                float endLength = (float)(end - valueAxis.BottomMargin()) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Width();
                float labelX;
                if (valueAxis.FitToPage())
                {
                    labelX = baseline - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    labelX = baseline + (endLength - startLength);
                }

                // The order node, top, labelX, startLength, end must match the casts in the loop
                // below. Those casts unbox, so storing another numeric type, such as a double for
                // top, throws InvalidCastException.
                PlaceEntry(start, new object[] { node, top, labelX, startLength, end }, entries, valueAxis);
                // The anchor uses startLength after any negation, so labels follow the bar
                // direction.
                PointF anchor = GetBarAnchor(preview, top, barHeight, depth, labelX, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            for (int m = 0; m < entries.Count; m++)
            {
                object[] entry = (object[])entries[m];
                LayoutNode entryNode = (LayoutNode)entry[0];
                // labelX goes into LayoutSeries' baseline slot and startLength into its length
                // slot, in the order the entries list holds after PlaceEntry.
                LayoutSeries(canvas, entryNode, preview, (float)entry[1], barHeight, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }

            entries.Clear();
        }

        ResizeLabels(canvas, preview, labels);
    }

    /// <summary>
    /// Time-scale version of the stacked layout: the group comes from the category's time unit as
    /// in PlaceBarLabels, with one stacked bar per group. For every series, start and end are
    /// divided by the value-axis span with no minimum subtracted.
    /// </summary>
    private static void PlaceStackedLabels(Canvas canvas, PagePreview preview, float baseline, double origin)
    {
        SegmentCollection segments = preview.PageListHost();
        LogarithmicAxis valueAxis = preview.RulerTopHost();
        LogarithmicAxis categoryAxis = preview.HorizontalBar();
        ArrayList labels = new ArrayList();
        int max = (int)categoryAxis.LeftMargin();
        int min = (int)categoryAxis.BottomMargin();
        ValueRange range = categoryAxis.Kind();
        int groups = LabelRenderer.GetUnitDifference(range, max, min, preview.IsDirty()) + 1;
        float groupHeight = preview.HeaderBandHost().Inset() / groups;
        float barHeight = preview.HeaderBandHost().ComputeOffset(true, groups, 1);
        float depth = preview.HeaderBandHost().ScaledHeight();
        float gap = barHeight * preview.GapVertical() / 100f;
        ArrayList categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        int categoryCount = categories.Count;

        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList entries = new ArrayList();
            int index = int.Parse(categories[category].ToString());
            index = LabelRenderer.TruncateToUnit(range, index, preview.IsDirty());
            int level = LabelRenderer.GetUnitDifference(range, index, (int)categoryAxis.BottomMargin(), preview.IsDirty());
            float offset = (float)(groupHeight * level);
            float top = offset + gap / 2f;
            // No barHeight is added, since all series in the group share this top.
            top = preview.HeaderBandHost().Top() - top;
            IList series = segments.GetSortedCopy();

            for (int k = 0; k < series.Count; k++)
            {
                ChartSeries2 item = (ChartSeries2)series[k];
                int seriesIndex = item.SeriesIndex();
                SampleCollection2 points = item.Points();
                int pointIndex = category;
                if (categoryAxis.FitToPage())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                LayoutNode node = points.GetSample(pointIndex);
                int position = k;
                if (node == null || node.GetIsExpanded())
                {
                    continue;
                }

                double start = node.GetWidthValue();
                double end;
                if (!RenderHelpers.TryDistributeValue(ref start, out end, series, position, pointIndex, valueAxis.LeftMargin(), valueAxis.BottomMargin()))
                {
                    continue;
                }

                // With margins 0 and 50, width 100, start 10 and end 30: startLength 20, endLength
                // 60, labelX = baseline + 40.
                float startLength = (float)start / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Width();
                float endLength = (float)end / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Width();
                float labelX;
                if (valueAxis.FitToPage())
                {
                    labelX = baseline - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    labelX = baseline + (endLength - startLength);
                }

                PlaceEntry(start, new object[] { node, top, labelX, startLength, end }, entries, valueAxis);
                PointF anchor = GetBarAnchor(preview, top, barHeight, depth, labelX, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            for (int m = 0; m < entries.Count; m++)
            {
                object[] entry = (object[])entries[m];
                LayoutNode entryNode = (LayoutNode)entry[0];
                LayoutSeries(canvas, entryNode, preview, (float)entry[1], barHeight, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }

            entries.Clear();
        }

        ResizeLabels(canvas, preview, labels);
    }

    /// <summary>
    /// Stacks each point's series as shares of that point's absolute total for non-time category
    /// axes. TimeScale axes go to LayoutChart.
    /// </summary>
    internal static void PlaceLabelRun(Canvas canvas, PagePreview preview, double origin, int rowCount)
    {
        SegmentCollection segments = preview.PageListHost();
        LogarithmicAxis valueAxis = preview.RulerTopHost();
        LogarithmicAxis categoryAxis = preview.HorizontalBar();
        float baseline;
        // The baseline is where zero falls in the band. With margins −50 and 50 and width 200 it
        // is Left + 100 either way. With margins 0 and 100 it is Left, or Left + 200 when
        // reversed.
        if (preview.RulerTopHost().FitToPage())
        {
            baseline = preview.HeaderBandHost().Left() + (float)Math.Abs(valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin())) * preview.HeaderBandHost().Width();
        }
        else
        {
            baseline = preview.HeaderBandHost().Left() + (float)Math.Abs(valueAxis.BottomMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin())) * preview.HeaderBandHost().Width();
        }

        if (categoryAxis.Orientation() == Orientation2.TimeScale)
        {
            LayoutChart(canvas, preview, baseline, origin);
            return;
        }

        ArrayList labels = new ArrayList();
        float rowHeight = preview.HeaderBandHost().Inset() / rowCount;
        float barHeight = preview.HeaderBandHost().ComputeOffset(true, rowCount, 1);
        float depth = preview.HeaderBandHost().ScaledHeight();
        float gap = barHeight * preview.GapVertical() / 100f;

        for (int row = 0; row < rowCount; row++)
        {
            ArrayList entries = new ArrayList();
            IList series = segments.GetSortedCopy();

            for (int k = 0; k < series.Count; k++)
            {
                ChartSeries2 item = (ChartSeries2)series[k];
                int seriesIndex = item.SeriesIndex();
                float top = rowHeight * row + gap / 2f;
                top = preview.HeaderBandHost().Top() - top;
                SampleCollection2 points = item.Points();
                int pointIndex = row;
                if (categoryAxis.FitToPage())
                {
                    pointIndex = rowCount - 1 - pointIndex;
                }

                LayoutNode node = points.GetSample(pointIndex);
                int position = k;
                if (node == null || node.GetIsExpanded())
                {
                    continue;
                }

                // A zero absolute total skips the point, so the percentage division below never
                // divides by zero.
                double total = RenderHelpers.SumAbsoluteValues(series, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double start = node.GetWidthValue();
                double end;
                // TryDistributeByPercent gets the axis and total; a false result drops the
                // segment.
                if (!RenderHelpers.TryDistributeByPercent(ref start, out end, series, position, pointIndex, valueAxis, total))
                {
                    continue;
                }

                // Values become percentages of total, then a share of the span times width: start
                // 30, total 60, margins 0 and 100, width 200 give 50 percent, then 100.
                float startLength = (float)start * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Width();
                float endLength = (float)end * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Width();
                float labelX;
                if (valueAxis.FitToPage())
                {
                    labelX = baseline - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    labelX = baseline + (endLength - startLength);
                }

                PlaceEntry(start, new object[] { node, top, labelX, startLength, end }, entries, valueAxis);
                PointF anchor = GetBarAnchor(preview, top, barHeight, depth, labelX, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            for (int m = 0; m < entries.Count; m++)
            {
                object[] entry = (object[])entries[m];
                LayoutNode entryNode = (LayoutNode)entry[0];
                LayoutSeries(canvas, entryNode, preview, (float)entry[1], barHeight, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }

            entries.Clear();
        }

        // Labels are resized once, after every row's segments are laid out.
        ResizeLabels(canvas, preview, labels);
    }
}
