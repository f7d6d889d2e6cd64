/*
 * Builds a four-corner polygon that fills the bounds except for one corner, which Shape.level
 * moves a fifth of the height inward. Level 1 lowers the top-left corner, 2 raises the
 * bottom-left, 3 raises the bottom-right and 4 lowers the top-right.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChamferedPathBuilder : ShapeRenderer4
{
	internal ChamferedPathBuilder(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] array = new PointF[4];
		int num = Shape.level;
		// Trace for bounds (0,0,100,50): level 1 moves the top-left corner to (0,10), and level 3
		// moves the bottom-right corner to (100,40). For any other level the array keeps four
		// default (0,0) points.
		switch (num)
		{
		case 1:
			array[0] = new PointF(x, y + 0.2f * height);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width, y + height);
			array[3] = new PointF(x, y + height);
			break;
		case 2:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width, y + height);
			array[3] = new PointF(x, y + 0.8f * height);
			break;
		case 3:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width, y + 0.8f * height);
			array[3] = new PointF(x, y + height);
			break;
		case 4:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y + 0.2f * bounds.Height);
			array[2] = new PointF(x + width, y + height);
			array[3] = new PointF(x, y + height);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
