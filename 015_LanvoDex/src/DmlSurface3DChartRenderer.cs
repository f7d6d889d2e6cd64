/*
 * Reports the surface 3D chart type to the shared chart renderer.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DmlSurface3DChartRenderer : DmlChartRenderer
{
	internal override DmlChartType ChartType
	{
		get
		{
			return DmlChartType.Surface3DChart;
		}
	}
}
