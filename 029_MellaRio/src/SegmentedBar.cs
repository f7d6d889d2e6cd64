/*
 * Draws a bar as a rectangle split by two vertical lines at one eighth and seven eighths of its
 * width, then writes the item's text in the middle section. Render fills and outlines the bar with
 * anti-aliasing, calls RenderItem, and only then restores the caller's smoothing mode.
 */
#pragma warning disable
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SegmentedBar : ShapeRenderer2
{
	internal SegmentedBar(Canvas context, float x, float y, ShapeNode node)
		: base(context, x, y, node)
	{
	}

	internal override void Render()
	{
		float x = CurrentX;
		float y = CurrentY;
		float width = Item.GetBounds().Width;
		float height = Item.GetBounds().Height;
		RectangleF rect = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rect);
		Brush brush = PaintFactory.CreateBrush(Item.Fill, graphicsPath);
		Pen pen = PaintFactory.CreatePen(Item.GetLine());
		if (!Item.Fill.IsNone())
		{
			Canvas.FillRectangle(brush, rect);
		}
		if (!Item.GetLine().IsEmpty())
		{
			Canvas.DrawRectangle(pen, x, y, width, height);
			// For width 160 the dividers sit at x + 20 and x + 140.
			Canvas.DrawLine(pen, x + width / 8f, y, x + width / 8f, y + height);
			Canvas.DrawLine(pen, x + 7f * width / 8f, y, x + 7f * width / 8f, y + height);
		}
		// Hatch and texture fills hand out the fill's shared brush, which stays with the fill.
		if (!(brush is HatchBrush) && !(brush is TextureBrush))
		{
			brush?.Dispose();
		}
		pen?.Dispose();
		graphicsPath.Dispose();
		// RenderItem runs before the smoothing mode is restored, so the text is anti-aliased too.
		RenderItem();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	internal override void RenderItem()
	{
		Canvas.ResetTransform();
		// Three quarters of the width is the span between the dividers; with the width/8 shift
		// below, a 160-wide bar gets text from 20 to 140.
		RectangleF rectangleF = new RectangleF(Item.GetBounds().X, Item.GetBounds().Y, Item.GetBounds().Width * 3f / 4f, Item.GetBounds().Height);
		if (!Item.GetLine().IsEmpty())
		{
			rectangleF.Inflate(0f - Item.GetLine().GetWidth() / 2f, 0f - Item.GetLine().GetWidth() / 2f);
		}
		float num = PaintFactory.GetIndent(Item.GetFont());
		if (Item.StartKind == ShapeKind2.Left || Item.StartKind == ShapeKind2.Distributed)
		{
			rectangleF.X += num;
		}
		else if (Item.StartKind == ShapeKind2.General || Item.StartKind == ShapeKind2.Right)
		{
			rectangleF.Width -= num;
		}
		rectangleF.X += (float)Item.Marker.GetLeft() + Item.GetWidth() / 8f;
		rectangleF.Y += (float)Item.Marker.GetTop();
		// A box shorter than the font grows to font height, centred on the old box: height 10 with
		// font height 16 moves up 3 and becomes 16 tall.
		if (rectangleF.Height < Item.GetFont().Height)
		{
			float num3 = ((float)Item.GetFont().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num3, rectangleF.Width, Item.GetFont().Height);
		}
		PaintFactory.DrawText(Canvas, Item, rectangleF, Item.Text, Item.GetTextFill(), Item.GetFont(), Item.EndKind, Item.StartKind, Item.GetTextDirection());
	}
}
