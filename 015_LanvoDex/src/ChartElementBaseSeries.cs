/// <summary>
/// Bar chart variant that reports its chart type as Bar3DChart and keeps its settings as attributes
/// in the store returned by iay(). Each getter casts the stored value back to its type: GapDepth to
/// int, Shape to the Shape enum. Each setter writes the raw value under the same attribute key.
/// </summary>
internal class ChartElementBaseSeries : BarChart2, IPageContent
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType __n5feceb66ffc86f38d952786c()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GapDepth()
	{
		return (int)iay().aisx(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGapDepth(int A_0)
	{
		iay().aisx(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth, A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape Shape()
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape)iay().aisx(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetShape(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape A_0)
	{
		iay().aisx(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape, A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ChartAxis Source()
	{
		// The AxIdZ attribute holds an axis id. It is cast to int and resolved through ias().alkj
		// to the ChartAxis it names.
		return ias().alkj((int)iay().aisx(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
	}
}
