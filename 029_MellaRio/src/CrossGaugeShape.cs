/*
 * Builds a bent, two-headed arrow as one twelve-point polygon: a shaft that turns one right-angled
 * corner, with a triangular head at each end. Shaft width, head half-width and head length are
 * fractions of the box's shorter side. They come from ile.acwr.lop scaled by 100000, or default to
 * a quarter each. ile.acwe picks which corner holds the bend and so which way the heads point.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class CrossGaugeShape : ShapeBase
{
	internal CrossGaugeShape(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftWidth;
		float headHalfWidth;
		float headLength;
		// All three sizes scale from the shorter side, so both legs share one shaft width and head
		// size.
		float size = Math.Min(width, height);
		if (ile.acwr == null || ile.acwr.lop.Count <= 0)
		{
			shaftWidth = size * 0.25f;
			headHalfWidth = size * 0.25f;
			headLength = size * 0.25f;
		}
		else
		{
			shaftWidth = size * (Convert.ToSingle(ile.acwr.lop[0]) / 100000f);
			// A list with only one or two entries takes the defaults for the missing ones.
			headHalfWidth = size * (ile.acwr.lop.Count > 1 ? Convert.ToSingle(ile.acwr.lop[1]) : 25000f) / 100000f;
			headLength = size * (ile.acwr.lop.Count > 2 ? Convert.ToSingle(ile.acwr.lop[2]) : 25000f) / 100000f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// inset is the gap on each side between a head's outer edge and the shaft. With size 100
		// and defaults, inset = 25 - 12.5 = 12.5.
		float inset = headHalfWidth - shaftWidth / 2f;
		PointF[] array = new PointF[12];
		int type = ile.acwe;
		// Case 1 bends at the bottom right, heads pointing up and left. Case 2 bends top right,
		// pointing down and left. Case 3 bends top left, pointing down and right. Case 4 bends
		// bottom left, pointing up and right.
		switch (type)
		{
		case 1:
			// Traced for a 100 by 100 box at the origin with defaults: the up head is (50,25),
			// (75,0), (100,25). The outer edge passes (87.5,87.5), and the inner corner is
			// (62.5,62.5), so each leg is 25 wide.
			array[0] = new PointF(x + (width - 2f * headHalfWidth), y + headLength);
			array[1] = new PointF(x + (width - headHalfWidth), y);
			array[2] = new PointF(x + width, y + headLength);
			array[3] = new PointF(x + (width - inset), y + headLength);
			array[4] = new PointF(x + (width - inset), y + (height - inset));
			array[5] = new PointF(x + headLength, y + (height - inset));
			array[6] = new PointF(x + headLength, y + height);
			array[7] = new PointF(x, y + (height - headHalfWidth));
			array[8] = new PointF(x + headLength, y + (height - 2f * headHalfWidth));
			array[9] = new PointF(x + headLength, y + (height - 2f * headHalfWidth + inset));
			array[10] = new PointF(x + (width - 2f * headHalfWidth + inset), y + (height - 2f * headHalfWidth + inset));
			array[11] = new PointF(x + (width - 2f * headHalfWidth + inset), y + headLength);
			break;
		case 2:
			// Case 2 mirrors case 1 top to bottom: each y offset from the top becomes the same
			// offset from the bottom.
			array[0] = new PointF(x + (width - 2f * headHalfWidth), y + height - headLength);
			array[1] = new PointF(x + (width - headHalfWidth), y + height);
			array[2] = new PointF(x + width, y + height - headLength);
			array[3] = new PointF(x + (width - inset), y + height - headLength);
			array[4] = new PointF(x + (width - inset), y + inset);
			array[5] = new PointF(x + headLength, y + inset);
			array[6] = new PointF(x + headLength, y);
			array[7] = new PointF(x, y + headHalfWidth);
			array[8] = new PointF(x + headLength, y + 2f * headHalfWidth);
			array[9] = new PointF(x + headLength, y + 2f * headHalfWidth - inset);
			array[10] = new PointF(x + (width - 2f * headHalfWidth + inset), y + 2f * headHalfWidth - inset);
			array[11] = new PointF(x + (width - 2f * headHalfWidth + inset), y + height - headLength);
			break;
		case 3:
			// Case 3 mirrors case 2 left to right, turning x offsets from the right edge into
			// offsets from the left.
			array[0] = new PointF(x + 2f * headHalfWidth, y + height - headLength);
			array[1] = new PointF(x + headHalfWidth, y + height);
			array[2] = new PointF(x, y + height - headLength);
			array[3] = new PointF(x + inset, y + height - headLength);
			array[4] = new PointF(x + inset, y + inset);
			array[5] = new PointF(x + width - headLength, y + inset);
			array[6] = new PointF(x + width - headLength, y);
			array[7] = new PointF(x + width, y + headHalfWidth);
			array[8] = new PointF(x + width - headLength, y + 2f * headHalfWidth);
			array[9] = new PointF(x + width - headLength, y + 2f * headHalfWidth - inset);
			array[10] = new PointF(x + 2f * headHalfWidth - inset, y + 2f * headHalfWidth - inset);
			array[11] = new PointF(x + 2f * headHalfWidth - inset, y + height - headLength);
			break;
		case 4:
			// Case 4 mirrors case 1 left to right in the same way.
			array[0] = new PointF(x + 2f * headHalfWidth, y + headLength);
			array[1] = new PointF(x + headHalfWidth, y);
			array[2] = new PointF(x, y + headLength);
			array[3] = new PointF(x + inset, y + headLength);
			array[4] = new PointF(x + inset, y + height - inset);
			array[5] = new PointF(x + width - headLength, y + height - inset);
			array[6] = new PointF(x + width - headLength, y + height);
			array[7] = new PointF(x + width, y + height - headHalfWidth);
			array[8] = new PointF(x + width - headLength, y + height - 2f * headHalfWidth);
			array[9] = new PointF(x + width - headLength, y + height - 2f * headHalfWidth + inset);
			array[10] = new PointF(x + 2f * headHalfWidth - inset, y + height - 2f * headHalfWidth + inset);
			array[11] = new PointF(x + 2f * headHalfWidth - inset, y + headLength);
			break;
		}
		// AddPolygon joins the last point back to the first, closing the figure.
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
