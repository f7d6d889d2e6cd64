/*
 * Lays out chart columns on a canvas from the renderer's series, axes and plot area. PlaceSlices
 * and LayoutLabels stack each category's points as percentages of that category's total, for
 * evenly spaced categories and for date categories. PlaceSlices hands date axes to LayoutLabels.
 * Both collect a column's segments into a sorted list, draw them through ApplyPlacement with a
 * scale value that restarts at 1 for every column, and then draw that column's labels.
 * LayoutOuterLabels instead draws one bar per point, measured from baseValue, in a series and
 * category order chosen by renderer.Padding(), and draws each label straight after its bar.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Draws percentage-stacked segments for every category, one column per category, unless the
    /// category axis is a date axis.
    /// </summary>
    internal static void PlaceSlices(Canvas context, PageRenderer2 renderer, double baseValue, int categoryCount)
    {
        SegmentCollection collection = renderer.Sheets();
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();
        float zeroLine = 0f;

        // zeroLine is the pixel row for value 0: the distance above the plot bottom is the share
        // of the axis range below zero. For example, min -20, max 80, height 200 and bottom 300
        // give 20/100*200 = 40, so zeroLine is 260.
        if (!renderer.TopMargin().IsReversed())
        {
            zeroLine = renderer.HeaderStyle().GetBottom() - (float)Math.Abs(valueAxis.MinValue() / (float)(valueAxis.MaxValue() - valueAxis.MinValue())) * renderer.HeaderStyle().GetHeight();
        }
        else
        {
            // On a reversed value axis the maximum takes the place of the minimum in the same
            // formula.
            zeroLine = renderer.HeaderStyle().GetBottom() - (float)Math.Abs(valueAxis.MaxValue() / (float)(valueAxis.MaxValue() - valueAxis.MinValue())) * renderer.HeaderStyle().GetHeight();
        }

        // Date axes place columns by date offset rather than by index, so the whole layout moves
        // to LayoutLabels. categoryCount is not passed on.
        if (categoryAxis.Orientation() == Orientation2.Date)
        {
            LayoutLabels(context, renderer, zeroLine, baseValue);
            return;
        }

        ArrayList labels = new ArrayList();
        // entrywidth is each category's slot width; bandwidth is the drawn column width that
        // GetWidth returns for this count.
        float entrywidth = renderer.HeaderStyle().GetWidth() / categoryCount;
        float bandwidth = renderer.HeaderStyle().GetWidth(false, categoryCount, 1);
        float depth = renderer.HeaderStyle().GetDepth();
        // The gap is renderer.PageWidth() taken as a percentage of bandwidth, and half of it
        // indents the column inside its slot.
        float gap = bandwidth * renderer.PageWidth() / 100f;

        // loop thru each category
        for (int dt = 0; dt < categoryCount; dt++)
        {
            int column = dt;
            // Reversing the column index changes only the order of visiting and drawing, because x
            // is computed from column; each category keeps its own position.
            if (renderer.Padding() > 180)
            {
                column = categoryCount - 1 - dt;
            }

            float x = renderer.HeaderStyle().GetLeft() + entrywidth * column + gap / 2f;
            ArrayList placements = new ArrayList();
            IList serieslist = collection.GetSeriesList();

            // loop thru each series
            for (int ser = 0; ser < serieslist.Count; ser++)
            {
                DataSeries2 series = (DataSeries2)serieslist[ser];
                int seriesIndex = series.Index();
                PointCollection points = series.Points();
                // A reversed category axis reads the points from the other end while the column
                // position stays the same.
                int pointIndex = column;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - column;
                }

                DataPoint point = points.GetPoint(pointIndex);
                // Null or blank points, and categories whose total across all series is zero, get
                // neither a segment nor a label; skipping a zero total also avoids dividing by it
                // below.
                if (point == null || point.IsBlank())
                {
                    continue;
                }

                double total = GeometryHelper2.SumAt(serieslist, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double start = point.Value();
                double end;
                // GetStackRange rewrites start and supplies end for this series' slice of the
                // stack; when it returns false the series is left out of this column.
                if (!GeometryHelper2.GetStackRange(ref start, out end, serieslist, ser, pointIndex, valueAxis, total))
                {
                    continue;
                }

                // Values become pixels as a percent of the category total over the axis range. For
                // example, start 30, total 120, range 0 to 100 and height 200 give 30*100/120 =
                // 25, then 25/100*200 = 50 pixels.
                float height = (float)start * 100f / (float)total / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().GetHeight();
                float top = (float)end * 100f / (float)total / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().GetHeight();
                float y;
                // With a normal axis, y moves upward from zeroLine and height is negated; with a
                // reversed axis, y moves downward and height stays positive.
                if (!valueAxis.IsReversed())
                {
                    y = zeroLine - (top - height);
                    height = -height;
                }
                else
                {
                    y = zeroLine + (top - height);
                }

                // Placements are kept ordered through InsertSorted keyed on start, so
                // ApplyPlacement sees the segments in that order instead of series order.
                InsertSorted(start, new object[] { point, x, y, height, end }, placements, valueAxis);
                PointF labelPoint = ComputeLabelPoint(renderer, x, bandwidth, depth, y, height);
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            } // end each series

            // scale begins at 1 for every column and is passed by reference, so ApplyPlacement can
            // carry a value from one segment to the next within the column.
            double scale = 1d;
            for (int i = 0; i < placements.Count; i++)
            {
                object[] item = (object[])placements[i];
                DataPoint placed = (DataPoint)item[0];
                ApplyPlacement(context, placed, renderer, (float)item[1], bandwidth, depth, (float)item[2], (float)item[3], (double)item[4], ref scale);
            }

            // Labels are drawn after all of the column's segments, so they sit on top, and the
            // list is emptied so each column draws only its own labels.
            placements.Clear();
            DrawLabels(context, renderer, labels);
            labels.Clear();
        } // end each category
    }

    /// <summary>
    /// Date-axis form of PlaceSlices: x comes from each category's date offset from the axis
    /// minimum rather than from its index.
    /// </summary>
    private static void LayoutLabels(Canvas context, PageRenderer2 renderer, float zeroLine, double baseValue)
    {
        SegmentCollection collection = renderer.Sheets();
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();
        ArrayList labels = new ArrayList();
        int maxValue = (int)categoryAxis.MaxValue();
        int minValue = (int)categoryAxis.MinValue();
        ScaleInfo dateScale = categoryAxis.DateScale();
        // The axis is divided into the unit count between its max and min plus one, so both end
        // units get a slot.
        int unitCount = AxisGridPainter.CountMonthsBetween(dateScale, maxValue, minValue, renderer.IsPrintable()) + 1;
        float entrywidth = renderer.HeaderStyle().GetWidth() / unitCount;
        float bandwidth = renderer.HeaderStyle().GetWidth(false, unitCount, 1);
        float depth = renderer.HeaderStyle().GetDepth();
        float gap = bandwidth * renderer.PageWidth() / 100f;
        // dates holds the category nodes, and each one must parse as an int; a value that does not
        // parse throws FormatException.
        ArrayList dates = LayoutSolver.CollectNodes(renderer.Sheets().GetCategories(), renderer.IsPrintable());
        int dateCount = dates.Count;

        // loop thru each date
        for (int dt = 0; dt < dateCount; dt++)
        {
            int column = dt;
            if (renderer.Padding() > 180)
            {
                column = dateCount - 1 - dt;
            }

            int date = int.Parse(dates[column].ToString());
            // Each date is truncated to its scale unit before its offset is measured. For example,
            // an offset of 3 with entrywidth 40 shifts x by 120 pixels.
            date = AxisGridPainter.TruncateDate(dateScale, date, renderer.IsPrintable());
            int offset = AxisGridPainter.CountMonthsBetween(dateScale, date, (int)categoryAxis.MinValue(), renderer.IsPrintable());
            float shift = (float)(entrywidth * offset);
            float x = renderer.HeaderStyle().GetLeft() + gap / 2f + shift;
            ArrayList placements = new ArrayList();
            IList serieslist = collection.GetSeriesList();

            // loop thru each series
            for (int ser = 0; ser < serieslist.Count; ser++)
            {
                DataSeries2 series = (DataSeries2)serieslist[ser];
                int seriesIndex = series.Index();
                PointCollection points = series.Points();
                int pointIndex = column;
                if (categoryAxis.IsReversed())
                {
                    // Here the reversed point index counts from dateCount, the number of dates,
                    // rather than from the unit count.
                    pointIndex = dateCount - 1 - column;
                }

                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }

                double total = GeometryHelper2.SumAt(serieslist, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double start = point.Value();
                double end;
                if (!GeometryHelper2.GetStackRange(ref start, out end, serieslist, ser, pointIndex, valueAxis, total))
                {
                    continue;
                }

                // Same percentage-of-total scaling as PlaceSlices, measured from the zeroLine
                // supplied by the caller.
                float height = (float)start * 100f / (float)total / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().GetHeight();
                float top = (float)end * 100f / (float)total / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().GetHeight();
                float y;
                if (!valueAxis.IsReversed())
                {
                    y = zeroLine - (top - height);
                    height = -height;
                }
                else
                {
                    y = zeroLine + (top - height);
                }

                InsertSorted(start, new object[] { point, x, y, height, end }, placements, valueAxis);
                PointF labelPoint = ComputeLabelPoint(renderer, x, bandwidth, depth, y, height);
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            } // end each series

            double scale = 1d;
            for (int i = 0; i < placements.Count; i++)
            {
                object[] item = (object[])placements[i];
                DataPoint placed = (DataPoint)item[0];
                ApplyPlacement(context, placed, renderer, (float)item[1], bandwidth, depth, (float)item[2], (float)item[3], (double)item[4], ref scale);
            }

            placements.Clear();
            DrawLabels(context, renderer, labels);
            labels.Clear();
        } // end each date
    }

    /// <summary>
    /// Draws ordinary bars for each point, measured from baseValue against the zeroLine supplied by
    /// the caller, with each label drawn immediately after its bar.
    /// </summary>
    internal static void LayoutOuterLabels(Canvas context, PageRenderer2 renderer, float zeroLine, double baseValue, int categoryCount)
    {
        SegmentCollection collection = renderer.Sheets();
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();

        if (categoryAxis.Orientation() == Orientation2.Date)
        {
            // Date category axes are handed to PlaceLabels with the same zeroLine and baseValue.
            PlaceLabels(context, renderer, zeroLine, baseValue);
            return;
        }

        float widthRatio = renderer.CellWidth() / 100f;
        float heightRatio = renderer.CellHeight() / 100f;
        float gapRatio = renderer.PageWidth() / 100f;
        ArrayList labels = new ArrayList();
        float entrywidth = renderer.HeaderStyle().GetWidth() / categoryCount;
        // barwidth plus gap always fills entrywidth. For example, entrywidth 60 and PageWidth 50
        // give gapRatio 0.5, barwidth 40 and gap 20.
        float barwidth = entrywidth / (1f + gapRatio);
        float gap = barwidth * gapRatio;
        // Bar depth is a CellWidth percentage of the slot, shrunk by 1 plus the CellHeight
        // percentage.
        float bardepth = entrywidth * widthRatio / (1f + heightRatio);
        IList serieslist = collection.GetSeriesList();

        // renderer.Padding() selects the nesting: [0,90) and [180,270) loop series outside
        // categories, and [90,180) and [270,360) loop categories outside series. Any other value
        // draws nothing.
        if ((renderer.Padding() >= 0 && renderer.Padding() < 90) || (renderer.Padding() >= 180 && renderer.Padding() < 270))
        {
            // loop thru each series
            for (int ser = 0; ser < serieslist.Count; ser++)
            {
                // The default order runs from the last series to the first. The [180,270) range
                // undoes that, and a reversed CenterMargin flips it again, so two flips cancel.
                int seriesPos = serieslist.Count - 1 - ser;
                if (renderer.Padding() >= 180 && renderer.Padding() < 270)
                {
                    seriesPos = serieslist.Count - 1 - seriesPos;
                }
                if (renderer.CenterMargin().IsReversed())
                {
                    seriesPos = serieslist.Count - 1 - seriesPos;
                }

                DataSeries2 series = (DataSeries2)serieslist[seriesPos];
                int seriesIndex = series.Index();
                PointCollection points = series.Points();

                // loop thru each category
                for (int dt = 0; dt < categoryCount; dt++)
                {
                    int column = dt;
                    if (renderer.Padding() >= 180 && renderer.Padding() < 270)
                    {
                        // In [180,270) categories are visited right to left; x still follows
                        // column, so only the drawing order changes.
                        column = categoryCount - 1 - column;
                    }

                    float x = entrywidth * column + gap / 2f;
                    x = renderer.HeaderStyle().GetLeft() + x;
                    int pointIndex = column;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - column;
                    }

                    DataPoint point = points.GetPoint(pointIndex);
                    if (point == null || point.IsBlank())
                    {
                        continue;
                    }

                    // The value passes through the axis transform before it is measured against
                    // baseValue, and the difference is scaled by the axis range to the plot
                    // height.
                    double value = valueAxis.TransformValue(point.Value());
                    float height = (float)GeometryHelper2.Difference(baseValue, value) / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    // PlotSeries and ComputeLabelAnchor receive a 1-based series index and the
                    // series count.
                    PlotSeries(context, point, renderer, zeroLine, height, x, barwidth, bardepth, seriesIndex + 1, serieslist.Count);
                    // isNegative is tested on the final pixel height, after any flip for a
                    // reversed axis.
                    bool isNegative = GeometryHelper2.Difference((double)height, 0d) < 0d;
                    PointF anchor = ComputeLabelAnchor(renderer, zeroLine, height, x, barwidth, bardepth, seriesIndex + 1, serieslist.Count, isNegative);
                    // The list is emptied before each add, so every label is drawn alone, right
                    // after its own bar.
                    labels.Clear();
                    labels.Add(new object[] { seriesIndex, pointIndex, anchor, isNegative });
                    DrawLabels(context, renderer, labels);
                } // end each category
            } // end each series
        }
        else if ((renderer.Padding() >= 90 && renderer.Padding() < 180) || (renderer.Padding() >= 270 && renderer.Padding() < 360))
        {
            // loop thru each category
            for (int dt = 0; dt < categoryCount; dt++)
            {
                int column = dt;
                if (renderer.Padding() >= 270 && renderer.Padding() < 360)
                {
                    column = categoryCount - 1 - column;
                }

                // loop thru each series
                for (int ser = 0; ser < serieslist.Count; ser++)
                {
                    // In this nesting series run first to last by default; [270,360) reverses them
                    // along with the categories, and a reversed CenterMargin flips them once more.
                    int seriesPos = ser;
                    if (renderer.Padding() >= 270 && renderer.Padding() < 360)
                    {
                        seriesPos = serieslist.Count - 1 - seriesPos;
                    }
                    if (renderer.CenterMargin().IsReversed())
                    {
                        seriesPos = serieslist.Count - 1 - seriesPos;
                    }

                    DataSeries2 series = (DataSeries2)serieslist[seriesPos];
                    int seriesIndex = series.Index();
                    float x = entrywidth * column + gap / 2f;
                    x = renderer.HeaderStyle().GetLeft() + x;
                    PointCollection points = series.Points();
                    int pointIndex = column;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - column;
                    }

                    DataPoint point = points.GetPoint(pointIndex);
                    if (point == null || point.IsBlank())
                    {
                        continue;
                    }

                    double value = valueAxis.TransformValue(point.Value());
                    // Same height rule as the series-first branch: the transformed value minus
                    // baseValue over the axis range, negated on a reversed value axis.
                    float height = (float)GeometryHelper2.Difference(baseValue, value) / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * renderer.HeaderStyle().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    PlotSeries(context, point, renderer, zeroLine, height, x, barwidth, bardepth, seriesIndex + 1, serieslist.Count);
                    bool isNegative = GeometryHelper2.Difference((double)height, 0d) < 0d;
                    PointF anchor = ComputeLabelAnchor(renderer, zeroLine, height, x, barwidth, bardepth, seriesIndex + 1, serieslist.Count, isNegative);
                    labels.Clear();
                    labels.Add(new object[] { seriesIndex, pointIndex, anchor, isNegative });
                    DrawLabels(context, renderer, labels);
                } // end each series
            } // end each category
        }
    }
}
