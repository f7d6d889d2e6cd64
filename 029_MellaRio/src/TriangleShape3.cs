/*
 * Builds a closed triangle with its base along the top edge of rect and its apex at the middle of
 * the bottom edge. For a rect at 0,0 of size 100 × 60, the corners are (0,0), (100,0) and (50,60).
 */
using MellaRio;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape3 : ShapeRenderer7
{
	internal TriangleShape3(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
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
