/*
 * Specializes axis rendering with two scaling modes, chosen by whether the chart type is
 * Surface3DChart. Surface charts scale through SetDirection and keep the base start angle. Other
 * charts reset udh to zero, divide uca() by the entry count minus one, and start at 90 degrees.
 * The axis always reports itself as reversed.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartAxisLayout : ChartAxisRenderer
{
    internal ChartAxisLayout(ChartHost2 host, AxisContext axis, RenderContext context, RectangleF area, bool flag)
        : base(host, axis, context, area, flag)
    {
    }

    protected override void ComputeScale()
    {
        if (this.IsSurfaceChart())
        {
            this.SetDirection(this.ubz() / this.ucf.ioi());
        }
        else
        {
            this.udh = 0f;
            this.udi = this.uca() / this.__n6b51d431df5d7f141cbececc();
        }
    }

    protected override int GetStartAngle()
    {
        if (!this.IsSurfaceChart())
        {
            return 90;
        }
        return base.GetStartAngle();
    }

    /// <summary>
    /// One less than the entry count, so five entries give ComputeScale a divisor of 4.
    /// </summary>
    protected override int __n6b51d431df5d7f141cbececc()
    {
        return this.ucf.ioc().Count - 1;
    }

    protected override bool IsReversed()
    {
        return true;
    }

    internal Orientation Orientation
    {
        get { return this.ubr.uhp().agwi(); }
    }

    internal DataPoint[] Series
    {
        get { return this.ubr.uhu().rax(); }
    }

    private bool IsSurfaceChart()
    {
        return this.ucf.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart;
    }
}
