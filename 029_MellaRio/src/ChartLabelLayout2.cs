/*
 * Lays out and draws pie and 3D pie charts. BuildChartSeries gathers the first series' colors,
 * values and label texts, then ComputePlotArea builds a trial PieChart2 and places each label with
 * LayoutDataLabels. It then shrinks the bounds by however far the outside-type labels spill past
 * them, and LayoutRotatedBounds fits the rectangle's proportions to the chart's angle and
 * percentage setting and sets the zoom factor. LayoutDataLabels must run before
 * MeasureLabelOverflow, because it writes each label's ClipBounds, which the overflow pass reads.
 * The zoom factor set here is read when the final PieChart2 is constructed.
 */
using System;
using System.Drawing;
using System.Collections;

internal struct ChartLabelLayout2
{
	#region Method
	internal static void ApplyNumericInset(ChartView A_0, ref Rectangle A_1)
	{
		int num = 0;
		if (A_1.Width <= 0 || A_1.Height <= 0)
		{
			return;
		}
		// Only the two pie kinds get an inset, sized from the smaller of the chart's width and
		// height; every other chart type returns unchanged.
		if (A_0.GetChartType() == PatternKind2.Pie || A_0.GetChartType() == PatternKind2.Pie3D)
		{
			num = A_0.GetWidth();
			if (A_0.get_Height() < num)
			{
				num = A_0.get_Height();
			}
		}
		else
		{
			return;
		}
		int num2 = 6;
		// The margin grows linearly from 6 at a size of 70. With a size of 300, (300 - 70) * 14 /
		// 230 = 14, so the inset is 20. Below 70 the added term is negative.
		num2 += DrawingUtils.RoundUp((num - 70) * 14f / 230f);
		if (A_0.GetPlotArea().GetFormatSettings().HasMode())
		{
			A_1.X += num2;
			A_1.Y += num2;
			A_1.Width -= 2 * num2;
			A_1.Height -= 2 * num2;
		}
		// The rotated-bounds pass runs whether or not the mode inset above was applied, and it
		// applies num2 again in its own else branch.
		LayoutRotatedBounds(ref A_1, A_0, num2);
	}

	internal static void LayoutRotatedBounds(ref Rectangle A_0, ChartView A_1, int A_2)
	{
		// A constant of (1/7) / cos(10°), about 0.1451, scaled by the chart's percentage value to
		// give the depth share of the pie's height.
		double hypotenuseLen=1.0/7/Math.Cos(10.0 / 180 * Math.PI);
        double angle = A_1.GetLegendWidth() * Math.PI / 180;
		// The needed height is the width times f = sin(angle) + depth * cos(angle). At an angle of
		// 90 this gives f = 1, so the ellipse is as tall as it is wide.
		double leftLength=A_0.Width * (Math.Sin(angle) + hypotenuseLen * A_1.PageSpacing() / 100 * Math.Cos(angle));
		
		double width = A_0.Height / (Math.Sin(angle) + hypotenuseLen * A_1.PageSpacing() / 100 * Math.Cos(angle));
		// If the full width would need more height than is available, the width is cut to Height /
		// f and centered horizontally. Otherwise the rectangle is inset by A_2 and its height is
		// cut to the new Width * f and centered vertically.
		if (leftLength > A_0.Height)
		{
			A_0.X = DrawingUtils.RoundHalfUp(A_0.X + A_0.Width / 2f - width / 2d);
			A_0.Width = DrawingUtils.RoundHalfUp(width);
		}
		else
		{
			//再进行调整
			A_0.X += A_2;
			A_0.Y += A_2;
			A_0.Width -= 2 * A_2;
			A_0.Height -= 2 * A_2;
			leftLength = A_0.Width * (Math.Sin(angle) + hypotenuseLen * A_1.PageSpacing() / 100 * Math.Cos(angle));
			A_0.Y = DrawingUtils.RoundHalfUp(A_0.Y + A_0.Height / 2f - leftLength / 2d);
			A_0.Height = DrawingUtils.RoundHalfUp(leftLength);
		}

		// The zoom factor is the depth band's height as a share of the final rectangle height. It
		// is 0 at an angle of 90, where cos is 0.
		double bottomLineLen = A_0.Width * hypotenuseLen * A_1.PageSpacing() / 100 * Math.Cos(angle);
		double fontSize = bottomLineLen / A_0.Height;
		A_1.SetZoomFactor((float)fontSize);
	}
	#endregion	
	//饼图的坐标处理
	internal static void BuildChartSeries(Canvas A_0, ChartView A_1)
	{
		// Only the first data series is drawn.
		ChartSeriesGroup series = A_1.GetDataSeries().ElementAt(0);
		SampleCollection points = series.GetPoints();
		Color[] array = new Color[points.Count];
		int num = 0;
		
        ShapeElement point;
		for (num = 0; num < points.Count; num++)
		{
			point = points.GetItem(num);
			// When the inverted flag is clear, every point takes the series-level color. When it
			// is set, each point takes the palette color at its own index.
			if (!series.IsInvertedFlag())
			{
				point.PageSetup().ApplySecondaryColor(series.GetErrorBars().SecondaryColor);
			}
			else
			{
				point.PageSetup().ApplySecondaryColor(A_1.GetPalette(series.IsSelected()).GetColor(num));
			}
			array[num] = point.PageSetup().SecondaryColor;
		}
		
		double[] array2 = new double[points.Count];
		for (int j = 0; j < points.Count; j++)
		{
			point = points.GetItem(j);
			array2[j] = point.GetWidthValue();
		}
		
		string[] array3 = new string[points.Count];
		// The percentage divides each signed value by the sum of absolute values, so negative
		// points yield negative ratios.
		double num2 = 0.0;
		for (int k = 0; k < points.Count; k++)
		{
			num2 += Math.Abs(points.GetPointAt(k).GetWidthValue());
		}
		for (int l = 0; l < points.Count; l++)
		{
			point = points.GetItem(l);

			double num3 = (double)point.GetWidthValue() / num2;
			array3[l] = BuildDataLabelText(series, l, num3);
		}
		Rectangle bounds = A_1.GetPlotArea().GetBounds();
		// 3D pies lose 5 pixels at the top and 5 at the bottom before layout.
		if (A_1.GetChartType() == PatternKind2.Pie3D)
		{
			bounds.Y+=5;
			bounds.Height-=10;
		}
		bounds = ComputePlotArea(A_0, series, bounds, array2, array, array3);
		// The plot area is replaced with the computed bounds before its border is painted, so the
		// border follows the shrunk area.
		A_1.GetPlotArea().Bounds(new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height));
		RoundedPainter.PaintRoundedBorder(A_0, A_1.GetPlotArea());

