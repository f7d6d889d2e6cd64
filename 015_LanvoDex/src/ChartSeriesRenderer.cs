/*
 * Draws the error bars of every chart series on a Cartesian plane and does nothing on other plane
 * types. RenderErrorBars pushes one context state per series and, for clustered bar charts, gives
 * that state the offset from GetBarOffset. It then draws the X and Y error bars of each point that
 * has both coordinates. RenderErrorBar picks the bar's origin, and RenderErrorBarLine turns it
 * into a plain line or a capped path that is added to the current state.
 */
using System.Drawing;

internal class ChartSeriesRenderer
{
	private readonly DmlChartBase chart;

	internal ChartSeriesRenderer(DmlChartBase chart)
	{
		this.chart = chart;
	}

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping GetGrouping()
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)chart.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
	}

	internal void Render(IPlaneLayout plane, ChartRenderContext context)
	{
		if (plane.PlaneType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian)
		{
			return;
		}
		this.RenderErrorBars((CartesianPlaneRenderer)plane, context);
	}

	private void RenderErrorBars(CartesianPlaneRenderer plane, ChartRenderContext context)
	{
		// Each series gets its own PushState/PopState pair, so an offset set on the state reaches
		// only that series' paths.
		for (int seriesIndex = 0; seriesIndex < chart.GetSeriesList().Count; seriesIndex++)
		{
			DataPoint series = (DataPoint)chart.GetSeriesList()[seriesIndex];
			PointF offset = GetBarOffset(plane, seriesIndex);
			context.PushState(new ChartSeriesElement());
			// An empty offset means the chart is not a clustered bar chart, and no matrix is set
			// on the state.
			if (!offset.IsEmpty)
			{
				context.CurrentState().Data = new TransformMatrix();
				context.CurrentState().Effect.ahbe(offset.X, offset.Y);
			}
			for (int index = 0; index < series.GetValueCount(); index++)
			{
				DataPoint2 x = series.GetLabels().aoaf(index);
				DataPoint2 y = series.GetBubbleSizes().aoaf(index);
				// A point missing either coordinate is skipped, so neither of its error bars is
				// drawn.
				if (x == null || y == null)
				{
					continue;
				}
				if (series.GetXErrorBar() != null)
				{
					RenderErrorBar(plane, series.GetXErrorBar(), context, x, y, index);
				}
				if (series.GetYErrorBar() != null)
				{
					RenderErrorBar(plane, series.GetYErrorBar(), context, x, y, index);
				}
			}
			context.PopState();
		}
	}

	private static void RenderErrorBar(CartesianPlaneRenderer plane, ErrorBarModel errorBar, ChartRenderContext context, DataPoint2 x, DataPoint2 y, int index)
	{
		PointF origin;
		// A bar that is not standard deviation starts at the data point itself. A
		// standard-deviation bar starts at Point2 along the bar's direction, and its other
		// coordinate comes from the data point.
		if (!errorBar.IsStandardDeviation())
		{
			origin = plane.ToPoint(x.Value, y.Value);
		}
		else
		{
			origin = GetErrorBarPoint(plane, errorBar.Direction2(), errorBar.Point2(), x, y);
		}
		// The plus and minus lines both start at the same origin and end at this index's value
		// from their own series.
		if (errorBar.HasPlus())
		{
			RenderErrorBarLine(plane, errorBar, context, origin, x, y, errorBar.PlusSeries().aoaf(index));
		}
		if (errorBar.HasMinus())
		{
			RenderErrorBarLine(plane, errorBar, context, origin, x, y, errorBar.MinusSeries2().aoaf(index));
		}
	}

	/// <summary>
	/// Only the coordinate named by direction is replaced by point. For direction X, point 5 and
	/// data (2, 7), this maps (5, 7); any other direction maps the data point unchanged.
	/// </summary>
	private static PointF GetErrorBarPoint(IPlaneLayout plane, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection direction, DataPoint2 point, DataPoint2 x, DataPoint2 y)
	{
		float pointX = (direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X) ? point.Value : x.Value;
		float pointY = (direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.Y) ? point.Value : y.Value;
		return plane.ToPoint(pointX, pointY);
	}

	private PointF GetBarOffset(CartesianPlaneRenderer plane, int seriesIndex)
	{
		// Only bar charts that are neither stacked nor percent-stacked get an offset. All other
		// charts keep the mapped point positions.
		if (chart.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BarChart && chart.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart)
		{
			return PointF.Empty;
		}
		if (this.GetGrouping() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked)
		{
			return PointF.Empty;
		}
		if (this.GetGrouping() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked)
		{
			return PointF.Empty;
		}
		// A chart of bar type must also be a BarChart2, or this cast throws InvalidCastException.
		BarChart2 barChart = (BarChart2)(object)chart;
		int count = barChart.GetSeriesList().Count;
		float scale = plane.ComputeScaledSpan(count, barChart.GetGapWidth());
		float total = scale * count;
		// This centres the series around the category. With 3 series and scale 10, total is 30 and
		// the start is -10, giving -10, 0 and 10 for series 0 to 2. Reversed orientation mirrors
		// the order, giving 10, 0 and -10.
		float offset = (scale - total) / 2f;
		offset += barChart.Leading().IsReversedOrientation ? (total - scale * (seriesIndex + 1)) : (scale * seriesIndex);
		// Horizontal bars move along Y with the sign flipped, and column bars move along X.
		if (barChart.GetBarDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar)
		{
			return new PointF(0f, 0f - offset);
		}
		return new PointF(offset, 0f);
	}

	private static void RenderErrorBarLine(CartesianPlaneRenderer plane, ErrorBarModel errorBar, ChartRenderContext context, PointF origin, DataPoint2 x, DataPoint2 y, DataPoint2 value)
	{
		PointF end = GetErrorBarPoint(plane, errorBar.Direction2(), value, x, y);
		PathGeometry2 path;
		if (errorBar.NoEndCap2())
		{
			path = PathGeometry2.FromLine(origin, end);
		}
		else
		{
			// When origin and end share an X, the bar runs vertically and its cap lies
			// horizontally across the end, and the other way round otherwise. With end (100, 50)
			// and width 6 on a vertical bar, the cap runs from (97, 50) to (103, 50).
			bool isVertical = MathUtil.IsNearZero((double)(origin.X - end.X));
			float width = context.StyleResolver().nhr;
			PointF[] points = new PointF[4];
			points[0] = origin;
			points[1] = end;
			points[2] = isVertical ? new PointF(end.X - width / 2f, end.Y) : new PointF(end.X, end.Y - width / 2f);
			points[3] = isVertical ? new PointF(end.X + width / 2f, end.Y) : new PointF(end.X, end.Y + width / 2f);
			path = PathGeometry2.FromPoints(points, false);
		}
		TextLayoutHelper.AddSeriesItems(path, errorBar.Format2(), context.StyleResolver().njf(), 0);
		context.CurrentState().hvi(path);
	}
}
