/*
 * A radar chart model that keeps its style and its two axis ids in the attribute store from iay().
 * Owner and ValueAxis turn the stored ids into axes through ias().alkj.
 */
using System.IO.Compression;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Autoshapes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.CustomGeom;
using LanvoDex.Charts;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class RadarChartModel : ChartModel, IOwnerRef
{
	internal override DmlChartType __n5feceb66ffc86f38d952786c()
	{
		return DmlChartType.RadarChart;
		
	}
	internal RadarStyle GetRadarStyle()
	{
		return (RadarStyle) iay().aisx( DmlChartAttrs.RadarStyle );
	}
	internal void SetRadarStyle( RadarStyle A_0 )
	{
		iay().aisx( DmlChartAttrs.RadarStyle, A_0 );
	}
	/// <summary>
	/// Owner resolves the AxIdX id and ValueAxis the AxIdY id, each cast to int before the lookup.
	/// </summary>
	public ChartAxis Owner()
	{
		return ias().alkj( ( int ) iay().aisx( DmlChartAttrs.AxIdX ) );
	}
	public ChartAxis ValueAxis()
	{
		return ias().alkj( ( int ) iay().aisx( DmlChartAttrs.AxIdY ) );
	}
}
