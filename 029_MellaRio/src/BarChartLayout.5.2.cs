/*
 * Computes the rectangles for horizontal bars in which each series' value is drawn as its percent
 * share of the category's absolute total, stacked after earlier series of the same sign.
 * LayoutBars picks the axis pair for the series' axis group and finds the pixel where value zero
 * lies. If the category axis is vertical, it hands the whole job to LayoutRects. Otherwise, for
 * every point it sizes a slot from the gap and overlap settings, stacks the value, records an
 * error-bar anchor, clips the rectangle to the bounds, and paints it. It then passes a label
 * region to CollectRegions and returns one entry per kept non-blank point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries: series order, point index, clipped RectangleF,
    /// and whether the bar lies right of the origin. Painting, error-bar points and label regions
    /// are side effects of the same pass.
    /// </summary>
    internal static ArrayList LayoutBars(Canvas context, ChartData chart, DataSeries3 series, Rectangle bounds, int categoryCount)
    {
        AxisKind axisKind = series.GetAxisGroup();
        TokenKind5 chartKind = TokenKind5.ValCat;
        SeriesCollection allSeries = chart.GetPictures();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        int groupCount;

        // Any group other than Secondary uses the left and bottom sections. groupCount is the
        // number of same-kind series in the group, and each slot is divided among them.
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
            groupCount = allSeries.CountSeries(AxisKind.Primary, chartKind);
        }
        else
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
            groupCount = allSeries.CountSeries(AxisKind.Secondary, chartKind);
        }

        // origin is the x pixel of value zero. Example: with min 0, max 100 and width 400, not
        // reversed, origin = Right - 100/100*400 = bounds.X. With min -100 and max 100, origin is
        // Right - 200, the middle.
        float origin;
        if (valueAxis.IsReversed())
        {
            origin = bounds.X + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
        }
        else
        {
            origin = bounds.Right - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
        }

        // In this case LayoutRects receives the same origin and its result is returned unchanged.
        if (categoryAxis.GetOrientation() == Orientation2.Vertical)
        {
            return LayoutRects(context, chart, series, bounds, origin);
        }

        // Both settings are stored as percents, so 50 becomes 0.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int slotCount;

        // When categories do not sit between ticks and auto scale is off, n categories give n-1
        // slots. A single category would then give zero slots, so it is raised to 1 to avoid
        // dividing by zero.
        if (categoryAxis.IsBetweenCategories() || chart.GetIsAutoScale())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        float stackOffset = 0f;
        IList groupSeries = allSeries.GetSeries(axisKind, new TokenKind5[] { chartKind });
        // A series missing from its own group yields an empty list before anything is painted.
        int seriesIndex = allSeries.IndexOf(series, axisKind, new TokenKind5[] { chartKind });
        if (seriesIndex == -1)
        {
            return result;
        }

        int seriesOrder = series.GetIndex();
        ArrayList regions = new ArrayList();
        SeriesCollection2 points = series.GetPoints();

        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint3 point = points.GetItem(pointIndex);
            // A slot holds groupCount bars, minus their overlaps, plus one gap. Example: slot 60,
            // two series, overlap 0 and gap 1.0 give barHeight = 60/(2+1) = 20 and gap 20. Series
            // 0 then starts 10 into the slot and series 1 starts at 30.
            float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            stackOffset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)slotHeight * pointIndex + gapHeight / 2f + stackOffset;

            // On-tick categories are centered on the tick, so the bar moves back half a slot.
            if (!categoryAxis.IsBetweenCategories() && !chart.GetIsAutoScale())
            {
                top -= (float)(slotHeight / 2d);
            }

            // Offsets count from the top when the category axis is reversed. Otherwise they count
            // from the bottom, and barHeight is subtracted so that top stays the upper edge.
            if (categoryAxis.IsReversed())
            {
                top = bounds.Y + top;
            }
            else
            {
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            ArrayList region = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stacked = value;
                double total = 0d;

                // stacked is where this bar ends: its value plus the same-sign values of earlier
                // series at this point. A positive value adds only positive earlier values, and a
                // negative one adds zero or negative ones. Null earlier points are skipped.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint3 previous = ((DataSeries3)groupSeries[i]).GetPoints().GetItem(pointIndex);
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
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint3 previous = ((DataSeries3)groupSeries[i]).GetPoints().GetItem(pointIndex);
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

                // total sums the absolute values of every series at this point, including later
                // ones, so the whole stack spans 100 percent.
                for (int i = 0; i < groupSeries.Count; i++)
                {
                    DataPoint3 other = ((DataSeries3)groupSeries[i]).GetPoints().GetItem(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }

                float width = 0f;
                float end = 0f;
                // Example: with values 30 then 10, axis 0..100 and width 400, the second series
                // has total 40. Its width is 10*100/40/100*400 = 100, and its end is
                // 40*100/40/100*400 = 400. With a zero total both stay 0 and the bar counts as
                // empty.
                if (total != 0d)
                {
                    width = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    end = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                }

                bool emptyBar = false;
                if (width == 0f)
                {
                    emptyBar = true;
                }

                BarRenderer errorBars = series.GetErrorBars();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;

                // Custom amounts are read per point, and a missing list entry counts as 0. A fixed
                // amount is used on both sides, and a percentage is taken of the absolute value.
                // Any other value type leaves both amounts at 0.
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        case LabelPosition.Custom:
                            if (errorBars.GetPlusValues().Count > pointIndex)
                            {
                                plus = errorBars.GetValue(errorBars.GetPlusValues()[pointIndex]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (errorBars.GetMinusValues().Count > pointIndex)
                            {
                                minus = errorBars.GetValue(errorBars.GetMinusValues()[pointIndex]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case LabelPosition.FixedValue:
                            plus = errorBars.GetAmount();
                            minus = plus;
                            break;
                        case LabelPosition.Percentage:
                            plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are in data units and are turned into percent of the same
                    // total so they match the bar scale. A zero total gives zero-length error bars.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;

                    // anchor starts at the origin at mid-height of the bar. It moves by end toward
                    // the side where the value lies, and that side flips when the value axis is
                    // reversed.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.X += end;
                        }
                        else
                        {
                            anchor.X -= end;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= end;
                        }
                        else
                        {
                            anchor.X += end;
                        }
                    }
                }

                if (errorBars != null)
                {
                    errorBars.AddPoint(anchor, plusLength, minusLength);
                }

                // left is placed so the bar's far edge is end pixels from the origin and its
                // length is width. Which edge counts as far depends on the value's sign and the
                // axis direction.
                float left;
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        left = origin - end;
                    }
                    else
                    {
                        left = origin + end - width;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = origin + end - width;
                    }
                    else
                    {
                        left = origin - end;
                    }
                }

                RectangleF rect = new RectangleF(left, top, width, barHeight);
                // Overflow is trimmed on either side, but the right side gets one pixel of slack
                // before trimming starts.
                if (rect.X < bounds.X)
                {
                    rect.Width -= bounds.X - rect.X;
                    rect.X = (float)bounds.X;
                }
                if (rect.Right > bounds.Right + 1)
                {
                    rect.Width -= rect.Right - bounds.Right;
                }

                // Bars wholly above or below the bounds are neither painted, returned nor
                // labelled. Only one vertical edge is trimmed: the top if it overflows, otherwise
                // the bottom.
                if (rect.Bottom >= bounds.Y && rect.Y <= bounds.Bottom)
                {
                    if (rect.Y < bounds.Y)
                    {
                        rect.Height -= bounds.Y - rect.Y;
                        rect.Y = (float)bounds.Y;
                    }
                    else if (rect.Bottom > bounds.Bottom)
                    {
                        rect.Height -= rect.Bottom - bounds.Bottom;
                    }

                    // A clipped bar is kept only if enough height remains. Example: for barHeight
                    // 20, Height + 1 must reach 19/3, so about 5.33 pixels must remain.
                    if (rect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        // Empty bars skip painting but still produce an entry and a label region.
                        if (!emptyBar)
                        {
                            PaintItemCell(context, point, rect, chart.GetPalette(series.GetFormat()).GetColor(seriesOrder), origin, valueAxis);
                        }

                        object[] item = new object[4];
                        bool isRight;
                        // The flag is false when the bar's center is left of the origin. A
                        // zero-valued bar defers to the axis direction instead.
                        if (rect.X + rect.Width / 2f < origin)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = !valueAxis.IsReversed();
                        }

                        item[0] = seriesOrder;
                        item[1] = pointIndex;
                        item[2] = rect;
                        item[3] = isRight;

                        // Blank points are painted but left out of the result.
                        if (!point.IsBlank())
                        {
                            result.Add(item);
                        }

                        // The region receives the rectangle followed by the flag, and only for
                        // series that have data labels.
                        if (series.HasDataLabels())
                        {
                            region.Add(rect);
                            region.Add(isRight);
                        }
                    }
                }
            }

            // Called for every point, with an empty region when the point is null, out of bounds,
            // too small or unlabelled.
            CollectRegions(context, series, ref regions, region);
        }

        return result;
    }
}
