/*
 * Draws a rectangle with a slanted line and a vertical line whose positions come from up to four
 * adjust values, and places the shape's text inside that rectangle. The constructor first applies
 * an optional flip transform to the shared Target graphics. CreatePath then builds the outline,
 * and RenderContent lays out and draws the text. Both methods compute the same shift, which moves
 * the rectangle right or down when the lines reach past its left or top edge, so the whole figure
 * stays in non-negative coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OrientedShape3 : ShapeRenderer3
{
	internal OrientedShape3(Canvas context, float left, float top, LayoutItem item)
		: base(context, left, top, item)
	{
		// FlipMode 3 mirrors both axes, 2 only the vertical and 4 only the horizontal. Each matrix
		// translates by the draw-bounds size so the mirrored image lands back over the same area.
		// Any other value leaves Target unchanged.
		switch (Shape.FlipMode)
		{
		default:
			return;
		case 3:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 2:
		{
			RectangleF drawBounds = Shape.ResolveDrawBounds();
			Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, drawBounds.Height);
			Target.MultiplyTransform(matrix2);
			matrix2.Dispose();
			break;
		}
		case 4:
		{
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
			Target.MultiplyTransform(matrix3);
			matrix3.Dispose();
			break;
		}
		}
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		if (Shape.placement == null || Shape.placement.AdjustValues.Count <= 0)
		{
			num = -0.08333f * Shape.ContentWidth();
			num2 = -0.38333f * Shape.ContentWidth();
			num3 = 0.1875f * Shape.ContentHeight();
			num4 = 1.125f * Shape.ContentHeight();
		}
		else
		{
			// Adjust values are in 1/100000 of the content size. Indexes 1 and 3 give the two x
			// positions, 0 and 2 the two y positions. Entries missing after index 0 fall back to
			// the same defaults used above.
			num = (Shape.placement.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.placement.AdjustValues[1]) : -8333f) / 100000f * Shape.ContentWidth();
			num2 = (Shape.placement.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.placement.AdjustValues[3]) : -38333f) / 100000f * Shape.ContentWidth();
			num3 = Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f * Shape.ContentHeight();
			num4 = (Shape.placement.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.placement.AdjustValues[2]) : 112500f) / 100000f * Shape.ContentHeight();
		}
		float num5 = (num > num2) ? num2 : num;
		float num6 = (num < num2) ? num2 : num;
		float num7 = (num3 > num4) ? num4 : num3;
		float num8 = (num3 < num4) ? num4 : num3;
		float num9 = 0f;
		float num10 = 0f;
		float num11 = 0f;
		float num12 = 0f;
		// With the defaults, width 100 and height 80: x values -8.33 and -38.33 give a left
		// overflow of 38.33, and y values 15 and 90 give a bottom overflow of 10. The rectangle
		// therefore moves 38.33 right, and the slanted line runs from (30,15) to (0,90) relative
		// to x,y.
		if (num5 < 0f)
		{
			num9 = 0f - num5;
		}
		if (num6 > width)
		{
			num10 = num6 - width;
		}
		if (num8 > height)
		{
			num12 = num8 - height;
		}
		if (num7 < 0f)
		{
			num11 = 0f - num7;
		}
		// When frozen, x positions are mirrored across the width, and the right overflow becomes
		// the shift, because mirrored points past the right edge now fall left of zero.
		if (Shape.IsFrozen())
		{
			num = 0f - num + width;
			num2 = 0f - num2 + width;
			num9 = num10;
		}
		// Hidden does the same for y, mirroring across the height and shifting by the bottom
		// overflow.
		if (Shape.IsHidden())
		{
			num3 = 0f - num3 + height;
			num4 = 0f - num4 + height;
			num11 = num12;
		}
		RectangleF r = new RectangleF(x + num9, y + num11, width, height);
		graphicsPath.AddRectangle(r);
		graphicsPath.AddLine(x + num + num9, y + num3 + num11, x + num2 + num9, y + num4 + num11);
		// StartFigure keeps the vertical line at the first x position from being joined to the end
		// of the slanted line.
		graphicsPath.StartFigure();
		graphicsPath.AddLine(x + num + num9, y + num11, x + num + num9, y + height + num11);
		return graphicsPath;
	}

	internal override void RenderContent()
	{
		float offsetX = Shape.OffsetX();
		float offsetY = Shape.OffsetY();
		float width = Shape.ContentWidth();
		float height = Shape.ContentHeight();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		if (Shape.placement == null || Shape.placement.AdjustValues.Count <= 0)
		{
			num = -0.08333f * Shape.ContentWidth();
			num2 = -0.38333f * Shape.ContentWidth();
			num3 = 0.1875f * Shape.ContentHeight();
			num4 = 1.125f * Shape.ContentHeight();
		}
		else
		{
			num = (Shape.placement.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.placement.AdjustValues[1]) : -8333f) / 100000f * Shape.ContentWidth();
			num2 = (Shape.placement.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.placement.AdjustValues[3]) : -38333f) / 100000f * Shape.ContentWidth();
			num3 = Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f * Shape.ContentHeight();
			num4 = (Shape.placement.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.placement.AdjustValues[2]) : 112500f) / 100000f * Shape.ContentHeight();
		}
		float num5 = (num > num2) ? num2 : num;
		float num6 = (num < num2) ? num2 : num;
		float num7 = (num3 > num4) ? num4 : num3;
		float num8 = (num3 < num4) ? num4 : num3;
		float num9 = 0f;
		float num10 = 0f;
		float num11 = 0f;
		float num12 = 0f;
		if (num5 < 0f)
		{
			num9 = 0f - num5;
		}
		if (num6 > width)
		{
			num10 = num6 - width;
		}
		if (num8 > height)
		{
			num12 = num8 - height;
		}
		if (num7 < 0f)
		{
			num11 = 0f - num7;
		}
		// Only the shift is swapped here; the text itself is not mirrored, so its rectangle moves
		// the same way as the outline's rectangle.
		if (Shape.IsFrozen())
		{
			num9 = num10;
		}
		if (Shape.IsHidden())
		{
			num11 = num12;
		}
		RectangleF rect = new RectangleF(offsetX + num9, offsetY + num11, width, height);
		if (!Shape.PaddingCalc().IsNone())
		{
			// Each side shrinks by half of the padding width.
			rect.Inflate(0f - Shape.PaddingCalc().Width() / 2f, 0f - Shape.PaddingCalc().Width() / 2f);
		}
		float indent = GeometryHelper3.GetIndent(Shape.Font());
		// The font indent goes on the side the text aligns to: left and justify move X right,
		// while right and distributed narrow the width.
		if (Shape.Alignment() == ShapeKind2.Left || Shape.Alignment() == ShapeKind2.Justify)
		{
			rect.X += indent;
		}
		else if (Shape.Alignment() == ShapeKind2.Right || Shape.Alignment() == ShapeKind2.Distributed)
		{
			rect.Width -= indent;
		}
		GeometryHelper3.DrawText(Target, Shape, rect, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
	}
}
