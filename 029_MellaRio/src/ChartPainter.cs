/*
 * Lays out and paints bubble-chart series on a Canvas. BuildSeriesPoints maps each visible point
 * of one series into pixel positions inside a bounds rectangle, registers x and y error-bar
 * positions, and draws a bubble through DrawBubble. Bubble radii are scaled against the largest
 * bubble size found by GetMaxBubbleSize across all bubble series. The largest radius is one eighth
 * of the plot's shorter side. RenderSeriesLayout is a separate step that widens the primary axes'
 * ranges and tick lists so the data plus that same eighth-of-short-side padding fits, then writes
 * the new values back to the axes and remeasures labels. Tick lists are kept largest value first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Holds only static members, so no state is shared between calls beyond what the passed-in canvas,
/// series and axes carry.
/// </summary>
internal struct ChartPainter
{

    /// <summary>
    /// Returns one object[4] per drawn bubble: series index, point index, center PointF and the x
    /// axis. Points that are skipped or whose bubble is not drawn get no entry. baselineY is the
    /// pixel row where baselineValue sits.
    /// </summary>
    internal static ArrayList BuildSeriesPoints(Canvas canvas, ChartSeries2 series,
        Rectangle bounds, float baselineY, double baselineValue,
        int pointCount)
    {
        // The state is saved before clipping so that the Restore at the end undoes the clip;
        // skipped points only continue the loop, so they still reach that Restore.
        var state = canvas.Save();
        canvas.ClipBounds();
        canvas.SetClip(bounds);
        var preview = series.Workbook();
        LogarithmicAxis xAxis;
        LogarithmicAxis yAxis;
        // A series not on the primary axes is plotted against the vertical bar and left ruler
        // instead of the horizontal bar and top ruler.
        if (series.Visibility() != AxisKind.Primary)
        {
            xAxis = preview.VerticalBar();
            yAxis = preview.RulerLeftHost();
        }
        else
        {
            xAxis = preview.HorizontalBar();
            yAxis = preview.RulerTopHost();
        }

        var allSeries = preview.PageListHost();
        _ = allSeries.Count;

        // When an axis reports IsAutoScaled, its bounds go through ToLog. The baseline is
        // converted the same way so the offset below compares values in the same space.
        double minY = yAxis.IsAutoScaled() ? yAxis.ToLog(yAxis.BottomMargin()) : yAxis.BottomMargin();
        double maxY = yAxis.IsAutoScaled() ? yAxis.ToLog(yAxis.LeftMargin()) : yAxis.LeftMargin();
        if (yAxis.IsAutoScaled())
            baselineValue = yAxis.ToLog(baselineValue);
        double minX = xAxis.IsAutoScaled() ? xAxis.ToLog(xAxis.BottomMargin()) : xAxis.BottomMargin();
        double maxX = xAxis.IsAutoScaled() ? xAxis.ToLog(xAxis.LeftMargin()) : xAxis.LeftMargin();
        if (xAxis.IsAutoScaled())
            xAxis.ToLog(xAxis.TopMargin());
        else
            xAxis.TopMargin();

        ArrayList result = new ArrayList();
        // Pixels per x unit, e.g. width 200 over a range 0..100 gives 2.
        double xScale = bounds.Width / (maxX - minX);
        // Computed over every series, not only this one, so bubbles in different series share one
        // size scale.
        double maxBubbleSize = GetMaxBubbleSize(allSeries, minY, maxY, minX, maxX);
        int seriesIndex = series.SeriesIndex();
        var points = series.Points();
        for (int index = 0; index < pointCount; index++)
        {
            LayoutNode point = points.GetSample(index);
            if (point == null || point.GetIsExpanded() || point.GetIsDirty())
                continue;
            // Points outside the axis window are neither drawn nor given error bars.
            if (point.GetWidthValue() > maxY || point.GetWidthValue() < minY
                || point.GetScaleFactor() > maxX || point.GetScaleFactor() < minX)
                continue;

            // Example: bounds.X 10, xScale 2, minX 0, scale factor 25 gives x 50, placed at 60. If
            // the x axis reports FitToPage, it is mirrored to 10 + 200 - 50 = 160.
            double x = (float)xScale * (point.GetScaleFactor() - minX);
            if (!xAxis.FitToPage())
                x = bounds.X + x;
            else
                x = bounds.X + bounds.Width - x;

            double y = baselineY;
            double value = point.GetWidthValue();
            // Example: baselineValue 0, range 0..50, height 200 and value 10 give an offset of 40
            // pixels from baselineY.
            double offset = (value - baselineValue) / (maxY - minY) * bounds.Height;

            // BorderFormat carries the horizontal error bars. The error point is the bubble
            // center, built from the same offset as y below.
            ChartSeries4 xErrorBars = series.BorderFormat();
            PointF errorPoint = new PointF((float)x, baselineY);
            if (yAxis.FitToPage())
                errorPoint.Y += (float)offset;
            else
                errorPoint.Y -= (float)offset;
            double plusValue = 0d;
            double minusValue = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (xErrorBars != null)
            {
                // Custom reads per-point lists: Items gives the plus side and Values the minus
                // side, and an index past a list's end gives 0. FixedValue uses Weight on both
                // sides. Percentage takes Weight percent of the absolute x value. Any other kind
                // leaves both at 0.
                switch (xErrorBars.Bounds())
                {
                case StepKind2.Custom:
                    plusValue = xErrorBars.Items().Count > index ? xErrorBars.ConvertToDouble(xErrorBars.Items()[index]) : 0d;
                    minusValue = xErrorBars.Values().Count > index ? xErrorBars.ConvertToDouble(xErrorBars.Values()[index]) : 0d;
                    break;
                case StepKind2.FixedValue:
                    plusValue = xErrorBars.Weight();
                    minusValue = plusValue;
                    break;
                case StepKind2.Percentage:
                    plusValue = xErrorBars.Weight() * Math.Abs(point.GetScaleFactor()) / 100d;
                    minusValue = plusValue;
                    break;
                }

                // Converts data units to pixels with the x range. Example: plus 5 over a range of
                // 100 and width 200 gives 10 pixels.
                plusLength = (float)(plusValue / (maxX - minX) * bounds.Width);
                minusLength = (float)(minusValue / (maxX - minX) * bounds.Width);
            }

            // AddPoint is called whenever the error-bar object exists, even when both lengths
            // stayed 0.
            xErrorBars?.AddPoint(errorPoint, plusLength, minusLength);

            // FillFormat carries the vertical error bars. They follow the same rules, measured
            // against the y value, the y range and the bounds height.
            ChartSeries4 yErrorBars = series.FillFormat();
            // Reset so the horizontal bar's values cannot carry over into the vertical bar.
            plusValue = 0d;
            minusValue = 0d;
            plusLength = 0f;
            minusLength = 0f;
            if (yErrorBars != null)
            {
                switch (yErrorBars.Bounds())
                {
                case StepKind2.Custom:
                    plusValue = yErrorBars.Items().Count > index ? yErrorBars.ConvertToDouble(yErrorBars.Items()[index]) : 0d;
                    minusValue = yErrorBars.Values().Count > index ? yErrorBars.ConvertToDouble(yErrorBars.Values()[index]) : 0d;
                    break;
                case StepKind2.FixedValue:
                    plusValue = yErrorBars.Weight();
                    minusValue = plusValue;
                    break;
                case StepKind2.Percentage:
                    plusValue = yErrorBars.Weight() * Math.Abs(point.GetWidthValue()) / 100d;
                    minusValue = plusValue;
                    break;
                }

                plusLength = (float)plusValue / (float)(maxY - minY) * bounds.Height;
                minusLength = (float)minusValue / (float)(maxY - minY) * bounds.Height;
            }

            yErrorBars?.AddPoint(errorPoint, plusLength, minusLength);

            // FitToPage on the y axis flips the direction: the offset moves the point down instead
            // of up.
            if (yAxis.FitToPage())
                y += offset;
            else
                y -= offset;

            PointF center = new PointF((float)x, (float)y);
            float bubbleWidth = 0f;
            // The bubble diameter is capped by one eighth of the shorter bounds side, truncated to
            // an int. When DrawBubble declines, the point is left out of the result and its
            // measuredWidth is not touched.
            if (!DrawBubble(canvas, center, series, point, maxBubbleSize, (int)GetRectangleShortSide(bounds), ref bubbleWidth))
                continue;

            object[] entry = new object[4];
            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = center;
            entry[3] = xAxis;
            // Stores the drawn diameter on the point for later use by whoever reads measuredWidth.
            point.measuredWidth = bubbleWidth;
            result.Add(entry);
        }

        canvas.Restore(state);
        return result;
    }

    /// <summary>
    /// Draws nothing and returns false for a zero size, or for a negative size when ShowDropLines
    /// is off. Otherwise it fills and outlines the ellipse and reports its width through the ref
    /// parameter.
    /// </summary>
    private static bool DrawBubble(Canvas canvas,
        PointF center, ChartSeries2 series,
        LayoutNode point, double maxBubbleSize, int maxRadius, ref float width)
    {
        double size = point.GetMinimumValue();
        float scale = series.DepthPercent() / 100f;
        ToggleKind sizeKind = series.Layout();
        bool showNegative = series.ShowDropLines();

        if (size == 0d)
            return false;
        if (showNegative)
            size = Math.Abs(size);
        else if (size < 0d)
            return false;

        double radius;
        double factor;
        // Width mode scales the radius linearly, so the largest bubble gets maxRadius. Area mode
        // scales by area, so the radius grows with the square root of size. Example: maxRadius 25,
        // maxBubbleSize 100 and size 25 give radius 6.25 in width mode and 12.5 in area mode.
        if (sizeKind != ToggleKind.Area)
        {
            factor = 2 * maxRadius / maxBubbleSize;
            radius = size * factor / 2d;
        }
        else
        {
            factor = Math.PI * Math.Pow(maxRadius, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * factor / Math.PI);
        }

        // DepthPercent is applied last; for example, 50 halves the radius.
        radius *= scale;
        // Width and height are rounded up by CeilingToInt while the left and top edges are not.
        // The box can therefore reach up to one pixel past 2 times the radius on the right and
        // bottom.
        RectangleF ellipse = new RectangleF(center.X - (float)radius,
            center.Y - (float)radius,
            RenderHelpers.CeilingToInt(2f * (float)radius),
            RenderHelpers.CeilingToInt(2f * (float)radius));
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(ellipse);
        // Fill happens only for a non-zero FillType. Negative sizes reach this point only through
        // ShowDropLines; they are painted with plain white instead of the point's own fill.
        if (point.GetChildLayoutField().FillType != 0)
        {
            if (point.GetMinimumValue() > 0d)
                point.GetChildLayoutField().FillArea(path);
            else
                using (SolidBrush brush = new SolidBrush(Color.White))
                    canvas.FillEllipse(brush, ellipse);
        }

        // The outline is drawn after the fill so it stays on top.
        point.GetMainController().DrawPath(path);
        path.Dispose();
        width = ellipse.Width;
        return true;
    }


    /// <summary>
    /// Considers only Bubble and Bubble3D series and walks every stored point of each, not a
    /// caller-given count. It skips null and expanded points, and takes absolute sizes where
    /// ShowDropLines is set. Because it starts at 0, it returns 0 when no size is positive.
    /// </summary>
    private static double GetMaxBubbleSize(SegmentCollection seriesList, double minY, double maxY, double minX, double maxX)
    {
        var maxSize = 0d;
        for (var seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            var current = seriesList.SegmentAt(seriesIndex);
            var useAbsolute = current.ShowDropLines();
            if (current.NextToken() != PatternKind2.Bubble && current.NextToken() != PatternKind2.Bubble3D)
                continue;

            var points = current.Points();
            for (var index = 0; index < points.Count; index++)
            {
                var point = points.GetSample(index);
                if (point == null || point.GetIsExpanded())
                    continue;
                var size = point.GetMinimumValue();
                if (useAbsolute)
                    size = Math.Abs(size);
                if (maxSize < size)
                    maxSize = size;
            }
        }

        return maxSize;
    }

    /// <summary>
    /// Chooses where regenerated ticks are anchored. Direction 1 steps down from the first
    /// (largest) tick, direction 2 steps up from the last tick, and direction 3 builds out from
    /// zero. With only the minimum automatic, the result is 1. With the maximum automatic but not
    /// the minimum, or neither, it is 2.
    /// </summary>
    private static int GetTickDirection(bool autoMax, bool autoMin, double first, double last)
    {
        if (autoMax && autoMin)
        {
            if (last == 0d)
                return 1;
            return first == 0d ? 2 : 3;
        }

        if (!autoMax && autoMin)
            return 1;

        return 2;
    }

    /// <summary>
    /// X extents come from non-dirty points and y extents from non-expanded points. Separate flags
    /// let each range start at a different point. Only indexes below pointCount are read in each
    /// series.
    /// </summary>
    private static void ComputeValueRanges(SegmentCollection seriesList, int pointCount,
        ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        var hasX = false;
        var hasY = false;
        for (var seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            var points = seriesList.SegmentAt(seriesIndex).Points();
            for (var index = 0; index < pointCount; index++)
            {
                LayoutNode point = points.GetSample(index);
                if (point != null && !point.GetIsDirty())
                {
                    if (hasX)
                    {
                        if (point.GetScaleFactor() > maxX)
                            maxX = point.GetScaleFactor();
                        if (point.GetScaleFactor() < minX)
                            minX = point.GetScaleFactor();
                    }
                    else
                    {
                        maxX = point.GetScaleFactor();
                        minX = maxX;
                        hasX = true;
                    }
                }

                if (point != null && !point.GetIsExpanded())
                {
                    if (hasY)
                    {
                        if (point.GetWidthValue() > maxY)
                            maxY = point.GetWidthValue();
                        if (point.GetWidthValue() < minY)
                            minY = point.GetWidthValue();
                    }
                    else
                    {
                        maxY = point.GetWidthValue();
                        minY = maxY;
                        hasY = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Example: a 400 by 200 rectangle gives 200 / 8 = 25.
    /// </summary>
    internal static float GetRectangleShortSide(Rectangle bounds)
    {
        RectangleF area = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return GetShortSideEighth(area);
    }

    internal static float GetShortSideEighth(RectangleF bounds)
    {
        float side = bounds.Width > bounds.Height ? bounds.Height : bounds.Width;
        return side / 8f;
    }

    /// <summary>
    /// Works on the primary axes of the first series' workbook, so seriesList must hold at least
    /// one series. Each auto flag decides which axis property this method is allowed to change and
    /// write back.
    /// </summary>
    internal static void RenderSeriesLayout(Canvas canvas,
        SegmentCollection seriesList, Rectangle bounds,
        int pointCount, bool autoXUnit, bool autoXMinorUnit, bool autoXMax,
        bool autoXMin, bool autoYUnit, bool autoYMinorUnit, bool autoYMax,
        bool autoYMin)
    {
        var preview = seriesList.SegmentAt(0).Workbook();
        var xAxis = preview.HorizontalBar();
        var yAxis = preview.RulerTopHost();
        // As used here, BottomMargin is the axis minimum, LeftMargin the maximum and TopMargin the
        // major unit.
        double minY = yAxis.BottomMargin();
        double maxY = yAxis.LeftMargin();
        double yUnit = yAxis.TopMargin();
        double minX = xAxis.BottomMargin();
        double maxX = xAxis.LeftMargin();
        double xUnit = xAxis.TopMargin();
        // Seed the data extents with the axis midpoint; ComputeValueRanges overwrites them at
        // the first usable point, so these seeds only survive when no point qualifies.
        double dataMaxX = (maxX + minX) / 2d;
        double dataMinX = dataMaxX;
        double dataMaxY = (maxY + minY) / 2d;
        double dataMinY = dataMaxY;
        ComputeValueRanges(seriesList, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
        // The padding is in pixels and is turned into axis units per axis. Example: padding 25, x
        // range 0..100 and width 400 give an xPadding of 6.25.
        double padding = GetRectangleShortSide(bounds);
        double xPadding = padding * (maxX - minX) / bounds.Width;
        double yPadding = padding * (maxY - minY) / bounds.Height;

        // Only a y axis that does not report IsAutoScaled gets its range or ticks changed.
        if (!yAxis.IsAutoScaled())
        {
            // The list is ordered largest first: a new maximum is inserted at index 0 and a new
            // minimum is appended.
            ArrayList yValues = yAxis.values;
            bool yChanged = false;
            // When the padded data touches or crosses the bound, the bound moves out by one unit.
            // The padding is recomputed because the range has just grown.
            if (autoYMin && dataMinY - yPadding <= minY)
            {
                minY = RenderHelpers.SubtractWithPrecision(minY, yUnit);
                yValues.Add(minY);
                yPadding = padding * (maxY - minY) / bounds.Height;
                yChanged = true;
            }

            if (autoYMax && dataMaxY + yPadding >= maxY)
            {
                maxY = RenderHelpers.AddWithPrecision(maxY, yUnit);
                yValues.Insert(0, maxY);
                yPadding = padding * (maxY - minY) / bounds.Height;
                yChanged = true;
            }

            // With more than 11 ticks, the unit is doubled and the ticks rebuilt only if the
            // padded data lies within 0.35 of a unit of the outermost tick on either end.
            if (autoYUnit && yValues.Count > 11)
            {
                double minGap = yUnit * 0.35;
                if (dataMinY - yPadding - (double)yValues[yValues.Count - 1] < minGap
                    || (double)yValues[0] - (dataMaxY + yPadding) < minGap)
                {
                    yChanged = true;
                    yUnit *= 2d;
                    double firstY = (double)yValues[0];
                    double lastY = (double)yValues[yValues.Count - 1];
                    double yStep = yUnit;
                    int yDigits = RenderHelpers.CountSignificantDigits(yStep);
                    yValues.Clear();
                    int yDirection = GetTickDirection(autoYMax, autoYMin, firstY, lastY);
                    // Example: first 10, last -3, step 4 yields 10, 6, 2, -2, -6. The loop keeps
                    // going until one tick lies at or below last.
                    if (yDirection == 1)
                    {
                        double tick = firstY;
                        while (tick > lastY || RenderHelpers.SubtractWithPrecision(lastY, tick) < yStep)
                        {
                            tick = RenderHelpers.RoundToDigits(tick, yDigits);
                            yValues.Add(tick);
                            tick -= yStep;
                        }
                    }
                    else if (yDirection == 2)
                    {
                        // Builds upward from last until one tick lies at or above first, then
                        // reverses to restore largest-first order.
                        double tick = lastY;
                        while (tick <= firstY || RenderHelpers.SubtractWithPrecision(tick, firstY) < yStep)
                        {
                            tick = RenderHelpers.RoundToDigits(tick, yDigits);
                            yValues.Add(tick);
                            tick += yStep;
                        }

                        yValues.Reverse();
                    }
                    else
                    {
                        // Example: first 7, last -5, step 4. The upward pass gives 0, 4, 8,
                        // reversed to 8, 4, 0, and the downward pass appends -4 and -8, so zero is
                        // always a tick.
                        double tick = 0d;
                        while (tick <= firstY || RenderHelpers.SubtractWithPrecision(tick, firstY) < yStep)
                        {
                            tick = RenderHelpers.RoundToDigits(tick, yDigits);
                            yValues.Add(tick);
                            tick += yStep;
                        }

                        yValues.Reverse();
                        tick = -yStep;
                        while (tick > lastY || RenderHelpers.SubtractWithPrecision(lastY, tick) < yStep)
                        {
                            tick = RenderHelpers.RoundToDigits(tick, yDigits);
                            yValues.Add(tick);
                            tick -= yStep;
                        }
                    }
                }
            }

            // Axis values are written back only when at least two ticks exist. Labels are
            // remeasured on any change. The minor unit is one fifth of the major unit.
            if (yChanged)
            {
                if (yValues.Count >= 2)
                {
                    if (autoYMax)
                        yAxis.Offset((double)yValues[0]);
                    if (autoYMin)
                        yAxis.BottomMargin((double)yValues[yValues.Count - 1]);
                    if (autoYUnit)
                        yAxis.Interval(yUnit);
                    if (autoYMinorUnit)
                        yAxis.Step(yUnit / 5d);
                }

                LabelRenderer.MeasureRadialLabels(canvas, yAxis, seriesList.SegmentAt(0), false);
            }
        }

        // An x axis that reports IsAutoScaled is left untouched, and the y work above has already
        // been done.
        if (xAxis.IsAutoScaled())
            return;

        ArrayList xValues = xAxis.values;
        bool xChanged = false;
        if (autoXMin && dataMinX - xPadding <= minX)
        {
            minX = RenderHelpers.SubtractWithPrecision(minX, xUnit);
            xValues.Add(minX);
            xPadding = padding * (maxX - minX) / bounds.Width;
            xChanged = true;
        }

        if (autoXMax && dataMaxX + xPadding >= maxX)
        {
            maxX = RenderHelpers.AddWithPrecision(maxX, xUnit);
            xValues.Insert(0, maxX);
            xPadding = padding * (maxX - minX) / bounds.Width;
            xChanged = true;
        }

        // Adds another unit below when the padded data span is more than 0.9523809523809523 of the
        // span from minX to the padded data maximum. Example: minX 0, padded maximum 100 and
        // padded minimum 4 give 96 / 100 = 0.96, so minX becomes minus one unit. This can follow
        // the extension above.
        if (autoXMin)
        {
            int minDigits = RenderHelpers.CountSignificantDigits(xUnit);
            if ((dataMinX - xPadding - (dataMaxX + xPadding)) / (minX - (dataMaxX + xPadding)) > 0.9523809523809523)
            {
                double rounded = RenderHelpers.RoundToDigits(minX - xUnit, minDigits);
                xValues.Add(rounded);
                minX = rounded;
                xPadding = padding * (maxX - minX) / bounds.Width;
                xChanged = true;
            }
        }

        // Mirrors the check above for the maximum, inserting the rounded new maximum at the front
        // of the list.
        if (autoXMax)
        {
            int maxDigits = RenderHelpers.CountSignificantDigits(xUnit);
            if ((dataMaxX + xPadding - (dataMinX - xPadding)) / (maxX - (dataMinX - xPadding)) > 0.9523809523809523)
            {
                double rounded = RenderHelpers.RoundToDigits(maxX + xUnit, maxDigits);
                xValues.Insert(0, rounded);
                maxX = rounded;
                xPadding = padding * (maxX - minX) / bounds.Width;
                xChanged = true;
            }
        }

        // Unlike the y axis, the x unit is doubled whenever there are more than 11 ticks, without
        // a gap test.
        if (autoXUnit && xValues.Count > 11)
        {
            xChanged = true;
            xUnit *= 2d;
            double firstX = (double)xValues[0];
            double lastX = (double)xValues[xValues.Count - 1];
            double xStep = xUnit;
            int xDigits = RenderHelpers.CountSignificantDigits(xStep);
            xValues.Clear();
            int xDirection = GetTickDirection(autoXMax, autoXMin, firstX, lastX);
            if (xDirection == 1)
            {
                double tick = firstX;
                while (tick > lastX || RenderHelpers.SubtractWithPrecision(lastX, tick) < xStep)
                {
                    tick = RenderHelpers.RoundToDigits(tick, xDigits);
                    xValues.Add(tick);
                    tick -= xStep;
                }
            }
            else if (xDirection == 2)
            {
                double tick = lastX;
                while (tick <= firstX || RenderHelpers.SubtractWithPrecision(tick, firstX) < xStep)
                {
                    tick = RenderHelpers.RoundToDigits(tick, xDigits);
                    xValues.Add(tick);
                    tick += xStep;
                }

                xValues.Reverse();
            }
            else
            {
                double tick = 0d;
                while (tick <= firstX || RenderHelpers.SubtractWithPrecision(tick, firstX) < xStep)
                {
                    tick = RenderHelpers.RoundToDigits(tick, xDigits);
                    xValues.Add(tick);
                    tick += xStep;
                }

                xValues.Reverse();
                tick = -xStep;
                while (tick > lastX || RenderHelpers.SubtractWithPrecision(lastX, tick) < xStep)
                {
                    tick = RenderHelpers.RoundToDigits(tick, xDigits);
                    xValues.Add(tick);
                    tick -= xStep;
                }
            }
        }

        // Nothing is written back or remeasured when no x adjustment happened.
        if (!xChanged)
            return;

        if (xValues.Count >= 2)
        {
            if (autoXMax)
                xAxis.Offset((double)xValues[0]);
            if (autoXMin)
                xAxis.BottomMargin((double)xValues[xValues.Count - 1]);
            if (autoXUnit)
                xAxis.Interval(xUnit);
            if (autoXMinorUnit)
                xAxis.Step(xUnit / 5d);
        }

        // X labels are refitted against the bounds whenever the x axis changed, even if fewer than
        // two ticks remain.
        LabelRenderer.MeasureAutoFit(canvas, xAxis, bounds, bounds, pointCount, false, seriesList.SegmentAt(0));
    }
}
