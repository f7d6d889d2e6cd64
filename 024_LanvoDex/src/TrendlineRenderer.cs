/*
 * Draws chart trendlines and builds their legend entries for a limited set of chart types. The
 * static Render entry point checks the chart with IsSupported, then creates a short-lived instance
 * that holds the model, draw context and render context, and walks every series' trendlines. Each
 * trendline's curve points are mapped to drawing coordinates by ComputePoints and then drawn in
 * one of three ways: a straight line over the extended X range for linear, a smoothed curve for
 * the four curved types, or a moving average. All strokes come from the trendline's options and
 * the render settings' fill mode, and are appended to the render context's content.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering;

internal class TrendlineRenderer
{
    /// <summary>
    /// Chart being drawn; its type decides support, the bar shift and the horizontal-bar rule.
    /// </summary>
    private readonly ChartModel model;
    /// <summary>
    /// Maps data values to drawing points; for bar charts it is cast to CartesianPlane to get the
    /// bar width.
    /// </summary>
    private readonly ChartDrawContext drawContext;
    private readonly RenderContext3 renderContext;

    private TrendlineRenderer(ChartModel model, ChartDrawContext drawContext, RenderContext3 renderContext)
    {
        this.model = model;
        this.drawContext = drawContext;
        this.renderContext = renderContext;
    }

    /// <summary>
    /// Does nothing for unsupported or empty charts, so callers need no check of their own.
    /// </summary>
    internal static void Render(ChartModel model, ChartDrawContext drawContext, RenderContext3 renderContext)
    {
        if (!TrendlineRenderer.IsSupported(model))
        {
            return;
        }
        TrendlineRenderer renderer = new TrendlineRenderer(model, drawContext, renderContext);
        renderer.RenderAll();
    }

    /// <summary>
    /// Adds one legend entry per trendline, in series order, with a short line between the legend's
    /// marker line endpoints, stroked like the trendline on the chart.
    /// </summary>
    internal static void RenderLegendEntries(ChartModel model, LegendBuilder legend, RenderContext3 renderContext)
    {
        if (!TrendlineRenderer.IsSupported(model))
        {
            return;
        }
        foreach (ChartSeries series in model.Series())
        {
            if (series.Trendlines().Count != 0)
            {
                foreach (TrendlineSeries trendline in series.Trendlines())
                {
                    string text = TrendlineRenderer.GetLabelText(trendline, series.Name());
                    PdfPath2 path = TrendlineRenderer.CreateLine(legend.MarkerLine().StartPoint(), legend.MarkerLine().EndPoint(), trendline.Options(), renderContext);
                    legend.AddEntry(path, text);
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any series has at least one trendline, and false for unsupported
    /// charts.
    /// </summary>
    internal static bool HasTrendlines(ChartModel model)
    {
        if (TrendlineRenderer.IsSupported(model))
        {
            using (IEnumerator<ChartSeries> enumerator = model.Series().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ChartSeries current = enumerator.Current;
                    if (current.Trendlines().Count > 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A non-empty trendline name wins over the text built from the trend type and series name; an
    /// unknown trend type throws.
    /// </summary>
    private static string GetLabelText(TrendlineSeries trendline, string seriesName)
    {
        if (StringUtil.HasValue(trendline.Name()))
        {
            return trendline.Name();
        }
        switch (trendline.TrendType())
        {
            case TrendlineType.Linear:
                return string.Format("y={0}x+b", seriesName);
            case TrendlineType.Exponential:
                return string.Format("y+b={0}ex", seriesName);
            case TrendlineType.Logarithmic:
                return string.Format("y+{0}lnx+b", seriesName);
            case TrendlineType.Polynomial:
                return string.Format("y+{0}x+b", seriesName);
            case TrendlineType.Power:
                return string.Format("y+b={0}x", seriesName);
            case TrendlineType.MovingAverage:
                return string.Format("MovingAverage{0}({1})", trendline.MovingAveragePeriod(), seriesName);
            default:
                throw new ArgumentException("A_0.Trendline is not specified.");
        }
    }

    /// <summary>
    /// Series are walked by index because the moving average needs the series position to place its
    /// line over the matching bar.
    /// </summary>
    private void RenderAll()
    {
        for (int seriesIndex = 0; seriesIndex < this.model.Series().Count; seriesIndex++)
        {
            ChartSeries series = this.model.Series()[seriesIndex];
            if (series.Trendlines().Count != 0)
            {
                foreach (TrendlineSeries trendline in series.Trendlines())
                {
                    this.RenderTrendline(trendline, seriesIndex);
                }
            }
        }
    }
    /// <summary>
    /// Only linear trendlines are drawn as a single straight segment; exponential, logarithmic,
    /// polynomial and power share the smoothed-curve path.
    /// </summary>
    private void RenderTrendline(TrendlineSeries trendline, int seriesIndex)
    {
        switch (trendline.TrendType())
        {
            case TrendlineType.Linear:
                this.RenderLinear(trendline);
                return;
            case TrendlineType.Exponential:
            case TrendlineType.Logarithmic:
            case TrendlineType.Polynomial:
            case TrendlineType.Power:
                this.RenderCurve(trendline);
                return;
            case TrendlineType.MovingAverage:
                this.RenderMovingAverage(trendline, seriesIndex);
                return;
            default:
                throw new ArgumentException("A_0.Trendline is not specified.");
        }
    }
    private void RenderMovingAverage(TrendlineSeries trendline, int seriesIndex)
    {
        int period = trendline.MovingAveragePeriod();
        // Skips drawing when the period is not smaller than the number of curve points, since
        // fewer than two averages would result.
        if (period >= trendline.Curve().Count())
        {
            return;
        }
        PointF[] points = this.ComputePoints(trendline.Curve(), trendline);
        // For bar charts, points are moved from the category centre to the centre of this series'
        // bar within its group.
        if (this.model.ChartType() == DmlChartType.BarChart)
        {
            BarChartModel barModel = (BarChartModel)this.model;
            int seriesCount = barModel.Series().Count;
            float barWidth = ((CartesianPlane)this.drawContext).CalculateBarWidth(seriesCount, barModel.GapWidth(), barModel.Overlap());
            float groupWidth = barWidth * (float)seriesCount;
            float offset = BarChartPainter.ComputeOffset(barWidth, seriesCount, seriesIndex, barModel.Overlap(), barModel.CategoryAxis().IsReversed());
            TransformMatrix3 transform = new TransformMatrix3();
            // With barWidth 10 and 3 series, groupWidth is 30, so shift = offset - 15 + 5 = offset
            // - 10.
            float shift = offset - groupWidth / 2f + barWidth / 2f;
            // Vertical bars spread along X; horizontal bars spread along Y, where the shift is
            // negated.
            if (!this.IsHorizontalBar)
            {
                transform.Translate(shift, 0f);
            }
            else
            {
                transform.Translate(0f, -shift);
            }
            transform.TransformPoints(points);
        }
        // A sliding window of period points gives n - period + 1 averages; 5 points with period 2
        // give 4 averages and 3 segments.
        PointF[] averages = new PointF[points.Length - (period - 1)];
        for (int i = 0; i < averages.Length; i++)
        {
            float x = 0f;
            float y = 0f;
            for (int j = 0; j < period; j++)
            {
                PointF point = points[i + j];
                // Only the value axis is averaged: X for horizontal bars, Y otherwise; the other
                // coordinate takes the window's last point.
                if (this.IsHorizontalBar)
                {
                    x += point.X;
                    y = point.Y;
                }
                else
                {
                    x = point.X;
                    y += point.Y;
                }
            }
            if (this.IsHorizontalBar)
            {
                x /= (float)period;
            }
            else
            {
                y /= (float)period;
            }
            averages[i] = new PointF(x, y);
        }
        // Consecutive averages are joined with separate straight segments rather than a smoothed
        // curve.
        for (int k = 0; k < averages.Length - 1; k++)
        {
            this.DrawLine(averages[k], averages[k + 1], trendline.Options());
        }
    }
    private void RenderCurve(TrendlineSeries trendline)
    {
        PointF[] points = this.ComputePoints(trendline.Curve(), trendline);
        this.DrawCurve(points, trendline.Options());
    }
    private void RenderLinear(TrendlineSeries trendline)
    {
        PointF[] points = this.ComputePoints(trendline.Curve(), trendline);
        this.DrawLinearLine(trendline, points, trendline.Options());
    }
    /// <summary>
    /// Takes the Y of the points lying exactly at the extended minimum and maximum X; a Y stays 0
    /// when no point has that X.
    /// </summary>
    private void DrawLinearLine(TrendlineSeries trendline, PointF[] points, AxisGroup axisGroup)
    {
        double minX;
        double maxX;
        this.GetXRange(points, trendline, out minX, out maxX);
        double startY = 0.0;
        double endY = 0.0;
        for (int i = 0; i < points.Length; i++)
        {
            PointF point = points[i];
            if (point.X == maxX)
            {
                endY = (double)point.Y;
            }
            if (point.X == minX)
            {
                startY = (double)point.Y;
            }
        }
        this.DrawLine(new PointF((float)minX, (float)startY), new PointF((float)maxX, (float)endY), trendline.Options());
    }
    /// <summary>
    /// The first point overwrites the starting extremes; with no points the range is 0 to 0 before
    /// the extensions.
    /// </summary>
    private void GetXRange(PointF[] points, TrendlineSeries trendline, out double minX, out double maxX)
    {
        minX = 2147483647.0;
        maxX = -2147483648.0;
        bool first = true;
        for (int i = 0; i < points.Length; i++)
        {
            float x = points[i].X;
            if (first)
            {
                minX = x;
                maxX = x;
                first = false;
            }
            if (x < minX)
            {
                minX = x;
            }
            if (x > maxX)
            {
                maxX = x;
            }
        }
        if (first)
        {
            minX = 0.0;
            maxX = 0.0;
        }
        // Widens the range by the trendline's backward and forward amounts, so X from 10 to 50
        // with backward 5 and forward 8 becomes 5 to 58.
        minX -= (double)trendline.Backward();
        maxX += (double)trendline.Forward();
    }
    /// <summary>
    /// Category curve X values are 1-based category numbers with possible fractions, mapped onto
    /// the category positions of the trendline's actual points.
    /// </summary>
    private PointF[] ComputePoints(PointSeries curve, TrendlineSeries trendline)
    {
        PointF[] result = new PointF[curve.Count()];
        // The first actual point decides whether all curve X values are treated as categories.
        bool isCategory = trendline.ActualPoints().GetItem(0).IsCategory();
        for (int i = 0; i < result.Length; i++)
        {
            float x = curve.GetPoint(i).X;
            if (isCategory)
            {
                // For x = 2.5, index is 1 and fraction 0.5, so the position is halfway between
                // items 1 and 2.
                int index = (int)x - 1;
                float fraction = x - (float)((int)x);
                float position = trendline.ActualPoints().GetItem(index).Position();
                if (fraction > 0f)
                {
                    position += (trendline.ActualPoints().GetItem(index + 1).Position() - trendline.ActualPoints().GetItem(index).Position()) * fraction;
                }
                x = position;
            }
            // Y is passed through unchanged; only X may have been remapped before conversion.
            result[i] = this.drawContext.ConvertToPoint(x, curve.GetPoint(i).Y);
        }
        return result;
    }
    /// <summary>
    /// Smooths the mapped points into curve control points, then strokes them as one curve figure.
    /// </summary>
    private void DrawCurve(PointF[] points, AxisGroup axisGroup)
    {
        PointF[] curvePoints = SeriesRenderer2.ComputeSmoothCurve(points);
        PdfPath2 path = new PdfPath2();
        path.AddFigure(PathFigure2.CreateCurve(curvePoints));
        path.SetStroke(ChartGeometry.CreateStroke(axisGroup, (FillStyle)this.renderContext.Settings().FillMode(), 0));
        this.renderContext.Content().Add(path);
    }
    private void DrawLine(PointF start, PointF end, AxisGroup axisGroup)
    {
        this.renderContext.Content().Add(TrendlineRenderer.CreateLine(start, end, axisGroup, this.renderContext));
    }

    /// <summary>
    /// Shared by chart drawing and legend entries so both use the same stroke for a trendline.
    /// </summary>
    private static PdfPath2 CreateLine(PointF start, PointF end, AxisGroup axisGroup, RenderContext3 renderContext)
    {
        PdfPath2 path = PdfPath2.CreateLine(start, end);
        path.SetStroke(ChartGeometry.CreateStroke(axisGroup, (FillStyle)renderContext.Settings().FillMode(), 0));
        return path;
    }

    /// <summary>
    /// Charts that are empty or excluded by ChartGeometry.IsExcluded are unsupported; otherwise
    /// only area, line, stock, scatter, bar and bubble charts are supported.
    /// </summary>
    private static bool IsSupported(ChartModel model)
    {
        if (model.IsEmpty())
        {
            return false;
        }
        if (!ChartGeometry.IsExcluded(model))
        {
            switch (model.ChartType())
            {
                case DmlChartType.AreaChart:
                case DmlChartType.LineChart:
                case DmlChartType.StockChart:
                case DmlChartType.ScatterChart:
                case DmlChartType.BarChart:
                case DmlChartType.BubbleChart:
                    return true;
            }
            return false;
        }
        return false;
    }
    /// <summary>
    /// True only for bar charts whose bar direction attribute is Bar, meaning bars are laid out
    /// horizontally.
    /// </summary>
    private bool IsHorizontalBar
    {
        get
        {
            return this.model.ChartType() == DmlChartType.BarChart && (BarDirection)this.model.Attributes().GetValue(DmlChartAttrs.BarDir) == BarDirection.Bar;
        }
    }
}
