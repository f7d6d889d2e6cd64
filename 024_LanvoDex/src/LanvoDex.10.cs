/// <summary>
/// Defines two chart base types. ChartComponent is a visitable element that carries a context and
/// can be copied shallowly. ChartGroup stores its settings and series in an attribute bag and sorts
/// its chart type into axis and depth-axis cases. It assigns axis ids in call order, caches the
/// largest point count across its series, rewrites numeric series values into stacked running sums
/// or percentages, and passes drawing to a renderer it builds on first use.
/// </summary>
internal abstract class ChartComponent {
    private ChartContext2 context;

    public abstract void Accept(ChartVisitor visitor);

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares the same context object and any
    /// other referenced objects.
    /// </summary>
    public virtual ChartComponent Clone() {
        return (ChartComponent)MemberwiseClone();
    }

    internal ChartContext2 Context {
        get { return context; }
        set { context = value; }
    }

    protected ChartComponent() {
    }
}

internal abstract class ChartGroup {
    private int axisCount;

    private ChartLayout layout;

    private ChartRenderer renderer;

    internal abstract LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ChartType { get; }

    internal ChartLayout Layout {
        get { return layout; }
        set { layout = value; }
    }

    /// <summary>
    /// Throws when no series has been added, because the ArrayList indexer is read at position 0.
    /// </summary>
    internal ChartData FirstSeries {
        get { return (ChartData)Series[0]; }
    }

    /// <summary>
    /// Reads the series list from the attribute bag on each access, so callers change the stored
    /// list itself.
    /// </summary>
    internal System.Collections.ArrayList Series {
        get { return (System.Collections.ArrayList)attributes.amor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Series); }
    }

    internal bool VaryColors {
        get { return (bool)Attributes.amor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.VaryColors); }
        set { Attributes.amor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.VaryColors, value); }
    }

    internal DataLabels DataLabels {
        get { return (DataLabels)Attributes.amor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DLbls); }
        set { Attributes.amor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DLbls, value); }
    }

    internal ChartAttributeBag Attributes {
        get { return attributes; }
    }

    /// <summary>
    /// The pie, doughnut and of-pie types return false, and so does any type not listed here.
    /// </summary>
    internal bool HasAxes {
        get {
            switch (ChartType)
            {
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.AreaChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.StockChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.ScatterChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BarChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BubbleChart:
                    return true;
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.PieChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.OfPieChart:
                    return false;
            }
            return false;
        }
    }

    /// <summary>
    /// The value is computed once and then kept. With no series the loop never raises it above the
    /// -1 sentinel, so the method returns -1 and scans again on every call. Series added after the
    /// first scan do not update the cached value.
    /// </summary>
    internal int GetMaxPointCount() {
        if (maxPointCount < 0)
        {
            foreach (ChartData series in Series)
            {
                maxPointCount = System.Math.Max(maxPointCount, series.aptk());
            }
        }
        return maxPointCount;
    }

    /// <summary>
    /// Built through the factory on first use and reused after that, so the three Draw methods
    /// share one renderer.
    /// </summary>
    private ChartRenderer Renderer {
        get {
            if (renderer == null)
            {
                renderer = ChartRendererFactory.ime(this);
            }
            return renderer;
        }
    }

    internal bool HasDepthAxis {
        get {
            switch (ChartType)
            {
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart:
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Each call fills the next slot by position. The first call sets X, the second Y, and the
    /// third and fourth both set Z, so the fourth overwrites the third. A fifth call throws, and
    /// the counter is not advanced. For example, ids 10, 20 and 30 give X=10, Y=20 and Z=30.
    /// </summary>
    internal void SetAxisId(int axisId) {
        switch (axisCount)
        {
            case 0:
                attributes.amor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX, axisId);
                break;
            case 1:
                attributes.amor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY, axisId);
                break;
            case 2:
            case 3:
                attributes.amor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ, axisId);
                break;
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("3q", 0));
        }
        axisCount++;
    }

    internal void AddSeries(ChartData series) {
        // The series is linked to this group before it is stored in the list.
        series.aptb(this);
        Series.Add(series);
    }

    /// <summary>
    /// Nothing changes when there are no series or when grouping is unset (0) or Standard.
    /// </summary>
    internal void ComputeStackedValues() {
        if (Series.Count == 0)
        {
            return;
        }
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping grouping = (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)Attributes.amor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
        if (grouping == 0 || grouping == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Standard)
        {
            return;
        }
        bool percentStacked = grouping == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked;
        float[] totals = ChartMath.aifi(this);
        // One running sum per point index, carried from series to series in list order, so each
        // series ends up holding the cumulative total of itself and all earlier numeric series.
        float[] sums = new float[GetMaxPointCount()];
        foreach (ChartData series in Series)
        {
            SeriesValues values = series.apti();
            if (values.asly().aguq() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric)
            {
                // A series whose values are not numeric is skipped entirely and adds nothing to
                // the running sums.
                continue;
            }
            for (int index = 0; index < GetMaxPointCount(); index++)
            {
                AxisLabel point = values.asly(index);
                // A missing point (null) or a non-numeric point adds 0 to the sum and carries no
                // text. The series still gets a value at that index, which covers series shorter
                // than the longest one.
                bool isNumeric = point != null && point.wag() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric;
                string text = isNumeric ? ((ChartPointValue)point).aigc() : null;
                sums[index] += isNumeric ? point.wai() : 0f;
                // Percent stacking divides the running sum by the total for that index. For
                // example, with values 2 then 3 at index 0 and totals[0] of 5, the first series
                // gets 0.4 and the second 1.0. Plain stacking stores 2 and 5.
                float value = percentStacked ? sums[index] / totals[index] : sums[index];
                values.asly().agun(new ChartPointValue(index, (double)value, text));
            }
        }
    }

    /// <summary>
    /// True only for exactly one series whose aptr().raj() check also holds.
    /// </summary>
    internal virtual bool IsSingleSeries {
        get { return Series.Count == 1 && FirstSeries.aptr().raj(); }
    }

    internal void DrawAxis(ChartAxis axis, ChartElement element) {
        Renderer.lgr(axis, element);
    }

    internal void DrawLegend(ChartLegend legend, ChartElement element) {
        Renderer.lgs(legend, element);
    }

    internal void Draw(ChartElement element) {
        Renderer.__n5feceb66ffc86f38d952786c(element);
    }

    private readonly ChartAttributeBag attributes = new ChartAttributeBag();

    /// <summary>
    /// The -1 sentinel marks the count as not yet computed.
    /// </summary>
    private int maxPointCount = -1;

    protected ChartGroup() {
    }
}
