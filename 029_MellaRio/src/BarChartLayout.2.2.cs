/*
 * Lays out one series of a horizontal bar chart and returns one entry for each of its drawn bars.
 * Categories run along the height of the bounds, and values run along its width from originX. The
 * series' axis kind picks which pair of axes, series count and category list are used. Each
 * category gets a slot, then a bar within the slot for this series, then a clipped rectangle that
 * PaintItemCell draws. Error bars, when the series has a renderer, are drawn at the bar's far end.
 */
using System;
using System.Collections;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries: series number, category index, clipped
    /// RectangleF, and whether the bar sits on the right of the origin.
    /// </summary>
    private static System.Collections.ArrayList LayoutItems(Canvas context, ChartData chart, DataSeries3 series, System.Drawing.Rectangle bounds, float originX, double crossValue)
    {
        AxisKind axisKind = series.GetAxisKind();
        TokenKind5 chartKind = TokenKind5.Bar;
        SeriesCollection seriesCollection = chart.GetPictures();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        int seriesCount;
        System.Collections.ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
            seriesCount = seriesCollection.CountSeries(AxisKind.Primary, TokenKind5.Bar);
            categories = ListHelper.ToArrayList(chart.GetPictures().GetPrimaryCategories(), chart.GetIsLocked());
        }
        else
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
            seriesCount = seriesCollection.CountSeries(AxisKind.Secondary, TokenKind5.Bar);
            categories = ListHelper.ToArrayList(chart.GetPictures().GetSecondaryCategories(), chart.GetIsLocked());
        }

        // On a log value axis, the limits and crossValue all pass through ComputeLog10, so lengths
        // are measured in that scale.
        double maximum;
        if (valueAxis.GetIsLogScale())
        {
            maximum = ChartRenderHelper.ComputeLog10(valueAxis.GetMaximum());
        }
        else
        {
            maximum = valueAxis.GetMaximum();
        }
        double minimum;
        if (valueAxis.GetIsLogScale())
        {
            minimum = ChartRenderHelper.ComputeLog10(valueAxis.GetMinimum());
        }
        else
        {
            minimum = valueAxis.GetMinimum();
        }
        if (valueAxis.GetIsLogScale())
        {
            crossValue = ChartRenderHelper.ComputeLog10(crossValue);
        }

        // Overlap and gap width come in as percentages, so 150 becomes 1.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo baseUnit = categoryAxis.GetBaseUnit();
        int minCategory = (int)categoryAxis.GetMinimum();
        int maxCategory = (int)categoryAxis.GetMaximum();
        int slotCount;
        // An empty or auto-scaled category axis counts both end categories as slots. Otherwise the
        // slot count is the plain difference, raised to at least 1 so the division below never
        // uses zero.
        if (categoryAxis.GetIsEmpty() || chart.GetIsAutoScale())
        {
            slotCount = LabelRenderer2.DiffDatesByUnit(baseUnit, maxCategory, minCategory, chart.GetIsLocked()) + 1;
        }
        else
        {
            slotCount = LabelRenderer2.DiffDatesByUnit(baseUnit, maxCategory, minCategory, chart.GetIsLocked());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        double slotHeight = (double)bounds.Height / slotCount;

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint3 point = series.GetDataPoints().GetItem(index);
            // Each slot holds seriesCount bars, shared overlaps, and one gap. For example,
            // slotHeight 100 with 2 series, overlap 0 and gap 1.5 gives 100 / 3.5 ≈ 28.57 per bar
            // and a gap of ≈ 42.86, which together fill the slot.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            int category = int.Parse(categories[index].ToString());
            // The category is snapped to the start of its base-unit period before its slot index
            // is taken from minCategory.
            category = LabelRenderer2.GetPeriodStart(baseUnit, category, chart.GetIsLocked());
            int slotIndex = LabelRenderer2.DiffDatesByUnit(baseUnit, category, minCategory, chart.GetIsLocked());
            float slotOffset = (float)(slotHeight * slotIndex);
            // This is the reverse of the slot-count rule above: a fixed axis shifts each bar back
            // by half a slot.
            if (!categoryAxis.GetIsEmpty() && !chart.GetIsAutoScale())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // A reversed category axis stacks slots downward from the top. Otherwise they stack
            // upward from the bottom, and half the gap is left on the outer side.
            if (categoryAxis.GetIsReversed())
            {
                top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            int seriesIndex = seriesCollection.GetSeriesIndex(series, axisKind, new TokenKind5[] { chartKind });
            int seriesNumber = series.GetIndex();
            if (categoryAxis.GetIsReversed())
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }

            // Empty points are skipped only after positioning, so they still hold their place and
            // add no entry.
            if (point == null || point.GetIsEmpty())
            {
                continue;
            }

            double value = point.GetValue();
            // The length is negative when the value is above crossValue. For example, cross 0,
            // value 5, range 0–10 and width 200 give −100.
            float length = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Width;
            bool isZero = length == 0f;
            float left = originX;

            BarRenderer errorBar = series.GetRenderer();
            if (errorBar != null)
            {
                System.Drawing.PointF errorOrigin = new System.Drawing.PointF(originX, top + barHeight / 2f);
                double plusAmount = 0d;
                double minusAmount = 0d;
                switch (errorBar.GetValueType())
                {
                    case LabelPosition.Custom:
                        if (errorBar.GetPlusValues().Count > index)
                        {
                            plusAmount = errorBar.GetNumber(errorBar.GetPlusValues()[index]);
                        }
                        if (errorBar.GetMinusValues().Count > index)
                        {
                            minusAmount = errorBar.GetNumber(errorBar.GetMinusValues()[index]);
                        }
                        break;
                    case LabelPosition.Fixed:
                        plusAmount = errorBar.GetAmount();
                        minusAmount = plusAmount;
                        break;
                    case LabelPosition.Percentage:
                        // A percentage error is taken of the value's magnitude, and the same
                        // amount is used on both sides.
                        plusAmount = errorBar.GetAmount() * Math.Abs(value) / 100d;
                        minusAmount = plusAmount;
                        break;
                }
                float plusLength = (float)plusAmount / (float)(maximum - minimum) * bounds.Width;
                float minusLength = (float)minusAmount / (float)(maximum - minimum) * bounds.Width;
                // errorOrigin is moved to the bar's far end. In the example above, length −100 on
                // a normal axis puts it at originX + 100.
                if (valueAxis.GetIsReversed())
                {
                    errorOrigin.X += length;
                }
                else
                {
                    errorOrigin.X -= length;
                }
                errorBar.Draw(errorOrigin, plusLength, minusLength);
            }

            // The sign of the length gives the direction. On a normal axis a negative length
            // extends right from originX and a positive one extends left. A reversed axis swaps
            // these.
            if (valueAxis.GetIsReversed())
            {
                if (length < 0f)
                {
                    length = -length;
                    left -= length;
                }
            }
            else if (length < 0f)
            {
                length = -length;
            }
            else
            {
                left -= length;
            }

            // One extra pixel of width is added to the drawn rectangle.
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left, top, length + 1f, barHeight);
            if (rect.Y < bounds.Y)
            {
                rect.Height -= bounds.Y - rect.Y;
                rect.Y = bounds.Y;
            }
            // The bottom edge is allowed one pixel past the bounds before it is trimmed.
            if (rect.Bottom > bounds.Bottom + 1)
            {
                rect.Height -= rect.Bottom - bounds.Bottom;
            }
            // A bar lying wholly outside the bounds horizontally gets no entry. A partly visible
            // one is trimmed to the bounds.
            if (!(rect.Right >= bounds.X) || !(rect.Left <= bounds.Right))
            {
                continue;
            }
            if (rect.X < bounds.X)
            {
                rect.Width -= bounds.X - rect.X;
                rect.X = bounds.X;
            }
            if (rect.Right > bounds.Right)
            {
                rect.Width -= rect.Right - bounds.Right;
            }
            // If trimming leaves less than about a third of the bar's height, the bar is dropped.
            if (!(rect.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            // Zero-length bars are not painted, but they still get an entry.
            if (!isZero)
            {
                PaintItemCell(context, point, rect, chart.GetColorScheme(series.GetPaletteKind()).GetColor(seriesNumber), originX, valueAxis);
            }

            object[] entry = new object[4];
            bool isRightOfOrigin;
            // When the rectangle starts at or right of the origin, a zero value decides its side
            // from the value axis direction instead.
            if (rect.X < originX)
            {
                isRightOfOrigin = false;
            }
            else if (value != 0d)
            {
                isRightOfOrigin = true;
            }
            else
            {
                isRightOfOrigin = !valueAxis.GetIsReversed();
            }
            entry[0] = seriesNumber;
            entry[1] = index;
            entry[2] = rect;
            entry[3] = isRightOfOrigin;
            result.Add(entry);
        }
        return result;
    }
}
