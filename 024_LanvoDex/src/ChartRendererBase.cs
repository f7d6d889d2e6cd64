/*
 * Base class for chart renderers. BeginRender builds a ChartModel for the layout's view bounds and
 * then hands off to the subclass's RenderCore, which reads that model through RenderState.
 * RenderAll fills a legend group with one entry per category of the first series or one per
 * series, then calls ChartSeriesRenderer for the group. Subclasses queue data labels into a shared
 * list that RelayoutLabels walks later. High-low lines and up-down bars read two derived series
 * built lazily from all chart series, and the SeriesPainter is created on first use.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal abstract class ChartRendererBase
{
    private ChartSeries openSeries;
    private ChartSeries closeSeries;
    private readonly ChartBase chart;
    private ChartModel renderState;
    private SeriesPainter painter;
    /// <summary>
    /// Holds the labels passed to AddLabel; RelayoutLabels casts every item to LabelLayout as it
    /// loops.
    /// </summary>
    protected ArrayList elements = new ArrayList();

    protected abstract void RenderCore(IPlaneLayout layout, ChartContext context);

    internal ChartRendererBase(ChartBase chart)
    {
        this.chart = chart;
    }

    internal void BeginRender(IPlaneLayout layout, ChartContext context)
    {
        // The model has to exist before RenderCore runs, because RenderState stays null until this
        // line has run.
        this.renderState = new ChartModel(context, chart, layout.ViewBounds);
        this.RenderCore(layout, context);
    }

    internal void RenderAll(GroupContext group, ChartContext context)
    {
        if (group.IsByCategory())
        {
            this.RenderCategoryEntries(group, context);
        }
        else
        {
            RenderAllSeries(group, context);
        }
        ChartSeriesRenderer.RenderSeries(chart, group, context);
    }

    internal void RelayoutLabels(ChartContext context)
    {
        foreach (LabelLayout label in elements)
        {
            label.Relayout();
        }
    }

    protected virtual void RenderCategoryEntries(GroupContext group, ChartContext context)
    {
        // Category names and point formats both come from the first series, so entry i pairs
        // category i with that series' format for point i.
        ChartSeries series = (ChartSeries)chart.GetSeries()[0];
        string[] categoryNames = GetCategoryNames(chart, series);
        for (int i = 0; i < categoryNames.Length; i++)
        {
            AddLegendEntry(group, context, series.GetIndex(), series.GetPointFormats().GetItem(i), categoryNames[i]);
        }
    }

    protected virtual void RenderAllSeries(GroupContext group, ChartContext context)
    {
        // When the order is reversed, the legend lists the last series first, walking indexes from
        // Count - 1 down to 0.
        if (this.ReverseSeriesOrder)
        {
            for (int i = chart.GetSeries().Count - 1; i >= 0; i--)
            {
                ChartSeries series = (ChartSeries)chart.GetSeries()[i];
                AddLegendEntry(group, context, series.GetIndex(), series.GetFormat(), series.GetName());
            }
        }
        else
        {
            foreach (ChartSeries series in chart.GetSeries())
            {
                AddLegendEntry(group, context, series.GetIndex(), series.GetFormat(), series.GetName());
            }
        }
    }

    private static void AddLegendEntry(GroupContext group, ChartContext context, int index, AngleRange format, string name)
    {
        // The key takes its look from the series or point format, combined with the legend group's
        // own shape properties.
        LayoutElement2 key = ChartElementFactory.CreateLegendKey(index, format, group.GetFormat().GetShapeProperties(), context);
        group.AddEntry(key, name);
    }

    protected void RenderDropLines(PointF[] points, PointF basePoint, ChartContext context, LayoutElement2 target)
    {
        // Drop lines are drawn here only for 3D area and 3D line charts; for any other type,
        // target gets nothing.
        if (chart.GetChartType() == DmlChartType.Area3DChart || chart.GetChartType() == DmlChartType.Line3DChart)
        {
            ChartLines dropLines = (ChartLines)chart.GetAttributes().Get(DmlChartAttrs.DropLines);
            foreach (PointF point in points)
            {
                // Each line runs straight down or up to the base point's height, for example point
                // (40, 12) with base (0, 90) gives a line to (40, 90).
                PointF end = new PointF(point.X, basePoint.Y);
                DrawLine(point, end, dropLines, context, target);
            }
        }
    }

    protected void RenderHiLowLines(CartesianChartPlane plane, ChartContext context)
    {
        if (chart.GetChartType() == DmlChartType.AreaChart
            || chart.GetChartType() == DmlChartType.LineChart
            || chart.GetChartType() == DmlChartType.StockChart)
        {
            // Passing true selects the DropLines attribute and the two-segment path in
            // RenderStockLines.
            this.RenderStockLines(plane, context, true);
        }
    }

    protected void RenderUpDownBars(CartesianChartPlane plane, ChartContext context)
    {
        if (chart.GetChartType() == DmlChartType.LineChart || chart.GetChartType() == DmlChartType.StockChart)
        {
            // Passing false selects the HiLowLines attribute, drawn as one segment from high to
            // low.
            this.RenderStockLines(plane, context, false);
        }
    }

    private void RenderStockLines(CartesianChartPlane plane, ChartContext context, bool dropLines)
    {
        PointF anchor = plane.GetAnchorPoint();
        ChartLines lines;
        if (dropLines)
        {
            lines = (ChartLines)chart.GetAttributes().Get(DmlChartAttrs.DropLines);
        }
        else
        {
            lines = (ChartLines)chart.GetAttributes().Get(DmlChartAttrs.HiLowLines);
        }
        // Indexes run up to the chart's largest point count, so any index that lacks a category or
        // either value is skipped.
        for (int index = 0; index < chart.GetMaxPointCount(); index++)
        {
            DataPoint category = OpenSeries.GetCategories().GetPoint(index);
            DataPoint high = OpenSeries.GetValues().GetPoint(index);
            DataPoint low = CloseSeries.GetValues().GetPoint(index);
            if (category == null || high == null || low == null)
            {
                continue;
            }
            // High and low share the category's X, so they map to one vertical position on the
            // plane.
            PointF highPoint = plane.OffsetPoint(category.GetValue(), high.GetValue());
            PointF lowPoint = plane.OffsetPoint(category.GetValue(), low.GetValue());
            if (!dropLines)
            {
                DrawLine(highPoint, lowPoint, lines, context, context.GetTarget());
            }
            else
            {
                // Both high and low connect to a point at the anchor's Y directly below or above
                // the high point.
                PointF dropPoint = new PointF(highPoint.X, anchor.Y);
                DrawLine(highPoint, dropPoint, lines, context, context.GetTarget());
                DrawLine(lowPoint, dropPoint, lines, context, context.GetTarget());
            }
        }
    }

    private static void DrawLine(PointF from, PointF to, ChartLines lines, ChartContext context, LayoutElement2 target)
    {
        LineShape line = LineShape.Create(from, to);
        // The line format is built from the chart's line settings, with the theme's default fill
        // as a base.
        line.SetFormat(ChartFormatHelper.BuildPlotElement(lines, (FillStyle)context.GetTheme().GetDefaultFill(), 0));
        target.Add3(line);
    }

    internal static string[] GetCategoryNames(ChartBase chart, ChartSeries series)
    {
        // The array length equals the series' point count, and entry i holds the text of the
        // category point at index i.
        string[] categoryNames = new string[series.GetPointCount()];
        for (int i = 0; i < series.GetPointCount(); i++)
        {
            categoryNames[i] = series.GetCategories().GetPoint(i).GetText();
        }
        return categoryNames;
    }

    internal void AddLabel(LabelLayout label)
    {
        // Null labels are ignored, so AddLabels accepts arrays with empty slots.
        if (label == null)
        {
            return;
        }
        elements.Add(label);
    }

    internal void AddLabels(LabelLayout[] labels)
    {
        for (int index = 0; index < labels.Length; index++)
        {
            LabelLayout label = labels[index];
            this.AddLabel(label);
        }
    }

    /// <summary>
    /// Created on first access and reused for every later call.
    /// </summary>
    protected SeriesPainter Painter
    {
        get
        {
            if (painter == null)
            {
                painter = new SeriesPainter(chart);
            }
            return painter;
        }
    }

    /// <summary>
    /// Both derived series start with references to the first series' category and value formulas,
    /// then scan every series at every index below the chart's maximum point count.
    /// </summary>
    private void BuildOpenCloseSeries()
    {
        ChartSeries first = (ChartSeries)chart.GetSeries()[0];
        openSeries = new ChartSeries();
        openSeries.GetCategories().SetReference(new ChartValueReference(first.GetCategories().GetData().GetFormula(), false));
        openSeries.GetValues().SetReference(new ChartValueReference(first.GetValues().GetData().GetFormula(), false));
        closeSeries = new ChartSeries();
        closeSeries.GetCategories().SetReference(new ChartValueReference(first.GetCategories().GetData().GetFormula(), false));
        closeSeries.GetValues().SetReference(new ChartValueReference(first.GetValues().GetData().GetFormula(), false));
        foreach (ChartSeries series in chart.GetSeries())
        {
            for (int index = 0; index < chart.GetMaxPointCount(); index++)
            {
                DataPoint category = series.GetCategories().GetPoint(index);
                if (category != null)
                {
                    // Categories are appended for each series that has one at this index, so they
                    // repeat once per series.
                    openSeries.GetCategories().GetData().Add(category);
                    closeSeries.GetCategories().GetData().Add(category);
                }
                DataPoint value = series.GetValues().GetPoint(index);
                if (value == null)
                {
                    continue;
                }
                DataPoint low = closeSeries.GetValues().GetPoint(index);
                // A value goes into the close series when it has no point at this index yet or its
                // point there is larger; for example, values 5 then 3 at index 0 both get
                // appended, since 3 is smaller than 5.
                if (low == null || low.GetValue() > value.GetValue())
                {
                    closeSeries.GetValues().GetData().Add(value);
                }
                DataPoint high = openSeries.GetValues().GetPoint(index);
                // The open series mirrors this and takes a value when the slot is empty or its
                // stored value is smaller.
                if (high == null || high.GetValue() < value.GetValue())
                {
                    openSeries.GetValues().GetData().Add(value);
                }
            }
        }
    }

    /// <summary>
    /// Reading either OpenSeries or CloseSeries builds both series at once, so the other getter
    /// finds its field already set.
    /// </summary>
    protected virtual ChartSeries OpenSeries
    {
        get
        {
            if (openSeries == null)
            {
                BuildOpenCloseSeries();
            }
            return openSeries;
        }
    }

    protected virtual ChartSeries CloseSeries
    {
        get
        {
            if (closeSeries == null)
            {
                BuildOpenCloseSeries();
            }
            return closeSeries;
        }
    }

    /// <summary>
    /// True only when the chart has axes, the primary axis is vertical and not reversed, and the
    /// grouping is not stacked.
    /// </summary>
    private bool ReverseSeriesOrder
    {
        get
        {
            if (!chart.HasAxes())
            {
                return false;
            }
            ChartAxis axis = ((IChannelPair)chart).Primary;
            if (!axis.IsVertical())
            {
                return false;
            }
            if (axis.IsReversed())
            {
                return false;
            }
            // For example, a vertical, non-reversed primary axis with clustered grouping gives
            // true, so the legend lists series bottom to top.
            return !ChartFormatHelper.IsStackedGrouping(chart);
        }
    }

    protected ChartModel RenderState
    {
        get
        {
            return renderState;
        }
    }
}
