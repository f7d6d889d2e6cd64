/*
 * Draws a chart axis onto a canvas: the axis line, value labels, tick marks and extra markers. The
 * private overload lays integer date values out in equal slots of a date unit. The internal
 * overload places numeric values in proportion between the axis minimum and maximum. Both first
 * draw the line along axisY, then pick the label band's top edge from axis.ncf: 1 puts it below
 * the plot, 2 above it, and 3 beside the axis line on the side given by above. The reversal flag
 * makes positions run leftward from the plot's right edge. Labels are formatted and colored
 * through CellTextLayout, and ticks go through DrawTickMarks.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
	/// <summary>
	/// Each entry of axis.nce is an integer date; its slot is the count of scale units between it
	/// and the minimum date.
	/// </summary>
	private static void DrawSeries(Canvas context, AxisScale2 axis, bool above, float axisY, Rectangle plotArea)
	{
		ArrayList values = axis.nce;
		ChartData chart = axis.ncy();
		LineStyleRenderer.DrawLineXY(context, plotArea.X, axisY, plotArea.Right, axisY, axis.ndb());
		float top = 0f;
		float offset = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		// With ncf 0 no labels are drawn, so the label's extra gap is added only otherwise. An ncf
		// outside 1 to 3 leaves top and textY at 0.
		if (axis.ncf != 0)
		{
			offset += axis.__nef2d127de37b942baad06145();
		}

		float textY = 0f;
		if (axis.ncf == 1)
		{
			top = plotArea.Bottom + offset;
			textY = plotArea.Bottom + offset;
		}
		else if (axis.ncf == 2)
		{
			// Above the plot, the band's top edge sits a full band height (nca) higher, while
			// textY stays at the band's lower edge.
			top = plotArea.Y - offset - axis.nca;
			textY = plotArea.Y - offset;
		}
		else if (axis.ncf == 3)
		{
			if (above)
			{
				top = axisY - offset - axis.nca;
				textY = axisY - offset;
			}
			else
			{
				top = axisY + offset;
				textY = axisY + offset;
			}
		}

		TextLabel label = axis.__ne7f6c011776e8db7cd330b54();
		ArrayList nodes;
		ArrayList[] groups;
		bool hasGroups;
		// axis.ncz() selects which of the picture collection's two node lists, group arrays and
		// flags supply category labels.
		if ((int)axis.ncz() != 0)
		{
			nodes = chart.GetPictures().apax();
			groups = chart.GetPictures().apay();
			hasGroups = chart.GetPictures().apar;
		}
		else
		{
			nodes = chart.GetPictures().apav();
			groups = chart.GetPictures().apaz();
			hasGroups = chart.GetPictures().apaq;
		}

		bool showGroups = false;
		if (label.__n4e07408562bedb8b60ce05c1() && nodes.Count > 0)
		{
			showGroups = true;
		}

		// Either the label flag or a non-empty group array turns groups on, but only when nodes
		// exist; below they also need hasGroups.
		if (groups != null && groups.Length > 0 && nodes.Count > 0)
		{
			showGroups = true;
		}

		int unitCount;
		int maxDate = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		int minDate = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		ScaleInfo scale = axis.__n86e50149658661312a9e0b35();
		// Adding 1 counts both endpoints as slots: if DiffDatesByUnit gives 9 for the range, there
		// are 10 slots. The other branch forces at least 1 so the division below has a non-zero
		// divisor.
		if (chart.GetTopSection().__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
		{
			unitCount = DiffDatesByUnit(scale, maxDate, minDate, axis.ncy().GetIsLocked()) + 1;
		}
		else
		{
			unitCount = DiffDatesByUnit(scale, maxDate, minDate, axis.ncy().GetIsLocked());
			if (unitCount == 0)
			{
				unitCount = 1;
			}
		}

		// For example, a 300-pixel plot with 10 slots gives 30 pixels per slot.
		double unitWidth = (double)plotArea.Width / (double)unitCount;
		float spanWidth = 0f;
		float labelX = 0f;
		float textX = 0f;
		float tickX;
		if (axis.__n2c624232cdd221771294dfbb())
		{
			tickX = plotArea.X + plotArea.Width;
		}
		else
		{
			tickX = plotArea.X;
		}

		SizeF maxSize = new SizeF(axis.nby, axis.nca);
		for (int index = 0; index < values.Count; index++)
		{
			// Values are parsed from their string form, so each must read as an integer.
			int date = int.Parse(axis.nce[index].ToString());
			int unitIndex = DiffDatesByUnit(scale, date, minDate, axis.ncy().GetIsLocked());
			float center = (float)(unitWidth * unitIndex);
			// spanWidth is the pixel width of one major interval starting at this date. tickX
			// accumulates it, so each index's tick lies one interval past the previous one.
			spanWidth = (float)(unitWidth * DiffDatesByUnit(scale, AddDateInterval(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), date, axis.ncy().GetIsLocked()), date, axis.ncy().GetIsLocked()));
			// Centering example: unitWidth 30 and a date 3 units after the minimum give center 90,
			// shifted to 105 so the label sits mid-slot. When reversed, labelX is the right edge
			// minus 105.
			if (axis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
			{
				center += (float)(unitWidth / 2d);
			}

			if (axis.__n2c624232cdd221771294dfbb())
			{
				labelX = plotArea.X + plotArea.Width - center;
				textX = labelX;
				tickX -= spanWidth;
			}
			else
			{
				labelX = plotArea.X + center;
				textX = labelX;
				tickX += spanWidth;
			}

			// Labels are drawn only on every nth value, and index 0 always qualifies.
			if (axis.ncf != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0)
			{
				string text = "";
				Color color = label.GetForeColor();
				if (showGroups && hasGroups)
				{
					string nodeLabel = "";
					bool nodeVisible = false;
					text = FormatCellValue(axis, axis.nce[index]);
					color = CellTextLayout.PickColorForValue(axis.nce[index], label.GetText(), color);
					// The first node whose key, via ListHelper.fyz, equals the value supplies the
					// label text and visibility. If none matches, the plain formatted value and
					// its color remain.
					foreach (TreeNode3 node in nodes)
					{
						if (ListHelper.fyz(node.__n5feceb66ffc86f38d952786c(), chart.GetIsLocked()) != Convert.ToInt32(axis.nce[index]))
						{
							continue;
						}

						nodeLabel = node.get_Label();
						nodeVisible = node.get_Visible();
						text = CellTextLayout.FormatValue(axis.ncy().GetPageSetup(), axis.nce[index], nodeLabel, nodeVisible);
						color = CellTextLayout.PickColorForValue(axis.nce[index], nodeLabel, color);
						break;
					}
				}
				else
				{
					text = FormatCellValue(axis, axis.nce[index]);
					color = CellTextLayout.PickColorForValue(axis.nce[index], label.GetText(), color);
				}

				// The height is capped at the band height nca and shrinks to the measured text
				// when that is shorter.
				float textHeight = axis.nca;
				Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, label.__nef2d127de37b942baad06145(), label.GetFont(), maxSize, Alignment4.Center, Alignment4.Center);
				if (textSize.Height < axis.nca)
				{
					textHeight = textSize.Height;
				}

				RectangleF textBounds = new RectangleF((float)(labelX - axis.nby / 2f), top, axis.nby, textHeight);
				// Angles 0, 90 and -90 are centered in the band box. Any other angle is anchored
				// at textX, textY and trimmed to the band size.
				if (label.__nef2d127de37b942baad06145() == 0 || label.__nef2d127de37b942baad06145() == 90 || label.__nef2d127de37b942baad06145() == -90)
				{
					DrawRotatedText(context, Rectangle.Round(textBounds), text, label.__nef2d127de37b942baad06145(), label.GetFont(), color, Alignment4.Center, Alignment4.Center);
				}
				else
				{
					DrawTrimmedText(context, text, new PointF(textX, textY), new SizeF(axis.nby, textHeight), label.__nef2d127de37b942baad06145(), label.GetFont(), color, axis.ncs());
				}
			}

			// Ticks fall on every mth value and only while tickX is horizontally inside the plot.
			if (index % axis.__nb7a56873cd771f2c446d369b() == 0 && tickX >= plotArea.X && tickX <= plotArea.X + plotArea.Width)
			{
				DrawTickMarks(context, axis, above, tickX, axisY, plotArea);
			}
		}

		float position;
		if (axis.__n2c624232cdd221771294dfbb())
		{
			position = plotArea.X + plotArea.Width;
		}
		else
		{
			position = plotArea.X;
		}

		// This pass walks minor intervals from minDate, with next tracking the upcoming major
		// boundary. A minor step that lands exactly on it is not drawn, so minor rows never repeat
		// major positions. The loop ends once position leaves the plot, and that last step is not
		// drawn.
		int previous = minDate;
		int next = AddDateInterval(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), minDate, axis.ncy().GetIsLocked());
		int current;
		do
		{
			bool draw = true;
			current = AddDateInterval(axis.__n86e50149658661312a9e0b35(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), previous, axis.ncy().GetIsLocked());
			if (current == next)
			{
				draw = false;
				next = AddDateInterval(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), next, axis.ncy().GetIsLocked());
			}

			// After an overshoot, next moves one major interval ahead so later steps compare
			// against the following boundary.
			if (current >= next)
			{
				next = AddDateInterval(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), next, axis.ncy().GetIsLocked());
			}

			// step converts the minor interval's unit count into pixels.
			float step = (float)(unitWidth * DiffDatesByUnit(scale, current, previous, axis.ncy().GetIsLocked()));
			if (axis.__n2c624232cdd221771294dfbb())
			{
				position -= step;
			}
			else
			{
				position += step;
			}

			if (draw && position >= plotArea.X && position <= plotArea.X + plotArea.Width)
			{
				DrawLabelRow(context, axis, above, position, axisY, plotArea);
			}

			previous = current;
		}
		while (position >= plotArea.X && position <= plotArea.X + plotArea.Width);
	}

	/// <summary>
	/// Numeric layout: an empty plot area draws nothing.
	/// </summary>
	internal static void DrawSeries(Canvas context, AxisScale2 axis, bool above, float axisY, Rectangle plotArea, DataSeries3 series)
	{
		if (ChartRenderHelper.IsRectangleEmpty(plotArea))
		{
			return;
		}

		TokenKind5 kind = series.lao();
		TextLabel label = axis.__ne7f6c011776e8db7cd330b54();
		// The format and linked flag come from the series' first data point; they are used only
		// when the label flag is set.
		DataPoint3 point = series.lac().nai(0);
		string format = point.__n4523540f1504cd17100c4835();
		bool linked = point.__n4ec9599fc203d176a301536c();
		bool useSeriesFormat = false;
		if (label.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useSeriesFormat = true;
		}

		LineStyleRenderer.DrawLineXY(context, plotArea.X, axisY, plotArea.Right, axisY, axis.ndb());
		SpreadsheetCursor cursor = axis.__n4b227777d4dd1fc61c6f884f();
		float top = 0f;
		float padding = 2 * axis.__nef2d127de37b942baad06145();
		float halfWidth = axis.nby / 2f;
		if (axis.ncf == 1)
		{
			top = plotArea.Bottom;
			top += padding;
			// Below the labels, the cursor rectangle's Y is the band bottom. Above them, it is the
			// band top minus the engine's __n535fa30d7e25dd8a49f15367() value.
			cursor.Engine().aejk.Y = (int)(top + axis.nbz);
		}
		else if (axis.ncf == 2)
		{
			top = plotArea.Y - axis.nbz;
			cursor.Engine().aejk.Y = (int)top - cursor.Engine().__n535fa30d7e25dd8a49f15367();
		}
		else if (axis.ncf == 3)
		{
			if (above)
			{
				top = axisY - axis.nbz;
				cursor.Engine().aejk.Y = (int)top - cursor.Engine().__n535fa30d7e25dd8a49f15367();
			}
			else
			{
				top = axisY;
				top += padding;
				cursor.Engine().aejk.Y = (int)(top + axis.nbz);
			}
		}

		// Right-aligns the cursor rectangle with the plot area.
		cursor.Engine().aejk.X = plotArea.Right - cursor.Engine().aejk.Width;
		ArrayList values = axis.nce;
		axis.nde();
		axis.ndf();
		// majorUnit is the spacing that consecutive kept values must have.
		double majorUnit = axis.ndg();
		axis.ndh();
		double tolerance = 1e-10;
		if (axis.__n2c624232cdd221771294dfbb())
		{
			for (int index = axis.nce.Count - 1; index >= 0; index--)
			{
				double value = (double)axis.nce[index];
				bool skip;
				// A value is kept only if its gap to a neighbor matches majorUnit within a
				// relative 1e-10. The neighbor is the previous entry from index 2 on, otherwise
				// the next. Example: majorUnit 5 and values 0, 5, 10, 12: at 12 the gap is 2, so
				// 3/5 = 0.6 exceeds the tolerance and it is skipped.
				if (index - 1 > 0)
				{
					skip = Math.Abs(ChartRenderHelper.SubtractWithPrecision(majorUnit, Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))))) / majorUnit > tolerance;
				}
				else
				{
					skip = index + 1 < values.Count && Math.Abs(ChartRenderHelper.SubtractWithPrecision(majorUnit, Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))))) / majorUnit > tolerance;
				}

				if (skip)
				{
					continue;
				}

				// Reversed mapping: with min 0, max 100 and width 200, value 25 lands 150 pixels
				// right of X instead of 50.
				float x = (float)(plotArea.X + (axis.__nb17ef6d19c7a5b1ee83b907c() - value) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width);
				if (axis.ncf != 0)
				{
					// When ListHelper.fzh(kind) holds, the value is divided by 100 and the series
					// format is cleared for all later values too.
					if (ListHelper.fzh(kind))
					{
						value /= 100d;
						format = "";
					}

					string text = "";
					Color color = label.GetForeColor();
					// Scales by 10 to the power State(); for example, State 3 turns 2.5 into 2500.
					value *= Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().State());
					if (useSeriesFormat)
					{
						text = CellTextLayout.FormatValue(axis.ncy().GetPageSetup(), (object)value, format, linked);
						color = CellTextLayout.PickColorForValue((object)value, format, color);
					}
					else
					{
						text = FormatCellValue(axis, (object)value);
						color = CellTextLayout.PickColorForValue((object)value, label.GetText(), color);
					}

					// The box is nby wide, centered on x, and its height is the band height less
					// the padding.
					RectangleF textBounds = new RectangleF(x - halfWidth, top, axis.nby, axis.nbz - padding);
					DrawRotatedText(context, Rectangle.Round(textBounds), text, label.__nef2d127de37b942baad06145(), label.GetFont(), color, Alignment4.Center, Alignment4.Center);
				}

				// Every kept value gets a tick, even when ncf is 0 and no label is drawn.
				DrawTickMarks(context, axis, above, x, axisY, plotArea);
			}
		}
		else
		{
			for (int index = 0; index < axis.nce.Count; index++)
			{
				double value = (double)axis.nce[index];
				bool skip;
				if (index - 1 > 0)
				{
					skip = Math.Abs(ChartRenderHelper.SubtractWithPrecision(majorUnit, Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))))) / majorUnit > tolerance;
				}
				else
				{
					skip = index + 1 < values.Count && Math.Abs(ChartRenderHelper.SubtractWithPrecision(majorUnit, Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))))) / majorUnit > tolerance;
				}

				if (skip)
				{
					continue;
				}

				// Forward mapping: with min 0, max 100 and width 200, value 25 lands 50 pixels
				// right of X.
				float x = (float)(plotArea.X + (value - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width);
				if (axis.ncf != 0)
				{
					if (ListHelper.fzh(kind))
					{
						value /= 100d;
						format = "";
					}

					string text = "";
					Color color = label.GetForeColor();
					value *= Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().State());
					if (useSeriesFormat)
					{
						text = CellTextLayout.FormatValue(axis.ncy().GetPageSetup(), (object)value, format, linked);
						color = CellTextLayout.PickColorForValue((object)value, format, color);
					}
					else
					{
						text = FormatCellValue(axis, (object)value);
						color = CellTextLayout.PickColorForValue((object)value, label.GetText(), color);
					}

					RectangleF textBounds = new RectangleF(x - halfWidth, top, axis.nby, axis.nbz - padding);
					DrawRotatedText(context, Rectangle.Round(textBounds), text, label.__nef2d127de37b942baad06145(), label.GetFont(), color, Alignment4.Center, Alignment4.Center);
				}

				DrawTickMarks(context, axis, above, x, axisY, plotArea);
			}
		}

		// The span across the full plot width is drawn after all values, then the positioned
		// cursor is rendered last.
		DrawSpan(context, axis, above, axisY, (float)plotArea.X, (float)plotArea.Right, plotArea);
		LayoutRenderer.RenderItem(axis.ncy(), cursor);
	}
}
