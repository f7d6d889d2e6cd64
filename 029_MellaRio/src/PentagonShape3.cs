/// <summary>
/// Supplies the base renderer with a five-point polygon whose orientation depends on the shape's
/// level. One form points up and the other down, each with side corners 20% of the height from the
/// flat edge.
/// </summary>
internal class PentagonShape3 : ShapeRenderer4
{
	internal PentagonShape3(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.PointF[] points = new System.Drawing.PointF[5];
		// Levels 2 and 3 put the apex at top centre with the shoulders 20% down. Levels 1 and 4
		// build identical points with the apex at bottom centre. For bounds (0,0,100,50) at level
		// 1 the points are (0,0), (100,0), (100,40), (50,50) and (0,40). Any other level leaves
		// all five points at (0,0).
		switch (Shape.level)
		{
		case 2:
		case 3:
			points[0] = new System.Drawing.PointF(x, y + bounds.Height * 0.2f);
			points[1] = new System.Drawing.PointF(x + width * 0.5f, y);
			points[2] = new System.Drawing.PointF(x + width, y + 0.2f * height);
			points[3] = new System.Drawing.PointF(x + width, y + height);
			points[4] = new System.Drawing.PointF(x, y + height);
			break;
		case 1:
			points[0] = new System.Drawing.PointF(x, y);
			points[1] = new System.Drawing.PointF(x + width, y);
			points[2] = new System.Drawing.PointF(x + width, y + 0.8f * height);
			points[3] = new System.Drawing.PointF(x + 0.5f * width, y + height);
			points[4] = new System.Drawing.PointF(x, y + 0.8f * height);
			break;
		case 4:
			points[0] = new System.Drawing.PointF(x, y);
			points[1] = new System.Drawing.PointF(x + width, y);
			points[2] = new System.Drawing.PointF(x + width, y + 0.8f * height);
			points[3] = new System.Drawing.PointF(x + 0.5f * width, y + height);
			points[4] = new System.Drawing.PointF(x, y + 0.8f * height);
			break;
		}
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
