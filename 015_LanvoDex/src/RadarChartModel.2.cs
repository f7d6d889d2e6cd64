/*
 * Exposes a radar chart series whose style and axis ids live in its attribute store. Axis lookups
 * read the AxIdX or AxIdY attribute, cast it to int and pass it as the id to ChartAxes().GetAxis;
 * the IAxisProvider category axis is the primary, AxIdX axis.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class RadarChartModel : ChartSeriesBase, IAxisProvider
{
    internal override DmlChartType ChartType()
    {
        return DmlChartType.RadarChart;

    }
    internal RadarStyle RadarStyle()
    {
        return (RadarStyle)Attributes().GetValue(DmlChartAttrs.RadarStyle);

    }
    internal void RadarStyle(RadarStyle style)
    {
        Attributes().SetValue(DmlChartAttrs.RadarStyle, style);

    }
    public ChartAxis PrimaryAxis()
    {
        return ChartAxes().GetAxis((int)Attributes().GetValue(DmlChartAttrs.AxIdX));

    }
    ChartAxis IAxisProvider.CategoryAxis()
    {
        return PrimaryAxis();
    }
    public ChartAxis ValueAxis()
    {
        return ChartAxes().GetAxis((int)Attributes().GetValue(DmlChartAttrs.AxIdY));

    }
}
