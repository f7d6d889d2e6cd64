/*
 * Draws one series group as a radial chart and places its point labels. LayoutRadialPoints maps
 * each sample to a point on a circle inside the bounds and draws its marker. It then either fills
 * the resulting polygon or draws a smoothed line through it, and returns one label record for each
 * drawn sample. DrawPlotSegments takes that list and passes each record to LabelLayout.PlaceLabel,
 * so it depends on the record layout built here.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct RadialPlotter
{
	internal static ArrayList LayoutRadialPoints(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, int pointCount)
	{
		ChartView chart = group.GetChart();
		AxisKind layoutMode = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		if (layoutMode == AxisKind.Primary)
		{
			categoryAxis = chart.GetXAxis();
			valueAxis = chart.GetTitleBox();
		}
		else
		{
			categoryAxis = chart.GetYAxis();
			valueAxis = chart.GetLegend();
		}
		double maxValue;
		// When IsUpdating is true, both axis limits are converted with Log10Value before sample
		// values are scaled against them.
		if (valueAxis.IsUpdating())
		{
			maxValue = DrawingUtils.Log10Value(valueAxis.LeftMargin());
		}
		else
		{
			maxValue = valueAxis.LeftMargin();
		}
		double minValue;
		if (valueAxis.IsUpdating())
		{
			minValue = DrawingUtils.Log10Value(valueAxis.BottomMargin());
		}
		else
		{
			minValue = valueAxis.BottomMargin();
		}
		ArrayList arrayList = new ArrayList();
		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		// This is integer division, so an odd width of 201 gives a radius of 100.
		double radius = bounds.Width / 2;
		double step = Math.PI * 2.0 / pointCount;
		int seriesIndex = group.GetIndex();
		Pen pen = null;
		ArrayList linePoints = new ArrayList();
		ArrayList areaPoints = new ArrayList();
		SampleCollection samples = group.GetValues();
		// Points start at the top (angle π/2) and run clockwise, because the angle shrinks by one
		// step per point.
		double angle = Math.PI / 2.0;
		for (int i = 0; i < pointCount; i++)
		{
			ShapeElement sample = samples.GetItem(i);
			// A skipped sample leaves a null gap in the line and puts its area vertex at the
			// center, so both lists keep one entry per index.
			if (sample == null || sample.GetIsPinned() || sample.HasContent())
			{
				linePoints.Add(null);
				areaPoints.Add(new PointF((float)centerX, (float)centerY));
			}
			else
			{
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = LineStyleRenderer.CreateDashedPen(sample.CommandQueue());
				// For example, with bounds of 200×200, a range of 0 to 10 and a value of 5, the
				// distance is 50, and at i = 0 the point is (100, 50).
				double distance = radius * Math.Abs(sample.GetWidthValue() - minValue) / (maxValue - minValue);
				double x = centerX + distance * Math.Cos(angle);
				double y = centerY - distance * Math.Sin(angle);
				PointF pointF = new PointF((float)x, (float)y);
				linePoints.Add(pointF);
				areaPoints.Add(pointF);
				SheetLayout2.DrawMarkerShape(canvas, (float)x, (float)y, group.GetMarker(), group.GetMarker().Size(), false);
				arrayList.Add(new object[5]
				{
					seriesIndex,
					i,
					pointF,
					categoryAxis,
					radius
				});
			}
			// After the last sample, the first sample's position is appended again so that the
			// line closes back at the top.
			if (i == pointCount - 1)
			{
				ShapeElement first = samples.GetItem(0);
				if (first == null || first.GetIsPinned())
				{
					linePoints.Add(null);
				}
				else
				{
					double distance = radius * Math.Abs(first.GetWidthValue() - minValue) / (maxValue - minValue);
					double x = centerX + distance * Math.Cos(Math.PI / 2.0);
					double y = centerY - distance * Math.Sin(Math.PI / 2.0);
					linePoints.Add(new PointF((float)x, (float)y));
				}
			}
			angle -= step;
		}
		if (group.GetBaseType() == PatternKind2.Filled)
		{
			FillArea(canvas, areaPoints, group);
		}
		else
		{
			// If no sample was drawn, the line pen comes from the group's line style instead.
			if (pen == null)
			{
				pen = LineStyleRenderer.CreateDashedPen(group.GetLineStyle());
			}
			LabelLayout.DrawSmoothedPath(canvas, group, linePoints, pen, bounds);
		}
		if (pen != null)
		{
			pen.Dispose();
		}
		return arrayList;
	}

	internal static void DrawPlotSegments(Canvas canvas, ChartView chart, ArrayList labels)
	{
		for (int i = 0; i < labels.Count; i++)
		{
			object[] obj = (object[])labels[i];
			int seriesIndex = (int)obj[0];
			int pointIndex = (int)obj[1];
			PointF point = (PointF)obj[2];
			ChartLayout axis = (ChartLayout)obj[3];
			// Slot 4 holds the radius as a double, and Convert.ToInt32 rounds it to the nearest
			// integer.
			int radius = Convert.ToInt32(obj[4]);
			LabelLayout.PlaceLabel(canvas, axis, seriesIndex, pointIndex, point, radius);
		}
	}

	private static void FillArea(Canvas canvas, IList points, ChartSeriesGroup group)
	{
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			PointF pointF = (PointF)points[i];
			array[i] = pointF;
		}
		RectangleF area = ChartLayout3.GetBounds(array);
		Brush brush = BrushFactory3.CreateBrush(group.GetErrorBars(), area);
		try
		{
			canvas.FillPolygon(brush, array);
		}
		finally
		{
			// The fill brush is released even if FillPolygon throws.
			if (brush != null)
			{
				((IDisposable)brush).Dispose();
			}
		}
		using (Pen outlinePen = LineStyleRenderer.CreateDashedPen(group.GetLineStyle()))
		{
			canvas.DrawPolygon(outlinePen, array);
		}
	}
}
