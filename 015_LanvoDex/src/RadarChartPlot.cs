/// <summary>
/// Radar chart plot that reports RadarChart as its type and keeps its radar style and two axis ids
/// in the shared chart attributes. The axes themselves are not stored here. Each read looks up the
/// AxIdX or AxIdY id in the chart's axis collection, so the ids must be set before AxisX,
/// GetCategoryAxis or AxisY are used.
/// </summary>
internal class RadarChartPlot : ChartBase, IAxisProvider
{
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ChartType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart;
        }
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle GetRadarStyle()
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.RadarStyle);
    }

    internal void SetRadarStyle(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle style)
    {
        GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.RadarStyle, style);
    }

    public ChartAxis GetCategoryAxis()
    {
        // The attribute is unboxed as int, so it must hold an int.
        return GetAxes().GetAxis((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
    }

    ChartAxis IAxisProvider.AxisX
    {
        get
        {
            return this.GetCategoryAxis();
        }
    }

    public ChartAxis AxisY
    {
        get
        {
            return GetAxes().GetAxis((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
        }
    }
}
