/*
 * Builds a diamond from the midpoints of the bounds' four edges, plus a horizontal line between
 * its left and right points. For example, bounds (0,0,40,20) give vertices (20,0), (40,10),
 * (20,20) and (0,10).
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape5 : ShapeRenderer4
{
	internal DiamondShape5(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[4]
		{
			new PointF(x + width / 2f, y),
			new PointF(x + width, y + height / 2f),
			new PointF(x + width / 2f, y + height),
			new PointF(x, y + height / 2f)
		};
		graphicsPath.AddPolygon(points);
		// The polygon is a closed figure, so this line forms a separate open figure.
		graphicsPath.AddLine(x, y + height / 2f, x + width, y + height / 2f);
		return graphicsPath;
	}
}
