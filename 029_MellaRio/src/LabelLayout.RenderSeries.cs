/*
 * Lays out and draws one series of a 100%-stacked line chart and returns label requests for its
 * unpinned points. RenderSeries chooses the category and value axes by layout mode and delegates
 * to LayoutBars when the category axis is vertical. Otherwise it walks the matching series group
 * and converts each point to a percent-of-category offset from a baseline. Only the passed series
 * gets its path, drop lines, error-bar anchors and labels. Other series add points only when
 * IsPlotOrderFixed or IsExploded is set and no redraw is pending, and a second pass per category
 * draws high-low lines and up/down bars from those points.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// pointCount sets how many samples are read from each series, and bottom is the y value that
    /// drop lines extend down to.
    /// </summary>
    internal static ArrayList RenderSeries(Canvas canvas, ChartSeriesGroup series, Rectangle bounds, float bottom, int pointCount)
    {
        ChartView view = series.GetView();
        // Only series whose pattern is one of these two kinds are collected for stacking, totals
        // and the per-category bar pass.
        PatternKind2[] kinds = new PatternKind2[] { PatternKind2.Line100PercentStacked, PatternKind2.LineMarkers100PercentStacked };
        AxisKind axisKind = series.GetLayoutMode();

        ChartLayout categoryAxis;
        ChartLayout valueAxis;
        // Layout mode picks which pair of view elements acts as category and value axis for
        // everything below.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = view.GetYAxis();
            valueAxis = view.GetLegend();
        }
        else
        {
            categoryAxis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
        }

        // A vertical category orientation hands all work to LayoutBars and none of the code below
        // runs.
        if (categoryAxis.PrimaryScale() == Orientation2.Vertical)
            return LayoutBars(canvas, series, bounds, bottom);

        float baseline;
        // Baseline sits LeftMargin/(LeftMargin-BottomMargin) of the height from the bottom or the
        // top. With 100 and 0 and a height of 200 it lands 200 px in, which is the top edge when
        // measured from the bottom.
        if (valueAxis.FitToPage())
            baseline = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        else
            baseline = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;

        ElementList allSeries = view.GetDataSeries();
        int seriesCount = allSeries.Count;
        float gapRatio = series.GapWidth() / 100f;
        bool showDropLines = series.IsHidden();
        ElementStyle dropLines = series.GetLineStyle();
        ElementStyle highLowLines = series.GetSeriesLineStyle();
        TextBoxLayout upBars = series.GetCategoryLabels();
        TextBoxLayout downBars = series.GetValueLabels();
        ArrayList labels = new ArrayList();

        int categoryCount = pointCount;
        // While printing, the axis LeftMargin replaces pointCount for spacing only, and the point
        // loops still run to pointCount.
        if (categoryAxis.isPrinting)
            categoryCount = (int)categoryAxis.LeftMargin();

        int divisions;
        // Between-category placement gives one division per category, while on-tick placement
        // gives one fewer, with a minimum of 1. For 5 on-tick categories over 400 px that is 4
        // divisions and a step of 100.
        if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
        {
            divisions = categoryCount;
        }
        else
        {
            divisions = categoryCount - 1;
            if (divisions == 0)
                divisions = 1;
        }

        double step = (double)bounds.Width / (double)divisions;
        ArrayList seriesPoints = new ArrayList();
        ArrayList ownPoints = new ArrayList();
        IList group = allSeries.CollectMatches(axisKind, kinds);

        for (int s = 0; s < group.Count; s++)
        {
            ChartSeriesGroup current = (ChartSeriesGroup)group[s];
            // During a pending redraw only the passed series is processed.
            if (view.get_IsRedrawPending() && !current.Equals(series))
                continue;
            // Without up/down bars or high-low lines, other series' points are never needed, so
            // they are skipped.
            if (!series.IsPlotOrderFixed() && !series.IsExploded() && !current.Equals(series))
                continue;

            // Position is this series' stacking order, and only series before it are added into
            // its stacked value.
            int position = allSeries.IndexOfMatch(current, axisKind, kinds);
            int seriesIndex = current.GetIndex();
            Pen pen = null;
            ArrayList points = new ArrayList();
            SampleCollection samples = current.GetSamples();

            for (int index = 0; index < pointCount; index++)
            {
                ShapeElement point = samples.GetPoint(index);
                // A null placeholder keeps list indices aligned with category indices for the bar
                // pass.
                if (point == null)
                {
                    points.Add(null);
                    if (current.Equals(series))
                        ownPoints.Add(null);
                    continue;
                }

                // A pen is rebuilt for each non-null point, so the one left after the loop, from
                // the last point, strokes the whole path.
                if (pen != null)
                    pen.Dispose();
                pen = LineStyleRenderer.CreateDashedPen(point.CommandQueue());

                // x depends only on index, so every series shares it per category. With step 80
                // and between-categories, index 2 gives 160+1+40 = 201 before the bounds.X offset
                // or right-edge mirroring.
                double x = (float)step * index + 1f;
                if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
                    x += (float)(step / 2d);
                if (!categoryAxis.FitToPage())
                    x = bounds.X + x;
                else
                    x = bounds.X + bounds.Width - x;

                double value = point.GetWidthValue();
                double stacked = value;
                double total = 0d;

                // Non-negative values stack on earlier positive values, and negative values stack
                // on earlier non-positive ones, so the two sides grow apart from the baseline.
                if (value >= 0d)
                {
                    for (int k = 0; k < position; k++)
                    {
                        ShapeElement below = ((ChartSeriesGroup)group[k]).GetSamples().GetPoint(index);
                        if (below == null)
                            continue;
                        double belowValue = below.GetWidthValue();
                        if (belowValue > 0d)
                            stacked += belowValue;
                    }
                }
                else
                {
                    for (int k = 0; k < position; k++)
                    {
                        ShapeElement below = ((ChartSeriesGroup)group[k]).GetSamples().GetPoint(index);
                        if (below == null)
                            continue;
                        double belowValue = below.GetWidthValue();
                        if (belowValue <= 0d)
                            stacked += belowValue;
                    }
                }

                // The total is the sum of absolute values across every series in the group at this
                // category, including the ones skipped above.
                for (int k = 0; k < group.Count; k++)
                {
                    ShapeElement other = ((ChartSeriesGroup)group[k]).GetSamples().GetPoint(index);
                    if (other != null)
                        total += Math.Abs(other.GetWidthValue());
                }

                float offset = 0f;
                // Example: values 10, 30, 60 with this series at position 1 give stacked 40 and
                // total 100, so 40%. With an axis span of 100 and height 200 the offset is 80 px,
                // and a zero total leaves the offset at 0.
                if (total != 0d)
                    offset = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;

                ChartSeries3 errorBars = series.GetFillSeries();
                // The error-bar settings come from the passed series but are evaluated for every
                // collected series.
                if (errorBars != null && errorBars.Kind() != ChartKind.Horizontal && !point.GetIsPinned())
                {
                    PointF anchor = new PointF((float)x, baseline);
                    double minus = 0d;
                    double plus = 0d;
                    // Custom takes per-index minus and plus values, falling back to 0 past the
                    // end. Any Bounds value not listed leaves both at 0.
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            minus = errorBars.Items().Count > index ? errorBars.ToDouble(errorBars.Items()[index]) : 0d;
                            plus = errorBars.Values().Count > index ? errorBars.ToDouble(errorBars.Values()[index]) : 0d;
                            break;
                        case StepKind2.FixedValue:
                            minus = errorBars.Weight();
                            plus = minus;
                            break;
                        case StepKind2.Percentage:
                            minus = errorBars.Weight() * Math.Abs(value) / 100d;
                            plus = minus;
                            break;
                    }

                    // Error amounts are converted to percent of the same category total as the
                    // point, so they scale with the percent axis. A zero total gives zero-length error
                    // bars.
                    plus = total != 0d ? plus * 100d / total : 0d;
                    minus = total != 0d ? minus * 100d / total : 0d;
                    float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                    float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;

                    // The anchor moves by the same offset and direction as the point's y below, so
                    // error bars start at the plotted point.
                    if (valueAxis.FitToPage())
                    {
                        if (!(value < 0d))
                            anchor.Y += offset;
                        else
                            anchor.Y -= offset;
                    }
                    else
                    {
                        if (!(value < 0d))
                            anchor.Y -= offset;
                        else
                            anchor.Y += offset;
                    }

                    // Only the rendered series records error bars, and the values computed for
                    // other series are dropped.
                    if (current.Equals(series))
                        errorBars.AddPoint(anchor, minusHeight, plusHeight);
                }

                float y;
                // The sign of the value and the axis direction decide whether the offset goes up
                // or down from the baseline.
                if (valueAxis.FitToPage())
                    y = value < 0d ? baseline - offset : baseline + offset;
                else
                    y = value < 0d ? baseline + offset : baseline - offset;

                PointF location = new PointF((float)x, y);
                points.Add(location);
                if (!current.Equals(series))
                    continue;

                if (showDropLines)
                    LineStyleRenderer.DrawLineCoords(canvas, (float)x, y, (float)x, bottom, dropLines);

                // ownPoints receives every point, pinned or not, while labels receive only the
                // unpinned ones.
                ownPoints.Add(location);
                if (point.GetIsPinned())
                    continue;

                // Each label request holds series index, category index, point location and
                // category axis.
                labels.Add(new object[] { seriesIndex, index, location, categoryAxis });
            }

            if (current.Equals(series))
            {
                // With no non-null points, no pen was made, so the series line style is used for
                // the path.
                if (pen == null)
                    pen = LineStyleRenderer.CreateDashedPen(current.GetLineStyle());
                DrawSmoothedPath(canvas, current, points, pen, bounds);
            }

            if (pen != null)
                pen.Dispose();

            // Rows follow group order with skipped series left out, so row 0 is the first
            // collected series.
            seriesPoints.Add(points);
        }

        // The second pass works per category over the collected rows to find the extremes and the
        // first and last values.
        for (int index = 0; index < pointCount; index++)
        {
            bool hasHigh = false;
            bool hasLow = false;
            float high = 0f;
            float low = 0f;
            float x = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float first = 0f;
            float last = 0f;

            for (int row = 0; row < seriesPoints.Count; row++)
            {
                ArrayList points = (ArrayList)seriesPoints[row];
                if (points.Count <= index || points[index] == null)
                    continue;

                PointF p = (PointF)points[index];
                x = p.X;

                // The first point sets only high, so hasLow requires at least two points. After
                // that, high tracks the largest Y and low the smallest.
                if (!hasHigh)
                {
                    high = p.Y;
                    hasHigh = true;
                }
                else if (hasLow)
                {
                    if (high < p.Y)
                        high = p.Y;
                    if (low > p.Y)
                        low = p.Y;
                }
                else if (high < p.Y)
                {
                    low = high;
                    high = p.Y;
                    hasLow = true;
                }
                else
                {
                    low = p.Y;
                    hasLow = true;
                }

                // First comes from row 0 only and last from the final collected row. Both must be
                // present for an up/down bar.
                if (row == 0)
                {
                    first = p.Y;
                    hasFirst = true;
                }
                else if (row == seriesPoints.Count - 1)
                {
                    last = p.Y;
                    hasLast = true;
                }
            }

            // The high-low line is drawn only when TryPlaceLabel returns true, using coordinates
            // it may adjust through the refs.
            if (series.IsExploded() && hasHigh && hasLow
                && TryPlaceLabel(valueAxis.LabelPrecision(), bounds, ref x, ref high, ref x, ref low))
            {
                LineStyleRenderer.DrawLineCoords(canvas, x, high, x, low, highLowLines);
            }

            if (series.IsPlotOrderFixed() && hasFirst && hasLast)
            {
                // Bar width is step/(1+gap), so a step of 100 with a gap width of 150 gives
                // 100/2.5 = 40 px.
                int barWidth = (int)(step / (1f + gapRatio));
                RectangleF bar = default(RectangleF);
                // When first's Y is not greater than last's, the bar spans downward from first and
                // uses downBars, and equal values give a zero-height bar.
                if (first <= last)
                {
                    bar.Width = barWidth;
                    bar.Height = last - first;
                    bar.X = x - bar.Width / 2f;
                    bar.Y = first;
                    DrawAxisFrame(canvas, downBars, bar);
                }
                else
                {
                    bar.Width = barWidth;
                    bar.Height = first - last;
                    bar.X = x - bar.Width / 2f;
                    bar.Y = last;
                    DrawAxisFrame(canvas, upBars, bar);
                }
            }
        }

        // Clipped drawing receives the rendered series' points only, including null placeholders.
        DrawClippedPoints(canvas, series, ownPoints, bounds);
        return labels;
    }
}
