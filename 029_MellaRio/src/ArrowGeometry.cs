/*
 * Builds the outline of a horizontal arrow joined to a rectangular box as one eleven-point
 * polygon. Size comes from the shape context's bounds and its optional list of adjustment values.
 * The direction from the context picks the layout: 1 and 2 put the box on the left with the head
 * pointing right, 3 and 4 mirror that, and any other value returns an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowGeometry : ShapeBase
{
	internal ArrowGeometry(Canvas A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
	{
		float left = ilg;
		float top = ilh;
		RectangleF bounds = ShapeContext.acxm();
		float width = bounds.Width;
		RectangleF bounds2 = ShapeContext.acxm();
		float height = bounds2.Height;
		float shaftWidth;
		float headWidth;
		float headLength;
		float boxWidth;
		// Shaft width, head width and head length scale with the shorter side, so a wide, flat
		// shape keeps a head in proportion to its height rather than its width.
		float minSide = Math.Min(width, height);
		if (ShapeContext.acwr != null && ShapeContext.acwr.lop.Count > 0)
		{
			// Adjustment values are fractions in units of 1/100000, so 50000 is half of minSide;
			// any entry missing from a shorter list falls back to the same default as the else
			// branch.
			shaftWidth = minSide * (Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f);
			headWidth = minSide * (ShapeContext.acwr.lop.Count > 1 ? Convert.ToSingle(ShapeContext.acwr.lop[1]) : 25000f) / 100000f;
			headLength = minSide * (ShapeContext.acwr.lop.Count > 2 ? Convert.ToSingle(ShapeContext.acwr.lop[2]) : 25000f) / 100000f;
			boxWidth = width * (ShapeContext.acwr.lop.Count > 3 ? Convert.ToSingle(ShapeContext.acwr.lop[3]) : 64616f) / 100000f;
		}
		else
		{
			shaftWidth = minSide * 0.25f;
			headWidth = minSide * 0.25f;
			headLength = minSide * 0.25f;
			boxWidth = width * 0.64616f;
		}
		// Worked example for a 200 by 100 box with defaults: the shaft, head and head length are
		// 25 each, boxEdge is about 129.2, headBase 175, headOffset 25 and shaftOffset 37.5.
		float boxEdge = boxWidth;
		float headBase = width - headLength;
		float headOffset = height / 2f - headWidth;
		// The shaft is centred on the middle line, so it spans from shaftOffset to height minus
		// shaftOffset.
		float shaftOffset = height / 2f - shaftWidth / 2f;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[11];
		int direction = ShapeContext.acwe;
		switch (direction)
		{
		case 1:
		case 2:
			array[0] = new PointF(left, top);
			array[1] = new PointF(left + boxEdge, top);
			array[2] = new PointF(left + boxEdge, top + shaftOffset);
			array[3] = new PointF(left + headBase, top + shaftOffset);
			array[4] = new PointF(left + headBase, top + headOffset);
			array[5] = new PointF(left + width, top + height / 2f);
			array[6] = new PointF(left + headBase, top + height - headOffset);
			array[7] = new PointF(left + headBase, top + height - shaftOffset);
			array[8] = new PointF(left + boxEdge, top + height - shaftOffset);
			array[9] = new PointF(left + boxEdge, top + height);
			array[10] = new PointF(left, top + height);
			graphicsPath.AddPolygon(array);
			break;
		// Mirror of the case above: the box sits against the right edge and the tip is at the
		// left, a distance of headLength before the head's base.
		case 3:
		case 4:
			array[0] = new PointF(left + width - boxEdge, top);
			array[1] = new PointF(left + width, top);
			array[2] = new PointF(left + width, top + height);
			array[3] = new PointF(left + width - boxEdge, top + height);
			array[4] = new PointF(left + width - boxEdge, top + height - shaftOffset);
			array[5] = new PointF(left + headLength, top + height - shaftOffset);
			array[6] = new PointF(left + headLength, top + height - headOffset);
			array[7] = new PointF(left, top + height / 2f);
			array[8] = new PointF(left + headLength, top + headOffset);
			array[9] = new PointF(left + headLength, top + shaftOffset);
			array[10] = new PointF(left + width - boxEdge, top + shaftOffset);
			graphicsPath.AddPolygon(array);
			break;
		}
		return graphicsPath;
	}
}
