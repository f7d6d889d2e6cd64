/// <summary>
/// Builds the outline of a rectangular frame as two closed figures: the outer rectangle and an
/// inner one inset on every side by the same thickness. GraphicsPath fills with the alternate rule
/// by default, so the inner figure becomes a hole when the path is filled.
/// </summary>
internal class FramedRectangleShape : ShapeRenderer7
{
    internal FramedRectangleShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
	{
	}
    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[8];
		float num = 0f;
		if (Shape.aorn == null || Shape.aorn.ktl.Count <= 0) {
			// Without adjustment values the thickness is 13% of the height, whatever the width: a
			// height of 100 gives 13.
			num = bounds.Height * 0.13f;
		} else {
			// ktl[0] is read in hundred-thousandths of the shorter side: 12500 on an 80 by 120 box
			// gives 80 * 12500 / 100000 = 10.
			num = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
		}
		if (num <= 0f) {
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Corners are placed from OriginalLeft and OriginalTop; bounds supplies only its width and
		// height, never its X or Y.
		array[0] = new System.Drawing.PointF(OriginalLeft, OriginalTop);
		array[1] = new System.Drawing.PointF(bounds.Width + OriginalLeft, OriginalTop);
		array[2] = new System.Drawing.PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
		array[3] = new System.Drawing.PointF(OriginalLeft, bounds.Height + OriginalTop);
		array[4] = new System.Drawing.PointF(num + OriginalLeft, num + OriginalTop);
		array[5] = new System.Drawing.PointF(bounds.Width - num + OriginalLeft, num + OriginalTop);
		array[6] = new System.Drawing.PointF(bounds.Width - num + OriginalLeft, bounds.Height - num + OriginalTop);
		array[7] = new System.Drawing.PointF(num + OriginalLeft, bounds.Height - num + OriginalTop);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[0]);
		graphicsPath.CloseFigure();
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[7]);
		graphicsPath.AddLine(array[7], array[4]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
