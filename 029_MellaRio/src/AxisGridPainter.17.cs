/*
 * Lays out and draws the category labels of one axis. LayoutSegmentLabels takes the line's end
 * points from LayoutEngine, moves them by where the other axis crosses, and splits the line into
 * equal segments using the count from CountMonthsBetween. It then picks each label's text and
 * color, computes a rectangle from the placement mode, the slope of the line and the orientation,
 * and draws the text rotated. DrawDashes runs last and gets the same shift.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
	private static void LayoutSegmentLabels(Canvas context, AxisScale3 axis)
	{
		PageRenderer2 renderer = axis.GetRenderer();
		renderer.HeaderStyle();
		PointF[] points = LayoutEngine.GetRotatedLabelCorners(renderer);

		// Distance from the start of the TopMargin range to its crossing value, measured from the
		// maximum when that range is reversed.
		double crossOffset;
		if (renderer.TopMargin().IsReversed())
		{
			crossOffset = renderer.TopMargin().MaxValue() - renderer.TopMargin().CrossesAt();
		}
		else
		{
			crossOffset = renderer.TopMargin().CrossesAt() - renderer.TopMargin().MinValue();
		}
		// Turns the crossing distance into pixels along the header length, e.g. min 0, max 100,
		// crossing 25 and length 200 give 25/100*200 = 50; reversed, 75/100*200 = 150.
		int shift = (int)(crossOffset / (renderer.TopMargin().MaxValue() - renderer.TopMargin().MinValue()) * renderer.HeaderStyle().GetLength());

		if (shift != 0)
		{
			axis.AxisLine().SetPoints(points[0].X, points[0].Y - shift, points[1].X, points[1].Y - shift);
		}
		// When Gap is non-negative, this second call replaces the shifted line set above with the
		// unshifted points.
		if (renderer.Gap() >= 0)
		{
			axis.AxisLine().SetPoints(points[0].X, points[0].Y, points[1].X, points[1].Y);
		}
		// Only High orientation moves the label anchor points, so the labels follow the crossing
		// position while other modes keep the original corners.
		if (axis.LabelOrientation() == Orientation.High)
		{
			points[0].Y -= shift;
			points[1].Y -= shift;
		}

		renderer.Sheets();
		LabelStyle style = axis.LabelStyle();
		ArrayList items = renderer.Sheets().GetLabelItems();
		float spacing = axis.LabelStyle().Spacing();
		// Visible labels also clear the major tick and its offset.
		if (axis.LabelOrientation() != Orientation.None)
		{
			spacing += axis.MajorTickLength() + axis.TickMarkOffset();
		}

		double angle;
		// A vertical line is given pi/2 directly, so the slope never divides by zero. The absolute
		// value keeps the angle between 0 and pi/2, so later branches read direction from the
		// signs of stepX and stepY.
		if (points[1].X == points[0].X)
		{
			angle = 1.5707963267948966;
		}
		else
		{
			angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		int maximum = (int)axis.MaxValue();
		int minimum = (int)axis.MinValue();
		ScaleInfo baseUnit = axis.BaseUnit();
		bool betweenTicks = axis.IsBetweenCategories() || renderer.IsLayoutDirty();

		int segments;
		// Between-ticks mode adds one segment so each label gets its own cell. The other mode
		// floors the count at 1 so the steps below never divide by zero.
		if (betweenTicks)
		{
			segments = CountMonthsBetween(baseUnit, maximum, minimum, axis.GetRenderer().IsPrintable()) + 1;
		}
		else
		{
			segments = CountMonthsBetween(baseUnit, maximum, minimum, axis.GetRenderer().IsPrintable());
			if (segments == 0)
			{
				segments = 1;
			}
		}

		// Per-segment step, e.g. a line from X 0 to 500 with 5 segments gives stepX 100.
		float stepX = (float)(points[1].X - points[0].X) / segments;
		float stepY = (float)(points[1].Y - points[0].Y) / segments;
		ArrayList labels = axis.Labels;
		for (int index = 0; index < labels.Count; index++)
		{
			int labelIndex = index;
			// A reversed axis takes its text from the end of the list, while the position index
			// still runs forward.
			if (axis.IsReversed())
			{
				labelIndex = labels.Count - 1 - index;
			}
			int value = Convert.ToInt32(axis.Labels[index]);
			CountMonthsBetween(baseUnit, value, minimum, axis.GetRenderer().IsPrintable());
			string text = "";
			Color color = style.FontColor();
			if (labelIndex < axis.Labels.Count)
			{
				text = FormatCellValue(axis, axis.Labels[labelIndex]);
				color = CellTextRenderer.ChooseTextColor(axis.Labels[labelIndex], style.NumberFormat(), color);
				// For source-linked labels, the matching item's number format replaces the
				// style's. A label with no item gets an empty format and is not linked.
				if (style.IsSourceLinked() && items.Count > 0)
				{
					string format = labelIndex < items.Count ? ((LabelItem)items[labelIndex]).NumberFormat() : "";
					bool linked = labelIndex < items.Count ? ((LabelItem)items[labelIndex]).UsesSourceFormat() : false;
					text = CellTextRenderer.FormatValue(renderer.PrintOptions(), axis.Labels[labelIndex], format, linked);
					color = CellTextRenderer.ChooseTextColor(axis.Labels[labelIndex], format, color);
				}
			}

			// Without an orientation nothing is placed or drawn, but the dashes below are still
			// drawn.
			if (axis.LabelOrientation() == Orientation.None)
			{
				continue;
			}

			// This stays empty when no branch matches, for example when Gap is negative and the
			// crossing offset is zero.
			RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
			if (betweenTicks)
			{
				if (renderer.Gap() >= 0)
				{
					if (points[0].Y == points[1].Y)
					{
						// Between-tick labels fill cell index. On a line running leftward the
						// cell's left edge is the far end, e.g. X 500, stepX -100, index 0 gives X
						// 400, width 100.
						bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
						bounds.Y = points[0].Y + spacing;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = axis.LabelHeight;
					}
					else if (angle <= 0.7853981633974483)
					{
						// Slopes up to 45 degrees put the label at the cell corner with the fixed
						// label size.
						bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
						bounds.Y = stepY > 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
					else
					{
						bounds.X = stepY > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
						// Steep lines put the label beside the line, spacing*sin(angle) away. The
						// sign of stepX*stepY picks the side, and the left side also moves back by
						// the label width.
						bounds.X = stepX * stepY <= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - axis.LabelWidth;
						bounds.Y = stepY > 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
						// Centers the label inside the cell's vertical extent.
						bounds.Y += (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
				}
				else if (renderer.Gap() < 0 && crossOffset != 0d && axis.LabelOrientation() == Orientation.High)
				{
					// These branches mirror the ones above but put the label above the line, so Y
					// moves up by the label height.
					if (points[0].Y == points[1].Y)
					{
						bounds.X = stepX > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
						bounds.Y = points[0].Y - axis.LabelHeight - spacing;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
					else if (angle <= 0.7853981633974483)
					{
						bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
						bounds.Y = stepY < 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
						bounds.Y -= axis.LabelHeight;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
					else
					{
						bounds.X = stepY < 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
						bounds.X = stepX * stepY >= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - axis.LabelWidth;
						bounds.Y = stepY < 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
						bounds.Y -= (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
						bounds.Y -= axis.LabelHeight;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
				}
			}
			else if (renderer.Gap() >= 0)
			{
				if (points[0].Y == points[1].Y)
				{
					// On-tick labels are centered on the tick, e.g. X 0, stepX 100, index 2 gives
					// X 150, width 100, center 200.
					bounds.X = stepX < 0f ? points[0].X + index * stepX + stepX / 2f : points[0].X + index * stepX - stepX / 2f;
					bounds.Y = points[0].Y + spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = axis.LabelHeight;
				}
				else if (angle <= 0.7853981633974483)
				{
					bounds.X = points[0].X + index * stepX - Math.Abs(stepX) / 2f;
					bounds.Y = points[0].Y + index * stepY + spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = axis.LabelHeight;
				}
				else
				{
					bounds.X = points[0].X + index * stepX;
					bounds.X = stepX * stepY <= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - axis.LabelWidth;
					// Steep on-tick labels are centered vertically on the tick's Y.
					bounds.Y = points[0].Y + index * stepY - axis.LabelHeight / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
			}
			else if (renderer.Gap() < 0 && crossOffset != 0d && axis.LabelOrientation() == Orientation.High)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = stepX > 0f ? points[0].X + index * stepX - stepX / 2f : points[0].X + index * stepX + stepX / 2f;
					bounds.Y = points[0].Y - axis.LabelHeight - spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = axis.LabelHeight;
				}
				else if (angle <= 0.7853981633974483)
				{
					bounds.X = points[0].X + index * stepX - Math.Abs(stepX) / 2f;
					bounds.Y = points[0].Y + index * stepY;
					bounds.Y -= axis.LabelHeight + spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = axis.LabelHeight;
				}
				else
				{
					bounds.X = stepY < 0f ? points[0].X + index * stepX : points[0].X + index * stepX;
					bounds.X = stepX * stepY >= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - axis.LabelWidth;
					bounds.Y = points[0].Y + index * stepY - axis.LabelHeight / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
			}

			// Bounds are rounded to whole pixels, and the text is centered both ways inside them.
			DrawRotatedText(context, Rectangle.Round(bounds), text, style.Rotation(), style.Font(), color, Alignment4.Center, Alignment4.Center);
		}

		DrawDashes(context, axis, shift);
	}
}
