/// <summary>
/// Draws a seven-pointed star by alternating between seven outer points on an ellipse and seven
/// inner points on a smaller ellipse. CreatePath sizes the inner ellipse from the first adjust
/// value or a default, then scales the outer ellipse and shifts it left. For each of the seven
/// steps it joins an outer point, an inner point and the next outer point.
/// </summary>
internal class StarShape : ShapeBase
{
	internal StarShape(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float radius = 0f;
		// The ratio is in units of 100000 and defaults to 35591 when there are no adjust values.
		// Wider shapes use the smaller side and all others the larger, so a 100 × 100 shape gets
		// radius 35.591.
		if (ShapeContext.AdjustValues == null || ShapeContext.AdjustValues.Values.Count <= 0)
		{
			if (width > height)
			{
				radius = System.Math.Min(width, height) * 35591f / 100000f;
			}
			else
			{
				radius = System.Math.Max(width, height) * 35591f / 100000f;
			}
		}
		else if (width > height)
		{
			radius = System.Math.Min(width, height) * System.Convert.ToSingle(ShapeContext.AdjustValues.Values[0]) / 100000f;
		}
		else
		{
			radius = System.Math.Max(width, height) * System.Convert.ToSingle(ShapeContext.AdjustValues.Values[0]) / 100000f;
		}
		// Traced for 100 × 100: offset = 50 - 35.591 = 14.409, height becomes 200/(1 + 0.90097) ≈
		// 105.21 and width 100/0.97493 ≈ 102.57. The inner ellipse is then about 76.39 tall and
		// 74.47 wide, and left moves about 1.29 to the left.
		float offset = bounds.Height / 2f - radius;
		height = (float)(2f * height / (1.0 + System.Math.Sin(AngleConverter.ToRadians(64.28571428571429))));
		width = (float)(width / System.Math.Cos(AngleConverter.ToRadians(12.857142857142858)));
		float innerHeight = height - 2f * offset;
		float innerWidth = innerHeight * width / height;
		left = (float)((double)left - (double)width * (1.0 - System.Math.Cos(AngleConverter.ToRadians(12.857142857142858))) / 2.0);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[3];
		int i = 0;
		while (i < 7)
		{
			// Integer division gives step angles of 0, 51, 102, 154, 205, 257 and 308 degrees,
			// shifted by -12 for outer points and +12 for inner ones. When i is 6 the next outer
			// point lands at 348 degrees, back at the first point. Sine is subtracted because y
			// grows downward, and every coordinate is truncated to a whole pixel.
			points[0] = new System.Drawing.PointF((float)(int)((double)left + (double)(width / 2f) + System.Math.Cos(AngleConverter.ToRadians(-12 + i * 360 / 7)) * (double)(width / 2f)), (float)(int)((double)top + (double)(height / 2f) - System.Math.Sin(AngleConverter.ToRadians(-12 + i * 360 / 7)) * (double)(height / 2f)));
			points[2] = new System.Drawing.PointF((float)(int)((double)left + (double)(width / 2f) + System.Math.Cos(AngleConverter.ToRadians(-12 + (i + 1) * 360 / 7)) * (double)(width / 2f)), (float)(int)((double)top + (double)(height / 2f) - System.Math.Sin(AngleConverter.ToRadians(-12 + (i + 1) * 360 / 7)) * (double)(height / 2f)));
			points[1] = new System.Drawing.PointF((float)(int)((double)left + (double)(width / 2f) + System.Math.Cos(AngleConverter.ToRadians(12 + i * 360 / 7)) * (double)(innerWidth / 2f)), (float)(int)((double)top + (double)(height / 2f) - System.Math.Sin(AngleConverter.ToRadians(12 + i * 360 / 7)) * (double)(innerHeight / 2f)));
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			i++;
		}
		return graphicsPath;
	}
}
