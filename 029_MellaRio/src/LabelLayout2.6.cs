/*
 * Lays out horizontal percent-stacked bars for one series, draws leader lines from data points to
 * their labels, and gathers label anchors for a row-based bar layout. LayoutBars walks the series'
 * categories and sizes each bar as its share of the category total. It clips each bar to the plot
 * area, registers error-bar shapes and returns label entries, passing guide-line state to
 * DrawGuideLine from one category to the next. CollectRows hands off to LayoutSegments when the
 * category axis is horizontal. Otherwise it places every point and passes all label anchors to
 * PlaceLabels in one batch.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Returns one object[4] per kept, non-zero-width bar: series index, category index, clipped
    /// RectangleF, and whether the label sits right of crossX. crossX is the pixel position the
    /// bars grow from.
    /// </summary>
    private static ArrayList LayoutBars(Canvas context, PageRenderer2 renderer, DataSeries2 series, Rectangle plotArea, float crossX)
    {
        AxisKind axisKind = series.GetAxisKind();
        // The chart kind is fixed, so series counts and stacking consider only percent-stacked bar
        // series on this series' axis.
        TokenKind5 chartKind = TokenKind5.PercentStackedBar;
        SegmentCollection allSeries = renderer.Sheets();
        _ = allSeries.Count;

        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        int seriesCount;
        ArrayList categories;
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = renderer.RightMargin();
            valueAxis = renderer.BottomMargin();
            seriesCount = allSeries.CountSeries(AxisKind.Secondary, chartKind);
            categories = LayoutSolver.CollectNodes(renderer.Sheets().GetSecondaryCategories(), renderer.IsPrintable());
        }
        else
        {
            categoryAxis = renderer.LeftMargin();
            valueAxis = renderer.TopMargin();
            seriesCount = allSeries.CountSeries(AxisKind.Primary, chartKind);
            categories = LayoutSolver.CollectNodes(renderer.Sheets().GetPrimaryCategories(), renderer.IsPrintable());
        }

        valueAxis.Minimum();
        valueAxis.Maximum();
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo baseUnit = categoryAxis.BaseUnit();
        int axisMin = (int)categoryAxis.Minimum();
        int axisMax = (int)categoryAxis.Maximum();
        int slotCount = 0;
        // In between-ticks mode (or when layout is dirty), both ends of the range count, so a
        // distance of 4 gives 5 slots. In on-tick mode the plain distance is used, floored at 1 so
        // the division below never divides by zero.
        if (categoryAxis.CrossBetween() || renderer.IsLayoutDirty())
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, axisMax, axisMin, renderer.IsPrintable()) + 1;
        }
        else
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, axisMax, axisMin, renderer.IsPrintable());
            if (slotCount == 0)
                slotCount = 1;
        }

        double slotHeight = (double)plotArea.Height / (double)slotCount;
        ArrayList guideState = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = series.GetPoints().GetPoint(index);
            // The slot is shared by all series, less their overlap, plus one gap. With 3 series,
            // 0% overlap and 150% gap width, a 90 px slot gives 90 / (3 - 0 + 1.5) = 20 px bars
            // and a 30 px gap.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Category labels must parse as integers; a non-numeric category throws
            // FormatException.
            int categoryValue = int.Parse(categories[index].ToString());
            categoryValue = AxisGridPainter.TruncateDate(baseUnit, categoryValue, renderer.IsPrintable());
            int slotIndex = AxisGridPainter.CountMonthsBetween(baseUnit, categoryValue, axisMin, renderer.IsPrintable());
            float slotOffset = (float)(slotHeight * slotIndex);
            // In on-tick mode the category is centred on its tick, so the slot moves back half a
            // slot.
            if (!categoryAxis.CrossBetween() && !renderer.IsLayoutDirty())
                slotOffset -= (float)(slotHeight / 2d);

            float top = 0f;
            // A normal axis counts slots up from the plot bottom, and a reversed axis counts down
            // from the top; half the gap pads the slot edge.
            if (!categoryAxis.IsReversed())
                top = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
            else
                top = (float)(plotArea.Y + slotOffset + gapHeight / 2f);

            IList stackedSeries = allSeries.GetSeries(axisKind, new TokenKind5[] { chartKind });
            int seriesPosition = allSeries.IndexOf(series, axisKind, new TokenKind5[] { chartKind });
            // A series missing from the stacked set returns an empty list, dropping entries
            // already gathered.
            if (seriesPosition == -1)
                return new ArrayList();

            int seriesIndex = series.GetIndex();
            // Each later series moves one bar thickness less the overlap, so with 50% overlap bars
            // advance half a bar each.
            if (!categoryAxis.IsReversed())
                top -= seriesPosition * (barHeight - overlapHeight);
            else
                top += seriesPosition * (barHeight - overlapHeight);

            ArrayList lineBounds = new ArrayList();
            if (point != null)
            {
                double value = point.Value();
                double offset = value;
                double total = 0d;
                // offset is this value plus earlier series' values of the same sign, so positive
                // and negative stacks grow apart from the cross point. Earlier zero values go with
                // the negative stack.
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        DataPoint previous = ((DataSeries2)stackedSeries[k]).GetPoints().GetPoint(index);
                        if (previous == null)
                            continue;
                        double previousValue = previous.Value();
                        if (previousValue > 0d)
                            offset += previousValue;
                    }
                }
                else
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        DataPoint previous = ((DataSeries2)stackedSeries[k]).GetPoints().GetPoint(index);
                        if (previous == null)
                            continue;
                        double previousValue = previous.Value();
                        if (previousValue <= 0d)
                            offset += previousValue;
                    }
                }

                // The base is the sum of absolute values of all stacked series at this category,
                // so mixed signs still span 100%.
                for (int k = 0; k < stackedSeries.Count; k++)
                {
                    DataPoint other = ((DataSeries2)stackedSeries[k]).GetPoints().GetPoint(index);
                    if (other == null)
                        continue;
                    double otherValue = other.Value();
                    total += Math.Abs(otherValue);
                }

                // An all-zero or all-missing category cannot be scaled; continue skips both the
                // bar and DrawGuideLine for it.
                if (total == 0d)
                    continue;

                // Percent of total becomes pixels over the value-axis range: 30 of 120 is 25%,
                // which on a 0..100 axis with a 400 px plot is 100 px. stackWidth uses the
                // cumulative offset, so it reaches this bar's far end.
                float barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Width;
                float stackWidth = (float)Math.Abs(offset) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Width;
                bool isEmpty = false;
                if (barWidth == 0f)
                    isEmpty = true;

                DrawingSurface errorBars = series.GetDrawingSurface();
                PointF anchor = new PointF(crossX, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusWidth = 0f;
                float minusWidth = 0f;
                // Error amounts start in data units and are rescaled to percent of total like the
                // bar. Modes other than the three handled leave both amounts at zero.
                if (errorBars != null)
                {
                    switch (errorBars.Tool())
                    {
                        case LabelPosition.Custom:
                            if (errorBars.Items().Count > index)
                                plus = errorBars.ConvertToDouble(errorBars.Items()[index]);
                            else
                                plus = 0d;
                            if (errorBars.NegativeItems().Count > index)
                                minus = errorBars.ConvertToDouble(errorBars.NegativeItems()[index]);
                            else
                                minus = 0d;
                            break;
                        case LabelPosition.Fixed:
                            plus = errorBars.Scale();
                            minus = plus;
                            break;
                        case LabelPosition.Percent:
                            plus = errorBars.Scale() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    minus = minus * 100d / total;
                    plus = plus * 100d / total;
                    plusWidth = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Width;
                    minusWidth = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Width;
                    // The error bar anchors at the bar's far end, on the side its stack grows
                    // toward for this axis direction, at the bar's vertical centre.
                    if (valueAxis.IsReversed())
                    {
                        if (!(value < 0d))
                            anchor.X -= stackWidth;
                        else
                            anchor.X += stackWidth;
                    }
                    else
                    {
                        if (!(value < 0d))
                            anchor.X += stackWidth;
                        else
                            anchor.X -= stackWidth;
                    }
                    errorBars.AddShape(anchor, plusWidth, minusWidth);
                }

                // The left edge is derived from the far end: a positive value on a normal axis
                // spans crossX + stackWidth - barWidth to crossX + stackWidth.
                float left;
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                        left = crossX - stackWidth;
                    else
                        left = crossX + stackWidth - barWidth;
                }
                else
                {
                    if (value >= 0d)
                        left = crossX + stackWidth - barWidth;
                    else
                        left = crossX - stackWidth;
                }

                RectangleF bar = new RectangleF(left, top, barWidth, barHeight);
                // Vertical clipping to the plot; the bottom edge has 1 px of tolerance before it
                // is trimmed.
                if (bar.Y < plotArea.Y)
                {
                    bar.Height -= plotArea.Y - bar.Y;
                    bar.Y = (float)plotArea.Y;
                }
                if (bar.Bottom > plotArea.Bottom + 1)
                    bar.Height -= bar.Bottom - plotArea.Bottom;

                // Bars wholly outside the plot horizontally are dropped, and the rest are trimmed
                // to its edges.
                if (bar.Right >= plotArea.X && bar.Left <= plotArea.Right)
                {
                    if (bar.X < plotArea.X)
                    {
                        bar.Width -= plotArea.X - bar.X;
                        bar.X = (float)plotArea.X;
                    }
                    if (bar.Right > plotArea.Right)
                    {
                        bar.Width -= bar.Right - plotArea.Right;
                    }

                    // Keeps the bar only if clipping left about a third of its thickness: a 20 px
                    // bar needs height + 1 >= 19 / 3, so at least about 5.3 px.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                            FitCellBounds(context, point, bar, crossX, valueAxis);

                        object[] entry = new object[4];
                        bool labelOnRight;
                        // Bars centred left of crossX label on the left. Zero-value bars follow
                        // the value-axis direction.
                        if (bar.X + bar.Width / 2f < crossX)
                            labelOnRight = false;
                        else if (value != 0d)
                            labelOnRight = true;
                        else
                            labelOnRight = !valueAxis.IsReversed();

                        entry[0] = (object)seriesIndex;
                        entry[1] = (object)index;
                        entry[2] = (object)bar;
                        entry[3] = (object)labelOnRight;
                        // Zero-width bars are left out of the result but still feed series lines.
                        if (!isEmpty)
                            result.Add((object)entry);

                        if (series.HasSeriesLines())
                        {
                            lineBounds.Add((object)bar);
                            lineBounds.Add((object)labelOnRight);
                        }
                    }
                }
            }

            // guideState is passed by ref so DrawGuideLine can carry state across categories;
            // lineBounds holds rectangle and side pairs for this category, or nothing.
            DrawGuideLine(context, series, ref guideState, lineBounds);
        }
        return result;
    }

    /// <summary>
    /// Draws a black leader from a point's bounds to its label. The first case starts at the
    /// point's top centre, the second at its bottom centre. A zero-size point draws nothing.
    /// </summary>
    internal static void DrawConnectors(DataPoint point, Rectangle labelBounds, Canvas context)
    {
        RectangleF bounds = point.Bounds();
        bool fromTop = false;
        // The top case applies when the point ends left of the label, or when Y minus height lies
        // below the label's top.
        if (bounds.X + bounds.Width < labelBounds.X || bounds.Y - bounds.Height > labelBounds.Y)
            fromTop = bounds.Width > 0f || bounds.Height > 0f;

        if (fromTop)
        {
            Pen pen = new Pen(Color.Black);
            PointF start = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
            // labelBounds holds ints, so Height / 2 truncates: a height of 15 gives 7.
            PointF end = new PointF((float)labelBounds.X, (float)(labelBounds.Y + labelBounds.Height / 2));
            // When the label's left edge is less than 3 px right of the start, an elbow would
            // double back, so a straight line goes to the label's bottom centre. Otherwise a 3 px
            // stub enters the label's left middle.
            if (end.X - 3f < start.X)
            {
                end = new PointF((float)(labelBounds.X + labelBounds.Width / 2), (float)(labelBounds.Y + labelBounds.Height));
                context.DrawLine(pen, start, end);
                pen.Dispose();
                return;
            }
            PointF elbow = new PointF(end.X - 3f, end.Y);
            context.DrawLine(pen, elbow, end);
            context.DrawLine(pen, start, elbow);
            pen.Dispose();
            return;
        }

        // The bottom case needs the point to end left of the label or its bottom to lie above the
        // label's top.
        if (!(bounds.X + bounds.Width < labelBounds.X) && !(bounds.Y + bounds.Height < labelBounds.Y))
            return;
        if (!(bounds.Width > 0f) && !(bounds.Height > 0f))
            return;

        Pen bottomPen = new Pen(Color.Black);
        PointF bottomStart = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
        PointF bottomEnd = new PointF((float)labelBounds.X, (float)(labelBounds.Y + labelBounds.Height / 2));
        // The same 3 px test applies; a straight line then goes to the label's top centre.
        if (bottomEnd.X - 3f < bottomStart.X)
        {
            bottomEnd = new PointF((float)(labelBounds.X + labelBounds.Width / 2), (float)labelBounds.Y);
            context.DrawLine(bottomPen, bottomStart, bottomEnd);
            bottomPen.Dispose();
            return;
        }
        PointF bottomElbow = new PointF(bottomEnd.X - 3f, bottomEnd.Y);
        context.DrawLine(bottomPen, bottomElbow, bottomEnd);
        context.DrawLine(bottomPen, bottomStart, bottomElbow);
        bottomPen.Dispose();
    }

    /// <summary>
    /// Horizontal category axes go to LayoutSegments. Otherwise each non-blank point gets a row
    /// position and a signed length, is laid out, and its label anchor is queued.
    /// </summary>
    internal static void CollectRows(Canvas context, PageRenderer2 renderer, float crossValue, double baseValue, int categoryCount)
    {
        SegmentCollection allSeries = renderer.Sheets();
        int seriesCount = allSeries.Count;
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();
        if (categoryAxis.GetOrientation() == Orientation2.Horizontal)
        {
            LayoutSegments(context, renderer, crossValue, baseValue);
            return;
        }

        ArrayList entries = new ArrayList();
        // Plot height is split evenly among categories. gap scales seriesDepth by PageWidth / 100,
        // and half of it pads each row.
        float rowHeight = renderer.HeaderStyle().GetPlotHeight() / categoryCount;
        float seriesDepth = renderer.HeaderStyle().GetSeriesDepth(true, categoryCount, seriesCount);
        float thickness = renderer.HeaderStyle().GetBarThickness();
        float gap = seriesDepth * renderer.PageWidth() / 100f;
        for (int row = 0; row < categoryCount; row++)
        {
            // The list is fetched for each row and reversed on a reversed category axis, matching
            // the mirrored point index below.
            ArrayList seriesList = allSeries.ToList();
            if (categoryAxis.IsReversed())
                seriesList.Reverse();

            for (int position = 0; position < seriesList.Count; position++)
            {
                DataSeries2 series = (DataSeries2)seriesList[position];
                int seriesIndex = series.GetIndex();
                float depthOffset = position * seriesDepth;
                // y is measured up from the plot bottom: the row offset, half the gap, then one
                // depth step per series position.
                float y = rowHeight * row + gap / 2f + depthOffset;
                y = renderer.HeaderStyle().GetPlotBottom() - y;
                PointCollection points = series.GetPoints();
                int pointIndex = row;
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - pointIndex;

                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                    continue;

                double scaled = valueAxis.ScaleValue(point.Value());
                // length is the scaled value's distance from baseValue as a share of the axis
                // range, times the plot width; it flips sign on a reversed axis. A scaled value of
                // 75 with base 0, range 0..100 and 400 px width gives 300 px.
                float length = (float)(scaled - baseValue) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * renderer.HeaderStyle().GetPlotWidth();
                if (valueAxis.IsReversed())
                    length = -length;

                LayoutPoint(context, point, renderer, y, seriesDepth, thickness, crossValue, length, double.NaN);
                PointF labelPoint = ComputeLabelPoint(renderer, y, seriesDepth, thickness, crossValue, length);
                // Each entry is object[3]: series index, point index and label anchor.
                object[] entry = new object[3];
                entry[0] = (object)seriesIndex;
                entry[1] = (object)pointIndex;
                entry[2] = (object)labelPoint;
                entries.Add((object)entry);
            }
        }

        // Labels are placed once, after all rows, so PlaceLabels sees every anchor together.
        PlaceLabels(context, renderer, entries);
    }
}
