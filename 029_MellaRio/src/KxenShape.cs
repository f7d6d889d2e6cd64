/*
 * Two GDI+ renderers built on ShapeRenderer7. MirroredShapeRenderer mirrors the canvas in its
 * constructor according to FlipMode. Its DrawShape turns adjust values into two points that may
 * lie outside the shape's box. It shifts the box so those points fit, fills the box, draws a
 * slanted segment and a vertical segment, and then calls DrawLabel. DrawLabel repeats the same
 * offset arithmetic so the text lands in the shifted box. ChamferedShapeRenderer returns an
 * octagon path whose corners are cut by a fraction of the shorter side.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;

internal class MirroredShapeRenderer : ShapeRenderer7
{
	/// <summary>
	/// The transform is multiplied into the canvas once, here, so it affects everything DrawShape
	/// and DrawLabel draw later. A FlipMode other than 2, 3 or 4 leaves the canvas unchanged.
	/// </summary>
	internal MirroredShapeRenderer(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
		switch (Shape.FlipMode)
		{
			case 2:
				{
					// Maps (x, y) to (x, H - y), mirroring top to bottom within the bounds height;
					// for H = 80 a point at y = 15 goes to y = 65.
					Matrix rotateMat = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.GetBounds().Height);
					Canvas.MultiplyTransform(rotateMat);
					rotateMat.Dispose();
					break;
				}
			case 3:
				{
					// Negates both axes and shifts by width and height, which is a 180-degree turn
					// about the centre of the bounds.
					Matrix rotateMat = new Matrix(-1f, 0f, 0f, -1f, Shape.GetBounds().Width, Shape.GetBounds().Height);
					Canvas.MultiplyTransform(rotateMat);
					rotateMat.Dispose();
					break;
				}
			case 4:
				{
					// Maps (x, y) to (W - x, y), mirroring left to right within the bounds width.
					Matrix rotateMat = new Matrix(-1f, 0f, 0f, 1f, Shape.GetBounds().Width, 0f);
					Canvas.MultiplyTransform(rotateMat);
					rotateMat.Dispose();
					break;
				}
		}
	}

	internal override void DrawShape()
	{
		GraphicsPath path = new GraphicsPath();
		float rectLeft = Shape.GetLeft();
		float rectTop = Shape.GetTop();
		float rectangleWidth = Shape.GetWidth();
		float rectangleHeight = Shape.GetHeight();
		float x1 = 0f;
		float x2 = 0f;
		float y1 = 0f;
		float y2 = 0f;
		// Adjust values are in 1/100000 of the box size, indexed y1, x1, y2, x2; with fewer than
		// four entries the missing ones take the defaults.
		if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0)
		{
			x1 = (Shape.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValues[1]) : -8333f) / 100000f * Shape.GetWidth();
			x2 = (Shape.Geometry.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.Geometry.AdjustValues[3]) : -38333f) / 100000f * Shape.GetWidth();
			y1 = Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f * Shape.GetHeight();
			y2 = (Shape.Geometry.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.Geometry.AdjustValues[2]) : 112500f) / 100000f * Shape.GetHeight();
		}
		else
		{
			x1 = -0.08333f * Shape.GetWidth();
			x2 = -0.38333f * Shape.GetWidth();
			y1 = 0.1875f * Shape.GetHeight();
			y2 = 1.125f * Shape.GetHeight();
		}

		// The offsets push the box right or down by however far the points overhang it. With the
		// defaults on a 100 by 80 box, x1 = -8.333, x2 = -38.333, y1 = 15 and y2 = 90. That gives
		// offsetLeft = 38.333 and offsetBottom = 10, with offsetTop staying 0.
		float minX = Math.Min(x1, x2);
		float maxX = Math.Max(x1, x2);
		float minY = Math.Min(y1, y2);
		float maxY = Math.Max(y1, y2);

		float offsetLeft = 0f;
		float offsetRight = 0f;
		float offsetTop = 0f;
		float offsetBottom = 0f;
		if (minX < 0f)
		{
			offsetLeft = -minX;
		}
		if (maxX > rectangleWidth)
		{
			offsetRight = maxX - rectangleWidth;
		}
		if (maxY > rectangleHeight)
		{
			offsetBottom = maxY - rectangleHeight;
		}
		if (minY < 0f)
		{
			offsetTop = -minY;
		}

		// Mirroring the points moves their overhang to the other side, so the right-hand overhang
		// becomes the left shift. For example, x2 = -38.333 becomes 138.333, and offsetLeft is
		// then 38.333 only if that was offsetRight.
		if (Shape.IsFlipHorizontal())
		{
			x1 = -x1 + rectangleWidth;
			x2 = -x2 + rectangleWidth;
			offsetLeft = offsetRight;
		}
		if (Shape.IsFlipVertical())
		{
			y1 = -y1 + rectangleHeight;
			y2 = -y2 + rectangleHeight;
			offsetTop = offsetBottom;
		}

		// The box keeps its size but is drawn offset, so every line point below must add the same
		// offsets to stay aligned with it.
		RectangleF innerRect = new RectangleF(rectLeft + offsetLeft, rectTop + offsetTop, rectangleWidth, rectangleHeight);
		GraphicsPath brushPath = new GraphicsPath();
		brushPath.AddRectangle(innerRect);
		Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), brushPath);
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());

		if (!Shape.GetFill().IsNoFill())
		{
			path.AddRectangle(innerRect);
			Canvas.FillPath(brush, path);
		}

		// The first segment runs between the two adjust points. The second is vertical at x1 and
		// spans the box's full height.
		Canvas.DrawLine(pen, rectLeft + x1 + offsetLeft, rectTop + y1 + offsetTop, rectLeft + x2 + offsetLeft, rectTop + y2 + offsetTop);
		Canvas.DrawLine(pen, rectLeft + x1 + offsetLeft, rectTop + offsetTop, rectLeft + x1 + offsetLeft, rectTop + rectangleHeight + offsetTop);
		path.Dispose();
		brushPath.Dispose();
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
		float rectLeft = Shape.GetLeft();
		float rectTop = Shape.GetTop();
		float rectangleWidth = Shape.GetWidth();
		float rectangleHeight = Shape.GetHeight();
		float x1 = 0f;
		float x2 = 0f;
		float y1 = 0f;
		float y2 = 0f;
		if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0)
		{
			x1 = (Shape.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValues[1]) : -8333f) / 100000f * Shape.GetWidth();
			x2 = (Shape.Geometry.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.Geometry.AdjustValues[3]) : -38333f) / 100000f * Shape.GetWidth();
			y1 = Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f * Shape.GetHeight();
			y2 = (Shape.Geometry.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.Geometry.AdjustValues[2]) : 112500f) / 100000f * Shape.GetHeight();
		}
		else
		{
			x1 = -0.08333f * Shape.GetWidth();
			x2 = -0.38333f * Shape.GetWidth();
			y1 = 0.1875f * Shape.GetHeight();
			y2 = 1.125f * Shape.GetHeight();
		}

		float minX = Math.Min(x1, x2);
		float maxX = Math.Max(x1, x2);
		float minY = Math.Min(y1, y2);
		float maxY = Math.Max(y1, y2);

		float offsetLeft = 0f;
		float offsetRight = 0f;
		float offsetTop = 0f;
		float offsetBottom = 0f;
		if (minX < 0f)
		{
			offsetLeft = -minX;
		}
		if (maxX > rectangleWidth)
		{
			offsetRight = maxX - rectangleWidth;
		}
		if (maxY > rectangleHeight)
		{
			offsetBottom = maxY - rectangleHeight;
		}
		if (minY < 0f)
		{
			offsetTop = -minY;
		}

		// The points themselves are not needed for text, so only the offset swap from DrawShape is
		// repeated. The text rectangle therefore matches the filled box exactly.
		if (Shape.IsFlipHorizontal())
		{
			offsetLeft = offsetRight;
		}
		if (Shape.IsFlipVertical())
		{
			offsetTop = offsetBottom;
		}

		RectangleF textRect = new RectangleF(rectLeft + offsetLeft, rectTop + offsetTop, rectangleWidth, rectangleHeight);
		// Shrinking by half the stroke width on each side keeps text clear of the outline, which
		// is centred on the box edge.
		if (!Shape.GetLine().IsNoLine())
		{
			float halfLineWidth = Shape.GetLine().GetWidth() / 2f;
			textRect.Inflate(-halfLineWidth, -halfLineWidth);
		}

		// Padding is applied only on the side the text is aligned to: it moves the left edge in
		// for left alignment and trims the width for right alignment. Centred text gets no
		// padding.
		float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
		ShapeStyleKind alignment = Shape.GetHorizontalAlignment();
		if (alignment == ShapeStyleKind.Left || alignment == ShapeStyleKind.JustifyLeft)
		{
			textRect.X += padding;
		}
		else if (alignment == ShapeStyleKind.Right || alignment == ShapeStyleKind.JustifyRight)
		{
			textRect.Width -= padding;
		}

		float insetX = 0f;
		float insetY = 0f;
		// Insets apply only to a shape inside a group (its parent's kind is 0, Group); the rectangle is moved by them, not shrunk.
		if (Shape.parent != null && Shape.parent.Kind == 0)
		{
			GetTextInset(Shape, out insetX, out insetY);
		}
		textRect.X -= insetX;
		textRect.Y -= insetY;

		CapRenderer.DrawRotatedText(Canvas, Shape, textRect, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
	}
}

internal class ChamferedShapeRenderer : ShapeRenderer7
{
	internal ChamferedShapeRenderer(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		float adjust;
		if (Shape.Geometry == null || Shape.Geometry.AdjustValues.Count <= 0)
		{
			// The cut defaults to 30% of the shorter side; a 100 by 60 box gives a cut of 18.
			adjust = Math.Min(bounds.Width, bounds.Height) * 0.3f;
		}
		else
		{
			// The adjust value is also in 1/100000 units, so 25000 on that box gives 15.
			adjust = Math.Min(bounds.Width, bounds.Height) * (Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f);
		}

		// A zero or negative cut falls back to a plain rectangle at bounds' own position.
		if (adjust <= 0)
		{
			GraphicsPath p = new GraphicsPath();
			p.AddRectangle(bounds);
			p.CloseFigure();
			return p;
		}

		// The eight points go clockwise from the top edge, two per side, each inset by the cut
		// from a corner. They are placed from OriginalLeft and OriginalTop, with bounds
		// contributing only width and height.
		PointF[] pts = new PointF[8];
		pts[0] = new PointF(adjust + OriginalLeft, 0f + OriginalTop);
		pts[1] = new PointF(bounds.Width - adjust + OriginalLeft, 0 + OriginalTop);
		pts[2] = new PointF(bounds.Width + OriginalLeft, adjust + OriginalTop);
		pts[3] = new PointF(bounds.Width + OriginalLeft, bounds.Height - adjust + OriginalTop);
		pts[4] = new PointF(bounds.Width - adjust + OriginalLeft, bounds.Height + OriginalTop);
		pts[5] = new PointF(adjust + OriginalLeft, bounds.Height + OriginalTop);
		pts[6] = new PointF(0 + OriginalLeft, bounds.Height - adjust + OriginalTop);
		pts[7] = new PointF(0 + OriginalLeft, adjust + OriginalTop);
		GraphicsPath p1 = new GraphicsPath();
		p1.AddLine(pts[0], pts[1]);
		p1.AddLine(pts[1], pts[2]);
		p1.AddLine(pts[2], pts[3]);
		p1.AddLine(pts[3], pts[4]);
		p1.AddLine(pts[4], pts[5]);
		p1.AddLine(pts[5], pts[6]);
		p1.AddLine(pts[6], pts[7]);
		p1.AddLine(pts[7], pts[0]);
		p1.CloseFigure();
		return p1;
	}
}
