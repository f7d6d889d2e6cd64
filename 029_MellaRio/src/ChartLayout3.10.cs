/*
 * Lays out one series' bars in a percent-stacked chart on a date category axis, with one slot per
 * month-based step of that axis. Each bar's height is its share of the absolute total at its
 * category. It is stacked above or below the zero baseline on top of earlier series of the same
 * sign, then clipped to the plot area. It collects label entries for the caller, may add a marker
 * shape to the series' drawing surface, and passes each category's clipped bounds to
 * BuildSegmentPoints through a points list shared across all categories.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Returns a list of five-element object arrays: series id, category index, the unclipped bar
    /// rectangle, the category axis and an above-baseline flag.
    /// </summary>
    private static ArrayList BuildLayout(Canvas context, DataSeries2 series, Rectangle plotArea)
    {
        PageRenderer2 renderer = series.aegz();
        AxisKind axis = series.aehs();
        TokenKind5 token = (TokenKind5)16;
        SegmentCollection sheets = renderer.Sheets();
        // Both settings are percentages and become fractions here, so an overlap of 50 gives 0.5.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;

        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        int seriesCount;
        ArrayList categories;
        // Axis kind 1 takes its axes and categories from the LeftMargin and TopMargin pair and
        // from mzk. Any other kind uses the RightMargin and BottomMargin pair and mzm.
        if (axis == (AxisKind)1)
        {
            categoryAxis = renderer.LeftMargin();
            valueAxis = renderer.TopMargin();
            seriesCount = sheets.mzn((AxisKind)1, token);
            categories = LayoutSolver.CollectNodes(renderer.Sheets().mzk(), renderer.IsPrintable());
        }
        else
        {
            categoryAxis = renderer.RightMargin();
            valueAxis = renderer.BottomMargin();
            seriesCount = sheets.mzn((AxisKind)2, token);
            categories = LayoutSolver.CollectNodes(renderer.Sheets().mzm(), renderer.IsPrintable());
        }

        // Baseline is the pixel row of value zero, measured Maximum/(Maximum-Minimum) of the
        // height from the top, or from the bottom when the value axis is reversed. With a range of
        // -50 to 50 and a height of 400 it lands 200 pixels in.
        float baseline;
        if (valueAxis.IsReversed())
        {
            baseline = plotArea.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
        }
        else
        {
            baseline = plotArea.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
        }

        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minValue = (int)categoryAxis.Minimum();
        int maxValue = (int)categoryAxis.Maximum();

        int slotCount;
        // With the axis flag or a dirty layout, the slot count includes both end dates. Otherwise
        // it is the plain month difference, kept at least 1, and bars are later centred on their
        // dates by a half-slot shift.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || renderer.IsLayoutDirty())
        {
            slotCount = AxisGridPainter.CountMonthsBetween(scale, maxValue, minValue, renderer.IsPrintable()) + 1;
        }
        else
        {
            slotCount = AxisGridPainter.CountMonthsBetween(scale, maxValue, minValue, renderer.IsPrintable());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a width of 600 with 6 slots gives slots 100 pixels wide.
        double slotWidth = (double)plotArea.Width / (double)slotCount;
        ArrayList points = new ArrayList();

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = series.aehh().fxb(index);
            // Bar width fits seriesCount bars that overlap by the overlap fraction, plus a gap of
            // gapWidth bars, into one slot. With a slot of 100, 3 series, overlap 0.5 and gap 1.5,
            // the divisor is 3 - 1 + 1.5 = 3.5, so bars are about 28.6 pixels wide.
            float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            // Each category value must parse as an int date; it is truncated to the axis scale so
            // it lands on its slot's start.
            int date = int.Parse(categories[index].ToString());
            date = AxisGridPainter.TruncateDate(scale, date, renderer.IsPrintable());
            int slot = AxisGridPainter.CountMonthsBetween(scale, date, minValue, renderer.IsPrintable());
            float slotOffset = (float)(slotWidth * slot);
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !renderer.IsLayoutDirty())
            {
                slotOffset -= (float)(slotWidth / 2d);
            }

            // Half the gap is placed before the first bar, plus one pixel. A reversed axis mirrors
            // this from the right edge and subtracts the bar width so the bar still extends
            // rightward.
            float left;
            if (!categoryAxis.IsReversed())
            {
                left = plotArea.X + slotOffset + gapSpace / 2f + 1f;
            }
            else
            {
                left = plotArea.X + plotArea.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
            }

            IList seriesList = sheets.mzl(axis, new TokenKind5[] { token });
            // The call's arguments do not change between iterations, so a -1 index ends the method
            // on the first category with an empty result.
            int seriesIndex = sheets.mzl(series, axis, new TokenKind5[] { token });
            if (seriesIndex == -1)
            {
                return result;
            }

            int seriesId = series.aehv();
            if (!categoryAxis.IsReversed())
            {
                // Each later series is shifted by one bar width less the overlap.
                left += seriesIndex * (barWidth - overlapWidth);
            }
            else
            {
                left -= seriesIndex * (barWidth - overlapWidth);
            }

            ArrayList bounds = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stacked = value;
                double total = 0d;

                // Zero and positive values stack on the positive values of earlier series.
                // Negative values stack on earlier values that are zero or negative.
                if (value >= 0d)
                {
                    for (int j = 0; j < seriesIndex; j++)
                    {
                        DataPoint other = ((DataSeries2)seriesList[j]).aehh().fxb(index);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
                            if (otherValue > 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < seriesIndex; j++)
                    {
                        DataPoint other = ((DataSeries2)seriesList[j]).aehh().fxb(index);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
                            if (otherValue <= 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }

                // The total sums absolute values over every series at this category, so the bars
                // of one category together span 100 percent.
                for (int j = 0; j < seriesList.Count; j++)
                {
                    DataPoint other = ((DataSeries2)seriesList[j]).aehh().fxb(index);
                    if (other != null)
                    {
                        total += Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }

                // A category whose values are all zero or missing is skipped entirely, including
                // the BuildSegmentPoints call at the end of the loop.
                if (total == 0d)
                {
                    continue;
                }

                // The share is converted to percent and then to pixels over the axis span. With
                // values 30 and 10 and total 40, the second series gets a bar of 25 percent. Its
                // stacked end is 100 percent, which is the full height on a 0 to 100 axis.
                float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
                float top = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
                bool isEmpty = barHeight == 0f;

                DrawingSurface surface = series.aehb();
                // A shape is added unless the surface's label position is 2. It is anchored at the
                // bar's horizontal centre and at the stacked end.
                if (surface != null && surface.__n4e07408562bedb8b60ce05c1() != (LabelPosition3)2)
                {
                    PointF anchor = new PointF(left + barWidth / 2f, baseline);
                    double primary = 0d;
                    double secondary = 0d;

                    switch (surface.Tool())
                    {
                        // Mode 0 reads per-category sizes from two lists and uses zero past their
                        // ends. Mode 1 uses a fixed size. Mode 2 scales the fixed size by the
                        // value's magnitude as a percentage.
                        case (LabelPosition)0:
                            if (surface.Items().Count > index)
                            {
                                primary = surface.ConvertToDouble(surface.Items()[index]);
                            }
                            else
                            {
                                primary = 0d;
                            }
                            if (surface.__nef2d127de37b942baad06145().Count > index)
                            {
                                secondary = surface.ConvertToDouble(surface.__nef2d127de37b942baad06145()[index]);
                            }
                            else
                            {
                                secondary = 0d;
                            }
                            break;
                        case (LabelPosition)1:
                            primary = surface.Scale();
                            secondary = primary;
                            break;
                        case (LabelPosition)2:
                            primary = surface.Scale() * Math.Abs(value) / 100d;
                            secondary = primary;
                            break;
                    }

                    // Shape sizes are converted to percent of the category total and then to
                    // pixels, the same way as bar heights.
                    secondary = secondary * 100d / total;
                    primary = primary * 100d / total;
                    float shapeWidth = (float)primary / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
                    float shapeHeight = (float)secondary / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;

                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= top;
                        }
                        else
                        {
                            anchor.Y += top;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += top;
                        }
                        else
                        {
                            anchor.Y -= top;
                        }
                    }

                    surface.AddShape(anchor, shapeWidth, shapeHeight);
                }

                // Top still holds the stacked end's distance from the baseline. Here it becomes
                // the rectangle's top edge: bars growing upward on screen start at that end, and
                // bars growing downward start at the end minus the bar height.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        top = baseline - top;
                    }
                    else
                    {
                        top = baseline + top - barHeight;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        top = baseline + top - barHeight;
                    }
                    else
                    {
                        top = baseline - top;
                    }
                }

                if (point.aoux().aeiv())
                {
                    barHeight--;
                }

                // One extra pixel of height is added to every bar. The label rectangle keeps the
                // unclipped geometry.
                RectangleF rect = new RectangleF(left, top, barWidth, barHeight + 1f);
                RectangleF labelRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);

                // Vertical clipping trims the rectangle to the plot area. A one-pixel overshoot at
                // the bottom is tolerated.
                if (rect.Y < plotArea.Y)
                {
                    rect.Height -= plotArea.Y - rect.Y;
                    rect.Y = (float)plotArea.Y;
                }
                if (rect.Bottom > plotArea.Bottom + 1)
                {
                    rect.Height -= rect.Bottom - plotArea.Bottom;
                }

                // Horizontal clipping applies only to bars that at least touch the plot area; bars
                // fully outside produce no entry.
                if (rect.Right >= plotArea.X && rect.Left <= plotArea.Right)
                {
                    if (rect.X < plotArea.X)
                    {
                        rect.Width -= plotArea.X - rect.X;
                        rect.X = (float)plotArea.X;
                    }
                    else if (rect.Right > plotArea.Right)
                    {
                        rect.Width -= rect.Right - plotArea.Right;
                    }

                    // A bar is kept only if roughly a third of its width remains visible; a
                    // 31-pixel bar needs a clipped width of at least 9.
                    if (rect.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            FitLabelToBounds(context, point, rect, baseline, valueAxis, plotArea);
                        }

                        object[] entry = new object[5];
                        bool above;
                        // Above is judged by the clipped centre's screen position. A zero-height
                        // bar at the baseline with value zero falls back to the axis direction.
                        if (rect.Y + rect.Height / 2f < baseline)
                        {
                            above = true;
                        }
                        else if (value != 0d)
                        {
                            above = false;
                        }
                        else
                        {
                            above = !valueAxis.IsReversed();
                        }

                        entry[0] = seriesId;
                        entry[1] = index;
                        entry[2] = labelRect;
                        entry[3] = categoryAxis;
                        entry[4] = above;
                        // The point's flag suppresses only the label entry; the bounds below are
                        // still recorded.
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add(entry);
                        }

                        // Bounds hold rectangle and above-flag pairs, and are filled only when the
                        // series' flag is set.
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            bounds.Add(rect);
                            bounds.Add(above);
                        }
                    }
                }
            }

            // This runs for every category that was not skipped, including those with a missing
            // point, where bounds stays empty. The points list accumulates across categories.
            BuildSegmentPoints(context, series, ref points, bounds);
        }

        return result;
    }
}
