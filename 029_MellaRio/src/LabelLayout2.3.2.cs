/*
 * Lays out one horizontal bar series, one category at a time. For each category it places the bar
 * in its category slot, then shifts it by the series' position within its axis group. The bar's
 * length comes from the series value, and its far end from that value stacked on same-signed
 * values of earlier series. Error bars are drawn at that far end, and the rectangle is clipped to
 * the plot area. Each visible bar becomes a label entry, and the per-category bounds go to
 * DrawConnector, which shares one connectors list across the whole loop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Computes the bar rectangles of a bar series, draws its error bars and
    /// returns the entries used to place the data labels.
    /// </summary>
    private static ArrayList LayoutLabels(Canvas context, SheetPreview chart, DataPoint series, Rectangle plotArea, float origin)
    {
        // The axis group decides which pair of axes, which series count and which category list
        // are used, so the slot and bar sizes depend on the group.
        AxisKind axisGroup = series.GetAxisGroup();
        TokenKind chartKind = TokenKind.Bar;
        RowCollection rows = chart.GetRowCollection();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int groupCount;
        ArrayList categories;
        if (axisGroup == AxisKind.Primary)
        {
            categoryAxis = chart.GetRowHeaderBar();
            valueAxis = chart.GetHorizontalScroll();
            groupCount = rows.CountSeries(AxisKind.Primary, chartKind);
            categories = LayoutEngine.CollectDescendants(chart.GetRowCollection().GetPrimaryCategories(), chart.ShowHeaders());
        }
        else
        {
            categoryAxis = chart.GetColumnHeaderBar();
            valueAxis = chart.GetVerticalScroll();
            groupCount = rows.CountSeries(AxisKind.Secondary, chartKind);
            categories = LayoutEngine.CollectDescendants(chart.GetRowCollection().GetSecondaryCategories(), chart.ShowHeaders());
        }

        // Overlap and gap width are stored as percentages, so 100 becomes 1.0 here.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ValueScale scale = categoryAxis.GetScale();
        int minimum = (int)categoryAxis.GetMinimum();
        int maximum = (int)categoryAxis.GetMaximum();
        int slotCount;
        // Between-category axes get one slot per span step plus one. Otherwise the slot count is
        // the span itself, raised to 1 so that the division below never uses zero.
        if (categoryAxis.IsBetweenCategories() || chart.IsReady())
        {
            slotCount = NumberFormatter5.GetSpan(scale, maximum, minimum, chart.ShowHeaders()) + 1;
        }
        else
        {
            slotCount = NumberFormatter5.GetSpan(scale, maximum, minimum, chart.ShowHeaders());
            if (slotCount == 0)
                slotCount = 1;
        }

        // For example, a plot height of 300 with 3 slots gives a slot height of 100.
        double slotHeight = (double)plotArea.Height / (double)slotCount;
        ArrayList connectors = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DrawingElement point = series.GetPoints().GetAt(index);
            // With 2 series, 0% overlap and 150% gap, this gives 100 / (2 - 0 + 1.5), about 28.6.
            // With 100% overlap it gives 100 / (2 - 1 + 1.5) = 40.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // The category text must parse as an integer; int.Parse throws FormatException
            // otherwise.
            int category = int.Parse(categories[index].ToString());
            category = NumberFormatter5.ToScaleValue(scale, category, chart.ShowHeaders());
            int position = NumberFormatter5.GetSpan(scale, category, minimum, chart.ShowHeaders());
            float offset = (float)(slotHeight * position);
            // On axes that are not between categories, the slot is centred on the tick, so the
            // offset moves back by half a slot.
            if (!categoryAxis.IsBetweenCategories() && !chart.IsReady())
                offset -= (float)(slotHeight / 2d);

            float top;
            // Unreversed axes count slots up from the bottom edge, while reversed axes count them
            // down from the top edge; half the gap is kept on the outer side in both cases.
            if (!categoryAxis.IsReversed())
                top = plotArea.Y + plotArea.Height - barHeight - offset - gapHeight / 2f;
            else
                top = (float)(plotArea.Y + offset + gapHeight / 2f);

            IList groupSeries = rows.GetSeries(axisGroup, new TokenKind[] { chartKind });
            int seriesIndex = rows.GetSeriesIndex(series, axisGroup, new TokenKind[] { chartKind });
            // If the series is not in its group, the method returns an empty list, which also
            // drops entries already collected.
            if (seriesIndex == -1)
                return new ArrayList();

            int seriesNumber = series.GetIndex();
            // Each earlier series in the group moves the bar by one bar height less the overlapped
            // part.
            if (!categoryAxis.IsReversed())
                top -= seriesIndex * (barHeight - overlapHeight);
            else
                top += seriesIndex * (barHeight - overlapHeight);

            ArrayList bounds = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stackedValue = value;
                // Positive values add only positive earlier values, and negative values add only
                // values at or below zero. For example, 5 on top of 3 and -2 gives 8.
                if (value >= 0d)
                {
                    for (int col = 0; col < seriesIndex; col++)
                    {
                        DrawingElement previous = ((DataPoint)groupSeries[col]).GetPoints().GetAt(index);
                        if (previous == null)
                            continue;
                        double previousValue = previous.GetValue();
                        if (previousValue > 0d)
                            stackedValue += previousValue;
                    }
                }
                else
                {
                    for (int col = 0; col < seriesIndex; col++)
                    {
                        DrawingElement previous = ((DataPoint)groupSeries[col]).GetPoints().GetAt(index);
                        if (previous == null)
                            continue;
                        double previousValue = previous.GetValue();
                        if (previousValue <= 0d)
                            stackedValue += previousValue;
                    }
                }

                // For example, with a value span of 100 and a width of 400, a value of 5 stacked
                // to 8 gives barWidth 20 and barEnd 32.
                float valueSpan = (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum());
                float barWidth = (float)Math.Abs(value) / valueSpan * plotArea.Width;
                float barEnd = (float)Math.Abs(stackedValue) / valueSpan * plotArea.Width;
                bool hidden = barWidth == 0f;

                BarSeries errorBars = series.GetErrorBars();
                if (errorBars != null)
                {
                    // The error bar starts at the vertical centre of the bar and is later moved to
                    // the bar's stacked end.
                    PointF anchor = new PointF(origin, top + barHeight / 2f);
                    double plus = 0d;
                    double minus = 0d;
                    // Custom error bars read per-point values and use 0 where the list is shorter
                    // than the index. Any kind not listed here leaves both lengths at 0.
                    switch (errorBars.GetKind())
                    {
                        case SeriesKind.Custom:
                            plus = errorBars.GetPlusValues().Count > index
                                ? errorBars.ToDouble(errorBars.GetPlusValues()[index])
                                : 0d;
                            minus = errorBars.GetMinusValues().Count > index
                                ? errorBars.ToDouble(errorBars.GetMinusValues()[index])
                                : 0d;
                            break;
                        case SeriesKind.FixedValue:
                            plus = errorBars.GetAmount();
                            minus = plus;
                            break;
                        case SeriesKind.Percentage:
                            // For example, 10% of a value of -5 gives 0.5 on each side.
                            plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    float plusLength = (float)plus / valueSpan * plotArea.Width;
                    float minusLength = (float)minus / valueSpan * plotArea.Width;
                    // The anchor moves away from the origin toward the side the value lies on, and
                    // a reversed value axis flips that direction.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                            anchor.X += barEnd;
                        else
                            anchor.X -= barEnd;
                    }
                    else
                    {
                        if (value < 0d)
                            anchor.X -= barEnd;
                        else
                            anchor.X += barEnd;
                    }
                    errorBars.Draw(anchor, plusLength, minusLength);
                }

                // Continuing the example, an unreversed positive bar starts at origin + 32 - 20,
                // which is origin + 12.
                float left;
                if (valueAxis.IsReversed())
                    left = value >= 0d ? origin - barEnd : origin + barEnd - barWidth;
                else
                    left = value >= 0d ? origin + barEnd - barWidth : origin - barEnd;

                RectangleF bar = new RectangleF(left, top, barWidth, barHeight);
                // The top edge is clipped to the plot area. The bottom edge is clipped only when
                // it overruns by more than one pixel.
                if (bar.Y < plotArea.Y)
                {
                    bar.Height -= plotArea.Y - bar.Y;
                    bar.Y = (float)plotArea.Y;
                }
                if (bar.Bottom > plotArea.Bottom + 1)
                    bar.Height -= bar.Bottom - plotArea.Bottom;

                // A bar lying wholly outside the plot horizontally adds no entry and no bounds.
                if (bar.Right >= plotArea.X && bar.Left <= plotArea.Right)
                {
                    if (bar.X < plotArea.X)
                    {
                        bar.Width -= plotArea.X - bar.X;
                        bar.X = (float)plotArea.X;
                    }
                    if (bar.Right > plotArea.Right)
                    {
                        bar.Width -= bar.Right - plotArea.Right;
                    }

                    // A bar clipped to less than about a third of its height is skipped. For a
                    // barHeight of 28, the clipped height must reach 8.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        // Zero-width bars get no border inset and no label entry, but they still
                        // add bounds for series lines.
                        if (!hidden)
                            ApplyBorderInset(context, point, bar, origin, valueAxis);

                        object[] entry = new object[4];
                        bool pointsRight;
                        // A bar centred left of the origin points left. A zero value points right
                        // unless the value axis is reversed.
                        if (bar.X + bar.Width / 2f < origin)
                            pointsRight = false;
                        else if (value != 0d)
                            pointsRight = true;
                        else
                            pointsRight = !valueAxis.IsReversed();

                        // Entry layout: series number, point index, clipped rectangle, direction.
                        entry[0] = seriesNumber;
                        entry[1] = index;
                        entry[2] = bar;
                        entry[3] = pointsRight;
                        if (!hidden)
                            result.Add(entry);

                        // Bounds hold rectangle and direction pairs, in that order.
                        if (series.HasSeriesLines())
                        {
                            bounds.Add(bar);
                            bounds.Add(pointsRight);
                        }
                    }
                }
            }

            // The connector is drawn for every category, including ones with a null point or empty
            // bounds, and connectors carries state from one category to the next.
            DrawConnector(context, series, ref connectors, bounds);
        }
        // The result holds one entry for each visible bar, in category order.
        return result;
    }
}
