/*
 * Builds a zigzag outline for a shape inside the given rectangle by walking sixteen equal angular
 * steps around the inscribed ellipse. Each step runs from a point on the outer ellipse, inward to
 * a point on a smaller concentric ellipse, then back out. The first kqt entry of the shape's
 * placement, or a default of 38542, sets how deep those inward points reach.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BlockArcShape : ShapeRenderer3
{
	#region 构造函数

	internal BlockArcShape(Canvas context, float width, float height, LayoutItem item)
		: base(context, width, height, item)
	{

	}

	#endregion

	#region 重写成员

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	{
		float left = rect.X;
		float top = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		float adjust = 0f;

		// kqt[0] is read as a proportion scaled by 100000, so 50000 gives half of size.
		if (Shape.placement != null && Shape.placement.kqt.Count > 0)
		{
			if (width > height)
			{
				// In either branch size works out to height: the min of the two when width >
				// height, otherwise the max.
				float size = Math.Min(width, height);
				adjust = size * Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
			}
			else
			{
				float size = Math.Max(width, height);
				adjust = size * Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
			}
		}
		else
		{
			if (width > height)
			{
				float size = Math.Min(width, height);
				adjust = size * 38542f / 100000f;
			}
			else
			{
				float size = Math.Max(width, height);
				adjust = size * 38542f / 100000f;
			}
		}

		// With width 200, height 100 and the default: adjust = 38.542, inset = 11.458, innerHeight
		// = 77.084, and innerWidth keeps the rectangle's aspect at 154.168.
		float inset = rect.Height / 2f - adjust;
		float innerHeight = height - 2f * inset;
		float innerWidth = innerHeight * width / height;
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[3];

		// 16 × 22.5 covers a full turn, and each inner point sits half a step past its segment's
		// start.
		for (int index = 0; index < 16; index++)
		{
			double startAngle = AngleMath.aecy(index * 22.5);
			double endAngle = AngleMath.aecy((index + 1) * 22.5);
			double middleAngle = AngleMath.aecy(11.25 + index * 22.5);

			// The int casts truncate each point to whole units, and the sine is negated so that
			// angles advance upward on a y-down surface.
			points[0] = new PointF(
				(int)(left + width / 2f + Math.Cos(startAngle) * width / 2d),
				(int)(top + height / 2f + -Math.Sin(startAngle) * height / 2d));
			points[2] = new PointF(
				(int)(left + width / 2f + Math.Cos(endAngle) * width / 2d),
				(int)(top + height / 2f + -Math.Sin(endAngle) * height / 2d));
			points[1] = new PointF(
				(int)(left + width / 2f + Math.Cos(middleAngle) * innerWidth / 2d),
				(int)(top + height / 2f + -Math.Sin(middleAngle) * innerHeight / 2d));

			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}

		return path;
	}

	#endregion
}
