/*
 * Lays out one line-type chart series on a category axis: it works out a screen point for each
 * category, draws the series' extra lines and bars on the canvas, and returns one entry per
 * plotted point. The axis pair is picked from the series' axis group, and a vertical category axis
 * is handed to PlotSeries instead. A first pass walks the Line and LineMarkers series that share
 * that axis group, in collection order. It sums in values from earlier series and keeps one point
 * list per series, aligned by category. A second pass compares those lists category by category to
 * draw high-low lines and up-down bars, and then the series' own points go to
 * PolylineBuilder.ClipPointsToRect.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries {series index, category index, PointF, category
    /// axis}, one for each non-empty point of the given series; a null or expanded sample gets no
    /// entry. pointCount sets how many samples are read from each series.
    /// </summary>
    internal static ArrayList BuildSeriesLayout(Canvas canvas, ChartSeries2 series, Rectangle plotArea, float lineBottom, int pointCount)
    {
        PagePreview preview = series.Workbook();
        PatternKind2[] kinds = new PatternKind2[2] { PatternKind2.Line, PatternKind2.LineMarkers };
        AxisKind axisKind = series.Visibility();
        LogarithmicAxis valueAxis;
        LogarithmicAxis categoryAxis;
        // The Primary group uses HorizontalBar and RulerTopHost; any other AxisKind uses
        // VerticalBar and RulerLeftHost.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
        }
        if (categoryAxis.Orientation() == Orientation2.Vertical)
        {
            return PlotSeries(canvas, series, plotArea, lineBottom);
        }
        float zeroY = 0f;
        // zeroY is the pixel row of value zero, taking LeftMargin as the top of the value range
        // and BottomMargin as its bottom. With 100 and -50 the ratio is 100/150, so zero sits two
        // thirds of the height below plotArea.Y; when FitToPage is true the distance is measured
        // up from plotArea.Bottom instead, which mirrors the axis.
        if (valueAxis.FitToPage())
        {
            zeroY = plotArea.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }
        else
        {
            zeroY = plotArea.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }
        SegmentCollection segments = preview.PageListHost();
        int count = segments.Count;
        // GapWidth is a percentage, so 150 becomes 1.5; it is used only for the up-down bar width.
        float gapRatio = series.GapWidth() / 100f;
        valueAxis.BottomMargin();
        valueAxis.LeftMargin();
        bool showDropLines = series.IsHidden();
        LineFormat dropLines = series.LineFormat();
        LineFormat highLowLines = series.LabelFormat();
        CellViewport upBars = series.CategoryLabels();
        CellViewport downBars = series.ValueLabels();
        ArrayList layout = new ArrayList();
        int divisions = 0;
        int categoryCount = pointCount;
        // When isSelectable is set, the category count comes from the axis' LeftMargin, but
        // pointCount still limits how many samples are read.
        if (categoryAxis.isSelectable)
        {
            categoryCount = (int)categoryAxis.LeftMargin();
        }
        // Between-category placement, or printing, gives each category its own slot. Otherwise
        // points sit on the division lines, so n categories need n-1 gaps, with a floor of 1 so a
        // single category doesn't divide by zero. For example, width 400 and 5 categories give a
        // step of 80 in the first case and 100 in the second.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            divisions = categoryCount;
        }
        else
        {
            divisions = categoryCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        double step = (double)plotArea.Width / (double)divisions;
        ArrayList seriesPoints = new ArrayList();
        ArrayList ownPoints = new ArrayList();
        // position is the series' rank in this filtered order, and it decides which earlier series
        // are summed in below it.
        IList lineSeries = segments.FilterByKeyAndMarkers(axisKind, kinds);
        for (int seriesPosition = 0; seriesPosition < lineSeries.Count; seriesPosition++)
        {
            ChartSeries2 current = (ChartSeries2)lineSeries[seriesPosition];
            int position = segments.IndexOfFiltered(current, axisKind, kinds);
            int seriesIndex = current.SeriesIndex();
            // While a render is pending, and also when neither IsPlotOrderFixed nor IsExploded is
            // set, other series are skipped, because their points are needed only by the
            // cross-series pass.
            if (preview.IsRenderPending() && !current.Equals(series))
            {
                continue;
            }
            if (!series.IsPlotOrderFixed() && !series.IsExploded() && !current.Equals(series))
            {
                continue;
            }
            ArrayList points = new ArrayList();
            SampleCollection2 samples = current.Points();
            for (int index = 0; index < pointCount; index++)
            {
                LayoutNode sample = samples.GetSample(index);
                // Null placeholders keep every list indexed by category, so the second pass can
                // line up the same category across series.
                if (sample == null || sample.GetIsExpanded())
                {
                    points.Add(null);
                    if (current.Equals(series))
                    {
                        ownPoints.Add(null);
                    }
                    continue;
                }
                // x starts one pixel in from the left edge, and between-category mode adds half a
                // step to centre the point in its slot: step 80 and index 2 give 161 plus 40,
                // which is 201. FitToPage mirrors x from the right edge.
                double x = (float)step * index + 1f;
                if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
                {
                    x += (float)(step / 2d);
                }
                if (!categoryAxis.FitToPage())
                {
                    x = plotArea.X + x;
                }
                else
                {
                    x = plotArea.X + plotArea.Width - x;
                }
                double value = sample.GetWidthValue();
                double total = value;
                // A value of zero or more adds only the positive values of earlier series at this
                // category, and a negative value adds only the zero-or-negative ones, so positive
                // and negative sums grow away from zero separately.
                if (value >= 0d)
                {
                    for (int prior = 0; prior < position; prior++)
                    {
                        LayoutNode other = ((ChartSeries2)lineSeries[prior]).Points().GetSample(index);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetWidthValue();
                        if (otherValue > 0d)
                        {
                            total += otherValue;
                        }
                    }
                }
                else
                {
                    for (int prior = 0; prior < position; prior++)
                    {
                        LayoutNode other = ((ChartSeries2)lineSeries[prior]).Points().GetSample(index);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetWidthValue();
                        if (otherValue <= 0d)
                        {
                            total += otherValue;
                        }
                    }
                }
                // offset turns the summed magnitude into pixels over the whole range. With a range
                // of 150 and a height of 300, a total of -30 gives 60 pixels, which is applied
                // below zeroY on an unreversed axis.
                float offset = (float)Math.Abs(total) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                ChartSeries4 errorBars = series.FillFormat();
                // Error bars are computed only for the series being laid out, and they are skipped
                // when their Kind is Horizontal. Each one is anchored at the same summed point as
                // the marker.
                if (errorBars != null && errorBars.Kind() != ChartKind.Horizontal && current.Equals(series))
                {
                    PointF errorPoint = new PointF((float)x, zeroY);
                    double plus = 0d;
                    double minus = 0d;
                    float plusHeight = 0f;
                    float minusHeight = 0f;
                    StepKind2 errorKind = errorBars.Bounds();
                    // Custom reads per-category amounts from Items and Values, with 0 when a list
                    // is shorter than the index. Fixed uses Weight in both directions. Percentage
                    // scales Weight by the unsummed |value|, so weight 10 on value 40 gives 4. Any
                    // other kind leaves both amounts at 0.
                    switch (errorKind)
                    {
                        case StepKind2.Custom:
                            plus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0d;
                            minus = errorBars.Values().Count > index ? errorBars.ConvertToDouble(errorBars.Values()[index]) : 0d;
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
                    // Both heights use the same pixels-per-unit scale as offset.
                    plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                    minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            errorPoint.Y -= offset;
                        }
                        else
                        {
                            errorPoint.Y += offset;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorPoint.Y += offset;
                        }
                        else
                        {
                            errorPoint.Y -= offset;
                        }
                    }
                    errorBars.AddPoint(errorPoint, plusHeight, minusHeight);
                }
                float y;
                // Screen y grows downward, so on an unreversed axis positive totals move up from
                // zeroY; FitToPage flips the direction.
                if (valueAxis.FitToPage())
                {
                    y = value < 0d ? zeroY - offset : zeroY + offset;
                }
                else
                {
                    y = value < 0d ? zeroY + offset : zeroY - offset;
                }
                PointF point = new PointF((float)x, y);
                points.Add(point);
                if (current.Equals(series))
                {
                    // This line runs from the point straight down to lineBottom at the same x.
                    if (showDropLines)
                    {
                        dropLines.DrawLine((float)x, y, (float)x, lineBottom);
                    }
                    ownPoints.Add(point);
                    layout.Add(new object[4] { seriesIndex, index, point, categoryAxis });
                }
            }
            // points holds one entry for every category, nulls included, so this test only needs
            // more than one category; DrawSeriesLines receives the nulls as well.
            if (current.Equals(series) && points.Count > 1)
            {
                DrawSeriesLines(canvas, series, points, plotArea);
            }
            seriesPoints.Add(points);
        }
        // For each category, the largest and smallest y are found among the collected series, and
        // both need at least two non-null points. center ends up as the x of the last point found.
        if (!preview.IsRenderPending())
        {
            for (int category = 0; category < pointCount; category++)
            {
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float center = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float first = 0f;
                float last = 0f;
                for (int pos = 0; pos < seriesPoints.Count; pos++)
                {
                    ArrayList points = (ArrayList)seriesPoints[pos];
                    if (points.Count <= category || points[category] == null)
                    {
                        continue;
                    }
                    PointF point = (PointF)points[category];
                    center = point.X;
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
                        {
                            maxY = point.Y;
                        }
                        if (minY > point.Y)
                        {
                            minY = point.Y;
                        }
                    }
                    // first comes only from the first collected list and last only from the final
                    // one, so a single collected series never sets hasLast.
                    if (pos == 0)
                    {
                        first = point.Y;
                        hasFirst = true;
                    }
                    else if (pos == seriesPoints.Count - 1)
                    {
                        last = point.Y;
                        hasLast = true;
                    }
                }
                if (series.IsExploded() && hasMax && hasMin)
                {
                    highLowLines.DrawLine(center, maxY, center, minY);
                }
                if (series.IsPlotOrderFixed() && hasFirst && hasLast)
                {
                    // The bar width shrinks the step by the gap ratio: step 100 with GapWidth 150
                    // gives 100 / 2.5 = 40 pixels, centred on center.
                    int barWidth = (int)(step / (1f + gapRatio));
                    RectangleF bar = default(RectangleF);
                    // The rectangle spans between the y values of the first and last series. It
                    // uses the downBars format when first is at or above last on screen, and
                    // upBars otherwise.
                    if (first <= last)
                    {
                        bar.Width = barWidth;
                        bar.Height = last - first;
                        bar.X = center - bar.Width / 2f;
                        bar.Y = first;
                        ClipCell(canvas, downBars, bar);
                    }
                    else
                    {
                        bar.Width = barWidth;
                        bar.Height = first - last;
                        bar.X = center - bar.Width / 2f;
                        bar.Y = last;
                        ClipCell(canvas, upBars, bar);
                    }
                }
            }
        }
        // ownPoints, with its nulls kept, is clipped against plotArea after all other drawing is
        // done.
        if (!preview.IsRenderPending())
        {
            PolylineBuilder.ClipPointsToRect(canvas, series, ownPoints, plotArea);
        }
        return layout;
    }
}
