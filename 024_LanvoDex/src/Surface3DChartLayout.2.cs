/*
 * Sets up the layout values for a 3D chart, with one path for surface charts and another for every
 * other chart type. IsSurfaceChart picks the branch in ComputeLayout and in GetRotationAngle, and
 * GetLastSeriesIndex supplies the divisor for the non-surface spacing.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Surface3DChartLayout : ChartViewBase
{
    internal Surface3DChartLayout(ChartModel aChart, ChartOptions aOptions, ChartArea aPlotArea, RectangleF seriesBounds, Boolean renderSeriesLabel)
        : base(aChart, aOptions, aPlotArea, seriesBounds, renderSeriesLabel)
    {
    }

    protected override void ComputeLayout()
    {
        if (IsSurfaceChart())
        {
            // The surface path hands the whole computation to ᜀ, using ᜯ() divided by luc.hbm().
            ᜀ(ᜯ() / luc.hbm());
            return;
        }
        lur = 0f;
        // With four entries in luc.ᜏ(), the divisor is 3, so the spacing is lty() / 3.
        lus = lty() / GetLastSeriesIndex();
    }

    protected override int GetRotationAngle()
    {
        if (IsSurfaceChart())
        {
            return base.GetRotationAngle();
        }
        // Charts that are not surface charts skip the base angle and always use 90.
        return 90;
    }

    protected override int GetLastSeriesIndex()
    {
        // An empty collection gives -1, and a single entry gives 0.
        return luc.ᜏ().Count - 1;
    }

    protected override bool IsDefaultLayout()
    {
        return true;
    }

    internal Orientation GetOrientation()
    {
        return ltr.ᜈ().ᜁ();
    }

    internal ChartElement[] GetSeries()
    {
        return ltr.ᜬ().ᜇ();
    }

    private bool IsSurfaceChart()
    {
        return luc.ᜀ() == DmlChartType.Surface3DChart;
    }
}
