/*
 * Renders radar-chart series and their legend entries. For each series, the layout points are
 * closed into a ring and drawn as a curve, which is filled only in the Filled style. Markers are
 * added in the Marker style, then labels are built from the same closed points. The legend methods
 * choose curve-style or base-class fill entries by the same style checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class RadarSeriesRenderer : ChartSeriesBuilder
{
	private RadarChartModel group;

	public RadarSeriesRenderer(DmlChartBase chart) : base(chart)
	{
		// The cast throws if the chart passed in is not a RadarChartModel.
		group = (RadarChartModel)chart;
	}

	private bool IsMarker
	{
		get
		{
			return group.RadarStyle() == RadarStyle.Marker;
		}
	}

	private bool IsFilled
	{
		get
		{
			return group.RadarStyle() == RadarStyle.Filled;
		}
	}

	internal override void RenderPlot(IPlaneLayout layout, ChartRenderContext context)
	{
		foreach (DataPoint item in group.GetSeriesList())
		{
			PointF[] array = layout.GetPoints(item);
			// The extra slot repeats the first point, so 4 points become 5 and the drawn outline
			// returns to its start.
			PointF[] array2 = new PointF[array.Length + 1];
			array.CopyTo(array2, 0);
			array2[array2.Length - 1] = array2[0];
			CurveRenderer.AppendCurve(array2, context, item, IsFilled, item.GetVisible());
			if (IsMarker)
			{
				CurveRenderer.DrawMarkers(array2, context, item);
			}
			LabelLayout[] array3 = LabelLayout.CreateAll(item, (DmlChartBase)group, context, array2);
			AddLabels(array3);
		}
	}

	protected override void AddCategoryEntries(LegendLayout layout, ChartRenderContext context)
	{
		// Filled radars take the base fill entries, and other styles take curve entries that show
		// markers only in the Marker style.
		if (!IsFilled)
		{
			CurveRenderer.RenderItemsInto((DmlChartBase)group, IsMarker, layout, context);
		}
		else
		{
			base.RenderFill(layout, context);
		}
	}

	protected override void AddSeries(LegendLayout layout, ChartRenderContext context)
	{
		if (IsFilled)
		{
			base.AddSeries(layout, context);
		}
		else
		{
			CurveRenderer.QuariRialine((DmlChartBase)group, IsMarker, layout, context);
		}
	}
}
