/*
 * Builds the outline of a horizontal arrow inside the given bounds: a centred rectangular shaft
 * plus a triangular head. Shaft thickness and head length come from the first two values of
 * ile.acwr.lop, scaled by 100000, or from defaults. ile.acwe picks the end the head sits at. ilg
 * and ilh are added to every x and y. Zero thickness gives a bare triangle or open lines instead
 * of the seven-point polygon.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ArrowGaugeShape : ShapeBase
{
	internal ArrowGaugeShape(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float shaftThickness = 1f;
		float shaftLength = 1f;
		PointF[] array = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		float aspectRatio;
		// With no values, the thickness is half the height. The head is also half the height long,
		// so a 200 by 100 box gives aspectRatio 2 and shaftLength 200 * (1 - 0.25) = 150.
		if (ile.acwr == null || ile.acwr.lop.Count <= 0)
		{
			shaftThickness = bounds.Height * 0.5f;
			aspectRatio = bounds.Width / bounds.Height;
			// In a box taller than wide, aspectRatio is clamped to 1, so the head length becomes
			// half the width instead.
			if (bounds.Width < bounds.Height)
			{
				aspectRatio = 1f;
			}
			shaftLength = bounds.Width * (1f - 50000f / (100000f * aspectRatio));
		}
		else
		{
			shaftThickness = bounds.Height * Convert.ToSingle(ile.acwr.lop[0]) / 100000f;
			aspectRatio = (bounds.Width > bounds.Height) ? (bounds.Width / bounds.Height) : 1f;
			// If lop[1] is absent, 50000 is used. Dividing by aspectRatio makes the head length a
			// fraction of the height: 25000 in a 200 by 100 box gives shaftLength 200 * (1 -
			// 0.125) = 175.
			shaftLength = bounds.Width * (1f - (ile.acwr.lop.Count > 1 ? Convert.ToSingle(ile.acwr.lop[1]) : 50000f) / (100000f * aspectRatio));
		}
		// Zero thickness with lop[1] at zero draws no head, only open lines: a line along the
		// middle and the right edge split at its midpoint, never closed.
		if (shaftThickness <= 0f && shaftLength == bounds.Width)
		{
			array[0] = new PointF(ilg, bounds.Height / 2f + ilh);
			array[1] = new PointF(bounds.Width + ilg, ilh);
			array[2] = new PointF(bounds.Width + ilg, bounds.Height / 2f + ilh);
			array[3] = new PointF(bounds.Width + ilg, bounds.Height + ilh);
			graphicsPath.AddLine(array[0], array[2]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			return graphicsPath;
		}
		// Zero thickness with no shaft leaves only a closed right-pointing triangle filling the
		// box.
		if (shaftThickness <= 0f && shaftLength <= 0f)
		{
			array[0] = new PointF(ilg, ilh);
			array[1] = new PointF(bounds.Width + ilg, bounds.Height / 2f + ilh);
			array[2] = new PointF(ilg, bounds.Height + ilh);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[0]);
			return graphicsPath;
		}
		int type = ile.acwe;
		// Cases 1 and 2 put the tip at the left edge; cases 3 and 4 put it at the right edge. The
		// shaft always sits (height - shaftThickness) / 2 below the top.
		switch (type)
		{
		case 1:
		case 2:
			array[0] = new PointF(ilg, bounds.Height / 2f + ilh);
			array[1] = new PointF(bounds.Width - shaftLength + ilg, ilh);
			array[2] = new PointF(bounds.Width - shaftLength + ilg, (bounds.Height - shaftThickness) / 2f + ilh);
			array[3] = new PointF(bounds.Width + ilg, (bounds.Height - shaftThickness) / 2f + ilh);
			array[4] = new PointF(bounds.Width + ilg, (bounds.Height - shaftThickness) / 2f + shaftThickness + ilh);
			array[5] = new PointF(bounds.Width - shaftLength + ilg, bounds.Height - (bounds.Height - shaftThickness) / 2f + ilh);
			array[6] = new PointF(bounds.Width - shaftLength + ilg, bounds.Height + ilh);
			break;
		case 3:
		case 4:
			array[0] = new PointF(ilg, (bounds.Height - shaftThickness) / 2f + ilh);
			array[1] = new PointF(shaftLength + ilg, (bounds.Height - shaftThickness) / 2f + ilh);
			array[2] = new PointF(shaftLength + ilg, ilh);
			array[3] = new PointF(bounds.Width + ilg, bounds.Height / 2f + ilh);
			array[4] = new PointF(shaftLength + ilg, bounds.Height + ilh);
			array[5] = new PointF(shaftLength + ilg, bounds.Height - (bounds.Height - shaftThickness) / 2f + ilh);
			array[6] = new PointF(ilg, bounds.Height - (bounds.Height - shaftThickness) / 2f + ilh);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
