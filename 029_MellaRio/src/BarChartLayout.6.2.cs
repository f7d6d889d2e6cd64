/*
 * Lays out horizontal bars inside a plot rectangle and places their data labels. LayoutRects
 * handles one series over date-based categories. It splits the plot height into slots using the
 * unit difference between the category-axis bounds. Each value is stacked after earlier same-sign
 * series and sized as a share of its category's absolute total. It then draws error bars and the
 * bar cell, and clips the bar to the plot. LayoutBands and LayoutAxis each collect a {color index,
 * point index, position} triple per point, then pass them all to DrawLabels; LayoutBands hands
 * date category axes to LayoutAxis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    #region Methods
    /// <summary>
    /// Returns one object[4] {color index, category index, clipped RectangleF, isPositive} per
    /// drawn non-empty point. If the series is not found among the bar series on its axis, it
    /// returns whatever was gathered so far.
    /// </summary>
    private static ArrayList LayoutRects(Canvas context, ChartData chartData, DataSeries3 dual, Rectangle rect, float left)
    {
        AxisKind axisKind = dual.GetAxisKind();
        TokenKind5 chartKind = TokenKind5.Bar;
        SeriesCollection seriesCollection = chartData.GetPictures();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        int seriesCount;
        ArrayList categories;
        // Any axis kind other than Primary takes the left/bottom sections and the secondary
        // categories.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chartData.GetLeftSection();
            valueAxis = chartData.GetBottomSection();
            seriesCount = seriesCollection.CountSeries(AxisKind.Secondary, chartKind);
            categories = ListHelper.ToCategoryList((IList)chartData.GetPictures().GetSecondaryCategories(), chartData.GetIsLocked());
        }
        else
        {
            categoryAxis = chartData.GetTopSection();
            valueAxis = chartData.GetRightSection();
            seriesCount = seriesCollection.CountSeries(AxisKind.Primary, chartKind);
            categories = ListHelper.ToCategoryList((IList)chartData.GetPictures().GetPrimaryCategories(), chartData.GetIsLocked());
        }

        valueAxis.GetMinimum();
        valueAxis.GetMaximum();
        // Overlap and gap width are percentages, so 50 becomes 0.5.
        float overlap = dual.GetOverlap() / 100f;
        float gapWidth = dual.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo scale = categoryAxis.GetScaleInfo();
        int minCategory = (int)categoryAxis.GetMinimum();
        int maxCategory = (int)categoryAxis.GetMaximum();

        int slotCount;
        // Between-tick or auto-scaled axes get one slot per unit counting both ends, so a unit
        // difference of 9 gives 10 slots. Otherwise the bounds sit on tick marks and give 9 slots,
        // and a zero difference is raised to 1 so the division below has a nonzero divisor.
        if (categoryAxis.IsBetweenTicks() || chartData.GetIsAutoScale())
        {
            slotCount = LabelRenderer2.DiffDatesByUnit(scale, maxCategory, minCategory, chartData.GetIsLocked()) + 1;
        }
        else
        {
            slotCount = LabelRenderer2.DiffDatesByUnit(scale, maxCategory, minCategory, chartData.GetIsLocked());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)rect.Height / (double)slotCount;
        ArrayList labelRects = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint3 point = dual.GetPoints().GetItem(index);
            // A slot holds seriesCount bars overlapped by a fraction of a bar, plus a gap of
            // gapWidth bars. With 3 series, overlap 0 and gap 1.5, a 90-pixel slot gives 90 / 4.5
            // = 20-pixel bars.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Category text must parse as an integer, or int.Parse throws. The value is then
            // snapped to the start of its period, so it measures whole units from the axis
            // minimum.
            int category = int.Parse(categories[index].ToString());
            category = LabelRenderer2.GetPeriodStart(scale, category, chartData.GetIsLocked());
            int offset = LabelRenderer2.DiffDatesByUnit(scale, category, minCategory, chartData.GetIsLocked());
            float slotOffset = (float)(slotHeight * offset);
            // On tick-mark axes the bar group is centered on the tick, so it moves back half a
            // slot.
            if (!categoryAxis.IsBetweenTicks() && !chartData.GetIsAutoScale())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // On a normal axis the first category sits at the bottom, so top is measured upward
            // from the rect bottom with half the gap below the group.
            if (!categoryAxis.IsReversed())
            {
                top = rect.Y + rect.Height - barHeight - slotOffset - gapHeight / 2f;
            }
            else
            {
                top = (float)(rect.Y + slotOffset + gapHeight / 2f);
            }

            IList seriesList = seriesCollection.GetSeries(axisKind, new TokenKind5[] { chartKind });
            // The series position among same-axis bar series picks its bar within the slot.
            int seriesIndex = seriesCollection.IndexOfSeries(dual, axisKind, new TokenKind5[] { chartKind });
            if (seriesIndex == -1)
            {
                return result;
            }

            int colorIndex = dual.GetIndex();
            // Each later series steps one bar height less the overlap away from the first bar,
            // upward or downward depending on axis direction.
            if (!categoryAxis.IsReversed())
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }

            ArrayList seriesRects = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stacked = value;
                double total = 0d;
                // stacked becomes this bar's outer end: the value plus earlier series' same-sign
                // values at this category. A zero value takes the positive path, while negative
                // stacks add earlier values that are zero or below.
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint3 previous = ((DataSeries3)seriesList[k]).GetPoints().GetItem(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint3 previous = ((DataSeries3)seriesList[k]).GetPoints().GetItem(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue <= 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values across all bar series at this category,
                // including this one; null points are ignored.
                for (int k = 0; k < seriesList.Count; k++)
                {
                    DataPoint3 item = ((DataSeries3)seriesList[k]).GetPoints().GetItem(index);
                    if (item != null)
                    {
                        double itemValue = item.GetValue();
                        total += Math.Abs(itemValue);
                    }
                }

                float barWidth = 0f;
                float barStart = 0f;
                // Lengths are percentages of the total mapped over the value-axis range. With
                // values 30 and 70 and an axis of 0 to 100, the second bar is 0.7 of rect.Width
                // wide and its stacked end is at 1.0. A zero total leaves both at 0.
                if (total != 0d)
                {
                    barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * rect.Width;
                    barStart = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * rect.Width;
                }

                // A zero-width bar is not painted but can still be recorded below.
                bool isEmptyBar = false;
                if (barWidth == 0f)
                {
                    isEmptyBar = true;
                }

                BarRenderer errorBars = dual.GetErrorBars();
                PointF labelPoint = new PointF(left, top + barHeight / 2f);
                double max = 0d;
                double min = 0d;
                float plusWidth = 0f;
                float minusWidth = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        case LabelPosition.Custom:
                            // Custom plus and minus lists are indexed by category; a missing entry
                            // counts as 0.
                            if (errorBars.GetPlusValues().Count > index)
                            {
                                max = errorBars.ParseValue(errorBars.GetPlusValues()[index]);
                            }
                            else
                            {
                                max = 0d;
                            }
                            if (errorBars.GetMinusValues().Count > index)
                            {
                                min = errorBars.ParseValue(errorBars.GetMinusValues()[index]);
                            }
                            else
                            {
                                min = 0d;
                            }
                            break;
                        case LabelPosition.Fixed:
                            max = errorBars.GetAmount();
                            min = max;
                            break;
                        case LabelPosition.Percentage:
                            // A percentage error is taken of the bar's own absolute value.
                            max = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            min = max;
                            break;
                    }

                    // Error amounts get the same percent-of-total scaling as the bars, so they
                    // match the stacked lengths.
                    min = total != 0d ? min * 100d / total : 0d;
                    max = total != 0d ? max * 100d / total : 0d;
                    plusWidth = (float)max / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * rect.Width;
                    minusWidth = (float)min / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * rect.Width;
                    // barStart still holds the stacked length here, so the error bar is anchored
                    // at the bar's outer end. Its direction is mirrored for a negative value or a
                    // reversed axis.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            labelPoint.X += barStart;
                        }
                        else
                        {
                            labelPoint.X -= barStart;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            labelPoint.X -= barStart;
                        }
                        else
                        {
                            labelPoint.X += barStart;
                        }
                    }
                    errorBars.Draw(labelPoint, plusWidth, minusWidth);
                }

                // This turns the stacked length into the bar's left edge. For a normal axis and a
                // positive value, with left 50, a stacked length of 100 and a width of 70, the bar
                // spans 80 to 150 and ends at its stacked end.
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        barStart = left - barStart;
                    }
                    else
                    {
                        barStart = left + barStart - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        barStart = left + barStart - barWidth;
                    }
                    else
                    {
                        barStart = left - barStart;
                    }
                }

                RectangleF barRect = new RectangleF(barStart, top, barWidth, barHeight);
                // The bar is clipped vertically to the plot, with a 1-pixel tolerance at the
                // bottom.
                if (barRect.Y < rect.Y)
                {
                    barRect.Height -= rect.Y - barRect.Y;
                    barRect.Y = (float)rect.Y;
                }
                if (barRect.Bottom > rect.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - rect.Bottom;
                }

                // Bars lying wholly outside the plot horizontally are skipped; the others have
                // their width clipped.
                if (barRect.Right >= rect.X && barRect.Left <= rect.Right)
                {
                    if (barRect.X < rect.X)
                    {
                        barRect.Width -= rect.X - barRect.X;
                        barRect.X = (float)rect.X;
                    }
                    if (barRect.Right > rect.Right)
                    {
                        barRect.Width -= barRect.Right - rect.Right;
                    }

                    // Bars cut by vertical clipping to below about a third of their height are
                    // dropped. A 30-pixel bar must keep at least 8.67 pixels, since height + 1
                    // must be at least 29 / 3.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmptyBar)
                        {
                            PaintItemCell(context, point, barRect, chartData.GetPalette(dual.GetPaletteKind()).GetColor(colorIndex), left, valueAxis);
                        }

                        object[] item = new object[4];
                        bool isPositive;
                        // A bar centered left of the baseline counts as negative. A zero value
                        // counts as positive unless the value axis is reversed.
                        if (barRect.X + barRect.Width / 2f < left)
                        {
                            isPositive = false;
                        }
                        else if (value != 0d)
                        {
                            isPositive = true;
                        }
                        else if (!valueAxis.IsReversed())
                        {
                            isPositive = true;
                        }
                        else
                        {
                            isPositive = false;
                        }

                        item[0] = colorIndex;
                        item[1] = index;
                        item[2] = barRect;
                        item[3] = isPositive;
                        // Empty points are still painted but are left out of the returned list.
                        if (!point.IsEmpty())
                        {
                            result.Add(item);
                        }
                        // seriesRects alternates rectangle and isPositive entries, and only for
                        // visible series.
                        if (dual.GetIsVisible())
                        {
                            seriesRects.Add(barRect);
                            seriesRects.Add(isPositive);
                        }
                    }
                }
            }

            // Runs once for every category, so a null point passes an empty list.
            MergeLabelRects(context, dual, ref labelRects, seriesRects);
        }

        return result;
    }

    /// <summary>
    /// Positions data labels for every series in every category using the header's band geometry; a
    /// date category axis is routed to LayoutAxis instead.
    /// </summary>
    internal static void LayoutBands(Canvas context, ChartData chartData, float left, double baseValue, int categoryCount)
    {
        SeriesCollection seriesCollection = chartData.GetPictures();
        int seriesCount = seriesCollection.Count;
        AxisScale2 valueAxis = chartData.GetRightSection();
        AxisScale2 categoryAxis = chartData.GetTopSection();
        if (categoryAxis.GetCategoryType() == Orientation2.Date)
        {
            LayoutAxis(context, chartData, left, baseValue);
            return;
        }

        ArrayList labels = new ArrayList();
        // With a category length of 400 and 4 categories, each band is 100 high.
        float bandHeight = chartData.GetHeader().GetCategoryLength() / categoryCount;
        float barThickness = chartData.GetHeader().GetBarThickness(true, categoryCount, seriesCount);
        float barSpacing = chartData.GetHeader().GetBarSpacing();
        float zoomedThickness = barThickness * chartData.GetZoom() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList allSeries = seriesCollection.GetAllSeries();
            for (int index = 0; index < allSeries.Count; index++)
            {
                DataSeries3 series = (DataSeries3)allSeries[index];
                int colorIndex = series.GetIndex();
                // The offset uses the series' position in the list, so series whose points are
                // skipped still keep their place.
                float offset = index * barThickness;
                float top = bandHeight * category + zoomedThickness / 2f + offset;
                // top is measured upward from the plot bottom. With a 20-pixel thickness and zoom
                // 100, category 1, series 2 is 100 + 10 + 40 = 150 up, so with a plot bottom of
                // 500 it sits at 350.
                top = chartData.GetHeader().GetPlotBottom() - top;
                SeriesCollection2 points = series.GetPoints();
                int pointIndex = category;
                // On a reversed category axis the last point is drawn in the first band.
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint3 point = points.GetItem(pointIndex);
                if (point == null || point.IsEmpty() || point.IsMissing())
                {
                    continue;
                }

                // The value is mapped into axis space before being measured from baseValue. The
                // signed length is negated on a reversed axis, so negative bars extend the other
                // way.
                double value = valueAxis.TransformValue(point.GetValue());
                float length = (float)(value - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chartData.GetHeader().GetValueLength();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }

                LayoutLabels(context, point, chartData, top, barThickness, barSpacing, left, length, double.NaN);
                PointF position = ComputeLabelPosition(chartData, top, barThickness, barSpacing, left, length);
                object[] label = new object[3];
                label[0] = colorIndex;
                label[1] = pointIndex;
                label[2] = position;
                labels.Add(label);
            }
        }

        DrawLabels(context, chartData, labels);
    }

    /// <summary>
    /// Date-axis version of LayoutBands: bands sit at each category's date offset from the axis
    /// minimum, and the series stack upward within a band.
    /// </summary>
    private static void LayoutAxis(Canvas context, ChartData chartData, float left, double baseValue)
    {
        SeriesCollection seriesCollection = chartData.GetPictures();
        AxisScale header = chartData.GetHeader();
        int seriesCount = seriesCollection.Count;
        AxisScale2 valueAxis = chartData.GetRightSection();
        AxisScale2 categoryAxis = chartData.GetTopSection();
        ArrayList labels = new ArrayList();
        int maxCategory = (int)categoryAxis.GetMaximum();
        int minCategory = (int)categoryAxis.GetMinimum();
        ScaleInfo scale = categoryAxis.GetScaleInfo();
        // Slots here always count both ends of the date range.
        int slotCount = LabelRenderer2.DiffDatesByUnit(scale, maxCategory, minCategory, chartData.GetIsLocked()) + 1;
        float slotHeight = header.GetCategoryLength() / slotCount;
        float barThickness = chartData.GetHeader().GetBarThickness(true, slotCount, seriesCount);
        float barSpacing = chartData.GetHeader().GetBarSpacing();
        float zoomedThickness = barThickness * chartData.GetZoom() / 100f;
        ArrayList categories = ListHelper.ToCategoryList((IList)chartData.GetPictures().GetPrimaryCategories(), chartData.GetIsLocked());
        int categoryCount = categories.Count;
        float top = 0f;
        for (int index = 0; index < categoryCount; index++)
        {
            int category = int.Parse(categories[index].ToString());
            category = LabelRenderer2.GetPeriodStart(scale, category, chartData.GetIsLocked());
            int offset = LabelRenderer2.DiffDatesByUnit(scale, category, (int)categoryAxis.GetMinimum(), chartData.GetIsLocked());
            float slotOffset = (float)(slotHeight * offset);
            top = slotOffset + zoomedThickness / 2f;
            // Adding barThickness offsets the first decrement in the series loop, so the first
            // series lands at plotBottom minus slotOffset minus half the zoomed thickness.
            top = chartData.GetHeader().GetPlotBottom() - top + barThickness;
            IList allSeries = seriesCollection.GetAllSeries();
            for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
            {
                DataSeries3 series = (DataSeries3)allSeries[seriesIndex];
                int colorIndex = series.GetIndex();
                float thickness = barThickness;
                // The decrement happens before the skip check, so a skipped point still reserves
                // its thickness.
                top -= thickness;
                SeriesCollection2 points = series.GetPoints();
                int pointIndex = index;
                // Only the point index flips on a reversed axis; top still comes from the
                // unflipped category's date.
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint3 point = points.GetItem(pointIndex);
                if (point == null || point.IsEmpty() || point.IsMissing())
                {
                    continue;
                }

                double value = valueAxis.TransformValue(point.GetValue());
                float length = (float)(value - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chartData.GetHeader().GetValueLength();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }

                LayoutLabels(context, point, chartData, top, barThickness, barSpacing, left, length, double.NaN);
                PointF position = ComputeLabelPosition(chartData, top, barThickness, barSpacing, left, length);
                object[] label = new object[3];
                label[0] = colorIndex;
                label[1] = pointIndex;
                label[2] = position;
                labels.Add(label);
            }
        }

        // All labels are drawn together only after every band has been laid out.
        DrawLabels(context, chartData, labels);
    }
    #endregion
}
