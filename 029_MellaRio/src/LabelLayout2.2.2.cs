/*
 * Lays out the horizontal, stacked bars of one series in a bar chart. ComputeSeriesPoints maps
 * each point's value, added onto the same-sign values of the earlier bar series at that category,
 * to a rectangle inside bounds. It clips each rectangle, draws error bars and series lines as it
 * goes, and returns one label entry per visible, non-empty bar. DrawConnector keeps the last kept
 * bar in a list passed by ref, so each series line joins consecutive kept bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Returns entries of seriesIndex, point index, clipped RectangleF and a bool for the side the
    /// bar extends to. The list is empty when the series is not among the axis's bar series.
    /// </summary>
    internal static ArrayList ComputeSeriesPoints(
      Canvas context,
      SheetPreview preview,
      DataPoint series,
      Rectangle bounds,
      int categoryCount)
    {
        AxisKind axisKind = series.GetAxisKind();
        TokenKind barKind = TokenKind.Bar;
        RowCollection rows = preview.GetRowCollection();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int groupCount;
        // Primary series take their category axis from the row header bar and their value axis
        // from the horizontal scroll. Secondary series use the column header bar and the vertical
        // scroll.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.GetRowHeaderBar();
            valueAxis = preview.GetHorizontalScroll();
            groupCount = rows.CountSeries(AxisKind.Primary, barKind);
        }
        else
        {
            categoryAxis = preview.GetColumnHeaderBar();
            valueAxis = preview.GetVerticalScroll();
            groupCount = rows.CountSeries(AxisKind.Secondary, barKind);
        }

        // origin is the x of value zero. With min -50, max 100 and width 300, the bar space is 150
        // units. Not reversed, origin = Right - 100/150*300, which is X + 100.
        float origin = 0f;
        if (valueAxis.IsReversed())
            origin = bounds.X + (float)valueAxis.GetMaxValue() / (float)(valueAxis.GetMaxValue() - valueAxis.GetMinValue()) * bounds.Width;
        else
            origin = bounds.Right - (float)valueAxis.GetMaxValue() / (float)(valueAxis.GetMaxValue() - valueAxis.GetMinValue()) * bounds.Width;

        // A vertical category axis is not laid out here and goes to LayoutLabels.
        if (categoryAxis.GetOrientation() == Orientation.Vertical)
            return LayoutLabels(context, preview, series, bounds, origin);

        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int slots;
        // Unless the axis crosses between categories or the preview is ready, points sit on slot
        // edges, so n categories need n-1 slots, and at least 1.
        if (categoryAxis.CrossBetween() || preview.IsReady())
        {
            slots = categoryCount;
        }
        else
        {
            slots = categoryCount - 1;
            if (slots == 0)
                slots = 1;
        }

        // Each category gets an equal share of the height.
        double slotHeight = (double)bounds.Height / (double)slots;
        IList stackedSeries = rows.GetSeries(axisKind, new TokenKind[] { barKind });
        int seriesPosition = rows.GetSeriesIndex(series, axisKind, new TokenKind[] { barKind });
        if (seriesPosition == -1)
            return new ArrayList();

        int seriesIndex = series.GetIndex();
        PointList points = series.GetPoints();
        // previousLine holds the last kept bar and its direction for DrawConnector. It is replaced
        // only by non-empty lines.
        ArrayList previousLine = new ArrayList();
        for (int index = 0; index < points.Count; index++)
        {
            DrawingElement point = points.GetItem(index);
            // With overlap and gap as fractions, a 60-pixel slot with 2 series, overlap 1 and gap
            // 1 gives 60/(2-1+1) = 30. Full overlap makes the offset 0, so stacked bars share one
            // row.
            float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesPosition * (barHeight - overlapHeight);
            float top = (float)slotHeight * index + gapHeight / 2f + offset;
            // Slot-edge placement centres the bar on the category boundary by shifting it up half
            // a slot.
            if (!categoryAxis.CrossBetween() && !preview.IsReady())
                top -= (float)(slotHeight / 2d);
            // A reversed category axis counts down from the top. Otherwise the row is mirrored
            // from the bottom.
            if (categoryAxis.IsReversed())
                top = bounds.Y + top;
            else
                top = bounds.Y + bounds.Height - top - barHeight;

            ArrayList currentLine = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stacked = value;
                // Positive values stack only on earlier positive values, and negative values only
                // on earlier values that are zero or less. The two sides grow away from origin
                // independently.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesPosition; other++)
                    {
                        DrawingElement below = ((DataPoint)stackedSeries[other]).GetPoints().GetItem(index);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0d)
                                stacked += belowValue;
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesPosition; other++)
                    {
                        DrawingElement below = ((DataPoint)stackedSeries[other]).GetPoints().GetItem(index);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0d)
                                stacked += belowValue;
                        }
                    }
                }

                // barLength is this point's own share. stackedLength reaches the far end of the
                // stack.
                float barLength = (float)Math.Abs(value) / (float)(valueAxis.GetMaxValue() - valueAxis.GetMinValue()) * bounds.Width;
                float stackedLength = (float)Math.Abs(stacked) / (float)(valueAxis.GetMaxValue() - valueAxis.GetMinValue()) * bounds.Width;
                // Zero-length bars are still clipped and can feed series lines. They get no border
                // inset and no label entry.
                bool isEmpty = false;
                if (barLength == 0f)
                    isEmpty = true;

                BarSeries errorBars = series.GetErrorBars();
                // Error bars start at the vertical centre of the bar and are moved below to the
                // outer end of the stack.
                PointF errorPoint = new PointF(origin, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.GetKind())
                    {
                        // Custom amounts are read per point, with 0 where the list is shorter than
                        // the point count.
                        case SeriesKind.Custom:
                            if (errorBars.PlusValues().Count > index)
                                plus = errorBars.GetValue(errorBars.PlusValues()[index]);
                            else
                                plus = 0d;
                            if (errorBars.MinusValues().Count > index)
                                minus = errorBars.GetValue(errorBars.MinusValues()[index]);
                            else
                                minus = 0d;
                            break;
                        case SeriesKind.FixedValue:
                            plus = errorBars.GetAmount();
                            minus = plus;
                            break;
                        // Percentage is relative to the point's own value, not the stacked total.
                        case SeriesKind.Percentage:
                            plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    plusLength = (float)plus / (float)(valueAxis.GetMaxValue() - valueAxis.GetMinValue()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.GetMaxValue() - valueAxis.GetMinValue()) * bounds.Width;
                    // The stack end lies away from origin in the direction of the value's sign,
                    // and the direction flips when the axis is reversed.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                            errorPoint.X += stackedLength;
                        else
                            errorPoint.X -= stackedLength;
                    }
                    else
                    {
                        if (value < 0d)
                            errorPoint.X -= stackedLength;
                        else
                            errorPoint.X += stackedLength;
                    }

                    errorBars.Draw(errorPoint, plusLength, minusLength);
                }

                // The bar ends at the stack's outer end. With origin 100, 20 pixels below it and a
                // 30-pixel value, the stack length is 50, so barLeft = 100 + 50 - 30 = 120.
                float barLeft;
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                        barLeft = origin - stackedLength;
                    else
                        barLeft = origin + stackedLength - barLength;
                }
                else
                {
                    if (value >= 0d)
                        barLeft = origin + stackedLength - barLength;
                    else
                        barLeft = origin - stackedLength;
                }

                RectangleF bar = new RectangleF(barLeft, top, barLength, barHeight);
                // Clips to the left edge and shrinks the width by the amount cut.
                if (bar.X < bounds.X)
                {
                    bar.Width -= bounds.X - bar.X;
                    bar.X = (float)bounds.X;
                }
                // The right edge allows one pixel of overshoot before clipping.
                if (bar.Right > bounds.Right + 1)
                    bar.Width -= bar.Right - bounds.Right;

                // Bars wholly above or below bounds are skipped, with no label and no series line.
                if (bar.Bottom >= bounds.Y && bar.Y <= bounds.Bottom)
                {
                    if (bar.Y < bounds.Y)
                    {
                        bar.Height -= bounds.Y - bar.Y;
                        bar.Y = (float)bounds.Y;
                    }
                    else if (bar.Bottom > bounds.Bottom)
                    {
                        bar.Height -= bar.Bottom - bounds.Bottom;
                    }

                    // A clipped bar is kept only if about a third of its height shows. A bar 31
                    // pixels high needs 1 plus its visible height to reach at least 10.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                            ApplyBorderInset(context, point, bar, origin, valueAxis);

                        object[] entry = new object[4];
                        bool pointsRight;
                        // A bar centred left of origin points left. A zero value points right
                        // unless the value axis is reversed.
                        if (bar.X + bar.Width / 2f < origin)
                            pointsRight = false;
                        else if (value != 0d)
                            pointsRight = true;
                        else
                            pointsRight = !valueAxis.IsReversed();

                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = bar;
                        entry[3] = pointsRight;
                        // Empty bars give no label, but they still take part in series lines
                        // below.
                        if (!isEmpty)
                            result.Add(entry);

                        if (series.HasSeriesLines())
                        {
                            currentLine.Add(bar);
                            currentLine.Add(pointsRight);
                        }
                    }
                }
            }

            // This runs for every point. A null or dropped point leaves currentLine empty, so the
            // next kept bar joins the last one kept.
            DrawConnector(context, series, ref previousLine, currentLine);
        }

        return result;
    }

    /// <summary>
    /// Both lists hold a RectangleF at 0 and a bool at 1. previous is passed by ref so the caller's
    /// list can be replaced.
    /// </summary>
    private static void DrawConnector(Canvas context, DataPoint series, ref ArrayList previous, ArrayList current)
    {
        if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
        {
            RectangleF previousBar = (RectangleF)previous[0];
            bool previousRight = (bool)previous[1];
            RectangleF currentBar = (RectangleF)current[0];
            bool currentRight = (bool)current[1];
            PointF start;
            PointF end;
            // When the previous bar lies higher, the line runs from its bottom edge to the top of
            // the current bar. Otherwise it runs from top to bottom. Each end sits on the side its
            // bar extends to.
            if (previousBar.Y < currentBar.Y)
            {
                if (previousRight)
                    start = new PointF(previousBar.Right, previousBar.Bottom);
                else
                    start = new PointF(previousBar.Left, previousBar.Bottom);
                if (currentRight)
                    end = new PointF(currentBar.Right, currentBar.Top);
                else
                    end = new PointF(currentBar.Left, currentBar.Top);
            }
            else
            {
                if (previousRight)
                    start = new PointF(previousBar.Right, previousBar.Top);
                else
                    start = new PointF(previousBar.Left, previousBar.Top);
                if (currentRight)
                    end = new PointF(currentBar.Right, currentBar.Bottom);
                else
                    end = new PointF(currentBar.Left, currentBar.Bottom);
            }

            series.GetSeriesLines().DrawLine(start, end);
        }

        // An empty current keeps the older bar, which bridges gaps left by missing or clipped
        // points.
        if (current.Count > 0)
            previous = current;
    }
}
