/*
 * Maps the data points of one chart series into pixel positions inside a plotting rectangle, draws
 * the series' lines, drop lines and error bars, and returns one info record per plotted point.
 * BuildLayoutSegments picks the category and value axes from the series' axis kind and hands
 * vertical category axes to BuildLabelRuns. Otherwise it makes two passes. The first pass gathers
 * a point list per series, keeping nulls for blanks so that index p means the same category in
 * each list. The second pass reads those lists category by category to draw high-low lines and
 * up/down bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Finds the bounding box of arr and takes the digit count of its wider span. If that count
    /// exceeds 4, it shrinks tickLength by a power of ten before DrawLines uses it.
    /// </summary>
    private static void StrokeClippedPolyline(Canvas context, Pen pen, PointF[] arr, float tickLength)
    {
        float xmin = 0, xmax = 0, ymin = 0, ymax = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            // The first point seeds all four bounds. With an empty array the bounds all stay 0.
            if (i == 0)
            {
                xmin = xmax = arr[i].X;
                ymin = ymax = arr[i].Y;
                continue;
            }

            if (arr[i].X < xmin)
                xmin = arr[i].X;

            if (arr[i].X > xmax)
                xmax = arr[i].X;

            if (arr[i].Y < ymin)
                ymin = arr[i].Y;

            if (arr[i].Y > ymax)
                ymax = arr[i].Y;
        }
        int wdx = GeometryHelper2.GetDigitCount(xmax - xmin);
        int wdy = GeometryHelper2.GetDigitCount(ymax - ymin);
        int digits = wdx > wdy ? wdx : wdy;

        // For example, if GetDigitCount reports 6, tickLength is multiplied by 10^(4-6) = 0.01.
        if (digits > 4)
            tickLength *= (float)System.Math.Pow(10, 4 - digits);

        context.DrawLines(pen, arr, tickLength);
    }

    static PointF[] ToPointArray(IList points, int first, int last)
    {
        // Both first and last are inclusive, so first=2, last=4 yields three elements. Each
        // element is unboxed, so a null or non-PointF entry throws.
        PointF[] data = new PointF[last - first + 1];
        for (int i = first; i <= last; i++)
        {
            data[i - first] = (PointF)points[i];
        }
        return data;
    }

    private static bool IsPointInsideRectangle(PointF point, Rectangle rect)
    {
        RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        return IsPointInsideRectangleF(point, rectF);
    }

    private static bool IsPointInsideRectangleF(PointF point, RectangleF rect)
    {
        if (point.X < rect.X || point.X > rect.Right)
            return true;

        if (point.Y < rect.Y || point.Y > rect.Bottom)
            return true;

        return false;
    }

    /// <summary>
    /// The result holds an object[4] of {series index, point index, PointF location, category axis}
    /// for each non-blank point of this series only. The parameter y is the baseline pixel row, and
    /// baseValue is the data value that sits on it.
    /// </summary>
    internal static ArrayList BuildLayoutSegments(Canvas context, DataSeries2 series, Rectangle rect, float y, double baseValue, int pointCount)
    {
        PageRenderer2 renderer = series.GetRenderer();
        TokenKind5[] kinds = new TokenKind5[2];
        kinds[0] = TokenKind5.Line;
        kinds[1] = TokenKind5.LineMarkers;
        AxisKind axisKind = series.GetAxisKind();

        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = renderer.LeftMargin();
            valueAxis = renderer.TopMargin();
        }
        else
        {
            categoryAxis = renderer.RightMargin();
            valueAxis = renderer.BottomMargin();
        }

        // Vertical category axes take a separate path, with baseValue narrowed to float.
        if (categoryAxis.GetOrientation() == Orientation2.Vertical)
            return BuildLabelRuns(context, series, rect, y, (float)baseValue);

        SegmentCollection collection = renderer.Sheets();
        // GapWidth is a percentage, so 150 becomes 1.5; the up/down bar width below uses it.
        float gapWidth = series.GapWidth() / 100f;

        // On a log scale, the max, min and base values are all converted, so offsets below are
        // measured in one space.
        double maxValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.MaxValue()) : valueAxis.MaxValue();
        double minValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.MinValue()) : valueAxis.MinValue();
        if (valueAxis.IsLogScale())
            baseValue = valueAxis.ToLogValue(baseValue);

        bool hasDropLines = series.HasDropLines();
        CanvasSurface dropLines = series.DropLines();
        CanvasSurface highLowLines = series.HighLowLines();
        CellEditor upBars = series.UpBars();
        CellEditor downBars = series.DownBars();
        ArrayList result = new ArrayList();

        int categoryCount;
        int maxCount = pointCount;
        if (categoryAxis.HasFixedMax)
            maxCount = (int)categoryAxis.MaxValue();

        // Crossing between categories centres each point in its own slot, so N points need N
        // slots. Otherwise points sit on slot edges and N points span N-1 intervals. That count is
        // forced to 1 for a single point, which keeps the division below finite.
        if (categoryAxis.IsCrossBetween() || renderer.IsLayoutDirty())
        {
            categoryCount = maxCount;
        }
        else
        {
            categoryCount = maxCount - 1;
            if (categoryCount == 0)
                categoryCount = 1;
        }

        // For example, width 400 with 5 points gives 80 per slot when crossing between and 100
        // otherwise.
        double categoryWidth = (double)rect.Width / categoryCount;
        ArrayList allPoints = new ArrayList();
        ArrayList ownPoints = new ArrayList();
        IList seriesList = collection.GetSeries(axisKind, kinds);

        // When the renderer reports IsDrawn, only this series is processed. Otherwise another
        // series is included only when this one has up/down bars or high-low lines, since those
        // need every series' values.
        for (int seriesPos = 0; seriesPos < seriesList.Count; seriesPos++)
        {
            DataSeries2 current = (DataSeries2)seriesList[seriesPos];
            if (renderer.IsDrawn() && !current.Equals(series))
                continue;
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
                continue;

            collection.PrepareSeries(current, axisKind, kinds);
            int seriesIndex = current.GetIndex();
            ArrayList points = new ArrayList();
            PointCollection dataPoints = current.GetPoints();

            for (int p = 0; p < pointCount; p++)
            {
                DataPoint point = dataPoints.GetPoint(p);
                if (point == null || point.IsBlank())
                {
                    // A null placeholder keeps later indexes aligned with p across series, which
                    // the second pass relies on.
                    points.Add(null);
                    if (current.Equals(series))
                        ownPoints.Add(null);
                    continue;
                }

                // Traced with the 80-pixel slot above: point 2 gets 80*2+1 = 161, then +40 when
                // centred, giving 201 from the left edge, or from the right edge when reversed.
                double px = (float)categoryWidth * p + 1f;
                if (categoryAxis.IsCrossBetween() || renderer.IsLayoutDirty())
                    px += (float)(categoryWidth / 2d);

                if (categoryAxis.IsReversed())
                    px = rect.X + rect.Width - px;
                else
                    px = rect.X + px;

                double py = y;
                double value = point.GetValue();
                // The pixel distance from the baseline is scaled by the value range. With min 0,
                // max 100, height 200, base 0 and value 25, the offset is 50, so py = y-50 on a
                // normal axis.
                double offset = (value - baseValue) / (maxValue - minValue) * rect.Height;

                DrawingSurface errorBars = series.GetErrorBars();
                // Error bars apply only to this series. Custom reads the per-index plus and minus
                // items, using 0 when an index is missing. Fixed uses Scale for both sides.
                // Percentage takes Scale percent of |value|, so scale 10 with value -40 gives 4.
                // Any other tool value leaves both sides at 0.
                if (errorBars != null && current.Equals(series) && errorBars.Mode() != LabelPosition3.None)
                {
                    PointF center = new PointF((float)px, y);
                    double plus = 0d;
                    double minus = 0d;

                    switch (errorBars.Tool())
                    {
                        case LabelPosition.Custom:
                            plus = errorBars.Items().Count > p ? errorBars.ConvertToDouble(errorBars.Items()[p]) : 0d;
                            minus = errorBars.MinusItems().Count > p ? errorBars.ConvertToDouble(errorBars.MinusItems()[p]) : 0d;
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

                    float plusHeight = (float)plus / (float)(maxValue - minValue) * rect.Height;
                    float minusHeight = (float)minus / (float)(maxValue - minValue) * rect.Height;

                    // The centre moves by the same offset as py below, so the bar stays anchored
                    // at the plotted point.
                    if (valueAxis.IsReversed())
                        center.Y += (float)offset;
                    else
                        center.Y -= (float)offset;

                    errorBars.AddShape(center, plusHeight, minusHeight);
                }

                if (valueAxis.IsReversed())
                    py += offset;
                else
                    py -= offset;

                PointF location = new PointF((float)px, (float)py);
                points.Add(location);

                // Other series' points only feed the second pass. Drop lines and result records
                // are produced for this series alone.
                if (!current.Equals(series))
                    continue;

                if (hasDropLines)
                    dropLines.DrawLine((float)px, (float)py, (float)px, y);

                ownPoints.Add(location);
                object[] info = new object[4];
                info[0] = seriesIndex;
                info[1] = p;
                info[2] = location;
                info[3] = categoryAxis;
                result.Add(info);
            }

            // The count includes null placeholders, so a series with only one non-blank point
            // still reaches RenderPaths when pointCount exceeds 1.
            if (current.Equals(series) && points.Count > 1)
                RenderPaths(context, series, points, rect);

            // The order of allPoints follows seriesList, and the first/last test below depends on
            // that order.
            allPoints.Add(points);
        }

        if (!renderer.IsDrawn())
        {
            for (int p = 0; p < pointCount; p++)
            {
                bool hasHigh = false;
                bool hasLow = false;
                float high = 0f;
                float low = 0f;
                float lineX = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float first = 0f;
                float last = 0f;

                for (int seriesPos = 0; seriesPos < allPoints.Count; seriesPos++)
                {
                    ArrayList points = (ArrayList)allPoints[seriesPos];
                    if (points.Count <= p || points[p] == null)
                        continue;

                    PointF location = (PointF)points[p];
                    lineX = location.X;

                    // Here "high" holds the largest pixel Y and "low" the smallest, and low is set
                    // only once two non-null points exist. For Ys 120, 80 and 150: high=120, then
                    // low=80, then high=150, giving a line from 150 to 80.
                    if (!hasHigh)
                    {
                        high = location.Y;
                        hasHigh = true;
                    }
                    else if (!hasLow)
                    {
                        if (high < location.Y)
                        {
                            low = high;
                            high = location.Y;
                        }
                        else
                        {
                            low = location.Y;
                        }
                        hasLow = true;
                    }
                    else
                    {
                        if (high < location.Y)
                            high = location.Y;
                        if (low > location.Y)
                            low = location.Y;
                    }

                    // "first" comes only from list position 0 and "last" only from the final
                    // position. A blank at p in either one, or a single series (where position 0
                    // is also the last), gives no bar.
                    if (seriesPos == 0)
                    {
                        first = location.Y;
                        hasFirst = true;
                    }
                    else if (seriesPos == allPoints.Count - 1)
                    {
                        last = location.Y;
                        hasLast = true;
                    }
                }

                if (series.HasHighLowLines() && hasHigh && hasLow)
                    highLowLines.DrawLine(lineX, high, lineX, low);

                if (series.HasUpDownBars() && hasFirst && hasLast)
                {
                    // For example, a slot of 80 with gap 1.5 gives 80/2.5 = 32 pixels, truncated
                    // to an int. The bar is centred on lineX, the X of the last non-null point
                    // seen.
                    int barWidth = (int)(categoryWidth / (1f + gapWidth));
                    RectangleF bar = new RectangleF();
                    // When the first series' Y is at or above the last series' Y in pixels, the
                    // rectangle spans first to last and uses downBars. Otherwise it spans last to
                    // first and uses upBars.
                    if (first <= last)
                    {
                        bar.Width = barWidth;
                        bar.Height = last - first;
                        bar.X = lineX - bar.Width / 2f;
                        bar.Y = first;
                        DrawBar(context, downBars, bar);
                    }
                    else
                    {
                        bar.Width = barWidth;
                        bar.Height = first - last;
                        bar.X = lineX - bar.Width / 2f;
                        bar.Y = last;
                        DrawBar(context, upBars, bar);
                    }
                }
            }

            // ownPoints still contains nulls for blank points at their category positions.
            PlotLayout2.ClipPoints(context, series, ownPoints, rect);
        }

        return result;
    }
}
