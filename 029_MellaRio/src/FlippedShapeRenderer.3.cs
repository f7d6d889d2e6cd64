/*
 * Draws a callout-style shape: a filled rectangle with a leader line made of two segments through
 * three adjustable points, plus a full-height vertical line, and then its text. The constructor
 * first multiplies a flip matrix into the canvas transform according to the orientation. DrawShape
 * turns the adjustment values into three points and shifts the rectangle so that points falling
 * outside it still fit. It then fills the rectangle, draws the lines and finishes by calling
 * DrawShapeOutline. DrawShapeOutline repeats the same offset calculation so the text lands inside
 * the same shifted rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShapeRenderer : ShapeBase
{
	internal FlippedShapeRenderer(Canvas renderContext, float x, float y, ShapeStyle style) : base(renderContext, x, y, style)
	{
		// Each matrix mirrors coordinates within the bounds: BackwardDiagonal maps (x, y) to (W -
		// x, H - y), ForwardDiagonal to (x, H - y) and HorizontalFlip to (W - x, y). Other
		// orientations leave the transform unchanged. Each matrix is disposed right after it has
		// been multiplied in.
		switch (this.ShapeContext.Orientation)
		{
			case ChartShapeOrientation.BackwardDiagonal:
				Matrix bothFlip = new Matrix(-1.0f, 0.0f, 0.0f, -1.0f, this.ShapeContext.GetBounds().Width, this.ShapeContext.GetBounds().Height);
				this.Canvas.MultiplyTransform(bothFlip);
				bothFlip.Dispose();
				break;
			case ChartShapeOrientation.ForwardDiagonal:
				Matrix verticalFlip = new Matrix(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, this.ShapeContext.GetBounds().Height);
				this.Canvas.MultiplyTransform(verticalFlip);
				verticalFlip.Dispose();
				break;
			case ChartShapeOrientation.HorizontalFlip:
				{
					Matrix horizontalFlip = new Matrix(-1.0f, 0.0f, 0.0f, 1.0f, this.ShapeContext.GetBounds().Width, 0.0f);
					this.Canvas.MultiplyTransform(horizontalFlip);
					horizontalFlip.Dispose();
				}
				break;
		}
	}

	internal override void DrawShape()
	{
		GraphicsPath fillPath = new GraphicsPath();
		float left = ShapeContext.GetLeft();
		float top = ShapeContext.GetTop();
		float width = ShapeContext.GetWidth();
		float height = ShapeContext.GetHeight();

		// Points are relative to the shape's left/top: (x3, y3) is the far end of the leader, (x2,
		// y2) its bend and (x1, y1) where it meets the shape.
		float x3 = 0f;
		float y3 = 0f;
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		if (ShapeContext.Adjustments != null && ShapeContext.Adjustments.Values.Count > 0)
		{
			// Adjustment values are fractions in units of 1/100000 of width or height; e.g. 50000
			// on a width of 200 gives 100. Indexes missing after 0 take the defaults.
			x3 = (ShapeContext.Adjustments.Values.Count > 5 ? Convert.ToSingle(ShapeContext.Adjustments.Values[5]) : -46667f) / 1E+05f * ShapeContext.GetWidth();
			y3 = (ShapeContext.Adjustments.Values.Count > 4 ? Convert.ToSingle(ShapeContext.Adjustments.Values[4]) : 112500f) / 1E+05f * ShapeContext.GetHeight();
			x1 = (ShapeContext.Adjustments.Values.Count > 1 ? Convert.ToSingle(ShapeContext.Adjustments.Values[1]) : -8333f) / 1E+05f * ShapeContext.GetWidth();
			y1 = Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 1E+05f * ShapeContext.GetHeight();
			x2 = (ShapeContext.Adjustments.Values.Count > 3 ? Convert.ToSingle(ShapeContext.Adjustments.Values[3]) : -16667f) / 1E+05f * ShapeContext.GetWidth();
			y2 = (ShapeContext.Adjustments.Values.Count > 2 ? Convert.ToSingle(ShapeContext.Adjustments.Values[2]) : 18750f) / 1E+05f * ShapeContext.GetHeight();
		}
		else
		{
			x3 = -0.46667f * ShapeContext.GetWidth();
			y3 = 1.125f * ShapeContext.GetHeight();
			x1 = -0.08333f * ShapeContext.GetWidth();
			y1 = 0.1875f * ShapeContext.GetHeight();
			x2 = -0.16667f * ShapeContext.GetWidth();
			y2 = 0.1875f * ShapeContext.GetHeight();
		}

		// Finds the extent of the three points to see how far they stick out of the rectangle.
		// With the defaults on a 100 by 80 shape, x runs from -46.667 to -8.333 and y from 15 to
		// 90.
		float minX = (x3 > x1) ? x1 : x3;
		minX = (x2 > minX) ? minX : x2;
		float maxX = (x3 < x1) ? x1 : x3;
		maxX = (x2 < maxX) ? maxX : x2;
		float minY = (y3 > y1) ? y1 : y3;
		minY = (y2 > minY) ? minY : y2;
		float maxY = (y3 < y1) ? y1 : y3;
		maxY = (y2 < maxY) ? maxY : y2;

		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		// A negative minimum becomes a shift that moves everything right or down. In the example,
		// offsetX is 46.667, so the leader tip lands on left. overflowY is 90 - 80 = 10 and
		// offsetY stays 0.
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		// Mirroring makes x become width - x, so the point that overflowed on the right now sits
		// at -overflowX. Shifting by overflowX brings it back to left, which is why the offset is
		// swapped.
		if (ShapeContext.IsFlippedHorizontally())
		{
			x3 = -x3 + width;
			x1 = -x1 + width;
			x2 = -x2 + width;
			offsetX = overflowX;
		}
		if (ShapeContext.IsFlippedVertically())
		{
			y3 = -y3 + height;
			y1 = -y1 + height;
			y2 = -y2 + height;
			offsetY = overflowY;
		}

		// The brush is built over the shifted rectangle so that fill patterns and gradients line
		// up with the area filled below.
		RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		GraphicsPath brushPath = new GraphicsPath();
		brushPath.AddRectangle(bounds);
		Brush brush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), brushPath);
		Pen pen = BrushFactory2.CreatePen(ShapeContext.GetLine());

		if (!ShapeContext.GetFill().IsNone())
		{
			fillPath.AddRectangle(bounds);
			Canvas.FillPath(brush, fillPath);
		}

		Canvas.DrawLine(pen, left + x3 + offsetX, top + y3 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
		Canvas.DrawLine(pen, left + x2 + offsetX, top + y2 + offsetY, left + x1 + offsetX, top + y1 + offsetY);
		// Vertical line at x1 spanning the rectangle's full height, from top rather than from y1.
		Canvas.DrawLine(pen, left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY);
		fillPath.Dispose();
		brushPath.Dispose();
		if (brush != null && !(brush is TextureBrush) && !(brush is HatchBrush))
		{
			brush.Dispose();
		}
		if (pen != null)
		{
			pen.Dispose();
		}

		// Text is drawn last so it sits on top of the fill and the lines.
		DrawShapeOutline();
	}

	internal override void DrawShapeOutline()
	{
		float left = ShapeContext.GetLeft();
		float top = ShapeContext.GetTop();
		float width = ShapeContext.GetWidth();
		float height = ShapeContext.GetHeight();

		float x3 = 0f;
		float y3 = 0f;
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		// Must stay in step with DrawShape's calculation, or the text would be shifted differently
		// from the rectangle. Only the offsets are needed here, so the points themselves are not
		// mirrored.
		if (ShapeContext.Adjustments != null && ShapeContext.Adjustments.Values.Count > 0)
		{
			x3 = (ShapeContext.Adjustments.Values.Count > 5 ? Convert.ToSingle(ShapeContext.Adjustments.Values[5]) : -46667f) / 1E+05f * ShapeContext.GetWidth();
			y3 = (ShapeContext.Adjustments.Values.Count > 4 ? Convert.ToSingle(ShapeContext.Adjustments.Values[4]) : 112500f) / 1E+05f * ShapeContext.GetHeight();
			x1 = (ShapeContext.Adjustments.Values.Count > 1 ? Convert.ToSingle(ShapeContext.Adjustments.Values[1]) : -8333f) / 1E+05f * ShapeContext.GetWidth();
			y1 = Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 1E+05f * ShapeContext.GetHeight();
			x2 = (ShapeContext.Adjustments.Values.Count > 3 ? Convert.ToSingle(ShapeContext.Adjustments.Values[3]) : -16667f) / 1E+05f * ShapeContext.GetWidth();
			y2 = (ShapeContext.Adjustments.Values.Count > 2 ? Convert.ToSingle(ShapeContext.Adjustments.Values[2]) : 18750f) / 1E+05f * ShapeContext.GetHeight();
		}
		else
		{
			x3 = -0.46667f * ShapeContext.GetWidth();
			y3 = 1.125f * ShapeContext.GetHeight();
			x1 = -0.08333f * ShapeContext.GetWidth();
			y1 = 0.1875f * ShapeContext.GetHeight();
			x2 = -0.16667f * ShapeContext.GetWidth();
			y2 = 0.1875f * ShapeContext.GetHeight();
		}

		float minX = (x3 > x1) ? x1 : x3;
		minX = (x2 > minX) ? minX : x2;
		float maxX = (x3 < x1) ? x1 : x3;
		maxX = (x2 < maxX) ? maxX : x2;
		float minY = (y3 > y1) ? y1 : y3;
		minY = (y2 > minY) ? minY : y2;
		float maxY = (y3 < y1) ? y1 : y3;
		maxY = (y2 < maxY) ? maxY : y2;

		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (ShapeContext.IsFlippedHorizontally())
		{
			offsetX = overflowX;
		}
		if (ShapeContext.IsFlippedVertically())
		{
			offsetY = overflowY;
		}

		RectangleF textBounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		if (!ShapeContext.GetLine().IsNone())
		{
			// Shrinks each side by half the line width so text stays clear of the stroke. A width
			// of 4 turns 100 by 80 into 96 by 76, starting 2 in.
			textBounds.Inflate(-(ShapeContext.GetLine().GetWidth() / 2f), -(ShapeContext.GetLine().GetWidth() / 2f));
		}

		float indent = BrushFactory2.GetIndent(ShapeContext.GetTextFormat());
		ShapeKind2 alignment = ShapeContext.GetTextAlignment();
		// Left alignments move the box right by the indent while keeping its width. Right
		// alignments narrow it instead, and other alignments get no indent.
		if (alignment == ShapeKind2.Left || alignment == ShapeKind2.BottomLeft)
		{
			textBounds.X += indent;
		}
		else if (alignment == ShapeKind2.Right || alignment == ShapeKind2.BottomRight)
		{
			textBounds.Width -= indent;
		}

		BrushFactory2.DrawText(Canvas, ShapeContext, textBounds, ShapeContext.GetText(), ShapeContext.GetTextFont(), ShapeContext.GetTextFormat(), ShapeContext.GetTextBrush(), ShapeContext.GetTextAlignment(), ShapeContext.GetTextDirection());
	}
}
