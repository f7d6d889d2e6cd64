/// <summary>
/// Represents data to plot in series.
/// </summary>
internal class DataPoint
{
    /// <summary>
    /// This index is zero-based. BuildLabel shows it one-based, so index 0 produces "Series 1".
    /// </summary>
    private int index = 0;
    private int offset = 0;
    private bool visible = false;
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape marker;
    private ItemRegistry format;
    private SeriesData values;
    private DmlChartBase series;
    private SeriesData categories;
    /// <summary>
    /// The X and Y error bars are assigned only through AttachErrorBar, and each stays null until a
    /// bar of that direction is attached.
    /// </summary>
    private ErrorBarModel xErrorBar;
    private SeriesData labels;
    private ErrorBarModel yErrorBar;
    private SeriesData bubbleSizes;
    private TrendlineFormat plotLayout;
    private SeriesTextSource trendLine;
    /// <summary>
    /// Created once per data point and returned by GetOptions for the object's whole lifetime.
    /// </summary>
    readonly private ParseState2 valueAdapter = new ParseState2();

    internal DataPoint()
    {
        // The cache is given this data point, so it holds a back-reference. Refresh later calls
        // its Synchronize.
        categoryAdapter = new StateCache(this);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetIndex()
    {
        return this.index;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIndex(int value)
    {
        this.index = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetOffset()
    {
        return this.offset;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOffset(int value)
    {
        this.offset = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetVisible()
    {
        return this.visible;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetVisible(bool value)
    {
        this.visible = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape GetMarker()
    {
        return this.marker;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetMarker(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape value)
    {
        this.marker = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesData GetLabels()
    {
        // Labels, bubble sizes, categories and values are all created on first access. These
        // getters never return null, but reading them adds an empty SeriesData as a side effect.
        if (this.labels == null)
            this.labels = new SeriesData();
        return this.labels;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesData GetBubbleSizes()
    {
        if (this.bubbleSizes == null)
            this.bubbleSizes = new SeriesData();
        return this.bubbleSizes;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesData GetCategories()
    {
        if (this.categories == null)
            this.categories = new SeriesData();
        return this.categories;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetValueCount()
    {
        // A positive index on the active label series wins, then one on the bubble-size series,
        // otherwise the count is 0. For example, labels with index 0 and bubble sizes with index 5
        // give 5.
        if (this.GetLabels().ActiveSeries != null && this.GetLabels().ActiveSeries.Index > 0)
            return this.GetLabels().ActiveSeries.Index;

        if (this.GetBubbleSizes().ActiveSeries != null && this.GetBubbleSizes().ActiveSeries.Index > 0)
            return this.GetBubbleSizes().ActiveSeries.Index;

        return 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesData GetValues()
    {
        if (this.values == null)
            this.values = new SeriesData();
        return this.values;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ErrorBarModel GetXErrorBar()
    {
        // This stays null until an error bar with direction X is attached.
        return this.xErrorBar;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ErrorBarModel GetYErrorBar()
    {
        return this.yErrorBar;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ItemRegistry GetFormat()
    {
        return this.format;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFormat(ItemRegistry value)
    {
        this.format = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal TrendlineFormat GetPlotLayout()
    {
        return this.plotLayout;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPlotLayout(TrendlineFormat value)
    {
        this.plotLayout = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesTextSource GetTrendLine()
    {
        return this.trendLine;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTrendLine(SeriesTextSource value)
    {
        this.trendLine = value;
    }
    readonly private StateCache categoryAdapter;
    [System.Runtime.CompilerServices.SpecialName]
    internal ParseState2 GetOptions()
    {
        return this.valueAdapter;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal StateCache GetRenderer()
    {
        return this.categoryAdapter;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string BuildLabel()
    {
        // Text from the trend-line source takes precedence over the numbered default label.
        if (this.GetTrendLine() != null)
        {
            return this.GetTrendLine().BuildText();
        }
        else
        {
            return "Series " + (this.GetIndex() + 1);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal DmlChartBase GetSeries()
    {
        return this.series;
    }

    internal void AttachErrorBar(ErrorBarModel value)
    {
        // The error bar is linked back to this data point before it is stored.
        value.Series2(this);
        // X direction goes to the X slot. Y and any other direction go to the Y slot. Attaching a
        // second bar of the same direction replaces the first.
        switch (value.Direction2())
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X:
                this.xErrorBar = value;
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.Y:
            default:
                this.yErrorBar = value;
                break;
        }
    }

    internal void SetSeries(DmlChartBase value)
    {
        this.series = value;
    }

    internal void Refresh()
    {
        // Categories are rebuilt from bubble sizes before the renderer synchronizes. The renderer
        // holds this data point, so it finds the rebuilt categories.
        this.CopyBubbleSizesToCategories();

        this.GetRenderer().Synchronize();
    }

    private void CopyBubbleSizesToCategories()
    {
        // Without an active bubble-size series, the existing categories are left as they are.
        if (this.GetBubbleSizes().ActiveSeries == null)
            return;

        // The category series is replaced with a new one that has the same value type and label.
        // Entries are cloned so the two series do not share entry objects.
        this.GetCategories().ActiveSeries = new ChartValueSeries(this.GetBubbleSizes().ActiveSeries.ValueType, false);
        this.GetCategories().ActiveSeries.SetLabel(this.GetBubbleSizes().ActiveSeries.Label);

        for (int i = 0; i < this.GetBubbleSizes().ActiveSeries.Index; i++)
        {
            DataPoint2 cateAnchor = this.GetBubbleSizes().GetEntry(i);
            // Null entries are skipped, so the categories can end up shorter than Index. For
            // example, Index 3 with entry 1 null yields two clones.
            if (cateAnchor != null)
                this.GetCategories().ActiveSeries.Add(cateAnchor.Clone());
        }
    }
}
