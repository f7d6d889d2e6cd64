/*
 * Lays out a line-type series for a chart, converting each category and value to a pixel point
 * inside plotRect. It also draws drop lines, error bars, connecting lines, high-low lines and
 * up/down bars. When the chart is not render-pending and the series is exploded or
 * plot-order-fixed, every line-kind series on the same axis is laid out so points can be compared
 * per category. Otherwise only the given series is laid out. It returns one placement array per
 * plotted point of the given series, which InsertSortedPoint helps order.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns object arrays holding the series order, category index, pixel point and category
    /// axis. Categories whose sample is null or expanded produce no entry.
    /// </summary>
    private static ArrayList CollectLabelPositions(Canvas canvas, ChartSeries2 series, Rectangle plotRect, float baseY, double origin)
    {
        PagePreview chart = series.Workbook();
        // Only series of these two kinds are gathered when several series are laid out together.
        PatternKind2[] kinds = new PatternKind2[2];
        kinds[0] = PatternKind2.Line;
        kinds[1] = PatternKind2.LineMarkers;
        AxisKind axisKind = series.Visibility();
        SegmentCollection segments = chart.PageListHost();
        float gapRatio = series.GapWidth() / 100f;

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        ArrayList categories;
        // Any axis kind other than Primary selects the vertical and left-ruler axes and the
        // secondary category list.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chart.VerticalBar();
            valueAxis = chart.RulerLeftHost();
            categories = ArrayConstantReader.FlattenNodes(chart.PageListHost().SecondaryList, chart.IsDirty());
        }
        else
        {
            categoryAxis = chart.HorizontalBar();
            valueAxis = chart.RulerTopHost();
            categories = ArrayConstantReader.FlattenNodes(chart.PageListHost().PrimaryList, chart.IsDirty());
        }

        // When IsAutoScaled is true, maximum, minimum and origin all pass through ToLog, so bar
        // heights are measured in that transformed space.
        double maximum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
        double minimum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
        if (valueAxis.IsAutoScaled())
        {
            origin = valueAxis.ToLog(origin);
        }

        bool hasDropLines = series.IsHidden();
        LineFormat dropLine = series.LineFormat();
        LineFormat highLowLine = series.LabelFormat();
        CellViewport lowerBar = series.CategoryLabels();
        CellViewport upperBar = series.ValueLabels();
        int categoryCount = categories.Count;
        var unitKind = categoryAxis.Kind();
        int lowUnit = (int)categoryAxis.BottomMargin();
        int highUnit = (int)categoryAxis.LeftMargin();

        int unitCount;
        // Placing points between categories, or printing, adds one slot so points can sit in slot
        // centres. Otherwise a zero difference is raised to 1 so the width division below never
        // divides by zero. For example, low 10 and high 14 give 5 slots in the first case and 4 in
        // the second.
        if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
        {
            unitCount = LabelRenderer.GetUnitDifference(unitKind, highUnit, lowUnit, chart.IsDirty()) + 1;
        }
        else
        {
            unitCount = LabelRenderer.GetUnitDifference(unitKind, highUnit, lowUnit, chart.IsDirty());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }

        // With a 400-pixel plot and 5 slots, each slot is 80 pixels wide.
        double unitWidth = (double)plotRect.Width / (double)unitCount;
        float barWidth = 0f;
        ArrayList result = new ArrayList();
        ArrayList pointLists = new ArrayList();
        ArrayList plotPoints = new ArrayList();
        IList seriesList = new ArrayList();
        // This same condition is tested again for the per-category pass further down, which
        // compares the gathered series.
        if (!chart.IsRenderPending() && (series.IsExploded() || series.IsPlotOrderFixed()))
        {
            seriesList = segments.FilterByKeyAndMarkers(axisKind, kinds);
        }
        else
        {
            seriesList.Add(series);
        }

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 current = (ChartSeries2)seriesList[seriesIndex];
            segments.IndexOfFiltered(current, axisKind, kinds);
            int order = current.SeriesIndex();
            // While rendering is pending only the given series is processed, even if the list
            // holds more.
            if (chart.IsRenderPending() && !current.Equals(series))
            {
                continue;
            }
            if (!series.IsPlotOrderFixed() && !series.IsExploded() && !current.Equals(series))
            {
                continue;
            }

            ArrayList points = new ArrayList();
            for (int index = 0; index < categoryCount; index++)
            {
                LayoutNode node = current.Points().GetSample(index);
                // A null placeholder is still added so each category adds exactly one entry to the
                // list. plotPoints gets one only for the given series.
                if (node == null || node.GetIsExpanded())
                {
                    points.Add(null);
                    if (current.Equals(series))
                    {
                        plotPoints.Add(null);
                    }
                    continue;
                }

                // Category labels must parse as integers, or int.Parse throws.
                int category = int.Parse(categories[index].ToString());
                category = LabelRenderer.TruncateToUnit(unitKind, category, chart.IsDirty());
                int offset = LabelRenderer.GetUnitDifference(unitKind, category, lowUnit, chart.IsDirty());
                float position = (float)(unitWidth * offset);
                // The bar width is one interval past this category, measured in units and scaled
                // by unitWidth. It keeps the value from the last plotted point and stays 0 if none
                // was plotted.
                barWidth = (float)(unitWidth * LabelRenderer.GetUnitDifference(unitKind, LabelRenderer.AddInterval(categoryAxis.Kind(), categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), category, chart.IsDirty()), category, chart.IsDirty()));
                if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
                {
                    // This shifts the point to the slot centre. For example, offset 2 at 80 pixels
                    // gives 160, plus 40 gives 200.
                    position += (float)(unitWidth / 2d);
                }

                // When FitToPage is set on the category axis, positions are measured leftward from
                // the right edge.
                float x = categoryAxis.FitToPage() ? plotRect.X + plotRect.Width - position : plotRect.X + position;
                float y = baseY;
                float value = (float)node.GetWidthValue();
                // The height is proportional to the value's share of the axis range. For example,
                // value 30, origin 0, range 0 to 100 and a 200-pixel plot give 60 pixels.
                float height = (float)(value - origin) / (float)(maximum - minimum) * plotRect.Height;

                ChartSeries4 errorBars = series.FillFormat();
                // Error bars are added only for the given series and only when their kind is not
                // None.
                if (errorBars != null && current.Equals(series) && errorBars.Kind() != ChartKind.None)
                {
                    PointF anchor = new PointF(x, baseY);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            // Custom bounds read per-category plus and minus amounts and fall back
                            // to 0 when the lists are shorter than the category count.
                            plus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0d;
                            minus = errorBars.Values().Count > index ? errorBars.ConvertToDouble(errorBars.Values()[index]) : 0d;
                            break;
                        case StepKind2.Fixed:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percentage:
                            // A percentage bound is symmetric, for example weight 10 on value -40
                            // gives 4 each way.
                            plus = errorBars.Weight() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    // The plus and minus amounts are scaled with the same ratio as the bar height,
                    // but without the ToLog conversion.
                    float plusHeight = (float)plus / (float)(maximum - minimum) * plotRect.Height;
                    float minusHeight = (float)minus / (float)(maximum - minimum) * plotRect.Height;
                    if (valueAxis.FitToPage())
                    {
                        anchor.Y += height;
                    }
                    else
                    {
                        anchor.Y -= height;
                    }
                    errorBars.AddPoint(anchor, plusHeight, minusHeight);
                }

                // FitToPage on the value axis moves the point toward larger Y instead of smaller.
                if (valueAxis.FitToPage())
                {
                    y += height;
                }
                else
                {
                    y -= height;
                }

                PointF point = new PointF(x, y);
                // The first point is appended directly; later points are placed by X through
                // InsertSortedPoint.
                if (points.Count != 0)
                {
                    InsertSortedPoint(point, points, categoryAxis.FitToPage());
                }
                else
                {
                    points.Add(point);
                }

                if (current.Equals(series))
                {
                    // When IsHidden is true, a drop line runs from the point straight to baseY.
                    if (hasDropLines)
                    {
                        dropLine.DrawLine(x, y, x, baseY);
                    }
                    plotPoints.Add(point);
                    object[] placement = new object[4];
                    placement[0] = order;
                    placement[1] = index;
                    placement[2] = point;
                    placement[3] = categoryAxis;
                    result.Add(placement);
                }
            }

            // The count includes null placeholders, so a list with one real point and one null
            // still passes this test.
            if (current.Equals(series) && points.Count > 1)
            {
                DrawSeriesLines(canvas, series, points, plotRect);
            }
            pointLists.Add(points);
        }

        // This pass looks at each category across every gathered list, tracking the highest and
        // lowest Y and the Y of the first and last list. The x used is that of the last point
        // found for the category.
        if (!chart.IsRenderPending() && (series.IsExploded() || series.IsPlotOrderFixed()))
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
                for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
                {
                    ArrayList points = (ArrayList)pointLists[listIndex];
                    if (points.Count <= index || points[index] == null)
                    {
                        continue;
                    }

                    PointF point = (PointF)points[index];
                    x = point.X;
                    // The first point seeds maxY and the second sets minY, so hasMin means at
                    // least two points were seen.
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

                    if (listIndex == 0)
                    {
                        firstY = point.Y;
                        hasFirst = true;
                    }
                    else if (listIndex == pointLists.Count - 1)
                    {
                        lastY = point.Y;
                        hasLast = true;
                    }
                }

                if (series.IsExploded() && hasMax && hasMin)
                {
                    highLowLine.DrawLine(x, maxY, x, minY);
                }

                if (series.IsPlotOrderFixed() && hasFirst && hasLast)
                {
                    // The gap ratio narrows the bar, for example an 80-pixel bar width with gap
                    // 150 gives 80 / 2.5 = 32.
                    int width = (int)(barWidth / (1f + gapRatio));
                    RectangleF bar = default(RectangleF);
                    // When the first series' Y is not greater than the last one's, the bar spans
                    // down from firstY and uses upperBar. Otherwise it spans down from lastY and
                    // uses lowerBar. Both are centred on x.
                    if (firstY <= lastY)
                    {
                        bar.Width = width;
                        bar.Height = lastY - firstY;
                        bar.X = x - bar.Width / 2f;
                        bar.Y = firstY;
                        ClipCell(canvas, upperBar, bar);
                    }
                    else
                    {
                        bar.Width = width;
                        bar.Height = firstY - lastY;
                        bar.X = x - bar.Width / 2f;
                        bar.Y = lastY;
                        ClipCell(canvas, lowerBar, bar);
                    }
                }
            }
        }

        if (!chart.IsRenderPending())
        {
            // plotPoints holds the given series' points, with nulls for skipped categories.
            PolylineBuilder.ClipPointsToRect(canvas, series, plotPoints, plotRect);
        }
        return result;
    }

    /// <summary>
    /// Places point among non-null entries. When ascending is true, it goes before the first entry
    /// whose X is greater or equal, or at the end. Otherwise it goes just after the last non-null
    /// entry, ahead of any trailing nulls.
    /// </summary>
    private static void InsertSortedPoint(PointF point, ArrayList points, bool ascending)
    {
        if (ascending)
        {
            for (int index = 0; index <= points.Count - 1; index++)
            {
                if (points[index] == null)
                {
                    continue;
                }
                PointF existing = (PointF)points[index];
                if (point.X <= existing.X)
                {
                    points.Insert(index, point);
                    return;
                }
            }
            points.Add(point);
            return;
        }

        int last = points.Count - 1;
        // For example, [p, null, null] gives last = 0, so the point is inserted at index 1. An
        // empty or all-null list inserts at index 0.
        while (last >= 0 && points[last] == null)
        {
            last--;
        }
        points.Insert(last + 1, point);
    }
}
