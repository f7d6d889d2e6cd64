/*
 * Represents a 3D area chart on top of the shared DML chart adapter. Gap depth is read from and
 * written to the chart's attribute store, and the Z axis is found by taking its stored axis id and
 * looking it up in the chart's axes.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class Area3DChart2 : DmlChartAdapter, IBar3DChart
{
    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType GetChartType()
    {
        return DmlChartType.Area3DChart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetGapDepth()
    {
        return (int)this.GetAttributes().GetAttribute(DmlChartAttrs.GapDepth);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetGapDepth(int value)
    {
        this.GetAttributes().SetAttribute(DmlChartAttrs.GapDepth, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ChartAxis GetAxisIdZ()
    {
        // The AxIdZ attribute is cast to int and used as the lookup key, so it must hold the same
        // id the Z axis was registered under.
        return this.GetAxes().GetAxis((int)GetAttributes().GetAttribute(DmlChartAttrs.AxIdZ));
    }
}
