using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class RadarChartGroup : ChartGroup, IAxisProvider
{
    internal override DmlChartType ChartType()
    {
        return DmlChartType.RadarChart;
    }

    internal RadarStyle Style
    {
        get { return (RadarStyle)Attributes().Get(DmlChartAttrs.RadarStyle); }
        set { Attributes().Set(DmlChartAttrs.RadarStyle, value); }
    }

    public ChartAxis AxisX
    {
        get { return PlotArea().GetAxis((int)Attributes().Get(DmlChartAttrs.AxIdX)); }
    }

    ChartAxis IAxisProvider.XAxis()
    {
        return AxisX;
    }

    public ChartAxis AxisY
    {
        get { return PlotArea().GetAxis((int)Attributes().Get(DmlChartAttrs.AxIdY)); }
    }
}
