/// <summary>
/// Axis renderer whose scale depends on the chart type. For a 3-D surface chart, the unit length
/// comes from the rotation angle divided by the model's depth factor, and the base plot size is
/// kept. For any other chart, the axis offset is zero, the axis length is split evenly across the
/// series count, and the plot size is fixed at 90. The series count is one less than the model's
/// series collection, and the axis always reports itself as inverted.
/// </summary>
internal class Surface3DChartElement : ChartAxisRenderer
{
    internal Surface3DChartElement(ChartContext2 context, ChartArea area, AxisOptions options, System.Drawing.RectangleF bounds, bool isSecondary)
        : base(context, area, options, bounds, isSecondary)
    {
    }

    protected override void ComputeScaleFactor()
    {
        if (IsSurfaceChart())
        {
            SetLengthFromAngle(RotationAngle() / ChartModel.DepthFactor());
            return;
        }

        axisOffset = 0f;
        // Example: an axis length of 300 with 4 series gives a SeriesCount of 3, so each unit is
        // 100.
        unitLength = AxisLength() / SeriesCount();
    }

    protected override int PlotSize()
    {
        if (!IsSurfaceChart())
        {
            return 90;
        }

        return base.PlotSize();
    }

    protected override int SeriesCount()
    {
        // The result is one fewer than the number of series in the model.
        return ChartModel.Series().Count - 1;
    }

    protected override bool IsInverted()
    {
        return true;
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation Orientation()
    {
        return ChartDataSource.Scaling().Orientation();
    }

    internal ChartSeries[] DataSeries()
    {
        return ChartDataSource.SeriesCollection().ToArray();
    }

    private bool IsSurfaceChart()
    {
        return ChartModel.ChartType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart;
    }
}
