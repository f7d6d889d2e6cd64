/// <summary>
/// Value axis for surface charts that always reports itself stacked and counts one category fewer
/// than kyy.ᜏ() holds. In a 3D surface chart it sets the rotation from ᜯ() divided by kyy.ggo().
/// Otherwise it zeroes kzp, divides kyu() evenly across the categories and fixes label angles at
/// 90.
/// </summary>
internal class SurfaceChartAxis : ValueAxisRenderer
{
    internal SurfaceChartAxis(ChartModel chart, AxisModel axis, ChartGroup group, System.Drawing.RectangleF bounds, bool flag) : base(chart, axis, group, bounds, flag)
    {
    }

    protected override void UpdateScale()
    {
        if (IsSurface3D())
        {
            SetRotation(ᜯ() / kyy.ggo());
            return;
        }
        kzp = 0f;
        // With five items in kyy.ᜏ(), GetCategoryCount gives 4, so kzq is kyu() / 4.
        kzq = kyu() / GetCategoryCount();
    }

    protected override int GetLabelAngle()
    {
        if (!IsSurface3D())
        {
            return 90;
        }
        return base.GetLabelAngle();
    }

    protected override int GetCategoryCount()
    {
        // A list of one item gives zero categories.
        return kyy.ᜏ().Count - 1;
    }

    protected override bool IsStacked()
    {
        return true;
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation GetOrientation()
    {
        return kyn.ᜈ().ᜁ();
    }

    internal DataPoint[] GetSeries()
    {
        return kyn.ᜬ().ᜇ();
    }

    private bool IsSurface3D()
    {
        return kyy.ᜀ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart;
    }
}
