/*
 * Draws a rectangle with a two-segment callout line that may reach outside it, then lays its text
 * inside. The constructor can mirror the canvas across the shape bounds according to FlipMode.
 * Paint turns up to six adjustment values into three callout points, measures how far they
 * overhang the rectangle, shifts the rectangle by that overhang, fills it, draws both segments and
 * calls PaintOutline. PaintOutline repeats the same geometry so that its text box lands on the
 * shifted rectangle.
 */
#pragma warning disable
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape : ShapeBase
{
	internal FlippedShape(Canvas context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
		// FlipMode 1 uses a matrix that maps x to width − x, 2 maps y to height − y, and 3 does
		// both (a half turn); any other value applies no transform.
		switch (ShapeContext.FlipMode)
		{
		case 3:
		{
			var matrix = new Matrix(-1f, 0f, 0f, -1f, ShapeContext.GetBounds().Width, ShapeContext.GetBounds().Height);
			Canvas.Transform(matrix);
			break;
		}
		case 2:
		{
			var matrix = new Matrix(1f, 0f, 0f, -1f, 0f, ShapeContext.GetBounds().Height);
			Canvas.Transform(matrix);
			break;
		}
		case 1:
		{
			var matrix = new Matrix(-1f, 0f, 0f, 1f, ShapeContext.GetBounds().Width, 0f);
			Canvas.Transform(matrix);
			break;
		}
		}
	}

	internal override void Paint()
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = ShapeContext.GetLeft();
		float y = ShapeContext.GetTop();
		float num = ShapeContext.GetWidth();
		float num2 = ShapeContext.GetHeight();
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		// The callout points are (num3, num4), (num7, num8) and (num5, num6); the first segment
		// runs from the first point to the second, the second from the second to the third.
		if (ShapeContext.Adjustments != null)
		{
			if (ShapeContext.Adjustments.Values.Count > 0)
			{
				// Adjustment values are fractions scaled by 100000; for example 50000 on a width
				// of 200 gives 100. Index order pairs height with the even indices and width with
				// the odd ones; values missing after the first take the defaults.
				num3 = (ShapeContext.Adjustments.Values.Count > 5 ? Convert.ToSingle(ShapeContext.Adjustments.Values[5]) : -46667f) / 100000f * ShapeContext.GetWidth();
				num4 = (ShapeContext.Adjustments.Values.Count > 4 ? Convert.ToSingle(ShapeContext.Adjustments.Values[4]) : 112500f) / 100000f * ShapeContext.GetHeight();
				num5 = (ShapeContext.Adjustments.Values.Count > 1 ? Convert.ToSingle(ShapeContext.Adjustments.Values[1]) : -8333f) / 100000f * ShapeContext.GetWidth();
				// Index 0 needs no fallback because the Count > 0 check guarantees it exists.
				num6 = Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 100000f * ShapeContext.GetHeight();
				num7 = (ShapeContext.Adjustments.Values.Count > 3 ? Convert.ToSingle(ShapeContext.Adjustments.Values[3]) : -16667f) / 100000f * ShapeContext.GetWidth();
				num8 = (ShapeContext.Adjustments.Values.Count > 2 ? Convert.ToSingle(ShapeContext.Adjustments.Values[2]) : 18750f) / 100000f * ShapeContext.GetHeight();
			}
			else
			{
				// With width 200 and height 100 the defaults give the points (−93.33, 112.5),
				// (−33.33, 18.75) and (−16.67, 18.75).
				num3 = -0.46667f * ShapeContext.GetWidth();
				num4 = 1.125f * ShapeContext.GetHeight();
				num5 = -0.08333f * ShapeContext.GetWidth();
				num6 = 0.1875f * ShapeContext.GetHeight();
				num7 = -0.16667f * ShapeContext.GetWidth();
				num8 = 0.1875f * ShapeContext.GetHeight();
			}
		}
		else
		{
			num3 = -0.46667f * ShapeContext.GetWidth();
			num4 = 1.125f * ShapeContext.GetHeight();
			num5 = -0.08333f * ShapeContext.GetWidth();
			num6 = 0.1875f * ShapeContext.GetHeight();
			num7 = -0.16667f * ShapeContext.GetWidth();
			num8 = 0.1875f * ShapeContext.GetHeight();
		}
		// x2 and y2 are the smallest of the three x and three y values, and x3 and y3 the largest:
		// a bounding box of the callout points.
		float x2;
		if (num7 <= ((num3 > num5) ? num5 : num3))
		{
			x2 = num7;
		}
		else if (num3 <= num5)
		{
			x2 = num3;
		}
		else
		{
			var num10 = num5;
			x2 = num10;
		}
		float y2;
		if (num8 <= ((num4 > num6) ? num6 : num4))
		{
			y2 = num8;
		}
		else if (num4 <= num6)
		{
			y2 = num4;
		}
		else
		{
			var num10 = num6;
			y2 = num10;
		}
		float x3;
		if (num7 >= ((num3 < num5) ? num5 : num3))
		{
			x3 = num7;
		}
		else if (num5 >= num3)
		{
			x3 = num5;
		}
		else
		{
			var num10 = num3;
			x3 = num10;
		}
		float y3;
		if (num8 >= ((num4 < num6) ? num6 : num4))
		{
			y3 = num8;
		}
		else if (num6 >= num4)
		{
			y3 = num6;
		}
		else
		{
			var num10 = num4;
			y3 = num10;
		}
		// num11 and num14 hold the overhang to the left and above, num12 and num13 to the right
		// and below, each 0 when the points stay inside; the defaults above give num11 = 93.33,
		// num13 = 12.5 and the others 0.
		float num11 = 0f;
		float num12 = 0f;
		float num13 = 0f;
		float num14 = 0f;
		if (x2 < 0f)
		{
			num11 = 0f - x2;
		}
		if (x3 > num)
		{
			num12 = x3 - num;
		}
		if (y3 > num2)
		{
			num13 = y3 - num2;
		}
		if (y2 < 0f)
		{
			num14 = 0f - y2;
		}
		// Mirroring each x as width − x turns the right overhang into the left one, so num12
		// replaces num11; the vertical flip does the same with num13 for num14.
		if (ShapeContext.IsFlippedHorizontally())
		{
			num3 = (0f - num3) + num;
			num5 = (0f - num5) + num;
			num7 = (0f - num7) + num;
			num11 = num12;
		}
		if (ShapeContext.IsFlippedVertically())
		{
			num4 = (0f - num4) + num2;
			num6 = (0f - num6) + num2;
			num8 = (0f - num8) + num2;
			num14 = num13;
		}
		// Shifting by the left and top overhang keeps every callout point at or right of x and at
		// or below y; with the defaults the box starts at x + 93.33 and the first segment starts
		// at (x, y + 112.5).
		RectangleF rectangleF = new RectangleF(x + num11, y + num14, num, num2);
		GraphicsPath graphicsPath2 = new GraphicsPath();
		graphicsPath2.AddRectangle(rectangleF);
		// The brush is built over a separate path of the same rectangle; graphicsPath is filled
		// only when the fill is not empty.
		Brush brush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), graphicsPath2);
		Pen pen = BrushFactory2.CreatePen(ShapeContext.GetLine());
		if (!ShapeContext.GetFill().IsEmpty())
		{
			graphicsPath.AddRectangle(rectangleF);
			Canvas.FillPath(brush, graphicsPath);
		}
		Canvas.DrawLine(pen, x + num3 + num11, y + num4 + num14, x + num7 + num11, y + num8 + num14);
		Canvas.DrawLine(pen, x + num7 + num11, y + num8 + num14, x + num5 + num11, y + num6 + num14);
		if (!(brush is TextureBrush) && !(brush is HatchBrush)) brush?.Dispose();
		pen?.Dispose();
		graphicsPath2.Dispose();
		graphicsPath.Dispose();
		PaintOutline();
	}

	internal override void PaintOutline()
	{
		float x = ShapeContext.GetLeft();
		float y = ShapeContext.GetTop();
		float num = ShapeContext.GetWidth();
		float num2 = ShapeContext.GetHeight();
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		// The mapping and defaults must match Paint, or the text box would drift away from the
		// drawn rectangle.
		if (ShapeContext.Adjustments != null && ShapeContext.Adjustments.Values.Count > 0)
		{
			num3 = (ShapeContext.Adjustments.Values.Count > 5 ? Convert.ToSingle(ShapeContext.Adjustments.Values[5]) : -46667f) / 100000f * ShapeContext.GetWidth();
			num4 = (ShapeContext.Adjustments.Values.Count > 4 ? Convert.ToSingle(ShapeContext.Adjustments.Values[4]) : 112500f) / 100000f * ShapeContext.GetHeight();
			num5 = (ShapeContext.Adjustments.Values.Count > 1 ? Convert.ToSingle(ShapeContext.Adjustments.Values[1]) : -8333f) / 100000f * ShapeContext.GetWidth();
			num6 = Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 100000f * ShapeContext.GetHeight();
			num7 = (ShapeContext.Adjustments.Values.Count > 3 ? Convert.ToSingle(ShapeContext.Adjustments.Values[3]) : -16667f) / 100000f * ShapeContext.GetWidth();
			num8 = (ShapeContext.Adjustments.Values.Count > 2 ? Convert.ToSingle(ShapeContext.Adjustments.Values[2]) : 18750f) / 100000f * ShapeContext.GetHeight();
		}
		else
		{
			num3 = -0.46667f * ShapeContext.GetWidth();
			num4 = 1.125f * ShapeContext.GetHeight();
			num5 = -0.08333f * ShapeContext.GetWidth();
			num6 = 0.1875f * ShapeContext.GetHeight();
			num7 = -0.16667f * ShapeContext.GetWidth();
			num8 = 0.1875f * ShapeContext.GetHeight();
		}
		float x2;
		if (num7 <= ((num3 > num5) ? num5 : num3))
		{
			x2 = num7;
		}
		else if (num3 <= num5)
		{
			x2 = num3;
		}
		else
		{
			var num10 = num5;
			x2 = num10;
		}
		float y2;
		if (num8 <= ((num4 > num6) ? num6 : num4))
		{
			y2 = num8;
		}
		else if (num4 <= num6)
		{
			y2 = num4;
		}
		else
		{
			var num10 = num6;
			y2 = num10;
		}
		float x3;
		if (num7 >= ((num3 < num5) ? num5 : num3))
		{
			x3 = num7;
		}
		else if (num5 >= num3)
		{
			x3 = num5;
		}
		else
		{
			var num10 = num3;
			x3 = num10;
		}
		float y3;
		if (num8 >= ((num4 < num6) ? num6 : num4))
		{
			y3 = num8;
		}
		else if (num6 >= num4)
		{
			y3 = num6;
		}
		else
		{
			var num10 = num4;
			y3 = num10;
		}
		// The names differ from Paint: here num12 is the top overhang, num13 the right and num14
		// the bottom.
		float num11 = 0f;
		float num12 = 0f;
		float num13 = 0f;
		float num14 = 0f;
		if (x2 < 0f)
		{
			num11 = 0f - x2;
		}
		if (y2 < 0f)
		{
			num12 = 0f - y2;
		}
		if (x3 > num)
		{
			num13 = x3 - num;
		}
		if (y3 > num2)
		{
			num14 = y3 - num2;
		}
		if (ShapeContext.IsFlippedHorizontally())
		{
			num3 = (0f - num3) + num;
			num5 = (0f - num5) + num;
			num7 = (0f - num7) + num;
			num11 = num13;
		}
		if (ShapeContext.IsFlippedVertically())
		{
			num4 = (0f - num4) + num2;
			num6 = (0f - num6) + num2;
			num8 = (0f - num8) + num2;
			num12 = num14;
		}
		RectangleF rectangleF = new RectangleF(x + num11, y + num12, num, num2);
		if (!ShapeContext.GetLine().IsEmpty())
		{
			// Pulling each edge in by half the line width keeps text off the outline; a width of 4
			// shrinks the box by 4 in each dimension.
			rectangleF.Inflate(0f - ShapeContext.GetLine().GetWidth() / 2f, 0f - ShapeContext.GetLine().GetWidth() / 2f);
		}
		float num15 = BrushFactory2.GetIndent(ShapeContext.GetFont());
		// Left and Distributed move the left edge in by the font indent, General and Right take it
		// off the right edge, and any other alignment keeps the full width.
		if (ShapeContext.GetHorizontalAlignment() == ShapeKind2.Left || ShapeContext.GetHorizontalAlignment() == ShapeKind2.Distributed)
		{
			rectangleF.X += num15;
		}
		else if (ShapeContext.GetHorizontalAlignment() == ShapeKind2.General || ShapeContext.GetHorizontalAlignment() == ShapeKind2.Right)
		{
			rectangleF.Width -= num15;
		}
		BrushFactory2.DrawText(Canvas, ShapeContext, rectangleF, ShapeContext.GetText(), ShapeContext.GetTextFill(), ShapeContext.GetFont(), ShapeContext.GetVerticalAlignment(), ShapeContext.GetHorizontalAlignment(), ShapeContext.GetTextDirection());
	}
}
