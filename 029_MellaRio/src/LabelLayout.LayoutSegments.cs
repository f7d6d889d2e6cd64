/*
 * Lays out 3D chart data points and their labels for a chart view. For each series and category it
 * finds a horizontal position and a signed height from the value axis, then draws the point and
 * records a label anchor for ApplyLabelPositions. The rotation from view.ShadowSize() selects one
 * of two loop orders, so the draw order follows the view angle. LayoutSegments draws each bar and
 * applies its label at once. LayoutChildren collects edge points per series, then draws them with
 * DrawSegmentList before applying that series' labels, and hands vertical category axes to
 * LayoutSeries.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// Lays out bars whose category positions come from parsed category values, measured in axis
    /// units, rather than from a plain index; a rotation outside 0–359 matches neither branch and
    /// draws nothing.
    /// </summary>
    private static void LayoutSegments(Canvas canvas, ChartView view, float depth, double baseValue)
    {
        ElementList seriesList = view.GetDataSeries();
        ChartLayout valueAxis = view.GetTitleBox();
        ChartLayout categoryAxis = view.GetXAxis();
        ChartLayout dataLabels = view.GetDataLabels();
        float widthPercent = view.ZoomWidth() / 100f;
        float depthRatio = view.ZoomHeight() / 100f;
        float gapRatio = view.GetSeriesDepth() / 100f;
        ArrayList positions = new ArrayList();
        int firstCategory = (int)categoryAxis.LeftMargin();
        int lastCategory = (int)categoryAxis.BottomMargin();
        ValueRange range = categoryAxis.PrimaryUnit();
        // The unit difference between the first and last category counts the gaps, so one is added
        // to get slots; a difference of 4 gives 5 slots.
        int categorySlots = CellRenderer3.GetUnitDifference(range, firstCategory, lastCategory, view.IsDirty()) + 1;
        // The plot width is split evenly into slots, e.g. 500 / 5 = 100 per category.
        float categoryWidth = view.GetGridStyle().OffsetY() / categorySlots;
        // Bar and gap together fill one category: with a 50% gap ratio, barWidth = 100 / 1.5 ≈
        // 66.7 and gap ≈ 33.3.
        float barWidth = categoryWidth / (1f + gapRatio);
        float gap = barWidth * gapRatio;
        // Bar depth is the zoom-width share of the category width, divided by one plus the
        // zoom-height ratio.
        float barDepth = categoryWidth * widthPercent / (1f + depthRatio);
        IList series = seriesList.SortedCopy();
        ArrayList categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
        int count = categories.Count;
        int rotation = view.ShadowSize();

        // Rotations 0–89 and 180–269 put series in the outer loop and categories in the inner one;
        // the other two quadrants swap the nesting.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int i = 0; i < series.Count; i++)
            {
                // Below 180 the series run last to first; from 180 on they run first to last.
                int seriesPos = rotation < 180 ? series.Count - 1 - i : i;
                if (dataLabels.FitToPage())
                {
                    // A FitToPage flag on the data labels reverses whichever series order the
                    // rotation chose.
                    seriesPos = series.Count - 1 - seriesPos;
                }
                ChartSeriesGroup group = (ChartSeriesGroup)series[seriesPos];
                int seriesIndex = group.GetIndex();
                SampleCollection samples = group.GetSamples();
                for (int j = 0; j < count; j++)
                {
                    // Below 180 categories run left to right, otherwise right to left, mirroring
                    // the series order above.
                    int categoryPos = rotation < 180 ? j : count - 1 - j;
                    // Categories are read back through their text form, so each entry must print
                    // as an integer or int.Parse throws.
                    int category = int.Parse(categories[categoryPos].ToString());
                    category = CellRenderer3.TruncateToUnit(range, category, view.IsDirty());
                    // The offset counts units from the category axis BottomMargin value to this
                    // category after truncating it to the axis unit.
                    int offset = CellRenderer3.GetUnitDifference(range, category, (int)categoryAxis.BottomMargin(), view.IsDirty());
                    // Half the gap is added so the bar sits centred in its slot.
                    float left = view.GetGridStyle().Zoom() + categoryWidth * offset + gap / 2f;
                    // When the category axis has FitToPage set, samples are read in reverse index
                    // order.
                    int elementIndex = categoryAxis.FitToPage() ? count - 1 - categoryPos : categoryPos;
                    ShapeElement element = samples.GetElement(elementIndex);
                    // Missing or pinned elements get no bar and no label.
                    if (element == null || element.GetIsPinned())
                    {
                        continue;
                    }
                    double value = valueAxis.ClampToRange(element.GetWidthValue());
                    // Height is the share of the value span between the base and the clamped
                    // value, scaled to the grid Margin: base 0, value 25, span 100 and margin 400
                    // give −100.
                    float height = (float)(baseValue - value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
                    if (valueAxis.FitToPage())
                    {
                        // A FitToPage flag on the value axis flips the bar's direction.
                        height = -height;
                    }
                    RenderLayout(canvas, element, view, depth, height, left, barWidth, barDepth, seriesIndex + 1, series.Count);
                    // Series index is passed one-based along with the series count, matching the
                    // arguments given to RenderLayout.
                    PointF labelPoint = ComputeBarAnchor(view, depth, height, left, barWidth, barDepth, seriesIndex + 1, series.Count);
                    // The list is reused and holds one entry per call, so each label is applied
                    // right after its own bar.
                    positions.Clear();
                    positions.Add(new object[]
                    {
                        seriesIndex,
                        elementIndex,
                        labelPoint
                    });
                    ApplyLabelPositions(canvas, view, positions);
                }
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // Here categories form the outer loop; from 270 on both categories and series run in
            // reverse.
            for (int j = 0; j < count; j++)
            {
                int categoryPos = rotation < 270 ? j : count - 1 - j;
                int category = int.Parse(categories[categoryPos].ToString());
                category = CellRenderer3.TruncateToUnit(range, category, view.IsDirty());
                int offset = CellRenderer3.GetUnitDifference(range, category, (int)categoryAxis.BottomMargin(), view.IsDirty());
                float left = view.GetGridStyle().Zoom() + categoryWidth * offset + gap / 2f;
                for (int i = 0; i < series.Count; i++)
                {
                    int seriesPos = rotation < 270 ? i : series.Count - 1 - i;
                    if (dataLabels.FitToPage())
                    {
                        seriesPos = series.Count - 1 - seriesPos;
                    }
                    ChartSeriesGroup group = (ChartSeriesGroup)series[seriesPos];
                    int seriesIndex = group.GetIndex();
                    SampleCollection samples = group.GetSamples();
                    // The element index depends on the category alone, so it matches the index
                    // used in the first branch for the same category.
                    int elementIndex = categoryAxis.FitToPage() ? count - 1 - categoryPos : categoryPos;
                    ShapeElement element = samples.GetElement(elementIndex);
                    if (element == null || element.GetIsPinned())
                    {
                        continue;
                    }
                    double value = valueAxis.ClampToRange(element.GetWidthValue());
                    float height = (float)(baseValue - value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
                    if (valueAxis.FitToPage())
                    {
                        height = -height;
                    }
                    RenderLayout(canvas, element, view, depth, height, left, barWidth, barDepth, seriesIndex + 1, series.Count);
                    PointF labelPoint = ComputeBarAnchor(view, depth, height, left, barWidth, barDepth, seriesIndex + 1, series.Count);
                    positions.Clear();
                    positions.Add(new object[]
                    {
                        seriesIndex,
                        elementIndex,
                        labelPoint
                    });
                    ApplyLabelPositions(canvas, view, positions);
                }
            }
        }
    }

    /// <summary>
    /// Lays out points spaced evenly by category index, with labels anchored on edge points rather
    /// than bar anchors.
    /// </summary>
    internal static void LayoutChildren(Canvas canvas, ChartView view, float depth, double baseValue, int categoryCount)
    {
        ElementList seriesList = view.GetDataSeries();
        ChartLayout valueAxis = view.GetTitleBox();
        ChartLayout categoryAxis = view.GetXAxis();
        if (categoryAxis.PrimaryScale() == Orientation2.Vertical)
        {
            // A vertical category axis is handed entirely to LayoutSeries.
            LayoutSeries(canvas, view, depth, baseValue);
            return;
        }
        float widthPercent = view.ZoomWidth() / 100f;
        float depthRatio = view.ZoomHeight() / 100f;
        ArrayList labelPositions = new ArrayList();
        // When the value axis IsUpdating, its bounds and the base value are all converted with
        // Log10Value so heights are measured on one scale.
        double maximum = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
        double minimum = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
        if (valueAxis.IsUpdating())
        {
            baseValue = DrawingUtils.Log10Value(baseValue);
        }
        // Points sit mid-category when the axis is between categories or the view is printing;
        // otherwise they sit on the division lines.
        bool betweenCategories = categoryAxis.IsBetweenCategories() || view.IsPrinting();
        int divisions;
        if (betweenCategories)
        {
            divisions = categoryCount;
        }
        else
        {
            // On-line placement needs one division fewer than the category count: 4 categories
            // give 3 divisions, and a single category is set to 1 to avoid dividing by zero.
            divisions = categoryCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        float categoryWidth = view.GetGridStyle().OffsetY() / divisions;
        float barDepth = categoryWidth * widthPercent / (1f + depthRatio);
        ArrayList segments = new ArrayList();
        IList series = seriesList.SortedCopy();
        int rotation = view.ShadowSize();

        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int i = 0; i < series.Count; i++)
            {
                int seriesPos = rotation < 180 ? series.Count - 1 - i : i;
                if (view.GetDataLabels().FitToPage())
                {
                    seriesPos = series.Count - 1 - seriesPos;
                }
                ChartSeriesGroup group = (ChartSeriesGroup)series[seriesPos];
                int seriesIndex = group.GetIndex();
                SampleCollection samples = group.GetSamples();
                for (int j = 0; j < categoryCount; j++)
                {
                    int categoryPos = rotation < 180 ? j : categoryCount - 1 - j;
                    float left = view.GetGridStyle().Zoom() + categoryWidth * categoryPos;
                    if (betweenCategories)
                    {
                        // Between-category placement shifts each point half a division right: with
                        // width 100, category 2 lands at origin + 250.
                        left += categoryWidth / 2f;
                    }
                    int elementIndex = categoryAxis.FitToPage() ? categoryCount - 1 - categoryPos : categoryPos;
                    ShapeElement element = samples.GetElement(elementIndex);
                    if (element == null || element.GetIsPinned())
                    {
                        // A null entry keeps one slot per category in this branch's segment list;
                        // the other branch does not add one.
                        segments.Add(null);
                        continue;
                    }
                    double value = valueAxis.ClampToRange(element.GetWidthValue());
                    // Same height formula as in LayoutSegments, but over the span that may be
                    // log-scaled.
                    float height = (float)(baseValue - value) / (float)(maximum - minimum) * view.GetGridStyle().Margin();
                    if (valueAxis.FitToPage())
                    {
                        height = -height;
                    }
                    PointF[] edge = BuildEdgePoints(canvas, view, depth, height, left, barDepth, seriesIndex + 1, series.Count);
                    segments.Add(new object[]
                    {
                        element,
                        edge
                    });
                    // Below 90 the label uses the first edge point, otherwise the second.
                    labelPositions.Add(new object[]
                    {
                        seriesIndex,
                        elementIndex,
                        edge[rotation < 90 ? 0 : 1]
                    });
                }
                // Each series is drawn and labelled before the next begins, and both lists are
                // cleared so the next series starts empty.
                DrawSegmentList(canvas, view, segments);
                segments.Clear();
                ApplyLabelPositions(canvas, view, labelPositions);
                labelPositions.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            for (int i = 0; i < series.Count; i++)
            {
                int seriesPos = rotation < 270 ? i : series.Count - 1 - i;
                if (view.GetDataLabels().FitToPage())
                {
                    seriesPos = series.Count - 1 - seriesPos;
                }
                ChartSeriesGroup group = (ChartSeriesGroup)series[seriesPos];
                int seriesIndex = group.GetIndex();
                SampleCollection samples = group.GetSamples();
                for (int j = 0; j < categoryCount; j++)
                {
                    int categoryPos = rotation < 270 ? j : categoryCount - 1 - j;
                    float left = view.GetGridStyle().Zoom() + categoryWidth * categoryPos;
                    if (betweenCategories)
                    {
                        left += categoryWidth / 2f;
                    }
                    int elementIndex = categoryAxis.FitToPage() ? categoryCount - 1 - categoryPos : categoryPos;
                    ShapeElement element = samples.GetElement(elementIndex);
                    if (element == null || element.GetIsPinned())
                    {
                        continue;
                    }
                    double value = valueAxis.ClampToRange(element.GetWidthValue());
                    float height = (float)(baseValue - value) / (float)(maximum - minimum) * view.GetGridStyle().Margin();
                    if (valueAxis.FitToPage())
                    {
                        height = -height;
                    }
                    PointF[] edge = BuildEdgePoints(canvas, view, depth, height, left, barDepth, seriesIndex + 1, series.Count);
                    segments.Add(new object[]
                    {
                        element,
                        edge
                    });
                    // This branch anchors labels on the second edge point below 270 and on the
                    // first from 270 on.
                    labelPositions.Add(new object[]
                    {
                        seriesIndex,
                        elementIndex,
                        edge[rotation < 270 ? 1 : 0]
                    });
                }
                // Drawing and labelling run once per series, as in the first branch.
                DrawSegmentList(canvas, view, segments);
                segments.Clear();
                ApplyLabelPositions(canvas, view, labelPositions);
                labelPositions.Clear();
            }
        }
    }
}
