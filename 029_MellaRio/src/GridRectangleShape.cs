/*
 * Draws a rectangle at the renderer's initial position, sized from the element's bounds. It fills
 * the rectangle with a brush built from the fill settings unless the fill is none. Unless the line
 * is none, it strokes the outline plus one vertical and one horizontal line placed one eighth of
 * the way across. The pen, brush and path are disposed after the smoothing mode is restored.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GridRectangleShape : ElementRenderer
{
	internal GridRectangleShape(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
	{
	}

	internal override void Draw()
	{
		// The position comes from initialX/initialY, not from the element, and only the size is
		// read from the bounds.
		float iX = initialX;
		float iY = initialY;
		float width = element.Bounds().Width;
		float height = element.Bounds().Height;
		RectangleF rect = new RectangleF(iX, iY, width, height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rect);
		var brush = ChartPainter3.CreatePathBrush(element.Handles(), graphicsPath);
		var mode = canvas.SmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		var pen = ChartPainter3.CreateLinePen(element.Spacing());

		if (!element.Handles().IsNone())
		{
			canvas.FillRectangle(brush, rect);
		}

		if (!element.Spacing().IsNone())
		{
			canvas.DrawRectangle(pen, iX, iY, width, height);
			// Example: with iX 0 and width 80, the vertical line runs at x 10 from top to bottom.
			canvas.DrawLine(pen, iX + width / 8, iY, iX + width / 8, iY + height);
			canvas.DrawLine(pen, iX, iY + height / 8, iX + width, iY + height / 8);
		}

		base.RenderShape();
		canvas.SetSmoothingMode(mode);
		pen?.Dispose();
		brush?.Dispose();
		graphicsPath.Dispose();
	}
}
