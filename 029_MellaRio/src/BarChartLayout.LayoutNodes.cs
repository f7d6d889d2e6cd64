/*
 * Lays out one percent-stacked line series on a chart and draws its lines, drop lines, error bars,
 * high-low lines and up/down bars onto the canvas. It picks the category and value axes for the
 * series' axis group and converts each category value into a horizontal slot. It stacks the series
 * on top of the earlier series in the filtered list and scales the result to a percentage of the
 * category's absolute total. A first pass builds one point list per series. A second pass compares
 * those lists category by category. The method returns one record per plotted point of the
 * requested series.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an ArrayList of object[] {series index, category index, point, category axis}, one
    /// for each point of the given series that gets drawn; baseline is the Y where drop lines end.
    /// </summary>
    private static ArrayList LayoutNodes(Canvas canvas, ChartSeries2 series, System.Drawing.Rectangle plotArea, float baseline)
    {
        PagePreview chartGroupChart = series.Workbook();

        // Only series of these two percent-stacked line kinds take part in the stacking and in the
        // totals.
        PatternKind2[] stackedKinds = new PatternKind2[] { PatternKind2.PercentStackedLine, PatternKind2.PercentStackedLineMarkers };

        AxisKind chartDataset = series.Visibility();

        SegmentCollection yValueDataTable = chartGroupChart.PageListHost();

        // GapWidth is a percentage, so a gap of 150 becomes 1.5; up/down bar widths are divided by
        // (1 + this ratio).
        float gapRatio = series.GapWidth() / 100f;

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        ArrayList categories;
        // Primary-group series use one pair of axes and the primary category list; any other group
        // uses the other pair and the secondary list.
        if (chartDataset == AxisKind.Primary)
        {
            categoryAxis = chartGroupChart.HorizontalBar();
            valueAxis = chartGroupChart.RulerTopHost();
            categories = ArrayConstantReader.FlattenNodes(chartGroupChart.PageListHost().PrimaryList, chartGroupChart.IsDirty());
        }
        else
        {
            categoryAxis = chartGroupChart.VerticalBar();
            valueAxis = chartGroupChart.RulerLeftHost();
            categories = ArrayConstantReader.FlattenNodes(chartGroupChart.PageListHost().SecondaryList, chartGroupChart.IsDirty());
        }

        // The value axis range in data units; a span of 0 to 100 gives 100, so each percent point
        // is Height / 100 pixels.
        float valueSpan = (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin());

        float zeroY;
        // Y of the value zero; on a normal axis from 0 to 100 it lands at plotArea.Y + Height, the
        // bottom edge, and when FitToPage is set it is measured up from the bottom.
        if (valueAxis.FitToPage())
            zeroY = plotArea.Bottom - (float)valueAxis.LeftMargin() / valueSpan * plotArea.Height;
        else
            zeroY = plotArea.Y + (float)valueAxis.LeftMargin() / valueSpan * plotArea.Height;

        bool showDropLines = series.IsHidden();
        LineFormat dropLineFormat = series.LineFormat();
        LineFormat highLowLineFormat = series.LabelFormat();
        CellViewport upBars = series.CategoryLabels();
        CellViewport downBars = series.ValueLabels();
        int categoryCount = categories.Count;
        ValueRange baseUnit = categoryAxis.Kind();
        int axisMin = (int)categoryAxis.BottomMargin();
        int axisMax = (int)categoryAxis.LeftMargin();

        int slotCount;
        // Between-categories or printing layouts reserve one slot per unit including both ends, so
        // a range of 0 to 10 days gives 11 slots; otherwise it gives 10, and a zero-length range
        // is raised to 1 to avoid dividing by zero.
        if (categoryAxis.IsBetweenCategories() || chartGroupChart.IsPrinting())
        {
            slotCount = LabelRenderer.GetUnitDifference(baseUnit, axisMax, axisMin, chartGroupChart.IsDirty()) + 1;
        }
        else
        {
            slotCount = LabelRenderer.GetUnitDifference(baseUnit, axisMax, axisMin, chartGroupChart.IsDirty());
            if (slotCount == 0)
                slotCount = 1;
        }

        // Pixel width of one category unit; each point's X is this times its unit offset from
        // axisMin.
        double slotWidth = (double)plotArea.Width / (double)slotCount;
        float barSpan = 0f;
        ArrayList data = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        ArrayList allPoints = new ArrayList();
        // Filters to the series on the same axis group and of the stacked kinds; a series'
        // position in this list decides which series lie below it in the stack.
        IList stackedSeries = yValueDataTable.FilterByKeyAndMarkers(chartDataset, stackedKinds);

        for (int s = 0; s < stackedSeries.Count; s++)
        {
            ChartSeries2 current = (ChartSeries2)stackedSeries[s];
            // While a render is pending, only the requested series is laid out.
            if (chartGroupChart.IsRenderPending() && !current.Equals(series))
                continue;
            // Other series are laid out only when up/down bars or high-low lines need their points
            // for comparison.
            if (!series.IsPlotOrderFixed() && !series.IsExploded() && !current.Equals(series))
                continue;

            int seriesPosition = yValueDataTable.IndexOfFiltered(current, chartDataset, stackedKinds);
            int seriesIndex = current.SeriesIndex();
            ArrayList linePoints = new ArrayList();

            for (int index = 0; index < categoryCount; index++)
            {
                LayoutNode point = current.Points().GetSample(index);
                // Missing or expanded points still add a null, so each series' list keeps one
                // entry per category and the second pass can index them alike.
                if (point == null || point.GetIsExpanded())
                {
                    linePoints.Add(null);
                    if (current.Equals(series))
                        allPoints.Add(null);
                    continue;
                }

                // Category values are read as integers and snapped to the axis base unit before
                // their offset from the axis minimum is taken.
                int category = int.Parse(categories[index].ToString());
                category = LabelRenderer.TruncateToUnit(baseUnit, category, chartGroupChart.IsDirty());
                int offset = LabelRenderer.GetUnitDifference(baseUnit, category, axisMin, chartGroupChart.IsDirty());
                float position = (float)(slotWidth * offset);
                // Bar span is the pixel width of one major interval starting at this category;
                // only the value from the last processed point survives for the up/down bar width.
                barSpan = (float)(slotWidth * LabelRenderer.GetUnitDifference(baseUnit, LabelRenderer.AddInterval(categoryAxis.Kind(), categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), category, chartGroupChart.IsDirty()), category, chartGroupChart.IsDirty()));
                // Between-categories placement centres the point in its slot rather than on its
                // left edge.
                if (categoryAxis.IsBetweenCategories() || chartGroupChart.IsPrinting())
                    position += (float)(slotWidth / 2d);

                float x;
                // A FitToPage category axis measures positions from the right edge.
                if (categoryAxis.FitToPage())
                    x = plotArea.X + plotArea.Width - position;
                else
                    x = plotArea.X + position;

                double value = point.GetWidthValue();
                double stacked = value;
                double total = 0d;
                // Positive values stack only on earlier positive values and negative ones only on
                // earlier zero-or-negative ones; with earlier values 2 and 3 and this value 5,
                // stacked is 10.
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        LayoutNode previous = ((ChartSeries2)stackedSeries[k]).Points().GetSample(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetWidthValue();
                            if (previousValue > 0d)
                                stacked += previousValue;
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        LayoutNode previous = ((ChartSeries2)stackedSeries[k]).Points().GetSample(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetWidthValue();
                            if (previousValue <= 0d)
                                stacked += previousValue;
                        }
                    }
                }

                // Total is the sum of absolute values across every stacked series at this
                // category, including later ones, so the top series reaches 100 percent.
                for (int k = 0; k < stackedSeries.Count; k++)
                {
                    LayoutNode other = ((ChartSeries2)stackedSeries[k]).Points().GetSample(index);
                    if (other != null)
                        total += Math.Abs(other.GetWidthValue());
                }

                // With every value zero or missing at this category there is no percentage to
                // draw, so the point is skipped with a null placeholder that keeps later indices
                // in linePoints aligned.
                if (total == 0d)
                {
                    linePoints.Add(null);
                    if (current.Equals(series))
                        allPoints.Add(null);
                    continue;
                }

                // Converts the stacked value to a percentage of the total and then to pixels;
                // stacked 10, total 10, span 100 and height 200 give 200 pixels.
                float y = (float)Math.Abs(stacked) * 100f / (float)total / valueSpan * plotArea.Height;

                ChartSeries4 errorBars = series.FillFormat();
                // Error bars are computed only for the requested series.
                if (errorBars != null && errorBars.Kind() != ChartKind.None && current.Equals(series))
                {
                    PointF errorPoint = new PointF(x, zeroY);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            plus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0d;
                            minus = errorBars.Values().Count > index ? errorBars.ConvertToDouble(errorBars.Values()[index]) : 0d;
                            break;
                        case StepKind2.FixedValue:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percentage:
                            plus = errorBars.Weight() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    // Error amounts are rescaled to percentages of the category total so they
                    // share the units of the plotted value.
                    minus = minus * 100d / total;
                    plus = plus * 100d / total;
                    float plusHeight = (float)plus / valueSpan * plotArea.Height;
                    float minusHeight = (float)minus / valueSpan * plotArea.Height;

                    // The error bar anchor is moved from zeroY by the same pixel height and in the
                    // same direction as the point itself.
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                            errorPoint.Y -= y;
                        else
                            errorPoint.Y += y;
                    }
                    else
                    {
                        if (value < 0d)
                            errorPoint.Y += y;
                        else
                            errorPoint.Y -= y;
                    }
                    errorBars.AddPoint(errorPoint, plusHeight, minusHeight);
                }

                // Negative values go below zero and positive ones above, with the directions
                // swapped on a FitToPage value axis.
                if (valueAxis.FitToPage())
                    y = value < 0d ? zeroY - y : zeroY + y;
                else
                    y = value < 0d ? zeroY + y : zeroY - y;

                PointF linePoint = new PointF(x, y);
                // After the first entry, points are placed through InsertSortedPoint with the
                // category axis direction.
                if (linePoints.Count != 0)
                    InsertSortedPoint(linePoint, linePoints, categoryAxis.FitToPage());
                else
                    linePoints.Add(linePoint);

                // Points of other series are kept only for comparison in the second pass; drop
                // lines, the clip list and the returned records come from the requested series
                // alone.
                if (!current.Equals(series))
                    continue;

                if (showDropLines)
                    dropLineFormat.DrawLine(x, y, x, baseline);

                allPoints.Add(linePoint);
                // The record carries the category index rather than the position in linePoints.
                data.Add(new object[] { seriesIndex, index, linePoint, categoryAxis });
            }

            // Lines are drawn only for the requested series, but every processed series' point
            // list is kept.
            if (current.Equals(series))
                DrawSeriesLines(canvas, current, linePoints, plotArea);
            seriesPoints.Add(linePoints);
        }

        // The cross-series pass is skipped while a render is pending, since only one series was
        // laid out then.
        if (!chartGroupChart.IsRenderPending())
        {
            for (int index = 0; index < categoryCount; index++)
            {
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float x = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;

                // X is taken from whichever series has a point here; each series uses the same X
                // for a category.
                for (int s = 0; s < seriesPoints.Count; s++)
                {
                    ArrayList linePoints = (ArrayList)seriesPoints[s];
                    if (linePoints.Count <= index || linePoints[index] == null)
                        continue;

                    PointF point = (PointF)linePoints[index];
                    x = point.X;
                    // The first point seeds maxY and the second decides which of the two is min
                    // and max; later points widen the range. Y is in pixels, so maxY is the lowest
                    // on screen.
                    if (!hasMax)
                    {
                        maxY = point.Y;
                        hasMax = true;
                    }
                    else if (!hasMin)
                    {
                        if (maxY < point.Y)
                        {
                            minY = maxY;
                            maxY = point.Y;
                        }
                        else
                        {
                            minY = point.Y;
                        }
                        hasMin = true;
                    }
                    else
                    {
                        if (maxY < point.Y)
                            maxY = point.Y;
                        if (minY > point.Y)
                            minY = point.Y;
                    }

                    // firstY comes from the first series list and lastY only from the final one,
                    // so a single series never gets an up/down bar.
                    if (s == 0)
                    {
                        firstY = point.Y;
                        hasFirst = true;
                    }
                    else if (s == seriesPoints.Count - 1)
                    {
                        lastY = point.Y;
                        hasLast = true;
                    }
                }

                // High-low lines need at least two points at the category.
                if (series.IsExploded() && hasMax && hasMin)
                    highLowLineFormat.DrawLine(x, maxY, x, minY);

                if (series.IsPlotOrderFixed() && hasFirst && hasLast)
                {
                    // With a bar span of 40 and a gap ratio of 1.5, the bar is 40 / 2.5 = 16
                    // pixels wide and centred on X.
                    int wid = (int)(barSpan / (1f + gapRatio));
                    RectangleF bar = default(RectangleF);
                    // When the first series' Y is at or above the last series' Y in pixels, the
                    // bar spans down to lastY and uses the down-bar format; otherwise it spans
                    // from lastY down to firstY and uses the up-bar format.
                    if (firstY <= lastY)
                    {
                        bar.Width = wid;
                        bar.Height = lastY - firstY;
                        bar.X = x - bar.Width / 2f;
                        bar.Y = firstY;
                        ClipCell(canvas, downBars, bar);
                    }
                    else
                    {
                        bar.Width = wid;
                        bar.Height = firstY - lastY;
                        bar.X = x - bar.Width / 2f;
                        bar.Y = lastY;
                        ClipCell(canvas, upBars, bar);
                    }
                }
            }

            // allPoints holds one entry per category of the requested series, with nulls where
            // nothing was plotted, and is passed on with the plot area.
            PolylineBuilder.ClipPointsToRect(canvas, series, allPoints, plotArea);
        }

        return data;
    }
}
