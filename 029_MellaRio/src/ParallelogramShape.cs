/*
 * Builds a parallelogram path whose top and bottom edges are shifted against each other by a fixed
 * slant. It is anchored at StartX and StartY rather than at bounds.X and bounds.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class ParallelogramShape : ShapeRenderer4
{
	internal ParallelogramShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		PointF[] points = new PointF[4];
		// The slant is 21% of the shorter side, so a 100 by 40 box gives 8.4. Levels 1 and 3 shift
		// the top edge right, levels 2 and 4 shift it left, and any other level leaves all four
		// points at the origin.
		float offset = 0.21f * Math.Min(bounds.Width, bounds.Height);
		switch (Shape.level)
		{
		case 1:
		case 3:
			points[0] = new PointF(offset + StartX, StartY);
			points[1] = new PointF(bounds.Width + StartX, StartY);
			points[2] = new PointF(bounds.Width - offset + StartX, bounds.Height + StartY);
			points[3] = new PointF(StartX, bounds.Height + StartY);
			break;
		case 2:
		case 4:
			points[0] = new PointF(StartX, StartY);
			points[1] = new PointF(bounds.Width - offset + StartX, StartY);
			points[2] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
			points[3] = new PointF(offset + StartX, bounds.Height + StartY);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
