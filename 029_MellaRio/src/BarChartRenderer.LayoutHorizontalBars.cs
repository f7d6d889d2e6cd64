/*
 * Lays out one series group of a horizontal bar chart and draws parts of it. It picks the category
 * and value axes for the group's axis, finds the pixel origin bars are measured from, and hands
 * off to LayoutBars when the category axis uses a Custom scale. Otherwise each sample gets a
 * vertical slot from its category index and the group's position among bar groups on that axis.
 * Its horizontal extent stacks on earlier groups' same-sign values at that index. Kept bars are
 * clipped to the plot area, captioned, may add an error-bar point, and are returned as entries,
 * while DrawSeriesLine joins consecutive drawn bars with leader lines.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartRenderer
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries {series index, sample index, clipped RectangleF,
    /// alignRight}. Bars that are clipped away, too thin, or pinned are left out.
    /// </summary>
    internal static ArrayList LayoutHorizontalBars(Canvas canvas, ChartView view, ChartSeriesGroup group, Rectangle plotArea, int categoryCount)
    {
        AxisKind layoutMode = group.GetLayoutMode();
        PatternKind2 barTag = PatternKind2.Bar;
        ElementList elements = view.GetDataSeries();
        ChartLayout categoryAxis;
        ChartLayout valueAxis;
        int groupCount;

        if (layoutMode == AxisKind.Primary)
        {
            categoryAxis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
            // groupCount is the number of bar groups on the same axis kind and sets how many bars
            // share one category slot.
            groupCount = elements.CountByKindAndTag(AxisKind.Primary, barTag);
        }
        else
        {
            categoryAxis = view.GetYAxis();
            valueAxis = view.GetLegend();
            groupCount = elements.CountByKindAndTag(AxisKind.Secondary, barTag);
        }

        float origin = 0f;
        // LeftMargin() minus BottomMargin() is the value span used as the divisor in every pixel
        // conversion below. For example, LeftMargin 10, BottomMargin -10, plot X 50 and width 200
        // put origin at 50 + 10/20*200 = 150, or mirrored from the right edge otherwise.
        if (valueAxis.FitToPage())
        {
            origin = plotArea.X + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
        }
        else
        {
            origin = plotArea.Right - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
        }

        if (categoryAxis.PrimaryScale() == Orientation2.Custom)
        {
            return LayoutBars(canvas, view, group, plotArea, origin);
        }

        float overlap = group.Overlap() / 100f;
        float gapWidth = group.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int slotCount = 0;
        // Between-categories axes and printing give each category a full slot. Otherwise
        // categories sit on slot boundaries, so there is one slot fewer, kept at least 1 so a
        // single category still gets a height.
        if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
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

        double slotSize = (double)plotArea.Height / (double)slotCount;
        // siblings and position come from the same match on layout mode and bar tag, so
        // siblings[k] for k < position are exactly the groups stacked beneath this one. A group
        // not found among them yields an empty result.
        IList siblings = elements.CollectMatches(layoutMode, new PatternKind2[] { barTag });
        int position = elements.IndexOfMatch(group, layoutMode, new PatternKind2[] { barTag });
        if (position == -1)
        {
            return result;
        }

        int seriesIndex = group.GetIndex();
        SampleCollection samples = group.GetSamples();
        ArrayList previousBar = new ArrayList();

        for (int index = 0; index < samples.Count; index++)
        {
            ShapeElement sample = samples.ItemAt(index);
            // Each slot holds groupCount bars, less the overlapped parts, plus one gap. With
            // slotSize 60, two groups, overlap 0 and gap width 100%, the bar height is 60/3 = 20,
            // the gap is 20, and position 1 starts at 10 + 20 = 30 within the slot.
            float barHeight = (float)slotSize / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float shift = position * (barHeight - overlapHeight);
            float top = (float)slotSize * index + gapHeight / 2f + shift;
            if (!categoryAxis.IsBetweenCategories() && !view.IsPrinting())
            {
                // Moves bars back half a slot so each category is centred on its boundary rather
                // than inside a slot.
                top -= (float)(slotSize / 2d);
            }
            if (categoryAxis.FitToPage())
            {
                top = plotArea.Y + top;
            }
            else
            {
                // When the category axis is not FitToPage, categories run upward from the plot
                // bottom, so the bar's own height is subtracted as well.
                top = plotArea.Y + plotArea.Height - top - barHeight;
            }

            ArrayList currentBar = new ArrayList();
            if (sample != null)
            {
                double value = sample.GetWidthValue();
                double offset = value;
                // Positive values stack only on earlier positive values and negative ones only on
                // earlier non-positive ones; missing samples are skipped. With earlier values 3
                // and -2, a value 4 gets offset 7 and a value -1 gets offset -3.
                if (value >= 0d)
                {
                    for (int k = 0; k < position; k++)
                    {
                        ShapeElement other = ((ChartSeriesGroup)siblings[k]).GetSamples().ItemAt(index);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue > 0d)
                            {
                                offset += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < position; k++)
                    {
                        ShapeElement other = ((ChartSeriesGroup)siblings[k]).GetSamples().ItemAt(index);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue <= 0d)
                            {
                                offset += otherValue;
                            }
                        }
                    }
                }

                float barWidth = (float)Math.Abs(value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                // left here is the pixel distance from origin to the bar's far stacked end, not
                // yet a coordinate. Value 4, offset 7, span 20 and width 200 give barWidth 40 and
                // distance 70.
                float left = (float)Math.Abs(offset) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                bool isZeroWidth = barWidth == 0f;

                ChartSeries3 errorBars = group.GetFillSeries();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    // Custom reads per-sample plus and minus amounts, using 0 past the end of
                    // either list. Fixed uses Weight() for both sides, and Percentage takes
                    // Weight() percent of the bar's absolute value. Any other kind leaves both at
                    // 0.
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            plusValue = errorBars.Items().Count > index ? errorBars.ToDouble(errorBars.Items()[index]) : 0d;
                            minusValue = errorBars.Values().Count > index ? errorBars.ToDouble(errorBars.Values()[index]) : 0d;
                            break;
                        case StepKind2.Fixed:
                            plusValue = errorBars.Weight();
                            minusValue = plusValue;
                            break;
                        case StepKind2.Percentage:
                            plusValue = errorBars.Weight() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    plusLength = (float)plusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                    minusLength = (float)minusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;

                    // The anchor moves to the stacked offset, on the same side as where the bar
                    // itself is placed below.
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            anchor.X += left;
                        }
                        else
                        {
                            anchor.X -= left;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= left;
                        }
                        else
                        {
                            anchor.X += left;
                        }
                    }

                    errorBars.AddPoint(anchor, plusLength, minusLength);
                }

                // The rectangle's X is its left edge, so the bar is placed from its far end or
                // back from it by barWidth. Continuing the example with origin 150 and the axis
                // not FitToPage, a positive bar spans 180 to 220.
                if (valueAxis.FitToPage())
                {
                    if (value >= 0d)
                    {
                        left = origin - left;
                    }
                    else
                    {
                        left = origin + left - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = origin + left - barWidth;
                    }
                    else
                    {
                        left = origin - left;
                    }
                }

                RectangleF bounds = new RectangleF(left, top, barWidth, barHeight);
                if (bounds.X < plotArea.X)
                {
                    bounds.Width -= plotArea.X - bounds.X;
                    bounds.X = plotArea.X;
                }
                // Overshoot up to one pixel past the right edge is tolerated. Beyond that, the
                // width is trimmed to end exactly at plotArea.Right.
                if (bounds.Right > plotArea.Right + 1)
                {
                    bounds.Width -= bounds.Right - plotArea.Right;
                }

                // Bars wholly above or below the plot produce nothing. A partly visible bar is
                // trimmed on one side only.
                if (bounds.Bottom >= plotArea.Y && bounds.Y <= plotArea.Bottom)
                {
                    if (bounds.Y < plotArea.Y)
                    {
                        bounds.Height -= plotArea.Y - bounds.Y;
                        bounds.Y = plotArea.Y;
                    }
                    else if (bounds.Bottom > plotArea.Bottom)
                    {
                        bounds.Height -= bounds.Bottom - plotArea.Bottom;
                    }

                    // Keeps the bar only if about a third of its height survives clipping. For
                    // barHeight 20, the clipped height must be at least 19/3 - 1, about 5.33.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        // Zero-width bars get no caption but still produce an entry and can anchor
                        // leader lines.
                        if (!isZeroWidth)
                        {
                            DrawCaption(canvas, sample, bounds, view.GetPalette(group.IsSelected()).GetColor(seriesIndex), origin, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool alignRight;
                        // alignRight says which vertical edge faces away from the origin. A zero
                        // value whose centre is not left of the origin takes the opposite of the
                        // value axis's FitToPage.
                        if (bounds.X + bounds.Width / 2f < origin)
                        {
                            alignRight = false;
                        }
                        else if (value != 0d)
                        {
                            alignRight = true;
                        }
                        else
                        {
                            alignRight = !valueAxis.FitToPage();
                        }

                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = bounds;
                        entry[3] = alignRight;
                        // Pinned samples are still drawn and still take part in leader lines, but
                        // are not returned.
                        if (!sample.GetIsPinned())
                        {
                            result.Add(entry);
                        }

                        if (group.ShowLeaderLines())
                        {
                            currentBar.Add(bounds);
                            currentBar.Add(alignRight);
                        }
                    }
                }
            }

            // Called for every sample, even null or dropped ones. An empty currentBar leaves
            // previousBar unchanged, so the next drawn bar connects back to the last one drawn.
            DrawSeriesLine(canvas, group, ref previousBar, currentBar);
        }

        return result;
    }

    /// <summary>
    /// previousBar and currentBar each hold either nothing or exactly {RectangleF, alignRight}.
    /// previousBar is passed by ref so the caller's list advances to the newest drawn bar.
    /// </summary>
    private static void DrawSeriesLine(Canvas canvas, ChartSeriesGroup group, ref ArrayList previousBar, ArrayList currentBar)
    {
        if (previousBar.Count > 0 && currentBar.Count > 0 && group.ShowLeaderLines())
        {
            RectangleF previousBounds = (RectangleF)previousBar[0];
            bool previousRight = (bool)previousBar[1];
            RectangleF currentBounds = (RectangleF)currentBar[0];
            bool currentRight = (bool)currentBar[1];
            PointF start;
            PointF end;

            // When the previous bar lies above the current one, the line runs from its bottom
            // corner to the current bar's top corner, otherwise top to bottom. Each corner is on
            // the bar's alignRight side.
            if (previousBounds.Y < currentBounds.Y)
            {
                start = previousRight
                    ? new PointF(previousBounds.Right, previousBounds.Bottom)
                    : new PointF(previousBounds.Left, previousBounds.Bottom);
                end = currentRight
                    ? new PointF(currentBounds.Right, currentBounds.Top)
                    : new PointF(currentBounds.Left, currentBounds.Top);
            }
            else
            {
                start = previousRight
                    ? new PointF(previousBounds.Right, previousBounds.Top)
                    : new PointF(previousBounds.Left, previousBounds.Top);
                end = currentRight
                    ? new PointF(currentBounds.Right, currentBounds.Bottom)
                    : new PointF(currentBounds.Left, currentBounds.Bottom);
            }

            LineStyleRenderer.DrawLineBetween(canvas, start, end, group.GetSurfaceFormat());
        }

        if (currentBar.Count > 0)
        {
            previousBar = currentBar;
        }
    }
}
