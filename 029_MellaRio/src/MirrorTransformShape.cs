/*
 * Draws a rectangle, a straight line whose end points come from four adjust values and may fall
 * outside the rectangle, and then the shape's text. The constructor first multiplies a mirroring
 * transform into the canvas according to Shape.Flip, and that transform stays in force for later
 * drawing through it. DrawShape and DrawLabel each compute the same shifts, so the rectangle, line
 * and text box move together. DrawLabel repeats DrawShape's adjust-value and shift arithmetic, so
 * edits to one must be copied to the other.
 */
using MellaRio;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirrorTransformShape : ShapeRenderer7
{
	internal MirrorTransformShape(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
		switch (Shape.Flip)
		{
		case 3:
		{
			// Matrix(-1, 0, 0, -1, W, H) maps (x, y) to (W − x, H − y), mirroring both axes inside
			// the frame. With a frame width of 200, x = 50 lands at 150.
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, -1f, Shape.GetFrame().Width, Shape.GetFrame().Height);
			Canvas.MultiplyTransform(matrix3);
			matrix3.Dispose();
			break;
		}
		case 2:
		{
			// Maps (x, y) to (x, H − y), swapping top and bottom only.
			Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.GetFrame().Height);
			Canvas.MultiplyTransform(matrix2);
			matrix2.Dispose();
			break;
		}
		case 4:
		{
			// Maps (x, y) to (W − x, y), swapping left and right only.
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.GetFrame().Width, 0f);
			Canvas.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		}
	}

	internal override void DrawShape()
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = Shape.GetLeft();
		float y = Shape.GetTop();
		float width = Shape.GetWidth();
		float height = Shape.GetHeight();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		// Adjust values are in 1/100000 of the size. The first and third are the line's start and
		// end y as a share of the height; the second and fourth are its start and end x as a share
		// of the width. A null or empty list takes the defaults 18750, -8333, 112500 and -38333.
		if (Shape.AdjustValues == null)
		{
			num = 0.1875f * height;
			num2 = -0.08333f * width;
			num3 = 1.125f * height;
			num4 = -0.38333f * width;
		}
		else if (Shape.AdjustValues.Values.Count > 0)
		{
			// If there is at least one value, missing later ones take the defaults.
			num = Convert.ToSingle(Shape.AdjustValues.Values[0]) / 100000f * height;
			num2 = (Shape.AdjustValues.Values.Count > 1 ? Convert.ToSingle(Shape.AdjustValues.Values[1]) : -8333f) / 100000f * width;
			num3 = (Shape.AdjustValues.Values.Count > 2 ? Convert.ToSingle(Shape.AdjustValues.Values[2]) : 112500f) / 100000f * height;
			num4 = (Shape.AdjustValues.Values.Count > 3 ? Convert.ToSingle(Shape.AdjustValues.Values[3]) : -38333f) / 100000f * width;
		}
		else
		{
			num = 0.1875f * height;
			num2 = -0.08333f * width;
			num3 = 1.125f * height;
			num4 = -0.38333f * width;
		}
		float startX = num2;
		float endX = num4;
		float startY = num;
		float endY = num3;
		float minX = (startX > endX) ? endX : startX;
		float maxX = (startX < endX) ? endX : startX;
		float minY = (startY > endY) ? endY : startY;
		float maxY = (startY < endY) ? endY : startY;
		// Each shift moves the rectangle and line together so that no line coordinate falls below
		// zero. With the defaults on a 120 × 80 shape, x is -10 and -46 and y is 15 and 90. That
		// gives shiftX 46, shiftY 0 and mirroredShiftY 10.
		float shiftX = 0f;
		float mirroredShiftX = 0f;
		float shiftY = 0f;
		float mirroredShiftY = 0f;
		if (minX < 0f)
		{
			shiftX = -minX;
		}
		// After mirroring, x becomes width − x, so the new minimum is width − maxX and the shift
		// that clears it is maxX − width. This value is kept for the flipped case.
		if (maxX > width)
		{
			mirroredShiftX = maxX - width;
		}
		if (maxY > height)
		{
			mirroredShiftY = maxY - height;
		}
		if (minY < 0f)
		{
			shiftY = -minY;
		}
		// When flipped, the end points are reflected across the shape and the mirrored shift
		// replaces the plain one. In the example, a horizontal flip turns -10 and -46 into 130 and
		// 166 and uses a shift of 0.
		if (Shape.IsFlippedHorizontally())
		{
			startX = -startX + width;
			endX = -endX + width;
			shiftX = mirroredShiftX;
		}
		if (Shape.IsFlippedVertically())
		{
			startY = -startY + height;
			endY = -endY + height;
			shiftY = mirroredShiftY;
		}
		RectangleF rect = new RectangleF(x + shiftX, y + shiftY, width, height);
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		GraphicsPath graphicsPath2 = new GraphicsPath();
		graphicsPath2.AddRectangle(rect);
		// The brush is laid out over the shifted rectangle, the same one that is filled.
		Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), graphicsPath2);
		if (!Shape.GetFill().IsNone())
		{
			graphicsPath.AddRectangle(rect);
			Canvas.FillPath(brush, graphicsPath);
		}
		// The line is drawn after the fill so it shows on top of it.
		Canvas.DrawLine(pen, x + startX + shiftX, y + startY + shiftY, x + endX + shiftX, y + endY + shiftY);
		graphicsPath.Dispose();
		graphicsPath2.Dispose();
		if (brush != null && !(brush is TextureBrush) && !(brush is HatchBrush))
		{
			brush.Dispose();
		}
		if (pen != null)
		{
			pen.Dispose();
		}
		DrawLabel();
	}

	internal override void DrawLabel()
	{
		float x = Shape.GetLeft();
		float y = Shape.GetTop();
		float width = Shape.GetWidth();
		float height = Shape.GetHeight();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		if (Shape.AdjustValues == null)
		{
			num = 0.1875f * height;
			num2 = -0.08333f * width;
			num3 = 1.125f * height;
			num4 = -0.38333f * width;
		}
		else if (Shape.AdjustValues.Values.Count > 0)
		{
			num = Convert.ToSingle(Shape.AdjustValues.Values[0]) / 100000f * height;
			num2 = (Shape.AdjustValues.Values.Count > 1 ? Convert.ToSingle(Shape.AdjustValues.Values[1]) : -8333f) / 100000f * width;
			num3 = (Shape.AdjustValues.Values.Count > 2 ? Convert.ToSingle(Shape.AdjustValues.Values[2]) : 112500f) / 100000f * height;
			num4 = (Shape.AdjustValues.Values.Count > 3 ? Convert.ToSingle(Shape.AdjustValues.Values[3]) : -38333f) / 100000f * width;
		}
		else
		{
			num = 0.1875f * height;
			num2 = -0.08333f * width;
			num3 = 1.125f * height;
			num4 = -0.38333f * width;
		}
		// Only the shifts are needed here, so the end points are not reflected, and the box
		// matches the rectangle DrawShape fills.
		float minX = (num2 > num4) ? num4 : num2;
		float maxX = (num2 < num4) ? num4 : num2;
		float minY = (num > num3) ? num3 : num;
		float maxY = (num < num3) ? num3 : num;
		float shiftX = 0f;
		float mirroredShiftX = 0f;
		float shiftY = 0f;
		float mirroredShiftY = 0f;
		if (minX < 0f)
		{
			shiftX = -minX;
		}
		if (maxX > width)
		{
			mirroredShiftX = maxX - width;
		}
		if (maxY > height)
		{
			mirroredShiftY = maxY - height;
		}
		if (minY < 0f)
		{
			shiftY = -minY;
		}
		if (Shape.IsFlippedHorizontally())
		{
			shiftX = mirroredShiftX;
		}
		if (Shape.IsFlippedVertically())
		{
			shiftY = mirroredShiftY;
		}
		RectangleF rectangleF = new RectangleF(x + shiftX, y + shiftY, width, height);
		if (!Shape.GetLine().IsNone())
		{
			rectangleF.Inflate(-(Shape.GetLine().GetWidth() / 2f), -(Shape.GetLine().GetWidth() / 2f));
		}
		float num5 = CapRenderer.MeasureFontPadding(Shape.GetFont());
		ShapeStyleKind alignment = Shape.GetHorizontalAlignment();
		if (alignment == ShapeStyleKind.Left || alignment == ShapeStyleKind.Distributed)
		{
			rectangleF.X += num5;
		}
		else if (alignment == ShapeStyleKind.Right || alignment == ShapeStyleKind.Justify)
		{
			rectangleF.Width -= num5;
		}
		float insetX = 0f;
		float insetY = 0f;
		// The inset is subtracted only when a parent exists and its Kind is 0; otherwise both
		// insets stay zero and the box is unchanged.
		if (Shape.parent != null && Shape.parent.Kind == 0)
		{
			GetTextInset(Shape, out insetX, out insetY);
		}
		rectangleF.X -= insetX;
		rectangleF.Y -= insetY;
		CapRenderer.DrawRotatedText(Canvas, Shape, rectangleF, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetTextColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
	}
}
