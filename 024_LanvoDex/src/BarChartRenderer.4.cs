/*
 * Draws bar or column charts on a cartesian axis. RenderChart picks a clustered or stacked layout
 * from the chart's grouping and then calls lch().num on the canvas. Both layouts first set the
 * shared unitSize field, which is the width of one bar slot, and then call DrawBar for each point.
 * DrawBar turns a base point and a value point into a rectangle via GetBarBounds, styles the
 * shape, adds it to the context and creates its label. unitSize must be set before any DrawBar
 * call, because GetBarBounds reads it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Drawing;

internal partial class BarChartRenderer : ChartRendererBase
{
    public BarChartRenderer(ChartHost host) : base(host)
    {
        // The host must also be a ChartDataSource; otherwise this cast throws
        // InvalidCastException.
        this.chartData = (ChartDataSource) host;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private BarDirection GetDirection()
    {
        return this.chartData.ila();
    }

    /// <summary>
    /// Both branches cast the canvas to CartesianAxisRenderer, so any other canvas type throws
    /// here.
    /// </summary>
    internal override void RenderChart(ChartCanvas canvas, ChartContext context)
    {
        Grouping grouping = this.chartData.ild();
        switch (grouping)
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                this.RenderStacked((CartesianAxisRenderer) canvas, context);
                break;
            case Grouping.Clustered:
            case Grouping.Standard:
            // Standard, and any grouping not listed, falls through to the clustered layout.
            default:
                this.RenderClustered((CartesianAxisRenderer) canvas, context);
                break;
        }
        this.lch().num(canvas, context);
    }

    private void RenderClustered(CartesianAxisRenderer axis, ChartContext context)
    {
        // The slot width is scaled by the number of series, so that all series can sit side by
        // side within one category.
        this.unitSize = axis.ComputeScaledValue(this.chartData.ikq().Count, this.chartData.ilb());
        PointF origin = axis.__naea92132c4cbeb263e6ac2bf();
        int seriesIndex = 0;
        while (seriesIndex < this.chartData.ikq().Count)
        {
            ChartSeriesData series = (ChartSeriesData) this.chartData.ikq()[seriesIndex];
            for (int i = 0; i < series.aotl(); i++)
            {
                ChartSeriesPoint category = series.aoti().arkq(i);
                ChartSeriesPoint value = series.aotj().arkq(i);
                PointF valuePoint;
                // A missing category or value gives a zero-length bar at the origin, so later
                // indices and labels stay aligned.
                if (category != null && value != null)
                {
                    valuePoint = axis.__n7a61b53701befdae0eeeffae(category.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c());
                }
                else
                {
                    valuePoint = origin;
                }
                this.DrawBar(this.chartData.ikq().Count, seriesIndex, i, origin, valuePoint, series, context);
            }
            seriesIndex++;
        }
    }

    private void RenderStacked(CartesianAxisRenderer axis, ChartContext context)
    {
        // Stacked bars share one slot per category, so the width is computed for a single series.
        this.unitSize = axis.ComputeScaledValue(1, this.chartData.ilb());
        // Each point index starts from the same baseline at value 0 and then climbs as each series
        // is drawn.
        PointF[] basePoints = BarChartRenderer.CreateBaselinePoints(this.chartData, axis);
        foreach (ChartSeriesData series in this.chartData.ikq())
        {
            for (int i = 0; i < series.aotl(); i++)
            {
                ChartSeriesPoint category = series.aoti().arkq(i);
                ChartSeriesPoint value = series.aotj().arkq(i);
                PointF valuePoint = category != null && value != null ? axis.__n7a61b53701befdae0eeeffae(category.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c()) : basePoints[i];
                // seriesCount 1 and seriesIndex 0 give no offset inside the group, so every series
                // is drawn in the same slot.
                this.DrawBar(1, 0, i, basePoints[i], valuePoint, series, context);
                // The next series starts where this bar ended; a missing value leaves the base
                // unchanged.
                basePoints[i] = valuePoint;
            }
        }
    }

    private static PointF[] CreateBaselinePoints(ChartDataSource data, CartesianAxisRenderer axis)
    {
        // There is one base per point index, so each series' aotl() must not exceed data.ikw(), or
        // RenderStacked indexes past the array.
        PointF[] points = new PointF[data.ikw()];
        PointF baseline = axis.__n7a61b53701befdae0eeeffae(data.__nd4735e3a265e16eee03f5971().tsg(), 0f);
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = baseline;
        }
        return points;
    }

    private void DrawBar(int seriesCount, int seriesIndex, int pointIndex, PointF basePoint, PointF valuePoint, ChartSeriesData series, ChartContext context)
    {
        RectangleF bounds = this.GetBarBounds(seriesCount, seriesIndex, basePoint, valuePoint);
        BarShape shape = BarShape.ifi(bounds);
        MathHelper.ahmk(shape, series.aots().qrt(pointIndex).xpm(), (ChartStyle) context.agah().nxe(), series.aotc());
        context.agag().iex(shape);
        BarLabel label = BarLabel.aosi(pointIndex, series, this.chartData, context, bounds, basePoint, valuePoint);
        this.__n5feceb66ffc86f38d952786c(label);
    }

    /// <summary>
    /// With unitSize 10 and three series in Column direction, groupSize is 30. For seriesIndex 1
    /// the offset is 10, x2 is value.X - 15 + 10 = value.X - 5 and the width is 10.
    /// </summary>
    private RectangleF GetBarBounds(int seriesCount, int seriesIndex, PointF basePoint, PointF valuePoint)
    {
        float groupSize = this.unitSize * (float) seriesCount;
        float offset;
        // When tsl() is true, the series order inside a group is reversed: with three series,
        // index 0 takes offset 20 and index 2 takes offset 0.
        if (this.chartData.__nd4735e3a265e16eee03f5971().tsl())
        {
            offset = groupSize - this.unitSize * (float) (seriesIndex + 1);
        }
        else
        {
            offset = this.unitSize * (float) seriesIndex;
        }
        float x;
        if (this.GetDirection() == BarDirection.Column)
        {
            x = valuePoint.X - groupSize / 2f;
        }
        else
        {
            x = basePoint.X;
        }
        float y;
        // In Bar direction the group is centred on value.Y, and y2 = y - offset moves each later
        // series up by one unitSize.
        if (this.GetDirection() == BarDirection.Bar)
        {
            y = valuePoint.Y + groupSize / 2f - this.unitSize;
        }
        else
        {
            y = basePoint.Y;
        }
        float x2;
        if (this.GetDirection() == BarDirection.Column)
        {
            x2 = x + offset;
        }
        else
        {
            x2 = x;
        }
        float y2;
        if (this.GetDirection() == BarDirection.Bar)
        {
            y2 = y - offset;
        }
        else
        {
            y2 = valuePoint.Y;
        }
        float width;
        if (this.GetDirection() == BarDirection.Column)
        {
            width = this.unitSize;
        }
        else
        {
            // The width can be negative when the value point lies left of the base point.
            width = valuePoint.X - basePoint.X;
        }
        float height;
        if (this.GetDirection() == BarDirection.Bar)
        {
            height = this.unitSize;
        }
        else
        {
            // Screen Y grows downward, so a value above the base gives a positive height and a
            // value below it gives a negative one.
            height = basePoint.Y - valuePoint.Y;
        }
        return new RectangleF(x2, y2, width, height);
    }
}
