/*
 * Lays out one chart series in pixel space: it maps each data point onto the series' category and
 * value axes, draws any horizontal and vertical error bars at those points, and then draws the
 * series line and markers through the collected points. It returns the list of points that need
 * data labels, so label drawing can happen as a separate step.
 */
using System;
using System.Web;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
internal partial struct SeriesLayout
{
    /// <summary>
    /// Returns object arrays of series name, point index, pixel location and category axis, one for
    /// each visible point whose cell has a data label.
    /// </summary>
    internal static System.Collections.ArrayList BuildSeriesLayout(Canvas context, DataSeries3 series, System.Drawing.Rectangle bounds, float baseY, double baseValue, int pointCount)
    {
        ChartData chart = series.GetChartData();
        AxisKind axisKind = series.GetAxisKind();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        // Secondary series take the top and right sections. All other series take the left and
        // bottom sections.
        if (axisKind == AxisKind.Secondary)
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
        }
        else
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
        }

        // On logarithmic axes the bounds and the baseline are moved into log10 space so that the
        // pixel scale is linear in that space.
        double valueMin = valueAxis.IsLogarithmic() ? ChartRenderHelper.ComputeLog10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic() ? ChartRenderHelper.ComputeLog10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        if (valueAxis.IsLogarithmic())
        {
            baseValue = ChartRenderHelper.ComputeLog10(baseValue);
        }
        double categoryMin = categoryAxis.IsLogarithmic() ? ChartRenderHelper.ComputeLog10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        double categoryMax = categoryAxis.IsLogarithmic() ? ChartRenderHelper.ComputeLog10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();

        series.GetHeader();
        series.GetMarkerFormat();
        series.GetLineFormat();
        series.GetFillFormat();
        series.GetShadow();

        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        // Pixels per category unit. For example, a width of 400 and a range of 0..4 gives 100.
        double step = bounds.Width / (categoryMax - categoryMin);
        int count = pointCount;
        // A category axis takes its point count from the axis maximum instead of pointCount.
        // Between-categories mode adds one slot: 400 / 5 gives 80 pixels.
        if (categoryAxis.IsCategory)
        {
            count = (int)categoryAxis.GetMaximum();
            if (categoryAxis.IsBetweenCategories())
            {
                step = bounds.Width / (categoryMax - categoryMin + 1d);
            }
        }

        System.Drawing.Pen pen = null;
        System.Collections.ArrayList points = new System.Collections.ArrayList();
        SeriesCollection2 dataPoints = series.GetPoints();
        for (int index = 0; index < count; index++)
        {
            DataPoint3 point = dataPoints.GetItem(index);
            if (point == null || point.IsEmpty() || point.IsHidden() || point.IsBlank())
            {
                // Adding a null placeholder keeps each list index equal to its point index for the
                // line and marker painters.
                points.Add(null);
                continue;
            }

            // Only one pen is held at a time. The pen of the last visible point is kept for
            // drawing the series line.
            if (pen != null)
            {
                pen.Dispose();
            }
            pen = LineStyleRenderer.CreatePen(point.GetLineStyle());

            double x = (float)step * (point.GetXValue() - categoryMin);
            if (categoryAxis.IsBetweenCategories())
            {
                // This centres the point in its slot, for example 40 pixels into an 80-pixel slot.
                x += (float)step / 2f;
            }
            if (categoryAxis.IsReversed())
            {
                // A reversed axis mirrors the position from the right edge.
                x = bounds.X + bounds.Width - x;
            }
            else
            {
                x = bounds.X + x;
            }

            double y = baseY;
            // Signed pixel distance from the baseline. For example, Y 50, base 0, range 0..100 and
            // height 200 give 100.
            double offset = (point.GetYValue() - baseValue) / (valueMax - valueMin) * bounds.Height;
            BarRenderer horizontalBars = series.GetHorizontalBars();
            System.Drawing.PointF barOrigin = new System.Drawing.PointF((float)x, baseY);
            double minus = 0d;
            double plus = 0d;
            float minusLength = 0f;
            float plusLength = 0f;
            if (horizontalBars != null)
            {
                switch (horizontalBars.GetValueType())
                {
                    case LabelPosition.Custom:
                        // Custom amounts are read per point. A point with no matching entry in the
                        // list gets 0 on that side.
                        minus = horizontalBars.GetMinusValues().Count > index ? horizontalBars.ParseValue(horizontalBars.GetMinusValues()[index]) : 0d;
                        plus = horizontalBars.GetPlusValues().Count > index ? horizontalBars.ParseValue(horizontalBars.GetPlusValues()[index]) : 0d;
                        break;
                    case LabelPosition.FixedValue:
                        minus = horizontalBars.GetAmount();
                        plus = minus;
                        break;
                    case LabelPosition.Percentage:
                        // For horizontal bars, percentage mode uses the point's X magnitude.
                        minus = horizontalBars.GetAmount() * System.Math.Abs(point.GetXValue()) / 100d;
                        plus = minus;
                        break;
                }
                // Horizontal bar lengths are scaled by the category range across the width.
                minusLength = (float)(minus / (categoryMax - categoryMin) * bounds.Width);
                plusLength = (float)(plus / (categoryMax - categoryMin) * bounds.Width);
                // Screen Y grows downward, so an unreversed axis subtracts the offset.
                if (valueAxis.IsReversed())
                {
                    barOrigin.Y += (float)offset;
                }
                else
                {
                    barOrigin.Y -= (float)offset;
                }
                horizontalBars.Draw(barOrigin, minusLength, plusLength);
            }

            BarRenderer verticalBars = series.GetVerticalBars();
            minus = 0d;
            plus = 0d;
            minusLength = 0f;
            plusLength = 0f;
            if (verticalBars != null)
            {
                switch (verticalBars.GetValueType())
                {
                    case LabelPosition.Custom:
                        minus = verticalBars.GetMinusValues().Count > index ? verticalBars.ParseValue(verticalBars.GetMinusValues()[index]) : 0d;
                        plus = verticalBars.GetPlusValues().Count > index ? verticalBars.ParseValue(verticalBars.GetPlusValues()[index]) : 0d;
                        break;
                    case LabelPosition.FixedValue:
                        minus = verticalBars.GetAmount();
                        plus = minus;
                        break;
                    case LabelPosition.Percentage:
                        // For vertical bars, percentage mode uses the point's Y magnitude.
                        minus = verticalBars.GetAmount() * System.Math.Abs(point.GetYValue()) / 100d;
                        plus = minus;
                        break;
                }
                minusLength = (float)minus / (float)(valueMax - valueMin) * bounds.Height;
                plusLength = (float)plus / (float)(valueMax - valueMin) * bounds.Height;
                // The Y value is assigned from baseY rather than adjusted from its current value,
                // so the horizontal block's shift is not applied twice.
                barOrigin.Y = valueAxis.IsReversed() ? baseY + (float)offset : baseY - (float)offset;
                verticalBars.Draw(barOrigin, minusLength, plusLength);
            }

            if (valueAxis.IsReversed())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }
            System.Drawing.PointF location = new System.Drawing.PointF((float)x, (float)y);
            points.Add(location);
            CellData cell = point.GetCell();
            if (cell.HasDataLabel())
            {
                labels.Add(new object[] { series.GetName(), index, location, categoryAxis });
            }
        }

        // If no point was visible, the series' own line style gives the pen.
        if (pen == null)
        {
            pen = LineStyleRenderer.CreatePen(series.GetLineStyle());
        }
        // The line is drawn before the markers, so the markers sit on top of it.
        ChartPainter2.DrawSeriesLine(context, series, points, pen, bounds);
        ChartPainter2.DrawSeriesMarkers(context, series, points, bounds);
        if (pen != null)
        {
            pen.Dispose();
        }
        return labels;
    }
}
