/*
 * Pie chart series that reports its chart type as PieChart and keeps the first slice angle in the
 * series attribute store under FirstSliceAng, so the getter and setter share that one entry.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class PieChartSeries : ChartSeriesBase
{
    [SpecialName]
    internal override DmlChartType ChartType()
    {
        return DmlChartType.PieChart;
    }

    [SpecialName]
    internal virtual int FirstSliceAngle()
    {
        return (int)GetAttributes().GetAttribute(DmlChartAttrs.FirstSliceAng);
    }

    [SpecialName]
    internal virtual void SetFirstSliceAngle(int value)
    {
        GetAttributes().SetAttribute(DmlChartAttrs.FirstSliceAng, value);
    }
}
