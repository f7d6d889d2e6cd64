/*
 * Renders radar and pie-family charts onto a canvas. DrawChart selects a painter by chart kind,
 * and returns without drawing when the series count is nonzero. For plain and exploded pies it
 * first shrinks the rectangle with InsetBounds, stores it as the outline bounds and paints the
 * plot area, so the plot area and the slices share one region. DrawPieSeries then walks the same
 * data points three times (fills, borders, labels). Each pass restarts its angle counters, so
 * slices, borders and labels stay aligned only while all three derive the same sweep for each
 * point.
 */
using System;
using System.Collections;

#region Structures
internal partial struct PieChartRenderer
{
    /// <summary>
    /// Multiplied by the pie radius to give the width handed to leader-line drawing.
    /// </summary>
    private static float DefaultMinRatio;
    private static float BaseScale;

    #region Methods
    #region DrawChart
    internal static void DrawChart(Canvas graphics, System.Drawing.Rectangle rect, DataSeries3 plot)
    {
        var chartData = plot.GetChartData();
        var seriesList = chartData.GetPictures().FindSeries(plot.GetAxisKind(), new TokenKind5[] { plot.GetChartKind() });
        var count = chartData.GetPictures().CountSeries(plot, plot.GetAxisKind(), new TokenKind5[] { plot.GetChartKind() });

        if (count != 0)
        {
            return;
        }

        // Radar kinds get the rectangle as passed; the two pie kinds here get it inset first, and
        // the remaining kinds hand it unchanged to their own painters.
        switch (plot.GetChartKind())
        {
            case TokenKind5.Radar:
                DrawSeries(graphics, chartData, rect, seriesList);
                return;
            case TokenKind5.FilledRadar:
                DrawSeriesLayer(graphics, chartData, rect, seriesList);
                return;
            case TokenKind5.Pie:
                InsetBounds(chartData, ref rect, plot);
                chartData.GetOutline().Bounds = new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
                ChartPainter.DrawPlotArea(graphics, chartData.GetOutline());
                DrawPieSeries(graphics, chartData, rect, plot);
                return;
            case TokenKind5.PieOfPie:
                DrawPieChart(graphics, chartData, rect, plot);
                return;
            case TokenKind5.PieExploded:
                InsetBounds(chartData, ref rect, plot);
                chartData.GetOutline().Bounds = new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
                ChartPainter.DrawPlotArea(graphics, chartData.GetOutline());
                DrawPieSlices(graphics, chartData, rect, plot);
                return;
            case TokenKind5.BarOfPie:
                PlaceSliceLabel(graphics, chartData, rect, plot);
                return;
            default:
                return;
        }
    }
    #endregion

    #region InsetBounds
    /// <summary>
    /// Shrinks rect in place only for a positive-size rectangle whose plot and outline are both
    /// auto-sized; otherwise the caller's rectangle is used as is.
    /// </summary>
    internal static void InsetBounds(ChartData chartData, ref System.Drawing.Rectangle rect, DataSeries3 plot)
    {
        if (rect.Width <= 0 || rect.Height <= 0)
        {
            return;
        }

        if (!plot.IsAutoPlotArea())
        {
            return;
        }

        if (!chartData.GetOutline().IsAutoSized())
        {
            return;
        }

        // A fixed 9-unit margin comes off every side before the size-dependent inset, so width and
        // height each lose 18.
        var margin = 9;
        rect.X += margin;
        rect.Y += margin;
        rect.Width -= 2 * margin;
        rect.Height -= 2 * margin;
        var inset = 0;
        var totalWidth = rect.Width;

        if (rect.Width > rect.Height)
        {
            totalWidth = rect.Height;
        }

        // Example: a 300x220 rectangle becomes 282x202; the shorter side 202 is at least 200, so
        // inset = floor(122/100*7) = floor(8.54) = 8, leaving 266x186. Between 80 and 200 the
        // value is rounded up instead.
        if (totalWidth >= 80)
        {
            if (totalWidth >= 200)
            {
                inset = ChartRenderHelper.FloorToInt((totalWidth - 80) / 100f * 7f);
            }
            else
            {
                inset = ChartRenderHelper.CeilingToInt((totalWidth - 80) / 100f * 7f);
            }
        }
        else
        {
            // Below 80 the inset is negative, so the rectangle grows back. Example: a shorter side
            // of 50 gives -floor(30*0.06) = -1, widening each side by 1.
            inset = -ChartRenderHelper.FloorToInt((80 - totalWidth) / 100f * 6f);
        }

        rect.X += inset;
        rect.Y += inset;
        rect.Width -= 2 * inset;
        rect.Height -= 2 * inset;
        // Clamps each dimension to at least 10, which also covers rectangles that went negative
        // after the 18-unit margin.
        var minSize = 10;

        if (rect.Width < minSize)
        {
            rect.Width = minSize;
        }

        if (rect.Height < minSize)
        {
            rect.Height = minSize;
        }
    }
    #endregion

