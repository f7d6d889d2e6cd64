/*
 * Lays out and draws the points of a bubble chart, and widens bubble-chart axis scales so the
 * bubbles fit. CollectPointLabels maps each point's X and Y into plotRect from the axis min and
 * max, which are taken as log10 when an axis's __n3fdba35f04dc8c462986c992 flag is set. It passes
 * error bars to BarRenderer, draws each bubble through DrawBubble at a size scaled against
 * GetMaxBubbleSize, and returns one label anchor record per drawn bubble. RenderChart works on the
 * axis scales instead: it extends auto min and max by a major step, can double the major step and
 * rebuild the tick list, then writes the results back. Both size their room from an eighth of the
 * plot's short side.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer2
{
	/// <summary>
	/// Returns an ArrayList of object[4] records {series index, point index, bubble center, X
	/// axis}, one for each bubble DrawBubble actually drew. Points that are skipped or that get no
	/// bubble produce no record.
	/// </summary>
	internal static ArrayList CollectPointLabels(Canvas context, DataSeries3 series, Rectangle plotRect, float baseY, double baseValue, int pointCount)
	{
		// The two context calls below change the canvas. The state saved here is restored just
		// before returning, so those changes do not carry into later drawing.
		GraphicsState state = context.Save();
		context.__ne7f6c011776e8db7cd330b54();
		context.__n4e07408562bedb8b60ce05c1(plotRect);
		ChartData chartData = series.kzu();
		AxisKind axisKind = series.lan();

		AxisScale2 xAxis;
		AxisScale2 yAxis;
		// Secondary series use the top and right sections, and all other series use the left and
		// bottom sections, assigned as X and Y in that order.
		if (axisKind == AxisKind.Secondary)
		{
			xAxis = chartData.GetTopSection();
			yAxis = chartData.GetRightSection();
		}
		else
		{
			xAxis = chartData.GetLeftSection();
			yAxis = chartData.GetBottomSection();
		}
		SeriesCollection pictures = chartData.GetPictures();

		// On a log axis the bounds and baseValue become log10 values. The point values compared
		// against them below are used as they stand.
		double yMin = yAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(yAxis.__nf5ca38f748a1d6eaf726b8a4()) : yAxis.__nf5ca38f748a1d6eaf726b8a4();
		double yMax = yAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(yAxis.__nb17ef6d19c7a5b1ee83b907c()) : yAxis.__nb17ef6d19c7a5b1ee83b907c();
		if (yAxis.__n3fdba35f04dc8c462986c992())
		{
			baseValue = ChartRenderHelper.ComputeLog10(baseValue);
		}
		double xMin = xAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(xAxis.__nf5ca38f748a1d6eaf726b8a4()) : xAxis.__nf5ca38f748a1d6eaf726b8a4();
		double xMax = xAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(xAxis.__nb17ef6d19c7a5b1ee83b907c()) : xAxis.__nb17ef6d19c7a5b1ee83b907c();

		ArrayList result = new ArrayList();
		// Pixels per data unit along X. For example, a range of 0..50 across a width of 400 gives
		// 8.
		double xScale = plotRect.Width / (xMax - xMin);
		// Computed once across every bubble series in pictures, so all series share one size
		// scale.
		double maxBubbleSize = GetMaxBubbleSize(pictures);
		int seriesIndex = series.laq();
		SeriesCollection2 points = series.lac();

		for (int index = 0; index < pointCount; index++)
		{
			DataPoint3 point = points.GetItem(index);
			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}
			// Points whose Y or X falls outside the axis range are dropped before any error bar or
			// bubble is drawn.
			if (point.__n6b86b273ff34fce19d6b804e()
				|| point.__n8527a891e224136950ff32ca() > yMax
				|| point.__n8527a891e224136950ff32ca() < yMin
				|| point.__n19581e27de7ced00ff1ce50b() > xMax
				|| point.__n19581e27de7ced00ff1ce50b() < xMin)
			{
				continue;
			}

			// xScale is narrowed to float before multiplying. With the values above and an X of
			// 12.5, x is 100.
			double x = (float)xScale * (point.__n19581e27de7ced00ff1ce50b() - xMin);
			// When this X-axis flag is set, x is measured leftward from the right edge of plotRect
			// instead of rightward from the left edge.
			if (xAxis.__n2c624232cdd221771294dfbb())
			{
				x = plotRect.X + plotRect.Width - x;
			}
			else
			{
				x = plotRect.X + x;
			}

			double y = baseY;
			// This is the point's distance from baseValue in pixels. For example, with yMin 0,
			// yMax 100, height 200, baseValue 0 and Y 25, offset is 50, so y becomes baseY - 50
			// when the Y flag is clear.
			double offset = (point.__n8527a891e224136950ff32ca() - baseValue) / (yMax - yMin) * plotRect.Height;
			PointF errorOrigin = new PointF((float)x, baseY);
			if (yAxis.__n2c624232cdd221771294dfbb())
			{
				// The error-bar origin is moved to the bubble's row, so both the X and the Y bars
				// start there.
				errorOrigin.Y += (float)offset;
			}
			else
			{
				errorOrigin.Y -= (float)offset;
			}
			double plus;
			double minus;

			BarRenderer xErrorBar = series.kzx();
			if (xErrorBar != null)
			{
				switch (xErrorBar.__ne7f6c011776e8db7cd330b54())
				{
					case LabelPosition.Custom:
						// Custom values are read per point index. A list shorter than index + 1
						// gives 0 for that side.
						plus = xErrorBar.__n4b227777d4dd1fc61c6f884f().Count > index ? xErrorBar.avmb(xErrorBar.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
						minus = xErrorBar.__nef2d127de37b942baad06145().Count > index ? xErrorBar.avmb(xErrorBar.__nef2d127de37b942baad06145()[index]) : 0d;
						break;
					case LabelPosition.FixedValue:
						plus = xErrorBar.__nd4735e3a265e16eee03f5971();
						minus = plus;
						break;
					case LabelPosition.Percentage:
						// A percentage of the point's absolute X. For example, 10 percent of -40
						// is 4 on both sides.
						plus = xErrorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n19581e27de7ced00ff1ce50b()) / 100d;
						minus = plus;
						break;
					default:
						plus = 0d;
						minus = 0d;
						break;
				}
				// Data-unit lengths are converted to pixels the same way as positions. For
				// example, 4 over a range of 50 across 400 pixels is 32.
				float plusLength = (float)(plus / (xMax - xMin) * plotRect.Width);
				float minusLength = (float)(minus / (xMax - xMin) * plotRect.Width);
				xErrorBar.avmb(errorOrigin, plusLength, minusLength);
			}

			BarRenderer yErrorBar = series.kzw();
			if (yErrorBar != null)
			{
				switch (yErrorBar.__ne7f6c011776e8db7cd330b54())
				{
					case LabelPosition.Custom:
						plus = yErrorBar.__n4b227777d4dd1fc61c6f884f().Count > index ? yErrorBar.avmb(yErrorBar.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
						minus = yErrorBar.__nef2d127de37b942baad06145().Count > index ? yErrorBar.avmb(yErrorBar.__nef2d127de37b942baad06145()[index]) : 0d;
						break;
					case LabelPosition.FixedValue:
						plus = yErrorBar.__nd4735e3a265e16eee03f5971();
						minus = plus;
						break;
					case LabelPosition.Percentage:
						plus = yErrorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n8527a891e224136950ff32ca()) / 100d;
						minus = plus;
						break;
					default:
						plus = 0d;
						minus = 0d;
						break;
				}
				// The Y error bar uses the same origin as the X bar, so the two bars cross at the
				// bubble center.
				float plusLength = (float)plus / (float)(yMax - yMin) * plotRect.Height;
				float minusLength = (float)minus / (float)(yMax - yMin) * plotRect.Height;
				yErrorBar.avmb(errorOrigin, plusLength, minusLength);
			}

			if (yAxis.__n2c624232cdd221771294dfbb())
			{
				y += offset;
			}
			else
			{
				y -= offset;
			}

			PointF center = new PointF((float)x, (float)y);
			float bubbleWidth = 0f;
			// The radius cap is GetShortSideEighthFromRect truncated to int. A false return means
			// nothing was drawn, so the point gets neither a record nor a width.
			if (!DrawBubble(context, center, series, point, maxBubbleSize, (int)GetShortSideEighthFromRect(plotRect), ref bubbleWidth))
			{
				continue;
			}

			object[] info = new object[4];
			info[0] = seriesIndex;
			info[1] = index;
			info[2] = center;
			info[3] = xAxis;
			// Stores the drawn diameter on the point, alongside the record added to the result.
			point.vua = bubbleWidth;
			result.Add(info);
		}

		context.Restore(state);
		return result;
	}

	/// <summary>
	/// Draws one bubble and returns false without drawing when its size is zero, or negative while
	/// the series does not show negatives. On success, bubbleWidth receives the bubble's diameter.
	/// </summary>
	private static bool DrawBubble(Canvas context, PointF center, DataSeries3 series, DataPoint3 point, double maxBubbleSize, int maxRadius, ref float bubbleWidth)
	{
		double size = point.__n9400f1b21cb527d7fa3d3eab();
		float scale = series.__n9f14025af0065b30e47e23eb() / 100f;
		DashStyle2 sizeMode = series.__n7a61b53701befdae0eeeffae();
		bool showNegative = series.__n76a50887d8f1c2e930175542();

		if (size == 0d)
		{
			return false;
		}
		// When negatives are shown, their absolute size is used, matching how GetMaxBubbleSize
		// measures the largest bubble.
		if (showNegative)
		{
			size = Math.Abs(size);
		}
		else if (size < 0d)
		{
			return false;
		}

		double ratio;
		double radius;
		// A bubble of maxBubbleSize always gets radius maxRadius. Outside Area mode the radius
		// grows with the size, and in Area mode it grows with the square root of the size. For
		// example, with maxRadius 40, a maximum of 100 and a size of 25, the radius is 10 outside
		// Area mode and 20 in Area mode.
		if (sizeMode != DashStyle2.Area)
		{
			ratio = 2 * maxRadius / maxBubbleSize;
			radius = size * ratio / 2d;
		}
		else
		{
			ratio = Math.PI * Math.Pow((double)maxRadius, 2d) / maxBubbleSize;
			radius = Math.Sqrt(size * ratio / Math.PI);
		}
		// The series percentage scales the result. For example, 150 makes the radius 1.5 times as
		// large.
		radius *= scale;

		RectangleF bounds = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);

		// The fill is skipped when this value is 0, leaving only the outline.
		if (point.vuj().__n4b227777d4dd1fc61c6f884f() != 0)
		{
			// The raw size is tested here, so a negative bubble drawn at its absolute size is
			// filled white instead of with the point's brush.
			if (point.__n9400f1b21cb527d7fa3d3eab() > 0d)
			{
				using (Brush brush = BrushFactory2.CreateBrush(point.vuj(), bounds))
				{
					context.__n5feceb66ffc86f38d952786c(brush, bounds);
				}
			}
			else
			{
				using (Brush brush = new SolidBrush(Color.White))
				{
					context.__n5feceb66ffc86f38d952786c(brush, bounds);
				}
			}
		}

		using (Pen pen = LineStyleRenderer.CreatePen(point.vuk()))
		{
			context.DrawEllipse(pen, bounds);
		}
		// The width is the scaled diameter, 2 × radius.
		bubbleWidth = bounds.Width;
		return true;
	}

	/// <summary>
	/// Returns the largest size among the non-skipped points of Bubble and Bubble3D series, using
	/// absolute sizes for series that show negatives. It starts at 0, so a set with no positive
	/// sizes returns 0.
	/// </summary>
	private static double GetMaxBubbleSize(SeriesCollection seriesList)
	{
		double maxSize = 0d;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries3 series = seriesList.apay(seriesIndex);
			bool showNegative = series.__n76a50887d8f1c2e930175542();
			if (series.__n8527a891e224136950ff32ca() != TokenKind5.Bubble && series.__n8527a891e224136950ff32ca() != TokenKind5.Bubble3D)
			{
				continue;
			}

			SeriesCollection2 points = series.lac();
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				DataPoint3 point = points.GetItem(pointIndex);
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				double size = point.__n9400f1b21cb527d7fa3d3eab();
				if (showNegative)
				{
					size = Math.Abs(size);
				}
				if (maxSize < size)
				{
					maxSize = size;
				}
			}
		}
		return maxSize;
	}

	internal static float GetShortSideEighthFromRect(Rectangle rect)
	{
		RectangleF rectF = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
		return GetShortSideEighth(rectF);
	}

	internal static float GetShortSideEighth(RectangleF rect)
	{
		// For example, a 400×240 rectangle gives 240 / 8 = 30.
		float shortSide = rect.Width > rect.Height ? rect.Height : rect.Width;
		return shortSide / 8f;
	}

	/// <summary>
	/// Widens the auto-scaled axes of the first series' chart data so the padded data stays off the
	/// edges. Log-scaled axes are left unchanged. Any axis it changes is re-measured afterwards.
	/// </summary>
	internal static void RenderChart(Canvas context, SeriesCollection seriesList, Rectangle plotRect, int pointCount, bool xAutoMajor, bool xAutoMinor, bool xAutoMax, bool xAutoMin, bool yAutoMajor, bool yAutoMinor, bool yAutoMax, bool yAutoMin)
	{
		ChartData chartData = seriesList.apay(0).kzu();
		AxisScale2 xAxis = chartData.GetTopSection();
		AxisScale2 yAxis = chartData.GetRightSection();

		double yMin = yAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(yAxis.__nf5ca38f748a1d6eaf726b8a4()) : yAxis.__nf5ca38f748a1d6eaf726b8a4();
		double yMax = yAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(yAxis.__nb17ef6d19c7a5b1ee83b907c()) : yAxis.__nb17ef6d19c7a5b1ee83b907c();
		double yMajor = yAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(yAxis.__n8527a891e224136950ff32ca()) : yAxis.__n8527a891e224136950ff32ca();
		double xMin = xAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(xAxis.__nf5ca38f748a1d6eaf726b8a4()) : xAxis.__nf5ca38f748a1d6eaf726b8a4();
		double xMax = xAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(xAxis.__nb17ef6d19c7a5b1ee83b907c()) : xAxis.__nb17ef6d19c7a5b1ee83b907c();
		double xMajor = xAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(xAxis.__n8527a891e224136950ff32ca()) : xAxis.__n8527a891e224136950ff32ca();

		// The data bounds start at the middle of the axis range. If no point qualifies,
		// ComputeDataBounds leaves them there.
		double dataMaxX = (xMax + xMin) / 2d;
		double dataMinX = dataMaxX;
		double dataMaxY = (yMax + yMin) / 2d;
		double dataMinY = dataMaxY;
		ComputeDataBounds(seriesList, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
		double padding = GetShortSideEighthFromRect(plotRect);
		// The pixel padding is converted to data units. For example, 30 pixels over a range of
		// 0..100 across 400 pixels gives 7.5.
		double xPadding = padding * (xMax - xMin) / plotRect.Width;
		double yPadding = padding * (yMax - yMin) / plotRect.Height;

		if (!yAxis.__n3fdba35f04dc8c462986c992())
		{
			// The tick list runs from the maximum at index 0 down to the minimum at the last
			// index. That is why a new minimum is appended and a new maximum is inserted at the
			// front.
			ArrayList yValues = yAxis.nce;
			bool yChanged = false;

			// One major step is added below when the padded data minimum reaches yMin. The padding
			// is then recomputed because the range has grown.
			if (yAutoMin && dataMinY - yPadding <= yMin)
			{
				yMin = ChartRenderHelper.SubtractWithPrecision(yMin, yMajor);
				yValues.Add(yMin);
				yPadding = padding * (yMax - yMin) / plotRect.Height;
				yChanged = true;
			}
			if (yAutoMax && dataMaxY + yPadding >= yMax)
			{
				yMax = ChartRenderHelper.AddWithPrecision(yMax, yMajor);
				yValues.Insert(0, yMax);
				yPadding = padding * (yMax - yMin) / plotRect.Height;
				yChanged = true;
			}

			// With more than 11 ticks, the major step is doubled only when the padded data lies
			// within 0.35 of a major step of either end tick. For example, with a major step of
			// 10, that gap must be under 3.5.
			if (yAutoMajor && yAxis.nce.Count > 11)
			{
				double threshold = yMajor * 0.35;
				if (dataMinY - yPadding - (double)yValues[yValues.Count - 1] < threshold
					|| (double)yValues[0] - (dataMaxY + yPadding) < threshold)
				{
					yChanged = true;
					yMajor *= 2d;
					double first = (double)yValues[0];
					double last = (double)yValues[yValues.Count - 1];
					double step = yMajor;
					int digits = ChartRenderHelper.CountDisplayDigits(step);
					yValues.Clear();
					// Mode 1 steps down from the top tick, and mode 2 steps up from the bottom
					// tick and then reverses the list. Mode 3 steps out from zero in both
					// directions. Each loop runs until one value lies at least a step beyond the
					// far end. For example, in mode 1 with first 10, last 0 and step 4, the list
					// becomes 10, 6, 2, -2.
					int mode = GetExpandMode(yAutoMax, yAutoMin, first, last);
					double value;
					if (mode == 1)
					{
						value = first;
						while (value > last || ChartRenderHelper.SubtractWithPrecision(last, value) < step)
						{
							value = ChartRenderHelper.RoundToDigits(value, digits);
							yValues.Add(value);
							value -= step;
						}
					}
					else if (mode == 2)
					{
						value = last;
						while (value <= first || ChartRenderHelper.SubtractWithPrecision(value, first) < step)
						{
							value = ChartRenderHelper.RoundToDigits(value, digits);
							yValues.Add(value);
							value += step;
						}
						yValues.Reverse();
					}
					else
					{
						value = 0d;
						// The upward pass from zero adds values up to and past first. After the
						// reverse, the downward pass starts one step below zero, so zero is added
						// once.
						while (value <= first || ChartRenderHelper.SubtractWithPrecision(value, first) < step)
						{
							value = ChartRenderHelper.RoundToDigits(value, digits);
							yValues.Add(value);
							value += step;
						}
						yValues.Reverse();
						value = -step;
						while (value > last || ChartRenderHelper.SubtractWithPrecision(last, value) < step)
						{
							value = ChartRenderHelper.RoundToDigits(value, digits);
							yValues.Add(value);
							value -= step;
						}
					}
				}
			}

			if (yChanged)
			{
				// The axis is written back only when at least two ticks remain. The maximum comes
				// from the front of the list and the minimum from the back, and the minor step is
				// set to a fifth of the major step.
				if (yValues.Count >= 2)
				{
					if (yAutoMax)
					{
						yAxis.nct((double)yValues[0]);
					}
					if (yAutoMin)
					{
						yAxis.__n4e07408562bedb8b60ce05c1((double)yValues[yValues.Count - 1]);
					}
					if (yAutoMajor)
					{
						yAxis.__n4b227777d4dd1fc61c6f884f(yMajor);
					}
					if (yAutoMinor)
					{
						yAxis.__ne7f6c011776e8db7cd330b54(yMajor / 5d);
					}
				}
				// The Y axis is re-measured whenever anything changed, even when fewer than two
				// ticks kept the values from being written back.
				LabelRenderer2.MeasureDataLabel(context, yAxis, seriesList.apay(0), false);
			}
		}

		if (!xAxis.__n3fdba35f04dc8c462986c992())
		{
			ArrayList xValues = xAxis.nce;
			bool xChanged = false;

			if (xAutoMin && dataMinX - xPadding <= xMin)
			{
				xMin = ChartRenderHelper.SubtractWithPrecision(xMin, xMajor);
				xValues.Add(xMin);
				xPadding = padding * (xMax - xMin) / plotRect.Width;
				xChanged = true;
			}
			if (xAutoMax && dataMaxX + xPadding >= xMax)
			{
				xMax = ChartRenderHelper.AddWithPrecision(xMax, xMajor);
				xValues.Insert(0, xMax);
				xPadding = padding * (xMax - xMin) / plotRect.Width;
				xChanged = true;
			}
			if (xAutoMin)
			{
				int minDigits = ChartRenderHelper.CountDisplayDigits(xMajor);
				// This ratio compares the padded data span with the distance from the padded data
				// maximum to xMin. For example, with xMin 0, a padded maximum of 100 and a padded
				// minimum of 3, the ratio is 97/100 = 0.97, which is above the limit, so one more
				// step is added below.
				if ((dataMinX - xPadding - (dataMaxX + xPadding)) / (xMin - (dataMaxX + xPadding)) > 0.9523809523809523)
				{
					double extendedMin = ChartRenderHelper.RoundToDigits(xMin - xMajor, minDigits);
					xValues.Add(extendedMin);
					xMin = extendedMin;
					xPadding = padding * (xMax - xMin) / plotRect.Width;
					xChanged = true;
				}
			}
			if (xAutoMax)
			{
				int maxDigits = ChartRenderHelper.CountDisplayDigits(xMajor);
				if ((dataMaxX + xPadding - (dataMinX - xPadding)) / (xMax - (dataMinX - xPadding)) > 0.9523809523809523)
				{
					double extendedMax = ChartRenderHelper.RoundToDigits(xMax + xMajor, maxDigits);
					xValues.Insert(0, extendedMax);
					xMax = extendedMax;
					xPadding = padding * (xMax - xMin) / plotRect.Width;
					xChanged = true;
				}
			}

			// Unlike Y, the X major step doubles whenever there are more than 11 ticks, with no
			// threshold test.
			if (xAutoMajor && xValues.Count > 11)
			{
				xChanged = true;
				xMajor *= 2d;
				double first = (double)xValues[0];
				double last = (double)xValues[xValues.Count - 1];
				double step = xMajor;
				int digits = ChartRenderHelper.CountDisplayDigits(step);
				xValues.Clear();
				int mode = GetExpandMode(xAutoMax, xAutoMin, first, last);
				double value;
				if (mode == 1)
				{
					value = first;
					while (value > last || ChartRenderHelper.SubtractWithPrecision(last, value) < step)
					{
						value = ChartRenderHelper.RoundToDigits(value, digits);
						xValues.Add(value);
						value -= step;
					}
				}
				else if (mode == 2)
				{
					value = last;
					while (value <= first || ChartRenderHelper.SubtractWithPrecision(value, first) < step)
					{
						value = ChartRenderHelper.RoundToDigits(value, digits);
						xValues.Add(value);
						value += step;
					}
					xValues.Reverse();
				}
				else
				{
					value = 0d;
					while (value <= first || ChartRenderHelper.SubtractWithPrecision(value, first) < step)
					{
						value = ChartRenderHelper.RoundToDigits(value, digits);
						xValues.Add(value);
						value += step;
					}
					xValues.Reverse();
					value = -step;
					while (value > last || ChartRenderHelper.SubtractWithPrecision(last, value) < step)
					{
						value = ChartRenderHelper.RoundToDigits(value, digits);
						xValues.Add(value);
						value -= step;
					}
				}
			}

			if (xChanged)
			{
				if (xValues.Count >= 2)
				{
					if (xAutoMax)
					{
						xAxis.nct((double)xValues[0]);
					}
					if (xAutoMin)
					{
						xAxis.__n4e07408562bedb8b60ce05c1((double)xValues[xValues.Count - 1]);
					}
					if (xAutoMajor)
					{
						xAxis.__n4b227777d4dd1fc61c6f884f(xMajor);
					}
					if (xAutoMinor)
					{
						xAxis.__ne7f6c011776e8db7cd330b54(xMajor / 5d);
					}
				}
				LabelRenderer2.MeasureCell(context, xAxis, plotRect, pointCount, false, seriesList.apay(0));
			}
		}
	}

	/// <summary>
	/// With both ends auto, the mode is 3 (zero-anchored) unless an end tick is zero. A zero last
	/// tick selects 1 and overrides a zero first tick. With only the minimum auto the mode is 1,
	/// and every other case is 2.
	/// </summary>
	private static int GetExpandMode(bool autoMax, bool autoMin, double first, double last)
	{
		if (autoMax && autoMin)
		{
			int mode = 3;
			if (first == 0d)
			{
				mode = 2;
			}
			if (last == 0d)
			{
				mode = 1;
			}
			return mode;
		}
		if (!autoMax && autoMin)
		{
			return 1;
		}
		return 2;
	}

	/// <summary>
	/// Scans the first pointCount points of every series. X bounds come from points not flagged by
	/// __n6b86b273ff34fce19d6b804e, and Y bounds from points not flagged by
	/// __n5feceb66ffc86f38d952786c. The first qualifying point seeds each pair.
	/// </summary>
	private static void ComputeDataBounds(SeriesCollection seriesList, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
	{
		bool hasX = false;
		bool hasY = false;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			SeriesCollection2 points = seriesList.apay(seriesIndex).lac();
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint3 point = points.GetItem(pointIndex);
				if (point != null && !point.__n6b86b273ff34fce19d6b804e())
				{
					if (!hasX)
					{
						maxX = point.__n19581e27de7ced00ff1ce50b();
						minX = maxX;
						hasX = true;
					}
					else
					{
						if (point.__n19581e27de7ced00ff1ce50b() > maxX)
						{
							maxX = point.__n19581e27de7ced00ff1ce50b();
						}
						if (point.__n19581e27de7ced00ff1ce50b() < minX)
						{
							minX = point.__n19581e27de7ced00ff1ce50b();
						}
					}
				}
				// Y is tracked independently of X, so a point can widen one range without the
				// other.
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
				{
					if (!hasY)
					{
						maxY = point.__n8527a891e224136950ff32ca();
						minY = maxY;
						hasY = true;
					}
					else
					{
						if (point.__n8527a891e224136950ff32ca() > maxY)
						{
							maxY = point.__n8527a891e224136950ff32ca();
						}
						if (point.__n8527a891e224136950ff32ca() < minY)
						{
							minY = point.__n8527a891e224136950ff32ca();
						}
					}
				}
			}
		}
	}
}
