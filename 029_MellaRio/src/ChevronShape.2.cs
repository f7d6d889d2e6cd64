/*
 * Builds a four-cornered parallelogram path, offset from StartX and StartY, whose slant direction
 * depends on FlipMode.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

internal class ChevronShape : ShapeRenderer3
{
	internal ChevronShape(Canvas target, float startX, float startY, LayoutItem shape)
		: base(target, startX, startY, shape)
	{
	}
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		PointF[] points = new PointF[4];
		// The slant is 30% of the shorter side, so bounds of 100 by 40 give an inset of 12.
		// FlipMode 2 or 4 leans one way and 1 or 3 the other; any other value leaves all four
		// points at the origin.
		float inset = 0.3f * Math.Min(bounds.Width, bounds.Height);
		switch (Shape.FlipMode)
		{
			case 2:
			case 4:
				points[0] = new PointF(StartX, StartY);
				points[1] = new PointF(bounds.Width - inset + StartX, StartY);
				points[2] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
				points[3] = new PointF(inset + StartX, bounds.Height + StartY);
				break;
			case 1:
			case 3:
				points[0] = new PointF(inset + StartX, StartY);
				points[1] = new PointF(bounds.Width + StartX, StartY);
				points[2] = new PointF(bounds.Width - inset + StartX, bounds.Height + StartY);
				points[3] = new PointF(StartX, bounds.Height + StartY);
				break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
