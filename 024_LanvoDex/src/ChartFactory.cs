/*
 * Turns one chart series into a LayoutNode of drawable ChartPath shapes. The first BuildChart
 * reads the chart's DmlChartType and, for some types, its attributes (line markers, radar style,
 * 3D bubbles), then hands the series index, axis and the matching ChartStyleSource geometry to one
 * of four overloads. The overloads produce a filled rectangle, a bubble shape, a line with an
 * optional marker, or a marker alone, and each wraps its path in a new LayoutNode.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal static class ChartFactory
{
    internal static LayoutNode BuildChart(ChartBase dmlChart, ChartSeries series, ChartStyleSource chartStyle, ChartContext3 context)
    {
        LayoutNode item = null;
        bool showMarker;
        bool radarFilled, radarMarker, bubble3D;
        RadarStyle radarStyle;

        DmlChartType chartType = dmlChart.GetDmlChartType();

        switch (chartType)
        {
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
                // Line charts always draw the line; only the marker depends on the ShowMarker
                // attribute, which is unboxed to bool here.
                showMarker = (bool)dmlChart.GetAttributes().Get(DmlChartAttrs.ShowMarker);
                item = BuildChart(true, showMarker, series.Index, series.Axis, chartStyle.StartPoint, chartStyle.EndPoint, chartStyle.MarkerPoint, context);
                break;

            case DmlChartType.ScatterChart:
                // Scatter charts read both flags from the chart object itself, so it must
                // implement IChartOptions or this cast throws InvalidCastException.
                IChartOptions scatter = (IChartOptions)dmlChart;
                item = BuildChart(scatter.ShowLine, scatter.ShowMarker, series.Index, series.Axis, chartStyle.StartPoint, chartStyle.EndPoint, chartStyle.MarkerPoint, context);
                break;

            case DmlChartType.RadarChart:
                radarStyle = (RadarStyle)dmlChart.GetAttributes().Get(DmlChartAttrs.RadarStyle);
                radarFilled = radarStyle == RadarStyle.Filled;
                radarMarker = radarStyle == RadarStyle.Marker;

                // For example, a Filled radar gives a filled rectangle, a Marker radar gives a
                // line plus a marker, and any other radar style gives the line with no marker.
                if (radarFilled)
                    item = BuildChart(series.Index, series.Axis, chartStyle.Bounds, context);
                else
                    item = BuildChart(true, radarMarker, series.Index, series.Axis, chartStyle.StartPoint, chartStyle.EndPoint, chartStyle.MarkerPoint, context);
                break;

            case DmlChartType.BubbleChart:
                bubble3D = (bool)dmlChart.GetAttributes().Get(DmlChartAttrs.Bubble3D);
                item = BuildChart(series.Index, bubble3D, series.Axis, chartStyle.Bounds, context);
                break;

            case DmlChartType.StockChart:
                // Stock charts get only a marker at MarkerPoint, with no line and no rectangle.
                item = BuildChart(series.Index, series.Axis, chartStyle.MarkerPoint, context);
                break;

            default:
                // Any chart type not listed above falls back to a filled rectangle over the
                // style's Bounds.
                item = BuildChart(series.Index, series.Axis, chartStyle.Bounds, context);
                break;
        }
        return item;
    }

    /// <summary>
    /// Builds a rectangle path from the bounds and has NumberFormatter.RenderAxisGroups style it
    /// with the context's AreaFill, using the axis groups and the series index.
    /// </summary>
    internal static LayoutNode BuildChart(int index, AxisInfo axis, RectangleF bounds, ChartContext3 context)
    {
        LayoutNode item = new LayoutNode();
        ChartPath path = ChartPath.FromRectangle(bounds);
        NumberFormatter.RenderAxisGroups(path, axis.Groups, null, (FillStyle2)context.Style.AreaFill, index);
        item.Add(path);
        return item;
    }

    internal static LayoutNode BuildChart(int index, bool is3d, AxisInfo axis, RectangleF bounds, ChartContext3 context)
    {
        LayoutNode item = new LayoutNode();
        // The bubble path comes entirely from ChartBuilder2.Build, with no extra styling here.
        ChartPath path = ChartBuilder2.Build(index, is3d, axis, bounds, context);
        item.Add(path);
        return item;
    }

    /// <summary>
    /// Either part can be turned off, so with both flags false the returned node is empty.
    /// </summary>
    internal static LayoutNode BuildChart(bool drawLine, bool drawMarker, int index, AxisInfo axis,
        PointF start, PointF end, PointF markerPoint, ChartContext3 context)
    {
        LayoutNode item = new LayoutNode();
        if (drawLine)
        {
            PointF[] points = new PointF[] { start, end };
            ChartPath line = ChartPath.FromPoints(points, false);
            // The line path is styled with LineFill rather than AreaFill.
            NumberFormatter.RenderAxisGroups(line, axis.Groups, null, (FillStyle2)context.Style.LineFill, index);
            item.Add(line);
        }
        if (drawMarker)
        {
            ChartPath marker = LineBuilder.CreateMarker(markerPoint, axis.Marker, index, context);
            // CreateMarker can return null, and in that case nothing is added for the marker.
            if (marker != null)
                item.Add(marker);
        }
        return item;
    }

    internal static LayoutNode BuildChart(int index, AxisInfo axis, PointF point, ChartContext3 context)
    {
        LayoutNode item = new LayoutNode();
        ChartPath marker = LineBuilder.CreateMarker(point, axis.Marker, index, context);
        if (marker != null)
            item.Add(marker);
        return item;
    }
}
