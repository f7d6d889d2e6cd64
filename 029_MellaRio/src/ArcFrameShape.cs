/// <summary>
/// Draws a sideways cylinder-like outline inside a box placed at StartX/StartY and sized by the
/// shape's bounds. A full ellipse fills the right third, and a closed body joins the left third's
/// curved end to that ellipse. Filling and outlining are each gated by a flag on the shape. The
/// caller's smoothing mode is restored after the shared content pass.
/// </summary>
internal class ArcFrameShape : ShapeRenderer4
{
	internal ArcFrameShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override void Render()
	{
		float x = StartX;
		float y = StartY;
		System.Drawing.RectangleF rectangleF = Shape.getBoundsRect();
		float width = rectangleF.Width;
		System.Drawing.RectangleF rectangleF2 = Shape.getBoundsRect();
		float height = rectangleF2.Height;
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x, y, width, height);
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddRectangle(bounds);
		// The brush is built against a rectangle covering the whole box, not against the curves it
		// later fills.
		System.Drawing.Brush brush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), graphicsPath);
		System.Drawing.Pen pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());
		if (!Shape.getSelectionHandler().IsVisible)
		{
			Canvas.FillEllipse(brush, x + 2f * width / 3f, y, width / 3f, height);
			System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
			// Arcs start at 90 degrees (bottom) and sweep 180 clockwise to the top, tracing each
			// ellipse's left half. With width 90 the right ellipse sits at x+60 with width 30, and
			// the straight edges run between x+15 and x+75.
			graphicsPath2.AddArc(x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
			graphicsPath2.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
			graphicsPath2.AddArc(x, y, width / 3f, height, 90f, 180f);
			graphicsPath2.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
			graphicsPath2.CloseFigure();
			Canvas.FillPath(brush, graphicsPath2);
			graphicsPath2.Dispose();
		}
		if (!Shape.getHandleStyle().IsActive())
		{
			Canvas.DrawEllipse(pen, x + 2f * width / 3f, y, width / 3f, height);
			Canvas.DrawArc(pen, x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
			Canvas.DrawLine(pen, x + 5f * width / 6f, y + height, x + width / 6f, y + height);
			Canvas.DrawArc(pen, x, y, width / 3f, height, 90f, 180f);
			Canvas.DrawLine(pen, x + width / 6f, y, x + 5f * width / 6f, y);
		}
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
		pen.Dispose();
		graphicsPath.Dispose();
	}
}
