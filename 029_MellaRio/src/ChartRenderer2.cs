/*
 * Lays out bubble charts on a plot area. PlotSeries maps each visible point of one series group to
 * pixels and hands horizontal and vertical error bar lengths to the group's secondary and fill
 * series. It then draws a bubble whose radius is scaled against the largest bubble size found
 * across all bubble groups. RenderChart adjusts the primary axes: it pads the data range of all
 * groups by one default marker size converted to axis units, widens automatic limits by major
 * steps, and may double the major step and rebuild the tick list. Both methods use
 * MarkerSizeFromBounds, so in either sizing mode the largest bubble's unscaled radius equals the
 * padding used for the limits.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Places the bubbles and error bars of a series group in the plot area.
    /// </summary>
    /// <returns>One entry per drawn bubble: group index, point index, center and horizontal axis.</returns>
    internal static ArrayList PlotSeries(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float baseline, double origin, int pointCount)
    {
        // The saved state is restored just before returning, so the clip to the plot area does not
        // leak to later drawing on the canvas.
        GraphicsState state = canvas.Save();
        canvas.ClipBounds();
        canvas.SetClip(bounds);
        ChartView view = group.GetView();
        ChartLayout horizontalAxis;
        ChartLayout verticalAxis;
        // Groups whose layout mode is not Primary read the other pair of axes from the view;
        // everything below works the same with either pair.
        if (group.GetLayoutMode() != AxisKind.Primary)
        {
            horizontalAxis = view.GetYAxis();
            verticalAxis = view.GetLegend();
        }
        else
        {
            horizontalAxis = view.GetXAxis();
            verticalAxis = view.GetTitleBox();
        }
        ElementList groups = view.GetDataSeries();

        // BottomMargin acts as the axis minimum and LeftMargin as the maximum; when IsUpdating is
        // true they go through Log10Value, and origin is converted the same way so the vertical
        // offset stays in the axis's own units.
        double yMin = verticalAxis.IsUpdating() ? DrawingUtils.Log10Value(verticalAxis.BottomMargin()) : verticalAxis.BottomMargin();
        double yMax = verticalAxis.IsUpdating() ? DrawingUtils.Log10Value(verticalAxis.LeftMargin()) : verticalAxis.LeftMargin();
        if (verticalAxis.IsUpdating())
        {
            origin = DrawingUtils.Log10Value(origin);
        }
        double xMin = horizontalAxis.IsUpdating() ? DrawingUtils.Log10Value(horizontalAxis.BottomMargin()) : horizontalAxis.BottomMargin();
        double xMax = horizontalAxis.IsUpdating() ? DrawingUtils.Log10Value(horizontalAxis.LeftMargin()) : horizontalAxis.LeftMargin();

        ArrayList result = new ArrayList();
        // Pixels per horizontal axis unit, for example a 400 px wide area over 0..20 gives 20.
        double xScale = bounds.Width / (xMax - xMin);
        // Taken over every bubble group of the view, not just this group, so bubbles of different
        // groups share one size scale.
        double maxBubbleSize = GetMaxBubbleSize(groups);
        int groupIndex = group.GetIndex();
        SampleCollection points = group.Points();
        for (int index = 0; index < pointCount; index++)
        {
            ShapeElement point = points.GetPoint(index);
            // Null, pinned or dirty points, and points outside either axis range, get no error
            // bars, no bubble and no result entry.
            if (point == null || point.GetIsPinned())
            {
                continue;
            }
            if (point.GetIsDirty())
            {
                continue;
            }
            if (point.GetWidthValue() > yMax || point.GetWidthValue() < yMin)
            {
                continue;
            }
            if (point.GetScaleFactor() > xMax || point.GetScaleFactor() < xMin)
            {
                continue;
            }

            // For example a value of 5 on 0..20 with 20 px per unit lies 100 px from the axis
            // start; when FitToPage is true the axis runs right to left, so that distance is
            // measured from the right edge.
            double x = (float)xScale * (point.GetScaleFactor() - xMin);
            if (!horizontalAxis.FitToPage())
            {
                x = bounds.X + x;
            }
            else
            {
                x = bounds.X + bounds.Width - x;
            }

            double y = baseline;
            // Pixel distance from the baseline to the value, measured from origin: value 30,
            // origin 10, range 0..100 and height 200 give 40 px. It is normally subtracted because
            // screen y grows downward; FitToPage flips the direction.
            double offset = (point.GetWidthValue() - origin) / (yMax - yMin) * bounds.Height;
            ChartSeries3 xErrors = group.GetSecondarySeries();
            // The error bars are anchored on this center, which gets the same offset as the bubble
            // center built further down.
            PointF center = new PointF((float)x, baseline);
            if (verticalAxis.FitToPage())
            {
                center.Y += (float)offset;
            }
            else
            {
                center.Y -= (float)offset;
            }
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (xErrors != null)
            {
                // Custom takes the plus amount from Items and the minus amount from Values at this
                // point's index, or 0 when a list is too short. Fixed uses Weight on both sides.
                // Percentage uses Weight percent of the absolute X value, so Weight 10 at X = -50
                // gives 5 each way. Any other kind leaves both at 0.
                switch (xErrors.Bounds())
                {
                    case StepKind2.Custom:
                        plus = xErrors.Items().Count > index ? xErrors.ToDouble(xErrors.Items()[index]) : 0d;
                        minus = xErrors.Values().Count > index ? xErrors.ToDouble(xErrors.Values()[index]) : 0d;
                        break;
                    case StepKind2.Fixed:
                        plus = xErrors.Weight();
                        minus = plus;
                        break;
                    case StepKind2.Percentage:
                        plus = xErrors.Weight() * Math.Abs(point.GetScaleFactor()) / 100d;
                        minus = plus;
                        break;
                }
                // Converted with the same pixels per unit as x: plus 2 on 0..20 across 400 px
                // gives 40 px. The lengths stay unsigned, so a reversed axis does not change them.
                plusLength = (float)(plus / (xMax - xMin) * bounds.Width);
                minusLength = (float)(minus / (xMax - xMin) * bounds.Width);
                xErrors.AddPoint(center, plusLength, minusLength);
            }

            ChartSeries3 yErrors = group.GetFillSeries();
            plus = 0d;
            minus = 0d;
            plusLength = 0f;
            minusLength = 0f;
            if (yErrors != null)
            {
                switch (yErrors.Bounds())
                {
                    case StepKind2.Custom:
                        plus = yErrors.Items().Count > index ? yErrors.ToDouble(yErrors.Items()[index]) : 0d;
                        minus = yErrors.Values().Count > index ? yErrors.ToDouble(yErrors.Values()[index]) : 0d;
                        break;
                    case StepKind2.Fixed:
                        plus = yErrors.Weight();
                        minus = plus;
                        break;
                    case StepKind2.Percentage:
                        plus = yErrors.Weight() * Math.Abs(point.GetWidthValue()) / 100d;
                        minus = plus;
                        break;
                }
                // Same conversion in the vertical direction, computed in float, using the vertical
                // range and the plot height.
                plusLength = (float)plus / (float)(yMax - yMin) * bounds.Height;
                minusLength = (float)minus / (float)(yMax - yMin) * bounds.Height;
                yErrors.AddPoint(center, plusLength, minusLength);
            }

            // Repeats the offset direction used for center so the bubble sits exactly where the
            // error bars were anchored.
            if (verticalAxis.FitToPage())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }
            PointF bubbleCenter = new PointF((float)x, (float)y);
            float bubbleWidth = 0f;
            // A false return, for a zero size or a negative size the group does not show, skips
            // the result entry and leaves point.zoom unchanged.
            if (!DrawBubble(canvas, bubbleCenter, group, point, maxBubbleSize, (int)MarkerSizeFromBounds(bounds), ref bubbleWidth))
            {
                continue;
            }
            // Entry layout: group index, point index, bubble center as PointF, then the horizontal
            // ChartLayout; point.zoom receives the drawn diameter in pixels.
            object[] entry = new object[4];
            entry[0] = groupIndex;
            entry[1] = index;
            entry[2] = bubbleCenter;
            entry[3] = horizontalAxis;
            point.zoom = bubbleWidth;
            result.Add(entry);
        }
        canvas.Restore(state);
        return result;
    }

    /// <summary>
    /// Draws one bubble.
    /// </summary>
    /// <returns>false when the bubble is not drawn.</returns>
    private static bool DrawBubble(Canvas canvas, PointF center, ChartSeriesGroup group, ShapeElement point, double maxBubbleSize, int markerSize, ref float width)
    {
        // The bubble size comes from GetMinimumValue, and DepthPercent scales the final radius, so
        // 50 halves every bubble.
        double size = point.GetMinimumValue();
        float scale = group.DepthPercent() / 100f;
        ToggleKind sizeRepresents = group.Layout();
        bool showNegative = group.ShowDropLines();
        // A zero size draws nothing. A negative size is drawn by its magnitude only when
        // ShowDropLines is set, otherwise it is skipped.
        if (size == 0d)
        {
            return false;
        }
        if (showNegative)
        {
            size = Math.Abs(size);
        }
        else if (size < 0d)
        {
            return false;
        }

        double factor;
        double radius;
        // Both modes give the largest bubble a radius of markerSize before scaling. In diameter
        // mode the radius is size * markerSize / max: marker 25, max 10, size 4 gives 10. In Area
        // mode the area is proportional to size, so the radius is markerSize * sqrt(size / max):
        // the same numbers give about 15.8.
        if (sizeRepresents != ToggleKind.Area)
        {
            factor = 2 * markerSize / maxBubbleSize;
            radius = size * factor / 2d;
        }
        else
        {
            factor = Math.PI * Math.Pow(markerSize, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * factor / Math.PI);
        }
        radius *= scale;
        RectangleF rect = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);

        // A fill is drawn only when the point's PageSetup mode is nonzero. Positive sizes use a
        // brush built from those settings over the bubble rectangle; negative sizes shown by
        // magnitude are filled white. Each brush is disposed in finally.
        if (point.PageSetup().Mode != 0)
        {
            if (point.GetMinimumValue() > 0d)
            {
                Brush brush = BrushFactory3.CreateBrush(point.PageSetup(), rect);
                try
                {
                    canvas.FillEllipse(brush, rect);
                }
                finally
                {
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
            }
            else
            {
                SolidBrush whiteBrush = new SolidBrush(Color.White);
                try
                {
                    canvas.FillEllipse(whiteBrush, rect);
                }
                finally
                {
                    if (whiteBrush != null)
                    {
                        whiteBrush.Dispose();
                    }
                }
            }
        }

        // The outline is drawn for every bubble that reaches this point, with a pen from the
        // point's line settings that is disposed afterwards; width reports the diameter.
        Pen pen = LineStyleRenderer.CreateDashedPen(point.CommandQueue());
        try
        {
            canvas.DrawEllipse(pen, rect);
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
        width = rect.Width;
        return true;
    }

    /// <summary>
    /// Gets the largest bubble size of all bubble groups.
    /// </summary>
    private static double GetMaxBubbleSize(ElementList groups)
    {
        // Starting at 0 means the result is 0 when there are no bubble groups or points. Without
        // ShowDropLines a negative size can never raise the maximum.
        double maxSize = 0d;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ChartSeriesGroup group = groups.ElementAt(groupIndex);
            bool showNegative = group.ShowDropLines();
            // Only Bubble and Bubble3D groups count, and every point of them is scanned up to
            // Count rather than a caller's point count. Dirty points are included here, although
            // PlotSeries skips them.
            if (group.NextToken() != PatternKind2.Bubble && group.NextToken() != PatternKind2.Bubble3D)
            {
                continue;
            }
            SampleCollection points = group.Points();
            for (int index = 0; index < points.Count; index++)
            {
                ShapeElement point = points.GetPoint(index);
                if (point == null || point.GetIsPinned())
                {
                    continue;
                }
                double size = point.GetMinimumValue();
                if (showNegative)
                {
                    size = Math.Abs(size);
                }
                if (maxSize < size)
                {
                    maxSize = size;
                }
            }
        }
        return maxSize;
    }

    /// <summary>
    /// Returns the default bubble size for the plot area.
    /// </summary>
    internal static float MarkerSizeFromBounds(Rectangle bounds)
    {
        RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return MarkerSizeFromRect(rect);
    }

    /// <summary>
    /// Returns an eighth of the shorter side of the plot area.
    /// </summary>
    internal static float MarkerSizeFromRect(RectangleF bounds)
    {
        // An eighth of the shorter side: a 400 x 240 area gives 30.
        float size = bounds.Width > bounds.Height ? bounds.Height : bounds.Width;
        return size / 8f;
    }

    /// <summary>
    /// Widens the automatic axis limits and respaces the tick values so that the bubbles fit.
    /// </summary>
    internal static void RenderChart(Canvas canvas, ElementList groups, Rectangle bounds, int pointCount, bool autoMajorX, bool autoMinorX, bool autoMaxX, bool autoMinX, bool autoMajorY, bool autoMinorY, bool autoMaxY, bool autoMinY)
    {
        // The first group's view supplies the axes, so groups must not be empty; only the primary
        // X axis and the TitleBox vertical axis are adjusted.
        ChartView view = groups.ElementAt(0).GetView();
        ChartLayout xAxis = view.GetXAxis();
        ChartLayout yAxis = view.GetTitleBox();

        double yMin = yAxis.IsUpdating() ? DrawingUtils.Log10Value(yAxis.BottomMargin()) : yAxis.BottomMargin();
        double yMax = yAxis.IsUpdating() ? DrawingUtils.Log10Value(yAxis.LeftMargin()) : yAxis.LeftMargin();
        // TopMargin is read as the major tick step, converted like the limits on a logarithmic
        // axis.
        double yMajor = yAxis.IsUpdating() ? DrawingUtils.Log10Value(yAxis.TopMargin()) : yAxis.TopMargin();
        double xMin = xAxis.IsUpdating() ? DrawingUtils.Log10Value(xAxis.BottomMargin()) : xAxis.BottomMargin();
        double xMax = xAxis.IsUpdating() ? DrawingUtils.Log10Value(xAxis.LeftMargin()) : xAxis.LeftMargin();
        double xMajor = xAxis.IsUpdating() ? DrawingUtils.Log10Value(xAxis.TopMargin()) : xAxis.TopMargin();

        // Fallback is the axis midpoint, used when no point supplies a value.
        double maxX = (xMax + xMin) / 2d;
        double minX = maxX;
        double maxY = (yMax + yMin) / 2d;
        double minY = maxY;
        // The ref values keep their midpoint fallbacks when no point qualifies.
        GetValueRange(groups, pointCount, ref maxX, ref minX, ref maxY, ref minY);
        double markerSize = MarkerSizeFromBounds(bounds);
        // The marker size expressed in axis units, used as padding around the data: 30 px over a
        // range of 0..100 drawn 600 px wide is 5 units.
        double markerX = markerSize * (xMax - xMin) / bounds.Width;
        double markerY = markerSize * (yMax - yMin) / bounds.Height;

        // Vertical limits and ticks are only adjusted on a linear axis.
        if (!yAxis.IsUpdating())
        {
            ArrayList yTicks = yAxis.tickValues;
            bool yChanged = false;
            // Ticks run from the maximum at index 0 to the minimum at the end. When the padded
            // lowest value touches or passes the minimum, the minimum drops one major step and is
            // appended as the new last tick. Example: yMin 0, step 10, minY 2, padding 3 gives -1
            // <= 0, so yMin becomes -10. The padding is recomputed because the range grew.
            if (autoMinY && minY - markerY <= yMin)
            {
                yMin = DrawingUtils.SubtractWithPrecision(yMin, yMajor);
                yTicks.Add(yMin);
                markerY = markerSize * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            // The same check at the top; the raised maximum is inserted at index 0 to keep the
            // descending order.
            if (autoMaxY && maxY + markerY >= yMax)
            {
                yMax = DrawingUtils.AddWithPrecision(yMax, yMajor);
                yTicks.Insert(0, yMax);
                markerY = markerSize * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            // With more than eleven ticks, the step is doubled only when the padded data lies
            // within 35% of a step of either outer tick. For a step of 10 that distance is 3.5.
            if (autoMajorY && yAxis.tickValues.Count > 11)
            {
                double threshold = yMajor * 0.35;
                if (minY - markerY - (double)yTicks[yTicks.Count - 1] < threshold || (double)yTicks[0] - (maxY + markerY) < threshold)
                {
                    yChanged = true;
                    yMajor *= 2d;
                    double first = (double)yTicks[0];
                    double last = (double)yTicks[yTicks.Count - 1];
                    double step = yMajor;
                    int digits = DrawingUtils.CountSignificantDigits(step);
                    yTicks.Clear();
                    // The rebuilt list starts from the first tick when counting down, from the
                    // last tick when counting up (then reversed), or from zero in both directions.
                    // Each loop runs until it has gone past the old outer tick, so the new limits
                    // still enclose the old range.
                    int tickOrigin = GetTickOrigin(autoMaxY, autoMinY, first, last);
                    if (tickOrigin == 1)
                    {
                        double tick = first;
                        while (tick > last || DrawingUtils.SubtractWithPrecision(last, tick) < step)
                        {
                            tick = DrawingUtils.RoundToSignificantDigits(tick, digits);
                            yTicks.Add(tick);
                            tick -= step;
                        }
                    }
                    else if (tickOrigin == 2)
                    {
                        double tick = last;
                        while (tick <= first || DrawingUtils.SubtractWithPrecision(tick, first) < step)
                        {
                            tick = DrawingUtils.RoundToSignificantDigits(tick, digits);
                            yTicks.Add(tick);
                            tick += step;
                        }
                        yTicks.Reverse();
                    }
                    else
                    {
                        // Zero is the anchor: ticks are built upward from 0 through first and
                        // reversed, then continue downward from -step through last, keeping the
                        // list descending with 0 on it.
                        double tick = 0d;
                        while (tick <= first || DrawingUtils.SubtractWithPrecision(tick, first) < step)
                        {
                            tick = DrawingUtils.RoundToSignificantDigits(tick, digits);
                            yTicks.Add(tick);
                            tick += step;
                        }
                        yTicks.Reverse();
                        tick = -step;
                        while (tick > last || DrawingUtils.SubtractWithPrecision(last, tick) < step)
                        {
                            tick = DrawingUtils.RoundToSignificantDigits(tick, digits);
                            yTicks.Add(tick);
                            tick -= step;
                        }
                    }
                }
            }
            // Limits are written back only for automatic settings and only when at least two ticks
            // exist. The maximum (index 0) goes to LowerLimit and the minimum to UpperLimit, the
            // major step to LowerBound and a fifth of it to UpperBound. Labels are re-measured
            // whenever anything changed.
            if (yChanged)
            {
                if (yTicks.Count >= 2)
                {
                    if (autoMaxY)
                    {
                        yAxis.LowerLimit((double)yTicks[0]);
                    }
                    if (autoMinY)
                    {
                        yAxis.UpperLimit((double)yTicks[yTicks.Count - 1]);
                    }
                    if (autoMajorY)
                    {
                        yAxis.LowerBound(yMajor);
                    }
                    if (autoMinorY)
                    {
                        yAxis.UpperBound(yMajor / 5d);
                    }
                }
                CellRenderer3.MeasureSeriesLabels(canvas, yAxis, groups.ElementAt(0), false);
            }
        }

        // A logarithmic X axis keeps its limits and ticks as they are.
        if (xAxis.IsUpdating())
        {
            return;
        }
        ArrayList xTicks = xAxis.tickValues;
        bool xChanged = false;
        // Same widening as the vertical axis, on the horizontal values and padding.
        if (autoMinX && minX - markerX <= xMin)
        {
            xMin = DrawingUtils.SubtractWithPrecision(xMin, xMajor);
            xTicks.Add(xMin);
            markerX = markerSize * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (autoMaxX && maxX + markerX >= xMax)
        {
            xMax = DrawingUtils.AddWithPrecision(xMax, xMajor);
            xTicks.Insert(0, xMax);
            markerX = markerSize * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (autoMinX)
        {
            int digits = DrawingUtils.CountSignificantDigits(xMajor);
            // The ratio is the padded data span divided by the distance from xMin to the padded
            // maximum. Above 20/21 the padded minimum lies within about 5% of that distance of
            // xMin, so another rounded step is added. Example: xMin 0, padded data 0.5..20 gives
            // 19.5 / 20 = 0.975, so xMin becomes minus one step.
            if ((minX - markerX - (maxX + markerX)) / (xMin - (maxX + markerX)) > 0.9523809523809523)
            {
                double value = DrawingUtils.RoundToSignificantDigits(xMin - xMajor, digits);
                xTicks.Add(value);
                xMin = value;
                markerX = markerSize * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        if (autoMaxX)
        {
            int digits = DrawingUtils.CountSignificantDigits(xMajor);
            // Mirror of the check above at the top of the axis, inserting the new maximum at index
            // 0.
            if ((maxX + markerX - (minX - markerX)) / (xMax - (minX - markerX)) > 0.9523809523809523)
            {
                double value = DrawingUtils.RoundToSignificantDigits(xMax + xMajor, digits);
                xTicks.Insert(0, value);
                xMax = value;
                markerX = markerSize * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        // Unlike the vertical axis, more than eleven ticks always doubles the step here, with no
        // distance test.
        if (autoMajorX && xTicks.Count > 11)
        {
            xChanged = true;
            xMajor *= 2d;
            double first = (double)xTicks[0];
            double last = (double)xTicks[xTicks.Count - 1];
            double step = xMajor;
            int digits = DrawingUtils.CountSignificantDigits(step);
            xTicks.Clear();
            int tickOrigin = GetTickOrigin(autoMaxX, autoMinX, first, last);
            if (tickOrigin == 1)
            {
                double tick = first;
                while (tick > last || DrawingUtils.SubtractWithPrecision(last, tick) < step)
                {
                    tick = DrawingUtils.RoundToSignificantDigits(tick, digits);
                    xTicks.Add(tick);
                    tick -= step;
                }
            }
            else if (tickOrigin == 2)
            {
                double tick = last;
                while (tick <= first || DrawingUtils.SubtractWithPrecision(tick, first) < step)
                {
                    tick = DrawingUtils.RoundToSignificantDigits(tick, digits);
                    xTicks.Add(tick);
                    tick += step;
                }
                xTicks.Reverse();
            }
            else
            {
                double tick = 0d;
                while (tick <= first || DrawingUtils.SubtractWithPrecision(tick, first) < step)
                {
                    tick = DrawingUtils.RoundToSignificantDigits(tick, digits);
                    xTicks.Add(tick);
                    tick += step;
                }
                xTicks.Reverse();
                tick = -step;
                while (tick > last || DrawingUtils.SubtractWithPrecision(last, tick) < step)
                {
                    tick = DrawingUtils.RoundToSignificantDigits(tick, digits);
                    xTicks.Add(tick);
                    tick -= step;
                }
            }
        }
        // With nothing changed, the axis is left as it was and is not re-measured.
        if (!xChanged)
        {
            return;
        }
        if (xTicks.Count >= 2)
        {
            if (autoMaxX)
            {
                xAxis.LowerLimit((double)xTicks[0]);
            }
            if (autoMinX)
            {
                xAxis.UpperLimit((double)xTicks[xTicks.Count - 1]);
            }
            if (autoMajorX)
            {
                xAxis.LowerBound(xMajor);
            }
            if (autoMinorX)
            {
                xAxis.UpperBound(xMajor / 5d);
            }
        }
        // Horizontal labels are re-measured with the plot bounds and point count after the new
        // limits are set.
        CellRenderer3.MeasureLayout(canvas, xAxis, bounds, pointCount, false, groups.ElementAt(0));
    }

    /// <summary>
    /// Chooses where the respaced ticks start: 1 from the first tick, 2 from the last tick, 3 from zero.
    /// </summary>
    private static int GetTickOrigin(bool autoMax, bool autoMin, double first, double last)
    {
        // With both limits automatic, a zero last tick counts down from the first so zero stays a
        // tick, a zero first tick counts up from the last, and otherwise zero becomes the anchor.
        // With one limit automatic, the fixed limit is the anchor: a fixed maximum counts down
        // from the first tick, and a fixed minimum counts up from the last. With neither, counting
        // goes up from the last tick.
        if (autoMax && autoMin)
        {
            if (last == 0d)
            {
                return 1;
            }
            return first != 0d ? 3 : 2;
        }
        if (!autoMax && autoMin)
        {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Finds the horizontal and vertical value range of the points of all groups.
    /// </summary>
    private static void GetValueRange(ElementList groups, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        // The first qualifying point for each direction replaces the midpoint fallback instead of
        // being compared with it.
        bool hasX = false;
        bool hasY = false;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            SampleCollection points = groups.ElementAt(groupIndex).Points();
            // Every group in the list is scanned up to pointCount, whatever its chart type.
            for (int index = 0; index < pointCount; index++)
            {
                ShapeElement point = points.GetPoint(index);
                // Horizontal values come from points that are not dirty, even if pinned.
                if (point != null && !point.GetIsDirty())
                {
                    // The first qualifying point replaces the midpoint fallback rather than being
                    // compared with it.
                    if (!hasX)
                    {
                        maxX = point.GetScaleFactor();
                        minX = maxX;
                        hasX = true;
                    }
                    else
                    {
                        if (point.GetScaleFactor() > maxX)
                        {
                            maxX = point.GetScaleFactor();
                        }
                        if (point.GetScaleFactor() < minX)
                        {
                            minX = point.GetScaleFactor();
                        }
                    }
                }
                // Vertical values come from points that are not pinned, even if dirty; null is
                // tested again because the horizontal branch did not skip it.
                if (point == null || point.GetIsPinned())
                {
                    continue;
                }
                if (!hasY)
                {
                    maxY = point.GetWidthValue();
                    minY = maxY;
                    hasY = true;
                }
                else
                {
                    if (point.GetWidthValue() > maxY)
                    {
                        maxY = point.GetWidthValue();
                    }
                    if (point.GetWidthValue() < minY)
                    {
                        minY = point.GetWidthValue();
                    }
                }
            }
        }
    }
}
