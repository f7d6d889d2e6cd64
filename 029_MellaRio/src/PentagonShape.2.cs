/// <summary>
/// Builds a five-sided arrow shape whose point sits at the right edge when acwe is 1 or 2, and at
/// the left edge when acwe is 3 or 4. Any other acwe returns an empty path.
/// </summary>
internal class PentagonShape : ShapeBase
{
	internal PentagonShape(Canvas context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float num = 0f;
		float num2 = System.Math.Min(width, height);
		// num is the horizontal depth of the point, as a fraction of the shorter side. It defaults
		// to half.
		if (ShapeContext.acwr != null && ShapeContext.acwr.lop.Count > 0)
		{
			num = num2 * (System.Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f);
		}
		else
		{
			num = num2 * 0.5f;
		}
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[5];
		switch (ShapeContext.acwe)
		{
		case 1:
		case 2:
			// Example with width 200, height 100 and the default: the points are (0,0), (150,0),
			// (200,50), (150,100), (0,100).
			array[0] = new System.Drawing.PointF(x, y);
			array[1] = new System.Drawing.PointF(x + width - num, y);
			array[2] = new System.Drawing.PointF(x + width, y + height / 2f);
			array[3] = new System.Drawing.PointF(x + width - num, y + height);
			array[4] = new System.Drawing.PointF(x, y + height);
			graphicsPath.AddPolygon(array);
			break;
		case 3:
		case 4:
			array[0] = new System.Drawing.PointF(x + width, y);
			array[1] = new System.Drawing.PointF(x + num, y);
			array[2] = new System.Drawing.PointF(x, y + height / 2f);
			array[3] = new System.Drawing.PointF(x + num, y + height);
			array[4] = new System.Drawing.PointF(x + width, y + height);
			// The mirrored case adds five connected segments instead of a polygon. The last
			// segment returns to the first point, so the outline still meets itself.
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[4]);
			graphicsPath.AddLine(array[4], array[0]);
			break;
		}
		return graphicsPath;
	}
}
