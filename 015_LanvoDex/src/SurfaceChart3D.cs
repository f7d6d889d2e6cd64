using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// A surface chart drawn in 3D.
/// </summary>
internal class SurfaceChart3D : SurfaceChart2
{
	#region Properties
	/// <summary>
	/// Only the reported chart type differs from the flat surface chart.
	/// </summary>
	internal override DmlChartType ChartType 
	{ 
		get { return DmlChartType.Surface3DChart; } 
	}
	#endregion
}
