/*
 * Draws radar chart series as closed polygons. The host's RadarStyle decides whether the series
 * are filled and whether markers are drawn. The constructor casts the host to RadarChartSeries, so
 * any other host throws InvalidCastException. DrawFilled and DrawOutlined mirror each other: the
 * Filled style uses the base drawing for the fill pass and the helper for the outline pass, and
 * every other style does the reverse.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.Dml.Charts;

internal partial class RadarSeriesRenderer : ChartRendererBase
{
	public RadarSeriesRenderer(ChartHost host) : base(host)
	{
		this.radarSeries = (RadarChartSeries)host;
	}

	private bool IsMarker
	{
		get
		{
			return this.radarSeries.rlo == RadarStyle.Marker;
		}
	}

	private bool IsFilled
	{
		get
		{
			return this.radarSeries.rlo == RadarStyle.Filled;
		}
	}

	internal override void DrawSeries(RenderNode node, RenderContext context)
	{
		foreach (object item in this.radarSeries.dpu)
		{
			ChartSeries series = (ChartSeries)item;
			// For each series, the node supplies the vertices, and the connectors built from the
			// closed outline are passed on after drawing.
			PointF[] points = node.__nef2d127de37b942baad06145(series);
			// One extra slot repeats the first point to close the shape. For example, 5 vertices
			// become 6 entries, with entry 5 equal to entry 0. An empty point set yields a single
			// default point.
			PointF[] closedPoints = new PointF[points.Length + 1];
			points.CopyTo(closedPoints, 0);
			closedPoints[closedPoints.Length - 1] = closedPoints[0];
			ChartDrawingHelper.__n6b86b273ff34fce19d6b804e(closedPoints, context, series, this.IsFilled, series.usy);
			if (this.IsMarker)
			{
				// Markers are drawn on the closed array, so the first vertex is passed twice.
				ChartDrawingHelper.__n5feceb66ffc86f38d952786c(closedPoints, context, series);
			}
			ConnectorPath[] connectors = ConnectorPath.ovf(series, this.radarSeries, context, closedPoints);
			this.__n5feceb66ffc86f38d952786c(connectors);
		}
	}

	protected override void DrawFilled(ChartCanvas canvas, RenderContext context)
	{
		if (this.IsFilled)
		{
			base.__n5feceb66ffc86f38d952786c(canvas, context);
		}
		else
		{
			ChartDrawingHelper.__n6b86b273ff34fce19d6b804e(this.radarSeries, this.IsMarker, canvas, context);
		}
	}

	protected override void DrawOutlined(ChartCanvas canvas, RenderContext context)
	{
		if (this.IsFilled)
		{
			ChartDrawingHelper.__n5feceb66ffc86f38d952786c(this.radarSeries, this.IsMarker, canvas, context);
		}
		else
		{
			base.__n6b86b273ff34fce19d6b804e(canvas, context);
		}
	}
}
