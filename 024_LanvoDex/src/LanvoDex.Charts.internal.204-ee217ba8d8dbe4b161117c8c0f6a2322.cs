/*
 * Draws bar and column chart data as filled rectangles. Render picks a stacked or a side-by-side
 * layout from the chart grouping, then passes control to the child renderer. Side-by-side splits
 * each category slot among all series, while stacked gives every bar the full slot and keeps a
 * running base per category. The layout method sets the shared barWidth field before any DrawBar
 * call, and GetBarBounds reads it to size and place each rectangle.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class BarChartRenderer : ChartRendererBase
{
	public BarChartRenderer(IRenderContext context) : base(context)
	{
		// The context object also serves as the chart model, so the cast throws if it does not
		// implement IChartModel.
		chartModel = (IChartModel)context;
	}

	private BarDirection Direction
	{
		get { return chartModel.GetBarDirection(); }
	}

	internal override void Render(IChartCanvas canvas, IDrawingSurface surface)
	{
		// PercentStacked and Stacked share the stacked path; every other grouping is drawn side by
		// side.
		switch (chartModel.GetGrouping())
		{
			case Grouping.PercentStacked:
			case Grouping.Stacked:
				RenderStacked((ICoordinateMapper)canvas, surface);
				break;
			default:
				RenderClustered((ICoordinateMapper)canvas, surface);
				break;
		}
		// The child renderer runs only after every bar has been added to the surface.
		GetChildRenderer().Render(canvas, surface);
	}

	private void RenderClustered(ICoordinateMapper mapper, IDrawingSurface surface)
	{
		// The slot is divided for the full series count so that one bar per series fits in each
		// category.
		barWidth = mapper.CalculateBarWidth(chartModel.GetSeries().Count, chartModel.GetGapWidth());
		PointF origin = mapper.GetOrigin();
		for (int seriesIndex = 0; seriesIndex < chartModel.GetSeries().Count; seriesIndex++)
		{
			ChartSeries series = (ChartSeries)chartModel.GetSeries()[seriesIndex];
			for (int pointIndex = 0; pointIndex < series.GetPointCount(); pointIndex++)
			{
				ISeriesValues xValue = series.GetXValues().GetItem(pointIndex);
				ISeriesValues yValue = series.GetYValues().GetItem(pointIndex);
				PointF end;
				if (xValue != null && yValue != null)
				{
					end = mapper.MapPoint(xValue.GetValue(), yValue.GetValue());
				}
				else
				{
					// A missing x or y value gives a zero-length bar at the origin, so every point
					// index still gets a shape and an element.
					end = origin;
				}
				DrawBar(chartModel.GetSeries().Count, seriesIndex, pointIndex, origin, end, series, surface);
			}
		}
	}

	private void RenderStacked(ICoordinateMapper mapper, IDrawingSurface surface)
	{
		// A series count of 1 makes each stacked bar as wide as the whole group.
		barWidth = mapper.CalculateBarWidth(1, chartModel.GetGapWidth());
		PointF[] basePoints = CreateBasePoints(chartModel, mapper);
		foreach (ChartSeries series in chartModel.GetSeries())
		{
			for (int pointIndex = 0; pointIndex < series.GetPointCount(); pointIndex++)
			{
				ISeriesValues xValue = series.GetXValues().GetItem(pointIndex);
				ISeriesValues yValue = series.GetYValues().GetItem(pointIndex);
				// A missing value ends the bar at the current base, giving a zero-length bar.
				PointF end = xValue != null && yValue != null ? mapper.MapPoint(xValue.GetValue(), yValue.GetValue()) : basePoints[pointIndex];
				DrawBar(1, 0, pointIndex, basePoints[pointIndex], end, series, surface);
				// The next series' bar at this index starts where this bar ended.
				basePoints[pointIndex] = end;
			}
		}
	}

	private static PointF[] CreateBasePoints(IChartModel model, ICoordinateMapper mapper)
	{
		// Holds one base point per category, so pointIndex must stay below the category count.
		PointF[] points = new PointF[model.GetCategoryCount()];
		PointF basePoint = mapper.MapPoint(model.GetValueAxis().GetBaseValue(), 0f);
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = basePoint;
		}
		return points;
	}

	private void DrawBar(int seriesCount, int seriesIndex, int pointIndex, PointF start, PointF end, ChartSeries series, IDrawingSurface surface)
	{
		RectangleF bounds = GetBarBounds(seriesCount, seriesIndex, start, end);
		ShapeGeometry shape = ShapeGeometry.FromRectangle(bounds);
		// The fill comes from the data point, the default fill from the surface context, and shape
		// properties from the series.
		ShapeStyler.ApplyStyle(shape, series.GetDataPoints().GetItem(pointIndex).GetFill(), (FillStyle)surface.GetContext().GetDefaultFill(), series.GetShapeProperties());
		surface.GetShapes().Add(shape);
		BarElement element = BarElement.Create(pointIndex, series, (IRenderContext)chartModel, surface, bounds, start, end);
		AddElement(element);
	}

	private RectangleF GetBarBounds(int seriesCount, int seriesIndex, PointF start, PointF end)
	{
		// Example: barWidth 10 with 3 series gives groupWidth 30; series 0 gets offset 0, or 30 -
		// 10 = 20 when the axis is reversed, which flips series order.
		float groupWidth = barWidth * seriesCount;

		float offset;
		if (chartModel.GetValueAxis().IsReversed())
		{
			offset = groupWidth - barWidth * (seriesIndex + 1);
		}
		else
		{
			offset = barWidth * seriesIndex;
		}

		float groupX;
		if (Direction == BarDirection.Column)
		{
			// Columns are centred on end.X; for end.X 100 and groupWidth 30 the group starts at
			// 85, so series 1 sits at x 95.
			groupX = end.X - groupWidth / 2f;
		}
		else
		{
			groupX = start.X;
		}

		float groupY;
		if (Direction == BarDirection.Bar)
		{
			// Horizontal bars are centred on end.Y, and y then steps down by each series offset.
			groupY = end.Y + groupWidth / 2f - barWidth;
		}
		else
		{
			groupY = start.Y;
		}

		float x;
		if (Direction == BarDirection.Column)
		{
			x = groupX + offset;
		}
		else
		{
			x = groupX;
		}

		float y;
		if (Direction == BarDirection.Bar)
		{
			y = groupY - offset;
		}
		else
		{
			y = end.Y;
		}

		float width;
		if (Direction == BarDirection.Column)
		{
			width = barWidth;
		}
		else
		{
			width = end.X - start.X;
		}

		float height;
		if (Direction == BarDirection.Bar)
		{
			height = barWidth;
		}
		else
		{
			// Screen y grows downward, so a column rising from start to end has start.Y above
			// end.Y numerically.
			height = start.Y - end.Y;
		}

		return new RectangleF(x, y, width, height);
	}
}
