/// <summary>
/// Identifies this chart as the 3D area type by returning DmlChartType.Area3DChart. GetGapDepth and
/// SetGapDepth read and write the GapDepth attribute as an int through the store from ing(). AxisZ
/// reads the AxIdZ attribute as an int and passes it to imx().apuj to get the axis model.
/// </summary>
public class Area3DChartPart : ChartBase , ChartAxisStyle
{
    [System.Runtime.CompilerServices.SpecialName()]
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType __n5feceb66ffc86f38d952786c()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal int GetGapDepth()
    {
        return ((int)this.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth));
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal void SetGapDepth(int gapDepth)
    {
        this.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth, gapDepth);
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public AxisModel AxisZ()
    {
        return this.imx().apuj(((int)this.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ)));
    }
}
