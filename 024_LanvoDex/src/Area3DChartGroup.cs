/*
 * Describes a 3D area chart group. It reports its chart type, reads and writes the gap depth in
 * its attribute set, and resolves its z-axis from a stored axis id.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using System.Runtime.CompilerServices;

internal class Area3DChartGroup : ChartGroupBase, ChartArea
{
    [SpecialName]
    internal override DmlChartType ChartType()
    {
        return DmlChartType.Area3DChart;
    }

    [SpecialName]
    internal int GapDepth()
    {
        return (int)GetAttributes().GetValue(DmlChartAttrs.GapDepth);
    }

    [SpecialName]
    internal void GapDepth(int value)
    {
        GetAttributes().SetValue(DmlChartAttrs.GapDepth, value);
    }

    [SpecialName]
    public AxisData ZAxis()
    {
        // The stored z-axis id is looked up in the owning chart space.
        var axis = GetChartSpace().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
        return axis;
    }
}