		// A second PieChart2 is built from the final bounds and the zoom factor that
		// ComputePlotArea may have updated.
		PieChart2 pieChart = new PieChart2(bounds.X, bounds.Y, bounds.Width, bounds.Height, array2, array, A_1.get_ZoomFactor(), array3, points);
		pieChart.SetSeries(series);
		pieChart.Layout(A_0);
		pieChart.Draw(A_0);
	}

	private static string BuildDataLabelText(ChartSeriesGroup A_0, int A_1, double A_2)
	{
		ChartView chart = A_0.GetChart();
		ShapeElement point = A_0.GetPoints().GetItem(A_1);
		ArrayList legendEntries = chart.GetDataSeries().FirstGroups();
		ChartLayout axis = chart.GetXAxis();
		PageOverlay labels = point.ChildShapes();
		bool formatFlag = labels.GetIsCollapsed();
		bool linkedToSource = labels.GetIsActive();
		string numberFormat;
		string percentFormat;
		string seriesName;
		string categoryText;
		string valueText;
		string percentText;
		string separator;
		// When the percent part is shown, the number format is left empty.
		if (labels.GetIsDirty())
		{
			numberFormat = "";
		}
		else
		{
			numberFormat = labels.GetSeparator();
		}
		if (labels.GetSeparator() == "")
		{
			percentFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}
		else
		{
			percentFormat = labels.GetSeparator();
		}
		seriesName = A_0.Name();
		if (A_1 < axis.tickValues.Count)
		{
			categoryText = CellRenderer2.FormatValue(chart.RendererHost(), axis.tickValues[A_1], numberFormat, formatFlag);
		}
		else
		{
			categoryText = "";
		}
		// When linked, the category format and flag come from the legend entry at the same index,
		// and indexes outside either list yield empty text.
		if (linkedToSource)
		{
			string categoryFormat;
			bool categoryFlag;
			if (A_1 >= 0 && A_1 < legendEntries.Count)
			{
				categoryFormat = ((TreeNode3)legendEntries[A_1]).GetName();
				categoryFlag = ((TreeNode3)legendEntries[A_1]).HasValue();
			}
			else
			{
				categoryFormat = "";
				categoryFlag = false;
			}
			if (A_1 >= 0 && A_1 < axis.tickValues.Count)
			{
				categoryText = CellRenderer2.FormatValue(chart.RendererHost(), axis.tickValues[A_1], categoryFormat, categoryFlag);
			}
			else
			{
				categoryText = "";
			}
		}
		valueText = CellRenderer2.FormatValue(chart.RendererHost(), point.GetWidthValue(), numberFormat, formatFlag);
		if (linkedToSource)
		{
			valueText = CellRenderer2.FormatValue(chart.RendererHost(), point.GetWidthValue(), point.GetSubtitleText(), point.GetIsEnabled());
		}
		percentText = CellRenderer2.FormatValue(chart.RendererHost(), A_2, percentFormat, formatFlag);
		separator = CellRenderer2.ToDisplayText(labels.GetFillStyle());
		// Up to four parts are appended in a fixed order: series name, category, value, percent. A
		// separator goes only between parts, so with only the name and value flags set the result
		// is name + separator + value.
		string text = "";
		if (labels.GetIsBusy())
		{
			text += seriesName;
		}
		if (labels.GetIsPinned())
		{
			if (text != "")
			{
				text += separator;
			}
			text += categoryText;
		}
		if (labels.GetIsLocked())
		{
			if (text != "")
			{
				text += separator;
			}
			text += valueText;
		}
		if (labels.GetIsDirty())
		{
			if (text != "")
			{
				text += separator;
			}
			text += percentText;
		}
		return text;
	}


	/// <summary>
	/// 饼图，大小确定后，对文字的处理
	/// </summary>
	internal static Rectangle ComputePlotArea(Canvas A_0, ChartSeriesGroup A_1, Rectangle A_2, double[] A_3, Color[] A_4, string[] A_5)
	{
		SizeF overflow = new SizeF(0f, 0f);
		ChartView chart = A_1.GetChart();
		SampleCollection points = A_1.GetPoints();
		PieChart2 pieChart = new PieChart2(A_2.X, A_2.Y, A_2.Width, A_2.Height, A_3, A_4, chart.get_ZoomFactor(), A_5, points);
		pieChart.SetSeries(A_1);
		Rectangle result = default(Rectangle);
		result = A_2;
		
		// The returned rectangles are not used here. Only the ClipBounds written on each label
		// matter to the overflow pass below.
		LayoutDataLabels(A_0, pieChart);
		
		if (chart.GetPlotArea().IsEnabled())
		{
			overflow = MeasureLabelOverflow(A_2, A_1);
			// Each overflow is capped at 30% of its dimension. For a width of 400 and an overflow
			// of 150, the cap gives 120 and the result width becomes 400 - 240 = 160.
			if (overflow.Width > A_2.Width * 0.3f)
			{
				overflow.Width = A_2.Width * 0.3f;
			}
			if (overflow.Height > A_2.Height * 0.3f)
			{
				overflow.Height = A_2.Height * 0.3f;
			}
			result.X = A_2.X + (int)overflow.Width;
			result.Width = A_2.Width - 2 * (int)overflow.Width;
			result.Y = A_2.Y + (int)overflow.Height;
			result.Height = A_2.Height - 2 * (int)overflow.Height;
			
			// Called with a zero inset, so only the proportion fit and the zoom update apply. When
			// the plot area is not enabled, A_2 is returned as is.
			LayoutRotatedBounds(ref result, chart, 0);
		}
		return result;
	}
	
	internal static ArrayList LayoutDataLabels(Canvas A_0, PieChart2 A_1)
	{
		ChartView chart = A_1.GetContext().GetChart();
		double total = 0.0;
		double[] values = A_1.GetValues();
		// This total sums raw values, while the ratio below uses absolute values. A zero total
		// falls back to a ratio of 0.01.
		for (int index = 0; index < values.Length; index++)
		{
			double value = values[index];
			total += value;
		}
		ArrayList arrayList = new ArrayList();
		SliceBrush[] slices = A_1.GetSlices();
		PointF position = default(PointF);
		float angle = 0f;
		double radians = 0.0;
		for (int i = 0; i < slices.Length; i++)
		{
			SliceBrush slice = slices[i];
			if (slice == null)
			{
				continue;
			}
			// Slices that are null or have no outline points get no label and no rectangle.
			if (slice.GetOutline().Length < 1)
			{
				continue;
			}
			ShapeElement dataPoint = slice.GetDataPoint();
			ChartSeriesGroup series = dataPoint.Owner().Axis;
			PageOverlay labels = dataPoint.ChildShapes();
			double ratio;
			if (total != 0.0)
			{
				ratio = Math.Abs(dataPoint.GetWidthValue()) / total;
			}
			else
			{
				ratio = 0.01;
			}
			float fontSize;
			if (labels.GetDocument().GetFormatSettings().HasMode())
			{
				fontSize = chart.GetWidth() * 0.175f;
			}
			else
			{
				fontSize = chart.GetWidth() * 0.2f;
			}
			float height = chart.get_Height();
			SizeF size = PieChartRenderer2.MeasureCell(A_0, chart.GetDataSeries(), series.GetIndex(), dataPoint.IndexInParent(), ratio, fontSize, height, 0.0);
			switch (labels.GetAnchor())
			{
			case LabelPosition.Center:
				position = slice.GetPointOnArc(0.25f, out angle);
				position.X -= size.Width / 2f;
				position.Y -= size.Height / 2f;
				break;
			// Anchors the label at the middle of the arc. For angles below 90 or above 270 it
			// shifts left by width * cos, and for angles between 0 and 180 it shifts up by height
			// * sin.
			case LabelPosition.BestFit:
				position = slice.GetPointOnArc(0.5f, out angle);
				radians = angle * Math.PI / 180.0;
				if (angle > 270f || angle < 90f)
				{
					position.X -= (float)(size.Width * Math.Cos(radians));
				}
				if (angle > 0f && angle < 180f)
				{
					position.Y -= (float)(size.Height * Math.Sin(radians));
				}
				break;
			default:
				position = slice.GetPointOnArc(0.5f, out angle);
				// The horizontal shift ramps between 67.5 and 112.5 and back down between 247.5
				// and 292.5. At 90 or 270 the label moves left by half its width.
				if (angle > 67.5 && angle < 112.5)
				{
					position.X = (float)(position.X - (angle - 67.5) * size.Width / 45.0);
				}
				else if (angle >= 112.5 && angle <= 247.5)
				{
					position.X -= size.Width;
				}
				else if (angle > 247.5 && angle < 292.5)
				{
					position.X = (float)(position.X - size.Width + (angle - 247.5) * size.Width / 45.0);
				}
				if (angle >= 0f && angle <= 180f)
				{
					position.Y += slice.GetDepth();
				}
				else if (angle < 225f && angle > 180f)
				{
					// Between 180 and 225 the upward shift runs from half to the full height.
					// Between 315 and 360 it runs from the full height back down to half.
					position.Y = (float)(position.Y - (angle - 135f) * size.Height / 90f);
				}
				else if (angle >= 225f && angle <= 315f)
				{
					position.Y -= size.Height;
				}
				else if (angle > 315f && angle <= 360f)
				{
					position.Y = (float)(position.Y - size.Height + (angle - 315f) * size.Height / 90f);
				}
				break;
			}
			RectangleF labelBounds = new RectangleF(position, size);
			labels.ClipBounds = new RectangleF(labelBounds.X, labelBounds.Y, labelBounds.Width, labelBounds.Height);
			arrayList.Add(labelBounds);
		}

		return arrayList;
	}


	private static SizeF MeasureLabelOverflow(Rectangle A_0, ChartSeriesGroup A_1)
	{
		RectangleF rectangleF = new RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height);
		return MeasureLabelOverflow(rectangleF, A_1);
	}

	private static SizeF MeasureLabelOverflow(RectangleF A_0, ChartSeriesGroup A_1)
	{
		PageOverlay labels = null;
		SizeF empty = new SizeF(0f, 0f);
		for (int i = 0; i < A_1.GetPoints().Count; i++)
		{
			ShapeElement point = A_1.GetPoints().GetItem(i);
			labels = point.ChildShapes();
			// Only Outside, Automatic and OutsideEnd labels can push the plot area inward; all
			// other anchors are skipped.
			if (labels.GetAnchor() != LabelPosition.Outside)
			{
				if (labels.GetAnchor() != LabelPosition.Automatic)
				{
					if (labels.GetAnchor() != LabelPosition.OutsideEnd)
					{
						continue;
					}
				}
			}
			AccumulateOverflow(A_0, labels.ClipBounds, ref empty);
		}
		return empty;
	}
	/// <summary>
	/// Keeps the largest single-side overflow seen on each axis rather than a sum, because the
	/// caller insets both opposite sides by that amount. For example, a left spill of 20 and a
	/// right spill of 35 give a width of 35. Empty label bounds contribute nothing.
	/// </summary>
	private static void AccumulateOverflow(RectangleF A_0, RectangleF A_1, ref SizeF A_2)
	{
		float leftOverflow = 0f;
		float rightOverflow = 0f;
		float topOverflow = 0f;
		float bottomOverflow = 0f;
		if (!A_1.IsEmpty)
		{
			if (A_1.Left < A_0.Left)
			{
				leftOverflow = A_0.Left - A_1.Left;
				if (leftOverflow > A_2.Width)
				{
					A_2.Width = leftOverflow;
				}
			}
			if (A_1.Right > A_0.Right)
			{
				rightOverflow = A_1.Right - A_0.Right;
				if (rightOverflow > A_2.Width)
				{
					A_2.Width = rightOverflow;
				}
			}
			if (A_1.Top < A_0.Top)
			{
				topOverflow = A_0.Top - A_1.Top;
				if (topOverflow > A_2.Height)
				{
					A_2.Height = topOverflow;
				}
			}
			if (A_1.Bottom > A_0.Bottom)
			{
				bottomOverflow = A_1.Bottom - A_0.Bottom;
				if (bottomOverflow > A_2.Height)
				{
					A_2.Height = bottomOverflow;
				}
			}
		}
	}
	

}
