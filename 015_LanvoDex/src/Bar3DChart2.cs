/*
 * Keeps the 3D bar chart settings, gap depth and bar shape, in the attribute store inherited from
 * DmlChartBase, on top of the plain bar chart's settings.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Bar3DChart2 : BarChart2, IBar3DChart
{
    internal override DmlChartType GetChartType()
    {
        return
            DmlChartType.Bar3DChart;
    }

    internal int GetGapDepth()
    {
        return (int)GetAttributes().GetValue(DmlChartAttrs.GapDepth);
    }

    internal void SetGapDepth(int value)
    {
        GetAttributes().SetValue(DmlChartAttrs.GapDepth, value);
    }

    internal Shape GetShape()
    {
        return
            (Shape)GetAttributes().GetValue(DmlChartAttrs.Shape);
    }

    internal void SetShape(Shape value)
    {
        GetAttributes().SetValue(DmlChartAttrs.Shape, value);
    }

    /// <summary>
    /// Looks up the depth axis by the id that the third AssignAxisId call stored under AxIdZ, so
    /// three axis ids and SetAxes must come first.
    /// </summary>
    public ChartAxis GetAxisIdZ()
    {
        return GetAxes().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
    }
}
