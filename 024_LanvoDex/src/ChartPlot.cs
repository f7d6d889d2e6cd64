/*
 * Base class for a chart's plot area. Render records a placement for the plot bounds and then
 * calls the subclass's RenderCore, which draws the series and may collect ChartPath children;
 * ProcessChildren arranges those children afterwards. RenderDispatch fills a legend with one entry
 * per category or one per series, then adds trendline entries. The protected helpers draw drop
 * lines and high-low lines from per-category bound series, which are built from every series in
 * the model on first access. The placement read through RenderContext is null until Render runs.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal abstract class ChartPlot
{
    /// <summary>
    /// Both bound series are built together by ComputeBounds on the first read of LowerBounds or
    /// UpperBounds, and stay null until then.
    /// </summary>
    private ChartSeries lowerBounds;
    private ChartSeries upperBounds;
    private readonly ChartModel model;
    /// <summary>
    /// Replaced on every Render call and null before the first one.
    /// </summary>
    private PlacedElement placement;
    private SeriesRenderer seriesRenderer;

    /// <summary>
    /// Must hold only ChartPath objects, because ProcessChildren casts each element to ChartPath
    /// while iterating.
    /// </summary>
    protected ArrayList children = new ArrayList();

    internal ChartPlot(ChartModel model)
    {
        this.model = model;
    }

    protected abstract void RenderCore(ChartDrawContext drawContext, RenderContext3 context);

    /// <summary>
    /// The placement is assigned before RenderCore so the subclass can read it through
    /// RenderContext while drawing.
    /// </summary>
    internal void Render(ChartDrawContext drawContext, RenderContext3 context)
    {
        placement = new PlacedElement(context, model, drawContext.PlotBounds());
        this.RenderCore(drawContext, context);
    }

    /// <summary>
    /// Category mode builds entries from the first series' category texts; otherwise each series
    /// gets an entry. Trendline entries are added after either branch.
    /// </summary>
    internal void RenderDispatch(LegendBuilder legend, RenderContext3 context)
    {
        if (legend.ShowsCategories())
        {
            this.RenderCategories(legend, context);
        }
        else
        {
            RenderSeries(legend, context);
        }

        TrendlineRenderer.Render(model, legend, context);
    }

    /// <summary>
    /// Call after Render, because the children are gathered while RenderCore runs.
    /// </summary>
    internal void ProcessChildren(RenderContext3 context)
    {
        foreach (ChartPath child in children)
        {
            child.Arrange();
        }
    }

    /// <summary>
    /// Category i takes its colors from GetColors(i) on the first series' writer, while every
    /// symbol keeps the first series' index.
    /// </summary>
    protected virtual void RenderCategories(LegendBuilder legend, RenderContext3 context)
    {
        ChartSeries series = (ChartSeries)model.Series()[0];
        string[] names = GetCategoryNames(model, series);
        for (int i = 0; i < names.Length; i++)
        {
            AddLegendEntry(legend, context, series.SeriesIndex(), series.Writer().GetColors(i), names[i]);
        }
    }

    /// <summary>
    /// When IsReverseOrder holds, entries are added from the last series down to index 0 instead of
    /// in model order.
    /// </summary>
    protected virtual void RenderSeries(LegendBuilder legend, RenderContext3 context)
    {
        if (this.IsReverseOrder)
        {
            for (int i = model.Series().Count - 1; i >= 0; i--)
            {
                ChartSeries series = (ChartSeries)model.Series()[i];
                AddLegendEntry(legend, context, series.SeriesIndex(), series.Labels(), series.DisplayName());
            }
        }
        else
        {
            foreach (ChartSeries series in model.Series())
            {
                AddLegendEntry(legend, context, series.SeriesIndex(), series.Labels(), series.DisplayName());
            }
        }
    }

    private static void AddLegendEntry(LegendBuilder legend, RenderContext3 context, int seriesIndex, ChartColorScheme colors, string text)
    {
        ShapeGroup2 symbol = ChartShapeBuilder.BuildRectangleChart(seriesIndex, colors, legend.Layout().SymbolBounds(), context);
        legend.AddEntry(symbol, text);
    }

    /// <summary>
    /// Only 3D area and 3D line charts get drop lines here. Each point keeps its X and drops to
    /// baseline.Y, so point (40,10) with baseline (0,100) gives a line to (40,100).
    /// </summary>
    protected void RenderDropLines(PointF[] points, PointF baseline, RenderContext3 context, ShapeGroup2 canvas)
    {
        if (model.ChartType() != DmlChartType.Area3DChart && model.ChartType() != DmlChartType.Line3DChart)
        {
            return;
        }

        AxisGroup dropLines = (AxisGroup)model.Attributes().Get(DmlChartAttrs.DropLines);
        foreach (PointF point in points)
        {
            PointF foot = new PointF(point.X, baseline.Y);
            DrawLine(point, foot, dropLines, context, canvas);
        }
    }

    /// <summary>
    /// Area, line and stock charts get drop lines from the bound series; other chart types draw
    /// nothing.
    /// </summary>
    protected void RenderLineSeries(CartesianPlane plane, RenderContext3 context)
    {
        if (model.ChartType() == DmlChartType.AreaChart
            || model.ChartType() == DmlChartType.LineChart
            || model.ChartType() == DmlChartType.StockChart)
        {
            this.DrawSeriesLines(plane, context, true);
        }
    }

    /// <summary>
    /// Only line and stock charts get high-low lines.
    /// </summary>
    protected void RenderSeriesLines(CartesianPlane plane, RenderContext3 context)
    {
        if (model.ChartType() == DmlChartType.LineChart || model.ChartType() == DmlChartType.StockChart)
        {
            this.DrawSeriesLines(plane, context, false);
        }
    }

    /// <summary>
    /// For each point index, the category is read from LowerBounds and the values from both bound
    /// series, and the index is skipped when any of the three is missing. With dropLines set, both
    /// mapped points drop to a shared foot at the lower point's X on the origin's Y; otherwise a
    /// single line joins the lower point to the upper point.
    /// </summary>
    private void DrawSeriesLines(CartesianPlane plane, RenderContext3 context, bool dropLines)
    {
        PointF origin = plane.GetOrigin();
        AxisGroup lineFormat = dropLines
            ? (AxisGroup)model.Attributes().Get(DmlChartAttrs.DropLines)
            : (AxisGroup)model.Attributes().Get(DmlChartAttrs.HiLowLines);

        for (int i = 0; i < model.GetPointCount(); i++)
        {
            DataPoint2 category = LowerBounds.PrimaryData().GetPoint(i);
            DataPoint2 lowerValue = LowerBounds.SecondaryData().GetPoint(i);
            DataPoint2 upperValue = UpperBounds.SecondaryData().GetPoint(i);
            if (category == null || lowerValue == null || upperValue == null)
            {
                continue;
            }

            PointF lowerPoint = plane.MapToPoint(category.GetValue(), lowerValue.GetValue());
            PointF upperPoint = plane.MapToPoint(category.GetValue(), upperValue.GetValue());
            if (dropLines)
            {
                PointF foot = new PointF(lowerPoint.X, origin.Y);
                DrawLine(lowerPoint, foot, lineFormat, context, context.Canvas());
                DrawLine(upperPoint, foot, lineFormat, context, context.Canvas());
            }
            else
            {
                DrawLine(lowerPoint, upperPoint, lineFormat, context, context.Canvas());
            }
        }
    }

    /// <summary>
    /// The stroke combines the given drop-line or high-low format with the theme's line style, and
    /// the line is added to the canvas passed in.
    /// </summary>
    private static void DrawLine(PointF start, PointF end, AxisGroup lineFormat, RenderContext3 context, ShapeGroup2 canvas)
    {
        PdfPath2 line = PdfPath2.CreateLine(start, end);
        line.SetStroke(ChartGeometry.LayoutAxis(lineFormat, (FillStyle)context.Theme().LineStyle(), 0));
        canvas.Add(line);
    }

    /// <summary>
    /// The array has one slot per point of the given series, and slot i holds the text of primary
    /// point i.
    /// </summary>
    internal static string[] GetCategoryNames(ChartModel model, ChartSeries series)
    {
        string[] names = new string[series.PointCount()];
        for (int i = 0; i < series.PointCount(); i++)
        {
            names[i] = series.PrimaryData().GetPoint(i).GetText();
        }
        return names;
    }

    /// <summary>
    /// Null children are ignored, so callers can pass results without checking them.
    /// </summary>
    internal void AddChild(ChartPath child)
    {
        if (child != null)
        {
            children.Add(child);
        }
    }

    internal void AddChildren(ChartPath[] items)
    {
        foreach (ChartPath item in items)
        {
            this.AddChild(item);
        }
    }

    /// <summary>
    /// Created on first access and reused for the rest of the plot's life.
    /// </summary>
    protected SeriesRenderer Drawer
    {
        get
        {
            if (seriesRenderer == null)
            {
                seriesRenderer = new SeriesRenderer(model);
            }
            return seriesRenderer;
        }
    }

    /// <summary>
    /// Both bound series start with empty value lists that take their value types from the first
    /// series' primary and secondary data. For every series and point index, a present category is
    /// appended to both bounds. A present value is appended to upperBounds when that bound has no
    /// point at index i or its point there is larger. It is appended to lowerBounds when that bound
    /// has no point there or its point is smaller.
    /// </summary>
    private void ComputeBounds()
    {
        ChartSeries first = (ChartSeries)model.Series()[0];
        lowerBounds = new ChartSeries();
        lowerBounds.PrimaryData().SetValues(new DataValueList(first.PrimaryData().GetValues().ValueType(), false));
        lowerBounds.SecondaryData().SetValues(new DataValueList(first.SecondaryData().GetValues().ValueType(), false));
        upperBounds = new ChartSeries();
        upperBounds.PrimaryData().SetValues(new DataValueList(first.PrimaryData().GetValues().ValueType(), false));
        upperBounds.SecondaryData().SetValues(new DataValueList(first.SecondaryData().GetValues().ValueType(), false));

        foreach (ChartSeries series in model.Series())
        {
            for (int i = 0; i < model.GetPointCount(); i++)
            {
                DataPoint2 category = series.PrimaryData().GetPoint(i);
                if (category != null)
                {
                    lowerBounds.PrimaryData().GetValues().AddItem(category);
                    upperBounds.PrimaryData().GetValues().AddItem(category);
                }

                DataPoint2 value = series.SecondaryData().GetPoint(i);
                if (value == null)
                {
                    continue;
                }

                DataPoint2 smallest = upperBounds.SecondaryData().GetPoint(i);
                if (smallest == null || smallest.GetValue() > value.GetValue())
                {
                    upperBounds.SecondaryData().GetValues().AddItem(value);
                }

                DataPoint2 largest = lowerBounds.SecondaryData().GetPoint(i);
                if (largest == null || largest.GetValue() < value.GetValue())
                {
                    lowerBounds.SecondaryData().GetValues().AddItem(value);
                }
            }
        }
    }

    /// <summary>
    /// Virtual so subclasses can supply their own bounds; in the base class, reading either
    /// property computes both.
    /// </summary>
    protected virtual ChartSeries LowerBounds
    {
        get
        {
            if (lowerBounds == null)
            {
                ComputeBounds();
            }
            return lowerBounds;
        }
    }

    protected virtual ChartSeries UpperBounds
    {
        get
        {
            if (upperBounds == null)
            {
                ComputeBounds();
            }
            return upperBounds;
        }
    }

    /// <summary>
    /// True only when the model has axis groups, its category axis is vertical and not already
    /// reversed, and the grouping is not stacked. The model must also be a GroupSeriesView, or the
    /// cast throws.
    /// </summary>
    private bool IsReverseOrder
    {
        get
        {
            if (!model.HasAxisGroups())
            {
                return false;
            }

            ChartAxis axis = ((GroupSeriesView)(object)model).CategoryAxis();
            if (!axis.IsVertical() || axis.IsReversedOrder())
            {
                return false;
            }

            return !ChartGeometry.IsStackedGrouping(model);
        }
    }

    /// <summary>
    /// Returns the placement set by the latest Render call.
    /// </summary>
    protected PlacedElement RenderContext
    {
        get { return placement; }
    }
}
