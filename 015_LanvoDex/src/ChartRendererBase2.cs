/*
 * Base for chart renderers that draws legend entries, drop lines and high-low lines, and collected
 * parts for one chart. Subclasses implement RenderPlot. The group layout and a pair of derived low
 * and high series are built lazily on first request and then cached. The low and high series
 * combine every series point by point, keeping the smallest and largest value at each index. The
 * line drawing reads that pair through LowSeries and HighSeries. Parts registered through AddPart
 * are kept in insertion order and drawn later by DrawParts.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal abstract class ChartRendererBase2
{
    private readonly ChartBase chart;
    /// <summary>
    /// Null until GroupLayout first creates it.
    /// </summary>
    private ChartGroupLayout groupLayout;
    /// <summary>
    /// This field and highSeries are filled together by BuildLowHighSeries, so a request for either
    /// builds both.
    /// </summary>
    private SeriesData lowSeries;
    private SeriesData highSeries;
    /// <summary>
    /// Holds only non-null entries, since AddPart filters them, and DrawParts casts each one to
    /// BarPart.
    /// </summary>
    private readonly System.Collections.ArrayList parts = new System.Collections.ArrayList();

    internal ChartRendererBase2(ChartBase chart)
    {
        this.chart = chart;
    }

    internal abstract void RenderPlot(IChartPlane plane, ChartRenderContext context);

    protected ChartGroupLayout GroupLayout()
    {
        if (groupLayout == null)
        {
            groupLayout = new ChartGroupLayout(chart);
        }
        return groupLayout;
    }

    protected virtual SeriesData LowSeries()
    {
        if (lowSeries == null)
        {
            this.BuildLowHighSeries();
        }
        return lowSeries;
    }

    protected virtual SeriesData HighSeries()
    {
        if (highSeries == null)
        {
            this.BuildLowHighSeries();
        }
        return highSeries;
    }

    /// <summary>
    /// A single-entry legend lists the categories of the first series, and any other legend lists
    /// one entry per series.
    /// </summary>
    internal void Render(ChartLegendLayout legend, ChartRenderContext context)
    {
        if (legend.HasSingleEntry)
        {
            this.RenderCategoryPoints(legend, context);
        }
        else
        {
            RenderSeriesPoints(legend, context);
        }
    }

    /// <summary>
    /// Calls ablj on each part in the order it was added.
    /// </summary>
    internal void DrawParts(ChartRenderContext context)
    {
        foreach (BarPart part in parts)
        {
            part.ablj();
        }
    }

    /// <summary>
    /// Reads only the first series and makes one legend entry per category name, with the shape
    /// built from that series and kfr(index).
    /// </summary>
    protected virtual void RenderCategoryPoints(ChartLegendLayout legend, ChartRenderContext context)
    {
        SeriesData firstSeries = (SeriesData)chart.GetSeriesList()[0];
        string[] names = GetCategoryNames(chart, firstSeries);
        for (int index = 0; index < names.Length; index++)
        {
            Node2 shape = ShapeFactory.mzw(firstSeries.abme(), firstSeries.abmu().kfr(index), legend.LegendBounds, context);
            legend.AddEntries((PathSegment)shape, names[index]);
        }
    }

    /// <summary>
    /// One entry per series, labeled with that series' abmv value.
    /// </summary>
    protected virtual void RenderSeriesPoints(ChartLegendLayout legend, ChartRenderContext context)
    {
        foreach (SeriesData series in chart.GetSeriesList())
        {
            Node2 shape = ShapeFactory.mzw(series.abme(), series.abmt(), legend.LegendBounds, context);
            legend.AddEntries((PathSegment)shape, series.abmv());
        }
    }

    /// <summary>
    /// Does nothing unless the chart type is area, 3D area, line, 3D line or stock.
    /// </summary>
    protected void RenderDropLines(CartesianChartRenderer renderer, ChartRenderContext context)
    {
        if (chart.__n5feceb66ffc86f38d952786c() != DmlChartType.AreaChart
            && chart.__n5feceb66ffc86f38d952786c() != DmlChartType.Area3DChart
            && chart.__n5feceb66ffc86f38d952786c() != DmlChartType.LineChart
            && chart.__n5feceb66ffc86f38d952786c() != DmlChartType.Line3DChart
            && chart.__n5feceb66ffc86f38d952786c() != DmlChartType.StockChart)
        {
            return;
        }
        this.RenderLines(renderer, context, true);
    }

    /// <summary>
    /// High-low lines are limited to line, 3D line and stock charts, a narrower set than drop
    /// lines.
    /// </summary>
    protected void RenderLineMarkers(CartesianChartRenderer renderer, ChartRenderContext context)
    {
        if (chart.__n5feceb66ffc86f38d952786c() != DmlChartType.LineChart
            && chart.__n5feceb66ffc86f38d952786c() != DmlChartType.Line3DChart
            && chart.__n5feceb66ffc86f38d952786c() != DmlChartType.StockChart)
        {
            return;
        }
        this.RenderLines(renderer, context, false);
    }

    /// <summary>
    /// With dropLines true, the DropLines format is used and both the low and the high point get a
    /// line down to the origin's Y. Otherwise the HiLowLines format joins the low point to the high
    /// point. Any index missing a category, a low value or a high value is skipped.
    /// </summary>
    private void RenderLines(CartesianChartRenderer renderer, ChartRenderContext context, bool dropLines)
    {
        PointF origin = renderer.GetOrigin();
        ActionElement lineFormat;
        if (dropLines)
        {
            lineFormat = (ActionElement)chart.GetAttributes().GetValue(DmlChartAttrs.DropLines);
        }
        else
        {
            lineFormat = (ActionElement)chart.GetAttributes().GetValue(DmlChartAttrs.HiLowLines);
        }
        for (int index = 0; index < chart.GetMaxPointCount(); index++)
        {
            ChartPointGroup category = LowSeries().abmk().adru(index);
            ChartPointGroup lowValue = LowSeries().abml().adru(index);
            ChartPointGroup highValue = HighSeries().abml().adru(index);
            if (category == null || lowValue == null || highValue == null)
            {
                continue;
            }
            PointF lowPoint = renderer.ToPoint(category.__n5feceb66ffc86f38d952786c(), lowValue.__n5feceb66ffc86f38d952786c());
            PointF highPoint = renderer.ToPoint(category.__n5feceb66ffc86f38d952786c(), highValue.__n5feceb66ffc86f38d952786c());
            if (dropLines)
            {
                // Both points share one category, so the low point's X serves for both. For
                // example, low (40,120), high (40,60) and origin Y 200 give two lines that end at
                // (40,200).
                PointF axisPoint = new PointF(lowPoint.X, origin.Y);
                DrawLine(lowPoint, axisPoint, lineFormat, context);
                DrawLine(highPoint, axisPoint, lineFormat, context);
            }
            else
            {
                DrawLine(lowPoint, highPoint, lineFormat, context);
            }
        }
    }

    /// <summary>
    /// Builds a segment from start to end, styles it with AxisMath.wcz applied to lineFormat, and
    /// hands it to context.uuc().
    /// </summary>
    internal static void DrawLine(PointF start, PointF end, ActionElement lineFormat, ChartRenderContext context)
    {
        BitmapData2 line = BitmapData2.__n7b1a278f5abe8e9da907fc9c(start, end);
        line.eub(AxisMath.wcz(lineFormat, (DrawingPart)context.uud().ijj(), 0));
        context.uuc().ets((PathSegment)line);
    }

    internal static string[] GetCategoryNames(ChartBase chart, SeriesData series)
    {
        // The array is sized by abmn, and each slot holds the AxisMath.wcz text of that index's
        // category.
        string[] names = new string[series.abmn()];
        for (int index = 0; index < series.abmn(); index++)
        {
            names[index] = AxisMath.wcz(series.abmk().adru(index));
        }
        return names;
    }

    internal void AddPart(BarPart part)
    {
        if (part != null)
        {
            parts.Add(part);
        }
    }

    /// <summary>
    /// A null element of newParts is dropped by AddPart.
    /// </summary>
    internal void AddParts(BarPart[] newParts)
    {
        foreach (BarPart part in newParts)
        {
            this.AddPart(part);
        }
    }

    private void BuildLowHighSeries()
    {
        // Both derived series are seeded from the first series' abmk and abml data before the scan
        // over all series.
        SeriesData firstSeries = (SeriesData)chart.GetSeriesList()[0];
        lowSeries = new SeriesData();
        lowSeries.abmk().adru(new AxisValue(firstSeries.abmk().adrt().uwc(), false));
        lowSeries.abml().adru(new AxisValue(firstSeries.abml().adrt().uwc(), false));
        highSeries = new SeriesData();
        highSeries.abmk().adru(new AxisValue(firstSeries.abmk().adrt().uwc(), false));
        highSeries.abml().adru(new AxisValue(firstSeries.abml().adrt().uwc(), false));
        foreach (SeriesData series in chart.GetSeriesList())
        {
            for (int index = 0; index < chart.GetMaxPointCount(); index++)
            {
                ChartPointGroup category = series.abmk().adru(index);
                if (category != null)
                {
                    // The category is recorded in both derived series, so low and high points line
                    // up on the same category.
                    lowSeries.abmk().adrt().uvz(category);
                    highSeries.abmk().adrt().uvz(category);
                }
                ChartPointGroup value = series.abml().adru(index);
                if (value == null)
                {
                    continue;
                }
                ChartPointGroup highCurrent = highSeries.abml().adru(index);
                // Strict comparisons keep the earlier series' value on a tie. For example, series
                // values [3,7] and [5,2] give a high of [5,7] and a low of [3,2].
                if (highCurrent == null || highCurrent.__n5feceb66ffc86f38d952786c() < value.__n5feceb66ffc86f38d952786c())
                {
                    highSeries.abml().adrt().uvz(value);
                }
                ChartPointGroup lowCurrent = lowSeries.abml().adru(index);
                if (lowCurrent == null || lowCurrent.__n5feceb66ffc86f38d952786c() > value.__n5feceb66ffc86f38d952786c())
                {
                    lowSeries.abml().adrt().uvz(value);
                }
            }
        }
    }
}
