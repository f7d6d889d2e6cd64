/*
 * Draws a diamond whose corners sit at the midpoints of the bounds' edges, offset by the current
 * position. It places the shape's text in a smaller inner box. That box is shrunk for the outline
 * width, adjusted for the indent of certain text kinds, moved into the diamond's centre area and
 * grown to at least one font height.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape : ShapeRenderer2
{
	internal DiamondShape(Canvas context, float x, float y, ShapeNode node) : base(context, x, y, node)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[4];
		// Points run clockwise from the top middle: right middle, bottom middle, then left middle.
		array[0] = new PointF(bounds.Width / 2f + CurrentX, CurrentY);
		array[1] = new PointF(bounds.Width + CurrentX, bounds.Height / 2f + CurrentY);
		array[2] = new PointF(bounds.Width / 2f + CurrentX, bounds.Height + CurrentY);
		array[3] = new PointF(CurrentX, bounds.Height / 2f + CurrentY);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void RenderItem()
	{
		Canvas.ResetState();
		// The text box starts at 47% of the item width and 60% of its height. For example, 100×50
		// bounds give 47×30.
		RectangleF rectangleF = new RectangleF(Item.GetBounds().X, Item.GetBounds().Y, Item.GetBounds().Width * 0.47f, Item.GetBounds().Height * 0.6f);
		if (!Item.GetLine().IsNone())
		{
			// Insetting by half the line width on each side keeps text off the stroke. A 2-unit
			// line turns 47×30 into 45×28.
			rectangleF.Inflate(-(Item.GetLine().GetWidth() / 2f), -(Item.GetLine().GetWidth() / 2f));
		}
		float indent = PaintFactory.MeasureIndent(Item.GetFont());
		if (Item.GetTextKind() == ShapeKind2.Parallelogram || Item.GetTextKind() == ShapeKind2.Hexagon)
		{
			rectangleF.X += indent;
		}
		else if (Item.GetTextKind() == ShapeKind2.NotPrimitive || Item.GetTextKind() == ShapeKind2.Trapezoid)
		{
			rectangleF.Width -= indent;
		}
		// The box moves by the item position plus 26% of the width and 20% of the height, which
		// places the 47%×60% box inside the diamond.
		rectangleF.X += (float)Item.GetPosition().GetLeft() + 0.26f * Item.GetWidth();
		rectangleF.Y += (float)Item.GetPosition().GetTop() + 0.2f * Item.GetHeight();
		// A box shorter than the font is grown to exactly one font height and moved up by half the
		// difference, so it stays centred on the same midline.
		if (rectangleF.Height < Item.GetFont().Height)
		{
			float shift = (Item.GetFont().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - shift, rectangleF.Width, (float)Item.GetFont().Height);
		}
		PaintFactory.DrawText(Canvas, Item, rectangleF, Item.GetText(), Item.GetTextColor(), Item.GetFont(), Item.GetTextFormat(), Item.GetTextKind(), Item.GetVerticalTextKind());
	}
}
