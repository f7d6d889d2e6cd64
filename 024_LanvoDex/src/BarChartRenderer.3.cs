/*
 * Draws bar or column series for a chart. RenderSeries picks a stacked or clustered pass from the
 * chart's grouping and then hands on to the next renderer. Each pass first sets the shared
 * barWidth field and then turns every data point into a start and an end point. DrawBar builds the
 * shape and data label from those points, and GetBarBounds reads barWidth to size the shape. The
 * stacked pass keeps one running baseline per category so that each series starts where the
 * previous one ended.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class BarChartRenderer : ChartRendererBase
{
    public BarChartRenderer(Chart chart)
    : base(chart)
    {
        this.chart = (BarChart2)chart;
    }

    private BarDirection Direction
    {
        get
        {
            return this.chart.GetBarDirection();
        }
    }

    internal override void RenderSeries(ChartElement element, ChartContext context)
    {
        Grouping grouping = this.chart.GetGrouping();
        // Percent-stacked and stacked grouping take the same path here; every other grouping is
        // drawn clustered.
        switch (grouping)
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                this.RenderStacked((ChartAxisLayout)element, context);
                break;
            default:
                this.RenderClustered((ChartAxisLayout)element, context);
                break;
        }
        // The next renderer runs after the bars are drawn, whatever the grouping.
        this.GetNextRenderer().Render(element, context);
    }

    private void RenderClustered(ChartAxisLayout axis, ChartContext context)
    {
        // The category slot is divided by the number of series so that the bars of one category
        // sit side by side.
        this.barWidth = axis.ComputeScale(this.chart.GetSeries().Count, this.chart.GetGapWidth());
        PointF origin = axis.GetOrigin();
        for (int seriesIndex = 0; seriesIndex < this.chart.GetSeries().Count; seriesIndex++)
        {
            ChartSeries series = (ChartSeries)this.chart.GetSeries()[seriesIndex];
            for (int pointIndex = 0; pointIndex < series.GetPointCount(); pointIndex++)
            {
                AxisLabel category = series.GetCategoryValues().GetAt(pointIndex);
                AxisLabel value = series.GetValues().GetAt(pointIndex);
                PointF end;
                // A missing category or value still draws a zero-length bar at the origin, so
                // every point index gets a shape and a label.
                if (category == null || value == null)
                {
                    end = origin;
                }
                else
                {
                    end = axis.ToPoint(category.GetValue(), value.GetValue());
                }
                this.DrawBar(this.chart.GetSeries().Count, seriesIndex, pointIndex, origin, end, series, context);
            }
        }
    }

    private void RenderStacked(ChartAxisLayout axis, ChartContext context)
    {
        // Stacked bars share one slot per category, so the width is computed as if there were a
        // single series.
        this.barWidth = axis.ComputeScale(1, this.chart.GetGapWidth());
        PointF[] baseline = CreateBaseline(this.chart, axis);
        IEnumerator enumerator = this.chart.GetSeries().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ChartSeries current = (ChartSeries)enumerator.Current;
                int pointIndex = 0;
                while (pointIndex < current.GetPointCount())
                {
                    AxisLabel category = current.GetCategoryValues().GetAt(pointIndex);
                    AxisLabel value = current.GetValues().GetAt(pointIndex);
                    // The end is the axis point of the value itself and is not added to the
                    // baseline; a missing category or value gives a zero-length bar at the current
                    // baseline.
                    PointF end = category != null && value != null ? axis.ToPoint(category.GetValue(), value.GetValue()) : baseline[pointIndex];
                    // Passing count 1 and index 0 gives each stacked bar the full width with no
                    // side offset.
                    this.DrawBar(1, 0, pointIndex, baseline[pointIndex], end, current, context);
                    // The next series in this category starts from this end point; a missing point
                    // leaves the baseline unchanged.
                    baseline[pointIndex] = end;
                    pointIndex++;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    private static PointF[] CreateBaseline(BarChart2 chart, ChartAxisLayout axis)
    {
        // The array is indexed by point index, so a series with more points than the chart has
        // categories throws here.
        PointF[] points = new PointF[chart.GetCategoryCount()];
        // Every slot starts at the point for the category axis cross value and value 0.
        PointF basePoint = axis.ToPoint(chart.GetCategoryAxis().GetCrossValue(), 0f);
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = basePoint;
        }
        return points;
    }

    private void DrawBar(int seriesCount, int seriesIndex, int pointIndex, PointF start, PointF end, ChartSeries series, ChartContext context)
    {
        // DrawBar fills the shape from the point format, the theme's default fill and the series
        // format, adds it to the context's shapes and registers its data label.
        RectangleF bounds = this.GetBarBounds(seriesCount, seriesIndex, start, end);
        GradientColorSet shape = GradientColorSet.FromBounds(bounds);
        LabelLayout.Apply(shape, series.GetDataPoints().GetPoint(pointIndex).GetFormat(), (FillStyle)context.GetTheme().GetDefaultFill(), series.GetSeriesFormat());
        context.GetShapes().Add((ShapeElement)shape);
        DataLabel label = DataLabel.CreateLabel(pointIndex, series, (Chart)this.chart, context, bounds, start, end);
        this.AddDataLabel(label);
    }

    /// <summary>
    /// Bars are centered on the end point across the group. With barWidth 10, three series and a
    /// column end at X 100, the group spans 85–115 and series 0, 1 and 2 start at 85, 95 and 105.
    /// On a reversed category axis the offsets run from the far end, so series 0 starts at 105. For
    /// horizontal bars with end Y 100, series 0, 1 and 2 sit at 105, 95 and 85. The length runs
    /// from start to end along the value direction.
    /// </summary>
    private RectangleF GetBarBounds(int seriesCount, int seriesIndex, PointF start, PointF end)
    {
        float groupWidth = this.barWidth * seriesCount;
        float offset;
        if (this.chart.GetCategoryAxis().IsReversed())
        {
            offset = groupWidth - this.barWidth * (seriesIndex + 1);
        }
        else
        {
            offset = this.barWidth * seriesIndex;
        }

        float left = this.Direction == BarDirection.Column ? end.X - groupWidth / 2f : start.X;
        float top = this.Direction == BarDirection.Bar ? end.Y + groupWidth / 2f - this.barWidth : start.Y;
        float x = this.Direction == BarDirection.Column ? left + offset : left;
        float y = this.Direction == BarDirection.Bar ? top - offset : end.Y;
        float width = this.Direction == BarDirection.Column ? this.barWidth : end.X - start.X;
        float height = this.Direction == BarDirection.Bar ? this.barWidth : start.Y - end.Y;
        return new RectangleF(x, y, width, height);
    }
}
