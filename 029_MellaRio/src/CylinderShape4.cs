/*
 * Draws a horizontal cylinder inside the shape's bounds, placed at the renderer's original left
 * and top. The right end is a full ellipse one third of the width wide. The body is one path made
 * of the left halves of both end ellipses, joined by top and bottom edges. Fill is drawn first,
 * then the outline, then the label, with anti-aliasing on throughout and the caller's smoothing
 * mode restored at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape4 : ShapeRenderer7
{
	internal CylinderShape4(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape)
	{
	}

	internal override void DrawShape()
	{
		float left = this.OriginalLeft;
		float top = this.OriginalTop;
		RectangleF rectangleF = this.Shape.Bounds();
		float width = rectangleF.Width;
		RectangleF rectangleF2 = this.Shape.Bounds();
		float height = rectangleF2.Height;
		RectangleF bounds = new RectangleF(left, top, width, height);
		SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
		this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(bounds);
		Brush brush = CapRenderer.CreatePathBrush(this.Shape.GetFill(), graphicsPath);
		Pen pen = CapRenderer.CreatePen(this.Shape.Line());
		if (!this.Shape.GetFill().IsNone())
		{
			// Example: bounds of 300 by 90 at the origin put the end ellipse at x 200 to 300, and
			// the body's top and bottom edges run from x 50 to x 250.
			this.Canvas.FillEllipse(brush, left + 2f * width / 3f, top, width / 3f, height);
			GraphicsPath bodyPath = new GraphicsPath();
			bodyPath.AddArc(left + 2f * width / 3f, top, width / 3f, height, 90f, 180f);
			bodyPath.AddLine(left + 5f * width / 6f, top + height, left + width / 6f, top + height);
			bodyPath.AddArc(left, top, width / 3f, height, 90f, 180f);
			bodyPath.AddLine(left + width / 6f, top, left + 5f * width / 6f, top);
			bodyPath.CloseFigure();
			this.Canvas.FillPath(brush, bodyPath);
			bodyPath.Dispose();
		}
		if (!this.Shape.Line().IsNone())
		{
			this.Canvas.DrawEllipse(pen, left + 2f * width / 3f, top, width / 3f, height);
			this.Canvas.DrawArc(pen, left + 2f * width / 3f, top, width / 3f, height, 90f, 180f);
			this.Canvas.DrawLine(pen, left + 5f * width / 6f, top + height, left + width / 6f, top + height);
			this.Canvas.DrawArc(pen, left, top, width / 3f, height, 90f, 180f);
			this.Canvas.DrawLine(pen, left + width / 6f, top, left + 5f * width / 6f, top);
		}
		base.DrawLabel();
		this.Canvas.SetSmoothingMode(smoothingMode);
		pen.Dispose();
		graphicsPath.Dispose();
	}
}
