/// <summary>
/// Renders a radar chart: each series' points become a closed curve, filled in the filled style and
/// with markers in the marker style, plus data labels. Outline and background drawing use the curve
/// renderer except in the filled style, where the base renderer's methods are used.
/// </summary>
internal class RadarSeriesRenderer : ChartRendererBase
{
	private RadarChartModel radarModel;

	public RadarSeriesRenderer(ChartModel model)
		: base(model)
	{
		// The cast throws if the model is not a radar chart model.
		radarModel = (RadarChartModel)model;
	}

	private bool IsMarkerStyle
	{
		get { return radarModel.GetRadarStyle() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Marker; }
	}

	private bool IsFilledStyle
	{
		get { return radarModel.GetRadarStyle() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Filled; }
	}

	internal override void DrawSeries(ChartCanvas canvas, RenderContext2 context)
	{
		foreach (ChartSeries series in radarModel.Series())
		{
			System.Drawing.PointF[] points = canvas.GetPoints(series);
			// The polygon is closed by repeating the first point at the end, so five points become
			// six.
			System.Drawing.PointF[] closed = new System.Drawing.PointF[points.Length + 1];
			points.CopyTo(closed, 0);
			closed[closed.Length - 1] = closed[0];
			CurveRenderer.AddCurveToPage(closed, context, series, IsFilledStyle, series.Smooth());
			if (IsMarkerStyle)
			{
				CurveRenderer.AddMarkersToPage(closed, context, series);
			}
			DataLabelLayout[] labels = DataLabelLayout.CreateAll(series, radarModel, context, closed);
			this.AddLabels(labels);
		}
	}

	protected override void DrawOutline(ChartLabelHost host, RenderContext2 context)
	{
		if (!IsFilledStyle)
		{
			CurveRenderer.AppendCurveItems(radarModel, IsMarkerStyle, host, context);
			return;
		}
		base.QuariRialine(host, context);
	}

	protected override void DrawBackground(ChartLabelHost host, RenderContext2 context)
	{
		if (!IsFilledStyle)
		{
			CurveRenderer.AppendBackgroundItems(radarModel, IsMarkerStyle, host, context);
			return;
		}
		base.RenderValues(host, context);
	}
}
