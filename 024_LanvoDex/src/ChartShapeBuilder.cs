/*
 * Builds a ShapeGroup2 of PdfPath2 shapes for one chart series and picks the shape from the
 * model's chart type. BuildChartGroup reads the chart type and its attributes, takes points or
 * bounds from the layout, and passes them to one of four builders: a styled rectangle, a bubble
 * shape, a line segment with an optional marker, or a marker alone. Each builder creates a new
 * group, so calls share no state. The series index and format are passed on to the styling and
 * factory calls.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Drawing;

internal class ChartShapeBuilder
{
	/// <summary>
	/// The private constructor blocks instantiation, and every member is static.
	/// </summary>
	private ChartShapeBuilder()
	{
	}

	internal static ShapeGroup2 BuildChartGroup(ChartModel model, ChartSeries series, ChartLayout layout, RenderContext3 context)
	{
		ShapeGroup2 group = null;
		// The chart type alone picks the builder, and any type not matched below falls to the
		// rectangle builder.
		DmlChartType chartType = model.GetChartType();

		switch (chartType)
		{
			case DmlChartType.LineChart:
			case DmlChartType.Line3DChart:
			{
				// Line charts always draw the segment, and only the marker depends on ShowMarker.
				// That attribute must hold a boxed bool, or the unboxing cast throws.
				bool bShowMarker = (bool)model.GetAttributes().GetValue(DmlChartAttrs.ShowMarker);
				group = BuildLineSeries(true, bShowMarker, series.GetIndex(), series.GetFormat(), layout.GetStartPoint(), layout.GetEndPoint(), layout.GetMarkerPoint(), context);
				break;
			}

			case DmlChartType.StockChart:
			{
				// Stock series draw only a marker at the marker point, with no line.
				group = BuildPointChart(series.GetIndex(), series.GetFormat(), layout.GetMarkerPoint(), context);
				break;
			}

			case DmlChartType.RadarChart:
			{
				RadarStyle radarStyle = (RadarStyle)model.GetAttributes().GetValue(DmlChartAttrs.RadarStyle);
				// Filled radar draws a rectangle from the bounds. Any other style draws a line,
				// with a marker only for the Marker style.
				bool isFilled = radarStyle == RadarStyle.Filled;
				bool showMarker = radarStyle == RadarStyle.Marker;

				if (isFilled)
				{
					group = BuildRectangleChart(series.GetIndex(), series.GetFormat(), layout.GetBounds(), context);
				}
				else
				{
					group = BuildLineSeries(true, showMarker, series.GetIndex(), series.GetFormat(), layout.GetStartPoint(), layout.GetEndPoint(), layout.GetMarkerPoint(), context);
				}
				break;
			}

			case DmlChartType.ScatterChart:
			{
				// The model must be a ScatterChartModel, or the cast throws InvalidCastException.
				// Its own flags decide whether the line and the marker are drawn.
				ScatterChartModel scatterModel = (ScatterChartModel)model;
				group = BuildLineSeries(scatterModel.HasLines(), scatterModel.HasMarkers(), series.GetIndex(), series.GetFormat(), layout.GetStartPoint(), layout.GetEndPoint(), layout.GetMarkerPoint(), context);
				break;
			}

			case DmlChartType.BubbleChart:
			{
				bool bIsBubble3D = (bool)model.GetAttributes().GetValue(DmlChartAttrs.Bubble3D);
				group = BuildBoundedChart(series.GetIndex(), bIsBubble3D, series.GetFormat(), layout.GetBounds(), context);
				break;
			}

			default:
			{
				group = BuildRectangleChart(series.GetIndex(), series.GetFormat(), layout.GetBounds(), context);
				break;
			}
		}

		return group;
	}

	internal static ShapeGroup2 BuildRectangleChart(int index, ChartFormat format, RectangleF bounds, RenderContext3 context)
	{
		ShapeGroup2 group = new ShapeGroup2();
		PdfPath2 path = PdfPath2.FromRectangle(bounds);
		ChartGeometry.ApplyStyle(path, format.GetShapeProperties(), null, (FillStyle)context.GetTheme().GetAreaFill(), index);
		group.Add(path);

		return group;
	}

	internal static ShapeGroup2 BuildBoundedChart(int index, bool isBubble3D, ChartFormat format, RectangleF bounds, RenderContext3 context)
	{
		ShapeGroup2 group = new ShapeGroup2();
		PdfPath2 path = BubbleShapeFactory.Create(index, isBubble3D, format, bounds, context);
		group.Add(path);

		return group;
	}

	internal static ShapeGroup2 BuildLineSeries(bool showLine, bool showMarker, int index, ChartFormat format, PointF startPoint, PointF endPoint, PointF markerPoint, RenderContext3 context)
	{
		ShapeGroup2 group = new ShapeGroup2();

		if (showLine)
		{
			PointF[] points = new PointF[] { startPoint, endPoint };
			PdfPath2 line = PdfPath2.FromPoints(points, false);
			ChartGeometry.ApplyStyle(line, format.GetShapeProperties(), null, (FillStyle)context.GetTheme().GetLineFill(), index);
			group.Add(line);
		}

		// With showLine false and showMarker false, the group is returned empty.
		if (!showMarker)
		{
			return group;
		}

		PdfPath2 marker = MarkerShapeFactory.Create(markerPoint, format.GetMarker(), index, context);
		// The factory may return null. The group then keeps only the line, if one was drawn.
		if (marker != null)
		{
			group.Add(marker);
		}

		return group;
	}

	internal static ShapeGroup2 BuildPointChart(int index, ChartFormat format, PointF point, RenderContext3 context)
	{
		ShapeGroup2 group = new ShapeGroup2();
		PdfPath2 marker = MarkerShapeFactory.Create(point, format.GetMarker(), index, context);

		// A null marker leaves the group empty.
		if (marker != null)
		{
			group.Add(marker);
		}

		return group;
	}
}
