/*
 * Lays out one series of a 100% stacked column chart, where each bar's height is its share of the
 * category's total absolute value. BuildColumns picks the category and value axes and the bar
 * count from the series' axis group, finds the baseline and slot widths, and then for each point
 * stacks the earlier series of the same sign to find where its bar ends. It records any error bar,
 * clips the bar to the plot area, fills it, and collects label data. Leader lines between bars of
 * consecutive points are drawn through DrawConnector, which carries the previous bar across
 * iterations.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns one five-element object array per labelled bar: series index, point index, unclipped
    /// bounds, category axis and an above-baseline flag. The list is empty when the series is not
    /// found among the group's bar series.
    /// </summary>
    internal static ArrayList BuildColumns(Canvas canvas, ChartSeries2 series, Rectangle plotArea, int categoryCount)
    {
        PagePreview preview = series.Workbook();
        AxisKind axisKind = series.Visibility();
        PatternKind2 pattern = PatternKind2.Bar;
        SegmentCollection segments = preview.PageListHost();

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        int barCount;
        // Each axis group has its own axis pair, and barCount counts only that group's Bar-pattern
        // series, so bars share a slot only with series on the same group.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
            barCount = segments.CountByKeyAndMarker(AxisKind.Primary, pattern);
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            barCount = segments.CountByKeyAndMarker(AxisKind.Secondary, pattern);
        }

        // A vertical category axis means horizontal bars, so the whole layout is handed to
        // BuildLayout.
        if (categoryAxis.Orientation() == Orientation2.Vertical)
        {
            return BuildLayout(canvas, series, plotArea);
        }

        float baseLine;
        // The baseline sits at LeftMargin/(LeftMargin - BottomMargin) of the height, measured up
        // from the bottom when FitToPage is set and down from the top otherwise. With 20 and -80
        // the span is 100, so the baseline is 20% of the height from that edge.
        if (valueAxis.FitToPage())
        {
            baseLine = plotArea.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }
        else
        {
            baseLine = plotArea.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }

        // Overlap and gap width come in as percents and become fractions, for example 50 becomes
        // 0.5.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int slotCount = 0;
        int categories = categoryCount;
        if (categoryAxis.isSelectable)
        {
            categories = (int)categoryAxis.LeftMargin();
        }
        // Between-category axes or printing give each category a full slot. Otherwise categories
        // sit on tick marks, so there is one slot fewer, but at least one so the width division
        // never divides by zero.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            slotCount = categories;
        }
        else
        {
            slotCount = categories - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)plotArea.Width / (double)slotCount;
        float offset = 0f;
        IList groupSeries = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[] { pattern });
        // seriesPosition is this series' place among the group's bar series; it sets both the
        // sideways offset and which earlier series are stacked below it.
        int seriesPosition = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { pattern });
        if (seriesPosition == -1)
        {
            return result;
        }

        int seriesIndex = series.SeriesIndex();
        SampleCollection2 points = series.Points();
        // Holds the bounds and above flag of the last drawn bar, so a leader line can reach back
        // over points that drew nothing.
        ArrayList previousLabel = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            LayoutNode point = points.GetSample(pointIndex);
            // With slotWidth 100, 2 bars, overlap 0.5 and gap 1.5, the divisor is 2 - 0.5 + 1.5 =
            // 3, so barWidth is 33.3, half the gap (25) goes on each side, and the second series
            // is shifted by 33.3 - 16.7 = 16.7.
            float barWidth = (float)slotWidth / (barCount - overlap * (barCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            offset = seriesPosition * (barWidth - overlapWidth);
            float barLeft = (float)slotWidth * pointIndex + gapSpace / 2f + offset;
            // On-tick layouts shift bars left by half a slot so each group centres on its tick.
            if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting())
            {
                barLeft -= (float)(slotWidth / 2d);
            }
            // A reversed category axis mirrors the bar inside the plot area; barWidth is
            // subtracted so the left edge stays the left edge.
            if (categoryAxis.FitToPage())
            {
                barLeft = plotArea.X + plotArea.Width - barLeft - barWidth;
            }
            else
            {
                barLeft = plotArea.X + barLeft;
            }

            ArrayList currentLabel = new ArrayList();
            if (point != null)
            {
                double value = point.GetWidthValue();
                double stackedValue = value;
                double totalValue = 0d;
                // Positive values stack only on earlier positive values and negative ones only on
                // earlier non-positive values. With earlier values 30 and -10 and this value 60,
                // stackedValue is 90.
                if (value >= 0d)
                {
                    for (int index = 0; index < seriesPosition; index++)
                    {
                        LayoutNode other = ((ChartSeries2)groupSeries[index]).Points().GetSample(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue > 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < seriesPosition; index++)
                    {
                        LayoutNode other = ((ChartSeries2)groupSeries[index]).Points().GetSample(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // The total sums absolute values of every series in the group at this point,
                // including later ones, so each category's bars add up to 100%.
                for (int index = 0; index < groupSeries.Count; index++)
                {
                    LayoutNode other = ((ChartSeries2)groupSeries[index]).Points().GetSample(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.GetWidthValue();
                        totalValue += Math.Abs(otherValue);
                    }
                }

                // A category whose total is zero draws nothing, and continue also skips
                // DrawConnector, so previousLabel keeps the earlier bar.
                if (totalValue == 0d)
                {
                    continue;
                }

                // Both lengths are percents of the total mapped through the axis span. barHeight
                // is this bar's own share; barTop is the distance from the baseline to the far end
                // of the stack. With total 100 and span 100, the value 60 over 30 gives 60% and
                // 90% of the height.
                float barHeight = (float)Math.Abs(value) * 100f / (float)totalValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                float barTop = (float)Math.Abs(stackedValue) * 100f / (float)totalValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                bool isEmptyBar = false;
                if (barHeight == 0f)
                {
                    isEmptyBar = true;
                }

                ChartSeries4 errorBars = series.FillFormat();
                if (errorBars != null && errorBars.Kind() != ChartKind.None)
                {
                    // The error bar is anchored at the bar's horizontal centre and moved from the
                    // baseline to the stack end, in the direction set by the value's sign and the
                    // axis direction.
                    PointF errorPoint = new PointF(barLeft + barWidth / 2f, baseLine);
                    double plusValue = 0d;
                    double minusValue = 0d;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            // Custom plus and minus amounts are read per point from two separate
                            // lists, and 0 is used when a list is shorter than the point index.
                            plusValue = errorBars.Items().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0d;
                            minusValue = errorBars.Values().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Values()[pointIndex]) : 0d;
                            break;
                        case StepKind2.FixedValue:
                            plusValue = errorBars.Weight();
                            minusValue = plusValue;
                            break;
                        case StepKind2.Percentage:
                            // A percentage error is that percent of the point's absolute value,
                            // the same on both sides.
                            plusValue = errorBars.Weight() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }
                    // Error amounts are scaled like bar values: turned into percents of the
                    // category total, then into pixels through the axis span.
                    minusValue = minusValue * 100d / totalValue;
                    plusValue = plusValue * 100d / totalValue;
                    plusLength = (float)plusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                    minusLength = (float)minusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            errorPoint.Y -= barTop;
                        }
                        else
                        {
                            errorPoint.Y += barTop;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorPoint.Y += barTop;
                        }
                        else
                        {
                            errorPoint.Y -= barTop;
                        }
                    }
                    errorBars.AddPoint(errorPoint, plusLength, minusLength);
                }

                // barTop becomes a screen Y. For values growing away from the baseline the stack
                // end is the top edge; for the other direction the top edge is the stack end minus
                // the bar's own height.
                if (valueAxis.FitToPage())
                {
                    if (value < 0d)
                    {
                        barTop = baseLine - barTop;
                    }
                    else
                    {
                        barTop = baseLine + barTop - barHeight;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        barTop = baseLine + barTop - barHeight;
                    }
                    else
                    {
                        barTop = baseLine - barTop;
                    }
                }

                // The rectangle below adds 1 to the height, so a bar whose point has a visible
                // line ends up exactly barHeight tall, and other bars are one pixel taller.
                if (point.GetMainController().HasVisibleLine())
                {
                    barHeight--;
                }

                RectangleF bounds = new RectangleF(barLeft, barTop, barWidth, barHeight + 1f);
                // The unclipped rectangle is kept for labels; only the clipped one is filled.
                RectangleF originalBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                if (bounds.Y < plotArea.Y)
                {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = plotArea.Y;
                }
                // The bottom may exceed the plot area by one pixel before it is clipped.
                if (bounds.Bottom > plotArea.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // Bars wholly outside the plot area horizontally get no fill, no label and no
                // leader line.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                {
                    if (bounds.X < plotArea.X)
                    {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = plotArea.X;
                    }
                    else if (bounds.Right > plotArea.Right)
                    {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }

                    // Bars clipped to less than about a third of their width are dropped. For
                    // barWidth 31 the threshold is 10, so a clipped width of 9 or more still
                    // counts.
                    if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        // Zero-height bars are not filled but still get a label entry.
                        if (!isEmptyBar)
                        {
                            FitCellContent(canvas, point, bounds, baseLine, valueAxis, plotArea);
                        }

                        object[] labelInfo = new object[5];
                        bool isAbove;
                        // A bar centred above the baseline is above; a zero-valued bar has no
                        // height to judge by, so the axis direction decides.
                        if (bounds.Y + bounds.Height / 2f < baseLine)
                        {
                            isAbove = true;
                        }
                        else if (value != 0d)
                        {
                            isAbove = false;
                        }
                        else
                        {
                            isAbove = !valueAxis.FitToPage();
                        }

                        labelInfo[0] = seriesIndex;
                        labelInfo[1] = pointIndex;
                        labelInfo[2] = originalBounds;
                        labelInfo[3] = categoryAxis;
                        labelInfo[4] = isAbove;
                        // Expanded points are drawn and can carry leader lines, but are left out
                        // of the returned label list.
                        if (!point.GetIsExpanded())
                        {
                            result.Add(labelInfo);
                        }

                        if (series.ShowLeaderLines())
                        {
                            currentLabel.Add(bounds);
                            currentLabel.Add(isAbove);
                        }
                    }
                }
            }

            DrawConnector(canvas, series, ref previousLabel, currentLabel);
        }

        return result;
    }

    /// <summary>
    /// Draws one leader line between the previous drawn bar and the current one, then makes the
    /// current bar the previous one.
    /// </summary>
    private static void DrawConnector(Canvas canvas, ChartSeries2 series, ref ArrayList previousLabel, ArrayList currentLabel)
    {
        if (previousLabel.Count > 0 && currentLabel.Count > 0 && series.ShowLeaderLines())
        {
            RectangleF previousBounds = (RectangleF)previousLabel[0];
            bool previousAbove = (bool)previousLabel[1];
            RectangleF currentBounds = (RectangleF)currentLabel[0];
            bool currentAbove = (bool)currentLabel[1];
            PointF start;
            PointF end;
            // When the previous bar is on the left, the line runs from its right edge to the
            // current bar's left edge; on a mirrored axis the edges swap. Each end uses the top
            // corner for a bar above the baseline and the bottom corner otherwise.
            if (previousBounds.X < currentBounds.X)
            {
                start = previousAbove ? new PointF(previousBounds.Right, previousBounds.Top) : new PointF(previousBounds.Right, previousBounds.Bottom);
                end = currentAbove ? new PointF(currentBounds.Left, currentBounds.Top) : new PointF(currentBounds.Left, currentBounds.Bottom);
            }
            else
            {
                start = previousAbove ? new PointF(previousBounds.Left, previousBounds.Top) : new PointF(previousBounds.Left, previousBounds.Bottom);
                end = currentAbove ? new PointF(currentBounds.Right, currentBounds.Top) : new PointF(currentBounds.Right, currentBounds.Bottom);
            }
            series.SurfaceFormat().DrawLine(start, end);
        }

        // An empty currentLabel leaves previousLabel unchanged, so the next drawn bar connects
        // across gaps from null, clipped or narrow points.
        if (currentLabel.Count > 0)
        {
            previousLabel = currentLabel;
        }
    }
}
