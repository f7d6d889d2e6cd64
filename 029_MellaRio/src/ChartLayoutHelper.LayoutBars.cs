/*
 * Lays out the horizontal bars of one chart series inside a bounding rectangle and returns one
 * entry per visible bar. The series' axis kind picks the category and value axes and the count of
 * bar series on that axis. Those settings fix the value origin, the category slot height and each
 * bar's row within its slot. Each bar's far end sits at the running total of its own value and the
 * same-sign values of earlier bar series at that category. The cell is clipped to the bounds, and
 * error-bar anchors are added to the series' error-bar object. After every point,
 * CollectCornerPoints gets the last and current cells so it can draw a connecting line between
 * adjacent bars.
 */
using System;
using System.Collections;
using System.Drawing;


internal partial struct ChartLayoutHelper
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries: series index, point index, clipped RectangleF and
    /// a bool telling which side of the origin the bar extends to. A series not found among the
    /// same-axis bar series yields an empty list.
    /// </summary>
    internal static ArrayList LayoutBars(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle bounds, int categoryCount)
    {
        AxisKind axisKind = series.Visibility();
        PatternKind2 barKind = PatternKind2.Bar;
        SegmentCollection segments = preview.PageListHost();
        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        int groupCount;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
            groupCount = segments.CountByKeyAndMarker(AxisKind.Primary, barKind);
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            groupCount = segments.CountByKeyAndMarker(AxisKind.Secondary, barKind);
        }
        float origin = 0f;
        if (valueAxis.FitToPage())
        {
            // The origin lies at the fraction LeftMargin / (LeftMargin - BottomMargin) of the
            // width; e.g. LeftMargin 100, BottomMargin -50 and width 300 put it 200 px right of
            // bounds.X.
            origin = bounds.X + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
        }
        else
        {
            // Same fraction, measured from the right edge instead, so the value axis runs
            // mirrored.
            origin = bounds.Right - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
        }
        // A category axis with Date orientation is laid out by LayoutSeriesBars using only the
        // origin computed above.
        if (categoryAxis.Orientation() == Orientation2.Date)
        {
            return LayoutSeriesBars(canvas, preview, series, bounds, origin);
        }
        valueAxis.BottomMargin();
        valueAxis.LeftMargin();
        // Overlap and gap width are percentages turned into fractions, e.g. 50 becomes 0.5.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int slotCount = 0;
        // Slot count: when the axis is not between categories and the chart is not printing, bars
        // sit on slot boundaries, so n categories need n-1 slots (5 categories give 4). The count
        // is at least 1 to avoid dividing by zero below.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        double slotHeight = (double)bounds.Height / (double)slotCount;
        IList sameKindSeries = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[1] { barKind });
        // The series' position among same-axis bar series drives both the row offset and how many
        // earlier series feed the running total.
        int seriesPosition = segments.IndexOfFiltered(series, axisKind, new PatternKind2[1] { barKind });
        if (seriesPosition == -1)
        {
            return new ArrayList();
        }
        int seriesIndex = series.SeriesIndex();
        SampleCollection2 points = series.Points();
        // Holds the [cell, pointsRight] pair of the last point that produced a cell, for leader
        // lines.
        ArrayList previous = new ArrayList();
        for (int index = 0; index < points.Count; index++)
        {
            LayoutNode point = points.GetSample(index);
            // Example: slotHeight 60, 3 series, overlap 0, gap 1.0 gives barHeight 60/(3+1) = 15.
            // The gap is 15 and the offsets are 0, 15 and 30, so the rows start 7.5 px into each
            // slot.
            float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesPosition * (barHeight - overlapHeight);
            float top = (float)slotHeight * index + gapHeight / 2f + offset;
            if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting())
            {
                // Shifts the bar up half a slot so that, with n-1 slots, bars centre on slot
                // boundaries.
                top -= (float)(slotHeight / 2d);
            }
            if (categoryAxis.FitToPage())
            {
                top = bounds.Y + top;
            }
            else
            {
                // Measured from the bottom instead; subtracting barHeight keeps top as the
                // rectangle's upper edge.
                top = bounds.Y + bounds.Height - top - barHeight;
            }
            ArrayList current = new ArrayList();
            // A null point adds no cell, but CollectCornerPoints is still called with an empty
            // list, so the last cell carries over.
            if (point != null)
            {
                double value = point.GetWidthValue();
                double total = value;
                // Running total: e.g. earlier values 3, -2, 4 with current 5 give 12, and with
                // current -1 give -3. Zero earlier values join only negative totals.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesPosition; other++)
                    {
                        LayoutNode otherPoint = ((ChartSeries2)sameKindSeries[other]).Points().GetSample(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.GetWidthValue();
                            if (otherValue > 0d)
                            {
                                total += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesPosition; other++)
                    {
                        LayoutNode otherPoint = ((ChartSeries2)sameKindSeries[other]).Points().GetSample(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.GetWidthValue();
                            if (otherValue <= 0d)
                            {
                                total += otherValue;
                            }
                        }
                    }
                }
                // Both lengths are scaled by the same axis span as the origin: barWidth is this
                // bar alone, and left is the distance from the origin to the bar's far end.
                float barWidth = (float)Math.Abs(value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
                float left = (float)Math.Abs(total) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
                bool isZeroWidth = barWidth == 0f;
                ChartSeries4 errorBars = series.FillFormat();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    // Custom takes plus from Items and minus from Values, using 0 past their ends.
                    // Fixed uses Weight both ways. Percentage uses Weight percent of |value|, e.g.
                    // Weight 10 and value 40 give 4.
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            if (errorBars.Items().Count > index)
                            {
                                plus = errorBars.ConvertToDouble(errorBars.Items()[index]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (errorBars.Values().Count > index)
                            {
                                minus = errorBars.ConvertToDouble(errorBars.Values()[index]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case StepKind2.Fixed:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percentage:
                            plus = errorBars.Weight() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    plusLength = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
                    // Moves the anchor from the origin to the bar's far end, on the side that
                    // matches the value's sign and the axis direction.
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            anchor.X += left;
                        }
                        else
                        {
                            anchor.X -= left;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= left;
                        }
                        else
                        {
                            anchor.X += left;
                        }
                    }
                    errorBars.AddPoint(anchor, plusLength, minusLength);
                }
                // Turns the distance into the cell's X. Example with FitToPage and a positive
                // value: origin 200, earlier total 30 px, bar 20 px gives left 50. X = 150, so the
                // cell spans 150 to 170, ending where the earlier bars end.
                if (valueAxis.FitToPage())
                {
                    if (value >= 0d)
                    {
                        left = origin - left;
                    }
                    else
                    {
                        left = origin + left - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = origin + left - barWidth;
                    }
                    else
                    {
                        left = origin - left;
                    }
                }
                // Horizontal clipping; the right edge is trimmed only when it overshoots by more
                // than 1 px.
                RectangleF cell = new RectangleF(left, top, barWidth, barHeight);
                if (cell.X < bounds.X)
                {
                    cell.Width -= bounds.X - cell.X;
                    cell.X = bounds.X;
                }
                if (cell.Right > bounds.Right + 1)
                {
                    cell.Width -= cell.Right - bounds.Right;
                }
                // Only cells that overlap the bounds vertically are kept, trimmed at the top or
                // bottom edge.
                if (cell.Bottom >= bounds.Y && cell.Y <= bounds.Bottom)
                {
                    if (cell.Y < bounds.Y)
                    {
                        cell.Height -= bounds.Y - cell.Y;
                        cell.Y = bounds.Y;
                    }
                    else if (cell.Bottom > bounds.Bottom)
                    {
                        cell.Height -= cell.Bottom - bounds.Bottom;
                    }
                    // Keeps a clipped bar only if about a third of its height remains; e.g.
                    // barHeight 16 needs a height of at least 4.
                    if (cell.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZeroWidth)
                        {
                            FitCellBounds(canvas, point, cell, origin, valueAxis);
                        }
                        object[] entry = new object[4];
                        bool pointsRight;
                        // A cell centred left of the origin points left. Otherwise a nonzero value
                        // points right, and a zero value follows the inverse of FitToPage.
                        if (cell.X + cell.Width / 2f < origin)
                        {
                            pointsRight = false;
                        }
                        else if (value != 0d)
                        {
                            pointsRight = true;
                        }
                        else
                        {
                            pointsRight = !valueAxis.FitToPage();
                        }
                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = cell;
                        entry[3] = pointsRight;
                        // Zero-width bars are left out of the result but can still anchor leader
                        // lines.
                        if (!isZeroWidth)
                        {
                            result.Add(entry);
                        }
                        if (series.ShowLeaderLines())
                        {
                            current.Add(cell);
                            current.Add(pointsRight);
                        }
                    }
                }
            }
            CollectCornerPoints(canvas, series, ref previous, current);
        }
        return result;
    }

    /// <summary>
    /// Draws a line between the previous and current bar cells when both exist and leader lines are
    /// on. The list is passed by ref so the caller's last cell can be replaced.
    /// </summary>
    private static void CollectCornerPoints(Canvas canvas, ChartSeries2 series, ref ArrayList previous, ArrayList current)
    {
        if (previous.Count > 0 && current.Count > 0 && series.ShowLeaderLines())
        {
            RectangleF rectangleF = (RectangleF)previous[0];
            bool flag = (bool)previous[1];
            RectangleF rectangleF2 = (RectangleF)current[0];
            bool flag2 = (bool)current[1];
            PointF pt;
            PointF fpo;
            // If the previous cell is higher (smaller Y), the line runs from its bottom edge to
            // the current cell's top edge, otherwise from top to bottom. Each end sits on the
            // right corner when its flag is true and the left corner when false.
            if (rectangleF.Y < rectangleF2.Y)
            {
                if (flag)
                {
                    pt = new PointF(rectangleF.Right, rectangleF.Bottom);
                }
                else
                {
                    pt = new PointF(rectangleF.Left, rectangleF.Bottom);
                }
                if (flag2)
                {
                    fpo = new PointF(rectangleF2.Right, rectangleF2.Top);
                }
                else
                {
                    fpo = new PointF(rectangleF2.Left, rectangleF2.Top);
                }
            }
            else
            {
                if (flag)
                {
                    pt = new PointF(rectangleF.Right, rectangleF.Top);
                }
                else
                {
                    pt = new PointF(rectangleF.Left, rectangleF.Top);
                }
                if (flag2)
                {
                    fpo = new PointF(rectangleF2.Right, rectangleF2.Bottom);
                }
                else
                {
                    fpo = new PointF(rectangleF2.Left, rectangleF2.Bottom);
                }
            }
            series.SurfaceFormat().DrawLine(pt, fpo);
        }
        // The last cell is replaced only when the current point produced one, so lines bridge
        // points that were null, clipped away or dropped.
        if (current.Count > 0)
        {
            previous = current;
        }
    }
}
