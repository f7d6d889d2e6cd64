/*
 * Base for chart renderers that draws the parts shared across chart types. It fills a label host
 * with key and text entries, draws drop lines and high-low lines on a cartesian plane, and queues
 * data labels until AttachDataLabels runs. The two lines use two derived series built together on
 * first access to PrimarySeries or SecondarySeries. For each point index, these hold the highest
 * and lowest value found across all series. Both are then cached for the renderer's lifetime.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal abstract class ChartRendererBase
{
	private readonly ChartModel chart;
	/// <summary>
	/// Created on first access through CategoryAxis and reused after that.
	/// </summary>
	private SeriesRenderer categoryAxis;
	/// <summary>
	/// Both range series stay null until BuildRangeSeries fills them together.
	/// </summary>
	private ChartSeries highSeries;
	private ChartSeries lowSeries;
	/// <summary>
	/// Holds only non-null labels, in the order added.
	/// </summary>
	private readonly ArrayList dataLabels = new ArrayList();

	internal ChartRendererBase( ChartModel chart )
	{
		this.chart = chart;
	}

	internal abstract void Render( ChartCanvas canvas, ChartRenderContext context );

	protected SeriesRenderer CategoryAxis
	{
		get
		{
			if ( categoryAxis == null )
			{
				categoryAxis = new SeriesRenderer( chart );
			}

			return categoryAxis;
		}
	}

	/// <summary>
	/// Virtual so a subclass can supply its own upper series in place of the computed one.
	/// </summary>
	protected virtual ChartSeries PrimarySeries
	{
		get
		{
			if ( highSeries == null )
			{
				BuildRangeSeries();
			}

			return highSeries;
		}
	}

	protected virtual ChartSeries SecondarySeries
	{
		get
		{
			if ( lowSeries == null )
			{
				BuildRangeSeries();
			}

			return lowSeries;
		}
	}

	/// <summary>
	/// With VaryColors set, the host gets one entry per point of the first series; otherwise it
	/// gets one entry per series.
	/// </summary>
	internal void RenderSeries( ChartLabelHost host, ChartRenderContext context )
	{
		if ( host.VaryColors )
		{
			RenderPoints( host, context );
			return;
		}

		RenderValues( host, context );
	}

	internal void AttachDataLabels( ChartRenderContext context )
	{
		foreach ( DataLabelLayout label in dataLabels )
		{
			label.AttachShape();
		}
	}

	/// <summary>
	/// PointFormats must have at least as many entries as the first series has points, because each
	/// category index is used to read it.
	/// </summary>
	protected virtual void RenderPoints( ChartLabelHost host, ChartRenderContext context )
	{
		ChartSeries series = (ChartSeries)chart.Series[0];
		string[] texts = GetCategoryTexts( chart, series );

		for ( int i = 0; i < texts.Length; i++ )
		{
			DrawingElement key = LabelFactory.CreateKey( series.Style, series.PointFormats[i], host.KeyBounds, context );
			host.AddEntry( key, texts[i] );
		}
	}

	protected virtual void RenderValues( ChartLabelHost host, ChartRenderContext context )
	{
		foreach ( ChartSeries series in chart.Series )
		{
			DrawingElement key = LabelFactory.CreateKey( series.Style, series.Format, host.KeyBounds, context );
			host.AddEntry( key, series.Name );
		}
	}

	/// <summary>
	/// Only area, 3D area, line, 3D line and stock charts get drop lines; other types return
	/// without drawing anything.
	/// </summary>
	protected void RenderDropLines( CartesianPlaneRenderer plane, ChartRenderContext context )
	{
		DmlChartType type = chart.ChartType;

		if ( type != DmlChartType.AreaChart
				&& type != DmlChartType.Area3DChart
				&& type != DmlChartType.LineChart
				&& type != DmlChartType.Line3DChart
				&& type != DmlChartType.StockChart )
		{
			return;
		}

		DrawLines( plane, context, true );
	}

	/// <summary>
	/// High-low lines are drawn only for line, 3D line and stock charts.
	/// </summary>
	protected void RenderLineOutlines( CartesianPlaneRenderer plane, ChartRenderContext context )
	{
		DmlChartType type = chart.ChartType;

		if ( type != DmlChartType.LineChart
				&& type != DmlChartType.Line3DChart
				&& type != DmlChartType.StockChart )
		{
			return;
		}

		DrawLines( plane, context, false );
	}

	private void DrawLines( CartesianPlaneRenderer plane, ChartRenderContext context, bool dropLines )
	{
		PointF origin = plane.GetOrigin();
		GdiObjectPair lines;

		if ( dropLines )
		{
			lines = (GdiObjectPair)chart.Attributes.GetValue( DmlChartAttrs.DropLines );
		}
		else
		{
			lines = (GdiObjectPair)chart.Attributes.GetValue( DmlChartAttrs.HiLowLines );
		}

		// An index is skipped when its category, high value or low value is missing, so gaps
		// produce no line.
		for ( int i = 0; i < chart.PointCount; i++ )
		{
			ChartValueBase category = PrimarySeries.Categories.GetPoint( i );
			ChartValueBase high = PrimarySeries.Values.GetPoint( i );
			ChartValueBase low = SecondarySeries.Values.GetPoint( i );

			if ( category == null || high == null || low == null )
			{
				continue;
			}

			PointF highPoint = plane.ToPoint( category.Value, high.Value );
			PointF lowPoint = plane.ToPoint( category.Value, low.Value );

			// Both points share the category's X, so each drops straight down to the origin's Y.
			// For example, high (50,20) and low (50,80) with origin Y 100 give the lines
			// (50,20)-(50,100) and (50,80)-(50,100).
			if ( dropLines )
			{
				PointF basePoint = new PointF( highPoint.X, origin.Y );
				DrawLine( highPoint, basePoint, lines, context );
				DrawLine( lowPoint, basePoint, lines, context );
			}
			else
			{
				DrawLine( highPoint, lowPoint, lines, context );
			}
		}
	}

	internal static void DrawLine( PointF start, PointF end, GdiObjectPair lines, ChartRenderContext context )
	{
		GraphicsPath2 path = GraphicsPath2.CreateLine( start, end );
		// The stroke is built from the given pen pair together with the chart's current series,
		// and the path is appended to the render target.
		path.SetStroke( AxisMath.CreateStroke( lines, (ChartSeriesBase)context.Chart.CurrentSeries, 0 ) );
		context.Target.Add( path );
	}

	internal static string[] GetCategoryTexts( ChartModel chart, ChartSeries series )
	{
		// The result has one formatted category text per point of the given series.
		string[] texts = new string[series.PointCount];

		for ( int i = 0; i < series.PointCount; i++ )
		{
			texts[i] = AxisMath.FormatValue( series.Categories.GetPoint( i ) );
		}

		return texts;
	}

	internal void AddDataLabel( DataLabelLayout label )
	{
		if ( label != null )
		{
			dataLabels.Add( label );
		}
	}

	internal void AddDataLabels( DataLabelLayout[] labels )
	{
		foreach ( DataLabelLayout label in labels )
		{
			AddDataLabel( label );
		}
	}

	private void BuildRangeSeries()
	{
		// Both range series take their number formats from the first series' categories and
		// values.
		ChartSeries first = (ChartSeries)chart.Series[0];

		highSeries = new ChartSeries();
		highSeries.Categories.SetData( new NumericValueFormat( first.Categories.Data.FormatCode, false ) );
		highSeries.Values.SetData( new NumericValueFormat( first.Values.Data.FormatCode, false ) );

		lowSeries = new ChartSeries();
		lowSeries.Categories.SetData( new NumericValueFormat( first.Categories.Data.FormatCode, false ) );
		lowSeries.Values.SetData( new NumericValueFormat( first.Values.Data.FormatCode, false ) );

		foreach ( ChartSeries series in chart.Series )
		{
			for ( int i = 0; i < chart.PointCount; i++ )
			{
				ChartValueBase category = series.Categories.GetPoint( i );

				if ( category != null )
				{
					highSeries.Categories.Data.Put( category );
					lowSeries.Categories.Data.Put( category );
				}

				ChartValueBase value = series.Values.GetPoint( i );

				if ( value == null )
				{
					continue;
				}

				// A value goes into lowSeries when no low exists yet at this index or the stored
				// low is larger. For example, values 3, 7 and 5 at one index leave a low of 3 and
				// a high of 7.
				ChartValueBase low = lowSeries.Values.GetPoint( i );

				if ( low == null || low.Value > value.Value )
				{
					lowSeries.Values.Data.Put( value );
				}

				ChartValueBase high = highSeries.Values.GetPoint( i );

				if ( high == null || high.Value < value.Value )
				{
					highSeries.Values.Data.Put( value );
				}
			}
		}
	}
}
