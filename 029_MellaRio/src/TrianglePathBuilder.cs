/*
 * Builds a triangle path pointing down: the top edge spans the full width of the bounds and the
 * apex sits at the bottom centre. Bounds of (0,0,100,40) give (0,0), (100,0) and (50,40). The
 * returned path is new and is not disposed here.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrianglePathBuilder : ShapeRenderer4
{
	internal TrianglePathBuilder(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] array = new PointF[3];
		array[0] = new PointF(x, y);
		array[1] = new PointF(x + width, y);
		array[2] = new PointF(x + width / 2f, y + height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
