/*
 * Builds a closed triangle path with its base along the top edge of the bounds and its apex at the
 * bottom centre; for example, bounds 0,0,100,50 give (0,0), (100,0) and (50,50).
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape4 : ShapeBase
{
	internal TriangleShape4(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[3]
		{
			new PointF(x, y),
			new PointF(x + width, y),
			new PointF(x + width / 2f, y + height)
		};
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
