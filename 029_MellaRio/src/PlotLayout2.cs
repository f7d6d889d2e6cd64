/*
 * Turns the data points of one series into pixel positions inside a plot rectangle, attaches X and
 * Y error bar shapes to them, and collects the points that should get data labels. CollectSegments
 * picks the primary or secondary pair of scales and maps each point. It then passes the full
 * position list to ClipPoints to place markers, and to ChartLayout3.RenderPaths to draw the path
 * when the list has more than one entry. The list holds a null for every skipped point, so its
 * indexes match the series' point indexes, which ClipPoints relies on.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

/// <summary>
/// Lays out the points of a chart series inside the plot area
/// </summary>
internal struct PlotLayout2
{

	#region helper methods

    /// <summary>
    /// Returns one object[] per labelled point, holding the series index, the point index, the
    /// pixel location and the x scale. crossValue is the y value drawn at baseY, and vertical
    /// offsets are measured from it. On a category axis, count is replaced by the axis maximum.
    /// </summary>
    internal static ArrayList CollectSegments(Canvas rc, DataSeries2 series, Rectangle vRectangle, float baseY, double crossValue, int count)
    {
        PageRenderer2 chart = series.Owner();
        AxisKind axisKind = series.AxisGroup();
        AxisScale3 xScale, yScale;

        // Primary series are measured against the LeftMargin/TopMargin scales, and all other
        // series against RightMargin/BottomMargin.
        if (axisKind == AxisKind.Primary)
        {
            xScale = chart.LeftMargin();
            yScale = chart.TopMargin();
        }
        else
        {
            xScale = chart.RightMargin();
            yScale = chart.BottomMargin();
        }

        // On logarithmic scales the bounds and the cross value are moved into transformed space,
        // so the linear mapping below works on them.
        double minY = yScale.IsLogarithmic() ? yScale.Transform(yScale.Minimum()) : yScale.Minimum();
        double maxY = yScale.IsLogarithmic() ? yScale.Transform(yScale.Maximum()) : yScale.Maximum();
        crossValue = yScale.IsLogarithmic() ? yScale.Transform(crossValue) : crossValue;
        double minX = xScale.IsLogarithmic() ? xScale.Transform(xScale.Minimum()) : xScale.Minimum();
        double maxX = xScale.IsLogarithmic() ? xScale.Transform(xScale.Maximum()) : xScale.Maximum();

        series.InitIterators();
        series.InitValueIterator();
        series.InitCategoryIterator();
        series.InitBorderLineIterator();
        series.InitDataFormatIterator();

        ArrayList result = new ArrayList();
        // Pixels per x unit: a width of 400 over the range 0..4 gives 100.
        double length = vRectangle.Width / (maxX - minX);
        int len = count;

        if (xScale.IsCategory)
        {
            len = (int)xScale.Maximum();
            // Between categories, one extra slot is reserved so each point sits in the middle of
            // its slot. A width of 400 over 0..4 gives 80 per slot, so X=1 lands at 80+40=120
            // pixels from the left.
            if (xScale.IsBetweenCategories())
                length = vRectangle.Width / (maxX - minX + 1d);
        }

        ArrayList points = new ArrayList();
        PointCollection dataPoints = series.Points();

        for (int i = 0; i < len; i++)
        {
            DataPoint dataPoint = dataPoints.Get(i);
            // The null placeholder keeps later entries aligned with the point indexes. Skipped
            // points get no error bars and no label.
            if (dataPoint == null || dataPoint.IsEmpty() || dataPoint.IsHidden())
            {
                points.Add(null);
                continue;
            }

            double posX = (float)length * (dataPoint.X() - minX);
            if (xScale.IsBetweenCategories())
                posX += (float)length / 2f;

            // A reversed axis measures from the right edge. With X at 10, the 120 above becomes
            // 10+400-120=290.
            if (!xScale.IsReversed())
                posX = vRectangle.X + posX;
            else
                posX = vRectangle.X + vRectangle.Width - posX;

            double posY = baseY;
            // Signed pixel distance from baseY. A height of 200, a y range of 0..100, a cross
            // value of 0 and Y=25 give 50, so the point is drawn 50 pixels above baseY unless the
            // y axis is reversed.
            double offset = (dataPoint.Y() - crossValue) / (maxY - minY) * vRectangle.Height;
            DrawingSurface xErrorBar = series.XErrorBar();
            PointF origin = new PointF((float)posX, baseY);
            double plus = 0d, minus = 0d;
            float plusLength = 0f, minusLength = 0f;

            // Custom takes the i-th plus and minus entries, using 0 where a list is too short.
            // FixedValue uses Scale for both sides. Percentage uses Scale percent of |X|, so Scale
            // 10 at X=-30 gives 3 each way. The amounts are then converted to pixels with the x
            // axis factor.
            if (xErrorBar != null)
            {
                switch (xErrorBar.Tool())
                {
                    case LabelPosition.Custom:
                        plus = xErrorBar.Items().Count > i ? xErrorBar.ConvertToDouble(xErrorBar.Items()[i]) : 0d;
                        minus = xErrorBar.MinusItems().Count > i ? xErrorBar.ConvertToDouble(xErrorBar.MinusItems()[i]) : 0d;
                        break;
                    case LabelPosition.FixedValue:
                        plus = xErrorBar.Scale();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = xErrorBar.Scale() * Math.Abs(dataPoint.X()) / 100d;
                        minus = plus;
                        break;
                }

                plusLength = (float)(plus / (maxX - minX) * vRectangle.Width);
                minusLength = (float)(minus / (maxX - minX) * vRectangle.Width);
            }

            // Origin gets the same shift as posY below, so both error bars are anchored at the
            // drawn point.
            if (yScale.IsReversed())
                origin.Y += (float)offset;
            else
                origin.Y -= (float)offset;

            if (xErrorBar != null)
                xErrorBar.AddShape(origin, plusLength, minusLength);

            // Resetting these keeps the Y bar from inheriting the X bar's amounts. The Y amounts
            // are scaled by the plot height.
            DrawingSurface yErrorBar = series.YErrorBar();
            plus = 0d;
            minus = 0d;
            plusLength = 0f;
            minusLength = 0f;

            if (yErrorBar != null)
            {
                switch (yErrorBar.Tool())
                {
                    case LabelPosition.Custom:
                        plus = yErrorBar.Items().Count > i ? yErrorBar.ConvertToDouble(yErrorBar.Items()[i]) : 0d;
                        minus = yErrorBar.MinusItems().Count > i ? yErrorBar.ConvertToDouble(yErrorBar.MinusItems()[i]) : 0d;
                        break;
                    case LabelPosition.FixedValue:
                        plus = yErrorBar.Scale();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = yErrorBar.Scale() * Math.Abs(dataPoint.Y()) / 100d;
                        minus = plus;
                        break;
                }

                plusLength = (float)plus / (float)(maxY - minY) * vRectangle.Height;
                minusLength = (float)minus / (float)(maxY - minY) * vRectangle.Height;
                yErrorBar.AddShape(origin, plusLength, minusLength);
            }

            if (yScale.IsReversed())
                posY += offset;
            else
                posY -= offset;

            PointF location = new PointF((float)posX, (float)posY);
            points.Add(location);
            LabelElement label = dataPoint.DataLabel();

            // On logarithmic axes, the range test compares log values rounded to as many decimals
            // as the raw value has.
            int xDecimals = xScale.IsLogarithmic() ? GeometryHelper2.GetDecimalPlaces((double)dataPoint.RawX()) : 0;
            int yDecimals = yScale.IsLogarithmic() ? GeometryHelper2.GetDecimalPlaces((double)dataPoint.RawY()) : 0;
            bool outOfX = true;
            bool outOfY = true;

            if (xScale.IsLogarithmic())
            {
                if (Math.Round(xScale.LogValue(dataPoint.X()), xDecimals) <= Math.Round(xScale.LogValue(maxX), xDecimals)
                    && Math.Round(xScale.LogValue(dataPoint.X()), xDecimals) >= Math.Round(xScale.LogValue(minX), xDecimals))
                    outOfX = false;
            }
            else if (dataPoint.X() <= maxX && dataPoint.X() >= minX)
            {
                outOfX = false;
            }

            if (yScale.IsLogarithmic())
            {
                if (Math.Round(yScale.LogValue(dataPoint.Y()), yDecimals) <= Math.Round(yScale.LogValue(maxY), yDecimals)
                    && Math.Round(yScale.LogValue(dataPoint.Y()), yDecimals) >= Math.Round(yScale.LogValue(minY), yDecimals))
                    outOfY = false;
            }
            else if (dataPoint.Y() <= maxY && dataPoint.Y() >= minY)
            {
                outOfY = false;
            }

            // Points outside either axis range still keep a position and a marker, but get no
            // label entry.
            if (label.IsVisible() && !outOfX && !outOfY)
            {
                result.Add(new object[] { series.Index(), i, location, xScale });
            }
        }

        ClipPoints(rc, series, points, vRectangle);

        // The count includes the null placeholders.
        if (points.Count > 1)
            ChartLayout3.RenderPaths(rc, series, points, vRectangle);

        return result;
    }

    /// <summary>
    /// Moves the marker of each visible point to its pixel position. Entry i positions point i of
    /// series.Points(), and null entries are passed over.
    /// </summary>
    internal static void ClipPoints(Canvas rc, DataSeries2 series, IList labelCoordinates, Rectangle area)
    {
        // Inflating by one pixel on each side keeps points that lie on the border from being
        // skipped. Rectangle is a value type, so the caller's rectangle is left unchanged.
        area = new Rectangle(area.X, area.Y, area.Width, area.Height);
        area.Inflate(1, 1);

        for (int i = 0; i < labelCoordinates.Count; i++)
        {
            if (labelCoordinates[i] != null)
            {
                DataPoint dataPoint = series.Points().Get(i);
                PointF p = (PointF)labelCoordinates[i];

                // Markers of points outside the area are left where they were.
                if (p.X < area.X || p.Y < area.Y || p.X > area.Right || p.Y > area.Bottom)
                    continue;

                if (!dataPoint.Marker().IsVisible())
                    continue;

                dataPoint.Marker().MoveTo(p.X, p.Y);
            }
        }
    }

    #endregion

}
