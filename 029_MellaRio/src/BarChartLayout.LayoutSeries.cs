/*
 * Computes screen positions for one series of a 100-percent-stacked line chart and draws the parts
 * that depend on those positions. It picks an axis pair by the series' axis kind and hands
 * vertical category axes to LayoutNodes. Otherwise it walks the series that share that kind,
 * turning each point's share of the category total into a y offset from a zero line. The target
 * series' points are returned as object arrays and its lines go to DrawSeriesLines. The other
 * series' points feed a second pass that draws per-category min-to-max lines and first-to-last
 * bars, after which the target's points are clipped to the bounds.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    internal static ArrayList LayoutSeries(Canvas canvas, ChartSeries2 series, Rectangle bounds, float baseline, int pointCount)
    {
        PagePreview workbook = series.Workbook();
        // Only series of these two kinds are stacked together; FilterByKeyAndMarkers and
        // IndexOfFiltered both get this same array, so list order and position agree.
        PatternKind2[] stackedKinds = new PatternKind2[2];
        stackedKinds[0] = PatternKind2.LineStacked100;
        stackedKinds[1] = PatternKind2.LineMarkersStacked100;
        AxisKind axisKind = series.Visibility();

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = workbook.HorizontalBar();
            valueAxis = workbook.RulerTopHost();
        }
        else
        {
            categoryAxis = workbook.VerticalBar();
            valueAxis = workbook.RulerLeftHost();
        }

        // A vertical category axis skips all the layout below and returns LayoutNodes' result
        // instead.
        if (categoryAxis.Orientation() == Orientation2.Vertical)
        {
            return LayoutNodes(canvas, series, bounds, baseline);
        }

        // zeroLine is the y where value zero sits: LeftMargin over (LeftMargin - BottomMargin), as
        // a fraction of the height, measured up from the bottom, or down from the top when
        // FitToPage is set. With LeftMargin 75, BottomMargin -25, bounds.Y 20 and Height 200, the
        // fraction is 0.75 (150 pixels), giving 70 from the bottom or 170 from the top.
        float zeroLine;
        if (valueAxis.FitToPage())
        {
            zeroLine = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }
        else
        {
            zeroLine = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }

        SegmentCollection segments = workbook.PageListHost();
        // GapWidth is read as a percentage, so 150 becomes 1.5; only the bar width in the second
        // pass uses it.
        float gapRatio = series.GapWidth() / 100f;
        bool isHidden = series.IsHidden();
        LineFormat lineFormat = series.LineFormat();
        LineFormat labelFormat = series.LabelFormat();
        CellViewport categoryLabels = series.CategoryLabels();
        CellViewport valueLabels = series.ValueLabels();
        ArrayList result = new ArrayList();

        int categoryCount = pointCount;
        // When isSelectable is set, the category count comes from the axis's LeftMargin,
        // truncated, rather than pointCount; the point loop still runs to pointCount.
        if (categoryAxis.isSelectable)
        {
            categoryCount = (int)categoryAxis.LeftMargin();
        }

        // Between categories, or when printing, each category gets its own slot and points sit at
        // slot centres. Otherwise points sit on slot edges, so 5 categories need 4 slots; a single
        // category is kept at 1 slot to avoid dividing by zero.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || workbook.IsPrinting())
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

        double slotWidth = (double)bounds.Width / (double)slotCount;
        // seriesPoints keeps one point list per processed series, aligned by point index with
        // nulls for gaps; currentPoints holds only the target's points for the final clipping.
        ArrayList seriesPoints = new ArrayList();
        ArrayList currentPoints = new ArrayList();
        IList stackedSeries = segments.FilterByKeyAndMarkers(axisKind, stackedKinds);

        for (int seriesNumber = 0; seriesNumber < stackedSeries.Count; seriesNumber++)
        {
            ChartSeries2 current = (ChartSeries2)stackedSeries[seriesNumber];
            bool isTarget = current.Equals(series);
            // While a render is pending, or when neither the min-to-max lines nor the bars are
            // wanted, only the target series is laid out, because the other series' points are
            // used only by the second pass.
            if (workbook.IsRenderPending() && !isTarget)
            {
                continue;
            }
            if (!series.IsPlotOrderFixed() && !series.IsExploded() && !isTarget)
            {
                continue;
            }

            // seriesPosition is the series' place in the stacked list; series at earlier positions
            // stack beneath it.
            int seriesPosition = segments.IndexOfFiltered(current, axisKind, stackedKinds);
            int seriesIndex = current.SeriesIndex();
            ArrayList points = new ArrayList();
            SampleCollection2 samples = current.Points();

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                LayoutNode sample = samples.GetSample(pointIndex);
                // Missing or expanded samples add null to both lists so indexes stay aligned with
                // pointIndex.
                if (sample == null || sample.GetIsExpanded())
                {
                    points.Add(null);
                    if (isTarget)
                    {
                        currentPoints.Add(null);
                    }
                    continue;
                }

                // x starts one pixel past the slot's left edge, moves half a slot right when
                // centred, and is mirrored from the right edge when the category axis has
                // FitToPage set. With slotWidth 50 and pointIndex 2, x is 101, or 126 when
                // centred, before bounds.X is applied.
                double x = (float)slotWidth * pointIndex + 1f;
                if (categoryAxis.IsBetweenCategories() || workbook.IsPrinting())
                {
                    x += (float)(slotWidth / 2d);
                }
                if (categoryAxis.FitToPage())
                {
                    x = bounds.X + bounds.Width - x;
                }
                else
                {
                    x = bounds.X + x;
                }

                double value = sample.GetWidthValue();
                double stacked = value;
                double total = 0d;
                // Non-negative values stack only on earlier positive values, and negative values
                // only on earlier non-positive ones, so the two directions grow apart from the
                // zero line. Values of 30 and 20 at positions 0 and 1 give the second series a
                // stacked value of 50.
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        LayoutNode other = ((ChartSeries2)stackedSeries[k]).Points().GetSample(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue > 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        LayoutNode other = ((ChartSeries2)stackedSeries[k]).Points().GetSample(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue <= 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }

                // total sums the absolute values of every series at this index, including later
                // series and the target itself.
                for (int k = 0; k < stackedSeries.Count; k++)
                {
                    LayoutNode other = ((ChartSeries2)stackedSeries[k]).Points().GetSample(pointIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.GetWidthValue());
                    }
                }

                // offset turns the stacked sum into a percentage of total and then into pixels
                // over the axis range. A stacked 50 of a total of 50 is 100 percent, which with a
                // range of 100 and a height of 200 is 200 pixels. A zero total leaves the point on
                // the zero line.
                float offset = 0f;
                if (total != 0d)
                {
                    offset = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                }

                // Error bars are built only for the target series. Custom takes per-point plus and
                // minus values and falls back to 0 when a list is too short, Fixed uses the weight
                // in both directions, and Percentage takes that percent of the point's absolute
                // value.
                ChartSeries4 errorBars = series.FillFormat();
                if (errorBars != null && errorBars.Kind() != ChartKind.None && isTarget)
                {
                    PointF origin = new PointF((float)x, zeroLine);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            plus = errorBars.Items().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0d;
                            minus = errorBars.Values().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Values()[pointIndex]) : 0d;
                            break;
                        case StepKind2.Fixed:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percentage:
                            plus = errorBars.Weight() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are rescaled to percentages of the same total so they match
                    // the stacked scale before conversion to pixels.
                    if (total != 0d)
                    {
                        minus = minus * 100d / total;
                        plus = plus * 100d / total;
                    }

                    float plusLength = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                    float minusLength = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;

                    // The error bar origin moves in the same direction as the point's y below.
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            origin.Y -= offset;
                        }
                        else
                        {
                            origin.Y += offset;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            origin.Y += offset;
                        }
                        else
                        {
                            origin.Y -= offset;
                        }
                    }

                    errorBars.AddPoint(origin, plusLength, minusLength);
                }

                // Negative values move away from the zero line in the opposite direction to
                // positive ones, and FitToPage swaps which direction that is.
                float y;
                if (valueAxis.FitToPage())
                {
                    y = value < 0d ? zeroLine - offset : zeroLine + offset;
                }
                else
                {
                    y = value < 0d ? zeroLine + offset : zeroLine - offset;
                }

                PointF point = new PointF((float)x, y);
                points.Add(point);
                if (isTarget)
                {
                    // When isHidden is set, a vertical line runs from the point to the baseline y.
                    if (isHidden)
                    {
                        lineFormat.DrawLine((float)x, y, (float)x, baseline);
                    }
                    currentPoints.Add(point);
                    result.Add(new object[] { seriesIndex, pointIndex, point, categoryAxis });
                }
            }

            if (isTarget)
            {
                DrawSeriesLines(canvas, current, points, bounds);
            }
            seriesPoints.Add(points);
        }

        // The second pass runs per category over the collected point lists and skips any series
        // whose point there is null or missing.
        if (!workbook.IsRenderPending())
        {
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                bool hasHigh = false;
                bool hasLow = false;
                float high = 0f;
                float low = 0f;
                float lineX = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float first = 0f;
                float last = 0f;

                for (int k = 0; k < seriesPoints.Count; k++)
                {
                    ArrayList points = (ArrayList)seriesPoints[k];
                    if (points.Count <= pointIndex || points[pointIndex] == null)
                    {
                        continue;
                    }

                    PointF point = (PointF)points[pointIndex];
                    lineX = point.X;
                    // high and low end up as the largest and smallest y among the series' points;
                    // hasLow is set once a second point is seen.
                    if (!hasHigh)
                    {
                        high = point.Y;
                        hasHigh = true;
                    }
                    else if (!hasLow)
                    {
                        if (high < point.Y)
                        {
                            low = high;
                            high = point.Y;
                        }
                        else
                        {
                            low = point.Y;
                        }
                        hasLow = true;
                    }
                    else
                    {
                        if (high < point.Y)
                        {
                            high = point.Y;
                        }
                        if (low > point.Y)
                        {
                            low = point.Y;
                        }
                    }

                    // first comes only from the first list and last only from the final list, so a
                    // single list, or a null at either end, draws no bar for that category.
                    if (k == 0)
                    {
                        first = point.Y;
                        hasFirst = true;
                    }
                    else if (k == seriesPoints.Count - 1)
                    {
                        last = point.Y;
                        hasLast = true;
                    }
                }

                // The min-to-max line needs at least two non-null points in the category.
                if (series.IsExploded() && hasHigh && hasLow)
                {
                    labelFormat.DrawLine(lineX, high, lineX, low);
                }

                if (series.IsPlotOrderFixed() && hasFirst && hasLast)
                {
                    // The bar width is the slot width divided by one plus the gap ratio,
                    // truncated: a 60-pixel slot with gap 150 gives 24.
                    int barWidth = (int)(slotWidth / (1f + gapRatio));
                    RectangleF bar = default(RectangleF);
                    // The bar spans first to last at lineX. When first's y is less than or equal
                    // to last's, it is clipped through valueLabels, otherwise through
                    // categoryLabels.
                    if (first <= last)
                    {
                        bar.Width = barWidth;
                        bar.Height = last - first;
                        bar.X = lineX - bar.Width / 2f;
                        bar.Y = first;
                        ClipCell(canvas, valueLabels, bar);
                    }
                    else
                    {
                        bar.Width = barWidth;
                        bar.Height = first - last;
                        bar.X = lineX - bar.Width / 2f;
                        bar.Y = last;
                        ClipCell(canvas, categoryLabels, bar);
                    }
                }
            }

            // Clipping gets the target's points, including nulls, and runs only when no render is
            // pending.
            PolylineBuilder.ClipPointsToRect(canvas, series, currentPoints, bounds);
        }

        // result holds one object array for each plotted point of the target (series index, point
        // index, position and category axis) and is empty when no points were plotted.
        return result;
    }
}
