/*
 * Plots one stacked line series on a unit-based category axis and returns one entry for each of
 * its non-empty points. The first loop walks the series of the same axis group that use one of the
 * two stacked line patterns. For each category it adds the series' own value to the values of the
 * series before it that share its sign, then turns that sum into a pixel offset from the zero
 * baseline. Only the target series draws drop lines, error bars and its own line, and only its
 * points become result entries. Every visited series also stores its point list in seriesPoints. A
 * second pass reads those lists to draw high-low lines and up/down bars, so it must run after the
 * first loop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Each result entry is an object[4] of series index, category index, PointF and category axis;
    /// axisPosition is the coordinate that drop lines end at.
    /// </summary>
    private static ArrayList PlotSeries(Canvas canvas, ChartSeries2 series, Rectangle bounds, float axisPosition)
    {
        PagePreview preview = series.Workbook();
        // Only series with these two stacked line patterns are stacked together, and both the
        // filtering and the order lookup receive this same array.
        PatternKind2[] markers = new PatternKind2[2] { PatternKind2.LineStacked, PatternKind2.LineMarkersStacked };
        AxisKind axisKind = series.Visibility();
        SegmentCollection segments = preview.PageListHost();
        float gapRatio = series.GapWidth() / 100f;

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        ArrayList categories;
        // The primary group pairs HorizontalBar and RulerTopHost with PrimaryList; any other group
        // uses VerticalBar, RulerLeftHost and SecondaryList.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().SecondaryList, preview.IsDirty());
        }

        float baseline;
        // The zero line lies LeftMargin/(LeftMargin-BottomMargin) of the height from the bottom,
        // or from the top when FitToPage is false. With LeftMargin 100, BottomMargin -50 and
        // height 300, that is 100/150*300 = 200 px.
        if (valueAxis.FitToPage())
        {
            baseline = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }

        valueAxis.BottomMargin();
        valueAxis.LeftMargin();
        bool showDropLines = series.IsHidden();
        LineFormat dropLines = series.LineFormat();
        LineFormat highLowLines = series.LabelFormat();
        CellViewport upBars = series.CategoryLabels();
        CellViewport downBars = series.ValueLabels();
        int categoryCount = categories.Count;
        ValueRange range = categoryAxis.Kind();
        int minimum = (int)categoryAxis.BottomMargin();
        int maximum = (int)categoryAxis.LeftMargin();

        int columnCount;
        // Between-categories or printing adds one column so both end units get a column, and
        // points are later shifted to column centres. With minimum 0 and maximum 4 that gives 5
        // columns instead of 4. Otherwise a zero difference becomes 1 so columnWidth never divides
        // by zero.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            columnCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, preview.IsDirty()) + 1;
        }
        else
        {
            columnCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, preview.IsDirty());
            if (columnCount == 0)
            {
                columnCount = 1;
            }
        }

        double columnWidth = (double)bounds.Width / (double)columnCount;
        float barWidth = 0f;
        ArrayList result = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        ArrayList plottedPoints = new ArrayList();
        IList stackedSeries = segments.FilterByKeyAndMarkers(axisKind, markers);

        for (int seriesPosition = 0; seriesPosition < stackedSeries.Count; seriesPosition++)
        {
            ChartSeries2 current = (ChartSeries2)stackedSeries[seriesPosition];
            // While a render is pending, and whenever neither high-low lines nor up/down bars are
            // enabled, only the target series is visited. Other series' points are needed only by
            // the second pass.
            if (preview.IsRenderPending() && !current.Equals(series))
            {
                continue;
            }
            if (!series.IsPlotOrderFixed() && !series.IsExploded() && !current.Equals(series))
            {
                continue;
            }

            // order is this series' position among the filtered series; the series before it are
            // stacked beneath it.
            int order = segments.IndexOfFiltered(current, axisKind, markers);
            int seriesIndex = current.SeriesIndex();
            ArrayList points = new ArrayList();

            for (int index = 0; index < categoryCount; index++)
            {
                LayoutNode node = current.Points().GetSample(index);
                // A missing or expanded point adds null, so the point list and plottedPoints keep
                // a slot for the gap.
                if (node == null || node.GetIsExpanded())
                {
                    points.Add(null);
                    if (current.Equals(series))
                    {
                        plottedPoints.Add(null);
                    }
                    continue;
                }

                // The category is truncated to the axis unit, and its column is the count of units
                // from the minimum.
                int category = int.Parse(categories[index].ToString());
                category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
                int column = LabelRenderer.GetUnitDifference(range, category, minimum, preview.IsDirty());
                float offset = (float)(columnWidth * column);
                // barWidth is the pixel width of one axis interval starting at this category; only
                // its value from the last plotted point reaches the up/down bars.
                barWidth = (float)(columnWidth * LabelRenderer.GetUnitDifference(range, LabelRenderer.AddInterval(categoryAxis.Kind(), categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), category, preview.IsDirty()), category, preview.IsDirty()));
                if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
                {
                    offset += (float)(columnWidth / 2d);
                }

                float x;
                // When the category axis has FitToPage set, x is measured from the right edge
                // instead of the left.
                if (!categoryAxis.FitToPage())
                {
                    x = bounds.X + offset;
                }
                else
                {
                    x = bounds.X + bounds.Width - offset;
                }

                double value = node.GetWidthValue();
                double stacked = value;
                // Stacking adds only the earlier values that share the sign of this value; earlier
                // series with no point are skipped. With earlier values 3 and -2, a value of 4
                // stacks to 7, and -1 stacks to -3.
                if (value >= 0d)
                {
                    for (int below = 0; below < order; below++)
                    {
                        LayoutNode belowNode = ((ChartSeries2)stackedSeries[below]).Points().GetSample(index);
                        if (belowNode == null)
                        {
                            continue;
                        }
                        double belowValue = belowNode.GetWidthValue();
                        if (belowValue > 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }
                else
                {
                    for (int below = 0; below < order; below++)
                    {
                        LayoutNode belowNode = ((ChartSeries2)stackedSeries[below]).Points().GetSample(index);
                        if (belowNode == null)
                        {
                            continue;
                        }
                        double belowValue = belowNode.GetWidthValue();
                        if (belowValue <= 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }

                // The offset uses the absolute sum, and the sign is applied below through value,
                // which always has the same sign as stacked. With a range of 150, a height of 300
                // and a sum of 7, the offset is 14 px.
                float offsetY = (float)Math.Abs(stacked) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                ChartSeries4 errorBars = series.FillFormat();
                // Error bars are placed only for the target series, starting from the baseline and
                // moved by the same offset as the point.
                if (errorBars != null && errorBars.Kind() != ChartKind.None && current.Equals(series))
                {
                    PointF origin = new PointF(x, baseline);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            // Custom amounts are read per category, and a list shorter than the
                            // index gives 0 for that side.
                            if (errorBars.Items().Count > index)
                            {
                                plus = errorBars.ConvertToDouble(errorBars.Items()[index]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (errorBars.Values().Count > index)
                            {
                                minus = errorBars.ConvertToDouble(errorBars.Values()[index]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case StepKind2.FixedValue:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percentage:
                            // The percentage applies to the point's own value, not the stacked
                            // sum. A Weight of 10 on a value of -40 gives 4 on each side.
                            plus = errorBars.Weight() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    float plusLength = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                    float minusLength = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            origin.Y -= offsetY;
                        }
                        else
                        {
                            origin.Y += offsetY;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            origin.Y += offsetY;
                        }
                        else
                        {
                            origin.Y -= offsetY;
                        }
                    }
                    errorBars.AddPoint(origin, plusLength, minusLength);
                }

                float y;
                if (valueAxis.FitToPage())
                {
                    // FitToPage on the value axis flips the direction, so positive values move
                    // down from the baseline.
                    y = value < 0d ? baseline - offsetY : baseline + offsetY;
                }
                else
                {
                    y = value < 0d ? baseline + offsetY : baseline - offsetY;
                }

                PointF point = new PointF(x, y);
                if (points.Count != 0)
                {
                    // Only the first point is simply appended; later points go through
                    // InsertSortedPoint using the category axis direction.
                    InsertSortedPoint(point, points, categoryAxis.FitToPage());
                }
                else
                {
                    points.Add(point);
                }

                // Only the target series draws drop lines, fills plottedPoints and adds result
                // entries.
                if (current.Equals(series))
                {
                    if (showDropLines)
                    {
                        dropLines.DrawLine(x, y, x, axisPosition);
                    }
                    plottedPoints.Add(point);
                    object[] entry = new object[4];
                    entry[0] = seriesIndex;
                    entry[1] = index;
                    entry[2] = point;
                    entry[3] = categoryAxis;
                    result.Add(entry);
                }
            }

            if (current.Equals(series))
            {
                DrawSeriesLines(canvas, current, points, bounds);
            }
            // The list of every visited series is kept, including the target's own list, for the
            // per-category pass below.
            seriesPoints.Add(points);
        }

        if (!preview.IsRenderPending())
        {
            for (int index = 0; index < categoryCount; index++)
            {
                // For each category this pass gathers the Y of every non-null point across the
                // visited series.
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float x = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;

                for (int seriesPosition = 0; seriesPosition < seriesPoints.Count; seriesPosition++)
                {
                    ArrayList points = (ArrayList)seriesPoints[seriesPosition];
                    if (points.Count <= index || points[index] == null)
                    {
                        continue;
                    }

                    PointF point = (PointF)points[index];
                    x = point.X;
                    // The first point sets only maxY, and a second point completes the min/max
                    // pair, so hasMin needs at least two points. For Ys 50, 80 and 30, after 80
                    // min is 50 and max is 80, and 30 then lowers min to 30. x ends as the X of
                    // the last point found.
                    if (!hasMax)
                    {
                        maxY = point.Y;
                        hasMax = true;
                    }
                    else if (hasMin)
                    {
                        if (maxY < point.Y)
                        {
                            maxY = point.Y;
                        }
                        if (minY > point.Y)
                        {
                            minY = point.Y;
                        }
                    }
                    else if (maxY < point.Y)
                    {
                        minY = maxY;
                        maxY = point.Y;
                        hasMin = true;
                    }
                    else
                    {
                        minY = point.Y;
                        hasMin = true;
                    }

                    // firstY comes only from position 0 and lastY only from the last position.
                    // Because of the else-if, a single visited series never sets lastY, and a null
                    // at either end skips the bar.
                    if (seriesPosition == 0)
                    {
                        firstY = point.Y;
                        hasFirst = true;
                    }
                    else if (seriesPosition == seriesPoints.Count - 1)
                    {
                        lastY = point.Y;
                        hasLast = true;
                    }
                }

                // High-low lines are drawn when IsExploded is set and two or more points exist at
                // this category.
                if (series.IsExploded() && hasMax && hasMin)
                {
                    highLowLines.DrawLine(x, maxY, x, minY);
                }

                if (series.IsPlotOrderFixed() && hasFirst && hasLast)
                {
                    // The bar width removes the gap share from barWidth: 60 px with a gap width of
                    // 150 gives 60/2.5 = 24.
                    int width = (int)(barWidth / (1f + gapRatio));
                    RectangleF bar = default(RectangleF);
                    // When the first series' Y is not below the last series' Y on screen, the
                    // rectangle uses downBars, otherwise upBars. Either way it spans the two Ys
                    // and is centred on x.
                    if (firstY <= lastY)
                    {
                        bar.Width = width;
                        bar.Height = lastY - firstY;
                        bar.X = x - bar.Width / 2f;
                        bar.Y = firstY;
                        ClipCell(canvas, downBars, bar);
                    }
                    else
                    {
                        bar.Width = width;
                        bar.Height = firstY - lastY;
                        bar.X = x - bar.Width / 2f;
                        bar.Y = lastY;
                        ClipCell(canvas, upBars, bar);
                    }
                }
            }
        }

        if (!preview.IsRenderPending())
        {
            // The target series' points, including null gap slots, are passed on for clipping to
            // the plot bounds.
            PolylineBuilder.ClipPointsToRect(canvas, series, plottedPoints, bounds);
        }
        return result;
    }
}
