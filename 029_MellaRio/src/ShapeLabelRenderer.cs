/*
 * Draws a text label over a rectangular background. DrawBackground fills the bounds unless the
 * fill is none and outlines them unless the line is none. DrawLabel then narrows the text
 * rectangle for the border and alignment, shifts it by the selection offset, and makes it at least
 * one font height tall. Finally it passes the rectangle to ChartPainter3.DrawAxisLabel.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeLabelRenderer : ElementRenderer
{
	internal ShapeLabelRenderer(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
	{
	}

	private static void DrawBackground(Canvas context, DiagramShape shape)
	{
		if (!shape.Handles().IsNone())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(shape.Bounds());
			Brush brush = ChartPainter3.CreatePathBrush(shape.Handles(), graphicsPath);
			context.FillRectangle(brush, shape.Bounds());
			// Only brushes that are neither texture nor hatch brushes are disposed here.
			if (!(brush is TextureBrush) && !(brush is HatchBrush))
			{
				brush.Dispose();
			}
			graphicsPath.Dispose();
		}

		if (!shape.Spacing().IsNone())
		{
			// The arrow styles are cleared only while the pen is created, so the outline gets no
			// arrow caps; they are put back afterwards, leaving the line settings unchanged.
			ArrowStyle beginArrow = shape.Spacing().BeginArrow();
			ArrowStyle endArrow = shape.Spacing().EndArrow();
			shape.Spacing().SetBeginArrow(ArrowStyle.None);
			shape.Spacing().SetEndArrow(ArrowStyle.None);
			Pen pen = ChartPainter3.CreateLinePen(shape.Spacing());
			context.DrawRectangle(pen, shape.X(), shape.Y(), shape.Width(), shape.Height());
			pen.Dispose();
			shape.Spacing().SetBeginArrow(beginArrow);
			shape.Spacing().SetEndArrow(endArrow);
		}
	}

	internal override void DrawLabel()
	{
		DrawBackground(canvas, element);
		RectangleF rectangleF = element.Bounds();

		if (!element.Spacing().IsNone())
		{
			// Insets by half the line width so the text stays inside the stroke; a 2-unit line
			// trims 1 from each side.
			rectangleF.Inflate(-(element.Spacing().LineWidth() / 2f), -(element.Spacing().LineWidth() / 2f));
		}

		float num = ChartPainter3.GetFontScale(element.Font());

		// Distributed and IndentLeft shift the text right by the font scale; General and
		// IndentRight trim the width by the font scale plus 5.
		if (element.Alignment() == ShapeKind2.Distributed || element.Alignment() == ShapeKind2.IndentLeft)
		{
			rectangleF.X += num;
		}
		else if (element.Alignment() == ShapeKind2.General || element.Alignment() == ShapeKind2.IndentRight)
		{
			rectangleF.Width -= num + 5f;
		}

		rectangleF.X += (float)element.Selection().OffsetX();
		rectangleF.Y += (float)element.Selection().OffsetY();

		// Example: a height of 10 with a font height of 16 gives num2 = 3, so the rectangle moves
		// up by 3 and becomes 16 tall, staying centered on the same line.
		if (rectangleF.Height < element.Font().Height)
		{
			float num2 = (element.Font().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, element.Font().Height);
		}

		ChartPainter3.DrawAxisLabel(canvas, element, rectangleF, element.Text(), element.Weight(), element.Font(), element.Color(), element.Alignment(), element.Anchor());
	}
}
