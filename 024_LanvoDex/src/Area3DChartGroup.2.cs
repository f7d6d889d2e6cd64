/// <summary>
/// Represents a 3D area chart group. It reports Area3DChart as its chart type and keeps its gap
/// depth in the shared attribute store. It resolves its source axis by looking up the AxIdZ
/// attribute value in the plot area's element store.
/// </summary>
internal class Area3DChartGroup : AreaChartOptions, ISourceWrapper {
	internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType __n5feceb66ffc86f38d952786c() {
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart;
	}

	internal int GapDepth {
		get { return (int)GetAttributes().anhu(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth); }
		set { GetAttributes().anhu(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth, value); }
	}

	public ChartAxis Source() {
		return GetPlotArea().GetElement((int)GetAttributes().anhu(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
	}

	public Area3DChartGroup() {
	}
}
