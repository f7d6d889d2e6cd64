/*
 * Lays out one series of a 100% stacked line chart on a category axis and returns its plotted
 * points. LayoutSeries picks the axis pair for the series' axis group and splits the plot width
 * into equal slots. It then places each point at its category's slot and at its cumulative share
 * of the category total, and draws error bars, drop lines and the series' paths along the way.
 * Other stacked series are walked as well, so that high-low lines and up-down bars can span all
 * series per category. Last, the series' point list goes to PlotLayout2.ClipPoints.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    #region Private Methods

    /// <summary>
    /// Returns one entry per plotted point of series, holding its Index, category index, location
    /// and category axis; empty or zero-total categories add no entry. dropLineEnd is the y where
    /// each drop line stops.
    /// </summary>
    private static ArrayList LayoutSeries(Canvas context, DataSeries2 series, Rectangle bounds, float dropLineEnd)
    {
        PageRenderer2 renderer = series.GetRenderer();
        // Both 100% stacked line types count as one stack, so stack position and totals take in
        // series of either type.
        TokenKind5[] chartTypes = new TokenKind5[2];
        chartTypes[0] = TokenKind5.LineStacked100;
        chartTypes[1] = TokenKind5.LineMarkersStacked100;
        AxisKind axisGroup = series.AxisGroup();
        SegmentCollection sheets = renderer.Sheets();
        // Gap width is a percentage, so 150 becomes 1.5 here for the up-down bar width below.
        float gapRatio = series.GapWidth() / 100f;

        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        ArrayList categories;
        // Primary series use the left and top axes; any other group uses the right and bottom
        // axes.
        if (axisGroup == AxisKind.Primary)
        {
            categoryAxis = renderer.LeftMargin();
            valueAxis = renderer.TopMargin();
            categories = LayoutSolver.CollectNodes(renderer.Sheets().PrimaryCategories(), renderer.IsPrintable());
        }
        else
        {
            categoryAxis = renderer.RightMargin();
            valueAxis = renderer.BottomMargin();
            categories = LayoutSolver.CollectNodes(renderer.Sheets().SecondaryCategories(), renderer.IsPrintable());
        }

        // zeroY is the y of value zero: Maximum/(Maximum-Minimum) of the height, measured from the
        // top, or from the bottom when reversed. With an axis of 0..100 and height 200 it is
        // bounds.Y+200 normally and bounds.Bottom-200 when reversed.
        float zeroY = 0f;
        if (valueAxis.IsReversed())
            zeroY = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        else
            zeroY = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;

        bool hasDropLines = series.HasDropLines();
        CanvasSurface dropLines = series.DropLines();
        CanvasSurface highLowLines = series.HighLowLines();
        CellEditor upBars = series.UpBars();
        CellEditor downBars = series.DownBars();
        int categoryCount = categories.Count;
        ScaleInfo baseUnit = categoryAxis.BaseUnit();
        int axisMin = (int)categoryAxis.Minimum();
        int axisMax = (int)categoryAxis.Maximum();

        // With points between categories (or a dirty layout) one extra slot is added so each point
        // can sit in a slot's middle. Otherwise the count is raised to 1 when zero, so slotWidth
        // never divides by zero.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || renderer.IsLayoutDirty())
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, axisMax, axisMin, renderer.IsPrintable()) + 1;
        }
        else
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, axisMax, axisMin, renderer.IsPrintable());
            if (slotCount == 0)
                slotCount = 1;
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        float unitWidth = 0f;
        ArrayList result = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        ArrayList clipPoints = new ArrayList();
        IList stackedSeries = sheets.SelectSeries(axisGroup, chartTypes);

        // seriesPoints gets one list per series that passes both filters, in stack order; only the
        // target series feeds clipPoints and result.
        for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
        {
            DataSeries2 current = (DataSeries2)stackedSeries[seriesIndex];

            // Once the renderer is drawn, only the target series is laid out.
            if (renderer.IsDrawn() && !current.Equals(series))
                continue;

            // Other series are needed only for high-low lines or up-down bars, so they are skipped
            // when the series has neither.
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
                continue;

            int stackIndex = sheets.IndexOfSeries(current, axisGroup, chartTypes);
            int currentIndex = current.Index();
            ArrayList points = new ArrayList();

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint point = current.DataPoints().ItemAt(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    points.Add(null);
                    if (current.Equals(series))
                        clipPoints.Add(null);
                    continue;
                }

                // Categories are parsed as integers and truncated by baseUnit before their slot
                // offset from the axis minimum is counted.
                int category = int.Parse(categories[pointIndex].ToString());
                category = AxisGridPainter.TruncateDate(baseUnit, category, renderer.IsPrintable());
                int offset = AxisGridPainter.CountMonthsBetween(baseUnit, category, axisMin, renderer.IsPrintable());
                float x = (float)(slotWidth * offset);
                // unitWidth is overwritten on every point, so the bars later use the width from
                // the last point laid out.
                unitWidth = (float)(slotWidth * AxisGridPainter.CountMonthsBetween(baseUnit, AxisGridPainter.AddDateInterval(categoryAxis.BaseUnit(), categoryAxis.MajorUnitScale(), (int)categoryAxis.MajorUnit(), category, renderer.IsPrintable()), category, renderer.IsPrintable()));

                // Moves the point to the centre of its slot, matching the extra slot added to
                // slotCount.
                if (categoryAxis.IsBetweenCategories() || renderer.IsLayoutDirty())
                    x += (float)(slotWidth / 2d);

                float pointX = 0f;
                if (categoryAxis.IsReversed())
                    pointX = bounds.X + bounds.Width - x;
                else
                    pointX = bounds.X + x;

                // stacked adds the values of lower series of the same sign: positive values stack
                // on positives, other values on values at or below zero. With lower values 30 and
                // 20 and this value 50, stacked is 100.
                double value = point.Value();
                double stacked = value;
                double total = 0d;

                if (value >= 0d)
                {
                    for (int i = 0; i < stackIndex; i++)
                    {
                        DataPoint below = ((DataSeries2)stackedSeries[i]).DataPoints().ItemAt(pointIndex);
                        if (below == null)
                            continue;
                        double belowValue = below.Value();
                        if (belowValue > 0d)
                            stacked += belowValue;
                    }
                }
                else
                {
                    for (int i = 0; i < stackIndex; i++)
                    {
                        DataPoint below = ((DataSeries2)stackedSeries[i]).DataPoints().ItemAt(pointIndex);
                        if (below == null)
                            continue;
                        double belowValue = below.Value();
                        if (belowValue <= 0d)
                            stacked += belowValue;
                    }
                }

                // total is the sum of absolute values of every stacked series at this category,
                // including series above this one.
                for (int i = 0; i < stackedSeries.Count; i++)
                {
                    DataPoint other = ((DataSeries2)stackedSeries[i]).DataPoints().ItemAt(pointIndex);
                    if (other != null)
                        total += Math.Abs(other.Value());
                }

                // A category where every series is zero has no percentage, so it gets a null slot
                // in points and clipPoints, which keeps later entries on their category index.
                if (total == 0d)
                {
                    points.Add(null);
                    if (current.Equals(series))
                        clipPoints.Add(null);
                    continue;
                }

                // pointY is first only a distance from zeroY: the stacked percentage over the axis
                // span, times the height. Stacked 100 of total 200 on a 0..100 axis with height
                // 200 gives 50% and 100 pixels.
                float pointY = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                DrawingSurface errorBars = series.ErrorBars();

                // Error bars are drawn only for the target series and only when their mode is set.
                if (errorBars != null && errorBars.Mode() != LabelPosition3.None && current.Equals(series))
                {
                    PointF origin = new PointF((float)pointX, zeroY);
                    double plusValue = 0d;
                    double minusValue = 0d;
                    float plusHeight = 0f;
                    float minusHeight = 0f;

                    // Custom takes per-point plus and minus values, using 0 where the lists are
                    // too short; Fixed uses Scale both ways; Percent takes Scale percent of
                    // |value|.
                    switch (errorBars.Tool())
                    {
                        case LabelPosition.Custom:
                            if (errorBars.Items().Count > pointIndex)
                                plusValue = errorBars.ConvertToDouble(errorBars.Items()[pointIndex]);
                            else
                                plusValue = 0d;
                            if (errorBars.MinusItems().Count > pointIndex)
                                minusValue = errorBars.ConvertToDouble(errorBars.MinusItems()[pointIndex]);
                            else
                                minusValue = 0d;
                            break;
                        case LabelPosition.Fixed:
                            plusValue = errorBars.Scale();
                            minusValue = plusValue;
                            break;
                        case LabelPosition.Percent:
                            plusValue = errorBars.Scale() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    // Error amounts become percentages of the category total so they match the
                    // axis units. With Percent 10, value 50 and total 200: 5, then 2.5%.
                    minusValue = minusValue * 100d / total;
                    plusValue = plusValue * 100d / total;
                    plusHeight = (float)plusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                    minusHeight = (float)minusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;

                    // The bar origin moves away from zeroY in the value's direction; upward on
                    // screen for positive values unless the axis is reversed.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                            origin.Y -= pointY;
                        else
                            origin.Y += pointY;
                    }
                    else
                    {
                        if (value < 0d)
                            origin.Y += pointY;
                        else
                            origin.Y -= pointY;
                    }

                    errorBars.AddShape(origin, plusHeight, minusHeight);
                }

                // Turns the distance into a screen y on the same side of zeroY as the error bar
                // origin above.
                if (valueAxis.IsReversed())
                    pointY = value < 0d ? zeroY - pointY : zeroY + pointY;
                else
                    pointY = value < 0d ? zeroY + pointY : zeroY - pointY;

                PointF location = new PointF(pointX, pointY);
                // The first point goes straight in; later ones go through InsertPoint with the
                // category axis direction.
                if (points.Count != 0)
                    InsertPoint(location, points, categoryAxis.IsReversed());
                else
                    points.Add(location);

                // From here on only the target series: drop lines, clip points and returned
                // entries.
                if (!current.Equals(series))
                    continue;

                if (hasDropLines)
                    dropLines.DrawLine(pointX, pointY, pointX, dropLineEnd);

                clipPoints.Add(location);
                // Entry layout is series Index, category index, location, category axis.
                object[] entry = new object[4];
                entry[0] = currentIndex;
                entry[1] = pointIndex;
                entry[2] = location;
                entry[3] = categoryAxis;
                result.Add(entry);
            }

            // Only the target series' paths are rendered; other lists only feed the lines and bars
            // below.
            if (current.Equals(series))
                RenderPaths(context, current, points, bounds);

            seriesPoints.Add(points);
        }

        // High-low lines, up-down bars and clipping run only while the renderer is not yet drawn.
        if (!renderer.IsDrawn())
        {
            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                bool hasHigh = false;
                bool hasLow = false;
                float maxY = 0f;
                float minY = 0f;
                float lineX = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;

                // Lists shorter than the category count, or with null at it, add nothing for that
                // category.
                for (int listIndex = 0; listIndex < seriesPoints.Count; listIndex++)
                {
                    ArrayList points = (ArrayList)seriesPoints[listIndex];
                    if (points.Count <= pointIndex || points[pointIndex] == null)
                        continue;

                    PointF point = (PointF)points[pointIndex];
                    lineX = point.X;

                    // The first point seeds maxY and the second sets minY to the smaller y; both
                    // are needed before a high-low line is drawn.
                    if (!hasHigh)
                    {
                        maxY = point.Y;
                        hasHigh = true;
                    }
                    else if (!hasLow)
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
                        hasLow = true;
                    }
                    else
                    {
                        if (maxY < point.Y)
                            maxY = point.Y;
                        if (minY > point.Y)
                            minY = point.Y;
                    }

                    // firstY comes only from the first list and lastY only from the last. With a
                    // single list, hasLast never becomes true and no bar is drawn.
                    if (listIndex == 0)
                    {
                        firstY = point.Y;
                        hasFirst = true;
                    }
                    else if (listIndex == seriesPoints.Count - 1)
                    {
                        lastY = point.Y;
                        hasLast = true;
                    }
                }

                // lineX is the x of the last non-null point; all points of a category share that x
                // when the axis settings are the same.
                if (series.HasHighLowLines() && hasHigh && hasLow)
                    highLowLines.DrawLine(lineX, maxY, lineX, minY);

                if (series.HasUpDownBars() && hasFirst && hasLast)
                {
                    // Bar width is the unit width shrunk by the gap; with unitWidth 60 and gap 150
                    // it is (int)(60/2.5) = 24.
                    int barWidth = (int)(unitWidth / (1f + gapRatio));
                    RectangleF bar = default(RectangleF);
                    // A first point at or above the last on screen (smaller y) draws a down bar
                    // from firstY; otherwise an up bar from lastY.
                    if (firstY <= lastY)
                    {
                        bar.Width = (float)barWidth;
                        bar.Height = lastY - firstY;
                        bar.X = lineX - bar.Width / 2f;
                        bar.Y = firstY;
                        DrawBar(context, downBars, bar);
                    }
                    else
                    {
                        bar.Width = (float)barWidth;
                        bar.Height = firstY - lastY;
                        bar.X = lineX - bar.Width / 2f;
                        bar.Y = lastY;
                        DrawBar(context, upBars, bar);
                    }
                }
            }

            // clipPoints holds one slot per category of the target series, with null where its
            // point was empty or the total was zero.
            PlotLayout2.ClipPoints(context, series, clipPoints, bounds);
        }

        return result;
    }

    #endregion
}
