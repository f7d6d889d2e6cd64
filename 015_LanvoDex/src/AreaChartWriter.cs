/*
 * Draws an area chart: the entry method picks a standard or stacked pass from the model's
 * grouping, then adds drop lines if enabled and finally the category axis. Each pass maps a series
 * to canvas points, closes them to the baseline through CreateAreaPath and passes label anchors to
 * DataLabelLayout. The stacked pass holds its paths back and draws them in reverse series order.
 */
using System;
using System.Drawing;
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

internal class AreaChartWriter : ChartRendererBase
{
	/// <summary>
	/// Any model that is not an AreaChartModel throws InvalidCastException here.
	/// </summary>
	public AreaChartWriter( ChartModel A_0 ) : base( A_0 )
	{
		areaModel = ( AreaChartModel ) A_0;
	}

	/// <summary>
	/// Clustered, Standard and unlisted groupings take the standard pass, and drop lines require
	/// the canvas to be a CartesianPlaneRenderer.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(ChartCanvas A_0, RenderContext2 A_1)
	{
		switch(areaModel.Grouping())
		{
		case Grouping.Clustered:
		case Grouping.Standard:
		default:
			RenderStandard( A_0, A_1 );
			break;
		case Grouping.PercentStacked:
		case Grouping.Stacked:
			RenderStacked( A_0, A_1 );
			break;
		}

		if ( areaModel.DropLinesVisible() )
			__n4e07408562bedb8b60ce05c1( ( CartesianPlaneRenderer ) A_0, A_1 );
		CategoryAxis().ngf( A_0, A_1 );
	}

	private void RenderStandard(ChartCanvas A_0, RenderContext2 A_1)
	{
		foreach ( ChartSeries series in areaModel.iau() )
		{
			System.Drawing.PointF[] array = A_0.__nef2d127de37b942baad06145(series);
			GraphicsPath2 path = CreateAreaPath( array, A_0, A_1, series );
			A_1.adnk().hvf( path );
		    System.Drawing.PointF[] A_2 = AreaChartWriter.GetLabelPoints( A_0, array );
			DataLabelLayout[] layouts = DataLabelLayout.CreateAll( series, areaModel, A_1, A_2 );
			__n5feceb66ffc86f38d952786c( layouts );
		}
	}

	/// <summary>
	/// Keeps X and halves the distance to the baseline, so Y 40 over a baseline at Y 200 gives 120.
	/// </summary>
	private static System.Drawing.PointF[] GetLabelPoints(ChartCanvas A_0, System.Drawing.PointF[] A_1)
	{
		System.Drawing.PointF pointF = A_0.__n3d914f9348c9cc0ff8a79716();
		System.Drawing.PointF[] array = new System.Drawing.PointF[ A_1.Length ];
		for ( int i = 0; i < A_1.Length; i++ )
			array[ i ] = new System.Drawing.PointF( A_1[ i ].X, ( pointF.Y + A_1[ i ].Y ) / 2f );

		return array;
	}

	private void RenderStacked(ChartCanvas A_0, RenderContext2 A_1)
	{
		// Holds the previous series' value per category, starting at zero.
		float[ ] array = new float[ areaModel.iba() ];
		System.Collections.Stack stack = new System.Collections.Stack();
		foreach ( ChartSeries series in areaModel.iau() )
		{
			System.Drawing.PointF[] array2 = new System.Drawing.PointF[ areaModel.iba() ];
			System.Drawing.PointF[] array3 = new System.Drawing.PointF[ areaModel.iba() ];
			for ( int i = 0; i < areaModel.iba(); i++ )
			{
				float x = series.aljq().anww( i ).__n5feceb66ffc86f38d952786c();
				float y = series.aljr().anww( i ).__n5feceb66ffc86f38d952786c();
				// The label sits midway between the previous series' value and this one: 10 below
				// and 30 here give 10 + (30 - 10) / 2 = 20.
				float num = array[ i ] + ( y - array[ i ] ) / 2f;
				array3[ i ] = A_0.__nd59eced1ded07f84c145592f( x, num );
				array2[ i ] = A_0.__nd59eced1ded07f84c145592f( x, y );
				array[ i ] = y;
			}

			GraphicsPath2 path = CreateAreaPath( array2, A_0, A_1, series );
			stack.Push( path );
		    DataLabelLayout[ ] A_2 = DataLabelLayout.CreateAll( series, areaModel, A_1, array3 );
			__n5feceb66ffc86f38d952786c( A_2 );
		}

		// Popping paints the first series last, so lower areas, which all reach the same baseline,
		// are not covered by later ones.
		while ( stack.Count > 0 )
		{
			A_1.adnk().hvf( ( IDrawable ) stack.Pop() );
		}
	}

	/// <summary>
	/// Adds baseline points under the first and last X so the outline closes, turning three points
	/// into five; an empty array throws on A_0[0].
	/// </summary>
	private static GraphicsPath2 CreateAreaPath(System.Drawing.PointF[] A_0, ChartCanvas A_1, RenderContext2 A_2, ChartSeries A_3)
	{
		System.Drawing.PointF[] array = new System.Drawing.PointF[ A_0.Length + 2 ];
		A_0.CopyTo( array, 1 );
		System.Drawing.PointF pointF = A_1.__n3d914f9348c9cc0ff8a79716();
		array[ 0 ] = new System.Drawing.PointF( A_0[ 0 ].X, pointF.Y );
		array[ array.Length - 1 ] = new System.Drawing.PointF( A_0[ A_0.Length - 1 ].X, pointF.Y );

		GraphicsPath2 path = GraphicsPath2.hvo( array, true );
		AxisMath.afaa( path, A_3.alka().pqc().vyt(), ( ChartSeriesBase ) A_2.adnl().nix(), A_3.aljk() );
		return path;
	}

	private readonly AreaChartModel areaModel;
}
