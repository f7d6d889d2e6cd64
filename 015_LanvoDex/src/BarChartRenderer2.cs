/*
 * Draws bar or column series. RenderPlot takes the stacked path for Stacked and PercentStacked
 * grouping and the clustered path otherwise, then calls DataTable().ngf. Both paths set sor, the
 * per-bar thickness from the plane's axis scale, before calling AddBar. AddBar turns a start and
 * end point into a rectangle, adds it as a path to the current shape and creates its label.
 * Clustered bars start at the plane origin, and stacked bars start where the previous series ended
 * at the same point index.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class BarChartRenderer2 : ChartSeriesBuilder
{
    public BarChartRenderer2(DmlChartBase chart)
        : base(chart)
    {
        // The cast to BarChart2 throws InvalidCastException for any other chart type.
        soq = (BarChart2)chart;
    }

    private BarDirection Direction()
    {
        return soq.GetBarDirection();
    }

    internal override void RenderPlot(IPlaneLayout layout, ChartRenderContext context)
    {
        switch (soq.GetGrouping())
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                this.RenderStacked((CartesianPlaneRenderer)layout, context);
                break;

            default:
                RenderClustered((CartesianPlaneRenderer)layout, context);
                break;
        }
        DataTable().ngf(layout, context);
    }

    private void RenderClustered(CartesianPlaneRenderer plane, ChartRenderContext context)
    {
        // Passing the series count lets the scale divide each category slot among all series, and
        // GetBarBounds multiplies sor by the count again to get the group width.
        sor = plane.GetAxisScale(soq.GetSeriesList().Count, soq.GetGapWidth());
        PointF origin = plane.Origin();
        for (int seriesIndex = 0; seriesIndex < soq.GetSeriesList().Count; seriesIndex++)
        {
            DataPoint series = (DataPoint)soq.GetSeriesList()[seriesIndex];
            for (int pointIndex = 0; pointIndex < series.GetValueCount(); pointIndex++)
            {
                DataPoint2 label = series.GetLabels().aoaf(pointIndex);
                DataPoint2 size = series.GetBubbleSizes().aoaf(pointIndex);
                PointF point;
                // A point missing either coordinate collapses to the origin, giving a zero-size
                // bar that still gets a shape and a label.
                if (label != null && size != null)
                {
                    point = plane.ToPoint(label.__n5feceb66ffc86f38d952786c(), size.__n5feceb66ffc86f38d952786c());
                }
                else
                {
                    point = origin;
                }
                this.AddBar(soq.GetSeriesList().Count, seriesIndex, pointIndex, origin, point, series, context);
            }
        }
    }

    private void RenderStacked(CartesianPlaneRenderer plane, ChartRenderContext context)
    {
        // Stacked bars share one slot, so the scale is requested for a single series.
        sor = plane.GetAxisScale(1, soq.GetGapWidth());
        PointF[] pointfArray = CreateBaselinePoints(soq, plane);
        foreach (DataPoint series in soq.GetSeriesList())
        {
            for (int pointIndex = 0; pointIndex < series.GetValueCount(); pointIndex++)
            {
                DataPoint2 label = series.GetLabels().aoaf(pointIndex);
                DataPoint2 size = series.GetBubbleSizes().aoaf(pointIndex);
                // pointfArray holds the current stack top for each point index. A missing value
                // makes a zero-length bar and leaves the top unchanged. A series with more values
                // than GetMaxPointCount makes the index throw.
                PointF point = label != null && size != null ? plane.ToPoint(label.__n5feceb66ffc86f38d952786c(), size.__n5feceb66ffc86f38d952786c()) : pointfArray[pointIndex];
                this.AddBar(1, 0, pointIndex, pointfArray[pointIndex], point, series, context);
                pointfArray[pointIndex] = point;
            }
        }
    }

    private static PointF[] CreateBaselinePoints(BarChart2 chart, CartesianPlaneRenderer plane)
    {
        // Each entry starts at the plane point for chart.Leading().sqv() on the first axis and 0
        // on the second.
        PointF[] pointfArray = new PointF[chart.GetMaxPointCount()];
        PointF baseline = plane.ToPoint(chart.Leading().sqv(), 0f);
        for (int index = 0; index < pointfArray.Length; index++)
        {
            pointfArray[index] = baseline;
        }
        return pointfArray;
    }

    private void AddBar(int seriesCount, int seriesIndex, int pointIndex, PointF start, PointF end, DataPoint series, ChartRenderContext context)
    {
        RectangleF bounds = this.GetBarBounds(seriesCount, seriesIndex, start, end);
        PathGeometry2 path = PathGeometry2.FromRect2(bounds);
        TextLayoutHelper.AddSeriesItems(path, series.GetRenderer().pvs(pointIndex).wdx(), (ShapeStyleBase)context.StyleResolver().nix(), series.GetIndex());
        context.CurrentShape().hvi((PathElement2)path);
        LabelLayout label = LabelLayout.CreateAtPoints(pointIndex, series, soq, context, bounds, start, end);
        this.__n5feceb66ffc86f38d952786c(label);
    }

    private RectangleF GetBarBounds(int seriesCount, int seriesIndex, PointF start, PointF end)
    {
        // Example: sor 10 and 3 series give a span of 30. Series 0 gets offset 0, or 20 when
        // Leading().sra() reverses the order, and series 1 gets 10 either way.
        float span = sor * seriesCount;
        float offset;
        if (soq.Leading().sra())
        {
            offset = span - sor * (seriesIndex + 1);
        }
        else
        {
            offset = sor * seriesIndex;
        }

        // Columns are centred on end.X and run vertically between end.Y and start.Y, while bars
        // are centred on end.Y and run from start.X to end.X. Example: a column with end.X 100,
        // span 30 and offset 10 gets x 95 and width 10.
        float left = Direction() == BarDirection.Column ? end.X - span / 2f : start.X;
        float top = Direction() == BarDirection.Bar ? end.Y + span / 2f - sor : start.Y;
        float x = Direction() == BarDirection.Column ? left + offset : left;
        float y = Direction() == BarDirection.Bar ? top - offset : end.Y;
        float width = Direction() == BarDirection.Column ? sor : end.X - start.X;
        float height = Direction() == BarDirection.Bar ? sor : start.Y - end.Y;
        return new RectangleF(x, y, width, height);
    }
}
