/*
 * Computes the screen rectangles for the horizontal bars of one bar series on a chart preview.
 * LayoutBars chooses the category and value axes from the point's axis kind and splits the plot
 * height into one slot per category. Within each slot it offsets the bar by the series' position
 * among bar series, and sizes its width from the value's distance to the cross value. It places
 * error bars before clipping each bar to the plot area. Each bar that survives becomes a
 * four-element entry of series index, category index, bounds and a direction flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries. The list is empty if the series is not found
    /// among the bar series on its axis.
    /// </summary>
    private static ArrayList LayoutBars(Canvas context, SheetPreview preview, DataPoint point, Rectangle plotArea, float originX, double crossValue)
    {
        AxisKind axisKind = point.GetAxisKind();
        TokenKind barKind = TokenKind.Bar;
        RowCollection rows = preview.GetRowCollection();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        ArrayList categories;
        // Secondary-axis points take the column header bar and vertical scroll as their axes.
        // Primary points take the row header bar and horizontal scroll.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = preview.GetColumnHeaderBar();
            valueAxis = preview.GetVerticalScroll();
            seriesCount = rows.CountSeries(AxisKind.Secondary, TokenKind.Bar);
            categories = LayoutEngine.CollectDescendants(preview.GetRowCollection().GetSecondaryCategories(), preview.ShowHeaders());
        }
        else
        {
            categoryAxis = preview.GetRowHeaderBar();
            valueAxis = preview.GetHorizontalScroll();
            seriesCount = rows.CountSeries(AxisKind.Primary, TokenKind.Bar);
            categories = LayoutEngine.CollectDescendants(preview.GetRowCollection().GetPrimaryCategories(), preview.ShowHeaders());
        }

        // On logarithmic axes the maximum, minimum and cross value are converted to log scale
        // before they are used as the width ratio below.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.Maximum()) : valueAxis.Maximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.Minimum()) : valueAxis.Minimum();
        if (valueAxis.IsLogarithmic())
        {
            crossValue = valueAxis.ToLogScale(crossValue);
        }

        float overlap = point.Overlap() / 100f;
        float gapWidth = point.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ValueScale scale = categoryAxis.GetScale();
        int axisMinimum = (int)categoryAxis.Minimum();
        int axisMaximum = (int)categoryAxis.Maximum();
        int slotCount;
        // With cross-between placement, or a ready preview, the slot count is the offset plus one,
        // so each category gets a full slot. Otherwise categories sit on tick marks, and at least
        // one slot keeps the division below from dividing by zero.
        if (categoryAxis.IsCrossBetween() || preview.IsReady())
        {
            slotCount = NumberFormatter5.GetOffset(scale, axisMaximum, axisMinimum, preview.ShowHeaders()) + 1;
        }
        else
        {
            slotCount = NumberFormatter5.GetOffset(scale, axisMaximum, axisMinimum, preview.ShowHeaders());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)plotArea.Height / (double)slotCount;
        for (int index = 0; index < categoryCount; index++)
        {
            DrawingElement element = point.GetPoints().GetAt(index);
            // A slot holds seriesCount bars that overlap by the overlap fraction, plus one gap of
            // gapWidth bars. Example: slotHeight 90, two series, overlap 0, gap 1.5 gives 90 / 3.5
            // ≈ 25.7.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            int category = int.Parse(categories[index].ToString());
            category = NumberFormatter5.Normalize(scale, category, preview.ShowHeaders());
            int offset = NumberFormatter5.GetOffset(scale, category, axisMinimum, preview.ShowHeaders());
            float slotTop = (float)(slotHeight * offset);
            // Tick-mark placement moves the slot back half a slot so the bars centre on the tick.
            if (!categoryAxis.IsCrossBetween() && !preview.IsReady())
            {
                slotTop -= (float)(slotHeight / 2d);
            }

            float top;
            // A reversed category axis measures top down from the plot's top edge. A normal axis
            // measures up from the bottom edge.
            if (categoryAxis.IsReversed())
            {
                top = (float)(plotArea.Y + slotTop + gapHeight / 2f);
            }
            else
            {
                top = plotArea.Y + plotArea.Height - barHeight - slotTop - gapHeight / 2f;
            }

            // A series index of -1 discards every entry built so far, not just this bar.
            int seriesIndex = rows.IndexOfSeries(point, axisKind, new TokenKind[] { barKind });
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }

            int pointIndex = point.GetSeriesIndex();
            // Each later series is shifted by one bar height less the overlap, upward on a normal
            // axis and downward on a reversed one.
            if (!categoryAxis.IsReversed())
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }

            // Null or hidden points still go through positioning but produce no entry.
            if (element == null || element.IsHidden())
            {
                continue;
            }

            double value = element.GetValue();
            // Example: cross 0, value 50, range 0–100, width 400 gives -200. A negative length
            // means the value lies above the cross value.
            float length = (float)(crossValue - value) / (float)(maximum - minimum) * plotArea.Width;
            bool isEmpty = false;
            if (length == 0f)
            {
                isEmpty = true;
            }

            float left = originX;
            BarSeries errorBars = point.GetErrorBars();
            PointF anchor = new PointF(originX, top + barHeight / 2f);
            double minus = 0d;
            double plus = 0d;
            float minusLength = 0f;
            float plusLength = 0f;
            if (errorBars != null)
            {
                // Linear error bars read per-point amounts from the lists, or 0 if a list is
                // shorter. Time uses a fixed amount. Logarithmic uses a percentage of the absolute
                // value.
                switch (errorBars.GetValueKind())
                {
                    case SeriesKind.Linear:
                        minus = errorBars.MinusValues().Count > index ? errorBars.ToDouble(errorBars.MinusValues()[index]) : 0d;
                        plus = errorBars.PlusValues().Count > index ? errorBars.ToDouble(errorBars.PlusValues()[index]) : 0d;
                        break;
                    case SeriesKind.Time:
                        minus = errorBars.Amount();
                        plus = minus;
                        break;
                    case SeriesKind.Logarithmic:
                        minus = errorBars.Amount() * Math.Abs(value) / 100d;
                        plus = minus;
                        break;
                }

                minusLength = (float)minus / (float)(maximum - minimum) * plotArea.Width;
                plusLength = (float)plus / (float)(maximum - minimum) * plotArea.Width;
                // The anchor moves from the origin to the bar's far end before the error bar is
                // placed there.
                if (valueAxis.IsReversed())
                {
                    anchor.X += length;
                }
                else
                {
                    anchor.X -= length;
                }

                errorBars.Place(anchor, minusLength, plusLength);
            }

            // Turns the signed length into a positive width and a left edge. On a normal axis, a
            // positive length moves the left edge back so the bar extends left of the origin.
            if (valueAxis.IsReversed())
            {
                if (length < 0f)
                {
                    length = -length;
                    left -= length;
                }
            }
            else
            {
                if (length < 0f)
                {
                    length = -length;
                }
                else
                {
                    left -= length;
                }
            }

            // One pixel is added to the width.
            RectangleF bounds = new RectangleF(left, top, length + 1f, barHeight);
            if (bounds.Y < plotArea.Y)
            {
                bounds.Height -= plotArea.Y - bounds.Y;
                bounds.Y = (float)plotArea.Y;
            }

            if (bounds.Bottom > plotArea.Bottom + 1)
            {
                bounds.Height -= bounds.Bottom - plotArea.Bottom;
            }

            // Bars lying wholly left or right of the plot area are skipped.
            if (!(bounds.Right >= plotArea.X) || !(bounds.Left <= plotArea.Right))
            {
                continue;
            }

            if (bounds.X < plotArea.X)
            {
                bounds.Width -= plotArea.X - bounds.X;
                bounds.X = (float)plotArea.X;
            }
            if (bounds.Right > plotArea.Right)
            {
                bounds.Width -= bounds.Right - plotArea.Right;
            }

            // A bar clipped to less than about a third of its full height is dropped.
            if (!(bounds.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            if (!isEmpty)
            {
                ApplyBorderInset(context, element, bounds, originX, valueAxis);
            }

            object[] entry = new object[4];
            bool extendsRight;
            // A bar starting left of the origin extends left. A zero value follows the value axis
            // direction.
            if (bounds.X < originX)
            {
                extendsRight = false;
            }
            else if (value != 0d)
            {
                extendsRight = true;
            }
            else
            {
                extendsRight = !valueAxis.IsReversed();
            }

            entry[0] = pointIndex;
            entry[1] = index;
            entry[2] = bounds;
            entry[3] = extendsRight;
            result.Add(entry);
        }

        return result;
    }
}
