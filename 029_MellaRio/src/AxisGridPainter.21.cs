/*
 * Draws the value labels and tick marks along a vertical run that starts at corners[0] and spans
 * header.GetOpacity() upward, with values placed in slots counted by CountMonthsBetween.
 * PaintLabels computes an integer cross offset and draws one or two vertical segments. It then
 * centres each shown value's label in its slot and passes the same offset to PaintPolyline.
 * PaintSpline and PaintPolyline follow one pattern: they choose tick sides from the two direction
 * settings and walk y from start to end with IsWithinTickRange as the bound. When the offset is
 * positive, they repeat the walk once at the shifted x.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
	private static void PaintLabels(Canvas context, AxisScale3 scale)
	{
		PageRenderer2 renderer = scale.Renderer();
		HsvColorPicker header = renderer.HeaderStyle();
		PointF[] corners = LayoutEngine.GetRotatedLabelCorners(renderer);
		LayoutEngine.GetRotatedAnchorPoint(renderer);

		double crossDistance;
		if (renderer.TopMargin().__n2c624232cdd221771294dfbb())
		{
			crossDistance = renderer.TopMargin().__nb17ef6d19c7a5b1ee83b907c() - renderer.TopMargin().__n5f9c4ab08cac7457e9111a30();
		}
		else
		{
			crossDistance = renderer.TopMargin().__n5f9c4ab08cac7457e9111a30() - renderer.TopMargin().__nf5ca38f748a1d6eaf726b8a4();
		}
		// The offset is the fraction crossDistance / span, scaled by GetValue() and truncated to
		// int. For example, 25 / 100 * 200 gives 50, and any fraction that scales below 1 gives 0.
		int crossOffset = (int)(crossDistance / (renderer.TopMargin().__nb17ef6d19c7a5b1ee83b907c() - renderer.TopMargin().__nf5ca38f748a1d6eaf726b8a4()) * renderer.HeaderStyle().GetValue());

		// A nonzero offset adds a second vertical segment of the full GetOpacity() height at the
		// shifted x.
		if (crossOffset != 0)
		{
			scale.aoxs().aeiu(corners[0].X + crossOffset, corners[0].Y, corners[0].X + crossOffset, corners[0].Y - renderer.HeaderStyle().GetOpacity());
		}
		if (renderer.Gap() >= 0)
		{
			scale.aoxs().aeiu(corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - renderer.HeaderStyle().GetOpacity());
		}
		// This shift happens after both segments are drawn, so only the label boxes below are
		// moved with the offset.
		if (scale.__n6f4b6612125fb3a0daecd279() == Orientation.NextToAxis)
		{
			corners[0].X += crossOffset;
		}

		ArrayList values = scale.aowv;
		float labelOffset = scale.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		float halfHeight = scale.aowq / 2f;
		Alignment4 horizontalAlignment = Alignment4.Right;
		// Labels are right-aligned in boxes of width aowp that end labelOffset to the left of the
		// run's x.
		float left = corners[0].X - scale.aowp - labelOffset;
		LabelStyle style = scale.__ne7f6c011776e8db7cd330b54();
		ArrayList items = scale.Renderer().Sheets().mzk();
		// Per-item formats are used only when the style flag is set and the item list is not
		// empty.
		bool useItems = style.__n4e07408562bedb8b60ce05c1() && items.Count > 0;

		int minimum = (int)scale.Maximum();
		int baseValue = (int)scale.Minimum();
		ScaleInfo unit = scale.__nd4735e3a265e16eee03f5971();
		// Adding one makes both end values own a slot, so the run is split into steps equal slots
		// of height stepHeight.
		int steps = CountMonthsBetween(unit, minimum, baseValue, scale.Renderer().IsPrintable()) + 1;
		float stepHeight = header.GetOpacity() / steps;

		for (int index = 0; index < values.Count; index++)
		{
			int value = Convert.ToInt32(scale.aowv[index]);
			int offset = CountMonthsBetween(unit, value, baseValue, scale.Renderer().IsPrintable());
			float position = stepHeight * offset;
			// The half step centres the label in its slot. With a height of 120 and 12 steps,
			// stepHeight is 10, so a value three slots from the base sits 35 above corners[0].Y.
			position += stepHeight / 2f;

			float y;
			// In reversed order, positions are measured downward from the top of the run rather
			// than upward from corners[0].Y.
			if (scale.IsReversed())
			{
				y = corners[0].Y - renderer.HeaderStyle().GetOpacity() + position;
			}
			else
			{
				y = corners[0].Y - position;
			}

			// Labels are skipped when orientation is None and for indexes that are not a multiple
			// of the label interval. Their slot positions are still computed above.
			if (scale.__n6f4b6612125fb3a0daecd279() == Orientation.None
				|| index % scale.__n535fa30d7e25dd8a49f15367() != 0
				|| index >= scale.aowv.Count)
			{
				continue;
			}

			string text;
			Color color = style.__n6b86b273ff34fce19d6b804e();
			if (useItems)
			{
				// An index past the item list falls back to an empty format and an unlinked value.
				string format = index < items.Count ? ((LabelItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
				bool linked = index < items.Count && ((LabelItem)items[index]).__n6b86b273ff34fce19d6b804e();
				text = CellTextRenderer.FormatValue(renderer.PrintOptions(), scale.aowv[index], format, linked);
				color = CellTextRenderer.ChooseTextColor(scale.aowv[index], format, color);
			}
			else
			{
				text = FormatCellValue(scale, scale.aowv[index]);
				color = CellTextRenderer.ChooseTextColor(scale.aowv[index], style.__nd4735e3a265e16eee03f5971(), color);
			}

			// The box is aowq tall and centred vertically on y.
			RectangleF bounds = new RectangleF(left, y - halfHeight, scale.aowp, scale.aowq);
			DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, horizontalAlignment, Alignment4.Center);
		}

		// Ticks are drawn using the offset before it was applied to the label position.
		PaintPolyline(context, crossOffset, scale);
	}

	private static void PaintSpline(Canvas context, AxisScale3 scale, int offset, int divisions)
	{
		PageRenderer2 renderer = scale.Renderer();
		HsvColorPicker header = renderer.HeaderStyle();

		// Nothing is drawn when both major and minor directions are None.
		if (scale.__n3fdba35f04dc8c462986c992() == Direction.None && scale.__n4523540f1504cd17100c4835() == Direction.None)
		{
			return;
		}
		if (!scale.aoxs().aeiv())
		{
			return;
		}

		PointF[] corners = LayoutEngine.GetRotatedLabelCorners(renderer);
		// This loop runs at most twice. The second pass happens only for a positive offset, which
		// is then zeroed so the next check returns.
		while (true)
		{
			bool majorRight = false;
			bool majorLeft = false;
			switch (scale.__n3fdba35f04dc8c462986c992())
			{
				// Cross puts ticks on both sides, Outside only to the right (+x), and Inside only
				// to the left (-x). Any other direction draws none of that kind.
				case Direction.Cross:
					majorRight = true;
					majorLeft = true;
					break;
				case Direction.Outside:
					majorRight = true;
					break;
				case Direction.Inside:
					majorLeft = true;
					break;
			}

			bool minorRight = false;
			bool minorLeft = false;
			switch (scale.__n4523540f1504cd17100c4835())
			{
				case Direction.Cross:
					minorRight = true;
					minorLeft = true;
					break;
				case Direction.Outside:
					minorRight = true;
					break;
				case Direction.Inside:
					minorLeft = true;
					break;
			}

			PointF start;
			PointF end;
			// Reversed axes walk downward from the top. Otherwise the walk goes upward, so step is
			// negative.
			if (scale.IsReversed())
			{
				start = new PointF(corners[0].X, corners[0].Y - header.GetOpacity());
				end = new PointF(corners[0].X, corners[0].Y);
			}
			else
			{
				start = new PointF(corners[0].X, corners[0].Y);
				end = new PointF(corners[0].X, corners[0].Y - header.GetOpacity());
			}

			// The run is split into divisions equal parts, and major ticks fall every
			// __nb7a56873cd771f2c446d369b parts.
			float step = (end.Y - start.Y) / divisions;
			float x = start.X;
			float y = start.Y;
			while (IsWithinTickRange(y, start.Y, end.Y))
			{
				if (majorRight)
				{
					scale.aoxs().aeiu(x, y, x + scale.aoxt(), y);
				}
				if (majorLeft)
				{
					scale.aoxs().aeiu(x - scale.aoxt(), y, x, y);
				}

				// A minor tick sits halfway back toward the previous major tick. It is checked
				// separately because the first one falls before start.
				float minorY = y - scale.__nb7a56873cd771f2c446d369b() * step / 2f;
				if (IsWithinTickRange(minorY, start.Y, end.Y))
				{
					if (minorRight)
					{
						scale.aoxs().aeiu(x, minorY, x + scale.aoxt(), minorY);
					}
					if (minorLeft)
					{
						scale.aoxs().aeiu(x - scale.aoxt(), minorY, x, minorY);
					}
				}

				y += scale.__nb7a56873cd771f2c446d369b() * step;
			}

			// The loop above stops one major interval past the last major tick, so this adds the
			// minor tick halfway back from that position if it still falls on the axis.
			float lastMinorY = y - scale.__nb7a56873cd771f2c446d369b() * step / 2f;
			if (IsWithinTickRange(lastMinorY, start.Y, end.Y))
			{
				if (minorRight)
				{
					scale.aoxs().aeiu(x, lastMinorY, x + scale.aoxt(), lastMinorY);
				}
				if (minorLeft)
				{
					scale.aoxs().aeiu(x - scale.aoxt(), lastMinorY, x, lastMinorY);
				}
			}

			if (offset <= 0)
			{
				return;
			}
			corners[0].X += offset;
			offset = 0;
		}
	}

	private static void PaintPolyline(Canvas context, int offset, AxisScale3 scale)
	{
		PageRenderer2 renderer = scale.Renderer();
		HsvColorPicker header = renderer.HeaderStyle();

		if (scale.__n3fdba35f04dc8c462986c992() == Direction.None && scale.__n4523540f1504cd17100c4835() == Direction.None)
		{
			return;
		}
		if (!scale.aoxs().aeiv())
		{
			return;
		}

		PointF[] corners = LayoutEngine.GetRotatedLabelCorners(renderer);
		while (true)
		{
			bool majorRight = false;
			bool majorLeft = false;
			switch (scale.__n3fdba35f04dc8c462986c992())
			{
				case Direction.Cross:
					majorRight = true;
					majorLeft = true;
					break;
				case Direction.Outside:
					majorRight = true;
					break;
				case Direction.Inside:
					majorLeft = true;
					break;
			}

			PointF start;
			PointF end;
			if (scale.IsReversed())
			{
				start = new PointF(corners[0].X, corners[0].Y - header.GetOpacity());
				end = new PointF(corners[0].X, corners[0].Y);
			}
			else
			{
				start = new PointF(corners[0].X, corners[0].Y);
				end = new PointF(corners[0].X, corners[0].Y - header.GetOpacity());
			}

			ScaleInfo unit = scale.__nd4735e3a265e16eee03f5971();
			double range;
			// Only a time-scale axis with aoxr() equal to 0 measures its range in counted units.
			// That count gets one extra slot, like the label layout.
			if (scale.aoxr() != 0 || scale.__n4e07408562bedb8b60ce05c1() != Orientation2.TimeScale)
			{
				range = scale.Maximum() - scale.Minimum();
			}
			else
			{
				range = CountMonthsBetween(unit, (int)scale.Maximum(), (int)scale.Minimum(), scale.Renderer().IsPrintable()) + 1;
			}

			// step is the on-screen distance of one value unit. Its sign follows the walk
			// direction.
			float step = (float)((end.Y - start.Y) / range);
			float x = start.X;
			float y = start.Y;
			while (IsWithinTickRange(y, start.Y, end.Y))
			{
				if (majorRight)
				{
					scale.aoxs().aeiu(x, y, x + scale.aoxt(), y);
				}
				if (majorLeft)
				{
					scale.aoxs().aeiu(x - scale.aoxt(), y, x, y);
				}
				// Each major increment is the number of units between Minimum and Minimum plus one
				// MajorUnit interval, so uneven intervals still land on unit boundaries.
				y += step * CountMonthsBetween(unit, AddDateInterval(scale.__nd4735e3a265e16eee03f5971(), scale.__ne629fa6598d732768f7c726b(), (int)scale.MajorUnit(), (int)scale.Minimum(), scale.Renderer().IsPrintable()), (int)scale.Minimum(), scale.Renderer().IsPrintable());
			}

			bool minorRight = false;
			bool minorLeft = false;
			switch (scale.__n4523540f1504cd17100c4835())
			{
				case Direction.Cross:
					minorRight = true;
					minorLeft = true;
					break;
				case Direction.Outside:
					minorRight = true;
					break;
				case Direction.Inside:
					minorLeft = true;
					break;
			}

			// Minor ticks restart from start and use their own unit, interval and tick length
			// aoya(), so they are drawn independently of the majors.
			x = start.X;
			y = start.Y;
			while (IsWithinTickRange(y, start.Y, end.Y))
			{
				if (minorRight)
				{
					scale.aoxs().aeiu(x, y, x + scale.aoya(), y);
				}
				if (minorLeft)
				{
					scale.aoxs().aeiu(x - scale.aoya(), y, x, y);
				}
				y += step * CountMonthsBetween(unit, AddDateInterval(scale.__nd4735e3a265e16eee03f5971(), scale.__n9400f1b21cb527d7fa3d3eab(), (int)scale.__n4ec9599fc203d176a301536c(), (int)scale.Minimum(), scale.Renderer().IsPrintable()), (int)scale.Minimum(), scale.Renderer().IsPrintable());
			}

			if (offset <= 0)
			{
				return;
			}
			corners[0].X += offset;
			offset = 0;
		}
	}

	private static bool IsWithinTickRange(float value, float start, float end)
	{
		// Besides the plain between check in either direction, a value that rounds to an endpoint
		// counts as inside. This keeps a final tick that float drift pushed just past the end. For
		// example, with start 100 and end 0, a value of -0.3 rounds to 0 and is kept, while -0.6
		// rounds to -1 and is not.
		return (start <= value && value <= end)
			|| (start >= value && value >= end)
			|| Math.Round(value) == Math.Round(start)
			|| Math.Round(value) == Math.Round(end);
	}
}
