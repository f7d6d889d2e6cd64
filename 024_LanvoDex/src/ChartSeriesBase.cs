using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents the area chart.
/// </summary>
internal class ChartSeriesBase : ChartContext, ChartAxisSet
{
    /// <summary>
    /// Returns the <see cref="DmlChartType.AreaChart"/> type.
    /// </summary>
    internal override DmlChartType ChartType
    {
        get
        {
            return DmlChartType.AreaChart;
        }
    }

    internal AxisLine DropLines
    {
        get
        {
            return (AxisLine)base.Attributes[DmlChartAttrs.DropLines];
        }
    }

    internal bool HasDropLines
    {
        get
        {
            return (bool)base.Attributes[DmlChartAttrs.IsDropLinesVisible];
        }
    }

    /// <summary>
    /// Gets or sets the grouping.
    /// </summary>
    /// <value>The grouping.</value>
    internal Grouping GroupingValue
    {
        get { return (Grouping)Attributes[DmlChartAttrs.Grouping]; }
        set { Attributes[DmlChartAttrs.Grouping] = value; }
    }

    /// <summary>
    /// Gets the horizontal axis.
    /// </summary>
    /// <value>The X axis.</value>
    public ChartAxis2 PrimaryAxis
    {
        get { return Parent.GetChartById((int)Attributes[DmlChartAttrs.AxIdX]); }
    }

    /// <summary>
    /// Gets the vertical axis.
    /// </summary>
    /// <value>The Y axis.</value>
    public ChartAxis2 YAxis
    {
        get { return Parent.GetChartById((int)Attributes[DmlChartAttrs.AxIdY]); }
    }
}
