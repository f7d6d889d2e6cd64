/*
 * Draws a horizontal category axis: the axis line across the bounds, tick marks at slot
 * boundaries, one label per category and, when level data exists, a further band of level labels
 * laid out by LayoutColumns. Vertical scales are handed to RenderCells and nothing else is drawn.
 * Slot width comes from the tick count and whether the axis crosses between categories, and all
 * tick, cell and label x positions derive from it, mirrored from the right edge when the scale is
 * reversed. Label rotation is normalised on the shared LabelStyle while drawing, so the change
 * stays on that style after the call.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
	/// <summary>
	/// invert flips tick direction and puts position-3 labels above the axis line; clip is only
	/// passed on to LayoutColumns.
	/// </summary>
	internal static void PaintCategoryAxis(Canvas context, AxisScale3 scale, bool invert, float axisY, Rectangle bounds, int count, bool clip)
	{
		if (GeometryHelper2.IsEmpty(bounds))
		{
			return;
		}
		if (scale.Orientation() == Orientation2.Vertical)
		{
			RenderCells(context, scale, invert, axisY, bounds);
			return;
		}
		scale.LinePen().DrawLine(bounds.X, axisY, bounds.Right, axisY);
		float top = 0f;
		Alignment4 alignment = Alignment4.Default;
		float offset = scale.GetLabelStyle().Offset();
		// With LabelPosition 0 no labels are drawn at all, so the extra tick and distance offset
		// only applies when labels exist.
		if (scale.LabelPosition != 0)
		{
			offset += scale.TickLength() + scale.LabelDistance();
		}
		float anchorY = 0f;
		// Position 1 places labels below the bounds, 2 above them with Near alignment, and 3
		// beside the axis line (above it when inverted); top is the label box edge and anchorY is
		// the point used for angled text.
		if (scale.LabelPosition == 1)
		{
			top = bounds.Bottom + offset;
			anchorY = bounds.Bottom + offset;
		}
		else if (scale.LabelPosition == 2)
		{
			alignment = Alignment4.Near;
			top = bounds.Y - offset - scale.LabelHeight;
			anchorY = bounds.Y - offset;
		}
		else if (scale.LabelPosition == 3)
		{
			if (invert)
			{
				top = axisY - offset - scale.LabelHeight;
				anchorY = axisY - offset;
				alignment = Alignment4.Near;
			}
			else
			{
				top = axisY + offset;
				anchorY = axisY + offset;
			}
		}
		PageRenderer2 renderer = scale.Renderer();
		renderer.Sheets();
		LabelStyle style = scale.GetLabelStyle();
		ArrayList labels;
		ArrayList[] levels;
		if (scale.LabelSource() == 0)
		{
			labels = renderer.Sheets().CategoryLabels();
			levels = renderer.Sheets().CategoryLevels();
		}
		else
		{
			labels = renderer.Sheets().ValueLabels();
			levels = renderer.Sheets().ValueLevels();
		}
		LabelItem first = null;
		bool showLabels = true;
		if (labels != null && labels.Count > 0)
		{
			first = (LabelItem)labels[0];
			// A multi-level scale whose first label text is null or empty suppresses every
			// per-category label in the loop.
			if (!scale.IsSingleLevel() && scale.LabelSpacing() > 0 && (first.Text() == null || first.Text().Equals("")))
			{
				showLabels = false;
			}
		}
		bool useLabels = false;
		if (style.HasSourceLabels() && labels != null && labels.Count > 0)
		{
			useLabels = true;
		}
		// Either source labels or level data switch formatting to the per-label number format
		// instead of FormatCellValue.
		if (levels != null && levels.Length > 0 && labels != null && labels.Count > 0)
		{
			useLabels = true;
		}
		int tickCount = count;
		if (scale.HasCategoryCount)
		{
			tickCount = (int)scale.CategoryCount();
		}
		int slots;
		// Crossing between categories gives each category a whole slot: width 400 with 5 ticks
		// gives 5 slots of 80. Otherwise categories sit on boundaries: 4 slots of 100, with at
		// least one slot kept.
		if (scale.CrossesBetween() || renderer.IsLayoutDirty())
		{
			slots = tickCount;
		}
		else
		{
			slots = tickCount - 1;
			if (slots == 0)
			{
				slots = 1;
			}
		}
		double slotWidth = (double)bounds.Width / slots;
		SizeF labelSize = new SizeF(scale.LabelWidth, scale.LabelHeight);
		float lastTick = -1f;
		float lastCell = -1f;
		for (int index = 0; index < tickCount; index++)
		{
			double cellEnd = (index + 1) * slotWidth;
			// Shifting by half a slot centres each label on a boundary instead of within a slot:
			// with slotWidth 100, index 0 gets cellX = X - 50, so its label centre lands on X.
			if (!scale.CrossesBetween() && !scale.Renderer().IsLayoutDirty())
			{
				cellEnd -= slotWidth / 2.0;
			}
			float tickX;
			float cellX;
			float centerX;
			if (scale.IsReversed())
			{
				// Reversed scales measure the same distances leftward from the right edge.
				tickX = (float)(bounds.X + bounds.Width - (index + 1) * slotWidth);
				cellX = (float)(bounds.X + bounds.Width - cellEnd);
				centerX = (float)(bounds.X + bounds.Width - (index + 1) * slotWidth + slotWidth / 2.0);
			}
			else
			{
				tickX = (float)(bounds.X + (index + 1) * slotWidth);
				cellX = (float)(bounds.X + cellEnd - slotWidth);
				centerX = (float)(bounds.X + (index + 1) * slotWidth - slotWidth / 2.0);
			}
			// Only every LabelSpacing-th category is labelled; spacing 3 labels indexes 0, 3, 6,
			// and indexes beyond scale.Values are skipped.
			if (scale.LabelPosition != 0 && index % scale.LabelSpacing() == 0 && index < scale.Values.Count && showLabels)
			{
				string text = "";
				Color color = style.TextColor();
				if (useLabels)
				{
					string format = index < labels.Count ? ((LabelItem)labels[index]).NumberFormat() : "";
					bool formatted = index < labels.Count && ((LabelItem)labels[index]).IsFormatted();
					text = CellTextRenderer.FormatValue(renderer.PrintOptions(), scale.Values[index], format, formatted);
					color = CellTextRenderer.ChooseTextColor(scale.Values[index], format, color);
				}
				else
				{
					text = FormatCellValue(scale, scale.Values[index]);
					color = CellTextRenderer.ChooseTextColor(scale.Values[index], style.NumberFormat(), color);
				}
				float labelHeight = scale.LabelHeight;
				Size measured = TextMeasurer2.MeasureString(context, text, style.Rotation(), style.Font(), labelSize, Alignment4.Center, Alignment4.Center);
				// The box height shrinks to the measured text height but never grows beyond
				// LabelHeight.
				if (measured.Height < scale.LabelHeight)
				{
					labelHeight = measured.Height;
				}
				RectangleF cellRect = new RectangleF((float)(cellX + slotWidth / 2.0 - scale.LabelWidth / 2f), top, scale.LabelWidth, labelHeight);
				// Angles beyond ±90 are folded back: 135 becomes 45, -120 becomes -30, and 1000
				// becomes 0. This writes to the style, so later labels and the level labels see
				// the folded angle.
				if (Math.Abs(style.Rotation()) > 90)
				{
					if (style.Rotation() == 1000)
					{
						style.SetRotation(0);
					}
					else
					{
						style.SetRotation(style.Rotation() % 90);
					}
				}
				if (style.Rotation() == 0 || style.Rotation() == 90 || style.Rotation() == -90)
				{
					if (style.Rotation() == 90 || style.Rotation() == -90)
					{
						Size textSize = TextMeasurer2.MeasureString(context, text, style.Rotation(), style.Font(), cellRect.Size, Alignment4.Center, Alignment4.Center);
						SizeF rotatedSize = TextMeasurer2.MeasureRotated(context, text, style.Font(), new SizeF(cellRect.Height, cellRect.Width));
						RectangleF textRect = new RectangleF((float)(cellX + slotWidth / 2.0 - textSize.Width / 2), top, textSize.Width, textSize.Height);
						// Moves the box up by half the gap between the measured height and the
						// rotated text's width, so vertical text stays centred on top.
						textRect.Y -= (textSize.Height - rotatedSize.Width) / 2f;
						if (textRect.Width < textSize.Height)
						{
							textRect.Width = rotatedSize.Height + 1f;
						}
						DrawTrimmedText(context, Rectangle.Round(textRect), text, style.Rotation(), style.Font(), color, Alignment4.Center, Alignment4.Center);
					}
					else
					{
						DrawTrimmedText(context, Rectangle.Round(cellRect), text, style.Rotation(), style.Font(), color, Alignment4.Center, Alignment4.Center);
					}
				}
				else
				{
					// Other angles are drawn around the slot centre at anchorY, not inside a
					// clipped box.
					DrawAngledText(renderer.GetContext(), text, new PointF(centerX, anchorY), new SizeF(scale.LabelWidth, labelHeight), style.Rotation(), style.Font(), color, scale.TextDirection());
				}
			}
			// The loop only places ticks at slot ends, so the tick at the axis start edge is drawn
			// here once.
			if (index == 0)
			{
				float firstTick = scale.IsReversed() ? bounds.Right : bounds.X;
				if (firstTick >= bounds.X && firstTick <= bounds.X + bounds.Width)
				{
					DrawTickMark(context, scale, invert, firstTick, axisY, bounds);
				}
				float firstCell = firstTick;
				if (scale.IsReversed())
				{
					// firstCell sits half a tick group beyond the start edge and is only rendered
					// if that lands strictly inside the bounds.
					firstCell += (float)(slotWidth * scale.TickSpacing() / 2.0);
				}
				else
				{
					firstCell -= (float)(slotWidth * scale.TickSpacing() / 2.0);
				}
				if (firstCell > bounds.X && firstCell < bounds.X + bounds.Width)
				{
					RenderCells(context, scale, invert, firstCell, axisY, bounds);
				}
			}
			// Ticks fall after every TickSpacing categories: spacing 2 gives ticks after indexes
			// 1, 3, 5.
			if ((index + 1) % scale.TickSpacing() == 0)
			{
				// A tick closer than half the pen width to the previous one is skipped, so
				// coincident positions are not drawn twice.
				if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width && Math.Abs(lastTick - tickX) > scale.LinePen().Width() / 2f)
				{
					DrawTickMark(context, scale, invert, tickX, axisY, bounds);
					lastTick = tickX;
				}
				// Moves back half a tick group to the middle of the group just closed: slotWidth
				// 80, spacing 2, index 1 gives tickX = X + 160 and cellCenter = X + 80.
				float cellCenter = tickX;
				if (scale.IsReversed())
				{
					cellCenter += (float)(slotWidth * scale.TickSpacing() / 2.0);
				}
				else
				{
					cellCenter -= (float)(slotWidth * scale.TickSpacing() / 2.0);
				}
				if (cellCenter > bounds.X && cellCenter < bounds.X + bounds.Width && Math.Abs(lastCell - cellCenter) > scale.LinePen().Width() / 2f)
				{
					RenderCells(context, scale, invert, cellCenter, axisY, bounds);
					lastCell = cellCenter;
				}
			}
		}
		// Level labels need level data, category labels and a label position.
		if (levels == null || levels.Length <= 0 || labels == null || labels.Count <= 0 || scale.LabelPosition == 0)
		{
			return;
		}
		// Each level adds one offset below the base row: two levels with offset 4 give 12.
		float levelOffset = (levels.Length + 1) * offset;
		IList firstLevel = levels[0];
		LabelItem firstItem = (LabelItem)firstLevel[0];
		string firstText = CellTextRenderer.FormatValue(renderer.PrintOptions(), firstItem.Text(), firstItem.NumberFormat(), firstItem.IsFormatted());
		// The unrotated height of the first level's first item pulls position-3 labels back toward
		// the axis line by one text height.
		Size firstSize = TextMeasurer2.MeasureString(scale.Renderer().GetContext(), firstText, 0, style.Font(), bounds.Size, Alignment4.Center, Alignment4.Center);
		float baseline = 0f;
		bool above = true;
		if (scale.LabelPosition == 1)
		{
			top = bounds.Bottom + levelOffset + scale.LabelGap;
			baseline = bounds.Bottom;
			above = false;
		}
		else if (scale.LabelPosition == 2)
		{
			top = bounds.Y - levelOffset - scale.LabelGap;
			baseline = bounds.Y;
			above = true;
		}
		else if (scale.LabelPosition == 3)
		{
			if (invert)
			{
				top = axisY - levelOffset - scale.LabelGap + firstSize.Height;
				above = true;
			}
			else
			{
				top = axisY + levelOffset + scale.LabelGap - firstSize.Height;
				above = false;
			}
			baseline = axisY;
		}
		// Columns are laid out from the axis start edge, which is the right edge for a reversed
		// scale.
		float startX = scale.IsReversed() ? bounds.Right : bounds.X;
		LayoutColumns(context, levels, startX, top, offset, above, scale, slotWidth, style, alignment, baseline, bounds, clip);
	}

	/// <summary>
	/// Draws one tick of TickLength at x. Up and down are chosen from TickDirection, invert and
	/// whether the resolved cell style is mirrored.
	/// </summary>
	private static void DrawTickMark(Canvas context, AxisScale3 scale, bool invert, float x, float y, Rectangle bounds)
	{
		AxisScale3 resolved = ResolveCellStyle(scale);
		bool drawUp = false;
		bool drawDown = false;
		Direction direction = scale.TickDirection();
		// Inside ticks go up, or down when inverted; Outside is the opposite. Cross draws both,
		// None and any other value draw nothing.
		switch (direction)
		{
		case Direction.Cross:
			drawUp = true;
			drawDown = true;
			break;
		case Direction.Inside:
			drawUp = true;
			if (invert)
			{
				drawUp = false;
				drawDown = true;
			}
			// Mirroring swaps the inverted and normal results, so an inverted, mirrored Inside
			// tick goes up again.
			if (resolved.IsMirrored)
			{
				if (invert)
				{
					drawUp = true;
					drawDown = false;
				}
				else
				{
					drawUp = false;
					drawDown = true;
				}
			}
			break;
		case Direction.None:
			break;
		case Direction.Outside:
			drawDown = true;
			if (invert)
			{
				drawDown = false;
				drawUp = true;
			}
			if (resolved.IsMirrored)
			{
				if (invert)
				{
					drawUp = false;
					drawDown = true;
				}
				else
				{
					drawUp = true;
					drawDown = false;
				}
			}
			break;
		}
		// Up means toward smaller y, ending on the axis line.
		if (drawUp)
		{
			scale.LinePen().DrawLine(x, y - scale.TickLength(), x, y);
		}
		if (drawDown)
		{
			scale.LinePen().DrawLine(x, y, x, y + scale.TickLength());
		}
	}
}
