/*
 * Holds one chart group's settings and series in an attribute store, fills in stacked data points
 * and hands drawing to a renderer that is made on first use. BarChart2 sets the chart type to bar
 * and reads bar-only settings and its X and Y axes from the same store. Axis ids go in through
 * AddAxisId, and the axis collection goes in through SetAxes. Series go in through SetSeries, and
 * their order decides the running totals that ComputeDataPoints builds.
 */
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal abstract class ChartBase
{
    /// <summary>
    /// Every setting and the series list live in this store, so subclasses read and write them by
    /// key and do not use fields of their own.
    /// </summary>
    private readonly ChartAttributes attributes = new ChartAttributes();

    /// <summary>
    /// Counts the AddAxisId calls that have succeeded, which picks the X, Y or Z slot for the next
    /// id.
    /// </summary>
    private int axisIdIndex;

    /// <summary>
    /// A value below zero means the count is not yet worked out, so GetCategoryCount looks at the
    /// series again.
    /// </summary>
    private int categoryCount = -1;

    private AxisCollection axes;

    private ChartRendererBase2 renderer;

    protected ChartBase()
    {
    }

    internal abstract DmlChartType GetChartType();

    internal AxisCollection GetAxes()
    {
        return this.axes;
    }

    /// <summary>
    /// Throws if the series list is empty, because an ArrayList throws for index 0 when it has no
    /// items.
    /// </summary>
    internal SeriesData GetFirstSeries()
    {
        return (SeriesData)this.GetSeriesList()[0];
    }

    internal ArrayList GetSeriesList()
    {
        return (ArrayList)this.attributes.GetValue(DmlChartAttrs.Series);
    }

    internal bool GetVaryColors()
    {
        return (bool)this.GetAttributes().GetValue(DmlChartAttrs.VaryColors);
    }

    internal void SetVaryColors(bool value)
    {
        this.GetAttributes().SetValue(DmlChartAttrs.VaryColors, value);
    }

    internal DataLabels GetDataLabels()
    {
        return (DataLabels)this.GetAttributes().GetValue(DmlChartAttrs.DLbls);
    }

    internal void SetDataLabels(DataLabels value)
    {
        this.GetAttributes().SetValue(DmlChartAttrs.DLbls, value);
    }

    internal ChartAttributes GetAttributes()
    {
        return this.attributes;
    }

    /// <summary>
    /// Returns true only for the chart types listed here; every other type counts as having no
    /// axes.
    /// </summary>
    internal bool HasAxes()
    {
        switch (this.GetChartType())
        {
            case DmlChartType.AreaChart:
            case DmlChartType.Area3DChart:
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.StockChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
            case DmlChartType.BarChart:
            case DmlChartType.Bar3DChart:
            case DmlChartType.SurfaceChart:
            case DmlChartType.Surface3DChart:
            case DmlChartType.BubbleChart:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Gets the number of points in a series, assuming that all series
    /// contain the same number of points.
    /// Returns -1 if no points are present.
    /// </summary>
    internal int GetCategoryCount()
    {
        if (this.categoryCount < 0)
        {
            // Takes the largest point count of all series. For example, series with 3 and 5 points
            // give 5. With no series the value stays at -1, so the next call looks again.
            foreach (SeriesData current in this.GetSeriesList())
            {
                this.categoryCount = System.Math.Max(this.categoryCount, current.GetPointCount());
            }
        }

        return this.categoryCount;
    }

    /// <summary>
    /// The renderer is made on the first Render call and then reused, so it is built from the
    /// chart's state at that moment.
    /// </summary>
    private ChartRendererBase2 GetRenderer()
    {
        if (this.renderer == null)
        {
            this.renderer = RendererFactory.CreateRenderer(this);
        }

        return this.renderer;
    }

    /// <summary>
    /// The first call sets the X axis id, the second the Y id and the third the Z id. A fourth call
    /// throws, and the counter does not move.
    /// </summary>
    internal void AddAxisId(int aAxIdValue)
    {
        switch (this.axisIdIndex)
        {
            case 0:
                this.attributes.SetValue(DmlChartAttrs.AxIdX, aAxIdValue);
                break;
            case 1:
                this.attributes.SetValue(DmlChartAttrs.AxIdY, aAxIdValue);
                break;
            case 2:
                this.attributes.SetValue(DmlChartAttrs.AxIdZ, aAxIdValue);
                break;
            default:
                throw new System.ArgumentException();
        }
        this.axisIdIndex++;
    }

    internal void SetAxes(AxisCollection aAxes)
    {
        this.axes = aAxes;
    }

    /// <summary>
    /// The series gets its parent before it joins the list, so it can already reach this group when
    /// it is stored.
    /// </summary>
    internal void SetSeries(SeriesData aSeriesItemAction)
    {
        aSeriesItemAction.SetParentChartGroup(this);
        this.GetSeriesList().Add(aSeriesItemAction);
    }

    internal void ComputeDataPoints()
    {
        Grouping grouping = (Grouping)this.GetAttributes().GetValue(DmlChartAttrs.Grouping);

        // Standard grouping and the zero value need no running totals, so the points stay as read.
        if (grouping == 0 || grouping == Grouping.Standard)
        {
            return;
        }

        bool isPercentStacked = grouping == Grouping.PercentStacked;

        float[] calculatedScalingFactors = AxisMath.GetCalculatedScalingFactors(this);

        // Holds one running total per category, summed over the series in list order.
        float[] array = new float[this.GetCategoryCount()];

        foreach (SeriesData current in this.GetSeriesList())
        {
            ValueCollection value = current.GetValues();

            // Series whose values are not numeric add nothing to the totals and get no new points.
            if (value.GetValueDimension().GetValueType() != DmlChartValueType.Numeric)
            {
                continue;
            }

            for (int i = 0; i < this.GetCategoryCount(); i++)
            {
                DataPoint point = (DataPoint)value.GetPoint(i);

                string pointDescription;

                if (point != null)
                {
                    pointDescription = point.GetText();
                }
                else
                {
                    pointDescription = null;
                }

                // A missing point counts as 0 and gets a null text. For example, series A with 2
                // and 3 followed by series B with 4 and missing gives B the appended points 6 and
                // 3.
                array[i] += (point != null ? point.GetValue() : 0f);

                // With percent stacking, each running total is divided by that category's factor
                // from AxisMath; otherwise the raw total is kept.
                float val = isPercentStacked ? array[i] / calculatedScalingFactors[i] : array[i];

                value.GetValueDimension().AppendValue(new DataPoint(i, val, pointDescription));
            }
        }
    }

    /// <summary>
    /// All three Render overloads pass the call to the same cached renderer.
    /// </summary>
    internal void Render(IChartPlane aPlane, ChartRenderContext aContext)
    {
        this.GetRenderer().RenderPlane(aPlane, aContext);
    }

    internal void Render(ChartLegendLayout aLayout, ChartRenderContext aContext)
    {
        this.GetRenderer().Render(aLayout, aContext);
    }

    internal void Render(ChartRenderContext aContext)
    {
        this.GetRenderer().Render(aContext);
    }
}

internal class BarChart2 : ChartBase, IChartElement
{
    public BarChart2()
    {
    }

    internal override DmlChartType GetChartType()
    {
        return DmlChartType.BarChart;
    }

    internal BarDirection GetBarDirection()
    {
        return (BarDirection)base.GetAttributes().GetValue(DmlChartAttrs.BarDir);
    }

    internal void SetBarDirection(BarDirection value)
    {
        base.GetAttributes().SetValue(DmlChartAttrs.BarDir, value);
    }

    internal int GetGapWidth()
    {
        return (int)base.GetAttributes().GetValue(DmlChartAttrs.GapWidth);
    }

    internal void SetGapWidth(int value)
    {
        base.GetAttributes().SetValue(DmlChartAttrs.GapWidth, value);
    }

    internal Grouping GetGrouping()
    {
        return (Grouping)base.GetAttributes().GetValue(DmlChartAttrs.Grouping);
    }

    internal void SetGrouping(Grouping value)
    {
        base.GetAttributes().SetValue(DmlChartAttrs.Grouping, value);
    }

    internal int GetOverlap()
    {
        return (int)base.GetAttributes().GetValue(DmlChartAttrs.Overlap);
    }

    internal void SetOverlap(int value)
    {
        base.GetAttributes().SetValue(DmlChartAttrs.Overlap, value);
    }

    internal ActionElement GetSeriesLines()
    {
        return (ActionElement)base.GetAttributes().GetValue(DmlChartAttrs.SerLines);
    }

    public Axis GetXAxis()
    {
        // Looks up the id stored by the first AddAxisId call, so SetAxes and that call must come
        // before this one.
        return base.GetAxes().GetAxisWithID((int)base.GetAttributes().GetValue(DmlChartAttrs.AxIdX));
    }

    public Axis GetYAxis()
    {
        return base.GetAxes().GetAxisWithID((int)base.GetAttributes().GetValue(DmlChartAttrs.AxIdY));
    }
}
