/*
 * A pie model variant that reports the doughnut chart type and keeps its hole size in the
 * attribute store from iay(), under the HoleSize key.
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

internal class DoughnutChartModel : PieChartModel
{
	internal override DmlChartType __n5feceb66ffc86f38d952786c()
	{
		return DmlChartType.DoughnutChart;

	}
	internal int GetHoleSize()
	{
		// Both accessors use the HoleSize key of the same store, so they address one value, which
		// is cast to int on read.
		return (int) iay().aisx( DmlChartAttrs.HoleSize );
	}
	internal void SetHoleSize( int A_0 )
	{
		iay().aisx( DmlChartAttrs.HoleSize, A_0 );
	}
}
