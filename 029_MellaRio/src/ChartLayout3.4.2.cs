/*
 * Lays out and draws a line series plotted against a date-based category axis, then places its
 * data labels. BuildLabelRuns turns each non-empty point into pixel coordinates inside the plot
 * bounds and queues error bars and drop lines for the series. It draws the series path and
 * collects label entries. When high-low lines or up/down bars are requested, it also places
 * sibling line series on the same axis group and derives those shapes per category. The returned
 * label entries are object[4] arrays of series index, point index, location and category axis.
 * LayoutSeriesLabels unpacks each entry and hands it to PositionLabel, which offsets a measured
 * label box from its anchor and draws it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    internal static void PositionLabel(Canvas context, AxisScale3 axis, int seriesIndex, int pointIndex, PointF anchor, int zoom)
    {
        LabelPosition4 position;
        SegmentCollection seriesList = axis.GetRenderer().Sheets();
        DataSeries2 series = seriesList.GetSeries(seriesIndex);
        DataPoint point = series.GetPoints().GetItem(pointIndex);
        LabelElement label = point.GetLabel();
        SizeF size = CellTextRenderer.MeasureCellContent(context, axis, seriesList, seriesIndex, pointIndex, zoom);
        float x = 0f;
        float y = 0f;
        // Base gap of 4 between anchor and label; bubbles add half the bubble size, otherwise a
        // visible marker adds half its size truncated, e.g. marker size 7 gives 3.5, cast to 3, so
        // distance 7.
        float distance = 4f;
        if (series.ChartType() == TokenKind5.Bubble || series.ChartType() == TokenKind5.Bubble3D)
        {
            distance += point.BubbleSize / 2f;
        }
        else if (point.Marker().Style() != LabelKind.None)
        {
            distance += (int)(point.Marker().Size() / 2f);
        }
        position = label.Position();
        // Automatic has no placement of its own, so it is resolved from the series chart type
        // before the switch.
        if (position == LabelPosition4.Automatic)
        {
            position = CellTextRenderer.MapTypeCategory(seriesList.GetSeries(seriesIndex).ChartType());
        }
        switch (position)
        {
            // Center ignores distance; the box is centred on the anchor.
            case LabelPosition4.Center:
                x = anchor.X - size.Width / 2f;
                y = anchor.Y - size.Height / 2f;
                break;
            // The box's bottom edge sits distance plus Padding above the anchor, e.g. anchor.Y
            // 100, height 12, distance 7 gives y 81 before Padding is subtracted.
            case LabelPosition4.Above:
                x = anchor.X - size.Width / 2f;
                y = anchor.Y - size.Height - distance;
                y -= CellTextRenderer.Padding;
                break;
            case LabelPosition4.Below:
                x = anchor.X - size.Width / 2f;
                y = anchor.Y + distance;
                y += CellTextRenderer.Padding;
                break;
            // Unlike Above and Below, the horizontal cases add Padding only when the label asks
            // for extra padding.
            case LabelPosition4.Left:
                x = anchor.X - size.Width - distance;
                y = anchor.Y - size.Height / 2f;
                if (label.HasExtraPadding())
                {
                    x -= CellTextRenderer.Padding;
                }
                break;
            // Handles Right and any other resolved value that is not matched above.
            default:
                x = anchor.X + distance;
                y = anchor.Y - size.Height / 2f;
                if (label.HasExtraPadding())
                {
                    x += CellTextRenderer.Padding;
                }
                break;
        }
        // The frame's visible bounds are derived from BaseBounds, so UpdateVisibleBounds must run
        // after this assignment and before drawing, which reads VisibleBounds.
        label.GetFrame().BaseBounds = new Rectangle(GeometryHelper2.RoundCoordinate(x), GeometryHelper2.RoundCoordinate(y), GeometryHelper2.RoundSize(size.Width), GeometryHelper2.RoundSize(size.Height));
        label.GetFrame().UpdateVisibleBounds();
        CellTextRenderer.DrawCellContent(context, axis, seriesList, seriesIndex, pointIndex, label.GetFrame().VisibleBounds);
    }

    internal static void LayoutSeriesLabels(Canvas context, PageRenderer2 renderer, ArrayList labels)
    {
        for (int i = 0; i < labels.Count; i++)
        {
            // Each entry must be the object[4] built by BuildLabelRuns; any other shape fails the
            // casts below.
            object[] entry = (object[])labels[i];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF anchor = (PointF)entry[2];
            AxisScale3 axis = (AxisScale3)entry[3];
            // Converts the renderer zoom into the integer units MeasureCellContent expects; the
            // value is the same on every iteration.
            int zoom = (int)(renderer.Zoom() * GeometryHelper2.UnitScale);
            PositionLabel(context, axis, seriesIndex, pointIndex, anchor, zoom);
        }
    }

    /// <summary>
    /// Plots one series and returns its label entries; baseline is the pixel row of the origin
    /// value and origin is in data units.
    /// </summary>
    private static ArrayList BuildLabelRuns(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double origin)
    {
        PageRenderer2 renderer = series.GetRenderer();
        TokenKind5[] lineTypes = new TokenKind5[2];
        lineTypes[0] = TokenKind5.Line;
        lineTypes[1] = TokenKind5.LineMarkers;
        AxisKind axisKind = series.GetAxisKind();
        SegmentCollection seriesList = renderer.Sheets();
        // GapWidth is a percentage, e.g. 150 becomes 1.5, so up/down bars later get unitWidth /
        // 2.5.
        float gapRatio = series.GapWidth() / 100f;
        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        ArrayList categories;
        // Primary series use the left and top margin scales as category and value axes; secondary
        // series use the right and bottom ones.
        if (axisKind == AxisKind.Primary)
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
        // On a logarithmic axis, maximum, minimum and origin are moved into transformed space
        // before heights are computed.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.Maximum()) : valueAxis.Maximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.Minimum()) : valueAxis.Minimum();
        if (valueAxis.IsLogarithmic())
        {
            origin = valueAxis.Transform(origin);
        }
        bool hasDropLines = series.HasDropLines();
        CanvasSurface dropLines = series.GetDropLines();
        CanvasSurface highLowLines = series.GetHighLowLines();
        CellEditor upBars = series.GetUpBars();
        CellEditor downBars = series.GetDownBars();
        int categoryCount = categories.Count;
        ScaleInfo baseUnit = categoryAxis.GetScaleInfo();
        int minCategory = (int)categoryAxis.Minimum();
        int maxCategory = (int)categoryAxis.Maximum();
        int slotCount;
        // With crossing between categories or a dirty layout, one extra slot is added so points
        // sit at slot centres. For example, 11 base units between min and max give 12 slots; at
        // width 600 each slot is 50 px, and a point at offset 3 lands at 150 + 25 = 175. Otherwise
        // a zero count is raised to 1 to avoid dividing by zero.
        if (categoryAxis.CrossesBetween() || renderer.IsLayoutDirty())
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maxCategory, minCategory, renderer.IsPrintable()) + 1;
        }
        else
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maxCategory, minCategory, renderer.IsPrintable());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        double slotWidth = (double)bounds.Width / (double)slotCount;
        float unitWidth = 0f;
        ArrayList labels = new ArrayList();
        ArrayList runs = new ArrayList();
        ArrayList points = new ArrayList();
        IList lineSeries = new ArrayList();
        // Only this series is walked unless it needs high-low lines or up/down bars and the
        // renderer is not already drawn; then every line and line-with-markers series on the same
        // axis group is gathered.
        if (renderer.IsDrawn() || (!series.HasHighLowLines() && !series.HasUpDownBars()))
        {
            lineSeries.Add(series);
        }
        else
        {
            lineSeries = seriesList.SelectSeries(axisKind, lineTypes);
        }
        for (int seriesIdx = 0; seriesIdx < lineSeries.Count; seriesIdx++)
        {
            DataSeries2 current = (DataSeries2)lineSeries[seriesIdx];
            // Each gathered series is prepared before the skip checks, including those that are
            // skipped.
            seriesList.PrepareSeries(current, axisKind, lineTypes);
            int index = current.GetIndex();
            if (renderer.IsDrawn() && !current.Equals(series))
            {
                continue;
            }
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
            {
                continue;
            }
            ArrayList run = new ArrayList();
            for (int pointIdx = 0; pointIdx < categoryCount; pointIdx++)
            {
                DataPoint point = current.GetPoints().GetItem(pointIdx);
                // Empty points keep a null slot so run indexes stay aligned with category indexes;
                // the target series also records the gap for clipping.
                if (point == null || point.IsEmpty())
                {
                    run.Add(null);
                    if (current.Equals(series))
                    {
                        points.Add(null);
                    }
                    continue;
                }
                // Categories are stored as integers, truncated to the axis base unit and measured
                // in base units from the minimum category.
                int category = int.Parse(categories[pointIdx].ToString());
                category = AxisGridPainter.TruncateDate(baseUnit, category, renderer.IsPrintable());
                int offset = AxisGridPainter.CountMonthsBetween(baseUnit, category, minCategory, renderer.IsPrintable());
                float position = (float)(slotWidth * offset);
                // Pixel width of one major unit starting at this category; the value left from the
                // last point sizes the up/down bars.
                unitWidth = (float)(slotWidth * AxisGridPainter.CountMonthsBetween(baseUnit, AxisGridPainter.AddDateInterval(categoryAxis.GetScaleInfo(), categoryAxis.GetMajorUnitScale(), (int)categoryAxis.MajorUnit(), category, renderer.IsPrintable()), category, renderer.IsPrintable()));
                if (categoryAxis.CrossesBetween() || renderer.IsLayoutDirty())
                {
                    position += (float)(slotWidth / 2d);
                }
                float x;
                if (!categoryAxis.IsReversed())
                {
                    x = bounds.X + position;
                }
                else
                {
                    x = bounds.X + bounds.Width - position;
                }
                float y = baseline;
                float value = (float)point.Value();
                // Value offset from origin as a share of the value range, scaled to the plot
                // height. For example, value 30, origin 0, range 0 to 100 and height 400 give 120
                // px, so y is baseline minus 120 unless the axis is reversed.
                float height = (float)(value - origin) / (float)(maximum - minimum) * bounds.Height;
                DrawingSurface errorBars = series.GetErrorBars();
                // Error bars are queued only for the target series. Custom reads per-point plus
                // and minus lists, with missing items counted as 0. Fixed uses Scale for both
                // sides. Percentage uses Scale percent of the absolute value, e.g. Scale 10 and
                // value -40 give 4.
                if (errorBars != null && current.Equals(series) && errorBars.Mode() != LabelPosition3.None)
                {
                    PointF errorAnchor = new PointF(x, baseline);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Tool())
                    {
                        case LabelPosition.Custom:
                            plus = errorBars.Items().Count > pointIdx ? errorBars.ConvertToDouble(errorBars.Items()[pointIdx]) : 0d;
                            minus = errorBars.MinusItems().Count > pointIdx ? errorBars.ConvertToDouble(errorBars.MinusItems()[pointIdx]) : 0d;
                            break;
                        case LabelPosition.Fixed:
                            plus = errorBars.Scale();
                            minus = plus;
                            break;
                        case LabelPosition.Percentage:
                            plus = errorBars.Scale() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    float plusLength = (float)plus / (float)(maximum - minimum) * bounds.Height;
                    float minusLength = (float)minus / (float)(maximum - minimum) * bounds.Height;
                    if (valueAxis.IsReversed())
                    {
                        errorAnchor.Y += height;
                    }
                    else
                    {
                        errorAnchor.Y -= height;
                    }
                    errorBars.AddShape(errorAnchor, plusLength, minusLength);
                }
                if (valueAxis.IsReversed())
                {
                    y += height;
                }
                else
                {
                    y -= height;
                }
                PointF location = new PointF(x, y);
                // The first entry is appended directly; once the run holds anything, including
                // null placeholders, the location goes through InsertPoint with the category axis
                // reversal flag.
                if (run.Count != 0)
                {
                    InsertPoint(location, run, categoryAxis.IsReversed());
                }
                else
                {
                    run.Add(location);
                }
                // Sibling series only contribute positions to their run; drop lines, clip points
                // and label entries belong to the target series alone.
                if (!current.Equals(series))
                {
                    continue;
                }
                if (hasDropLines)
                {
                    dropLines.AddLine(x, y, x, baseline);
                }
                points.Add(location);
                object[] entry = new object[4];
                entry[0] = index;
                entry[1] = pointIdx;
                entry[2] = location;
                entry[3] = categoryAxis;
                labels.Add(entry);
            }
            // A path needs at least two run entries; null placeholders count toward that.
            if (current.Equals(series) && run.Count > 1)
            {
                RenderPaths(context, series, run, bounds);
            }
            runs.Add(run);
        }
        // For each category, the non-null locations across all runs give the high-low extent in
        // screen Y. Open comes from the first run and close from the last run, so a single run
        // never yields a bar. For example, Y values 200, 150 and 180 give maxY 200, minY 150, open
        // 200 and close 180.
        if (!renderer.IsDrawn() && (series.HasHighLowLines() || series.HasUpDownBars()))
        {
            for (int pointIdx = 0; pointIdx < categoryCount; pointIdx++)
            {
                bool hasFirst = false;
                bool hasSecond = false;
                float maxY = 0f;
                float minY = 0f;
                float barX = 0f;
                bool hasOpen = false;
                bool hasClose = false;
                float open = 0f;
                float close = 0f;
                for (int runIdx = 0; runIdx < runs.Count; runIdx++)
                {
                    ArrayList run = (ArrayList)runs[runIdx];
                    if (run.Count <= pointIdx || run[pointIdx] == null)
                    {
                        continue;
                    }
                    PointF location = (PointF)run[pointIdx];
                    barX = location.X;
                    if (!hasFirst)
                    {
                        maxY = location.Y;
                        hasFirst = true;
                    }
                    else if (!hasSecond)
                    {
                        // The second point decides which of the first two Y values is the larger,
                        // before the running min and max take over.
                        if (maxY < location.Y)
                        {
                            minY = maxY;
                            maxY = location.Y;
                        }
                        else
                        {
                            minY = location.Y;
                        }
                        hasSecond = true;
                    }
                    else
                    {
                        if (maxY < location.Y)
                        {
                            maxY = location.Y;
                        }
                        if (minY > location.Y)
                        {
                            minY = location.Y;
                        }
                    }
                    if (runIdx == 0)
                    {
                        open = location.Y;
                        hasOpen = true;
                    }
                    else if (runIdx == runs.Count - 1)
                    {
                        close = location.Y;
                        hasClose = true;
                    }
                }
                // A high-low line needs at least two points at this category.
                if (series.HasHighLowLines() && hasFirst && hasSecond)
                {
                    highLowLines.AddLine(barX, maxY, barX, minY);
                }
                if (series.HasUpDownBars() && hasOpen && hasClose)
                {
                    // Bar width is the major-unit width shrunk by the gap ratio and truncated to
                    // whole pixels.
                    int barWidth = (int)(unitWidth / (1f + gapRatio));
                    RectangleF bar = default(RectangleF);
                    // Compares pixel rows, not values: open 200 and close 180 fail this test and
                    // draw an up bar from y 180 with height 20.
                    if (open <= close)
                    {
                        bar.Width = (float)barWidth;
                        bar.Height = close - open;
                        bar.X = barX - bar.Width / 2f;
                        bar.Y = open;
                        DrawUpDownBar(context, downBars, bar);
                    }
                    else
                    {
                        bar.Width = (float)barWidth;
                        bar.Height = open - close;
                        bar.X = barX - bar.Width / 2f;
                        bar.Y = close;
                        DrawUpDownBar(context, upBars, bar);
                    }
                }
            }
        }
        // Point clipping is skipped when the renderer is already drawn.
        if (!renderer.IsDrawn())
        {
            PlotLayout2.ClipPoints(context, series, (IList)points, bounds);
        }
        // The entries feed LayoutSeriesLabels, which positions each label after plotting.
        return labels;
    }
}
