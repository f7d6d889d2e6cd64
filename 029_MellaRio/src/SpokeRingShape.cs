/*
 * Outlines a 32-pointed ring with the same method as the twelve-point version. Each step of 11.25
 * degrees runs from the outer ellipse in to a smaller ellipse and back out. The inner depth comes
 * from the first placement adjustment over 100000, or from 38542 when there is none.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SpokeRingShape: ShapeRenderer3 {
	internal SpokeRingShape(Canvas context, float startX, float startY, LayoutItem item): base(context, startX, startY, item) { }
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
		RectangleF rect = bounds;
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		float innerRadius = 0F;
		if (Shape.placement != null && Shape.placement.kqt.Count > 0) {
			// Either branch picks the height, so innerRadius is height × adjustment / 100000; a
			// height of 100 with the default gives 38.542.
			if (width > height)
				innerRadius = Math.Min(width, height) * Convert.ToSingle(Shape.placement.kqt[0]) / 100000F;
			else
				innerRadius = Math.Max(width, height) * Convert.ToSingle(Shape.placement.kqt[0]) / 100000F;
		} else {
			if (width > height)
				innerRadius = Math.Min(width, height) * 38542F / 100000F;
			else
				innerRadius = Math.Max(width, height) * 38542F / 100000F;
		}
		float gap = rect.Height / 2F - innerRadius;
		float innerHeight = height - 2F * gap;
		float innerWidth = innerHeight * width / height;
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[3];
		// 32 × 11.25 = 360 covers the full turn. Each inner point sits 5.625 degrees past its
		// outer start, the midpoint of the step. Coordinates are truncated to integers, and the
		// path is left without CloseFigure.
		for (int i = 0; i < 32; ++i) {
			points[0] = (new PointF((float) ((int) (x + width / 2F + Math.Cos(AngleMath.aecy(i * 11.25)) * width / 2D)), (float) ((int) (y + height / 2F + -Math.Sin(AngleMath.aecy(i * 11.25)) * height / 2D))));
			points[2] = (new PointF((float) ((int) (x + width / 2F + Math.Cos(AngleMath.aecy((i + 1) * 11.25)) * width / 2D)), (float) ((int) (y + height / 2F + -Math.Sin(AngleMath.aecy((i + 1) * 11.25)) * height / 2D))));
			points[1] = (new PointF((float) ((int) (x + width / 2F + Math.Cos(AngleMath.aecy(5.625 + i * 11.25)) * innerWidth / 2D)), (float) ((int) (y + height / 2F + -Math.Sin(AngleMath.aecy(5.625 + i * 11.25)) * innerHeight / 2D))));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
