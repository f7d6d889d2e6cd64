/// <summary>
/// Builds a closed 17-point polygon with three pointed tips, one at the horizontal centre and one
/// at each side edge. A shaft from the centre tip meets a crossbar between the side tips. acwe
/// chooses whether the centre tip sits at the top (1 or 4) or the bottom (2 or 3). For any other
/// acwe value, all 17 points stay at (0,0).
/// </summary>
internal class FrameShape : ShapeBase
{
	internal FrameShape(Canvas context, float left, float top, ShapeStyle style)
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
		float num2 = 0f;
		float num3 = 0f;
		float num4 = System.Math.Min(width, height);
		// num is the shaft width, num2 is the half-height of the side tips, and num3 is the depth
		// of the centre tip, all as fractions of the shorter side. A missing second or third lop
		// entry defaults to 25000.
		if (ShapeContext.acwr != null && ShapeContext.acwr.lop.Count > 0)
		{
			num = num4 * (System.Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f);
			num2 = num4 * (ShapeContext.acwr.lop.Count > 1 ? System.Convert.ToSingle(ShapeContext.acwr.lop[1]) : 25000f) / 100000f;
			num3 = num4 * (ShapeContext.acwr.lop.Count > 2 ? System.Convert.ToSingle(ShapeContext.acwr.lop[2]) : 25000f) / 100000f;
			// If lop[1] is exactly 50000, the centre tip depth becomes zero. If lop[1] is exactly
			// 0, the shaft width becomes zero.
			if (ShapeContext.acwr.lop.Count > 1 && System.Convert.ToSingle(ShapeContext.acwr.lop[1]) == 50000f)
			{
				num3 = 0f;
			}
			else if (ShapeContext.acwr.lop.Count > 1 && System.Convert.ToSingle(ShapeContext.acwr.lop[1]) == 0f)
			{
				num = 0f;
			}
		}
		else
		{
			num = num4 * 0.25f;
			num2 = num4 * 0.25f;
			num3 = num4 * 0.25f;
		}
		// Example with width 200, height 100 and defaults: num5 = 75, num7 = 12.5, num8 = 12.5 and
		// num9 = 87.5. The centre tip runs (75,25), (100,0), (125,25), and the shaft spans x 87.5
		// to 112.5.
		float num5 = width / 2f - num2;
		float num6 = num3;
		float num7 = num / 2f;
		float num8 = num2 - num / 2f;
		float num9 = width / 2f - num7;
		System.Drawing.PointF[] array = new System.Drawing.PointF[17];
		switch (ShapeContext.acwe)
		{
		case 1:
		case 4:
		{
			array[0] = new System.Drawing.PointF(x + num5, y + num6);
			array[1] = new System.Drawing.PointF(x + width / 2f, y);
			array[2] = new System.Drawing.PointF(x + width - num5, y + num6);
			array[3] = new System.Drawing.PointF(x + width - num9, y + num6);
			// In the example the crossbar spans y 62.5 to 87.5. The right tip reaches (200,75),
			// and its head spans y 50 to 100.
			array[4] = new System.Drawing.PointF(x + width - num9, y + height - num8 - 2f * num7);
			array[5] = new System.Drawing.PointF(x + width - num6, y + height - num8 - 2f * num7);
			array[6] = new System.Drawing.PointF(x + width - num6, y + height - 2f * num8 - 2f * num7);
			array[7] = new System.Drawing.PointF(x + width, y + height - num8 - num7);
			array[8] = new System.Drawing.PointF(x + width - num6, y + height);
			array[9] = new System.Drawing.PointF(x + width - num6, y + height - num8);
			array[10] = new System.Drawing.PointF(x + num6, y + height - num8);
			array[11] = new System.Drawing.PointF(x + num6, y + height);
			array[12] = new System.Drawing.PointF(x, y + height - num8 - num7);
			array[13] = new System.Drawing.PointF(x + num6, y + height - 2f * num8 - 2f * num7);
			array[14] = new System.Drawing.PointF(x + num6, y + height - num8 - 2f * num7);
			array[15] = new System.Drawing.PointF(x + num9, y + height - num8 - 2f * num7);
			array[16] = new System.Drawing.PointF(x + num9, y + num6);
			break;
		}
		case 3:
		case 2:
		{
			// This case mirrors the first vertically, with the centre tip at the bottom and the
			// side tips measured from the top.
			array[0] = new System.Drawing.PointF(x + num5, y + height - num6);
			array[1] = new System.Drawing.PointF(x + width / 2f, y + height);
			array[2] = new System.Drawing.PointF(x + width - num5, y + height - num6);
			array[3] = new System.Drawing.PointF(x + width - num9, y + height - num6);
			array[4] = new System.Drawing.PointF(x + width - num9, y + num8 + num);
			array[5] = new System.Drawing.PointF(x + width - num6, y + num8 + num);
			array[6] = new System.Drawing.PointF(x + width - num6, y + 2f * num2);
			array[7] = new System.Drawing.PointF(x + width, y + num2);
			array[8] = new System.Drawing.PointF(x + width - num6, y);
			array[9] = new System.Drawing.PointF(x + width - num6, y + num8);
			array[10] = new System.Drawing.PointF(x + num6, y + num8);
			array[11] = new System.Drawing.PointF(x + num6, y);
			array[12] = new System.Drawing.PointF(x, y + num2);
			array[13] = new System.Drawing.PointF(x + num6, y + 2f * num2);
			array[14] = new System.Drawing.PointF(x + num6, y + 2f * num2 - num8);
			array[15] = new System.Drawing.PointF(x + num9, y + 2f * num2 - num8);
			array[16] = new System.Drawing.PointF(x + num9, y + height - num6);
			break;
		}
		}
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
