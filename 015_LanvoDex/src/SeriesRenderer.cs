/*
 * Draws error bars for each series of a chart onto a Cartesian plane, and ignores other plane
 * types. RenderCartesian walks the series and their points. For bar charts that are not stacked,
 * it first shifts each series sideways so its error bars line up with that series' bar in the
 * cluster. DrawErrorBars then picks the bar's start point, and DrawErrorBar builds each bar path
 * and adds it to the state that is current in the render context. Each series gets its own pushed
 * state, so a shift never carries over to the next series.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class SeriesRenderer
{
	private readonly ChartModel chart;

	internal SeriesRenderer(ChartModel model)
	{
		chart = model;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private Grouping GetGrouping()
	{
		return (Grouping)chart.Attributes().Get(DmlChartAttrs.Grouping);
	}

	internal void RenderPlane(ChartCanvas plane, ChartRenderContext context)
	{
		if (plane.PlaneType() == DmlChartPlaneType.Cartesian)
		{
			this.RenderCartesian((CartesianPlaneRenderer)plane, context);
		}
	}

	private void RenderCartesian(CartesianPlaneRenderer plane, ChartRenderContext context)
	{
		int seriesIndex = 0;
		while (seriesIndex < chart.SeriesCollection().Count)
		{
			ChartSeries series = (ChartSeries)chart.SeriesCollection()[seriesIndex];
			PointF offset = this.GetBarOffset(plane, seriesIndex);
			// The pushed state scopes the optional translation to this series; PopState below
			// removes it before the next series is drawn.
			context.PushState(new DrawingElement());
			if (!offset.IsEmpty)
			{
				context.CurrentState().Next(new TransformMatrix());
				context.CurrentState().Source().Translate(offset.X, offset.Y);
			}
			int pointIndex = 0;
			ChartValueBase x;
			ChartValueBase y;
			while (pointIndex < series.PointCount())
			{
				x = series.XValues().GetAt(pointIndex);
				y = series.YValues().GetAt(pointIndex);
				// A point is skipped only when both values are null; the first and second error
				// bar sets are drawn independently.
				if (x != null || y != null)
				{
					if (series.FirstErrorBars() != null)
					{
						DrawErrorBars(plane, series.FirstErrorBars(), context, x, y, pointIndex);
					}
					if (series.SecondErrorBars() != null)
					{
						DrawErrorBars(plane, series.SecondErrorBars(), context, x, y, pointIndex);
					}
				}
				pointIndex++;
			}
			context.PopState();
			seriesIndex++;
		}
	}

	private static void DrawErrorBars(CartesianPlaneRenderer plane, ErrorBarSeries errorBars, ChartRenderContext context, ChartValueBase x, ChartValueBase y, int index)
	{
		// For standard-deviation bars the start is the mean value placed on the bar's axis, for
		// example direction Y with mean 4 at point (2,7) starts at plane point (2,4); otherwise
		// the start is the data point itself.
		PointF origin = errorBars.IsStandardDeviation() ? GetEndPoint(plane, errorBars.Direction, errorBars.MeanValue, x, y) : plane.ToPoint(x.GetNumericValue(), y.GetNumericValue());
		if (errorBars.HasPlusBar())
		{
			DrawErrorBar(plane, errorBars, context, origin, x, y, errorBars.UpperSeries.GetAt(index));
		}
		if (errorBars.HasMinusBar())
		{
			DrawErrorBar(plane, errorBars, context, origin, x, y, errorBars.LowerSeries.GetAt(index));
		}
	}

	/// <summary>
	/// Replaces only the coordinate on the error bar's direction with the given value, so direction
	/// X with value 5 at point (2,3) maps (5,3) and direction Y maps (2,5).
	/// </summary>
	private static PointF GetEndPoint(ChartCanvas canvas, ErrorBarDirection direction, ChartValueBase value, ChartValueBase x, ChartValueBase y)
	{
		float pointX = ((direction == ErrorBarDirection.X) ? value.GetNumericValue() : x.GetNumericValue());
		float pointY = ((direction == ErrorBarDirection.Y) ? value.GetNumericValue() : y.GetNumericValue());
		return canvas.ToPoint(pointX, pointY);
	}

	/// <summary>
	/// Returns an empty offset for charts other than bar charts and for stacked or percent-stacked
	/// grouping, since those bars share one position. Worked example with 3 series and a bar width
	/// of 10: the group is 30 wide and the base offset is (10-30)/2 = -10. Series 0, 1 and 2 then
	/// get -10, 0 and 10. With a reversed axis, series 0 gets -10 + (30 - 10) = 10, so the order
	/// flips.
	/// </summary>
	private PointF GetBarOffset(CartesianPlaneRenderer plane, int seriesIndex)
	{
		if (chart.ChartType() != DmlChartType.BarChart && chart.ChartType() != DmlChartType.Bar3DChart)
		{
			return PointF.Empty;
		}
		if (this.GetGrouping() == Grouping.PercentStacked || this.GetGrouping() == Grouping.Stacked)
		{
			return PointF.Empty;
		}
		BarChart2 barChart = (BarChart2)chart;
		int seriesCount = barChart.SeriesCollection().Count;
		float barWidth = plane.ComputeScaledSpan(seriesCount, barChart.GapWidth());
		float groupWidth = barWidth * (float)seriesCount;
		float offset = (barWidth - groupWidth) / 2f;
		offset += (barChart.Axis().IsReversed() ? (groupWidth - barWidth * (float)(seriesIndex + 1)) : (barWidth * (float)seriesIndex));
		// Horizontal bars shift along Y with the sign inverted; column bars shift along X.
		if (barChart.GetBarDirection() == BarDirection.Bar)
		{
			return new PointF(0f, -offset);
		}
		return new PointF(offset, 0f);
	}

	private static void DrawErrorBar(CartesianPlaneRenderer plane, ErrorBarSeries errorBars, ChartRenderContext context, PointF origin, ChartValueBase x, ChartValueBase y, ChartValueBase value)
	{
		PointF end = GetEndPoint(plane, errorBars.Direction, value, x, y);
		GraphicsPath2 path;
		// When IsEnabled is true the path is only the line from origin to end; otherwise a cap of
		// CapLength is added, centred on the end point and lying across the bar.
		if (errorBars.IsEnabled)
		{
			path = GraphicsPath2.FromLine(origin, end);
		}
		else
		{
			// A zero X difference means a vertical bar, so the cap runs horizontally; any other
			// bar gets a vertical cap.
			bool vertical = MathHelper.IsZero(origin.X - end.X);
			float capLength = context.StyleResolver().CapLength;
			PointF[] points = new PointF[4]
			{
				origin,
				end,
				PointF.Empty,
				PointF.Empty
			};
			points[2] = (vertical ? new PointF(end.X - capLength / 2f, end.Y) : new PointF(end.X, end.Y - capLength / 2f));
			points[3] = (vertical ? new PointF(end.X + capLength / 2f, end.Y) : new PointF(end.X, end.Y + capLength / 2f));
			path = GraphicsPath2.FromPoints(points, false);
		}
		// The style comes from the error bar model together with the series the style resolver
		// currently holds.
		AxisMath.ApplyStyle(path, errorBars.Model, (ChartSeriesBase)context.StyleResolver().CurrentSeries(), 0);
		context.CurrentState().Add((IDrawable)path);
	}
}
