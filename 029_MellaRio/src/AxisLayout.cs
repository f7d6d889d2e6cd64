/*
 * Places and draws bubble-style data points inside a plot rectangle, and widens automatic axis
 * ranges so those bubbles fit. CollectAxisLabels maps each point's x and y values into pixels
 * against the chosen axis pair and draws its x and y error bars. It then calls DrawBubble, which
 * scales the radius against the largest size that GetMaxBubbleSize finds across all bubble series
 * and against one eighth of the rectangle's shorter side. RenderAxisSeries combines GetDataRange
 * with the same eighth-side margin to extend or coarsen each axis's tick list, writes the new
 * limits back, and passes the axis to Interpolator.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct AxisLayout
{
	internal static ArrayList CollectAxisLabels(Canvas context, Cell3 cell, Rectangle bounds, float baseline, double origin, int count)
	{
		// The state saved here is restored just before returning, so the two calls on context that
		// follow do not carry over to the caller.
		GraphicsState state = context.Save();
		context.__ne7f6c011776e8db7cd330b54();
		context.__n4e07408562bedb8b60ce05c1(bounds);
		PlotContext plot = cell.aqax();
		AxisKind axisKind = cell.aqbq();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		// Any kind other than Primary uses the second axis pair from the plot context.
		if (axisKind != AxisKind.Primary)
		{
			categoryAxis = plot.rfi();
			valueAxis = plot.rfp();
		}
		else
		{
			categoryAxis = plot.rfh();
			valueAxis = plot.rfo();
		}
		ItemList series = plot.rfm();
		// When the axis flag is set, both limits go through MathUtil.rdb, and so does origin
		// below, so that offsets are measured in the same space.
		double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		if (valueAxis.__n3fdba35f04dc8c462986c992())
		{
			origin = MathUtil.rdb(origin);
		}
		double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		ArrayList labels = new ArrayList();
		// Pixels per category unit. For example, width 400 over 0..10 gives 40, so x = 2.5 lands
		// 100 px from the left edge, or 300 px when the axis is reversed.
		double scaleX = bounds.Width / (categoryMax - categoryMin);
		double maxSize = GetMaxBubbleSize(series);
		int seriesIndex = cell.aqbt();
		ChannelSet points = cell.aqbf();
		for (int i = 0; i < count; i++)
		{
			DataPoint3 point = points.iss(i);
			// Null or flagged points, and points outside either axis range, are skipped: nothing
			// is drawn and no label entry is produced.
			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}
			if (point.__n6b86b273ff34fce19d6b804e())
			{
				continue;
			}
			if (point.__n8527a891e224136950ff32ca() > valueMax || point.__n8527a891e224136950ff32ca() < valueMin)
			{
				continue;
			}
			if (point.__n19581e27de7ced00ff1ce50b() > categoryMax || point.__n19581e27de7ced00ff1ce50b() < categoryMin)
			{
				continue;
			}
			double x = (float)scaleX * (point.__n19581e27de7ced00ff1ce50b() - categoryMin);
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				x = bounds.X + x;
			}
			else
			{
				x = bounds.X + bounds.Width - x;
			}
			double y = baseline;
			double yValue = point.__n8527a891e224136950ff32ca();
			// Measured from origin rather than valueMin. For example, range 0..50, height 200,
			// origin 0 and value 10 give 40 px, which is subtracted from baseline unless the value
			// axis is reversed.
			double offsetY = (yValue - origin) / (valueMax - valueMin) * bounds.Height;
			BarSegment xError = cell.aqba();
			PointF errorOrigin = new PointF((float)x, baseline);
			// The error bar origin follows the same reversal rule as the bubble centre below, so
			// both x and y error bars stay aligned with the bubble.
			if (valueAxis.__n2c624232cdd221771294dfbb())
			{
				errorOrigin.Y += (float)offsetY;
			}
			else
			{
				errorOrigin.Y -= (float)offsetY;
			}
			double plus = 0.0;
			double minus = 0.0;
			float plusLength = 0f;
			float minusLength = 0f;
			if (xError != null)
			{
				// Custom takes per-point plus/minus amounts, and an index past the end of the list
				// gives 0. Fixed uses one amount for both sides. Percentage takes that share of
				// |x|, so 10 on x = -30 gives 3 each way.
				switch (xError.__ne7f6c011776e8db7cd330b54())
				{
				case SeriesKind.Custom:
					plus = xError.__n4b227777d4dd1fc61c6f884f().Count > i ? xError.auno(xError.__n4b227777d4dd1fc61c6f884f()[i]) : 0.0;
					minus = xError.__nef2d127de37b942baad06145().Count > i ? xError.auno(xError.__nef2d127de37b942baad06145()[i]) : 0.0;
					break;
				case SeriesKind.Fixed:
					plus = xError.__nd4735e3a265e16eee03f5971();
					minus = plus;
					break;
				case SeriesKind.Percentage:
					plus = xError.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n19581e27de7ced00ff1ce50b()) / 100.0;
					minus = plus;
					break;
				}
				// Error amounts are converted to pixels with the same scale as x.
				plusLength = (float)(plus / (categoryMax - categoryMin) * bounds.Width);
				minusLength = (float)(minus / (categoryMax - categoryMin) * bounds.Width);
			}
			if (xError != null)
			{
				xError.auno(errorOrigin, plusLength, minusLength);
			}
			BarSegment yError = cell.aqaz();
			plus = 0.0;
			minus = 0.0;
			plusLength = 0f;
			minusLength = 0f;
			if (yError != null)
			{
				switch (yError.__ne7f6c011776e8db7cd330b54())
				{
				case SeriesKind.Custom:
					plus = yError.__n4b227777d4dd1fc61c6f884f().Count > i ? yError.auno(yError.__n4b227777d4dd1fc61c6f884f()[i]) : 0.0;
					minus = yError.__nef2d127de37b942baad06145().Count > i ? yError.auno(yError.__nef2d127de37b942baad06145()[i]) : 0.0;
					break;
				case SeriesKind.Fixed:
					plus = yError.__nd4735e3a265e16eee03f5971();
					minus = plus;
					break;
				case SeriesKind.Percentage:
					plus = yError.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n8527a891e224136950ff32ca()) / 100.0;
					minus = plus;
					break;
				}
				// Y error amounts are scaled by the value range onto the rectangle height, the
				// same scale as offsetY.
				plusLength = (float)plus / (float)(valueMax - valueMin) * bounds.Height;
				minusLength = (float)minus / (float)(valueMax - valueMin) * bounds.Height;
			}
			if (yError != null)
			{
				yError.auno(errorOrigin, plusLength, minusLength);
			}
			if (valueAxis.__n2c624232cdd221771294dfbb())
			{
				y += offsetY;
			}
			else
			{
				y -= offsetY;
			}
			PointF center = new PointF((float)x, (float)y);
			float diameter = 0f;
			// A bubble that DrawBubble rejects gets no label entry and no stored diameter.
			if (!DrawBubble(context, center, cell, point, maxSize, (int)GetBoundsMinorSideEighth(bounds), ref diameter))
			{
				continue;
			}
			object[] label = new object[4];
			label[0] = seriesIndex;
			label[1] = i;
			label[2] = center;
			label[3] = categoryAxis;
			// The drawn diameter is stored on the point for later use.
			point.lrp = diameter;
			labels.Add(label);
		}
		context.Restore(state);
		return labels;
	}

	/// <summary>
	/// Returns false, drawing nothing, for zero size, or for negative size unless showNegative is
	/// set, in which case the magnitude is used. baseSize is the radius the largest size maxSize
	/// maps to.
	/// </summary>
	private static bool DrawBubble(Canvas context, PointF center, Cell3 cell, DataPoint3 point, double maxSize, int baseSize, ref float diameter)
	{
		double size = point.__n9400f1b21cb527d7fa3d3eab();
		float scale = cell.__nc6f3ac57944a531490cd3990() / 100f;
		LabelStyle2 sizeRepresents = cell.__n9f14025af0065b30e47e23eb();
		bool showNegative = cell.__n86e50149658661312a9e0b35();
		if (size == 0.0)
		{
			return false;
		}
		if (showNegative)
		{
			size = Math.Abs(size);
		}
		else if (size < 0.0)
		{
			return false;
		}
		double radius;
		double factor;
		// Diameter proportional to size: baseSize 25, maxSize 100, size 50 give radius 12.5. In
		// the Area case the radius is baseSize·sqrt(size/maxSize), so size 25 also gives 12.5. The
		// cell percentage then multiplies it, so 150 means ×1.5.
		if (sizeRepresents != LabelStyle2.Area)
		{
			factor = 2 * baseSize / maxSize;
			radius = size * factor / 2.0;
		}
		else
		{
			factor = Math.PI * Math.Pow((double)baseSize, 2.0) / maxSize;
			radius = Math.Sqrt(size * factor / Math.PI);
		}
		radius *= scale;
		RectangleF rect = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);
		// Fill only when this value is non-zero. A non-positive original size (a negative bubble
		// drawn by magnitude) is filled white, while a positive one uses a brush built from the
		// point's fill. The outline is drawn in both cases.
		if (point.lry().__n4b227777d4dd1fc61c6f884f() != 0)
		{
			if (!(point.__n9400f1b21cb527d7fa3d3eab() > 0.0))
			{
				Brush brush = new SolidBrush(Color.White);
				try
				{
					context.__n5feceb66ffc86f38d952786c(brush, rect);
				}
				finally
				{
					if (brush != null)
					{
						brush.Dispose();
					}
				}
			}
			else
			{
				Brush brush2 = BrushFactory.CreateBrush(point.lry(), rect);
				try
				{
					context.__n5feceb66ffc86f38d952786c(brush2, rect);
				}
				finally
				{
					if (brush2 != null)
					{
						brush2.Dispose();
					}
				}
			}
		}
		Pen pen = LineStyles.CreateStylePen(point.lrz());
		try
		{
			context.DrawEllipse(pen, rect);
		}
		finally
		{
			if (pen != null)
			{
				pen.Dispose();
			}
		}
		// Reports 2·radius, the full width of the drawn ellipse.
		diameter = rect.Width;
		return true;
	}

	/// <summary>
	/// Scans every point of each Bubble or Bubble3D series, not just the first count points, taking
	/// magnitudes where that series shows negatives. Starting from 0 means all-negative sizes
	/// without that flag yield 0.
	/// </summary>
	private static double GetMaxBubbleSize(ItemList items)
	{
		double result = 0.0;
		for (int i = 0; i < items.Count; i++)
		{
			Cell3 cell = items.adgg(i);
			bool showNegative = cell.__n86e50149658661312a9e0b35();
			if (cell.__n8527a891e224136950ff32ca() != TokenKind.Bubble && cell.__n8527a891e224136950ff32ca() != TokenKind.Bubble3D)
			{
				continue;
			}
			ChannelSet points = cell.aqbf();
			for (int j = 0; j < points.Count; j++)
			{
				DataPoint3 point = points.iss(j);
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				double size = point.__n9400f1b21cb527d7fa3d3eab();
				if (showNegative)
				{
					size = Math.Abs(size);
				}
				if (result < size)
				{
					result = size;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// For example, 400×240 gives 240 / 8 = 30.
	/// </summary>
	internal static float GetBoundsMinorSideEighth(Rectangle A_0)
	{
		RectangleF rect = new RectangleF((float)A_0.X, (float)A_0.Y, (float)A_0.Width, (float)A_0.Height);
		return AxisLayout.GetMinorSideEighth(rect);
	}

	internal static float GetMinorSideEighth(RectangleF A_0)
	{
		if (A_0.Width > A_0.Height)
		{
			return A_0.Height / 8f;
		}
		return A_0.Width / 8f;
	}

	/// <summary>
	/// Reads the primary axis pair from the first item's plot context, so items must hold at least
	/// one entry.
	/// </summary>
	internal static void RenderAxisSeries(Canvas context, ItemList items, Rectangle bounds, int count, bool autoMajorX, bool autoMinorX, bool autoMaxX, bool autoMinX, bool autoMajorY, bool autoMinorY, bool autoMaxY, bool autoMinY)
	{
		PlotContext plot = items.adgg(0).aqax();
		AxisScale categoryAxis = plot.rfh();
		AxisScale valueAxis = plot.rfo();
		double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double valueUnit = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(valueAxis.__n8527a891e224136950ff32ca()) : valueAxis.__n8527a891e224136950ff32ca();
		double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		double categoryUnit = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.rdb(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
		// Seeds at the axis midpoints; if GetDataRange finds no qualifying point, the data range
		// stays collapsed there.
		double dataMaxX = (categoryMax + categoryMin) / 2.0;
		double dataMinX = dataMaxX;
		double dataMaxY = (valueMax + valueMin) / 2.0;
		double dataMinY = dataMaxY;
		GetDataRange(items, count, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
		// The pixel margin is converted to axis units. For example, 30 px on 0..100 over 300 px
		// height gives 10 units.
		double margin = GetBoundsMinorSideEighth(bounds);
		double marginX = margin * (categoryMax - categoryMin) / bounds.Width;
		double marginY = margin * (valueMax - valueMin) / bounds.Height;
		// Tick lists run from the maximum at index 0 down to the minimum at the end, which is why
		// minimums are appended and maximums inserted at the front.
		if (!valueAxis.__n3fdba35f04dc8c462986c992())
		{
			ArrayList valueTicks = valueAxis.agea;
			bool valueChanged = false;
			// Extends the minimum when the padded data reaches it. The margin is recomputed
			// because the range changed.
			if (autoMinY && dataMinY - marginY <= valueMin)
			{
				valueMin = MathUtil.rdd(valueMin, valueUnit);
				valueTicks.Add(valueMin);
				marginY = margin * (valueMax - valueMin) / bounds.Height;
				valueChanged = true;
			}
			if (autoMaxY && dataMaxY + marginY >= valueMax)
			{
				valueMax = MathUtil.rcx(valueMax, valueUnit);
				valueTicks.Insert(0, valueMax);
				marginY = margin * (valueMax - valueMin) / bounds.Height;
				valueChanged = true;
			}
			// With more than 11 ticks, the unit is doubled and the list rebuilt only if the padded
			// data comes within 0.35 units of an end tick.
			if (autoMajorY && valueAxis.agea.Count > 11)
			{
				double tolerance = valueUnit * 0.35;
				if (dataMinY - marginY - (double)valueTicks[valueTicks.Count - 1] < tolerance || (double)valueTicks[0] - (dataMaxY + marginY) < tolerance)
				{
					valueChanged = true;
					valueUnit *= 2.0;
					double first = (double)valueTicks[0];
					double last = (double)valueTicks[valueTicks.Count - 1];
					double step = valueUnit;
					int digits = MathUtil.rdd(step);
					valueTicks.Clear();
					// Mode 1 steps down from first, mode 2 steps up from last and then reverses,
					// and mode 3 builds from zero upward, reverses, and then continues below zero.
					int mode = GetTickMode(autoMaxY, autoMinY, first, last);
					if (mode == 1)
					{
						double tick = first;
						while (tick > last || MathUtil.rdd(last, tick) < step)
						{
							tick = MathUtil.rcx(tick, digits);
							valueTicks.Add(tick);
							tick -= step;
						}
					}
					else if (mode == 2)
					{
						double tick = last;
						while (tick <= first || MathUtil.rdd(tick, first) < step)
						{
							tick = MathUtil.rcx(tick, digits);
							valueTicks.Add(tick);
							tick += step;
						}
						valueTicks.Reverse();
					}
					else
					{
						double tick = 0.0;
						while (tick <= first || MathUtil.rdd(tick, first) < step)
						{
							tick = MathUtil.rcx(tick, digits);
							valueTicks.Add(tick);
							tick += step;
						}
						valueTicks.Reverse();
						tick = -step;
						while (tick > last || MathUtil.rdd(last, tick) < step)
						{
							tick = MathUtil.rcx(tick, digits);
							valueTicks.Add(tick);
							tick -= step;
						}
					}
				}
			}
			// New limits are written back only when at least two ticks exist, but the axis is
			// still passed to Interpolator whenever anything changed.
			if (valueChanged)
			{
				if (valueTicks.Count >= 2)
				{
					if (autoMaxY)
					{
						valueAxis.agep((double)valueTicks[0]);
					}
					if (autoMinY)
					{
						valueAxis.__n4e07408562bedb8b60ce05c1((double)valueTicks[valueTicks.Count - 1]);
					}
					if (autoMajorY)
					{
						valueAxis.__n4b227777d4dd1fc61c6f884f(valueUnit);
					}
					if (autoMinorY)
					{
						valueAxis.__ne7f6c011776e8db7cd330b54(valueUnit / 5.0);
					}
				}
				Interpolator.alhv(context, valueAxis, items.adgg(0), false);
			}
		}
		// The whole category pass is skipped when the category axis flag is set.
		if (categoryAxis.__n3fdba35f04dc8c462986c992())
		{
			return;
		}
		ArrayList categoryTicks = categoryAxis.agea;
		bool categoryChanged = false;
		if (autoMinX && dataMinX - marginX <= categoryMin)
		{
			categoryMin = MathUtil.rdd(categoryMin, categoryUnit);
			categoryTicks.Add(categoryMin);
			marginX = margin * (categoryMax - categoryMin) / bounds.Width;
			categoryChanged = true;
		}
		if (autoMaxX && dataMaxX + marginX >= categoryMax)
		{
			categoryMax = MathUtil.rcx(categoryMax, categoryUnit);
			categoryTicks.Insert(0, categoryMax);
			marginX = margin * (categoryMax - categoryMin) / bounds.Width;
			categoryChanged = true;
		}
		if (autoMinX)
		{
			int minDigits = MathUtil.rdd(categoryUnit);
			// The ratio approaches 1 as the padded data minimum nears categoryMin. For padded data
			// 10..90 and categoryMin 9, it is -80/-81 ≈ 0.988, which exceeds the constant, so one
			// more unit is added below.
			if ((dataMinX - marginX - (dataMaxX + marginX)) / (categoryMin - (dataMaxX + marginX)) > 0.9523809523809523)
			{
				double tick = MathUtil.rcx(categoryMin - categoryUnit, minDigits);
				categoryTicks.Add(tick);
				categoryMin = tick;
				marginX = margin * (categoryMax - categoryMin) / bounds.Width;
				categoryChanged = true;
			}
		}
		if (autoMaxX)
		{
			int maxDigits = MathUtil.rdd(categoryUnit);
			if ((dataMaxX + marginX - (dataMinX - marginX)) / (categoryMax - (dataMinX - marginX)) > 0.9523809523809523)
			{
				double tick = MathUtil.rcx(categoryMax + categoryUnit, maxDigits);
				categoryTicks.Insert(0, tick);
				categoryMax = tick;
				marginX = margin * (categoryMax - categoryMin) / bounds.Width;
				categoryChanged = true;
			}
		}
		// Unlike the value axis, the category axis is rebuilt whenever it has more than 11 ticks,
		// without the tolerance check.
		if (autoMajorX && categoryTicks.Count > 11)
		{
			categoryChanged = true;
			categoryUnit *= 2.0;
			double first = (double)categoryTicks[0];
			double last = (double)categoryTicks[categoryTicks.Count - 1];
			double step = categoryUnit;
			int digits = MathUtil.rdd(step);
			categoryTicks.Clear();
			int mode = GetTickMode(autoMaxX, autoMinX, first, last);
			if (mode == 1)
			{
				double tick = first;
				while (tick > last || MathUtil.rdd(last, tick) < step)
				{
					tick = MathUtil.rcx(tick, digits);
					categoryTicks.Add(tick);
					tick -= step;
				}
			}
			else if (mode == 2)
			{
				double tick = last;
				while (tick <= first || MathUtil.rdd(tick, first) < step)
				{
					tick = MathUtil.rcx(tick, digits);
					categoryTicks.Add(tick);
					tick += step;
				}
				categoryTicks.Reverse();
			}
			else
			{
				double tick = 0.0;
				while (tick <= first || MathUtil.rdd(tick, first) < step)
				{
					tick = MathUtil.rcx(tick, digits);
					categoryTicks.Add(tick);
					tick += step;
				}
				categoryTicks.Reverse();
				tick = -step;
				while (tick > last || MathUtil.rdd(last, tick) < step)
				{
					tick = MathUtil.rcx(tick, digits);
					categoryTicks.Add(tick);
					tick -= step;
				}
			}
		}
		if (!categoryChanged)
		{
			return;
		}
		if (categoryTicks.Count >= 2)
		{
			if (autoMaxX)
			{
				categoryAxis.agep((double)categoryTicks[0]);
			}
			if (autoMinX)
			{
				categoryAxis.__n4e07408562bedb8b60ce05c1((double)categoryTicks[categoryTicks.Count - 1]);
			}
			if (autoMajorX)
			{
				categoryAxis.__n4b227777d4dd1fc61c6f884f(categoryUnit);
			}
			if (autoMinorX)
			{
				categoryAxis.__ne7f6c011776e8db7cd330b54(categoryUnit / 5.0);
			}
		}
		// This overload also receives bounds and count.
		Interpolator.alhv(context, categoryAxis, bounds, count, false, items.adgg(0));
	}

	/// <summary>
	/// Both limits automatic: last == 0 gives 1, otherwise a non-zero first gives 3 and first == 0
	/// gives 2. Only the minimum automatic gives 1. Every other case gives 2.
	/// </summary>
	private static int GetTickMode(bool autoMaximum, bool autoMinimum, double first, double last)
	{
		if (autoMaximum && autoMinimum)
		{
			if (last == 0.0)
			{
				return 1;
			}
			if (first != 0.0)
			{
				return 3;
			}
			return 2;
		}
		if (!autoMaximum && autoMinimum)
		{
			return 1;
		}
		return 2;
	}

	/// <summary>
	/// Looks only at the first count points of each series. X comes from points that pass one flag
	/// and Y from points that pass another, and the first qualifying value replaces the midpoint
	/// seed.
	/// </summary>
	private static void GetDataRange(ItemList items, int count, ref double maxX, ref double minX, ref double maxY, ref double minY)
	{
		bool hasX = false;
		bool hasY = false;
		for (int i = 0; i < items.Count; i++)
		{
			ChannelSet points = items.adgg(i).aqbf();
			for (int j = 0; j < count; j++)
			{
				DataPoint3 point = points.iss(j);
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
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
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
