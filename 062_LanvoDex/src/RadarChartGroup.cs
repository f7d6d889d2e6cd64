/*
 * Describes a radar chart group whose style and two axis ids live in the group's attribute store.
 * The axes are looked up by those ids on every access, so changing an id changes which axis is
 * returned.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class RadarChartGroup : ChartGroup, IChartAxisPair
{
    internal override DmlChartType GetChartType()
    {
        return DmlChartType.RadarChart;
    }

    internal RadarStyle Style
    {
        get { return (RadarStyle)GetAttributes().GetValue(DmlChartAttrs.RadarStyle); }
        set { GetAttributes().SetValue(DmlChartAttrs.RadarStyle, value); }
    }

    public ChartAxis AxisX
    {
        get { return GetAxes().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdX)); }
    }

    /// <summary>
    /// Through IChartAxisPair, Leading maps to the X axis and Trailing maps to the Y axis.
    /// </summary>
    ChartAxis IChartAxisPair.Leading()
    {
        return AxisX;
    }

    public ChartAxis AxisY
    {
        get { return GetAxes().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdY)); }
    }

    ChartAxis IChartAxisPair.Trailing()
    {
        return AxisY;
    }
}
