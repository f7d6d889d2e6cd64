/*
 * Draws a horizontal value axis, and separately places labels around a circle for a radial chart.
 * RenderAxisLabels draws the baseline at the y given by position. It then walks the axis values in
 * axis.nce, mapping each value linearly across the width of bounds, reversed when the axis flag is
 * set. For each value it draws a label and a tick, then the span, and finally renders the item
 * held in the axis cursor, whose rectangle it positions first. RenderRadialLabels spaces one label
 * per series entry evenly around the circle inscribed in bounds. Both methods choose between a
 * source-linked number format and the axis's own formatting.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
	internal static void RenderAxisLabels(Canvas context, AxisScale2 axis, bool isTop, float position, Rectangle bounds, DataSeries3 series)
	{
		if (ChartRenderHelper.IsRectangleEmpty(bounds))
		{
			return;
		}
		LineStyleRenderer.DrawLineXY(context, bounds.X, position, bounds.Right, position, axis.ndb());
		SpreadsheetCursor cursor = axis.__n4b227777d4dd1fc61c6f884f();
		float labelTop = 0f;
		float offset = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		// ncf chooses where labels go. 1 puts them below bounds and 2 above bounds. 3 puts them
		// beside the baseline, above it when isTop is set. 0 draws ticks only, and any other value
		// leaves labelTop at zero.
		if (axis.ncf == 1)
		{
			labelTop = bounds.Bottom + offset;
			// The cursor item's rectangle sits directly under the label band, which is nbz tall.
			cursor.Engine().aejk.Y = (int)(labelTop + axis.nbz);
		}
		else if (axis.ncf == 2)
		{
			// Above bounds, the label band starts offset plus one label height above the top edge.
			labelTop = bounds.Y - offset - axis.nbz;
			cursor.Engine().aejk.Y = (int)labelTop - cursor.Engine().aejk.Height;
		}
		else if (axis.ncf == 3)
		{
			if (isTop)
			{
				labelTop = position - offset - axis.nbz;
				cursor.Engine().aejk.Y = (int)labelTop - cursor.Engine().aejk.Height;
			}
			else
			{
				labelTop = position + offset;
				cursor.Engine().aejk.Y = (int)(labelTop + axis.nbz);
			}
		}
		// The item is right-aligned to bounds regardless of mode.
		cursor.Engine().aejk.X = bounds.Right - cursor.Engine().aejk.Width;
		TextLabel label = axis.__ne7f6c011776e8db7cd330b54();
		DataPoint3 point = series.lac().nai(0);
		string numberFormat = point != null ? point.__n6b51d431df5d7f141cbececc() : null;
		bool isLinked = point != null && point.__n3fdba35f04dc8c462986c992();
		// The source format of the first data point is used only when the label flag is set and
		// such a point exists.
		bool useSourceFormat = false;
		if (label.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useSourceFormat = true;
		}
		ArrayList values = axis.nce;
		// On a log axis, max, min and step are moved to log10 space to match the stored values.
		// The displayed value is turned back with PowerOfTen.
		double max = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
		double min = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
		double step = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
		// In reversed mode the loop runs from last to first, and max maps to the left edge.
		if (axis.__n2c624232cdd221771294dfbb())
		{
			for (int index = values.Count - 1; index >= 0; index--)
			{
				double value = Convert.ToDouble(values[index]);
				double labelValue = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.PowerOfTen(value) : value;
				// The first two values are checked against the next value, and later ones against
				// the previous value. A value whose gap differs from step by exact comparison gets
				// no label and no tick. With values 0, 10, 20, 25 and step 10, 25 is skipped.
				if (index - 1 <= 0)
				{
					if (index + 1 < values.Count && Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))) != step)
					{
						continue;
					}
				}
				else if (Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))) != step)
				{
					continue;
				}
				// With min 0, max 100, value 25, bounds.X 10 and width 200, this gives x = 10 +
				// 75/100·200 = 160.
				float x = (float)(bounds.X + (max - value) / (max - min) * bounds.Width);
				if (axis.ncf != 0)
				{
					string text = "";
					Color color = label.GetForeColor();
					if (!axis.__n3fdba35f04dc8c462986c992())
					{
						// Linear values are scaled by ten to the integer State() of the cursor
						// item before formatting.
						labelValue = labelValue * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().State());
					}
					if (!useSourceFormat)
					{
						text = FormatCellValue(axis, labelValue);
						color = CellTextLayout.PickColorForValue(labelValue, label.GetText(), color);
					}
					else
					{
						text = CellTextLayout.FormatValue(axis.ncy().GetPageSetup(), labelValue, numberFormat, isLinked);
						color = CellTextLayout.PickColorForValue(labelValue, numberFormat, color);
					}
					// The label box is nby wide and centred on the tick's x.
					RectangleF rect = new RectangleF(x - axis.nby / 2f, labelTop, axis.nby, axis.nbz);
					DrawRotatedText(context, Rectangle.Round(rect), text, label.__nef2d127de37b942baad06145(), label.GetFont(), color, Alignment4.Center, Alignment4.Center);
				}
				// Ticks are drawn even when ncf is 0.
				DrawTickMarks(context, axis, isTop, x, position, bounds);
			}
		}
		else
		{
			for (int index = 0; index < values.Count; index++)
			{
				double value = Convert.ToDouble(values[index]);
				double labelValue = axis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.PowerOfTen(value) : value;
				if (index - 1 <= 0)
				{
					if (index + 1 < values.Count && Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))) != step)
					{
						continue;
					}
				}
				else if (Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))) != step)
				{
					continue;
				}
				// Using the same numbers as the reversed case, x = 10 + 25/100·200 = 60.
				float x = (float)(bounds.X + (value - min) / (max - min) * bounds.Width);
				if (axis.ncf != 0)
				{
					string text = "";
					Color color = label.GetForeColor();
					if (!axis.__n3fdba35f04dc8c462986c992())
					{
						labelValue = labelValue * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().State());
					}
					if (!useSourceFormat)
					{
						text = FormatCellValue(axis, labelValue);
						color = CellTextLayout.PickColorForValue(labelValue, label.GetText(), color);
					}
					else
					{
						text = CellTextLayout.FormatValue(axis.ncy().GetPageSetup(), labelValue, numberFormat, isLinked);
						color = CellTextLayout.PickColorForValue(labelValue, numberFormat, color);
					}
					RectangleF rect = new RectangleF(x - axis.nby / 2f, labelTop, axis.nby, axis.nbz);
					DrawRotatedText(context, Rectangle.Round(rect), text, label.__nef2d127de37b942baad06145(), label.GetFont(), color, Alignment4.Center, Alignment4.Center);
				}
				DrawTickMarks(context, axis, isTop, x, position, bounds);
			}
		}
		// The span is drawn after every tick, and the cursor item is rendered last, on top of
		// them.
		DrawSpan(context, axis, isTop, position, bounds.X, bounds.Right, bounds);
		LayoutRenderer.RenderItem(axis.ncy(), cursor);
	}

	internal static void RenderRadialLabels(Canvas context, SeriesCollection collection, AxisScale2 axis, Rectangle bounds)
	{
		if (ChartRenderHelper.IsRectangleEmpty(bounds))
		{
			return;
		}
		// An axis with no orientation draws nothing.
		if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
		{
			return;
		}
		ChartData chart = axis.ncy();
		TextLabel label = axis.__ne7f6c011776e8db7cd330b54();
		collection.apay(0);
		ArrayList categories;
		// ncz picks which picture list supplies the per-label formats.
		if (axis.ncz() != 0)
		{
			categories = chart.GetPictures().apax();
			chart.GetPictures().apay();
		}
		else
		{
			categories = chart.GetPictures().apav();
			chart.GetPictures().apaz();
		}
		float offset = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		int count = ListHelper.fzd((IList)collection.apbd());
		// With count 4, step is π/2. Angle starts at π/2 + step and is decremented before use, so
		// labels fall at 90°, 0°, −90° and −180°, clockwise from the top.
		double step = 6.283185307179586 / count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		double angle = 1.5707963267948966 + step;
		double radius = bounds.Width / 2;
		for (int index = 0; index < count; index++)
		{
			angle -= step;
			string text = "";
			Color color = label.GetForeColor();
			SizeF maxSize = new SizeF(axis.nby, axis.nbz);
			if (label.__n4e07408562bedb8b60ce05c1() && categories.Count > 0)
			{
				// A category's label serves as the number format, and its visibility as the linked
				// flag.
				string format = index < categories.Count ? ((TreeNode3)categories[index]).get_Label() : "";
				bool visible = index < categories.Count && ((TreeNode3)categories[index]).get_Visible();
				text = CellTextLayout.FormatValue(axis.ncy().GetPageSetup(), axis.nce[index], format, visible);
				color = CellTextLayout.PickColorForValue(axis.nce[index], format, color);
			}
			else
			{
				text = FormatCellValue(axis, axis.nce[index]);
				color = CellTextLayout.PickColorForValue(axis.nce[index], label.GetText(), color);
			}
			Font font = label.GetFont();
			int rotation = label.__nef2d127de37b942baad06145();
			Size textSize = TextLayoutHelper.MeasureRotatedText(axis.ncy().__nd59eced1ded07f84c145592f(), text, rotation, font, maxSize, Alignment4.Center, Alignment4.Center);
			// Positions are relative to the centre, with y pointing up.
			double x = (radius + offset) * Math.Cos(angle);
			double y = (radius + offset) * Math.Sin(angle);
			double degrees = angle / Math.PI * 180d;
			// These ranges shift the box so it sits outside the circle. At −90° the shift is
			// (−45)·W/90, which centres it. At 90° it shifts by −W/2, and at −180° the box's right
			// edge touches the point.
			if (degrees >= -135d && degrees <= -45d)
			{
				x = (float)(x + (degrees + 45d) * textSize.Width / 90d);
			}
			else if (degrees <= -225d && degrees >= -270d)
			{
				x = (float)(x - (degrees + 315d) * textSize.Width / 90d);
			}
			else if (degrees <= 90d && degrees >= 45d)
			{
				x = (float)(x - (degrees - 45d) * textSize.Width / 90d);
			}
			else if (degrees <= -135d && degrees >= -225d)
			{
				x -= textSize.Width;
			}
			// At 0° y rises by H/2, centring the box vertically. At 90° it rises by H, so the box
			// sits above the top point once y is flipped.
			if (degrees >= -225d && degrees <= -135d)
			{
				y = (float)(y - (degrees + 135d) * textSize.Height / 90d);
			}
			else if (degrees >= -45d && degrees <= 45d)
			{
				y = (float)(y + (degrees + 45d) * textSize.Height / 90d);
			}
			else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d))
			{
				y += textSize.Height;
			}
			x = centerX + x;
			// Subtraction flips y into screen coordinates, where y grows downward.
			y = centerY - y;
			Rectangle rect = new Rectangle((int)x, (int)y, textSize.Width, textSize.Height);
			DrawRotatedText(context, rect, text, rotation, font, color, Alignment4.Center, Alignment4.Center);
		}
	}
}
