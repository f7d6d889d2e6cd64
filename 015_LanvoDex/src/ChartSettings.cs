/*
 * Holds chart-level display flags and references to axis, legend, text, layout and gridline
 * objects, and answers title queries through ITitleSettings. ApplyNamedActions supplies a title to
 * the host document when the host has none. ChartHost and LayoutInfo must be set before that call.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.Actions;

internal class ChartSettings : ITitleSettings
{
    private bool showTitle;
    private bool showLegend;
    private bool showDataTable;
    private AxisBinding primaryAxis;
    private AxisBinding secondaryAxis;
    private AxisBinding categoryAxis;
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs displayBlanks;
    private LegendModel appearance;
    private ShapeRegistry textStyle;
    private ChartPlotter layoutInfo;
    private DisplayOptions gridlines;
    private ChartDocument chartHost;

    internal bool ShowTitle
    {
        get { return this.showTitle; }
        set { this.showTitle = value; }
    }

    internal bool ShowLegend
    {
        get { return this.showLegend; }
        set { this.showLegend = value; }
    }

    internal bool ShowDataTable
    {
        get { return this.showDataTable; }
        set { this.showDataTable = value; }
    }

    internal AxisBinding PrimaryAxis
    {
        get { return this.primaryAxis; }
        set { this.primaryAxis = value; }
    }

    internal AxisBinding SecondaryAxis
    {
        get { return this.secondaryAxis; }
        set { this.secondaryAxis = value; }
    }

    internal AxisBinding CategoryAxis
    {
        get { return this.categoryAxis; }
        set { this.categoryAxis = value; }
    }

    internal DisplayBlanksAs DisplayBlanks
    {
        get { return this.displayBlanks; }
        set { this.displayBlanks = value; }
    }

    internal LegendModel Appearance
    {
        get { return this.appearance; }
        set { this.appearance = value; }
    }

    internal ShapeRegistry TextStyle
    {
        get { return this.textStyle; }
        set { this.textStyle = value; }
    }

    internal ChartPlotter LayoutInfo
    {
        get { return this.layoutInfo; }
        set { this.layoutInfo = value; }
    }

    internal DisplayOptions Gridlines
    {
        get { return this.gridlines; }
        set { this.gridlines = value; }
    }

    /// <summary>
    /// Returns early when there is no host or the host already has a title, so an existing title is
    /// never replaced. LayoutInfo is read without a null check, so it must be set whenever
    /// ChartHost is set.
    /// </summary>
    public void ApplyNamedActions()
    {
        if (ChartHost == null)
        {
            return;
        }
        if (ChartHost.GetTitle() != null)
        {
            return;
        }
        // Fallback title, kept unless the single-chart, single-series case below applies.
        string title = PdfNamedAction.b(null, 3);
        // For example, one chart with one series takes that series' label, while two charts, or
        // one chart with two series, keep the fallback. The casts throw if the items are not of
        // the expected types.
        if (LayoutInfo.GetSeriesItems().Count == 1)
        {
            DmlChartBase chart = (DmlChartBase)LayoutInfo.GetSeriesItems()[0];
            if (chart.GetSeriesList().Count == 1)
            {
                title = ((DataPoint)chart.GetSeriesList()[0]).BuildLabel();
            }
        }
        ChartHost.SetTitle(TextLayoutHelper.CreateTextContainer(title));
    }

    public ChartDocument ChartHost
    {
        get { return this.chartHost; }
        set { this.chartHost = value; }
    }

    /// <summary>
    /// Fixed at Top; no setter exists.
    /// </summary>
    public TitlePosition TitlePosition
    {
        get { return TitlePosition.Top; }
    }

    public bool IsTitleVisible()
    {
        return this.ShowTitle;
    }

    /// <summary>
    /// Always reports support; whether the title shows is decided separately by ShowTitle.
    /// </summary>
    public bool IsSupported()
    {
        return true;
    }
}
