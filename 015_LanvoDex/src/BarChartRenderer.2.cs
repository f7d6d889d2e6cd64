/*
 * Turns each data point of a bar chart into a styled rectangle with a data label, then draws the
 * axes. Draw picks a layout from the grouping: the non-stacked path places one bar per series side
 * by side from a shared zero point, and the stacked path starts each bar where the previous series
 * ended. Both paths set the shared barWidth before calling RenderBar, which relies on it through
 * GetBarRect.
 */
using System;

using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Responsible for rendering a dml bar chart.
/// </summary>
internal class BarChartRenderer : ChartGroupBase
{
	private readonly IBarChart chart;
	/// <summary>
	/// Set by RenderNotStacked or RenderStacked before any bar is built; GetBarRect reads it for
	/// every bar.
	/// </summary>
	private float barWidth;

	public BarChartRenderer( ChartBase chart )
		: base( chart )
	{
		this.chart = (IBarChart)chart;
	}

#region Properties
	/// <summary>
	/// Gets the bar direction.
	/// </summary>
	/// <value>The bar direction.</value>
	private BarDirection BarDirection
	{
		get { return chart.BarDirection; }
	}

#endregion

#region Methods

	/// <summary>
	/// Renders this bar chart and its axes.
	/// </summary>
	internal override void Draw( ChartDrawContext context, ChartContext chartContext )
	{
		CartesianPlaneRenderer plane = (CartesianPlaneRenderer)context;
		// PercentStacked takes the same path as Stacked, with no rescaling of values here.
		switch ( chart.Grouping )
		{
			case Grouping.PercentStacked :
			case Grouping.Stacked :
				RenderStacked( plane, chartContext );
				break;
			case Grouping.Clustered :
			case Grouping.Standard :
			default :
				RenderNotStacked( plane, chartContext );
				break;
		}
		Axes.Draw( context, chartContext );
	}

	private void RenderNotStacked( CartesianPlaneRenderer plane, ChartContext chartContext )
	{
		// The first argument is the series count, so each category is split into one bar slot per
		// series.
		barWidth = plane.GetBarWidth( chart.Series.Count, chart.GapWidth );
		PointF basePt = plane.GetZeroPointForDataSeriesY();
		for ( int barIndex = 0; barIndex < chart.Series.Count; barIndex++ )
		{
			BarSeries ser = (BarSeries)chart.Series[barIndex];
			for ( int valIndex = 0; valIndex < ser.PtCount; valIndex++ )
			{
				DataValue xy = ser.XValues.GetPoint( valIndex );
				DataValue y = ser.Values.GetPoint( valIndex );
				// A missing X or Y value maps to the base point, which gives a zero-length bar.
				PointF val = ( xy != null && y != null ) ? plane.MapTo2d( xy.Value, y.Value ) : basePt;
				RenderBar( chart.Series.Count, barIndex, valIndex, basePt, val, ser, chartContext );
			}
		}
	}
	private void RenderStacked( CartesianPlaneRenderer plane, ChartContext chartContext )
	{
		// Stacked segments share a single full-width slot, so RenderBar gets a bar count of 1 and
		// a bar index of 0.
		barWidth = plane.GetBarWidth( 1, chart.GapWidth );
		PointF[] prevVal = GetInitInfos( chart, plane );
		foreach ( BarSeries ser in chart.Series )
		{
			for ( int i = 0; i < ser.PtCount; ++i )
			{
				DataValue xy = ser.XValues.GetPoint( i );
				DataValue y = ser.Values.GetPoint( i );
				// A missing X or Y value leaves the stack where the previous series ended, giving a
				// zero-length segment.
				PointF val = ( xy != null && y != null ) ? plane.MapTo2d( xy.Value, y.Value ) : prevVal[ i ];
				RenderBar( 1, 0, i, prevVal[ i ], val, ser, chartContext );
				// The next series stacks its segment for this category from this end point.
				prevVal[ i ] = val;
			}
		}
	}

	private static PointF[] GetInitInfos( IBarChart chart, CartesianPlaneRenderer plane )
	{
		PointF[] infos = new PointF[ chart.CatCount ];
		// Every stack starts at the X axis minimum and Y value zero.
		PointF basePt = plane.MapTo2d( chart.AxisX.MinValue, 0f );
		for ( int i = 0; i < infos.Length; ++i )
			infos[ i ] = basePt;
		return infos;
	}

	private void RenderBar( int barCount, int barIndex, int valIndex,
		PointF basePt, PointF val, BarSeries ser, ChartContext chartContext )
	{
		RectangleF barRect = GetBarRect( barCount, barIndex, basePt, val );
		ShapePath gp = ShapePath.FromRectangleFigure( barRect );

		ShapeStyler.Apply( gp, ser.DataPoints.GetPoint( valIndex ).SpPr,
			(ChartStyle)chartContext.ChartSpace.GetStyle(), ser.Index );
		chartContext.Elements.Add( gp );

		DataLabel2 label = DataLabel2.Create(
			valIndex, ser, (ChartBase)this.chart, chartContext,
			barRect, basePt, val );
		AddEntry( label );
	}

	private RectangleF GetBarRect( int barCount, int barIndex, PointF basePt, PointF val )
	{
		float groupWidth = barWidth * barCount;
		float offset;
		// On a reversed axis, slot order is mirrored. For example, with 3 bars of width 10, index
		// 0 gets offset 20 instead of 0.
		if ( this.chart.AxisX.IsReversed )
			offset = groupWidth - barWidth * ( barIndex + 1 );
		else
			offset = barWidth * barIndex;

		// For a column with barWidth 10, 2 bars, index 1, val (100,40) and base Y 200, the group
		// starts at 90 and the bar is at x 100, y 40, with size 10 by 160.
		float left = this.BarDirection == BarDirection.Column ? val.X - groupWidth / 2f : basePt.X;
		float top = this.BarDirection == BarDirection.Bar ? val.Y + groupWidth / 2f - barWidth : val.Y;
		float x = this.BarDirection == BarDirection.Column ? left + offset : left;
		float y = this.BarDirection == BarDirection.Bar ? top - offset : top;
		float width = this.BarDirection == BarDirection.Column ? barWidth : val.X - basePt.X;
		float height = this.BarDirection == BarDirection.Bar ? barWidth : basePt.Y - val.Y;
		return new RectangleF( x, y, width, height );
	}

	#endregion
}
