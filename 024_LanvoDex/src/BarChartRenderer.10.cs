/*
 * Draws bar and column charts from the model's series. RenderGrouped picks a stacked or clustered
 * pass from nyp.gag(), then calls hym().kgu with the same model and area. Each pass first stores
 * the per-bar thickness in nyq through ComputeStep. It then maps every category/value pair to an
 * end point and passes start and end to RenderBar, which builds the rectangle, styles and adds a
 * shape, and attaches a label. ComputeBarBounds reads nyq, so it only works after a pass has set
 * it.
 */
using System;
using System.Drawing;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class BarChartRenderer : ChartRendererBase
{
    public BarChartRenderer(ChartModel2 model)
        : base(model)
    {
        // The cast goes through object, so a model of any other runtime type throws
        // InvalidCastException here.
        nyp = (ChartContext)(object)model;
    }

    private BarDirection Direction
    {
        get
        {
            return nyp.gad();
        }
    }

    internal override void RenderGrouped(ChartModel model, ChartArea area)
    {
        // PercentStacked and Stacked share one path; every other grouping value draws the bars
        // side by side.
        switch (nyp.gag())
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                RenderStacked((CartesianChartRenderer)(object)model, area);
                break;
            default:
                RenderClustered((CartesianChartRenderer)(object)model, area);
                break;
        }
        hym().kgu(model, area);
    }

    private void RenderClustered(CartesianChartRenderer renderer, ChartArea area)
    {
        // Each category slot is split among all series, so the step is computed from the series
        // count. Every bar starts at the renderer's origin point.
        nyq = renderer.ComputeStep(nyp.fzt().Count, nyp.gae());
        PointF origin = renderer.__n2c624232cdd221771294dfbb();
        for (int seriesIndex = 0; seriesIndex < nyp.fzt().Count; seriesIndex++)
        {
            ChartSeries series = (ChartSeries)nyp.fzt()[seriesIndex];
            for (int pointIndex = 0; pointIndex < series.aehj(); pointIndex++)
            {
                ChartSeriesItem category = series.aehg().agnf(pointIndex);
                ChartSeriesItem value = series.aehh().agnf(pointIndex);
                // A missing category or value makes end equal origin, so a zero-size bar and its
                // label are still drawn for that point.
                PointF end = category != null && value != null
                    ? renderer.__n7902699be42c8a8e46fbbb45(category.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c())
                    : origin;
                RenderBar(nyp.fzt().Count, seriesIndex, pointIndex, origin, end, series, area);
            }
        }
    }

    private void RenderStacked(CartesianChartRenderer renderer, ChartArea area)
    {
        // A stacked bar fills the whole slot, so the step is computed for one series and RenderBar
        // always gets slot 0 of 1.
        nyq = renderer.ComputeStep(1, nyp.gae());
        PointF[] baselines = CreateBaselinePoints(nyp, renderer);
        foreach (ChartSeries series in nyp.fzt())
        {
            for (int pointIndex = 0; pointIndex < series.aehj(); pointIndex++)
            {
                ChartSeriesItem category = series.aehg().agnf(pointIndex);
                ChartSeriesItem value = series.aehh().agnf(pointIndex);
                PointF end = category != null && value != null ? renderer.__n7902699be42c8a8e46fbbb45(category.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c()) : baselines[pointIndex];
                RenderBar(1, 0, pointIndex, baselines[pointIndex], end, series, area);
                // The end is the mapped value itself, not an amount added to the baseline. For
                // example, values 2 then 3 give bars spanning 0–2 and 2–3. A missing item leaves
                // the baseline unchanged.
                baselines[pointIndex] = end;
            }
        }
    }

    private static PointF[] CreateBaselinePoints(ChartContext context, CartesianChartRenderer renderer)
    {
        PointF[] points = new PointF[context.fzz()];
        PointF baseline = renderer.__n7902699be42c8a8e46fbbb45(context.__n4b227777d4dd1fc61c6f884f().oau(), 0f);
        for (int index = 0; index < points.Length; index++)
        {
            points[index] = baseline;
        }
        return points;
    }

    private void RenderBar(int seriesCount, int seriesIndex, int pointIndex, PointF start, PointF end, ChartSeries series, ChartArea area)
    {
        RectangleF bounds = ComputeBarBounds(seriesCount, seriesIndex, start, end);
        ArcShape shape = ArcShape.fup(bounds);
        SliceStyler.ysx(shape, series.aehq().mje(pointIndex).rau(), (ChartStyle)area.xjt().kjm(), series.aeha());
        area.xjs().fue((Element)shape);
        SliceLabel label = SliceLabel.aegg(pointIndex, series, (ChartModel2)nyp, area, bounds, start, end);
        this.__n5feceb66ffc86f38d952786c(label);
    }

    /// <summary>
    /// Each bar gets slot seriesIndex of seriesCount slots, each nyq wide and centred on end, and
    /// oaz() reverses the slot order. Example for Column with nyq 10, three series and index 0:
    /// groupSize is 30, offset is 0, x is end.X − 15 and width is 10. With oaz() true, offset is 20
    /// and x is end.X + 5. For Bar, y is end.Y + 5 − offset and width is end.X − start.X.
    /// </summary>
    private RectangleF ComputeBarBounds(int seriesCount, int seriesIndex, PointF start, PointF end)
    {
        float groupSize = nyq * seriesCount;
        float offset = nyp.__n4b227777d4dd1fc61c6f884f().oaz()
            ? groupSize - nyq * (seriesIndex + 1)
            : nyq * seriesIndex;
        float left = Direction == BarDirection.Column ? end.X - groupSize / 2f : start.X;
        float top = Direction == BarDirection.Bar ? end.Y + groupSize / 2f - nyq : start.Y;
        float x = Direction == BarDirection.Column ? left + offset : left;
        float y = Direction == BarDirection.Bar ? top - offset : end.Y;
        float width = Direction == BarDirection.Column ? nyq : end.X - start.X;
        float height = Direction == BarDirection.Bar ? nyq : start.Y - end.Y;
        return new RectangleF(x, y, width, height);
    }
}