    #region DrawPieSeries
    private static void DrawPieSeries(Canvas graphics, ChartData chartData, System.Drawing.Rectangle rect, DataSeries3 plot)
    {
        var seriesIndex = plot.GetSeriesIndex();
        // Sums absolute values so negative points still take a positive share of the circle.
        double total = 0d;
        var points = plot.GetDataPoints();

        for (var j = 0; j < points.Count; j++)
        {
            total += Math.Abs(points[j].GetValue());
        }

        // GDI+ angles run clockwise from the positive x axis, so subtracting 90 starts the first
        // slice at the top; sweepAngle360 tracks the same edge as a counter-clockwise math angle
        // for PointOnCircle.
        double num = plot.GetFirstSliceAngle() - 90f;
        double sweepAngle = 0d;
        double sweepAngle360 = 90 - plot.GetFirstSliceAngle();
        var slicePaths = new System.Drawing.Drawing2D.GraphicsPath();
        var arrayList = new System.Collections.ArrayList();
        // Leaves room for the largest pull-out. Example: a shorter side of 200 with a 25% maximum
        // explosion gives 100/1.25 = 80.
        var radius = Math.Min(rect.Width, rect.Height) / 2d / (1f + plot.GetMaxExplosion() / 100f);
        var centerX = rect.X + rect.Width / 2d;
        var centerY = rect.Y + rect.Height / 2d;
        var rectangleF = new System.Drawing.RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));

        for (var index = 0; index < points.Count; index++)
        {
            var item = points.GetItem(index);
            sweepAngle = ComputeSweepAngle(points[index].GetValue(), total);
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            // A zero sweep is drawn as 0.01 degrees so the pie path and its brush bounds are not
            // built from a zero-width slice.
            var drawnSweep = (float)(sweepAngle == 0d ? 0.01 : sweepAngle);
            path.AddPie(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height, (float)num, drawnSweep);
            var brushBounds = GetWidenedPieBounds(rectangleF, (float)num, drawnSweep);

            using (var brush = BrushFactory2.CreateBrush(item.GetFill(), brushBounds))
            {
                if (item.GetExplosion() > 0f)
                {
                    // After placing an exploded slice, the canvas transform is reset once it is
                    // filled, so the next slice is not drawn under whatever transform was left on
                    // the canvas.
                    PlaceWithSpiralSearch(item, rectangleF, num, drawnSweep, sweepAngle360);
                    graphics.FillPath(brush, path);
                    slicePaths.AddPath(path, false);
                    // Each slice path is kept in order for connector drawing, while slicePaths
                    // only feeds the overall pie bounds.
                    arrayList.Add(path);
                    graphics.ResetTransform();
                }
                else
                {
                    graphics.FillPath(brush, path);
                    slicePaths.AddPath(path, false);
                    arrayList.Add(path);
                }
            }

            num += sweepAngle;
            sweepAngle360 -= sweepAngle;
        }

        // The border pass restarts both angle counters from the first slice so borders trace the
        // same edges as the fills.
        num = plot.GetFirstSliceAngle() - 90f;
        sweepAngle = 0d;
        var startPoint = System.Drawing.PointF.Empty;
        var endPoint = System.Drawing.PointF.Empty;
        var center = new System.Drawing.PointF((float)centerX, (float)centerY);
        sweepAngle360 = 90 - plot.GetFirstSliceAngle();
        var flag = false;

        for (var index = 0; index < points.Count; index++)
        {
            var item = points.GetItem(index);

            using (var pen = LineStyleRenderer.CreatePen(item.GetBorder()))
            {
                sweepAngle = ComputeSweepAngle(points[index].GetValue(), total);

                if (index == 0)
                {
                    // Only the first start point is computed here; later slices reuse the previous
                    // end point, so adjacent borders share an exact edge.
                    startPoint = PointOnCircle(centerX, centerY, sweepAngle360, radius);
                }

                endPoint = PointOnCircle(centerX, centerY, sweepAngle360 - sweepAngle, radius);

                if (item.GetExplosion() > 0f)
                {
                    PlaceWithSpiralSearch(item, rectangleF, num, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), sweepAngle360);
                }

                if (item.GetBorder().IsVisible())
                {
                    if (sweepAngle == 0d)
                    {
                        graphics.DrawLine(pen, center.X, center.Y, endPoint.X, endPoint.Y);
                    }
                    else
                    {
                        var borderPath = new System.Drawing.Drawing2D.GraphicsPath();

                        // A slice of the full 360 degrees is outlined by its arc alone, with no
                        // radial lines to the centre.
                        if (sweepAngle != 360d)
                        {
                            borderPath.AddLine(center, startPoint);
                            borderPath.AddArc(rectangleF, (float)num, (float)sweepAngle);
                            borderPath.AddLine(endPoint, center);
                        }
                        else
                        {
                            borderPath.AddArc(rectangleF, (float)num, (float)sweepAngle);
                        }

                        graphics.DrawPath(pen, borderPath);
                        borderPath.Dispose();
                    }
                }
            }

            // A one-unit black dot is filled at the centre once, for the first slice that is not
            // exploded and has a visible border.
            if (!flag && item.GetBorder().IsVisible() && item.GetExplosion() <= 0f)
            {
                graphics.FillPie(new System.Drawing.SolidBrush(System.Drawing.Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
                flag = true;
            }

            if (item.GetExplosion() > 0f)
            {
                graphics.ResetTransform();
            }

            num += sweepAngle;
            sweepAngle360 -= sweepAngle;
            startPoint = endPoint;
        }

        // The label pass counts angles counter-clockwise from 90 minus the first slice angle,
        // decreasing by each sweep, to match screen positions computed with cosine and sine.
        num = 90f - plot.GetFirstSliceAngle();
        sweepAngle = 0d;
        var connectorWidth = (float)(radius * DefaultMinRatio);
        var pieArea = ImageUtil.GetBounds(slicePaths);
        slicePaths.Dispose();

        for (var i = 0; i < points.Count; i++)
        {
            var item = points.GetItem(i);
            var label = item.GetDataLabel();

            // Hidden labels still consume their sweep so later labels land on the right slices.
            if (!label.IsVisible())
            {
                num -= ComputeSweepAngle(points[i].GetValue(), total);
                continue;
            }

            // With a zero total the ratio falls back to 0.01, which avoids dividing by zero.
            var ratio = total == 0d ? 0.01 : Math.Abs(points[i].GetValue()) / total;
            sweepAngle = ComputeSweepAngle(points[i].GetValue(), total);
            // Example: with a first slice angle of 0 and a first slice sweeping 90 degrees, the
            // mid angle is 90 - 45 = 45 degrees, converted to radians and wrapped into one turn.
            var midAngle = (num - sweepAngle / 2d) * Math.PI / 180d % (Math.PI * 2d);
            var explosion = item.GetExplosion() / 100f;
            var offsetX = (1d + explosion) * radius * Math.Cos(midAngle);
            var offsetY = (1d + explosion) * radius * Math.Sin(midAngle);
            // Pushes the label out by the slice's explosion fraction beyond the radius; y is
            // subtracted because screen y grows downward.
            label.Position = new System.Drawing.PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
            var labelBounds = label.Bounds;
            DrawCellContent(graphics, chartData, seriesIndex, i, ratio, labelBounds, 0d);

            // A leader line is drawn only when the plot enables it and both connector endpoints
            // have been set.
            if (plot.HasLeaderLines() && !label.ConnectorStart.IsEmpty && !label.ConnectorEnd.IsEmpty)
            {
                DrawConnector(graphics, pieArea, arrayList, plot.GetLeaderLineFormat(), labelBounds, label.Position, connectorWidth);
            }

            num -= sweepAngle;
        }
    }
    #endregion
    #endregion
}
#endregion
