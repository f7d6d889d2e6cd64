/*
 * Lays out bar charts by working out, for each category and each series, a bar's left edge and its
 * signed pixel height from the value axis, then passing that geometry to ApplyPlacement and
 * collecting label anchors for DrawLabels. LayoutColumns and LayoutGrid space categories evenly
 * and hand off to LayoutRows and LayoutTiles when the category axis is a time scale; in that case
 * each category's date is mapped to a slot counted from the axis minimum. The column pair sets
 * series side by side within a slot and measures heights from a caller-given base value. The grid
 * pair uses one bar width per slot and stacks series, taking each segment's span from
 * GeometryHelper2.TryGetStackedRange and ordering segments with InsertSorted before placing them.
 * A placement value starts at 1 for each category and is threaded by ref through ApplyPlacement
 * calls within that category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3 {
    /// <summary>
    /// offset is passed unchanged to ApplyPlacement and GetOffsetPoint. baseValue is the value bar
    /// heights are measured from. A time-scale category axis is sent to LayoutRows before any width
    /// is computed.
    /// </summary>
    internal static void LayoutColumns(Canvas context, PageRenderer2 renderer, float offset, double baseValue, int categoryCount) {
        SegmentCollection sheets = renderer.Sheets();
        int sheetCount = sheets.Count;
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();
        if (categoryAxis.GetAxisType() == Orientation2.TimeScale) {
            LayoutRows(context, renderer, offset, baseValue);
            return;
        }
        ArrayList labels = new ArrayList();
        // With categoryCount of zero this float division gives infinity rather than throwing, but
        // the loop below then does not run and DrawLabels gets an empty list.
        float categoryWidth = renderer.HeaderStyle().PlotWidth() / categoryCount;
        float barWidth = renderer.HeaderStyle().PlotWidth(false, categoryCount, sheetCount);
        float gapWidth = renderer.HeaderStyle().GapWidth();
        // margin is PageWidth() percent of one bar width, and half of it is left before the first
        // bar of each category; for example barWidth 20 and PageWidth 50 give margin 10, so bars
        // start 5 units into the slot.
        float margin = barWidth * renderer.PageWidth() / 100f;
        for (int category = 0; category < categoryCount; category++) {
            int position = category;
            // When Padding() exceeds 180, categories are visited from last to first; position, not
            // the loop counter, then drives both the x slot and the point lookup.
            if (renderer.Padding() > 180)
                position = categoryCount - 1 - category;
            IList seriesList = sheets.GetSeries();
            double placement = 1d;
            for (int i = 0; i < seriesList.Count; i++) {
                int seriesIndex = i;
                if (renderer.Padding() > 180)
                    seriesIndex = seriesList.Count - 1 - i;
                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int seriesId = series.Index();
                // Bars keep their list index for x, so a reversed visiting order changes drawing
                // order only. Example: categoryWidth 100, position 2, margin 10, seriesIndex 1,
                // barWidth 20 gives 200 + 5 + 20 = 225 before PlotLeft is added.
                float left = categoryWidth * position + margin / 2f + seriesIndex * barWidth;
                left = renderer.HeaderStyle().PlotLeft() + left;
                PointCollection points = series.Points();
                int pointIndex = position;
                // A reversed category axis reads points from the far end, so the slot at position
                // 0 shows the last point.
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - position;
                DataPoint point = points.GetPoint(pointIndex);
                // Missing or blank points get no bar and no label, and ApplyPlacement is not
                // called for them.
                if (point == null || point.IsBlank())
                    continue;
                double scaled = valueAxis.ToAxisValue(point.Value());
                // The result of GeometryHelper2.Subtract is scaled by plot height over axis span;
                // with an axis of 0 to 100 and a plot height of 200, each unit of difference
                // becomes 2 units of height. A zero axis span makes this division infinite or NaN.
                float height = (float)GeometryHelper2.Subtract(baseValue, scaled) / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().PlotHeight();
                // A reversed value axis flips the sign so the bar extends the other way from the
                // base.
                if (valueAxis.IsReversed())
                    height = -height;
                // There is no stacked end value here, so NaN goes where the grid layouts pass a
                // segment's end.
                ApplyPlacement(context, point, renderer, left, barWidth, gapWidth, offset, height, double.NaN, ref placement);
                // Zero height counts as below here (<=), while LayoutRows uses a strict
                // comparison.
                bool isBelow = GeometryHelper2.Subtract(height, 0d) <= 0d;
                PointF labelPoint = GetOffsetPoint(renderer, left, barWidth, gapWidth, offset, height, isBelow);
                // Each label entry is {series id, point index, anchor, isBelow}; all of them are
                // drawn in one DrawLabels call after every bar has been placed.
                labels.Add(new object[] { seriesId, pointIndex, labelPoint, isBelow });
            }
        }
        DrawLabels(context, renderer, labels);
    }

    /// <summary>
    /// Time-scale form of LayoutColumns: categories come from the sheets rather than a count
    /// argument, and each one's x comes from its date's slot.
    /// </summary>
    private static void LayoutRows(Canvas context, PageRenderer2 renderer, float offset, double baseValue) {
        SegmentCollection sheets = renderer.Sheets();
        int sheetCount = sheets.Count;
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();
        ArrayList labels = new ArrayList();
        int maxDate = (int)categoryAxis.MaxValue();
        int minDate = (int)categoryAxis.MinValue();
        ScaleInfo baseUnit = categoryAxis.BaseUnit();
        // Both end dates get a slot, so a count of 11 between minimum and maximum yields 12 slots.
        int slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maxDate, minDate, renderer.IsPrintable()) + 1;
        float slotWidth = renderer.HeaderStyle().PlotWidth() / slotCount;
        float barWidth = renderer.HeaderStyle().PlotWidth(false, slotCount, sheetCount);
        float gapWidth = renderer.HeaderStyle().GapWidth();
        float margin = barWidth * renderer.PageWidth() / 100f;
        ArrayList categories = LayoutSolver.CollectNodes(renderer.Sheets().GetCategories(), renderer.IsPrintable());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++) {
            int position = category;
            if (renderer.Padding() > 180)
                position = categoryCount - 1 - category;
            // Each category must print as an integer date; a non-numeric category makes int.Parse
            // throw.
            int date = int.Parse(categories[position].ToString());
            date = AxisGridPainter.TruncateDate(baseUnit, date, renderer.IsPrintable());
            // Categories whose truncated dates are equal land in the same slot, and slots with no
            // category stay empty.
            int slot = AxisGridPainter.CountMonthsBetween(baseUnit, date, (int)categoryAxis.MinValue(), renderer.IsPrintable());
            float slotLeft = slotWidth * slot;
            slotLeft += renderer.HeaderStyle().PlotLeft() + margin / 2f;
            IList seriesList = sheets.GetSeries();
            double placement = 1d;
            for (int i = 0; i < seriesList.Count; i++) {
                int seriesIndex = i;
                if (renderer.Padding() > 180)
                    seriesIndex = seriesList.Count - 1 - i;
                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int seriesId = series.Index();
                // slotLeft already includes PlotLeft and the half margin, so only the series
                // offset is added here.
                float left = slotLeft + seriesIndex * barWidth;
                PointCollection points = series.Points();
                int pointIndex = position;
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - position;
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                    continue;
                double scaled = valueAxis.ToAxisValue(point.Value());
                float height = (float)GeometryHelper2.Subtract(baseValue, scaled) / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().PlotHeight();
                if (valueAxis.IsReversed())
                    height = -height;
                ApplyPlacement(context, point, renderer, left, barWidth, gapWidth, offset, height, double.NaN, ref placement);
                bool isBelow = GeometryHelper2.Subtract(height, 0d) < 0d;
                PointF labelPoint = GetOffsetPoint(renderer, left, barWidth, gapWidth, offset, height, isBelow);
                labels.Add(new object[] { seriesId, pointIndex, labelPoint, isBelow });
            }
        }
        DrawLabels(context, renderer, labels);
    }

    /// <summary>
    /// Stacked layout. ClassifyCategory decides the origin: mode 1 uses the axis minimum, mode 2
    /// the axis maximum, and any other mode keeps 0.
    /// </summary>
    internal static void LayoutGrid(Canvas context, PageRenderer2 renderer, double baseValue, int categoryCount) {
        SegmentCollection sheets = renderer.Sheets();
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();
        ArrayList seriesList = sheets.GetSeries();
        int stackMode = LayoutSolver.ClassifyCategory(seriesList);
        double origin = 0d;
        if (stackMode == 1)
            origin = valueAxis.MinValue();
        else if (stackMode == 2)
            origin = valueAxis.MaxValue();
        float baseline;
        // baseline is the y of the origin: PlotBottom minus the origin's distance from the
        // bottom-end value as a share of the span. Example: axis -50 to 150, origin 0, height 400,
        // not reversed gives |-50/200| * 400 = 100 above PlotBottom. A reversed axis measures from
        // the maximum instead.
        if (renderer.TopMargin().IsReversed())
            baseline = renderer.HeaderStyle().PlotBottom() - (float)Math.Abs((valueAxis.MaxValue() - origin) / (float)(valueAxis.MaxValue() - valueAxis.MinValue())) * renderer.HeaderStyle().PlotHeight();
        else
            baseline = renderer.HeaderStyle().PlotBottom() - (float)Math.Abs((valueAxis.MinValue() - origin) / (float)(valueAxis.MaxValue() - valueAxis.MinValue())) * renderer.HeaderStyle().PlotHeight();
        if (categoryAxis.GetAxisType() == Orientation2.TimeScale) {
            // The baseline is computed before the time-scale check, so LayoutTiles receives it
            // ready-made.
            LayoutTiles(context, renderer, baseline, baseValue);
            return;
        }
        ArrayList labels = new ArrayList();
        float categoryWidth = renderer.HeaderStyle().PlotWidth() / categoryCount;
        // The width is asked for a single series because stacked segments share one column.
        float barWidth = renderer.HeaderStyle().PlotWidth(false, categoryCount, 1);
        float gapWidth = renderer.HeaderStyle().GapWidth();
        float margin = barWidth * renderer.PageWidth() / 100f;
        for (int category = 0; category < categoryCount; category++) {
            int position = category;
            if (renderer.Padding() > 180)
                position = categoryCount - 1 - category;
            float left = renderer.HeaderStyle().PlotLeft() + categoryWidth * position + margin / 2f;
            ArrayList placements = new ArrayList();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int seriesId = series.Index();
                PointCollection points = series.Points();
                int pointIndex = position;
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - position;
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                    continue;
                double start = point.Value();
                double end;
                // TryGetStackedRange may rewrite start and supplies end; a false result drops the
                // point with no bar and no label.
                if (!GeometryHelper2.TryGetStackedRange(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis.MaxValue(), valueAxis.MinValue()))
                    continue;
                // For modes 1 and 2, only the first series has its start shifted by the origin.
                if ((stackMode == 1 || stackMode == 2) && seriesIndex == 0)
                    start -= origin;
                float height = (float)start / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().PlotHeight();
                // top measures the segment end from the origin, while height comes from start.
                // Both are in plot pixels, and their difference offsets the segment from the
                // baseline.
                float top = (float)(end - origin) / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().PlotHeight();
                float y;
                // On a reversed axis y moves down from the baseline and height stays positive.
                // Otherwise y moves up and height is negated, matching y growing downward in
                // System.Drawing coordinates.
                if (valueAxis.IsReversed()) {
                    y = baseline + (top - height);
                }
                else {
                    y = baseline - (top - height);
                    height = -height;
                }
                // Segments are kept in order of start, judged against the value axis, so
                // ApplyPlacement runs in that order rather than series order; labels still follow
                // series order.
                InsertSorted(start, new object[] { point, left, y, height, end }, placements, valueAxis);
                PointF labelPoint = ComputeLabelPoint(renderer, left, barWidth, gapWidth, y, height);
                labels.Add(new object[] { seriesId, pointIndex, labelPoint });
            }
            // placement restarts at 1 for each category, so only segments of the same column share
            // the running value.
            double placement = 1d;
            for (int i = 0; i < placements.Count; i++) {
                object[] entry = (object[])placements[i];
                DataPoint point = (DataPoint)entry[0];
                ApplyPlacement(context, point, renderer, (float)entry[1], barWidth, gapWidth, (float)entry[2], (float)entry[3], (double)entry[4], ref placement);
            }
            placements.Clear();
            // Labels are drawn and cleared per category here, unlike the column layouts, which
            // draw once at the end.
            DrawLabels(context, renderer, labels);
            labels.Clear();
        }
    }

    /// <summary>
    /// Time-scale form of LayoutGrid, with the same slot mapping as LayoutRows and the same
    /// stacking as LayoutGrid.
    /// </summary>
    private static void LayoutTiles(Canvas context, PageRenderer2 renderer, float baseline, double baseValue) {
        SegmentCollection sheets = renderer.Sheets();
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();
        ArrayList labels = new ArrayList();
        int maxDate = (int)categoryAxis.MaxValue();
        int minDate = (int)categoryAxis.MinValue();
        ScaleInfo baseUnit = categoryAxis.BaseUnit();
        int slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maxDate, minDate, renderer.IsPrintable()) + 1;
        float slotWidth = renderer.HeaderStyle().PlotWidth() / slotCount;
        float barWidth = renderer.HeaderStyle().PlotWidth(false, slotCount, 1);
        float gapWidth = renderer.HeaderStyle().GapWidth();
        float margin = barWidth * renderer.PageWidth() / 100f;
        ArrayList categories = LayoutSolver.CollectNodes(renderer.Sheets().GetCategories(), renderer.IsPrintable());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++) {
            int position = category;
            if (renderer.Padding() > 180)
                position = categoryCount - 1 - category;
            int date = int.Parse(categories[position].ToString());
            date = AxisGridPainter.TruncateDate(baseUnit, date, renderer.IsPrintable());
            int slot = AxisGridPainter.CountMonthsBetween(baseUnit, date, (int)categoryAxis.MinValue(), renderer.IsPrintable());
            float left = renderer.HeaderStyle().PlotLeft() + margin / 2f + slotWidth * slot;
            ArrayList placements = new ArrayList();
            IList seriesList = sheets.GetSeries();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int seriesId = series.Index();
                PointCollection points = series.Points();
                int pointIndex = position;
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - position;
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                    continue;
                double start = point.Value();
                double end;
                if (!GeometryHelper2.TryGetStackedRange(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis.MaxValue(), valueAxis.MinValue()))
                    continue;
                // Unlike LayoutGrid, neither start nor end is shifted by an origin before scaling;
                // the baseline passed in carries the origin offset.
                float height = (float)start / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().PlotHeight();
                float top = (float)end / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().PlotHeight();
                float y;
                if (valueAxis.IsReversed()) {
                    y = baseline + (top - height);
                }
                else {
                    y = baseline - (top - height);
                    height = -height;
                }
                InsertSorted(start, new object[] { point, left, y, height, end }, placements, valueAxis);
                PointF labelPoint = ComputeLabelPoint(renderer, left, barWidth, gapWidth, y, height);
                labels.Add(new object[] { seriesId, pointIndex, labelPoint });
            }
            double placement = 1d;
            // Placement follows the sorted order built by InsertSorted, not the series order of
            // the loop above.
            for (int i = 0; i < placements.Count; i++) {
                object[] entry = (object[])placements[i];
                DataPoint point = (DataPoint)entry[0];
                ApplyPlacement(context, point, renderer, (float)entry[1], barWidth, gapWidth, (float)entry[2], (float)entry[3], (double)entry[4], ref placement);
            }
            placements.Clear();
            DrawLabels(context, renderer, labels);
            labels.Clear();
        }
    }
}
