/*
 * Lays out and draws one chart's series segments and then places their data labels. LayoutSeries
 * walks the series groups and the categories in an order set by which sector of 0–360 the view's
 * ShadowSize falls in. It builds each segment's points with BuildEdgePoints, draws a group's
 * segments, and passes the chosen anchor points to ApplyLabelPositions, which sizes, lays out and
 * paints each label. PlaceLabelsInRow keeps a row of labels sorted by a rounded coordinate key.
 * ComputeLabelOffset and ComputeLabelAnchor turn a horizontal position into a vertex point through
 * GetVertexPoint, choosing the shift and corner by 45-unit sector.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    private static void LayoutSeries(Canvas canvas, ChartView view, float depth, double baseValue)
    {
        ElementList series = view.GetDataSeries();
        ChartLayout titleBox = view.GetTitleBox();
        ChartLayout xAxis = view.GetXAxis();
        ChartLayout dataLabels = view.GetDataLabels();
        float zoomX = view.ZoomWidth() / 100f;
        float zoomY = view.ZoomHeight() / 100f;
        ArrayList labelPoints = new ArrayList();
        ValueRange unit = xAxis.PrimaryUnit();
        int bottom = (int)xAxis.BottomMargin();
        int left = (int)xAxis.LeftMargin();

        // Labels sit between category ticks either when the axis asks for it or when printing;
        // this flag sets both the step count and the half-step shift below.
        bool between = xAxis.IsBetweenCategories() || view.IsPrinting();

        // The step count is the number of units between the x axis left and bottom margins, plus
        // one in the between case; otherwise it is forced to at least 1 so the division below
        // never divides by zero.
        int steps;
        if (between)
        {
            steps = CellRenderer3.GetUnitDifference(unit, left, bottom, view.IsDirty()) + 1;
        }
        else
        {
            steps = CellRenderer3.GetUnitDifference(unit, left, bottom, view.IsDirty());
            if (steps == 0)
            {
                steps = 1;
            }
        }

        // Example: OffsetY 400 and 4 steps give a step of 100; with ZoomWidth 100 and ZoomHeight
        // 100 (both 1 after scaling) the segment width is 100*1/2 = 50.
        float step = view.GetGridStyle().OffsetY() / steps;
        float width = step * zoomX / (1f + zoomY);
        ArrayList segments = new ArrayList();
        // The SortedCopy order is what groupPos indexes into, while group.GetIndex() is the
        // group's own index used for depth placement and label lookup.
        IList groups = series.SortedCopy();
        ArrayList categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
        int categoryCount = categories.Count;

        // ShadowSize below 0 or at 360 and above matches neither branch, so nothing is drawn or
        // labelled.
        if ((view.ShadowSize() >= 0 && view.ShadowSize() < 90) || (view.ShadowSize() >= 180 && view.ShadowSize() < 270))
        {
            for (int pass = 0; pass < groups.Count; pass++)
            {
                // This branch starts from the last sorted group; the 180–270 sector reverses it
                // back to the first, and FitToPage on the data labels flips it once more, so the
                // two flips can cancel.
                int groupPos = groups.Count - 1 - pass;
                if (view.ShadowSize() >= 180 && view.ShadowSize() < 270)
                {
                    groupPos = groups.Count - 1 - groupPos;
                }
                if (dataLabels.FitToPage())
                {
                    groupPos = groups.Count - 1 - groupPos;
                }

                ChartSeriesGroup group = (ChartSeriesGroup)groups[groupPos];
                int groupIndex = group.GetIndex();
                SampleCollection samples = group.lcu();

                for (int k = 0; k < categoryCount; k++)
                {
                    int catPos = k;
                    if (view.ShadowSize() >= 180 && view.ShadowSize() < 270)
                    {
                        catPos = categoryCount - 1 - catPos;
                    }

                    // Each category entry must print as an integer, since int.Parse throws a
                    // FormatException otherwise; it is then snapped to the axis unit and converted
                    // to a slot counted from the bottom margin.
                    int category = int.Parse(categories[catPos].ToString());
                    category = CellRenderer3.TruncateToUnit(unit, category, view.IsDirty());
                    int slot = CellRenderer3.GetUnitDifference(unit, category, (int)xAxis.BottomMargin(), view.IsDirty());
                    float offset = (float)(step * slot);
                    // Example: grid Zoom 20, step 100 and slot 2 give 220, and in the between case
                    // 270, the middle of the category.
                    float position = view.GetGridStyle().Zoom() + offset;
                    if (between)
                    {
                        position += step / 2f;
                    }

                    // A reversed x axis reads the samples from the other end, so sampleIndex and
                    // catPos can differ; sampleIndex is also what the label entry records.
                    int sampleIndex = catPos;
                    if (xAxis.FitToPage())
                    {
                        sampleIndex = categoryCount - 1 - catPos;
                    }

                    ShapeElement sample = samples.ncx(sampleIndex);
                    if (sample == null || sample.GetIsPinned())
                    {
                        // A null entry still marks the skipped category in the list handed to
                        // DrawSegmentList.
                        segments.Add(null);
                        continue;
                    }

                    double value = titleBox.ClampToRange(sample.GetWidthValue());
                    // The height is the value's distance from baseValue as a fraction of the title
                    // box range, scaled by the grid margin. Example: baseValue 0, value 50, range
                    // 100 and Margin 200 give -100, which FitToPage turns into 100.
                    float height = (float)(baseValue - value) / (float)(titleBox.LeftMargin() - titleBox.BottomMargin()) * view.GetGridStyle().Margin();
                    if (titleBox.FitToPage())
                    {
                        height = -height;
                    }

                    object[] segment = new object[2];
                    segment[0] = sample;
                    segment[1] = BuildEdgePoints(canvas, view, depth, height, position, width, groupIndex + 1, groups.Count);
                    segments.Add(segment);

                    // The corner picks which of the returned edge points anchors the label: point
                    // 0 when ShadowSize is below 90 or at 270 and above, otherwise point 1.
                    int corner = 0;
                    if (!(view.ShadowSize() < 90 || view.ShadowSize() >= 270))
                    {
                        corner = 1;
                    }

                    // Entries hold group index, sample index and anchor point, in the order
                    // ApplyLabelPositions reads them back.
                    object[] label = new object[3];
                    label[0] = groupIndex;
                    label[1] = sampleIndex;
                    label[2] = ((PointF[])segment[1])[corner];
                    labelPoints.Add(label);
                }

                // Each group is drawn and its labels placed before the next group starts, and both
                // lists are cleared so they only ever hold one group's entries.
                DrawSegmentList(canvas, view, segments);
                segments.Clear();
                ApplyLabelPositions(canvas, view, labelPoints);
                labelPoints.Clear();
            }
        }
        else if ((view.ShadowSize() >= 90 && view.ShadowSize() < 180) || (view.ShadowSize() >= 270 && view.ShadowSize() < 360))
        {
            for (int pass = 0; pass < groups.Count; pass++)
            {
                // This branch visits groups from the first sorted one, reversed in the 270–360
                // sector and flipped again by data-label FitToPage.
                int groupPos = pass;
                if (view.ShadowSize() >= 270 && view.ShadowSize() < 360)
                {
                    groupPos = groups.Count - 1 - groupPos;
                }
                if (dataLabels.FitToPage())
                {
                    groupPos = groups.Count - 1 - groupPos;
                }

                ChartSeriesGroup group = (ChartSeriesGroup)groups[groupPos];
                int groupIndex = group.GetIndex();
                SampleCollection samples = group.lcu();

                for (int k = 0; k < categoryCount; k++)
                {
                    int catPos = k;
                    if (view.ShadowSize() >= 270 && view.ShadowSize() < 360)
                    {
                        catPos = categoryCount - 1 - catPos;
                    }

                    int category = int.Parse(categories[catPos].ToString());
                    category = CellRenderer3.TruncateToUnit(unit, category, view.IsDirty());
                    int slot = CellRenderer3.GetUnitDifference(unit, category, (int)xAxis.BottomMargin(), view.IsDirty());
                    float offset = (float)(step * slot);
                    float position = view.GetGridStyle().Zoom() + offset;
                    if (between)
                    {
                        position += step / 2f;
                    }

                    int sampleIndex = catPos;
                    if (xAxis.FitToPage())
                    {
                        sampleIndex = categoryCount - 1 - catPos;
                    }

                    ShapeElement sample = samples.ncx(sampleIndex);
                    if (sample == null || sample.GetIsPinned())
                    {
                        // Unlike the first branch, a skipped sample leaves no null entry in the
                        // segment list.
                        continue;
                    }

                    double value = titleBox.ClampToRange(sample.GetWidthValue());
                    float height = (float)(baseValue - value) / (float)(titleBox.LeftMargin() - titleBox.BottomMargin()) * view.GetGridStyle().Margin();
                    if (titleBox.FitToPage())
                    {
                        height = -height;
                    }

                    object[] segment = new object[2];
                    segment[0] = sample;
                    segment[1] = BuildEdgePoints(canvas, view, depth, height, position, width, groupIndex + 1, groups.Count);
                    segments.Add(segment);

                    int corner = 0;
                    if (!(view.ShadowSize() < 90 || view.ShadowSize() >= 270))
                    {
                        corner = 1;
                    }

                    object[] label = new object[3];
                    label[0] = groupIndex;
                    label[1] = sampleIndex;
                    label[2] = ((PointF[])segment[1])[corner];
                    labelPoints.Add(label);
                }

                DrawSegmentList(canvas, view, segments);
                segments.Clear();
                ApplyLabelPositions(canvas, view, labelPoints);
                labelPoints.Clear();
            }
        }
    }

    /// <summary>
    /// Inserts label into row, which stays ordered by the key built from label[2] plus label[3];
    /// both must be boxed floats. An empty row just takes the label.
    /// </summary>
    private static void PlaceLabelsInRow(double value, object[] label, ArrayList row, ChartLayout layout)
    {
        ChartView view = layout.Model();
        // Adding 0.5 and truncating rounds non-negative sums to the nearest integer, e.g. 3.2 +
        // 4.1 gives 7.8, then 7.
        int key = (int)((float)label[2] + (float)label[3] + 0.5);

        if (row.Count == 0)
        {
            row.Add(label);
            return;
        }

        for (int index = 0; index < row.Count; index++)
        {
            object[] other = (object[])row[index];
            int otherKey = (int)((float)other[2] + (float)other[3] + 0.5);

            // A negative legend width keeps the row ascending by key and any other width keeps it
            // descending. Example: ascending keys 10 and 20 take a new key of 15 at index 1.
            if (view.GetLegendWidth() < 0)
            {
                if (key < otherKey)
                {
                    row.Insert(index, label);
                    return;
                }
                if (key == otherKey)
                {
                    // On an equal key, the sign of value decides whether the label goes before or
                    // after the existing one; FitToPage inverts that test.
                    bool before = layout.FitToPage() ? value < 0d : value > 0d;
                    row.Insert(before ? index : index + 1, label);
                    return;
                }
            }
            else
            {
                if (key > otherKey)
                {
                    row.Insert(index, label);
                    return;
                }
                if (key == otherKey)
                {
                    bool before = layout.FitToPage() ? value > 0d : value < 0d;
                    row.Insert(before ? index : index + 1, label);
                    return;
                }
            }

            // When no existing entry comes after the label, it is appended once the last entry has
            // been compared.
            if (index == row.Count - 1)
            {
                row.Add(label);
                return;
            }
        }
    }

    /// <summary>
    /// ShadowSize / 45 gives the sector; values whose sector is outside 0–8 leave the shift at 0
    /// and the extent unchanged.
    /// </summary>
    private static PointF ComputeLabelOffset(ChartView view, float position, float size, float baseline, float extent)
    {
        float shift = 0f;
        // Sectors 1 and 2 shift by the full size and sectors 5 and 6 not at all, and both pairs
        // halve the extent; every other listed sector shifts by half the size.
        switch (view.ShadowSize() / 45)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                shift = size / 2f;
                break;
            case 1:
            case 2:
                shift = size;
                extent /= 2f;
                break;
            case 5:
            case 6:
                shift = 0f;
                extent /= 2f;
                break;
        }

        float middle = view.GetGridStyle().CenterX();
        // The distance passed on is twice the shifted position's distance from the grid centre, at
        // depth 0. Example: position 150, size 20 in sector 2 and centre 200 give 170, which is
        // left of centre, so distance 60 and corner 0.
        position += shift;
        if (position <= middle)
        {
            return GetVertexPoint(view, baseline + extent, 2f * (middle - position), 0f, 0);
        }
        return GetVertexPoint(view, baseline + extent, 2f * (position - middle), 0f, 1);
    }

    /// <summary>
    /// Works like ComputeLabelOffset, but always uses half the extent above the baseline and keeps
    /// the given depth except in sectors 1, 2, 5 and 6, where it is zeroed.
    /// </summary>
    internal static PointF ComputeLabelAnchor(ChartView view, float position, float size, float depth, float baseline, float extent)
    {
        float shift = 0f;
        int side = 0;
        switch (view.ShadowSize() / 45)
        {
            case 0:
            case 7:
            case 8:
                shift = size / 2f;
                break;
            case 1:
            case 2:
                shift = size;
                depth = 0f;
                break;
            case 3:
                shift = size / 2f;
                // A nonzero side in sectors 3 and 4 moves the corner from 0 or 1 to 3 or 2; the
                // two nonzero values are not told apart here.
                side = 1;
                break;
            case 4:
                shift = size / 2f;
                side = 2;
                break;
            case 5:
            case 6:
                shift = 0f;
                depth = 0f;
                break;
        }

        float middle = view.GetGridStyle().CenterX();
        position += shift;

        float distance;
        int corner;
        if (position <= middle)
        {
            distance = 2f * (middle - position);
            corner = side != 0 ? 3 : 0;
        }
        else
        {
            distance = 2f * (position - middle);
            corner = side != 0 ? 2 : 1;
        }
        return GetVertexPoint(view, baseline + extent / 2f, distance, depth, corner);
    }

    /// <summary>
    /// Each entry holds a series index, a point index and an anchor PointF; the series index must
    /// be valid for ElementAt on the view's data series.
    /// </summary>
    internal static void ApplyLabelPositions(Canvas canvas, ChartView view, ArrayList labels)
    {
        ElementList series = view.GetDataSeries();
        for (int index = 0; index < labels.Count; index++)
        {
            object[] entry = (object[])labels[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF anchor = (PointF)entry[2];

            PageOverlay label = series.ElementAt(seriesIndex).lcu().ncx(pointIndex).ChildShapes();
            SizeF size = CellRenderer2.MeasureCell(canvas, view.GetXAxis(), series, seriesIndex, pointIndex, (int)view.GetGridStyle().OffsetY());
            // The measured label is centred on the anchor. Example: anchor (100, 50) and size 30
            // by 10.4 give left 85 and top 44.8 before rounding.
            float left = anchor.X - size.Width / 2f;
            float top = anchor.Y - size.Height / 2f;

            // Bounds are set before Layout runs, and the cell is painted with the resulting
            // currentBounds, so painting reflects whatever Layout changed.
            label.GetDocument().initialBounds = new Rectangle(DrawingUtils.RoundHalfUp(left), DrawingUtils.RoundHalfUp(top), DrawingUtils.RoundUp(size.Width), DrawingUtils.RoundUp(size.Height));
            label.GetDocument().Layout();
            CellRenderer2.PaintCellRect(canvas, view.GetXAxis(), series, seriesIndex, pointIndex, label.GetDocument().currentBounds);
        }
    }
}
