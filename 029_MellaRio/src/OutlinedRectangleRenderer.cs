/*
 * Draws a rectangle with an X inside it under anti-aliasing, restoring the previous smoothing mode
 * afterwards. The rectangle is filled when the fill is set, and its outline and two diagonals are
 * stroked when the line is set. The label is drawn last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlinedRectangleRenderer : ShapeRenderer7
{
	internal OutlinedRectangleRenderer(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	internal override void DrawShape()
	{
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		float num = OriginalLeft;
		float num2 = OriginalTop;
		float width = Shape.GetBounds().Width;
		float height = Shape.GetBounds().Height;
		RectangleF rectangleF = new RectangleF(num, num2, width, height);
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rectangleF);
		Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), path);
		if (!Shape.GetFill().IsNone())
		{
			Canvas.FillRectangle(brush, rectangleF);
		}
		if (!Shape.GetLine().IsNone())
		{
			Canvas.DrawRectangle(pen, num, num2, width, height);
			// Each diagonal joins opposite points of the ellipse inscribed in the rectangle, at 45
			// and 225 degrees here and 135 and 315 next. The y offset is subtracted because screen
			// y grows downward, so for a 100 by 60 box at 0,0 the 45-degree end is about (85.4,
			// 8.8).
			Canvas.DrawLine(pen, num + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter3.ToRadians(45.0))), num2 + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter3.ToRadians(45.0))), num + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter3.ToRadians(225.0))), num2 + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter3.ToRadians(225.0))));
			Canvas.DrawLine(pen, num + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter3.ToRadians(135.0))), num2 + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter3.ToRadians(135.0))), num + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter3.ToRadians(315.0))), num2 + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter3.ToRadians(315.0))));
		}
		base.DrawLabel();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
