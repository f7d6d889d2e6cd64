/*
 * Draws error bars for every data point of each chart series on a Cartesian plane; other plane
 * types produce nothing. Each series gets its own shape group, which on clustered bar charts is
 * translated so the bars sit over that series' bar. Each bar runs from a start point to a point
 * built from a plus or minus amount, optionally with a cap, and is added to the group that is open
 * at the time.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Uml.Shape;
using LanvoDex.General.Paper.Common;
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
	internal class SeriesRenderer
	{
		private readonly ChartModel chart;

		internal SeriesRenderer(ChartModel chart)
		{
			this.chart = chart;
		}

		internal void Paint(ChartDrawContext context, RenderContext3 renderContext)
		{
			if (context.GetPlaneType() != DmlChartPlaneType.Cartesian)
			{
				return;
			}
			this.PaintCartesian((CartesianPlane)context, renderContext);
		}

		private void PaintCartesian(CartesianPlane plane, RenderContext3 renderContext)
		{
			for (int seriesIndex = 0; seriesIndex < chart.Series().Count; seriesIndex++)
			{
				ChartSeries series = (ChartSeries)chart.Series()[seriesIndex];
				// The offset is computed before the group opens so that a non-empty offset can
				// become the group's translation, which shifts every error bar of this series at
				// once.
				PointF offset = this.GetSeriesOffset(plane, seriesIndex);
				renderContext.BeginGroup(new ShapeGroup2());
				if (!offset.IsEmpty)
				{
					renderContext.CurrentGroup().SetTransform(new TransformMatrix3());
					renderContext.CurrentGroup().GetTransform().Translate(offset.X, offset.Y);
				}
				for (int pointIndex = 0; pointIndex < series.PointCount(); pointIndex++)
				{
					DataPoint2 xValue = series.XValues().GetPoint(pointIndex);
					DataPoint2 yValue = series.YValues().GetPoint(pointIndex);
					// Points lacking either coordinate are skipped, so no error bar is drawn for
					// them.
					if (xValue == null || yValue == null)
					{
						continue;
					}
					if (series.XErrorBars() != null)
					{
						DrawErrorBars(plane, series.XErrorBars(), renderContext, xValue, yValue, pointIndex);
					}
					if (series.YErrorBars() != null)
					{
						DrawErrorBars(plane, series.YErrorBars(), renderContext, xValue, yValue, pointIndex);
					}
				}
				renderContext.EndGroup();
			}
		}

		private static void DrawErrorBars(CartesianPlane plane, ErrorBarCalculator errorBars, RenderContext3 renderContext, DataPoint2 xValue, DataPoint2 yValue, int index)
		{
			PointF start;
			// For standard deviation bars the start point comes from the single ErrorAmounts value
			// rather than from the data point itself.
			if (!errorBars.IsStandardDeviation())
			{
				start = plane.ConvertToPoint(xValue.Value(), yValue.Value());
			}
			else
			{
				start = GetErrorBarPoint(plane, errorBars.Direction(), errorBars.ErrorAmounts(), xValue, yValue);
			}
			if (errorBars.HasPlus())
			{
				DrawErrorBar(plane, errorBars, renderContext, start, xValue, yValue, errorBars.PlusSeries().GetPoint(index));
			}
			if (errorBars.HasMinus())
			{
				DrawErrorBar(plane, errorBars, renderContext, start, xValue, yValue, errorBars.MinusSeries().GetPoint(index));
			}
		}

		private static PointF GetErrorBarPoint(ChartDrawContext context, ErrorBarDirection direction, DataPoint2 amount, DataPoint2 xValue, DataPoint2 yValue)
		{
			// Only the coordinate along the bar's direction is replaced by the amount; the other
			// stays at the data value, so start and end share an axis value.
			float x = (direction == ErrorBarDirection.X) ? amount.Value() : xValue.Value();
			float y = (direction == ErrorBarDirection.Y) ? amount.Value() : yValue.Value();
			return context.ConvertToPoint(x, y);
		}

		private PointF GetSeriesOffset(CartesianPlane plane, int seriesIndex)
		{
			if (chart.ChartType() != DmlChartType.BarChart && chart.ChartType() != DmlChartType.Bar3DChart)
			{
				return PointF.Empty;
			}
			// Stacked and percent-stacked bars share one position per category, so only clustered
			// bars need a per-series shift.
			if (this.ChartGrouping == Grouping.PercentStacked || this.ChartGrouping == Grouping.Stacked)
			{
				return PointF.Empty;
			}
			BarChartModel barChart = (BarChartModel)(object)chart;
			int seriesCount = barChart.Series().Count;
			float barWidth = plane.CalculateBarWidth(seriesCount, barChart.GapWidth(), barChart.Overlap());
			float totalWidth = barWidth * seriesCount;
			// Centers the cluster: with barWidth 10 and 3 series, totalWidth is 30 and the offset
			// starts at -10 before the per-series amount is added.
			float offset = (barWidth - totalWidth) / 2f;
			offset += BarChartPainter.ComputeOffset(barWidth, seriesCount, seriesIndex, barChart.Overlap(), barChart.Settings().IsVaryColors());
			// Bar direction lays bars horizontally, so the shift goes on the Y axis with its sign
			// flipped; otherwise it goes on X.
			if (barChart.BarDirection() == BarDirection.Bar)
			{
				return new PointF(0f, -offset);
			}
			return new PointF(offset, 0f);
		}

		private static void DrawErrorBar(CartesianPlane plane, ErrorBarCalculator errorBars, RenderContext3 renderContext, PointF start, DataPoint2 xValue, DataPoint2 yValue, DataPoint2 amount)
		{
			PointF end = GetErrorBarPoint(plane, errorBars.Direction(), amount, xValue, yValue);
			PdfPath2 path;
			if (!errorBars.ShowErrorBars())
			{
				// When start and end share an X the bar is vertical, so the cap must be
				// horizontal, and the other way round.
				bool isVertical = MathUtil.IsZero((double)(start.X - end.X));
				float capWidth = renderContext.GetSettings().ErrorBarCapWidth;
				PointF[] points = new PointF[4];
				points[0] = start;
				points[1] = end;
				// The polyline goes start, end, one cap tip, then the other tip, so the cap is
				// centered on end and is capWidth long.
				points[2] = isVertical ? new PointF(end.X - capWidth / 2f, end.Y) : new PointF(end.X, end.Y - capWidth / 2f);
				points[3] = isVertical ? new PointF(end.X + capWidth / 2f, end.Y) : new PointF(end.X, end.Y + capWidth / 2f);
				path = PdfPath2.CreatePolyline(points, false);
			}
			else
			{
				path = PdfPath2.CreateLine(start, end);
			}
			ChartGeometry.ApplyFormatting(path, errorBars.Formatting(), (IBrushStyle)null, renderContext.GetSettings().GetFillStyle(), 0);
			// Relies on the group opened in PaintCartesian still being current.
			renderContext.CurrentGroup().AddChild(path);
		}

		private Grouping ChartGrouping
		{
			get
			{
				return (Grouping)chart.Attributes().GetValue(DmlChartAttrs.Grouping);
			}
		}
	}
}
