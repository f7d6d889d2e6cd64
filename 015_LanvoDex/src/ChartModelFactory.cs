/*
 * Maps a chart type value to a new, empty model of the class used for that type; a fresh instance
 * is built on every call and nothing is cached or shared between calls.
 */
using System;
using System.IO.Compression;
using LanvoDex.Actions;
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

internal class ChartModelFactory
{
    /// <summary>
    /// Private, so the class is only used through its static method.
    /// </summary>
    private ChartModelFactory()
	{
	}
	internal static ChartModel CreateChartModel( DmlChartType chartTypes )
	{
		// Each case returns at once, so no case falls through into another.
		switch ( chartTypes )
		{
		case DmlChartType.AreaChart:
			return new AreaChartModel();
		case DmlChartType.Area3DChart:
			return new Area3DChartModel();
		case DmlChartType.LineChart:
			return new LineChartModel();
		case DmlChartType.Line3DChart:
			return new Line3DChartModel();
		case DmlChartType.StockChart:
			return new StockChartModel();
		case DmlChartType.RadarChart:
			return new RadarChartModel();
		case DmlChartType.ScatterChart:
			return new ScatterChartModel();
		case DmlChartType.PieChart:
			return new PieChartModel();
		case DmlChartType.Pie3DChart:
			return new Pie3DChartModel();
		case DmlChartType.DoughnutChart:
			return new DoughnutChartModel();
		case DmlChartType.BarChart:
			return new BarChart2();
		case DmlChartType.Bar3DChart:
			return new ChartElementBaseSeries();
		case DmlChartType.OfPieChart:
			return new OfPieChartModel();
		case DmlChartType.SurfaceChart:
			return new RecordSource();
		case DmlChartType.Surface3DChart:
			return new Surface3DChartModel();
		case DmlChartType.BubbleChart:
			return new BubbleChartModel();
		}
		// Only a value with no case above reaches this line, and it raises ArgumentException
		// rather than returning null.
		throw new System.ArgumentException( PdfNamedAction.b( "", 5 ) );
	}
}
