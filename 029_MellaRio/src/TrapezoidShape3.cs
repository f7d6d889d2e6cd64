/*
 * Builds a trapezoid in the bounds whose short edge is inset by 20 percent of the width at each
 * end. The short edge is at the top for levels 2 and 3 and at the bottom for levels 1 and 4.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape3 : ShapeRenderer4
{
	internal TrapezoidShape3(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		// Any other level leaves all four points at (0,0), giving a degenerate polygon.
		PointF[] points = new PointF[4];
		switch (Shape.level)
		{
		case 2:
		case 3:
			points[0] = new PointF(x + width * 0.2f, y);
			points[1] = new PointF(x + width * 0.8f, y);
			points[2] = new PointF(x + width, y + height);
			points[3] = new PointF(x, y + height);
			break;
		case 1:
		case 4:
			points[0] = new PointF(x, y);
			points[1] = new PointF(x + width, y);
			points[2] = new PointF(x + 0.8f * width, y + height);
			points[3] = new PointF(x + 0.2f * width, y + height);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
