/*
 * Builds the drawable element for one chart series, choosing shapes by the chart's type. Line and
 * 3D line charts draw a segment plus an optional marker, and stock charts draw only a marker.
 * Radar charts draw either a filled area or a line with a marker, and scatter charts read their
 * line and marker flags from the chart node. Bubble charts get a bubble, and every other type gets
 * an area filled over the layout bounds. The layout supplies the points and bounds, and the series
 * supplies its index and geometry.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartShapeFactory
{
	/// <summary>
	/// Private, so the class is used only through its static methods.
	/// </summary>
	private ChartShapeFactory()
	{
	}

	internal static ChartElement Create(ChartModel chart, ChartSeries series, IChartStyle layout, ChartStyle style)
	{
		DmlChartType chartType = chart.GetChartType();
		switch (chartType)
		{
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		{
			// The attribute value is unboxed, so it must be stored as a bool; a missing or
			// other-typed value throws.
			bool showMarker = (bool)chart.GetAttributes().GetValue(DmlChartAttrs.ShowMarker);
			return CreateLine(true, showMarker, series.GetIndex(), series.GetGeometry(), layout.GetStartPoint(), layout.GetEndPoint(), layout.GetMarkerPoint(), style);
		}
		case DmlChartType.StockChart:
			return CreateMarker(series.GetIndex(), series.GetGeometry(), layout.GetMarkerPoint(), style);
		case DmlChartType.RadarChart:
		{
			RadarStyle radarStyle = (RadarStyle)chart.GetAttributes().GetValue(DmlChartAttrs.RadarStyle);
			// A filled radar becomes an area, and any other style becomes a line whose marker is
			// shown only for the marker style.
			bool filled = radarStyle == RadarStyle.Filled;
			bool markerOnly = radarStyle == RadarStyle.Marker;
			if (!filled)
			{
				return CreateLine(true, markerOnly, series.GetIndex(), series.GetGeometry(), layout.GetStartPoint(), layout.GetEndPoint(), layout.GetMarkerPoint(), style);
			}
			return CreateArea(series.GetIndex(), series.GetGeometry(), layout.GetBounds(), style);
		}
		case DmlChartType.ScatterChart:
		{
			// Scatter charts must be ChartBubbleNode instances, or this cast throws.
			ChartBubbleNode node = (ChartBubbleNode)chart;
			return CreateLine(node.HasLine(), node.HasMarker(), series.GetIndex(), series.GetGeometry(), layout.GetStartPoint(), layout.GetEndPoint(), layout.GetMarkerPoint(), style);
		}
		}
		// Bubble charts are tested after the switch; they and any unmatched type fall through to
		// here.
		if (chartType == DmlChartType.BubbleChart)
		{
			bool is3D = (bool)chart.GetAttributes().GetValue(DmlChartAttrs.Bubble3D);
			return CreateBubble(series.GetIndex(), is3D, series.GetGeometry(), layout.GetBounds(), style);
		}
		return CreateArea(series.GetIndex(), series.GetGeometry(), layout.GetBounds(), style);
	}

	internal static ChartElement CreateArea(int index, IGeometry geometry, RectangleF bounds, ChartStyle style)
	{
		ChartElement element = new ChartElement();
		Canvas2 shape = Canvas2.FromRectangle(bounds);
		ChartCalculator.ApplyStyle(shape, geometry.GetShapeProperties(), null, (ChartFontSettings)style.GetStyles().GetAreaStyle(), index);
		element.Add(shape);
		return element;
	}

	internal static ChartElement CreateBubble(int index, bool is3D, IGeometry geometry, RectangleF bounds, ChartStyle style)
	{
		ChartElement element = new ChartElement();
		Canvas2 shape = ShapeBuilder.Build(index, is3D, geometry, bounds, style);
		element.Add(shape);
		return element;
	}

	internal static ChartElement CreateLine(bool showLine, bool showMarker, int index, IGeometry geometry, PointF start, PointF end, PointF markerPoint, ChartStyle style)
	{
		ChartElement element = new ChartElement();
		if (showLine)
		{
			// The line is a single segment from the layout's start point to its end point.
			PointF[] points = new PointF[2]
			{
				start,
				end
			};
			Canvas2 line = Canvas2.FromPoints(points, false);
			// The series index is passed on with the line style, so each series can be styled by
			// its position.
			ChartCalculator.ApplyStyle(line, geometry.GetShapeProperties(), null, (ChartFontSettings)style.GetStyles().GetLineStyle(), index);
			element.Add(line);
		}
		if (showMarker)
		{
			// A null marker is skipped, so the element can end up empty when no line is drawn.
			Canvas2 marker = LineShapeBuilder.CreateMarker(markerPoint, geometry.GetMarker(), index, style);
			if (marker != null)
			{
				element.Add(marker);
			}
		}
		return element;
	}

	/// <summary>
	/// Marker-only element, as used for stock charts; it is empty when no marker is produced.
	/// </summary>
	internal static ChartElement CreateMarker(int index, IGeometry geometry, PointF markerPoint, ChartStyle style)
	{
		ChartElement element = new ChartElement();
		Canvas2 marker = LineShapeBuilder.CreateMarker(markerPoint, geometry.GetMarker(), index, style);
		if (marker != null)
		{
			element.Add(marker);
		}
		return element;
	}
}
