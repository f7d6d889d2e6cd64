/// <summary>
/// Builds a six-point outline of a right triangle that fills the bounds, with its inner part cut
/// away to leave an L-shaped band. The band is num thick along the horizontal leg and num2 thick
/// along the vertical leg, and the hypotenuse clips both ends. The adjustment list ktl supplies the
/// two thicknesses, and aora picks the corner that holds the right angle. A zero thickness falls
/// back to the plain bounding rectangle, and adjustments that sum to the full scale give a solid
/// triangle.
/// </summary>
internal class HexagonShape2 : ShapeRenderer7
{
    internal HexagonShape2(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
	{
	}
    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[6];
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		if (Shape.aorn == null || Shape.aorn.ktl.Count <= 0) {
			// Both defaults are a third of the shorter side, and num3 stays 0, so the
			// solid-triangle branch is never taken without adjustments.
			num = System.Math.Min(bounds.Width, bounds.Height) * 0.33333f;
			num2 = System.Math.Min(bounds.Width, bounds.Height) * 0.33333f;
		} else {
			// A list holding a single value takes the default third for ktl[1].
			num = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
			num2 = System.Math.Min(bounds.Width, bounds.Height) * (Shape.aorn.ktl.Count > 1 ? System.Convert.ToSingle(Shape.aorn.ktl[1]) : 33333f) / 100000f;
			// num3 adds the raw adjustment values before any scaling, so the test below compares
			// them against the 100000 full scale.
			num3 = System.Convert.ToSingle(Shape.aorn.ktl[0]) + (Shape.aorn.ktl.Count > 1 ? System.Convert.ToSingle(Shape.aorn.ktl[1]) : 33333f);
		}
		// Only num is tested here; a zero or negative value returns the plain rectangle.
		if (num <= 0f) {
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// When the two adjustments sum to exactly 100000, the band covers the whole triangle,
		// which is drawn with the right angle at top-left whatever aora holds.
		if (num3 == 100000f) {
			array[0] = new System.Drawing.PointF(OriginalLeft, OriginalTop);
			array[1] = new System.Drawing.PointF(bounds.Width + OriginalLeft, OriginalTop);
			array[2] = new System.Drawing.PointF(OriginalLeft, bounds.Height + OriginalTop);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[0]);
			return graphicsPath;
		}
		// g and i are where the inner edges meet the hypotenuse: with bounds 90 by 60 and default
		// thirds, num = num2 ≈ 20, g = (60 - 20) * 90 / 60 = 60 and i = (90 - 20) * 60 / 90 ≈
		// 46.7.
		float g = (bounds.Height - num) * bounds.Width / bounds.Height;
		float i = (bounds.Width - num2) * bounds.Height / bounds.Width;
		// Cases 1 to 4 put the right angle at top-left, bottom-left, bottom-right and top-right;
		// cases 2 to 4 mirror the case 1 points by subtracting offsets from the width or height.
		switch (Shape.aora) {
		case 1:
			array[0] = new System.Drawing.PointF(OriginalLeft, OriginalTop);
			array[1] = new System.Drawing.PointF(bounds.Width + OriginalLeft, OriginalTop);
			array[2] = new System.Drawing.PointF(g + OriginalLeft, num + OriginalTop);
			array[3] = new System.Drawing.PointF(num2 + OriginalLeft, num + OriginalTop);
			array[4] = new System.Drawing.PointF(num2 + OriginalLeft, i + OriginalTop);
			array[5] = new System.Drawing.PointF(OriginalLeft, bounds.Height + OriginalTop);
			break;
		case 2:
			array[0] = new System.Drawing.PointF(OriginalLeft, OriginalTop);
			array[1] = new System.Drawing.PointF(num2 + OriginalLeft, bounds.Height - i + OriginalTop);
			array[2] = new System.Drawing.PointF(num2 + OriginalLeft, bounds.Height - num + OriginalTop);
			array[3] = new System.Drawing.PointF(g + OriginalLeft, bounds.Height - num + OriginalTop);
			array[4] = new System.Drawing.PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
			array[5] = new System.Drawing.PointF(OriginalLeft, bounds.Height + OriginalTop);
			break;
		case 3:
			array[0] = new System.Drawing.PointF(OriginalLeft + bounds.Width, OriginalTop);
			array[1] = new System.Drawing.PointF(bounds.Width + OriginalLeft, OriginalTop + bounds.Height);
			array[2] = new System.Drawing.PointF(OriginalLeft, bounds.Height + OriginalTop);
			array[3] = new System.Drawing.PointF(bounds.Width - g + OriginalLeft, bounds.Height - num + OriginalTop);
			array[4] = new System.Drawing.PointF(bounds.Width - num2 + OriginalLeft, bounds.Height - num + OriginalTop);
			array[5] = new System.Drawing.PointF(OriginalLeft + bounds.Width - num2, bounds.Height - i + OriginalTop);
			break;
		case 4:
			array[0] = new System.Drawing.PointF(OriginalLeft, OriginalTop);
			array[1] = new System.Drawing.PointF(bounds.Width + OriginalLeft, OriginalTop);
			array[2] = new System.Drawing.PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
			array[3] = new System.Drawing.PointF(bounds.Width - num2 + OriginalLeft, i + OriginalTop);
			array[4] = new System.Drawing.PointF(bounds.Width - num2 + OriginalLeft, num + OriginalTop);
			array[5] = new System.Drawing.PointF(bounds.Width - g + OriginalLeft, num + OriginalTop);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
