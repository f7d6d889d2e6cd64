/*
 * Builds the outline of an arc-shaped band and sets up the canvas so the shape can be mirrored
 * horizontally, vertically or both. The constructor applies the flip once, according to the flip
 * mode. CreateBasePath reads up to three adjustment values to get two angles and a band thickness.
 * It then joins an outer arc to an inset inner arc traced in the opposite direction.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class SunRenderer : ShapeRenderer7
{
	internal SunRenderer(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
	{
		// Mode 4 mirrors x, 2 mirrors y, 3 mirrors both; any other mode leaves the canvas
		// unchanged.
		switch (Shape.FlipMode)
		{
		case 4:
		{
			Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, Shape.GetFrame().Width, 0f);
			Canvas.MultiplyTransform(matrix2);
			matrix2.Dispose();
			break;
		}
		case 2:
		{
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.GetFrame().Height);
			Canvas.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 3:
		{
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, -1f, Shape.GetFrame().Width, Shape.GetFrame().Height);
			Canvas.MultiplyTransform(matrix3);
			matrix3.Dispose();
			break;
		}
		}
	}

	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = OriginalLeft;
		float y = OriginalTop;
		float width = Shape.GetBounds().Width;
		float height = Shape.GetBounds().Height;
		RectangleF rect = new RectangleF(x, y, width, height);
		float startAngle = 0f;
		float endAngle = 0f;
		float thickness = 0f;
		// Only the size of the given bounds is used, as its smaller side, for the thickness; the
		// arcs themselves use the shape's own rectangle.
		float size = Math.Min(bounds.Width, bounds.Height);
		if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
		{
			// Dividing by 60000 gives degrees, so 10800000 becomes 180.
			startAngle = Convert.ToSingle(Shape.Adjustments.Values[0]) / 60000f;
			endAngle = Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(Shape.Adjustments.Values[1]) / 60000f : 0f;
			// A missing third value falls back to 25000, a quarter of the smaller side: bounds of
			// 200×100 give a thickness of 25.
			thickness = size * (Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(Shape.Adjustments.Values[2]) : 25000f) / 100000f;
		}
		else
		{
			startAngle = 180f;
			endAngle = 0f;
			thickness = size * 25000f / 100000f;
		}
		// When the end angle lies in (180, 360] the sweep is end − start, so start 90 and end 270
		// sweep 180; otherwise the sweep wraps past 360, so the defaults of 180 and 0 sweep 360 −
		// 180 + 0 = 180.
		if (endAngle > 180f && endAngle <= 360f)
		{
			graphicsPath.AddArc(rect, startAngle, endAngle - startAngle);
		}
		else
		{
			graphicsPath.AddArc(rect, startAngle, 360f - startAngle + endAngle);
		}
		// The inner arc starts at the end angle and sweeps backward by the same amount, so the
		// figure runs out along the outer edge and back along the inner edge before closing into a
		// band.
		if (endAngle > 180f && endAngle <= 360f)
		{
			graphicsPath.AddArc(x + thickness, y + thickness, width - 2f * thickness, height - 2f * thickness, endAngle, -(endAngle - startAngle));
		}
		else
		{
			graphicsPath.AddArc(x + thickness, y + thickness, width - 2f * thickness, height - 2f * thickness, endAngle, -(360f - startAngle + endAngle));
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
