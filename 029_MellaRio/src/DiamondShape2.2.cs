/*
 * Builds a closed diamond path through the midpoints of the four edges of a box. Only the bounds'
 * width and height are used, and the position comes from initialX and initialY: width 40 at x 10
 * puts the top point at x 30.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape2 : ElementRenderer
{
	internal DiamondShape2(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[4];
		array[0] = new PointF(bounds.Width / 2f + initialX, initialY);
		array[1] = new PointF(bounds.Width + initialX, bounds.Height / 2f + initialY);
		array[2] = new PointF(bounds.Width / 2f + initialX, bounds.Height + initialY);
		array[3] = new PointF(initialX, bounds.Height / 2f + initialY);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
