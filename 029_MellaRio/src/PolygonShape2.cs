/*
 * Outlines a rectangle as a five-point polygon with one corner cut off diagonally, the corner
 * chosen by Shape.level: 1 top-left, 2 bottom-left, 3 bottom-right, 4 top-right. Each cut runs
 * from 20% along one edge to 20% along the other, e.g. level 1 on a 100 by 50 rectangle at the
 * origin cuts from (20,0) to (0,10). Any other level leaves all five points at (0,0), giving a
 * path with no area.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonShape2 : ShapeRenderer4
{
	internal PolygonShape2(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rectangleF)
	{
		float x = rectangleF.X;
		float y = rectangleF.Y;
		float width = rectangleF.Width;
		float height = rectangleF.Height;
		PointF[] array = new PointF[5];
		switch (Shape.level)
		{
			case 1:
				array[0] = new PointF(x + 0.2f * width, y);
				array[1] = new PointF(x + width, y);
				array[2] = new PointF(x + width, y + height);
				array[3] = new PointF(x, y + height);
				array[4] = new PointF(x, y + 0.2f * height);
				break;
			case 2:
				array[0] = new PointF(x, y);
				array[1] = new PointF(x + width, y);
				array[2] = new PointF(x + width, y + height);
				array[3] = new PointF(x + 0.2f * width, y + height);
				array[4] = new PointF(x, y + 0.8f * height);
				break;
			case 3:
				array[0] = new PointF(x, y);
				array[1] = new PointF(x + width, y);
				array[2] = new PointF(x + width, y + 0.8f * height);
				array[3] = new PointF(x + 0.8f * width, y + height);
				array[4] = new PointF(x, y + height);
				break;
			case 4:
				array[0] = new PointF(x, y);
				array[1] = new PointF(x + 0.8f * width, y);
				array[2] = new PointF(x + width, y + 0.2f * height);
				array[3] = new PointF(x + width, y + height);
				array[4] = new PointF(x, y + height);
				break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
