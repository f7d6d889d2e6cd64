/*
 * Draws a chart's plot area and each of its charts into one container on the render context, and
 * translates that container to the chart bounds. Render runs its steps in a fixed order.
 * FindNaturalSize lays out the axis collection and creates or reuses one Canvas3 renderer per
 * group key. It then takes the largest margin on each side across those renderers and gives the
 * shared margins to every cached renderer. RenderPlotArea draws the plot area from those margins,
 * and RenderCharts draws each chart through its cached renderer.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartRenderer
{
    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="ChartRenderer" />
    ///   class.
    /// </summary>
    /// <param name="reportContext">
    ///   The report Context.
    /// </param>
    /// <param name="canvas">The canvas.</param>
    /// <param name="bounds">The bounds.</param>
    internal ChartRenderer(ChartHost2 reportContext,
        RenderContext canvas, RectangleF bounds)
    {
        _reportContext = reportContext;
        _chartInfo = reportContext.GetAxisCollection();
        _scaledChartLocation = bounds;
        // _chartBounds is the given bounds shifted by the collection's layout.
        // _scaledChartLocation keeps the given bounds, and only its size is used, by the pie
        // renderer.
        _chartBounds = FormatHelper.OffsetRect(bounds, _chartInfo.GetLayout(), canvas);
        _canvas = canvas;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Renders this instance.
    /// </summary>
    internal void Render()
    {
        PageObject container = new PageObject();
        _canvas.BeginContainer(container);

        // This must run first: GetContentBounds reads the margins it sets, and RenderCharts reuses
        // the renderers it caches with those margins applied.
        this.FindNaturalSize();

        this.RenderPlotArea();

        this.RenderCharts();

        // The transform moves everything in the container to the chart bounds' origin, because
        // content bounds are computed relative to that origin.
        container.SetTarget(new TransformMatrix());
        container.GetTarget().Translate(_chartBounds.X, _chartBounds.Y);

        _canvas.EndContainer();
    }

    /// <summary>
    ///   Renders the plot area.
    /// </summary>
    private void RenderPlotArea()
    {
        SeriesBase style;
        // A chart with a parent chart uses the embedded series style; other charts use the default
        // series style.
        if (_reportContext.GetParentChart() != null)
        {
            style = _canvas.GetStyleSet().GetEmbeddedSeries();
        }
        else
        {
            style = _canvas.GetStyleSet().GetDefaultSeries();
        }

        RectangleF bounds = this.GetContentBounds();
        TextElement plotArea = TextElement.FromRectangle(bounds);
        FormatHelper.UpdateSeriesValues(plotArea, _chartInfo.GetPlotAreaFormat(), null, style, 1);

        // The plot area is added only when its format produced non-empty content, so an
        // unformatted plot area draws nothing.
        if (plotArea.GetContent() != null && !plotArea.GetContent().IsEmpty())
        {
            _canvas.GetElements().Add(plotArea);
        }
    }

    /// <summary>
    /// Find out natural size of all charts
    /// </summary>
    private void FindNaturalSize()
    {
        _chartInfo.Layout(_chartBounds, _canvas);

        foreach (ChartContext dmlChart in _chartInfo.GetCharts())
        {
            Canvas3 renderer = this.GetRendererGroup(dmlChart);
            this.UpdateMargins(renderer);
        }

        // A second pass is needed because the maximum is known only after every renderer has been
        // visited. For example, left margins of 10 and 25 give both renderers 25, so their plot
        // areas line up.
        foreach (DictionaryEntry entry in _mapKeyToNaturalSize)
        {
            Canvas3 renderer = (Canvas3) entry.Value;
            renderer.SetMargins(_plotLeftMargin, _plotRightMargin, _plotTopMargin, _plotBottomMargin);
        }
    }

    /// <summary>
    /// Takes the largest margins of all charts.
    /// </summary>
    /// <param name="renderer">chart renderer</param>
    private void UpdateMargins(Canvas3 renderer)
    {
        // The margins start at 0 and only grow, so each one ends up as the largest value reported
        // for that side and never goes below 0.
        _plotLeftMargin = Math.Max(_plotLeftMargin, renderer.GetLeftMargin());
        _plotRightMargin = Math.Max(_plotRightMargin, renderer.GetRightMargin());
        _plotTopMargin = Math.Max(_plotTopMargin, renderer.GetTopMargin());
        _plotBottomMargin = Math.Max(_plotBottomMargin, renderer.GetBottomMargin());
    }

    /// <summary>
    /// gets renderer which has natral size
    /// </summary>
    /// <param name="dmlChart">chart</param>
    /// <returns>no fixed size chart instance</returns>
    private Canvas3 GetRendererGroup(
        ChartContext dmlChart)
    {
        // Charts with the same key share one renderer and one layout. Every chart that is not a
        // chart group maps to key 0.
        object key = GetDmlChartGroupKey(dmlChart);
        Canvas3 renderer = 
            (Canvas3)_mapKeyToNaturalSize[key];

        if (renderer != null)
        {
            return renderer;
        }

        // On a cache miss the renderer is chosen by chart type. Radar charts get a polar renderer,
        // pie types get the pie renderer, and surface types get an axis layout. All other types
        // depend on whether the chart has axes.
        switch (dmlChart.GetChartType())
        {
            case DmlChartType.RadarChart:
                renderer = new PolarPlaneRenderer(
                    (ChartAxisSet)dmlChart,
                    _canvas, _chartBounds, ShouldLayoutUsingPlotArea());
                break;
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                renderer = new PieChartRenderer(
                    _reportContext,
                    _canvas, _chartBounds, _scaledChartLocation.Size, ShouldLayoutUsingPlotArea());
                break;
            case DmlChartType.SurfaceChart:
            case DmlChartType.Surface3DChart:
                renderer = new ChartAxisLayout(
                    _reportContext, (AxisContext)dmlChart,
                    _canvas, _chartBounds, ShouldLayoutUsingPlotArea());
                break;
            case DmlChartType.ScatterChart:
            case DmlChartType.BarChart:
            case DmlChartType.Bar3DChart:
            default:
                if (dmlChart.HasAxes())
                {
                    renderer = new ChartAxisRenderer(
                        _reportContext, (AxisContext)dmlChart,
                        _canvas, _chartBounds, ShouldLayoutUsingPlotArea());
                }
                else
                {
                    renderer = new ChartPlaneRenderer(
                        _reportContext, (ChartAxisSet)dmlChart,
                        _canvas, _chartBounds, ShouldLayoutUsingPlotArea());
                }
                break;
        }

        // Caching the renderer lets RenderChartRegion get back the same instance that
        // FindNaturalSize gave the shared margins to.
        _mapKeyToNaturalSize[key] = renderer;

        return renderer;
    }

    /// <summary>
    ///   Gets the key identifying the pair of natural size and chart.
    /// </summary>
    /// <remarks>
    ///   The key combines the identifiers of the chart group's two axes.
    /// </remarks>
    private static long GetDmlChartGroupKey(ChartContext dmlChart)
    {
        if (!dmlChart.IsChartGroup())
        {
            return 0;
        }

        ChartAxisSet group = (ChartAxisSet) dmlChart;
        long hi = group.GetCategoryAxis().GetId();
        long lo = group.GetValueAxis().GetId();
        // The category axis id goes in the high 32 bits and the value axis id in the low bits. For
        // example, ids 3 and 7 give 12884901888 + 7 = 12884901895.
        return (hi << 32) + lo;
    }

    /// <summary>
    ///   Renders the charts.
    /// </summary>
    private void RenderCharts()
    {
        foreach (ChartContext dmlChart in _chartInfo.GetCharts())
        {
            this.RenderChartRegion(dmlChart);
        }
    }

    /// <summary>
    /// Draw a single chart's region
    /// </summary>
    /// <param name="dmlChart">single chart</param>
    private void RenderChartRegion(ChartContext dmlChart)
    {
        // Charts that share a key also share this renderer, so its size and aspect steps run again
        // for each such chart.
        Canvas3 rendererGroup = this.GetRendererGroup(dmlChart);

        rendererGroup.FindNaturalSize();
        rendererGroup.FindChangeAspect();
        PageObject container = new PageObject();
        RectangleF chartBounds = rendererGroup.GetChartBounds();
        // The chart-bounds rectangle is attached to the container only when the renderer reports
        // non-empty bounds.
        if (!chartBounds.IsEmpty)
        {
            container.SetSibling(TextElement.FromRectangle(rendererGroup.GetChartBounds()));
        }
        _canvas.BeginContainer(container);
        dmlChart.ChartRegion(rendererGroup, _canvas);
        _canvas.EndContainer();
        // Draw is called after the container is closed, so its output does not go inside that
        // container.
        dmlChart.Draw(_canvas);
        rendererGroup.FinishLayout();
    }

    /// <summary>
    ///   Gets the bounds of the plot area content.
    /// </summary>
    internal RectangleF GetContentBounds()
    {
        // An embedded chart's plot area fills the whole chart bounds, and the margins are ignored.
        if (_reportContext.GetParentChart() != null)
        {
            return new RectangleF(0f, 0f, _chartBounds.Width, _chartBounds.Height);
        }

        // For example, a width of 400 with left and right margins of 30 and 10 gives x = 30 and a
        // width of 360.
        return new RectangleF(
            _plotLeftMargin, _plotTopMargin, this.GetPlotAreaWidth(), this.GetPlotAreaHeight());
    }

    #region Private method
    /// <summary>
    /// Computes the width of the plot area.
    /// </summary>
    /// <returns></returns>
    float GetPlotAreaWidth()
    {
        return _chartBounds.Width - (_plotLeftMargin + _plotRightMargin);
    }

    /// <summary>
    /// Computes the height of the plot area.
    /// </summary>
    /// <returns></returns>
    float GetPlotAreaHeight()
    {
        return _chartBounds.Height - (_plotTopMargin + _plotBottomMargin);
    }

    /// <summary>
    /// Determines whether to layout based on the plotarea
    /// </summary>
    /// <returns></returns>
    bool ShouldLayoutUsingPlotArea()
    {
        // This is false when the collection has no layout. It is true only when the layout targets
        // the inner area.
        return (_chartInfo.GetLayout() != null) &&
            (this._chartInfo.GetLayout().GetLayoutTarget() ==
                LayoutTarget.Inner);
    }

    #endregion

    #endregion

    #region Fields

    readonly AxisCollection _chartInfo;
    readonly ChartHost2 _reportContext;

    /// <summary>
    /// Maps each group key from GetDmlChartGroupKey to its Canvas3 renderer. It is filled lazily by
    /// GetRendererGroup.
    /// </summary>
    readonly Hashtable _mapKeyToNaturalSize = new Hashtable();
    readonly RenderContext _canvas;

    readonly RectangleF _scaledChartLocation;
    readonly RectangleF _chartBounds;

    /// <summary>
    /// These are the largest per-side margins found across all renderers. They are 0 until
    /// FindNaturalSize runs.
    /// </summary>
    float _plotLeftMargin ;
    float _plotRightMargin;
    float _plotTopMargin;
    float _plotBottomMargin;

    #endregion
}
