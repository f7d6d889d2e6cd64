/*
 * Axis layout that branches on whether the chart is a 3-D surface chart. Surface charts keep the
 * base rotation and size the length vector from the inner width divided by the series count; other
 * charts rotate 90 degrees and step vertically through the categories.
 */
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Surface3DAxis : AxisLayout
{
    #region ctor
    internal Surface3DAxis(ChartHost2 chart,
     ISourceWrapper container, ChartContext layout, RectangleF innerRect, bool isBarOfPie)
        : base(chart, container, layout, innerRect, isBarOfPie)
    {
    }
    #endregion

    #region Properties
    protected override int RotationAngle
    {
        get
        {
            if (!this.IsSurfaceChart)
            {
                return 90;
            }
            return base.RotationAngle;
        }
    }

    protected override int Left
    {
        get
        {
            // One less than the category count, i.e. the gaps between categories: 5 categories
            // give 4.
            return this.chart.GetCategories().Count - 1;
        }
    }

    protected override bool Bottom
    {
        get
        {
            return true;
        }
    }

    internal Orientation Orientation
    {
        get
        {
            return this.SecondaryAxis.GetScaling().GetOrientation();
        }
    }

    internal DataPoint[] Series
    {
        get
        {
            return this.SecondaryAxis.GetSeries().ToArray();
        }
    }

    private bool IsSurfaceChart
    {
        get
        {
            return this.chart.GetChartType() == DmlChartType.Surface3DChart;
        }
    }
    #endregion

    #region Protected Methods
    protected override void DoLayout()
    {
        if (this.IsSurfaceChart)
        {
            this.SetLengthVector(this.InnerWidth / this.chart.GetSeriesCount());
            return;
        }
        // Non-surface charts step only along Y; e.g. InnerHeight 200 with 5 categories gives Left
        // 4 and a vectorY of 50.
        this.vectorX = 0f;
        this.vectorY = this.InnerHeight / this.Left;
    }
    #endregion
}
