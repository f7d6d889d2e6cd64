/// <summary>
/// Builds a closed triangle whose base spans the full width. Its apex sits at the top when acwe is
/// 1 or 4, and at the bottom when acwe is 2 or 3. Any other acwe leaves all three points at (0,0).
/// </summary>
internal class TriangleShape3 : ShapeBase
{
	internal TriangleShape3(Canvas context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[3];
		float num = 0f;
		// num is the apex's offset from the left, as a fraction of the width from lop[0], or half
		// the width when lop[0] is absent. Example: width 100 with lop[0] = 25000 puts the apex at
		// ilg + 25.
		if (ShapeContext.acwr != null)
		{
			if (ShapeContext.acwr.lop.Count > 0)
			{
				num = bounds.Width * System.Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f;
			}
			else
			{
				num = bounds.Width / 2f;
			}
		}
		else
		{
			num = bounds.Width / 2f;
		}
		switch (ShapeContext.acwe)
		{
		case 1:
		case 4:
			// Positions use ilg and ilh as the origin. bounds supplies only the width and height.
			array[0] = new System.Drawing.PointF(num + ilg, ilh);
			array[1] = new System.Drawing.PointF(bounds.Width + ilg, bounds.Height + ilh);
			array[2] = new System.Drawing.PointF(ilg, bounds.Height + ilh);
			break;
		case 2:
		case 3:
			array[0] = new System.Drawing.PointF(ilg, ilh);
			array[1] = new System.Drawing.PointF(bounds.Width + ilg, ilh);
			array[2] = new System.Drawing.PointF(num + ilg, bounds.Height + ilh);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
