/*
 * Computes chart layout details for a page's axis scales: it darkens a colour by a share of its
 * channel total, sets major and minor counts from label font size, rotates captions and tick
 * labels, and places and clamps caption frames around a plot rectangle. Every orientation helper
 * first inverts its flag when the scale mode is Flipped or FlippedCrossed, so those modes mirror
 * the layout. PlaceOnEdge sets caption bounds while shrinking the area by reference, and
 * PlaceAgainstEdge positions a caption outside a given area and then clamps it into the page
 * content. InterpolateValue maps the scale's clamped crossing value to a pixel coordinate and also
 * writes that clamped value back to the scale.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutSolver
{
	/// <summary>
	/// Gap PlaceAgainstEdge keeps between a caption it pins and the page edge.
	/// </summary>
	public static int DefaultSpacing;

	/// <summary>
	/// Gap PlaceOnEdge adds after each caption strip it takes from the area.
	/// </summary>
	public static int EdgeSpacing;

	/// <summary>
	/// Returns the colour unchanged if any channel is zero or the channel total is at most 30.
	/// Otherwise it lowers the channels by about total/42 in all, read back through red, green and
	/// blue. For example, if the sort yields 100, 150, 200: total 450, remaining ceil(10.71) = 11;
	/// the first slot drops 1 (10 left), the middle takes round(-50/-150*10) = 3 (7 left) and the
	/// last takes 7, giving 99, 147, 193.
	/// </summary>
	private static Color BlendColor(Color color)
	{
		int nameKey = 7;
		ChannelSlot red = new ChannelSlot(RecordTableEnumerator.GetText(string.Empty, nameKey), color.R);
		ChannelSlot green = new ChannelSlot(RecordTableEnumerator.GetText(string.Empty, nameKey), color.G);
		ChannelSlot blue = new ChannelSlot(RecordTableEnumerator.GetText(string.Empty, nameKey), color.B);
		if (red.Value() == 0 || green.Value() == 0 || blue.Value() == 0)
		{
			return Color.FromArgb(red.Value(), green.Value(), blue.Value());
		}
		ArrayList channels = new ArrayList();
		channels.Add(red);
		channels.Add(green);
		channels.Add(blue);
		channels.Sort();
		ChannelSlot lowest = (ChannelSlot)channels[0];
		ChannelSlot middle = (ChannelSlot)channels[1];
		ChannelSlot highest = (ChannelSlot)channels[2];
		int minimum = lowest.Value();
		foreach (ChannelSlot channel in channels)
		{
			// Each offset is the first sorted slot's value minus this slot's value, so the first
			// slot's offset is zero.
			channel.SetOffset(minimum - channel.Value());
		}
		int divisor = 42;
		int total = lowest.Value() + middle.Value() + highest.Value();
		int offsetSum = lowest.Offset() + middle.Offset() + highest.Offset();
		int remaining = GeometryHelper2.CeilingToInt((float)total / (float)divisor);
		if (total <= 30)
		{
			return Color.FromArgb(red.Value(), green.Value(), blue.Value());
		}
		if (highest.Offset() != 0)
		{
			lowest.SetValue(lowest.Value() - 1);
			remaining--;
			if (middle.Offset() != 0)
			{
				int share = GeometryHelper2.RoundToInt((float)middle.Offset() / (float)offsetSum * remaining);
				middle.SetValue(middle.Value() - share);
				remaining -= share;
			}
			else
			{
				middle.SetValue(middle.Value() - 1);
				remaining--;
			}
			if (remaining <= 0)
			{
				highest.SetValue(highest.Value() - 1);
			}
			else
			{
				highest.SetValue(highest.Value() - remaining);
			}
		}
		else
		{
			// remaining / 3 is integer division, so RoundToInt receives an already truncated whole
			// number; with 120, 120, 120 the total 360 gives remaining 9 and each channel drops 3.
			int step = GeometryHelper2.RoundToInt(remaining / 3);
			lowest.SetValue(lowest.Value() - step);
			middle.SetValue(middle.Value() - step);
			highest.SetValue(highest.Value() - step);
		}
		return Color.FromArgb(red.Value(), green.Value(), blue.Value());
	}

	/// <summary>
	/// Sizes the center scale as well, while PositionAllSides handles only the four outer scales.
	/// </summary>
	internal static void SizeAllSides(PageRenderer2 page)
	{
		SizeShape(page.LeftMargin());
		SizeShape(page.TopMargin());
		SizeShape(page.RightMargin());
		SizeShape(page.BottomMargin());
		SizeShape(page.CenterMargin());
	}

	/// <summary>
	/// Font size 10 gives major (int)9/3+1 = 4 and minor (int)(2.8+0.5) = 3. Font size 1 gives
	/// major 1, minor 1, lowered to 0 for matching major and raised back to 1, so minor equals
	/// major only when major is 1.
	/// </summary>
	private static void SizeShape(AxisScale3 scale)
	{
		LabelStyle style = scale.LabelFormat();
		int num = (int)(style.Font().Size - 1) / 3 + 1;
		scale.SetMajorCount(num);
		int num2 = (int)((float)scale.MajorCount() * 0.7f + 0.5f);
		scale.SetMinorCount(num2);
		if (scale.MinorCount() == scale.MajorCount())
		{
			scale.SetMinorCount(scale.MajorCount() - 1);
		}
		if (scale.MinorCount() < 1)
		{
			scale.SetMinorCount(1);
		}
	}

	/// <summary>
	/// The fifteen A, B and D group kinds return true; the C group kinds and any other value return
	/// false.
	/// </summary>
	internal static bool IsSpecialKind(TokenKind5 kind)
	{
		switch (kind)
		{
		case TokenKind5.GroupA1:
		case TokenKind5.GroupA2:
		case TokenKind5.GroupA3:
		case TokenKind5.GroupA4:
		case TokenKind5.GroupA5:
		case TokenKind5.GroupA6:
		case TokenKind5.GroupB1:
		case TokenKind5.GroupB2:
		case TokenKind5.GroupB3:
		case TokenKind5.GroupB4:
		case TokenKind5.GroupB5:
		case TokenKind5.GroupB6:
		case TokenKind5.GroupD1:
		case TokenKind5.GroupD2:
		case TokenKind5.GroupD3:
			return true;
		case TokenKind5.GroupC1:
		case TokenKind5.GroupC2:
		case TokenKind5.GroupC3:
		case TokenKind5.GroupC4:
			return false;
		}
		return false;
	}

	/// <summary>
	/// Sets the caption to 90 degrees only when the mode-adjusted flag is true and the caption
	/// reports it can rotate; otherwise the rotation is left untouched.
	/// </summary>
	private static void RotateShape(AxisScale3 scale, bool rotate)
	{
		scale.Page();
		if (scale.Mode() == ScaleMode.Flipped)
		{
			rotate = !rotate;
		}
		else if (scale.Mode() == ScaleMode.FlippedCrossed)
		{
			rotate = !rotate;
		}
		if (!rotate)
		{
			return;
		}
		if (!scale.Caption().CanRotate)
		{
			return;
		}
		scale.Caption().SetRotation(90);
	}

	/// <summary>
	/// Same rule as RotateShape, applied to the tick labels instead of the caption.
	/// </summary>
	private static void RotateShapeText(AxisScale3 scale, bool rotate)
	{
		scale.Page();
		if (scale.Mode() == ScaleMode.Flipped)
		{
			rotate = !rotate;
		}
		else if (scale.Mode() == ScaleMode.FlippedCrossed)
		{
			rotate = !rotate;
		}
		if (!rotate)
		{
			return;
		}
		if (!scale.TickLabels().CanRotate())
		{
			return;
		}
		scale.TickLabels().SetRotation(90);
	}

	/// <summary>
	/// Reserves a caption strip on one side of area, moving area's origin when the strip is at the
	/// top or left. For example, area (0, 0, 400, 300), caption height 20, EdgeSpacing 5,
	/// horizontal and not opposite: caption Y is 0 and area becomes Y 25, height 275.
	/// </summary>
	private static void PlaceOnEdge(AxisScale3 scale, ref Rectangle area, bool opposite, Size size)
	{
		Size captionSize = new Size(size.Width, size.Height);
		scale.Page();
		if (scale.Mode() == ScaleMode.Flipped)
		{
			opposite = !opposite;
		}
		else if (scale.Mode() == ScaleMode.FlippedCrossed)
		{
			opposite = !opposite;
		}
		if (!opposite)
		{
			if (!scale.IsVertical)
			{
				scale.Caption().Frame().Bounds.Y = area.Y;
				area.Y += captionSize.Height + EdgeSpacing;
				area.Height -= captionSize.Height + EdgeSpacing;
			}
			else
			{
				scale.Caption().Frame().Bounds.Y = area.Bottom - captionSize.Height;
				area.Height -= captionSize.Height + EdgeSpacing;
			}
		}
		else if (!scale.IsVertical)
		{
			scale.Caption().Frame().Bounds.X = area.Right - captionSize.Width;
			area.Width -= captionSize.Width + EdgeSpacing;
		}
		else
		{
			scale.Caption().Frame().Bounds.X = area.X;
			area.X += captionSize.Width + EdgeSpacing;
			area.Width -= captionSize.Width + EdgeSpacing;
		}
		// Only one coordinate is set per branch; the other keeps its earlier value, while the size
		// always comes from the size argument.
		scale.Caption().Frame().Bounds.Size = captionSize;
	}

	/// <summary>
	/// Places the caption just outside area; when the gap to the page edge is smaller than the
	/// caption plus DefaultSpacing and the frame allows overlap, it is pinned inside the page
	/// instead.
	/// </summary>
	private static void PlaceAgainstEdge(AxisScale3 scale, Rectangle area, bool opposite)
	{
		Size size = new Size(scale.Caption().Frame().Bounds.Size.Width, scale.Caption().Frame().Bounds.Size.Height);
		PageRenderer2 page = scale.Page();
		if (scale.Mode() == ScaleMode.Flipped)
		{
			opposite = !opposite;
		}
		else if (scale.Mode() == ScaleMode.FlippedCrossed)
		{
			opposite = !opposite;
		}
		if (!opposite)
		{
			if (!scale.IsVertical)
			{
				if (area.Y < size.Height + DefaultSpacing && scale.Caption().Frame().AllowOverlapY())
				{
					scale.Caption().Frame().Bounds.Y = size.Height + DefaultSpacing;
				}
				else
				{
					scale.Caption().Frame().Bounds.Y = area.Y - size.Height;
				}
			}
			else
			{
				Rectangle pageBounds = page.PageBounds();
				if (pageBounds.Bottom - area.Bottom < size.Height + DefaultSpacing && scale.Caption().Frame().AllowOverlapY())
				{
					scale.Caption().Frame().Bounds.Y = page.PageBounds().Bottom - size.Height - DefaultSpacing;
				}
				else
				{
					scale.Caption().Frame().Bounds.Y = area.Bottom;
				}
			}
		}
		else if (!scale.IsVertical)
		{
			Rectangle pageBounds = page.PageBounds();
			if (pageBounds.Right - area.Right < size.Width + DefaultSpacing && scale.Caption().Frame().AllowOverlapX())
			{
				scale.Caption().Frame().Bounds.X = page.PageBounds().Right - size.Width - DefaultSpacing;
			}
			else
			{
				scale.Caption().Frame().Bounds.X = area.Right;
			}
		}
		else
		{
			scale.Caption().Frame().Bounds.X = area.X - size.Width;
		}
		// Clamps the caption into the page content: a negative coordinate becomes 0, and a frame
		// running past the content width or height is shifted back so its far edge lies on that
		// limit.
		if (scale.Caption().Frame().Bounds.X >= 0)
		{
			if (scale.Caption().Frame().Bounds.Right > page.ContentWidth())
			{
				scale.Caption().Frame().SetLeft(page.ContentWidth() - scale.Caption().Frame().Bounds.Width);
			}
		}
		else
		{
			scale.Caption().Frame().Bounds.X = 0;
		}
		if (scale.Caption().Frame().Bounds.Y >= 0)
		{
			if (scale.Caption().Frame().Bounds.Bottom > page.ContentHeight())
			{
				scale.Caption().Frame().Bounds.Y = page.ContentHeight() - scale.Caption().Frame().Bounds.Height;
			}
		}
		else
		{
			scale.Caption().Frame().Bounds.Y = 0;
		}
	}

	/// <summary>
	/// Centres the caption within area along one axis without letting it start before area; area X
	/// 10, width 100 and caption 40 give X 40, while caption 140 gives -10, clamped to 10.
	/// </summary>
	private static void AlignToRect(AxisScale3 scale, bool vertical, Rectangle area)
	{
		scale.Page();
		if (scale.Mode() == ScaleMode.Flipped)
		{
			vertical = !vertical;
		}
		else if (scale.Mode() == ScaleMode.FlippedCrossed)
		{
			vertical = !vertical;
		}
		if (!vertical)
		{
			scale.Caption().Frame().Bounds.X = area.X + (area.Width - scale.Caption().Frame().Bounds.Width) / 2;
			if (scale.Caption().Frame().Bounds.X < area.X)
			{
				scale.Caption().Frame().Bounds.X = area.X;
			}
		}
		else
		{
			scale.Caption().Frame().Bounds.Y = area.Y + (area.Height - scale.Caption().Frame().Bounds.Height) / 2;
			if (scale.Caption().Frame().Bounds.Y < area.Y)
			{
				scale.Caption().Frame().Bounds.Y = area.Y;
			}
		}
	}

	private static void PositionAllSides(PageRenderer2 page)
	{
		AlignSide(page.LeftMargin());
		AlignSide(page.RightMargin());
		AlignSide(page.TopMargin());
		AlignSide(page.BottomMargin());
	}

	/// <summary>
	/// Left and Right anchors get the Side wrap styles, Top and Bottom the Edge styles, chosen by
	/// IsVertical; any other anchor leaves the wrap style unchanged.
	/// </summary>
	private static void AlignSide(AxisScale3 scale)
	{
		if (scale.Anchor() == AnchorMode.Left)
		{
			if (!scale.IsVertical)
			{
				scale.SetWrapStyle(WrapStyle.SideHorizontal);
			}
			else
			{
				scale.SetWrapStyle(WrapStyle.SideVertical);
			}
		}
		if (scale.Anchor() == AnchorMode.Right)
		{
			if (!scale.IsVertical)
			{
				scale.SetWrapStyle(WrapStyle.SideHorizontal);
			}
			else
			{
				scale.SetWrapStyle(WrapStyle.SideVertical);
			}
		}
		if (scale.Anchor() == AnchorMode.Top)
		{
			if (!scale.IsVertical)
			{
				scale.SetWrapStyle(WrapStyle.EdgeHorizontal);
			}
			else
			{
				scale.SetWrapStyle(WrapStyle.EdgeVertical);
			}
		}
		if (scale.Anchor() == AnchorMode.Bottom)
		{
			if (!scale.IsVertical)
			{
				scale.SetWrapStyle(WrapStyle.EdgeHorizontal);
			}
			else
			{
				scale.SetWrapStyle(WrapStyle.EdgeVertical);
			}
		}
	}

	/// <summary>
	/// Returns the crossing point's pixel position within the span [offset, offset + length]. For
	/// min 0, max 100, cross 25, offset 10, length 200: measured from the minimum it is 10 + 0.25 *
	/// 200 = 60, otherwise 10 + 0.75 * 200 = 160.
	/// </summary>
	internal static float InterpolateValue(AxisScale3 scale, int offset, int length, bool invert)
	{
		float result = 0f;
		bool fromMinimum;
		if (!invert)
		{
			fromMinimum = scale.IsReversed();
		}
		else
		{
			fromMinimum = !scale.IsReversed();
		}
		// Logarithmic scales do the whole calculation in transformed space, so the ratio is linear
		// in the transformed values.
		double cross = scale.IsLogarithmic() ? scale.Transform(scale.CrossesAt()) : scale.CrossesAt();
		double maximum = scale.IsLogarithmic() ? scale.Transform(scale.Maximum()) : scale.Maximum();
		double minimum = scale.IsLogarithmic() ? scale.Transform(scale.Minimum()) : scale.Minimum();
		// Maximum cross mode overrides CrossesAt; the value is then clamped to [minimum, maximum].
		if (scale.CrossMode() == EdgeKind.Maximum)
		{
			cross = maximum;
		}
		if (cross > maximum)
		{
			cross = maximum;
		}
		if (cross < minimum)
		{
			cross = minimum;
		}
		AxisScale3 target = scale;
		// Side effect: the clamped value is stored on the scale, mapped back through
		// InverseTransform for logarithmic scales.
		double stored = scale.IsLogarithmic() ? scale.InverseTransform(cross) : cross;
		target.SetCrossValue(stored);
		if (fromMinimum)
		{
			// When maximum equals minimum the clamped cross equals both, so the double division is
			// 0/0 and the result is NaN.
			result = (float)(offset + (cross - minimum) / (maximum - minimum) * length);
		}
		else
		{
			result = (float)(offset + (maximum - cross) / (maximum - minimum) * length);
		}
		return result;
	}
}
