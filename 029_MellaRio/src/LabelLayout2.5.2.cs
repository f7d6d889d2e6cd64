internal partial struct LabelLayout2 {
    /// <summary>
    /// Builds the label rectangles for one percent-stacked bar series with horizontal bars. For
    /// each category it finds the bar's slot, stacks the segment after earlier series, clips it to
    /// bounds and sets any error-bar extent. It returns object[4] entries of {series number, point
    /// index, rect, labelOnRight}. DrawConnector is also called for each category, with
    /// connectorState carried across calls.
    /// </summary>
    private static System.Collections.ArrayList CollectLabelRects(Canvas context, SheetPreview chart, DataPoint series, System.Drawing.Rectangle bounds, float originX) {
        AxisKind axisKind = series.GetAxisKind();
        TokenKind chartType = TokenKind.PercentStackedBar;
        RowCollection rows = chart.GetRowCollection();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int groupCount;
        System.Collections.ArrayList categories;
        // The series' axis decides which category axis, value axis, group count and category list
        // are used. Primary pairs the row header bar with the horizontal scroll; secondary pairs
        // the column header bar with the vertical scroll.
        if (axisKind == AxisKind.Primary) {
            categoryAxis = chart.GetRowHeaderBar();
            valueAxis = chart.GetHorizontalScroll();
            groupCount = rows.CountGroups(AxisKind.Primary, chartType);
            categories = LayoutEngine.CollectDescendants(chart.GetRowCollection().GetPrimaryCategories(), chart.ShowHeaders());
        } else {
            categoryAxis = chart.GetColumnHeaderBar();
            valueAxis = chart.GetVerticalScroll();
            groupCount = rows.CountGroups(AxisKind.Secondary, chartType);
            categories = LayoutEngine.CollectDescendants(chart.GetRowCollection().GetSecondaryCategories(), chart.ShowHeaders());
        }
        // Overlap and gap width are stored as percentages; dividing by 100 turns them into
        // fractions of one bar height.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int categoryCount = categories.Count;
        ValueScale scale = categoryAxis.GetScale();
        int axisMin = (int)categoryAxis.GetMinimum();
        int axisMax = (int)categoryAxis.GetMaximum();
        int slotCount;
        // When categories sit between tick marks, or the chart is ready, the slot count is the
        // distance plus one. Otherwise it is the distance itself, raised to 1 when zero so the
        // division below never divides by zero. If GetDistance returns 4, this gives 5 slots in
        // the first case and 4 in the second.
        if (categoryAxis.IsBetweenCategories() || chart.IsReady()) {
            slotCount = NumberFormatter5.GetDistance(scale, axisMax, axisMin, chart.ShowHeaders()) + 1;
        } else {
            slotCount = NumberFormatter5.GetDistance(scale, axisMax, axisMin, chart.ShowHeaders());
            if (slotCount == 0) {
                slotCount = 1;
            }
        }
        double slotHeight = (double)bounds.Height / (double)slotCount;
        System.Collections.ArrayList connectorState = new System.Collections.ArrayList();
        for (int index = 0; index < categoryCount; index++) {
            DrawingElement point = series.GetPoints().GetPoint(index);
            // A slot holds groupCount bars, each overlapping the next by overlap, plus one gap of
            // gapWidth bars. With slotHeight 100, groupCount 2, overlap 0 and gapWidth 1.5,
            // barHeight is 100/3.5 ≈ 28.6. With overlap 0.5 it becomes 100/3 ≈ 33.3.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each category is read back from its string form, so a category that is not an
            // integer string makes int.Parse throw.
            int category = int.Parse(categories[index].ToString());
            category = NumberFormatter5.Normalize(scale, category, chart.ShowHeaders());
            int slot = NumberFormatter5.GetDistance(scale, category, axisMin, chart.ShowHeaders());
            float slotOffset = (float)(slotHeight * slot);
            // When bars are centred on tick marks, the slot is moved back by half a slot so the
            // bar straddles its tick instead of starting at it.
            if (!categoryAxis.IsBetweenCategories() && !chart.IsReady()) {
                slotOffset -= (float)(slotHeight / 2d);
            }
            float top;
            // Unreversed axes count slots upward from the bottom edge, so top is the bottom minus
            // the offset, the bar height and half a gap. Reversed axes count down from bounds.Y.
            if (!categoryAxis.IsReversed()) {
                top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
            } else {
                top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
            }
            System.Collections.IList seriesList = rows.GetSeries(axisKind, new TokenKind[] { chartType });
            int seriesIndex = rows.IndexOfSeries(series, axisKind, new TokenKind[] { chartType });
            // A series not found among the percent-stacked series on its axis yields an empty
            // list. The lookup does not depend on the category, so this happens on the first pass,
            // before anything is drawn.
            if (seriesIndex == -1) {
                return new System.Collections.ArrayList();
            }
            int seriesNumber = series.GetIndex();
            // Each earlier series in the group moves the bar by one bar height less the overlapped
            // part. The move is upward on a normal axis and downward on a reversed one.
            if (!categoryAxis.IsReversed()) {
                top -= seriesIndex * (barHeight - overlapHeight);
            } else {
                top += seriesIndex * (barHeight - overlapHeight);
            }
            System.Collections.ArrayList connectorRects = new System.Collections.ArrayList();
            if (point != null) {
                double value = point.GetValue();
                double stackedValue = value;
                double total = 0d;
                // stackedValue becomes the far edge of this segment in value units. Positive
                // values add only earlier positive values, and negative values add only earlier
                // values that are zero or below, so the two signs build separate stacks from the
                // origin.
                if (value >= 0d) {
                    for (int i = 0; i < seriesIndex; i++) {
                        DrawingElement previous = ((DataPoint)seriesList[i]).GetPoints().GetPoint(index);
                        if (previous != null) {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d) {
                                stackedValue += previousValue;
                            }
                        }
                    }
                } else {
                    for (int i = 0; i < seriesIndex; i++) {
                        DrawingElement previous = ((DataPoint)seriesList[i]).GetPoints().GetPoint(index);
                        if (previous != null) {
                            double previousValue = previous.GetValue();
                            if (previousValue <= 0d) {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }
                // The total is the sum of absolute values of every series at this category, so
                // each segment is a share of 100 percent.
                for (int i = 0; i < seriesList.Count; i++) {
                    DrawingElement item = ((DataPoint)seriesList[i]).GetPoints().GetPoint(index);
                    if (item != null) {
                        double itemValue = item.GetValue();
                        total += System.Math.Abs(itemValue);
                    }
                }
                // A category whose values are all zero or missing is skipped entirely, including
                // its DrawConnector call.
                if (total == 0d) {
                    continue;
                }
                // Width is the value's percentage of the total, mapped through the value axis
                // range onto the plot width. For value 30, total 120, axis range 100 and width
                // 400: 30·100/120 = 25, then 25/100·400 = 100 px. With stackedValue 50, the
                // far-edge offset is 50·100/120/100·400 ≈ 166.7 px.
                float width = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                float left = (float)System.Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                bool isEmptyBar = false;
                if (width == 0f) {
                    isEmptyBar = true;
                }
                BarSeries errorBars = series.GetErrorBars();
                System.Drawing.PointF anchor = new System.Drawing.PointF(originX, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusWidth = 0f;
                float minusWidth = 0f;
                // Custom error amounts are taken per point and fall back to 0 past the end of
                // either list. Fixed uses the amount for both directions, and Percentage uses that
                // percent of |value|. Any other kind leaves both at 0. The amounts are then turned
                // into percent of total and into pixels, as the bar width was.
                if (errorBars != null) {
                    switch (errorBars.GetValueType()) {
                    case SeriesKind.Custom:
                        if (errorBars.GetPlusValues().Count > index) {
                            plus = errorBars.ToValue(errorBars.GetPlusValues()[index]);
                        } else {
                            plus = 0d;
                        }
                        if (errorBars.GetMinusValues().Count > index) {
                            minus = errorBars.ToValue(errorBars.GetMinusValues()[index]);
                        } else {
                            minus = 0d;
                        }
                        break;
                    case SeriesKind.Fixed:
                        plus = errorBars.GetAmount();
                        minus = plus;
                        break;
                    case SeriesKind.Percentage:
                        plus = errorBars.GetAmount() * System.Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                    }
                    minus = minus * 100d / total;
                    plus = plus * 100d / total;
                    plusWidth = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    minusWidth = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    // The error-bar anchor moves from the origin to the far edge of the segment.
                    // The direction flips with the value's sign and with a reversed value axis.
                    if (valueAxis.IsReversed()) {
                        if (value < 0d) {
                            anchor.X += left;
                        } else {
                            anchor.X -= left;
                        }
                    } else {
                        if (value < 0d) {
                            anchor.X -= left;
                        } else {
                            anchor.X += left;
                        }
                    }
                    errorBars.SetExtent(anchor, plusWidth, minusWidth);
                }
                // left so far holds the distance from the origin to the segment's far edge. This
                // turns it into the rectangle's left x. For a positive value on a normal axis the
                // far edge is the right edge, so originX+left-width is the left edge.
                if (valueAxis.IsReversed()) {
                    if (value >= 0d) {
                        left = originX - left;
                    } else {
                        left = originX + left - width;
                    }
                } else {
                    if (value >= 0d) {
                        left = originX + left - width;
                    } else {
                        left = originX - left;
                    }
                }
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left, top, width, barHeight);
                // Vertical clipping cuts off anything above bounds. A bottom overrun is trimmed
                // only when it is more than 1 pixel past the bottom edge.
                if (rect.Y < bounds.Y) {
                    rect.Height -= bounds.Y - rect.Y;
                    rect.Y = (float)bounds.Y;
                }
                if (rect.Bottom > bounds.Bottom + 1) {
                    rect.Height -= rect.Bottom - bounds.Bottom;
                }
                // Bars that lie wholly outside bounds horizontally give neither an entry nor a
                // connector; bars that overlap are clipped to the bounds.
                if (rect.Right >= bounds.X && rect.Left <= bounds.Right) {
                    if (rect.X < bounds.X) {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = (float)bounds.X;
                    }
                    if (rect.Right > bounds.Right) {
                        rect.Width -= rect.Right - bounds.Right;
                    }
                    // A bar is kept only if clipping leaves roughly a third of its height. For
                    // barHeight 31 the limit is 30/3 = 10, so the clipped height must be at least
                    // 9.
                    if (rect.Height + 1f >= (barHeight - 1f) / 3f) {
                        if (!isEmptyBar) {
                            ApplyBorderInset(context, point, rect, originX, valueAxis);
                        }
                        bool labelOnRight;
                        // The label goes left when the bar's centre is left of the origin.
                        // Otherwise it goes right for any non-zero value. A zero value goes right
                        // unless the value axis is reversed.
                        if (rect.X + rect.Width / 2f < originX) {
                            labelOnRight = false;
                        } else if (value != 0d) {
                            labelOnRight = true;
                        } else {
                            labelOnRight = !valueAxis.IsReversed();
                        }
                        object[] entry = new object[4];
                        entry[0] = seriesNumber;
                        entry[1] = index;
                        entry[2] = rect;
                        entry[3] = labelOnRight;
                        // Zero-width bars give no label entry, but they still feed the connector
                        // list below.
                        if (!isEmptyBar) {
                            result.Add(entry);
                        }
                        // The connector list is a flat sequence of rectangle and side pairs for
                        // this category, handed to DrawConnector together with the state shared
                        // across categories.
                        if (series.HasSeriesLines()) {
                            connectorRects.Add(rect);
                            connectorRects.Add(labelOnRight);
                        }
                    }
                }
            }
            DrawConnector(context, series, ref connectorState, connectorRects);
        }
        return result;
    }
    /// <summary>
    /// Places value labels for horizontal bars laid side by side within each category slot. A
    /// vertical category axis hands the whole job to PlaceStackedLabels. Otherwise each series in
    /// each slot is drawn, and its label point is saved as object[3] {series number, point index,
    /// point} for one DrawLabels call at the end.
    /// </summary>
    internal static void PlaceLabelsInColumns(Canvas context, SheetPreview chart, float depth, double baseValue, int slotCount) {
        RowCollection rows = chart.GetRowCollection();
        int seriesCount = rows.Count;
        AxisRange valueAxis = chart.GetHorizontalScroll();
        AxisRange categoryAxis = chart.GetRowHeaderBar();
        if (categoryAxis.GetOrientation() == Orientation.Vertical) {
            PlaceStackedLabels(context, chart, depth, baseValue);
            return;
        }
        System.Collections.ArrayList entries = new System.Collections.ArrayList();
        float slotHeight = chart.GetHeaderStyles().GetSpan() / slotCount;
        float barHeight = chart.GetHeaderStyles().GetBarThickness(true, slotCount, seriesCount);
        float barDepth = chart.GetHeaderStyles().GetDepth();
        // The gap is FrozenRow() taken as a percentage of the bar height; half of it is left below
        // the first bar in each slot.
        float gap = barHeight * chart.FrozenRow() / 100f;
        for (int slot = 0; slot < slotCount; slot++) {
            System.Collections.ArrayList seriesList = rows.GetAllSeries();
            // On a reversed category axis both the series order and the point index are mirrored.
            // With 5 slots, slot 0 reads point 4.
            if (categoryAxis.IsReversed()) {
                seriesList.Reverse();
            }
            for (int index = 0; index < seriesList.Count; index++) {
                DataPoint series = (DataPoint)seriesList[index];
                int seriesNumber = series.GetIndex();
                float shift = index * barHeight;
                // y is measured up from the plot bottom as the slot offset, half the gap and one
                // bar height per earlier series. It is then turned into a screen coordinate by
                // subtracting from GetBottom.
                float y = slotHeight * slot + gap / 2f + shift;
                y = chart.GetHeaderStyles().GetBottom() - y;
                PointList points = series.GetPoints();
                int pointIndex = slot;
                if (categoryAxis.IsReversed()) {
                    pointIndex = slotCount - 1 - pointIndex;
                }
                DrawingElement point = points.GetPoint(pointIndex);
                // Missing or empty points are neither drawn nor labelled, but they still keep
                // their position in the slot.
                if (point == null || point.IsEmpty()) {
                    continue;
                }
                double transformed = valueAxis.TransformValue(point.GetValue());
                // Bar length is the transformed value's distance from baseValue as a share of the
                // axis range, times the plot width. Transformed 40, base 0, range 100 and width
                // 500 give 200. A reversed value axis flips the sign.
                float length = (float)(transformed - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetHeaderStyles().GetPlotWidth();
                if (valueAxis.IsReversed()) {
                    length = -length;
                }
                // Each bar is drawn before its label point is worked out. All labels are drawn
                // together after the loops, so they stay on top of every bar.
                DrawSeries(context, point, chart, y, barHeight, barDepth, depth, length, double.NaN);
                System.Drawing.PointF labelPoint = ComputeLabelPoint(chart, y, barHeight, barDepth, depth, length);
                object[] entry = new object[3];
                entry[0] = seriesNumber;
                entry[1] = pointIndex;
                entry[2] = labelPoint;
                entries.Add(entry);
            }
        }
        DrawLabels(context, chart, entries);
    }
    /// <summary>
    /// Places labels for bars stacked one above another within each category. The slot comes from
    /// the category value rather than its position. y steps down one bar height per series, and
    /// entries are gathered for a single DrawLabels call.
    /// </summary>
    private static void PlaceStackedLabels(Canvas context, SheetPreview chart, float depth, double baseValue) {
        RowCollection rows = chart.GetRowCollection();
        BoundsInfo plot = chart.GetHeaderStyles();
        int seriesCount = rows.Count;
        AxisRange valueAxis = chart.GetHorizontalScroll();
        AxisRange categoryAxis = chart.GetRowHeaderBar();
        System.Collections.ArrayList entries = new System.Collections.ArrayList();
        int axisMax = (int)categoryAxis.GetMaximum();
        int axisMin = (int)categoryAxis.GetMinimum();
        ValueScale scale = categoryAxis.GetScale();
        // Here the slot count is always the distance plus one, whatever the category axis setting.
        int slotCount = NumberFormatter5.GetDistance(scale, axisMax, axisMin, chart.ShowHeaders()) + 1;
        float slotHeight = plot.GetSpan() / slotCount;
        float barHeight = chart.GetHeaderStyles().GetBarThickness(true, slotCount, seriesCount);
        float barDepth = chart.GetHeaderStyles().GetDepth();
        float gap = barHeight * chart.FrozenRow() / 100f;
        System.Collections.ArrayList categories = LayoutEngine.CollectDescendants(chart.GetRowCollection().GetPrimaryCategories(), chart.ShowHeaders());
        int categoryCount = categories.Count;
        for (int index = 0; index < categoryCount; index++) {
            int category = int.Parse(categories[index].ToString());
            category = NumberFormatter5.Normalize(scale, category, chart.ShowHeaders());
            int slot = NumberFormatter5.GetDistance(scale, category, (int)categoryAxis.GetMinimum(), chart.ShowHeaders());
            float slotOffset = (float)(slotHeight * slot);
            float y = slotOffset + gap / 2f;
            // Adding barHeight here is undone by the first subtraction in the inner loop. The
            // first series therefore sits at GetBottom minus the slot offset and half the gap.
            y = chart.GetHeaderStyles().GetBottom() - y + barHeight;
            System.Collections.ArrayList seriesList = rows.GetAllSeries();
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++) {
                DataPoint series = (DataPoint)seriesList[seriesPosition];
                int seriesNumber = series.GetIndex();
                float step = barHeight;
                // y moves before the empty-point check, so a missing point still takes up its bar
                // position and later series do not shift into it.
                y -= step;
                PointList points = series.GetPoints();
                int pointIndex = index;
                // Only the point index is mirrored here, by category count, and the series order
                // stays as it is.
                if (categoryAxis.IsReversed()) {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DrawingElement point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty()) {
                    continue;
                }
                double transformed = valueAxis.TransformValue(point.GetValue());
                float length = (float)(transformed - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetHeaderStyles().GetPlotWidth();
                if (valueAxis.IsReversed()) {
                    length = -length;
                }
                DrawSeries(context, point, chart, y, barHeight, barDepth, depth, length, double.NaN);
                System.Drawing.PointF labelPoint = ComputeLabelPoint(chart, y, barHeight, barDepth, depth, length);
                object[] entry = new object[3];
                entry[0] = seriesNumber;
                entry[1] = pointIndex;
                entry[2] = labelPoint;
                entries.Add(entry);
            }
        }
        DrawLabels(context, chart, entries);
    }
}
