internal partial struct LabelLayout2 {
    /// <summary>
    /// Lays out one point per series inside each category slot. Each series is shifted by
    /// labelSpacing, so series sit side by side and do not stack. The category list comes from the
    /// sheets rather than from a fixed count. Every laid-out point yields a label entry, and all
    /// entries go to PlaceLabels in one call at the end.
    /// </summary>
    private static void LayoutSegments(Canvas A_0, PageRenderer2 A_1, float A_2, double A_3) {
        SegmentCollection dataSource = A_1.Sheets();
        HsvColorPicker style = A_1.HeaderStyle();
        int seriesCount = dataSource.Count;
        AxisScale3 axis = A_1.TopMargin();
        AxisScale3 labelInfo = A_1.LeftMargin();
        System.Collections.ArrayList dotVector = new System.Collections.ArrayList();
        int firstCategory = (int)labelInfo.Maximum();
        int lastCategory = (int)labelInfo.Minimum();
        ScaleInfo baseUnit = labelInfo.__nd4735e3a265e16eee03f5971();
        int categoryCount = AxisGridPainter.CountMonthsBetween(baseUnit, firstCategory, lastCategory, A_1.IsPrintable()) + 1;
        // The GetOpacity span is split evenly over the slots. For example, 600 / 12 gives 50 per
        // category.
        float dotSpacing = style.GetOpacity() / categoryCount;
        float labelSpacing = A_1.HeaderStyle().ComputeScaledValue(true, categoryCount, seriesCount);
        float depth = A_1.HeaderStyle().ComputeAlphaRatio();
        // PageWidth acts as a percentage of labelSpacing. For example, labelSpacing 20 with
        // PageWidth 50 gives a dotRadius of 10.
        float dotRadius = labelSpacing * A_1.PageWidth() / 100f;
        System.Collections.ArrayList categories = LayoutSolver.CollectNodes(A_1.Sheets().mzk(), A_1.IsPrintable());
        int categoryTotal = categories.Count;
        for (int index = 0; index < categoryTotal; index++) {
            // Each collected node is parsed from its ToString text, so a node whose text is not an
            // integer makes int.Parse throw a FormatException.
            int category = int.Parse(categories[index].ToString());
            category = AxisGridPainter.TruncateDate(baseUnit, category, A_1.IsPrintable());
            // The slot index is measured from labelInfo.Minimum after truncation, so values in the
            // same truncated unit share a slot.
            int categoryOffset = AxisGridPainter.CountMonthsBetween(baseUnit, category, (int)labelInfo.Minimum(), A_1.IsPrintable());
            float categoryStart = (float)(dotSpacing * categoryOffset);
            float position = categoryStart + dotRadius / 2f;
            position = A_1.HeaderStyle().GetSaturation() - position + labelSpacing;
            System.Collections.IList seriesCollection = dataSource.mzt();
            for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++) {
                DataSeries2 series = (DataSeries2)seriesCollection[seriesIndex];
                int seriesKey = series.aehv();
                float step = labelSpacing;
                // The decrement runs before the null check, so a skipped point still uses up its
                // series slot and leaves a gap.
                position -= step;
                PointCollection points = series.aehh();
                int pointIndex = index;
                // A reversed label axis reads points from the other end. For example, with
                // categoryTotal 5, index 0 reads point 4.
                if (labelInfo.IsReversed()) {
                    pointIndex = categoryTotal - 1 - pointIndex;
                }
                DataPoint point = points.fxb(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                    continue;
                }
                double value = axis.__n4e07408562bedb8b60ce05c1(point.__n8527a891e224136950ff32ca());
                // Lengths are measured from A_3, not from zero. With value 75, A_3 25, an axis
                // range of 100 and GetValue 400, the length is 50 / 100 * 400 = 200.
                float length = (float)(value - A_3) / (float)(axis.Maximum() - axis.Minimum()) * A_1.HeaderStyle().GetValue();
                if (axis.IsReversed()) {
                    length = -length;
                }
                // A_2 is passed as the segment start for every point, and NaN is passed where the
                // stacked variants pass the value below the segment.
                LayoutPoint(A_0, point, A_1, position, labelSpacing, depth, A_2, length, double.NaN);
                System.Drawing.PointF labelPoint = ComputeLabelPoint(A_1, position, labelSpacing, depth, A_2, length);
                // Label entries are always three slots: series key, point index after any
                // reversal, and the computed label point. The ArrayList overload of PlaceLabels
                // receives these entries.
                object[] entry = new object[3];
                entry[0] = seriesKey;
                entry[1] = pointIndex;
                entry[2] = labelPoint;
                dotVector.Add(entry);
            }
        }
        PlaceLabels(A_0, A_1, dotVector);
    }
    /// <summary>
    /// Handles the non-Date label axis with A_3 evenly spaced categories. All series in a category
    /// share one position and are stacked through GeometryHelper2.acfm. Segments are buffered per
    /// category and passed to LayoutPoint only after every series has been processed. A Date label
    /// axis is handed to LayoutClusters with the baseline computed here.
    /// </summary>
    internal static void LayoutGroups(Canvas A_0, PageRenderer2 A_1, double A_2, int A_3) {
        SegmentCollection dataSource = A_1.Sheets();
        AxisScale3 axis = A_1.TopMargin();
        AxisScale3 labelInfo = A_1.LeftMargin();
        float baseline = 0f;
        // The baseline is GetHue plus the share of the axis range taken by Maximum or Minimum,
        // scaled by GetValue. For example, with Min -20, Max 80, GetValue 400 and Hue 10, the else
        // branch gives 10 + 0.2 * 400 = 90.
        if (A_1.TopMargin().__n2c624232cdd221771294dfbb()) {
            baseline = A_1.HeaderStyle().GetHue() + (float)System.Math.Abs(axis.Maximum() / (float)(axis.Maximum() - axis.Minimum())) * A_1.HeaderStyle().GetValue();
        }
        else {
            baseline = A_1.HeaderStyle().GetHue() + (float)System.Math.Abs(axis.Minimum() / (float)(axis.Maximum() - axis.Minimum())) * A_1.HeaderStyle().GetValue();
        }
        if (labelInfo.__n4e07408562bedb8b60ce05c1() == Orientation2.Date) {
            LayoutClusters(A_0, A_1, baseline, A_2);
            return;
        }
        System.Collections.ArrayList dotVector = new System.Collections.ArrayList();
        float dotSpacing = A_1.HeaderStyle().GetOpacity() / A_3;
        float labelSpacing = A_1.HeaderStyle().ComputeScaledValue(true, A_3, 1);
        float depth = A_1.HeaderStyle().ComputeAlphaRatio();
        float dotRadius = labelSpacing * A_1.PageWidth() / 100f;
        for (int index = 0; index < A_3; index++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            System.Collections.IList seriesCollection = dataSource.mzt();
            for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++) {
                DataSeries2 series = (DataSeries2)seriesCollection[seriesIndex];
                int seriesKey = series.aehv();
                // There is no per-series labelSpacing shift here, unlike LayoutSegments, so every
                // series in a category gets the same position and the bars stack.
                float position = dotSpacing * index + dotRadius / 2f;
                position = A_1.HeaderStyle().GetSaturation() - position;
                PointCollection points = series.aehh();
                int pointIndex = index;
                if (labelInfo.IsReversed()) {
                    pointIndex = A_3 - 1 - pointIndex;
                }
                DataPoint point = points.fxb(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                    continue;
                }
                double value = point.__n8527a891e224136950ff32ca();
                double previous;
                // acfm updates value by ref and supplies previous. When it returns false, the
                // point gets neither a segment nor a label entry.
                if (!GeometryHelper2.acfm(ref value, out previous, seriesCollection, seriesIndex, pointIndex, axis.Maximum(), axis.Minimum())) {
                    continue;
                }
                float length = (float)value / (float)(axis.Maximum() - axis.Minimum()) * A_1.HeaderStyle().GetValue();
                // offset and length use the same scale. With value 30, previous 50, range 100 and
                // GetValue 400, length is 120 and offset is 200, so start is baseline + 80, or
                // baseline - 80 with length -120 on a reversed axis.
                float offset = (float)previous / (float)(axis.Maximum() - axis.Minimum()) * A_1.HeaderStyle().GetValue();
                float start;
                if (axis.IsReversed()) {
                    start = baseline - (offset - length);
                    length = -length;
                }
                else {
                    start = baseline + (offset - length);
                }
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = position;
                segment[2] = start;
                segment[3] = length;
                segment[4] = previous;
                // InsertSegment receives value and the axis along with the segment, so the order
                // of segments in the list comes from it and not from series order.
                InsertSegment(value, segment, segments, axis);
                System.Drawing.PointF labelPoint = ComputeCenteredPoint(A_1, position, labelSpacing, depth, start, length);
                object[] entry = new object[3];
                entry[0] = seriesKey;
                entry[1] = pointIndex;
                entry[2] = labelPoint;
                dotVector.Add(entry);
            }
            // LayoutPoint runs only after the series loop, so every segment of the category has
            // been placed into the list before any is laid out.
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++) {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint segmentPoint = (DataPoint)segment[0];
                LayoutPoint(A_0, segmentPoint, A_1, (float)segment[1], labelSpacing, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        PlaceLabels(A_0, A_1, dotVector);
    }
    /// <summary>
    /// Handles the Date form of LayoutGroups. Category slots are derived as in LayoutSegments, from
    /// the collected sheet nodes and their truncated offsets, while values are stacked as in
    /// LayoutGroups. A_2 is the baseline computed by the caller.
    /// </summary>
    private static void LayoutClusters(Canvas A_0, PageRenderer2 A_1, float A_2, double A_3) {
        SegmentCollection dataSource = A_1.Sheets();
        AxisScale3 axis = A_1.TopMargin();
        AxisScale3 labelInfo = A_1.LeftMargin();
        System.Collections.ArrayList dotVector = new System.Collections.ArrayList();
        int firstCategory = (int)labelInfo.Maximum();
        int lastCategory = (int)labelInfo.Minimum();
        ScaleInfo baseUnit = labelInfo.__nd4735e3a265e16eee03f5971();
        int categoryCount = AxisGridPainter.CountMonthsBetween(baseUnit, firstCategory, lastCategory, A_1.IsPrintable()) + 1;
        float dotSpacing = A_1.HeaderStyle().GetOpacity() / categoryCount;
        // The series count is passed as 1 because stacked series share one slot per category
        // instead of dividing it.
        float labelSpacing = A_1.HeaderStyle().ComputeScaledValue(true, categoryCount, 1);
        float depth = A_1.HeaderStyle().ComputeAlphaRatio();
        float dotRadius = labelSpacing * A_1.PageWidth() / 100f;
        System.Collections.ArrayList categories = LayoutSolver.CollectNodes(A_1.Sheets().mzk(), A_1.IsPrintable());
        int categoryTotal = categories.Count;
        for (int index = 0; index < categoryTotal; index++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            int category = int.Parse(categories[index].ToString());
            category = AxisGridPainter.TruncateDate(baseUnit, category, A_1.IsPrintable());
            int categoryOffset = AxisGridPainter.CountMonthsBetween(baseUnit, category, (int)labelInfo.Minimum(), A_1.IsPrintable());
            float categoryStart = (float)(dotSpacing * categoryOffset);
            float position = categoryStart + dotRadius / 2f;
            // No labelSpacing is added back here, because the series loop does not step the
            // position per series.
            position = A_1.HeaderStyle().GetSaturation() - position;
            System.Collections.IList seriesCollection = dataSource.mzt();
            for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++) {
                DataSeries2 series = (DataSeries2)seriesCollection[seriesIndex];
                int seriesKey = series.aehv();
                PointCollection points = series.aehh();
                int pointIndex = index;
                if (labelInfo.IsReversed()) {
                    pointIndex = categoryTotal - 1 - pointIndex;
                }
                DataPoint point = points.fxb(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                    continue;
                }
                double value = point.__n8527a891e224136950ff32ca();
                double previous;
                if (!GeometryHelper2.acfm(ref value, out previous, seriesCollection, seriesIndex, pointIndex, axis.Maximum(), axis.Minimum())) {
                    continue;
                }
                float length = (float)value / (float)(axis.Maximum() - axis.Minimum()) * A_1.HeaderStyle().GetValue();
                float offset = (float)previous / (float)(axis.Maximum() - axis.Minimum()) * A_1.HeaderStyle().GetValue();
                float start;
                if (axis.IsReversed()) {
                    // A_2 stands in for the baseline that LayoutGroups computes, so both methods
                    // place stacked segments the same way.
                    start = A_2 - (offset - length);
                    length = -length;
                }
                else {
                    start = A_2 + (offset - length);
                }
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = position;
                segment[2] = start;
                segment[3] = length;
                segment[4] = previous;
                InsertSegment(value, segment, segments, axis);
                System.Drawing.PointF labelPoint = ComputeCenteredPoint(A_1, position, labelSpacing, depth, start, length);
                object[] entry = new object[3];
                entry[0] = seriesKey;
                entry[1] = pointIndex;
                entry[2] = labelPoint;
                dotVector.Add(entry);
            }
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++) {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint segmentPoint = (DataPoint)segment[0];
                LayoutPoint(A_0, segmentPoint, A_1, (float)segment[1], labelSpacing, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        PlaceLabels(A_0, A_1, dotVector);
    }
    /// <summary>
    /// Handles a percentage-stacked layout: each value is scaled against the total of all series at
    /// the same point index. The Date case goes to LayoutSeries instead. The call at the end passes
    /// an ArrayList, so it resolves to the other PlaceLabels overload and does not recurse.
    /// </summary>
    internal static void PlaceLabels(Canvas A_0, PageRenderer2 A_1, double A_2, int A_3) {
        SegmentCollection dataSource = A_1.Sheets();
        AxisScale3 axis = A_1.TopMargin();
        AxisScale3 labelInfo = A_1.LeftMargin();
        float baseline = 0f;
        if (A_1.TopMargin().__n2c624232cdd221771294dfbb()) {
            baseline = A_1.HeaderStyle().GetHue() + (float)System.Math.Abs(axis.Maximum() / (float)(axis.Maximum() - axis.Minimum())) * A_1.HeaderStyle().GetValue();
        }
        else {
            baseline = A_1.HeaderStyle().GetHue() + (float)System.Math.Abs(axis.Minimum() / (float)(axis.Maximum() - axis.Minimum())) * A_1.HeaderStyle().GetValue();
        }
        if (labelInfo.__n4e07408562bedb8b60ce05c1() == Orientation2.Date) {
            LayoutSeries(A_0, A_1, baseline, A_2);
            return;
        }
        System.Collections.ArrayList dotVector = new System.Collections.ArrayList();
        float dotSpacing = A_1.HeaderStyle().GetOpacity() / A_3;
        float labelSpacing = A_1.HeaderStyle().ComputeScaledValue(true, A_3, 1);
        float depth = A_1.HeaderStyle().ComputeAlphaRatio();
        float dotRadius = labelSpacing * A_1.PageWidth() / 100f;
        for (int index = 0; index < A_3; index++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            System.Collections.IList seriesCollection = dataSource.mzt();
            for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++) {
                DataSeries2 series = (DataSeries2)seriesCollection[seriesIndex];
                int seriesKey = series.aehv();
                float position = dotSpacing * index + dotRadius / 2f;
                position = A_1.HeaderStyle().GetSaturation() - position;
                PointCollection points = series.aehh();
                int pointIndex = index;
                if (labelInfo.IsReversed()) {
                    pointIndex = A_3 - 1 - pointIndex;
                }
                DataPoint point = points.fxb(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                    continue;
                }
                double total = GeometryHelper2.acfm(seriesCollection, pointIndex);
                if (total == 0d) {
                    continue;
                }
                double value = point.__n8527a891e224136950ff32ca();
                double previous = value;
                // This acfm overload receives the axis and the total instead of the axis bounds.
                // Returning false skips the point as in the other stacked layouts.
                if (!GeometryHelper2.acfm(ref value, out previous, seriesCollection, seriesIndex, pointIndex, axis, total)) {
                    continue;
                }
                // The value is first turned into a percentage of the total and then scaled by the
                // axis range. For example, value 30 of total 120 is 25; with range 100 and
                // GetValue 400, the length is 100.
                float length = (float)value * 100f / (float)total / (float)(axis.Maximum() - axis.Minimum()) * A_1.HeaderStyle().GetValue();
                float offset = (float)previous * 100f / (float)total / (float)(axis.Maximum() - axis.Minimum()) * A_1.HeaderStyle().GetValue();
                float start;
                if (axis.IsReversed()) {
                    start = baseline - (offset - length);
                    length = -length;
                }
                else {
                    // start = baseline + (offset - length), so the segment is placed relative to
                    // the percentage below it.
                    start = baseline + (offset - length);
                }
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = position;
                segment[2] = start;
                segment[3] = length;
                segment[4] = previous;
                InsertSegment(value, segment, segments, axis);
                System.Drawing.PointF labelPoint = ComputeCenteredPoint(A_1, position, labelSpacing, depth, start, length);
                object[] entry = new object[3];
                entry[0] = seriesKey;
                entry[1] = pointIndex;
                entry[2] = labelPoint;
                dotVector.Add(entry);
            }
            // Deferred drawing follows InsertSegment's order, as in LayoutGroups.
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++) {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint segmentPoint = (DataPoint)segment[0];
                LayoutPoint(A_0, segmentPoint, A_1, (float)segment[1], labelSpacing, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        // All label entries for every category are placed once, after all segments have been laid
        // out.
        PlaceLabels(A_0, A_1, dotVector);
    }
}
