/*
 * Draws a rectangle with one vertical and one horizontal rule, each set an eighth of the way in
 * from its left and top edges. The rectangle is filled first, and the brush, pen and path are
 * released afterwards.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

class GridFrameShape2 : ShapeRenderer4
{
	internal GridFrameShape2(Canvas A_0, float A_1, float A_2, Shape A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Render()
	{
		float x = base.StartX;
		float y = base.StartY;
		float width = base.Shape.getBoundsRect().Width;
		float height = base.Shape.getBoundsRect().Height;
		RectangleF rect = new RectangleF(x, y, width, height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rect);
		Brush brush = GraphicsHelper.CreateFillBrushForPath(base.Shape.getSelectionHandler(), graphicsPath);
		SmoothingMode smoothingMode = base.Canvas.SmoothingMode();
		// Anti-aliasing stays on for all drawing here, and the saved mode is put back at the end.
		base.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen narrPen = GraphicsHelper.CreatePen(base.Shape.arxi());
		if (!base.Shape.getSelectionHandler().IsVisible)
		{
			base.Canvas.FillRectangle(brush, rect);
		}
		if (!base.Shape.arxi().avic())
		{
			base.Canvas.DrawRectangle(narrPen, x, y, width, height);
			// The rules sit at one eighth of the size: a shape 80 wide at x 0 gets its vertical
			// rule at x 10.
			base.Canvas.DrawLine(narrPen, x + width / 8f, y, x + width / 8f, y + height);
			base.Canvas.DrawLine(narrPen, x, y + height / 8f, x + width, y + height / 8f);
		}
		// Hatch and texture fills hand out the fill's shared brush, which stays with the fill.
		if (!(brush is HatchBrush) && !(brush is TextureBrush))
		{
			brush?.Dispose();
		}
		narrPen.Dispose();
		graphicsPath.Dispose();
		base.RenderContent();
		base.Canvas.SetSmoothingMode(smoothingMode);
	}
}
