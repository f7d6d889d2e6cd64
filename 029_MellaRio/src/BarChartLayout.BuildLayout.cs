/*
 * Lays out and draws one series as percent-stacked bars inside bounds, and returns label placement
 * records. It first picks the category axis, value axis and category list for the series' axis
 * group, then derives a baseline and a per-category slot width. For each category point, the bar
 * height is that point's share of the absolute total across every stacked series at the same
 * point. Bars are clipped to bounds and drawn through FitCellContent, and error-bar points may be
 * added. Each point's leader-line data goes to DrawConnector, which shares one connectors list
 * across all points by ref.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    private static ArrayList BuildLayout(Canvas canvas, ChartSeries2 series, Rectangle bounds)
    {
        PagePreview preview = series.Workbook();
        AxisKind axisKind = series.Visibility();
        // The pattern is fixed, so only series of this kind are counted for bar slots and
        // stacking.
        PatternKind2 pattern = PatternKind2.PercentStacked;
        SegmentCollection segments = preview.PageListHost();
        // Overlap and gap width arrive as percentages, so dividing by 100 turns 50 into 0.5 for
        // the bar-width formula below.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        int seriesCount;
        ArrayList categories;
        // Any AxisKind other than Primary takes the secondary axes and the SecondaryList
        // categories.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
            seriesCount = segments.CountByKeyAndMarker(AxisKind.Primary, pattern);
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            seriesCount = segments.CountByKeyAndMarker(AxisKind.Secondary, pattern);
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().SecondaryList, preview.IsDirty());
        }

        float baseline;
        // The baseline sits at the fraction LeftMargin/(LeftMargin-BottomMargin) of the height. It
        // is measured up from the bottom when FitToPage is set and down from the top otherwise.
        // With 100 and -50 on a 300 px plot, the fraction is 2/3, so the baseline is 200 px from
        // that edge.
        if (valueAxis.FitToPage())
        {
            baseline = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }

        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ValueRange range = categoryAxis.Kind();
        int minimum = (int)categoryAxis.BottomMargin();
        int maximum = (int)categoryAxis.LeftMargin();
        int slotCount;
        // These flags add one slot, so a unit difference of 4 gives 5 slots. Otherwise the raw
        // difference is used, and 0 is raised to 1 so the division below never uses zero.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            slotCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, preview.IsDirty()) + 1;
        }
        else
        {
            slotCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, preview.IsDirty());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList connectors = new ArrayList();
        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            LayoutNode point = series.Points().GetSample(pointIndex);
            // One slot holds seriesCount bars, each neighbour overlapping by the overlap fraction,
            // plus one gap. For example, a 120 px slot with 3 series, overlap 0 and gap 1.5 gives
            // bars 120/4.5 ≈ 26.7 px wide.
            float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            // Categories are parsed as integers, so text that is not an integer throws here.
            int category = int.Parse(categories[pointIndex].ToString());
            category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
            int slotIndex = LabelRenderer.GetUnitDifference(range, category, minimum, preview.IsDirty());
            float slotOffset = (float)(slotWidth * slotIndex);
            // Without either flag, bars centre on the tick, so the slot start moves back half a
            // slot.
            if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting())
            {
                slotOffset -= (float)(slotWidth / 2d);
            }

            float left;
            // A FitToPage category axis mirrors the layout, measuring from the right edge and
            // subtracting the bar width, so left still names the bar's left edge.
            if (categoryAxis.FitToPage())
            {
                left = bounds.X + bounds.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
            }
            else
            {
                left = bounds.X + slotOffset + gapSpace / 2f + 1f;
            }

            IList stacked = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[] { pattern });
            int stackIndex = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { pattern });
            // A series missing from the filtered list stops the whole layout, returning only the
            // labels collected so far and skipping DrawConnector for this point.
            if (stackIndex == -1)
            {
                return result;
            }

            int seriesIndex = series.SeriesIndex();
            // Each earlier stacked series moves this bar by barWidth minus overlapWidth. At 100%
            // overlap the shift is zero, so all stacked bars share one column.
            if (categoryAxis.FitToPage())
            {
                left -= stackIndex * (barWidth - overlapWidth);
            }
            else
            {
                left += stackIndex * (barWidth - overlapWidth);
            }

            ArrayList connectorPoints = new ArrayList();
            if (point != null)
            {
                double value = point.GetWidthValue();
                double stackedValue = value;
                double total = 0d;
                // Positive values stack only on the positive values below them, and negative
                // values only on the non-positive ones, so stackedValue ends up as the far end of
                // this segment.
                if (value >= 0d)
                {
                    for (int below = 0; below < stackIndex; below++)
                    {
                        LayoutNode belowPoint = ((ChartSeries2)stacked[below]).Points().GetSample(pointIndex);
                        if (belowPoint != null)
                        {
                            double belowValue = belowPoint.GetWidthValue();
                            if (belowValue > 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int below = 0; below < stackIndex; below++)
                    {
                        LayoutNode belowPoint = ((ChartSeries2)stacked[below]).Points().GetSample(pointIndex);
                        if (belowPoint != null)
                        {
                            double belowValue = belowPoint.GetWidthValue();
                            if (belowValue <= 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }

                // The total includes this series and every other stacked series, taken as absolute
                // values.
                for (int other = 0; other < stacked.Count; other++)
                {
                    LayoutNode otherPoint = ((ChartSeries2)stacked[other]).Points().GetSample(pointIndex);
                    if (otherPoint != null)
                    {
                        double otherValue = otherPoint.GetWidthValue();
                        total += Math.Abs(otherValue);
                    }
                }

                if (total == 0d)
                {
                    // A zero total skips the point entirely, including its DrawConnector call.
                    continue;
                }

                float axisSpan = (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin());
                // Values become percent of the total, then pixels. For example, value 30 of total
                // 120 is 25%; on a 100-unit axis span with a 400 px height, that gives 100 px.
                float height = (float)Math.Abs(value) * 100f / (float)total / axisSpan * bounds.Height;
                float top = (float)Math.Abs(stackedValue) * 100f / (float)total / axisSpan * bounds.Height;
                bool isEmpty = height == 0f;

                ChartSeries4 errorBars = series.FillFormat();
                // The error-bar origin starts at the bar centre on the baseline and is later moved
                // to the stacked end of the bar.
                if (errorBars != null && errorBars.Kind() != ChartKind.Horizontal)
                {
                    PointF errorOrigin = new PointF(left + barWidth / 2f, baseline);
                    double plusValue = 0d;
                    double minusValue = 0d;
                    // Custom reads plus and minus per point from Items and Values, using 0 when a
                    // list is too short. FixedValue uses Weight for both, Percentage uses Weight
                    // percent of |value|, and any other kind leaves both at 0.
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            plusValue = errorBars.Items().Count > pointIndex
                                ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex])
                                : 0d;
                            minusValue = errorBars.Values().Count > pointIndex
                                ? errorBars.ConvertToDouble(errorBars.Values()[pointIndex])
                                : 0d;
                            break;
                        case StepKind2.FixedValue:
                            plusValue = errorBars.Weight();
                            minusValue = plusValue;
                            break;
                        case StepKind2.Percentage:
                            plusValue = errorBars.Weight() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    // Error amounts are scaled to percent of the total so they share the bars'
                    // scale.
                    minusValue = minusValue * 100d / total;
                    plusValue = plusValue * 100d / total;
                    float plusLength = (float)plusValue / axisSpan * bounds.Height;
                    float minusLength = (float)minusValue / axisSpan * bounds.Height;
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            errorOrigin.Y -= top;
                        }
                        else
                        {
                            errorOrigin.Y += top;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorOrigin.Y += top;
                        }
                        else
                        {
                            errorOrigin.Y -= top;
                        }
                    }

                    errorBars.AddPoint(errorOrigin, plusLength, minusLength);
                }

                // Here top turns from the stacked extent into the rectangle's top edge, using the
                // height to reach back toward the baseline on the side where the bar grows upward
                // on screen.
                if (valueAxis.FitToPage())
                {
                    top = value < 0d ? baseline - top : baseline + top - height;
                }
                else
                {
                    top = value < 0d ? baseline + top - height : baseline - top;
                }

                // With a visible line the bar is drawn one pixel shorter; the rectangle below adds
                // one pixel back.
                if (point.GetMainController().HasVisibleLine())
                {
                    height--;
                }

                RectangleF barRect = new RectangleF(left, top, barWidth, height + 1f);
                // The label keeps the unclipped rectangle, while the bar itself is clipped.
                RectangleF labelRect = new RectangleF(barRect.X, barRect.Y, barRect.Width, barRect.Height);
                if (barRect.Y < bounds.Y)
                {
                    barRect.Height -= bounds.Y - barRect.Y;
                    barRect.Y = bounds.Y;
                }

                // One pixel of overhang below the bottom is allowed before clipping.
                if (barRect.Bottom > bounds.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - bounds.Bottom;
                }

                // A bar lying wholly outside bounds horizontally is neither drawn nor labelled.
                if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
                {
                    if (barRect.X < bounds.X)
                    {
                        barRect.Width -= bounds.X - barRect.X;
                        barRect.X = bounds.X;
                    }
                    else if (barRect.Right > bounds.Right)
                    {
                        barRect.Width -= barRect.Right - bounds.Right;
                    }

                    // A clipped bar is skipped when too little of it remains. For barWidth 31 the
                    // threshold is 10, so a clipped width of at least 9 is still drawn.
                    if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            FitCellContent(canvas, point, barRect, baseline, valueAxis, bounds);
                        }

                        object[] labelInfo = new object[5];
                        bool isAbove;
                        // A bar whose centre lies above the baseline is flagged above. A
                        // zero-value bar falls back on the value axis FitToPage setting.
                        if (barRect.Y + barRect.Height / 2f < baseline)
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
                        labelInfo[2] = labelRect;
                        labelInfo[3] = categoryAxis;
                        labelInfo[4] = isAbove;
                        // Expanded points are still drawn but return no label record.
                        if (!point.GetIsExpanded())
                        {
                            result.Add(labelInfo);
                        }

                        if (series.ShowLeaderLines())
                        {
                            // Connector data is stored as pairs: the clipped rectangle followed by
                            // its above flag.
                            connectorPoints.Add(barRect);
                            connectorPoints.Add(isAbove);
                        }
                    }
                }
            }

            // DrawConnector runs for each point that reaches this line, even when connectorPoints
            // is empty.
            DrawConnector(canvas, series, ref connectors, connectorPoints);
        }

        return result;
    }
}
