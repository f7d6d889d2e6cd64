/*
 * Lays out one series group of a percent-stacked line chart and draws its lines, drop lines,
 * high-low lines, up/down bars and error bars, returning the label requests for the group's
 * points. LayoutBars first chooses the primary or secondary axis pair and category list. It then
 * builds a screen-point path per matching series, in which each value is stacked with earlier
 * series of the same sign and scaled as a percentage of the category's absolute total. A second
 * pass over the finished paths, category by category, draws the lines and bars that span several
 * series. Only the requested group's own path, drop lines, points and labels are drawn or
 * returned.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    private static ArrayList LayoutBars(Canvas canvas, ChartSeriesGroup group, Rectangle plotArea, float dropLineBottom)
    {
        // Only series groups of these two line kinds on the chosen axis take part in stacking and
        // in the cross-series lines and bars.
        ChartView view = group.GetChartView();
        PatternKind2[] kinds = new PatternKind2[] { PatternKind2.Line, PatternKind2.LineMarkers };
        AxisKind axisKind = group.GetLayoutMode();
        ElementList allSeries = view.GetDataSeries();
        int seriesCount = allSeries.Count;
        // GapWidth is a percentage, so 150 becomes 1.5 here and later shrinks the up/down bars.
        float gapWidth = group.GapWidth() / 100f;

        ChartLayout categoryAxis;
        ChartLayout valueAxis;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
            categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), group.GetChartView().IsDirty());
        }
        else
        {
            categoryAxis = view.GetYAxis();
            valueAxis = view.GetLegend();
            categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().SecondGroups(), group.GetChartView().IsDirty());
        }

        // The pixel row where value zero sits. LeftMargin() - BottomMargin() acts as the value
        // span. Example: with 100 and 0 and no reversal, origin = Y + 1 * Height, the bottom edge;
        // with 50 and -50 it is the middle.
        float origin;
        if (valueAxis.FitToPage())
        {
            origin = plotArea.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }
        else
        {
            origin = plotArea.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }

        bool showDropLines = group.IsHidden();
        ElementStyle dropLineStyle = group.GetLineStyle();
        ElementStyle highLowLineStyle = group.GetSeriesLineStyle();
        TextBoxLayout upBars = group.GetCategoryLabels();
        TextBoxLayout downBars = group.GetValueLabels();
        int categoryCount = categories.Count;
        ValueRange baseUnit = categoryAxis.PrimaryUnit();
        int minCategory = (int)categoryAxis.BottomMargin();
        int maxCategory = (int)categoryAxis.LeftMargin();

        // Number of horizontal slots across the plot. With a unit difference of 4,
        // between-category or printing mode gives 5 slots, each point centred half a slot in.
        // Otherwise it gives 4 slots, never fewer than 1, so slotWidth cannot divide by zero.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
        {
            slotCount = CellRenderer3.GetUnitDifference(baseUnit, maxCategory, minCategory, group.GetChartView().IsDirty()) + 1;
        }
        else
        {
            slotCount = CellRenderer3.GetUnitDifference(baseUnit, maxCategory, minCategory, group.GetChartView().IsDirty());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)plotArea.Width / (double)slotCount;
        float barWidth = 0f;
        // labels holds the returned label requests, paths holds one point list per processed
        // series, and drawnPoints holds one entry per category of the requested group, with null
        // for gaps.
        ArrayList labels = new ArrayList();
        ArrayList paths = new ArrayList();
        ArrayList drawnPoints = new ArrayList();
        IList matchingGroups = allSeries.CollectMatches(axisKind, kinds);

        for (int groupIndex = 0; groupIndex < matchingGroups.Count; groupIndex++)
        {
            ChartSeriesGroup current = (ChartSeriesGroup)matchingGroups[groupIndex];
            // While a redraw is pending, and when neither up/down bars nor high-low lines are on,
            // only the requested group is processed. Otherwise every matching group builds a path
            // so the second pass can compare series.
            if (view.get_IsRedrawPending() && !current.Equals(group))
            {
                continue;
            }
            if (!group.IsPlotOrderFixed() && !group.IsExploded() && !current.Equals(group))
            {
                continue;
            }

            // stackIndex is the series' position among the matching groups. Only groups before it
            // are added into its stacked value.
            int stackIndex = allSeries.IndexOfMatch(current, axisKind, kinds);
            int seriesIndex = current.GetIndex();
            Pen pen = null;
            ArrayList path = new ArrayList();

            // Each category index adds exactly one entry to path, null when there is no point or
            // no total, so later passes can index paths by category.
            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                ShapeElement point = current.GetPoints().GetItem(pointIndex);
                if (point == null)
                {
                    path.Add(null);
                    if (current.Equals(group))
                    {
                        drawnPoints.Add(null);
                    }
                    continue;
                }

                // Only one pen is alive at a time; the last point's pen is the one used to draw
                // the path.
                if (pen != null)
                {
                    pen.Dispose();
                }
                pen = LineStyleRenderer.CreateDashedPen(point.CommandQueue());

                // Each category entry must print as an integer, or int.Parse throws.
                int category = int.Parse(categories[pointIndex].ToString());
                category = CellRenderer3.TruncateToUnit(baseUnit, category, group.GetChartView().IsDirty());
                int offsetUnits = CellRenderer3.GetUnitDifference(baseUnit, category, minCategory, group.GetChartView().IsDirty());
                float offset = (float)(slotWidth * offsetUnits);
                // Overwritten for each point, so the up/down bar width later uses the width of the
                // last processed point's category step.
                barWidth = (float)(slotWidth * CellRenderer3.GetUnitDifference(baseUnit, CellRenderer3.AddUnits(categoryAxis.PrimaryUnit(), categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), category, group.GetChartView().IsDirty()), category, group.GetChartView().IsDirty()));
                if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
                {
                    offset += (float)(slotWidth / 2d);
                }

                float x;
                // A reversed category axis mirrors the offset from the right edge.
                if (categoryAxis.FitToPage())
                {
                    x = plotArea.X + plotArea.Width - offset;
                }
                else
                {
                    x = plotArea.X + offset;
                }

                double value = point.GetWidthValue();
                double stackedValue = value;
                double total = 0d;
                // Positive values stack on earlier positive values, and negative or zero values on
                // earlier non-positive ones. Example: earlier values 10 and -5 with this value 20
                // give 30.
                if (value >= 0d)
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        ShapeElement other = ((ChartSeriesGroup)matchingGroups[k]).GetPoints().GetItem(pointIndex);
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
                    for (int k = 0; k < stackIndex; k++)
                    {
                        ShapeElement other = ((ChartSeriesGroup)matchingGroups[k]).GetPoints().GetItem(pointIndex);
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

                // The percentage base is the sum of absolute values of all matching series in this
                // category. Example: 30, -20 and 50 give 100.
                for (int k = 0; k < matchingGroups.Count; k++)
                {
                    ShapeElement other = ((ChartSeriesGroup)matchingGroups[k]).GetPoints().GetItem(pointIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.GetWidthValue());
                    }
                }

                // A category whose values sum to zero in absolute terms has no percentage, so it
                // gets a null slot in the path and no label or drop line.
                if (total == 0d)
                {
                    path.Add(null);
                    if (current.Equals(group))
                    {
                        drawnPoints.Add(null);
                    }
                    continue;
                }

                // The stacked value as a percentage of the total, scaled by the value span.
                // Example: stacked 50 of total 100 with span 100 gives half the plot height.
                float height = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                ChartSeries3 errorBars = group.GetFillSeries();
                // Error bars are recorded only for the requested group's non-pinned points and
                // only when their kind is not Horizontal.
                if (errorBars != null && errorBars.Kind() != ChartKind.Horizontal && current.Equals(group) && !point.GetIsPinned())
                {
                    PointF barOrigin = new PointF(x, origin);
                    double plus;
                    double minus;
                    // Custom reads per-point amounts, using 0 past the end of either list. Fixed
                    // uses the weight for both directions. Percentage takes weight percent of the
                    // point's absolute value.
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            plus = errorBars.Items().Count > pointIndex ? errorBars.ToDouble(errorBars.Items()[pointIndex]) : 0d;
                            minus = errorBars.Values().Count > pointIndex ? errorBars.ToDouble(errorBars.Values()[pointIndex]) : 0d;
                            break;
                        case StepKind2.Fixed:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percentage:
                            plus = errorBars.Weight() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                        default:
                            plus = 0d;
                            minus = 0d;
                            break;
                    }

                    // Error amounts are scaled into percent of the category total so they match
                    // the stacked height scale.
                    minus = minus * 100d / total;
                    plus = plus * 100d / total;
                    float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                    float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;

                    // The error-bar anchor moves by the same height and direction as the point's y
                    // below.
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            barOrigin.Y -= height;
                        }
                        else
                        {
                            barOrigin.Y += height;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            barOrigin.Y += height;
                        }
                        else
                        {
                            barOrigin.Y -= height;
                        }
                    }
                    errorBars.AddPoint(barOrigin, plusHeight, minusHeight);
                }

                float y;
                // Negative values go below the origin on screen, or above it when the value axis
                // is reversed.
                if (valueAxis.FitToPage())
                {
                    y = value < 0d ? origin - height : origin + height;
                }
                else
                {
                    y = value < 0d ? origin + height : origin - height;
                }

                PointF position = new PointF(x, y);
                // After the first entry, points are placed through InsertByX with the category
                // axis direction.
                if (path.Count != 0)
                {
                    InsertByX(position, path, categoryAxis.FitToPage());
                }
                else
                {
                    path.Add(position);
                }

                // Other series stop here; their paths serve only the second pass.
                if (!current.Equals(group))
                {
                    continue;
                }
                if (showDropLines)
                {
                    LineStyleRenderer.DrawLineCoords(canvas, x, y, x, dropLineBottom, dropLineStyle);
                }
                drawnPoints.Add(position);
                if (!point.GetIsPinned())
                {
                    // Each label request is an array of series index, category index, screen
                    // position and category axis, which callers must unpack in that order.
                    labels.Add(new object[] { seriesIndex, pointIndex, position, categoryAxis });
                }
            }

            if (current.Equals(group))
            {
                // With no non-null point, no pen was made, so the series' own line style supplies
                // one for drawing the path.
                if (pen == null)
                {
                    pen = LineStyleRenderer.CreateDashedPen(current.GetLineStyle());
                }
                DrawSmoothedPath(canvas, current, path, pen, plotArea);
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            paths.Add(path);
        }

        // Per category, gathers the points of all paths. lineX ends as the x of the last present
        // point. maxY and minY become the largest and smallest screen y, and minY only counts once
        // two points exist.
        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int pathIndex = 0; pathIndex < paths.Count; pathIndex++)
            {
                ArrayList path = (ArrayList)paths[pathIndex];
                if (path.Count <= pointIndex || path[pointIndex] == null)
                {
                    continue;
                }

                PointF point = (PointF)path[pointIndex];
                lineX = point.X;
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

                // firstY comes from the first path and lastY from the last one. Because of the
                // else-if, a single path never sets hasLast, so no up/down bar is drawn for one
                // series.
                if (pathIndex == 0)
                {
                    firstY = point.Y;
                    hasFirst = true;
                }
                else if (pathIndex == paths.Count - 1)
                {
                    lastY = point.Y;
                    hasLast = true;
                }
            }

            // The high-low line needs at least two points in the category. It is drawn only if
            // TryPlaceLabel succeeds, and that call may adjust the endpoints passed by ref.
            if (group.IsExploded() && hasMax && hasMin && TryPlaceLabel(valueAxis.LabelPrecision(), plotArea, ref lineX, ref maxY, ref lineX, ref minY))
            {
                LineStyleRenderer.DrawLineCoords(canvas, lineX, maxY, lineX, minY, highLowLineStyle);
            }

            if (group.IsPlotOrderFixed() && hasFirst && hasLast)
            {
                // The bar width is shrunk by the gap. Example: barWidth 40 and gapWidth 1.5 give
                // 40 / 2.5 = 16 pixels, truncated to an int.
                int barSize = (int)(barWidth / (1f + gapWidth));
                RectangleF bar = default(RectangleF);
                // When the first series sits at or above the last on screen, the bar uses the
                // downBars style; otherwise it uses upBars. Either way it spans the two y values
                // and is centred on lineX.
                if (firstY <= lastY)
                {
                    bar.Width = barSize;
                    bar.Height = lastY - firstY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = firstY;
                    DrawAxisFrame(canvas, downBars, bar);
                }
                else
                {
                    bar.Width = barSize;
                    bar.Height = firstY - lastY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = lastY;
                    DrawAxisFrame(canvas, upBars, bar);
                }
            }
        }

        // Points are drawn after all lines and bars, so they sit on top. The null gaps in
        // drawnPoints keep categories aligned.
        DrawClippedPoints(canvas, group, drawnPoints, plotArea);
        return labels;
    }
}
