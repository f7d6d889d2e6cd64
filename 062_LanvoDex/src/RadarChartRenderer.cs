/*
 * Draws each radar series as a closed line with optional fill, markers and data labels. Unless the
 * style is filled, it uses radar-specific axis and gridline painting.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Drawing;

internal class RadarChartRenderer : ChartRendererBase
{
	private readonly RadarChartGroup chartGroup;

	public RadarChartRenderer(ChartGroup A_0)
		: base(A_0)
	{
		// Throws InvalidCastException unless the group is a RadarChartGroup.
		chartGroup = (RadarChartGroup)A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsMarkerStyle()
	{
		return chartGroup.Style == RadarStyle.Marker;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsFilledStyle()
	{
		return chartGroup.Style == RadarStyle.Filled;
	}

	internal override void RenderSeries(PlotArea A_0, ChartCanvas A_1)
	{
		foreach (ChartSeries item in chartGroup.Series())
		{
			PointF[] array = A_0.GetPoints(item);
			PointF[] puntos = new PointF[array.Length + 1];
			array.CopyTo(puntos, 0);
			// Repeats the first point at the end to close the loop; with no points, the single
			// entry is the default (0,0).
			puntos[puntos.Length - 1] = puntos[0];
			ChartPainter.DrawSeries(puntos, A_1, item, this.IsFilledStyle(), item.LineFormat());
			if (IsMarkerStyle())
			{
				ChartPainter.DrawMarkers(puntos, A_1, item);
			}
			DataLabel[] A_2 = DataLabel.CreateLabels(item, chartGroup, A_1, puntos);
			this.AddLabels(A_2);
		}
	}

	protected override void DrawAxis(ChartAxis A_0, ChartCanvas A_1)
	{
		// Filled radars use the base axis; the other styles pass whether markers are on.
		if (!this.IsFilledStyle())
		{
			ChartPainter.DrawRadarAxis(chartGroup, this.IsMarkerStyle(), A_0, A_1);
		}
		else
		{
			base.DrawAxis(A_0, A_1);
		}
	}

	protected override void DrawGridlines(ChartAxis A_0, ChartCanvas A_1)
	{
		if (!this.IsFilledStyle())
		{
			ChartPainter.DrawRadarGridlines(chartGroup, this.IsMarkerStyle(), A_0, A_1);
		}
		else
		{
			base.DrawGridlines(A_0, A_1);
		}
	}
}
