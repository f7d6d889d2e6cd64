/*
 * Lays out, draws and fits the axes of bubble-chart points. BuildRows maps each in-range point of
 * one series to pixel coordinates inside bounds, records its x and y error-bar shapes at the
 * bubble centre, draws the bubble through DrawBubble and returns one row per drawn bubble. Bubble
 * radii are scaled against the largest bubble size over every bubble series, found by
 * GetMaxBubbleSize, so equal sizes get equal radii in all series. RenderSeries, for the primary
 * axes, compares the data extent from ComputeDataBounds, widened by one bubble radius, with the
 * automatic axis limits. Where bubbles would touch an edge it extends the limits by major units,
 * doubles the major unit when more than 11 ticks result, and writes the changed values back to the
 * axes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2
{
    #region Internal

    /// <summary>
    /// Returns object[] rows of {series index, point index, centre PointF, x axis} for each bubble
    /// actually drawn. Only the first count points of the series are examined. baseline is the
    /// pixel y of crossValue, and the y offsets are measured from it.
    /// </summary>
    internal static ArrayList BuildRows(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double crossValue, int count)
    {
        // The saved state is restored just before returning, so the reset transform and the clip
        // to bounds apply to all bubble and error-bar work in between.
        GraphicsState state = context.SaveState();
        context.ResetTransform();
        context.SetClip(bounds);
        PageRenderer2 page = series.GetPageRenderer();
        AxisKind kind = series.GetAxisKind();
        AxisScale3 xAxis;
        AxisScale3 yAxis;
        // Primary series take LeftMargin and TopMargin as their x and y axes; any other axis kind
        // takes RightMargin and BottomMargin.
        if (kind == AxisKind.Primary)
        {
            xAxis = page.LeftMargin();
            yAxis = page.TopMargin();
        }
        else
        {
            xAxis = page.RightMargin();
            yAxis = page.BottomMargin();
        }
        SegmentCollection allSeries = page.Sheets();
        // On log axes the limits and crossValue are converted with ToLog, so the linear
        // interpolation below runs in log space.
        double yMin = yAxis.IsLogScale() ? yAxis.ToLog(yAxis.GetMin()) : yAxis.GetMin();
        double yMax = yAxis.IsLogScale() ? yAxis.ToLog(yAxis.GetMax()) : yAxis.GetMax();
        crossValue = yAxis.IsLogScale() ? yAxis.ToLog(crossValue) : crossValue;
        double xMin = xAxis.IsLogScale() ? xAxis.ToLog(xAxis.GetMin()) : xAxis.GetMin();
        double xMax = xAxis.IsLogScale() ? xAxis.ToLog(xAxis.GetMax()) : xAxis.GetMax();

        ArrayList rows = new ArrayList();
        // Pixels per x unit. Example: width 400 with xMin 0 and xMax 10 gives 40; a point at x 2.5
        // lands at bounds.X + 100, or at bounds.X + 300 on a reversed axis.
        double xScale = bounds.Width / (xMax - xMin);
        // Computed once from all sheets of the page, not just this series, so radii stay
        // comparable across series.
        double maxBubbleSize = GetMaxBubbleSize(allSeries, yMin, yMax, xMin, xMax);
        int seriesIndex = series.GetIndex();
        PointCollection points = series.GetPoints();
        for (int index = 0; index < count; index++)
        {
            DataPoint point = points.GetAt(index);
            // Null, empty or X-empty points produce no row, and their RenderedSize is left
            // untouched.
            if (point == null || point.IsEmpty() || point.IsXEmpty())
            {
                continue;
            }
            // Points outside the axis limits on either axis are skipped entirely rather than drawn
            // partly clipped.
            if (point.GetY() > yMax || point.GetY() < yMin || point.GetX() > xMax || point.GetX() < xMin)
            {
                continue;
            }
            double x = (float)xScale * (point.GetX() - xMin);
            if (!xAxis.IsReversed())
            {
                x = bounds.X + x;
            }
            else
            {
                x = bounds.X + bounds.Width - x;
            }

            // Screen y grows downward, so on a normal axis the offset is subtracted. Example: yMin
            // 0, yMax 100, height 200, crossValue 0 and Y 25 give yOffset 50, and the centre sits
            // 50 pixels above baseline.
            double y = baseline;
            double yOffset = (point.GetY() - crossValue) / (yMax - yMin) * bounds.Height;
            DrawingSurface xErrorBars = series.GetXErrorBars();
            // The error bar centre starts at baseline and is moved by the Y offset, so both x and
            // y error bars are drawn at the bubble.
            PointF barCenter = new PointF((float)x, baseline);
            if (yAxis.IsReversed())
            {
                barCenter.Y += (float)yOffset;
            }
            else
            {
                barCenter.Y -= (float)yOffset;
            }
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (xErrorBars != null)
            {
                // Custom reads per-point plus and minus values at the same index from Items and
                // MinusItems, using 0 when a list is shorter. Fixed uses Scale for both.
                // Percentage takes Scale percent of |X|. Any other tool leaves both at 0, and a
                // zero-length shape is still added.
                switch (xErrorBars.Tool())
                {
                    case LabelPosition.Custom:
                        plus = xErrorBars.Items().Count > index ? xErrorBars.ConvertToDouble(xErrorBars.Items()[index]) : 0d;
                        minus = xErrorBars.MinusItems().Count > index ? xErrorBars.ConvertToDouble(xErrorBars.MinusItems()[index]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plus = xErrorBars.Scale();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = xErrorBars.Scale() * Math.Abs(point.GetX()) / 100d;
                        minus = plus;
                        break;
                }
                // Data lengths become pixels with the same ratio as the x positions. Example: a
                // plus value of 1 with range 10 and width 400 gives 40 pixels.
                plusLength = (float)(plus / (xMax - xMin) * bounds.Width);
                minusLength = (float)(minus / (xMax - xMin) * bounds.Width);
                xErrorBars.AddShape(barCenter, plusLength, minusLength);
            }

            DrawingSurface yErrorBars = series.GetYErrorBars();
            // Reset so that values computed for the x bars cannot carry into the y bars.
            plus = 0d;
            minus = 0d;
            plusLength = 0f;
            minusLength = 0f;
            if (yErrorBars != null)
            {
                switch (yErrorBars.Tool())
                {
                    case LabelPosition.Custom:
                        plus = yErrorBars.Items().Count > index ? yErrorBars.ConvertToDouble(yErrorBars.Items()[index]) : 0d;
                        minus = yErrorBars.MinusItems().Count > index ? yErrorBars.ConvertToDouble(yErrorBars.MinusItems()[index]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plus = yErrorBars.Scale();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = yErrorBars.Scale() * Math.Abs(point.GetY()) / 100d;
                        minus = plus;
                        break;
                }
                // Y lengths are scaled against the height, using the same range as yOffset, so the
                // bars match the bubble's vertical scale.
                plusLength = (float)plus / (float)(yMax - yMin) * bounds.Height;
                minusLength = (float)minus / (float)(yMax - yMin) * bounds.Height;
                yErrorBars.AddShape(barCenter, plusLength, minusLength);
            }
            // The same offset used for barCenter moves the bubble centre, so the bubble and both
            // error bars share one point.
            if (yAxis.IsReversed())
            {
                y += yOffset;
            }
            else
            {
                y -= yOffset;
            }

            PointF center = new PointF((float)x, (float)y);
            float diameter = 0f;
            // The maximum radius is one eighth of the shorter side of bounds. When DrawBubble
            // declines a zero size, or a negative size with negatives hidden, no row is added.
            if (!DrawBubble(context, center, series, point, maxBubbleSize, (int)GetStrokeWidthFromRect(bounds), ref diameter))
            {
                continue;
            }
            object[] row = new object[4];
            row[0] = seriesIndex;
            row[1] = index;
            row[2] = center;
            row[3] = xAxis;
            // The stored diameter is the snapped pixel width of the drawn ellipse.
            point.RenderedSize = diameter;
            rows.Add(row);
        }
        context.RestoreState(state);
        return rows;
    }

    /// <summary>
    /// Gets the radius from the point's size relative to maxBubbleSize, so a size equal to the
    /// maximum reaches maxRadius before BubbleScale is applied. Returns false without drawing for a
    /// zero size, or for a negative size when negatives are hidden. Otherwise it draws and returns
    /// true with diameter set.
    /// </summary>
    private static bool DrawBubble(Canvas context, PointF center, DataSeries2 series, DataPoint point, double maxBubbleSize, int maxRadius, ref float diameter)
    {
        double size = point.GetBubbleSize();
        float scale = series.GetBubbleScale() / 100f;
        DashStyle2 sizeMode = series.GetSizeRepresents();
        bool showNegative = series.ShowNegativeBubbles();
        if (size == 0d)
        {
            return false;
        }
        // With negatives shown, a negative size is drawn at its absolute value.
        if (showNegative)
        {
            size = Math.Abs(size);
        }
        else if (size < 0d)
        {
            return false;
        }
        double radius;
        double factor;
        // In non-area modes the radius grows linearly: maxRadius 50, maxBubbleSize 20 and size 10
        // give factor 5 and radius 25. In area mode the area grows linearly, so the same size
        // gives 50·√0.5 ≈ 35.4.
        if (sizeMode != DashStyle2.Area)
        {
            factor = 2 * maxRadius / maxBubbleSize;
            radius = size * factor / 2d;
        }
        else
        {
            factor = Math.PI * Math.Pow((double)maxRadius, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * factor / Math.PI);
        }
        // BubbleScale is a percentage, so 100 leaves the radius unchanged and 50 halves it.
        radius *= scale;
        // Only the width and height pass through GeometryHelper2.Snap. The corner uses the
        // unsnapped radius.
        RectangleF bubbleBounds = new RectangleF(center.X - (float)radius, center.Y - (float)radius, (float)GeometryHelper2.Snap(2f * (float)radius), (float)GeometryHelper2.Snap(2f * (float)radius));
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(bubbleBounds);
        // GetBubbleSize is read again here because size may have been made absolute. A shown
        // negative bubble gets a white rectangle over its bounds instead of the point fill.
        if (point.GetFill().GetFillType() != 0)
        {
            if (point.GetBubbleSize() > 0d)
            {
                point.GetFill().FillPath(path);
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(Color.White))
                {
                    context.FillRectangle(brush, bubbleBounds);
                }
            }
        }
        // The border is drawn whether or not a fill was applied.
        point.GetBorder().DrawPath(path);
        path.Dispose();
        diameter = bubbleBounds.Width;
        return true;
    }

    /// <summary>
    /// Scans every point of every Bubble or Bubble3D series, ignoring count, and returns the
    /// largest size. Sizes are taken as absolute values only for series that show negatives. The
    /// result is 0 when no positive size exists.
    /// </summary>
    private static double GetMaxBubbleSize(SegmentCollection seriesList, double yMin, double yMax, double xMin, double xMax)
    {
        double maxSize = 0d;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries2 series = seriesList.GetAt(seriesIndex);
            bool showNegative = series.ShowNegativeBubbles();
            if (series.GetChartType() != TokenKind5.Bubble && series.GetChartType() != TokenKind5.Bubble3D)
            {
                continue;
            }
            PointCollection points = series.GetPoints();
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint point = points.GetAt(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double size = point.GetBubbleSize();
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
    /// Half of the result serves as a bubble margin in RenderSeries and as a maximum radius in
    /// BuildRows. Example: a 400×240 rectangle gives 240 / 8 = 30.
    /// </summary>
    internal static float GetStrokeWidthFromRect(Rectangle rect)
    {
        RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        return GetStrokeWidthFromRectF(rectF);
    }

    internal static float GetStrokeWidthFromRectF(RectangleF rect)
    {
        float size = rect.Width > rect.Height ? rect.Height : rect.Width;
        return size / 8f;
    }

    /// <summary>
    /// Adjusts only the primary axes of the page that owns the first series. Each auto flag allows
    /// the matching axis value to be changed.
    /// </summary>
    internal static void RenderSeries(Canvas context, SegmentCollection seriesList, Rectangle bounds, int count, bool autoXMajor, bool autoXMinor, bool autoXMax, bool autoXMin, bool autoYMajor, bool autoYMinor, bool autoYMax, bool autoYMin)
    {
        PageRenderer2 page = seriesList.GetAt(0).GetPageRenderer();
        AxisScale3 xAxis = page.LeftMargin();
        AxisScale3 yAxis = page.TopMargin();
        double yMin = yAxis.GetMin();
        double yMax = yAxis.GetMax();
        double yMajor = yAxis.GetMajorUnit();
        double xMin = xAxis.GetMin();
        double xMax = xAxis.GetMax();
        double xMajor = xAxis.GetMajorUnit();
        // The data extent is seeded at the middle of the axis range. It stays there if
        // ComputeDataBounds finds no usable points.
        double dataXMax = (xMax + xMin) / 2d;
        double dataXMin = dataXMax;
        double dataYMax = (yMax + yMin) / 2d;
        double dataYMin = dataYMax;
        ComputeDataBounds(seriesList, count, ref dataXMax, ref dataXMin, ref dataYMax, ref dataYMin);
        double bubbleRadius = GetStrokeWidthFromRect(bounds);
        // One bubble radius in pixels is converted to data units. Example: radius 30, x range 10
        // and width 400 give xMargin 0.75.
        double xMargin = bubbleRadius * (xMax - xMin) / bounds.Width;
        double yMargin = bubbleRadius * (yMax - yMin) / bounds.Height;

        if (!yAxis.IsLogScale())
        {
            ArrayList yTicks = yAxis.TickValues;
            bool yChanged = false;
            // TickValues holds the maximum first and the minimum last. So a lowered minimum is
            // appended, a raised maximum is inserted at 0, and the margin is recomputed because
            // the range has grown.
            if (autoYMin && dataYMin - yMargin <= yMin)
            {
                yMin = GeometryHelper2.Subtract(yMin, yMajor);
                yTicks.Add(yMin);
                yMargin = bubbleRadius * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            if (autoYMax && dataYMax + yMargin >= yMax)
            {
                yMax = GeometryHelper2.Add(yMax, yMajor);
                yTicks.Insert(0, yMax);
                yMargin = bubbleRadius * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            // With more than 11 ticks, the major unit is doubled only if the padded data comes
            // within 35% of a major unit of the outer ticks.
            if (autoYMajor && yTicks.Count > 11)
            {
                double minGap = yMajor * 0.35;
                if (dataYMin - yMargin - (double)yTicks[yTicks.Count - 1] < minGap || (double)yTicks[0] - (dataYMax + yMargin) < minGap)
                {
                    yChanged = true;
                    yMajor *= 2d;
                    double first = (double)yTicks[0];
                    double last = (double)yTicks[yTicks.Count - 1];
                    double step = yMajor;
                    int digits = GeometryHelper2.GetDecimalDigits(step);
                    yTicks.Clear();
                    // Direction 1 steps down from the first tick. Direction 2 steps up from the
                    // last tick and then reverses. Any other value builds from zero outward in
                    // both directions.
                    int direction = GetTickDirection(autoYMax, autoYMin, first, last);
                    if (direction == 1)
                    {
                        double tick = first;
                        // The loop stops only after passing last by less than a step. Example:
                        // first 100, last -10, step 20 gives 100, 80, …, 0, -20.
                        while (tick > last || GeometryHelper2.Subtract(last, tick) < step)
                        {
                            tick = GeometryHelper2.Round(tick, digits);
                            yTicks.Add(tick);
                            tick -= step;
                        }
                    }
                    else if (direction == 2)
                    {
                        double tick = last;
                        while (tick <= first || GeometryHelper2.Subtract(tick, first) < step)
                        {
                            tick = GeometryHelper2.Round(tick, digits);
                            yTicks.Add(tick);
                            tick += step;
                        }
                        yTicks.Reverse();
                    }
                    else
                    {
                        // Zero and the positive ticks are built upward and then reversed so the
                        // largest comes first. The negative ticks are then appended downward,
                        // keeping the descending order.
                        double tick = 0d;
                        while (tick <= first || GeometryHelper2.Subtract(tick, first) < step)
                        {
                            tick = GeometryHelper2.Round(tick, digits);
                            yTicks.Add(tick);
                            tick += step;
                        }
                        yTicks.Reverse();
                        tick = -step;
                        while (tick > last || GeometryHelper2.Subtract(last, tick) < step)
                        {
                            tick = GeometryHelper2.Round(tick, digits);
                            yTicks.Add(tick);
                            tick -= step;
                        }
                    }
                }
            }
            if (yChanged)
            {
                // Values are written back only for auto-enabled settings and only if at least two
                // ticks exist. The maximum comes from the first tick, the minimum from the last,
                // and the minor unit is one fifth of the major unit.
                if (yTicks.Count >= 2)
                {
                    if (autoYMax)
                    {
                        yAxis.SetMax((double)yTicks[0]);
                    }
                    if (autoYMin)
                    {
                        yAxis.SetMin((double)yTicks[yTicks.Count - 1]);
                    }
                    if (autoYMajor)
                    {
                        yAxis.SetMajorUnit(yMajor);
                    }
                    if (autoYMinor)
                    {
                        yAxis.SetMinorUnit(yMajor / 5d);
                    }
                }
                // Labels are measured again after any change to the y axis.
                AxisGridPainter.MeasureRadialLabels(context, yAxis, seriesList.GetAt(0), false);
            }
        }

        // A log x axis is never adjusted, though the y axis may already have been.
        if (xAxis.IsLogScale())
        {
            return;
        }
        ArrayList xTicks = xAxis.TickValues;
        bool xChanged = false;
        if (autoXMin && dataXMin - xMargin <= xMin)
        {
            xMin = GeometryHelper2.Subtract(xMin, xMajor);
            xTicks.Add(xMin);
            xMargin = bubbleRadius * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (autoXMax && dataXMax + xMargin >= xMax)
        {
            xMax = GeometryHelper2.Add(xMax, xMajor);
            xTicks.Insert(0, xMax);
            xMargin = bubbleRadius * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        // A second widening pass. If the padded data span divided by the distance from xMin to the
        // padded data top exceeds about 0.952, one more major unit is added below. Example: data 1
        // to 9 with margin 0.5 and xMin 0.2 gives -9 / -9.3 ≈ 0.968, so xMin becomes -0.8.
        if (autoXMin)
        {
            int digits = GeometryHelper2.GetDecimalDigits(xMajor);
            if ((dataXMin - xMargin - (dataXMax + xMargin)) / (xMin - (dataXMax + xMargin)) > 0.9523809523809523)
            {
                double value = GeometryHelper2.Round(xMin - xMajor, digits);
                xTicks.Add(value);
                xMin = value;
                xMargin = bubbleRadius * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        if (autoXMax)
        {
            int digits = GeometryHelper2.GetDecimalDigits(xMajor);
            if ((dataXMax + xMargin - (dataXMin - xMargin)) / (xMax - (dataXMin - xMargin)) > 0.9523809523809523)
            {
                double value = GeometryHelper2.Round(xMax + xMajor, digits);
                xTicks.Insert(0, value);
                xMax = value;
                xMargin = bubbleRadius * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        // Unlike the y axis, the x major unit doubles whenever there are more than 11 ticks,
        // without a gap test.
        if (autoXMajor && xTicks.Count > 11)
        {
            xChanged = true;
            xMajor *= 2d;
            double first = (double)xTicks[0];
            double last = (double)xTicks[xTicks.Count - 1];
            double step = xMajor;
            int digits = GeometryHelper2.GetDecimalDigits(step);
            xTicks.Clear();
            int direction = GetTickDirection(autoXMax, autoXMin, first, last);
            if (direction == 1)
            {
                double tick = first;
                while (tick > last || GeometryHelper2.Subtract(last, tick) < step)
                {
                    tick = GeometryHelper2.Round(tick, digits);
                    xTicks.Add(tick);
                    tick -= step;
                }
            }
            else if (direction == 2)
            {
                double tick = last;
                while (tick <= first || GeometryHelper2.Subtract(tick, first) < step)
                {
                    tick = GeometryHelper2.Round(tick, digits);
                    xTicks.Add(tick);
                    tick += step;
                }
                xTicks.Reverse();
            }
            else
            {
                double tick = 0d;
                while (tick <= first || GeometryHelper2.Subtract(tick, first) < step)
                {
                    tick = GeometryHelper2.Round(tick, digits);
                    xTicks.Add(tick);
                    tick += step;
                }
                xTicks.Reverse();
                tick = -step;
                while (tick > last || GeometryHelper2.Subtract(last, tick) < step)
                {
                    tick = GeometryHelper2.Round(tick, digits);
                    xTicks.Add(tick);
                    tick -= step;
                }
            }
        }
        // When nothing changed, the x axis keeps its values and is not measured again.
        if (!xChanged)
        {
            return;
        }
        if (xTicks.Count >= 2)
        {
            if (autoXMax)
            {
                xAxis.SetMax((double)xTicks[0]);
            }
            if (autoXMin)
            {
                xAxis.SetMin((double)xTicks[xTicks.Count - 1]);
            }
            if (autoXMajor)
            {
                xAxis.SetMajorUnit(xMajor);
            }
            if (autoXMinor)
            {
                xAxis.SetMinorUnit(xMajor / 5d);
            }
        }
        AxisGridPainter.MeasureCellSize(context, xAxis, bounds, bounds, count, false, seriesList.GetAt(0));
    }

    /// <summary>
    /// Chooses how ticks are rebuilt. With both limits automatic it anchors at zero unless first or
    /// last is already zero. With only the minimum automatic it steps down from first. Otherwise it
    /// steps up from last.
    /// </summary>
    private static int GetTickDirection(bool autoMax, bool autoMin, double first, double last)
    {
        if (autoMax && autoMin)
        {
            int direction = first != 0d ? 3 : 2;
            if (last == 0d)
            {
                return 1;
            }
            return direction;
        }
        if (autoMin)
        {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Collects the data extent over the first count points of every series. X comes from non-null
    /// points whose X is not empty, and Y from non-empty points. The first value found on each axis
    /// replaces the seed passed in.
    /// </summary>
    private static void ComputeDataBounds(SegmentCollection seriesList, int count, ref double xMax, ref double xMin, ref double yMax, ref double yMin)
    {
        bool hasX = false;
        bool hasY = false;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            PointCollection points = seriesList.GetAt(seriesIndex).GetPoints();
            for (int pointIndex = 0; pointIndex < count; pointIndex++)
            {
                DataPoint point = points.GetAt(pointIndex);
                if (point != null && !point.IsXEmpty())
                {
                    if (hasX)
                    {
                        if (point.GetX() > xMax)
                        {
                            xMax = point.GetX();
                        }
                        if (point.GetX() < xMin)
                        {
                            xMin = point.GetX();
                        }
                    }
                    else
                    {
                        xMax = point.GetX();
                        xMin = xMax;
                        hasX = true;
                    }
                }
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                if (hasY)
                {
                    if (point.GetY() > yMax)
                    {
                        yMax = point.GetY();
                    }
                    if (point.GetY() < yMin)
                    {
                        yMin = point.GetY();
                    }
                }
                else
                {
                    yMax = point.GetY();
                    yMin = yMax;
                    hasY = true;
                }
            }
        }
    }
    #endregion
}
