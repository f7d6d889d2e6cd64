/*
 * Lays out and draws one bar per series and category pair, using the preview's axes, zoom and gap
 * percentages, and a category range that sets how many equal slots the header band is split into.
 * ShadowSize chooses the loop order. In [0,90) and [180,270) the outer loop runs over series. In
 * [90,180) and [270,360) the outer loop runs over categories. Values outside [0,360) draw nothing.
 * Each present, non-expanded sample gets a signed length from its log value relative to baseValue,
 * then goes through PlaceSeriesLabels, ComputeShadowPoint and DrawNodes in that order.
 */
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout {
    private static void LayoutSunburst(Canvas canvas, PagePreview preview, float depth, double baseValue) {
        SegmentCollection segments = preview.PageListHost();
        _ = segments.Count;
        LogarithmicAxis valueAxis = preview.RulerTopHost();
        LogarithmicAxis categoryAxis = preview.HorizontalBar();
        LogarithmicAxis seriesAxis = preview.CornerBarHost();
        // Preview settings are percentages, so a gap of 50 becomes a ratio of 0.5.
        float zoomWidth = preview.ZoomWidth() / 100f;
        float zoomHeight = preview.ZoomHeight() / 100f;
        float gapRatio = preview.GapVertical() / 100f;
        ArrayList labels = new ArrayList();
        int left = (int)categoryAxis.LeftMargin();
        int bottom = (int)categoryAxis.BottomMargin();
        ValueRange range = categoryAxis.Kind();
        // The unit difference between the axis bounds counts gaps between units, so adding one
        // counts the slots inclusively: a difference of 4 gives 5 slots.
        int slotCount = LabelRenderer.GetUnitDifference(range, left, bottom, preview.IsDirty()) + 1;
        float slotWidth = preview.HeaderBandHost().Width() / slotCount;
        // Splits each slot so that bar plus gap fills it: a slot of 60 with a ratio of 0.5 gives a
        // bar of 40 and a gap of 20.
        float barWidth = slotWidth / (1f + gapRatio);
        float gapWidth = barWidth * gapRatio;
        float barDepth = slotWidth * zoomWidth / (1f + zoomHeight);
        IList sortedSeries = segments.GetSortedCopy();
        ArrayList categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        int categoryCount = categories.Count;

        // Picks the nesting order from the ShadowSize quadrant. Both branches repeat the same
        // per-bar steps.
        if ((preview.ShadowSize() >= 0 && preview.ShadowSize() < 90) || (preview.ShadowSize() >= 180 && preview.ShadowSize() < 270)) {
            for (int seriesPos = 0; seriesPos < sortedSeries.Count; seriesPos++) {
                // Series start in reverse order. A ShadowSize of 180 or more flips them back to
                // forward, and a series axis with FitToPage flips them once more. With 3 series,
                // seriesPos 0 gives index 2, or 0 after one flip.
                int seriesIndex = sortedSeries.Count - 1 - seriesPos;
                if (preview.ShadowSize() >= 180) {
                    seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                }

                if (seriesAxis.FitToPage()) {
                    seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                }

                ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
                int plotIndex = series.SeriesIndex();
                SampleCollection2 samples = series.Points();
                for (int categoryPos = 0; categoryPos < categoryCount; categoryPos++) {
                    int categoryIndex = categoryPos;
                    // From 180 upward, categories are visited last to first.
                    if (preview.ShadowSize() >= 180) {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }

                    // Categories are stored as objects whose text must parse as an integer.
                    // Otherwise int.Parse throws.
                    int category = int.Parse(categories[categoryIndex].ToString());
                    category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
                    // The slot is counted from the category axis's BottomMargin, so the bar's
                    // horizontal place depends on the category value and not on its list position.
                    int slot = LabelRenderer.GetUnitDifference(range, category, (int)categoryAxis.BottomMargin(), preview.IsDirty());
                    float offset = (float)(slotWidth * slot);
                    // Adding half the gap centres the bar in its slot: with a gap of 20, it starts
                    // 10 in.
                    float position = preview.HeaderBandHost().Left() + offset + gapWidth / 2f;
                    // With FitToPage on the category axis, the sample is read from the mirrored
                    // index while the bar keeps its slot position.
                    int sampleIndex = categoryIndex;
                    if (categoryAxis.FitToPage()) {
                        sampleIndex = categoryCount - 1 - categoryIndex;
                    }

                    LayoutNode node = samples.GetSample(sampleIndex);
                    // Missing samples and expanded nodes leave their slot empty.
                    if (node == null || node.GetIsExpanded()) {
                        continue;
                    }

                    double value = valueAxis.ToLog(node.GetWidthValue());
                    // The distance from baseValue is scaled by the value axis span and the band
                    // inset. Base 0, value 2, span 4 and inset 100 give -50.
                    float length = (float)RenderHelpers.SubtractWithPrecision(baseValue, value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
                    if (valueAxis.FitToPage()) {
                        length = -length;
                    }

                    // plotIndex is passed one-based, together with the series count.
                    PlaceSeriesLabels(canvas, node, preview, depth, length, position, barWidth, barDepth, plotIndex + 1, sortedSeries.Count);
                    // The sign is taken after any FitToPage flip, so it follows the drawn
                    // direction.
                    bool isNegative = RenderHelpers.SubtractWithPrecision((double)length, 0d) < 0d;
                    PointF anchor = ComputeShadowPoint(preview, depth, length, position, barWidth, barDepth, plotIndex + 1, sortedSeries.Count, isNegative);
                    // The list is cleared before each bar, so each DrawNodes call gets exactly one
                    // entry.
                    labels.Clear();
                    // Entry layout is plot index, sample index, anchor point and negative flag, in
                    // that order.
                    object[] entry = new object[4];
                    entry[0] = plotIndex;
                    entry[1] = sampleIndex;
                    entry[2] = anchor;
                    entry[3] = isNegative;
                    labels.Add(entry);
                    DrawNodes(canvas, preview, labels);
                }
            }
        } else if ((preview.ShadowSize() >= 90 && preview.ShadowSize() < 180) || (preview.ShadowSize() >= 270 && preview.ShadowSize() < 360)) {
            // Here categories form the outer loop, reversed from 270 upward.
            for (int categoryPos = 0; categoryPos < categoryCount; categoryPos++) {
                int categoryIndex = categoryPos;
                if (preview.ShadowSize() >= 270) {
                    categoryIndex = categoryCount - 1 - categoryIndex;
                }

                int category = int.Parse(categories[categoryIndex].ToString());
                category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
                int slot = LabelRenderer.GetUnitDifference(range, category, (int)categoryAxis.BottomMargin(), preview.IsDirty());
                float offset = (float)(slotWidth * slot);
                float position = preview.HeaderBandHost().Left() + offset + gapWidth / 2f;
                for (int seriesPos = 0; seriesPos < sortedSeries.Count; seriesPos++) {
                    // Unlike the first branch, series start forward, reverse from 270 upward, and
                    // FitToPage on the series axis flips them again.
                    int seriesIndex = seriesPos;
                    if (preview.ShadowSize() >= 270) {
                        seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                    }

                    if (seriesAxis.FitToPage()) {
                        seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                    }

                    ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
                    int plotIndex = series.SeriesIndex();
                    SampleCollection2 samples = series.Points();
                    // Same mirroring as above, but computed per series inside the category loop.
                    int sampleIndex = categoryIndex;
                    if (categoryAxis.FitToPage()) {
                        sampleIndex = categoryCount - 1 - categoryIndex;
                    }

                    LayoutNode node = samples.GetSample(sampleIndex);
                    if (node == null || node.GetIsExpanded()) {
                        continue;
                    }

                    double value = valueAxis.ToLog(node.GetWidthValue());
                    // Same scaling as the first branch: difference from baseValue divided by the
                    // value axis span, times the band inset.
                    float length = (float)RenderHelpers.SubtractWithPrecision(baseValue, value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
                    if (valueAxis.FitToPage()) {
                        length = -length;
                    }

                    PlaceSeriesLabels(canvas, node, preview, depth, length, position, barWidth, barDepth, plotIndex + 1, sortedSeries.Count);
                    bool isNegative = RenderHelpers.SubtractWithPrecision((double)length, 0d) < 0d;
                    PointF anchor = ComputeShadowPoint(preview, depth, length, position, barWidth, barDepth, plotIndex + 1, sortedSeries.Count, isNegative);
                    labels.Clear();
                    object[] entry = new object[4];
                    entry[0] = plotIndex;
                    entry[1] = sampleIndex;
                    entry[2] = anchor;
                    entry[3] = isNegative;
                    labels.Add(entry);
                    // Each bar is drawn as soon as it is computed, so drawing order follows the
                    // chosen loop nesting.
                    DrawNodes(canvas, preview, labels);
                }
            }
        }
    }
}
