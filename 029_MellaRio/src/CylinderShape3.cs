/*
 * Draws a cylinder at the renderer's start point, sized by the shape's bounds. An ellipse one
 * third of the height tall forms the top, and a path through its lower arc, both sides and the
 * bottom ellipse's lower arc forms the body. Fill is drawn only when the handler's IsVisible is
 * false, and the outline only when IsActive is false. The path, pen and some brushes are disposed
 * at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape3 : ShapeRenderer4
{
	internal CylinderShape3(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override void Render()
	{
		float x = StartX;
		float y = StartY;
		float width = Shape.getBoundsRect().Width;
		float height = Shape.getBoundsRect().Height;
		RectangleF rect = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rect);
		Brush brush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), graphicsPath);
		Pen pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());
		if (!Shape.getSelectionHandler().IsVisible)
		{
			Canvas.FillEllipse(brush, x, y, width, height / 3f);
			GraphicsPath graphicsPath2 = new GraphicsPath();
			graphicsPath2.AddArc(x, y, width, height / 3f, 0f, 180f);
			// The sides run between the two ellipse centres. For height 90, the top ellipse spans
			// y to y+30 and the bottom one spans y+60 to y+90, so the sides go from y+15 to y+75.
			graphicsPath2.AddLine(x, y + height / 6f, x, y + 5f * height / 6f);
			graphicsPath2.AddArc(x, y + 2f * height / 3f, width, height / 3f, 180f, -180f);
			graphicsPath2.AddLine(x + width, y + 5f * height / 6f, x + width, y + height / 6f);
			graphicsPath2.CloseFigure();
			Canvas.FillPath(brush, graphicsPath2);
			graphicsPath2.Dispose();
		}
		if (!Shape.getHandleStyle().IsActive())
		{
			Canvas.DrawEllipse(pen, x, y, width, height / 3f);
			Canvas.DrawArc(pen, x, y, width, height / 3f, 0f, 180f);
			Canvas.DrawLine(pen, x, y + height / 6f, x, y + 5f * height / 6f);
			Canvas.DrawArc(pen, x, y + 2f * height / 3f, width, height / 3f, 180f, -180f);
			Canvas.DrawLine(pen, x + width, y + 5f * height / 6f, x + width, y + height / 6f);
		}
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
		graphicsPath.Dispose();
		if (brush != null && !(brush is TextureBrush) && !(brush is HatchBrush))
		{
			brush.Dispose();
		}
		if (pen != null)
		{
			pen.Dispose();
		}
	}
}
