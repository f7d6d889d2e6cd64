/*
 * Draws the category labels along one axis, then its dash marks. The axis end points come from
 * LayoutEngine.GetRotatedTitleCorners. They are shifted by where the cross axis crosses, scaled to
 * the length from the header style, and passed to aoxs().aeiu. The items in aowv then each get one
 * equal slice of the line. A label rectangle is placed in a slice only when the item's index falls
 * on the label interval, and DrawDashes finishes with the same offset and item count.
 */
using System;
using System.Drawing;

internal partial struct AxisGridPainter
{
	internal static void DrawSeriesItems(Canvas context, AxisScale3 axis)
	{
		// When fyp() on the header access is true the method returns before anything is drawn,
		// dashes included.
		if (axis.Renderer().HeaderAccess().fyp())
		{
			return;
		}
		PageRenderer2 page = axis.Renderer();
		page.HeaderStyle();
		PointF[] corners = LayoutEngine.GetRotatedTitleCorners(page);
		AxisScale3 crossAxis = page.TopMargin();
		double max = crossAxis.aoxw();
		double min = crossAxis.aoxx();
		double crossValue = crossAxis.aoxu();
		bool sameBounds = false;
		if (crossAxis.Minimum() == crossAxis.__n5f9c4ab08cac7457e9111a30())
		{
			sameBounds = true;
		}
		// This turns the crossing value into a distance from the axis start, measured from max
		// when reversed. For example, with min 0, max 10 and crossing 3, the distance is 3
		// normally and 7 reversed.
		if (crossAxis.IsReversed())
		{
			crossValue = max - crossValue;
		}
		else
		{
			crossValue -= min;
		}
		// Truncated pixel shift. For example, a distance of 3 over a range of 10, with aeeu() of
		// 200, gives 60.
		int offset = (int)(crossValue / (max - min) * page.HeaderStyle().aeeu());
		// The shifted line is passed on only when the shift is non-zero, so a zero shift does not
		// repeat the plain line passed below.
		if (offset != 0)
		{
			axis.aoxs().aeiu(corners[0].X, corners[0].Y - offset, corners[1].X, corners[1].Y - offset);
		}
		if (page.Gap() >= 0)
		{
			axis.aoxs().aeiu(corners[0].X, corners[0].Y, corners[1].X, corners[1].Y);
		}
		// For Orientation.High the corners themselves are moved, so the labels placed below follow
		// the shifted line.
		if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.High)
		{
			corners[0].Y -= offset;
			corners[1].Y -= offset;
		}
		page.Sheets();
		LabelStyle style = axis.__ne7f6c011776e8db7cd330b54();
		page.Sheets().mzk();
		float labelOffset = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		double angle;
		// A vertical line has no finite slope and gets π/2. Any other line gets the absolute slope
		// angle, in [0, π/2).
		if (corners[1].X == corners[0].X)
		{
			angle = Math.PI / 2.0;
		}
		else
		{
			angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
		}
		// Signed per-item step along each coordinate. The signs tell which way the line runs and
		// choose the slice edge in the branches below.
		float stepX = (float)(corners[1].X - corners[0].X) / axis.aowv.Count;
		float stepY = (float)(corners[1].Y - corners[0].Y) / axis.aowv.Count;
		int i = 0;
		while (i < axis.aowv.Count)
		{
			int index = i;
			// On a reversed axis the items are read backwards, but the slot position i still
			// advances from corner 0.
			if (axis.IsReversed())
			{
				index = axis.aowv.Count - 1 - i;
			}
			string text = FormatCellValue(axis, axis.aowv[index]);
			// Only every n-th item is labelled. With an interval of 2, indexes 0, 2 and 4 get
			// labels.
			if (axis.__n6f4b6612125fb3a0daecd279() != Orientation.None && index % axis.__n535fa30d7e25dd8a49f15367() == 0)
			{
				RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
				if (page.Gap() >= 0)
				{
					// On a horizontal line the label sits labelOffset below it, at the slice's
					// left edge whichever way the line runs.
					if (corners[0].Y == corners[1].Y)
					{
						bounds.X = (stepX < 0f) ? (corners[0].X + (i + 1) * stepX) : (corners[0].X + i * stepX);
						bounds.Y = corners[0].Y + labelOffset;
					}
					else if (angle <= Math.PI / 4.0)
					{
						bounds.X = (stepX < 0f) ? (corners[0].X + (i + 1) * stepX) : (corners[0].X + i * stepX);
						bounds.Y = (stepY > 0f) ? (corners[0].Y + (i + 1) * stepY) : (corners[0].Y + i * stepY);
					}
					else
					{
						// On a line steeper than 45°, the label moves sideways by
						// labelOffset·sin(angle) and is centred vertically within its slice.
						bounds.X = (stepY > 0f) ? (corners[0].X + i * stepX) : (corners[0].X + (i + 1) * stepX);
						bounds.X = (stepX * stepY <= 0f) ? (bounds.X + labelOffset * (float)Math.Sin(angle)) : (bounds.X - labelOffset * (float)Math.Sin(angle) - axis.aowp);
						bounds.Y = (stepY > 0f) ? (corners[0].Y + i * stepY) : (corners[0].Y + (i + 1) * stepY);
						bounds.Y += (Math.Abs(stepY) - axis.aowq) * (float)Math.Sin(angle) / 2f;
					}
				}
				else if (!sameBounds && axis.__n6f4b6612125fb3a0daecd279() == Orientation.High)
				{
					// This branch mirrors the one above, placing labels above the line by aowq. It
					// is skipped when the cross axis's Minimum equals the other bound it was
					// compared with.
					if (corners[0].Y == corners[1].Y)
					{
						bounds.X = (stepX > 0f) ? (corners[0].X + i * stepX) : (corners[0].X + (i + 1) * stepX);
						bounds.Y = corners[0].Y - axis.aowq - labelOffset;
					}
					else if (angle <= Math.PI / 4.0)
					{
						bounds.X = (stepX < 0f) ? (corners[0].X + (i + 1) * stepX) : (corners[0].X + i * stepX);
						bounds.Y = (stepY < 0f) ? (corners[0].Y + (i + 1) * stepY) : (corners[0].Y + i * stepY);
						bounds.Y -= axis.aowq;
					}
					else
					{
						bounds.X = (stepY < 0f) ? (corners[0].X + i * stepX) : (corners[0].X + (i + 1) * stepX);
						bounds.X = (stepX * stepY >= 0f) ? (bounds.X + labelOffset * (float)Math.Sin(angle)) : (bounds.X - labelOffset * (float)Math.Sin(angle) - axis.aowp);
						bounds.Y = (stepY < 0f) ? (corners[0].Y + i * stepY) : (corners[0].Y + (i + 1) * stepY);
						bounds.Y -= (Math.Abs(stepY) - axis.aowq) * (float)Math.Sin(angle) / 2f;
						bounds.Y -= axis.aowq;
					}
				}
				// The size is always aowp by aowq, whatever the branch; only the position varies.
				bounds.Width = axis.aowp;
				bounds.Height = axis.aowq;
				DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), style.__n6b86b273ff34fce19d6b804e(), Alignment4.Center, Alignment4.Center);
			}
			i++;
		}
		DrawDashes(context, axis, offset, axis.aowv.Count);
	}
}
