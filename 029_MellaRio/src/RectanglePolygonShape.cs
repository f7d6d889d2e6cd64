/// <summary>
/// Points are assigned in order around the rectangle: top-left, top-right, bottom-right and
/// bottom-left, so the polygon forms a rectangle.
/// </summary>
internal class RectanglePolygonShape : ShapeRenderer4
{
	internal RectanglePolygonShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.PointF[] points = new System.Drawing.PointF[4];
		points[0] = new System.Drawing.PointF(x, y);
		points[1] = new System.Drawing.PointF(x + width, y);
		points[2] = new System.Drawing.PointF(x + width, y + height);
		points[3] = new System.Drawing.PointF(x, y + height);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
