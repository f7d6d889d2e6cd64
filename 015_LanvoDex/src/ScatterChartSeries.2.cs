/*
 * A scatter chart series whose style and axis ids live in the attribute store. The X and Y axes
 * are looked up by id in the axes collection on every read, not cached.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ScatterChartSeries : ChartSeriesBase, IAxisProvider
{
    internal override DmlChartType ChartType
    {
        get { return DmlChartType.ScatterChart; }
    }

    internal ScatterStyle ScatterStyle
    {
        get { return (ScatterStyle)this.GetAttributes().GetValue(DmlChartAttrs.ScatterStyle); }
        set { this.GetAttributes().SetValue(DmlChartAttrs.ScatterStyle, value); }
    }

    public ChartAxis XAxis
    {
        get { return GetAxes().Find((int)this.GetAttributes().GetValue(DmlChartAttrs.AxIdX)); }
    }

    public ChartAxis YAxis
    {
        get { return GetAxes().Find((int)this.GetAttributes().GetValue(DmlChartAttrs.AxIdY)); }
    }

    /// <summary>
    /// For this series the primary axis is the Y axis, resolved through the AxIdY attribute.
    /// </summary>
    ChartAxis IAxisProvider.PrimaryAxis()
    {
        return this.YAxis;
    }
}
