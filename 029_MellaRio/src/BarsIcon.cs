/// <summary>
/// Draws an anti-aliased icon of one horizontal bar with a square-bounded mark above and below it,
/// centred as a group. Sizes come from the smaller of acxf() and acxh(), scaled by three lop values
/// in units of 1/100000 or by fixed defaults. The previous smoothing mode is saved first and
/// restored last.
/// </summary>
internal class BarsIcon : ShapeBase
{
	internal BarsIcon(Canvas context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		System.Drawing.Drawing2D.SmoothingMode previousMode = Canvas.__nb17ef6d19c7a5b1ee83b907c();
		Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 1f;
		if (ShapeContext.acwr != null)
		{
			// All three sizes come from lop only when it has at least three entries. With one or
			// two entries, all three fall back to the defaults.
			if (ShapeContext.acwr.lop.Count > 2)
			{
				num = (float)System.Math.Min(ShapeContext.acxf(), ShapeContext.acxh()) * System.Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f;
				num2 = (float)System.Math.Min(ShapeContext.acxf(), ShapeContext.acxh()) * System.Convert.ToSingle(ShapeContext.acwr.lop[1]) / 100000f * num4;
				num3 = (float)System.Math.Min(ShapeContext.acxf(), ShapeContext.acxh()) * System.Convert.ToSingle(ShapeContext.acwr.lop[2]) / 100000f;
			}
			else
			{
				// Example: if the smaller side is 100, then num is 23.52, num2 is 2.93 and num3 is
				// 11.76.
				num = (float)System.Math.Min(ShapeContext.acxf(), ShapeContext.acxh()) * 23520f / 100000f;
				num2 = (float)System.Math.Min(ShapeContext.acxf(), ShapeContext.acxh()) * 2930f / 100000f;
				num3 = (float)System.Math.Min(ShapeContext.acxf(), ShapeContext.acxh()) * 11760f / 100000f;
			}
		}
		else
		{
			num = (float)System.Math.Min(ShapeContext.acxf(), ShapeContext.acxh()) * 23520f / 100000f;
			num2 = (float)System.Math.Min(ShapeContext.acxf(), ShapeContext.acxh()) * 2930f / 100000f;
			num3 = (float)System.Math.Min(ShapeContext.acxf(), ShapeContext.acxh()) * 11760f / 100000f;
		}
		// num5 is the side of each mark, twice num3. num7 is the gap between each mark and the
		// bar.
		float num5 = 2f * num3;
		float num6 = num;
		float num7 = num2;
		float num8 = num3;
		float x = ilg + 0.135f * ShapeContext.acxm().Width;
		// The bar is centred vertically. With a height of 100 and num6 of 23.52, it spans 38.24 to
		// 61.76 below ilh.
		float y = ilh + (ShapeContext.acxm().Height - num6) / 2f;
		float width = 0.73f * ShapeContext.acxm().Width;
		float height = num6;
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x, y, width, height);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddRectangle(rect);
		System.Drawing.Brush brush = BrushFactory2.afrz(ShapeContext.acxn(), graphicsPath);
		System.Drawing.Pen pen = BrushFactory2.afrz(ShapeContext.acxo());
		Canvas.__n6b86b273ff34fce19d6b804e(brush, rect);
		Canvas.__nd4735e3a265e16eee03f5971(pen, ilg + 0.135f * ShapeContext.acxm().Width, ilh + (ShapeContext.acxm().Height - num6) / 2f, 0.73f * ShapeContext.acxm().Width, num6);
		// The whole stack is bar, two marks and two gaps, 76.42 tall in the example. The top mark
		// starts (100 - 76.42) / 2 = 11.79 below ilh and ends at 35.31, which leaves exactly num7
		// (2.93) before the bar.
		Canvas.__n5feceb66ffc86f38d952786c(brush, ilg + ShapeContext.acxm().Width / 2f - num8, ilh + (ShapeContext.acxm().Height - (num6 + num5 * 2f + num7 * 2f)) / 2f, num5, num5);
		Canvas.__n5feceb66ffc86f38d952786c(pen, ilg + ShapeContext.acxm().Width / 2f - num8, ilh + (ShapeContext.acxm().Height - (num6 + num5 * 2f + num7 * 2f)) / 2f, num5, num5);
		// The lower mark mirrors the upper one. It ends the same 11.79 above the bottom edge, so
		// its top is at 100 - 23.52 - 11.79 = 64.69.
		Canvas.__n5feceb66ffc86f38d952786c(brush, ilg + ShapeContext.acxm().Width / 2f - num8, ilh + ShapeContext.acxm().Height - num5 - (ShapeContext.acxm().Height - (num6 + num5 * 2f + num7 * 2f)) / 2f, num5, num5);
		Canvas.__n5feceb66ffc86f38d952786c(pen, ilg + ShapeContext.acxm().Width / 2f - num8, ilh + ShapeContext.acxm().Height - num5 - (ShapeContext.acxm().Height - (num6 + num5 * 2f + num7 * 2f)) / 2f, num5, num5);
		// The smoothing mode is restored only after this base call, so the base drawing is also
		// anti-aliased.
		base.__n6b86b273ff34fce19d6b804e();
		Canvas.__n5feceb66ffc86f38d952786c(previousMode);
	}
}
