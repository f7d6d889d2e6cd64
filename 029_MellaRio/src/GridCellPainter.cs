/*
 * Paints a rectangle with two vertical lines an eighth of the width in from each side, then places
 * the shape's label between them. Render fills and strokes the box, disposes the path and pen (and
 * the brush unless it is a hatch or texture brush), calls RenderContent for the text and only then
 * restores the saved smoothing mode. RenderContent resets the canvas transform before it lays out
 * the text box.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GridCellPainter : ShapeRenderer4
{
	internal GridCellPainter(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape)
	{
	}

	internal override void Render()
	{
		// StartX and StartY give the position, while the size comes from the shape's bounds.
		float num = StartX;
		float num2 = StartY;
		float width = Shape.getBoundsRect().Width;
		float height = Shape.getBoundsRect().Height;
		RectangleF rectangleF = new RectangleF(num, num2, width, height);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		Brush brush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), graphicsPath);
		Pen pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());
		// The fill and the outline are tested separately, so either one can be drawn without the
		// other.
		if (!Shape.getSelectionHandler().IsVisible)
		{
			Canvas.FillRectangle(brush, rectangleF);
		}
		if (!Shape.getHandleStyle().IsActive())
		{
			Canvas.DrawRectangle(pen, num, num2, width, height);
			// With a width of 80 at x = 0, the two inner lines fall at x = 10 and x = 70.
			Canvas.DrawLine(pen, num + width / 8f, num2, num + width / 8f, num2 + height);
			Canvas.DrawLine(pen, num + 7f * width / 8f, num2, num + 7f * width / 8f, num2 + height);
		}
		// Hatch and texture fills hand out the fill's shared brush, which stays with the fill.
		if (!(brush is HatchBrush) && !(brush is TextureBrush))
		{
			brush?.Dispose();
		}
		pen?.Dispose();
		graphicsPath.Dispose();
		RenderContent();
		// The mode is put back only after RenderContent, so the label text is drawn with
		// anti-aliasing too.
		Canvas.SetSmoothingMode(smoothingMode);
	}

	internal override void RenderContent()
	{
		// After the reset, the text box is built from the shape's own bounds rather than from
		// StartX and StartY.
		Canvas.ResetTransform();
		float x = Shape.getBoundsRect().X;
		float y = Shape.getBoundsRect().Y;
		// The text box is three quarters of the width. With the eighth-width shift further down, a
		// box 80 wide at x = 0 runs from 10 to 70, between the inner lines, when getWidth() also
		// returns 80.
		float width = Shape.getBoundsRect().Width * 3f / 4f;
		float height = Shape.getBoundsRect().Height;
		RectangleF orgBounds = new RectangleF(x, y, width, height);
		if (!Shape.getHandleStyle().IsActive())
		{
			// When the outline is drawn, the box shrinks by half the border width on every side,
			// so a border of 2 trims 1 from each edge.
			orgBounds.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2f), -(Shape.getHandleStyle().BorderWidth() / 2f));
		}
		float num2 = GraphicsHelper.GetFontScale(Shape.getFont());
		// The font scale pads the text: Left and Distributed move the box right, Default and Right
		// narrow it, and any other value leaves it as it is.
		if (Shape.getStartCap() == ShapeStyleKind.Left || Shape.getStartCap() == ShapeStyleKind.Distributed)
		{
			orgBounds.X += num2;
		}
		else if (Shape.getStartCap() == ShapeStyleKind.Default || Shape.getStartCap() == ShapeStyleKind.Right)
		{
			orgBounds.Width -= num2;
		}
		orgBounds.X += (float)Shape.getShadow().GetLeft() + Shape.getWidth() / 8f;
		orgBounds.Y += (float)Shape.getShadow().GetTop();
		// A box shorter than the font grows to the font height and stays centred: a height of 10
		// with a font height of 16 moves Y up by 3 and sets the height to 16.
		if (orgBounds.Height < Shape.getFont().Height)
		{
			float num3 = (Shape.getFont().Height - orgBounds.Height) / 2f;
			orgBounds = new RectangleF(orgBounds.X, orgBounds.Y - num3, orgBounds.Width, Shape.getFont().Height);
		}
		GraphicsHelper.DrawTextInBounds(Canvas, Shape, orgBounds, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
	}
}
