/*
 * Builds a closed isosceles triangle that fills the rectangle's width and height from StartX and
 * StartY, with the apex at top centre for levels 1 and 4 and at bottom centre for levels 2 and 3.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape : ShapeRenderer4
{
	internal TriangleShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		float num = rect.Width / 2f;
		// Any other level leaves all three points at the origin, which gives a degenerate path.
		switch (Shape.level)
		{
		case 1:
		case 4:
			array[0] = new PointF(num + StartX, StartY);
			array[1] = new PointF(rect.Width + StartX, rect.Height + StartY);
			array[2] = new PointF(StartX, rect.Height + StartY);
			break;
		case 2:
		case 3:
			array[0] = new PointF(StartX, StartY);
			array[1] = new PointF(rect.Width + StartX, StartY);
			array[2] = new PointF(num + StartX, rect.Height + StartY);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
