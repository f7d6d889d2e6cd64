/*
 * Renders a shape made of a rectangle and a two-segment line whose three points come from up to
 * six adjustment values scaled to the content size. The constructor mirrors the canvas transform
 * for FlipMode 2, 3 or 4. CreatePath builds the rectangle and the lines, shifting everything when
 * the line points fall outside the box and mirroring the points when IsFrozen or IsHidden is set.
 * RenderContent repeats the same point and shift calculation to place the text rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

internal class OrientedShape2 : ShapeRenderer3
{
	/// <summary>
	/// The flip handling matches ChartElement2: a reflection about the resolved draw bounds is
	/// composed into the canvas transform for FlipMode 2 (vertical), 3 (both) or 4 (horizontal).
	/// </summary>
	internal OrientedShape2(Canvas target, float startX, float startY, LayoutItem shape)
		: base(target, startX, startY, shape)
	{
		switch (Shape.FlipMode)
		{
		case 2:
		{
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 3:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 4:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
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
		float lineX1 = 0f;
		float lineY1 = 0f;
		float lineX3 = 0f;
		float lineY3 = 0f;
		float lineX2 = 0f;
		float lineY2 = 0f;
		// Adjustments are in 1/100000 of the content size and map to points as index 0 → Y3, 1 →
		// X3, 2 → Y2, 3 → X2, 4 → Y1 and 5 → X1. Any missing higher index falls back to its
		// default, and index 0 needs no default because the count is at least one here.
		if (Shape.placement != null && Shape.placement.Adjustments.Count > 0)
		{
			lineX1 = (Shape.placement.Adjustments.Count > 5 ? Convert.ToSingle(Shape.placement.Adjustments[5]) : -46667f) / 100000f * Shape.ContentWidth();
			lineY1 = (Shape.placement.Adjustments.Count > 4 ? Convert.ToSingle(Shape.placement.Adjustments[4]) : 112500f) / 100000f * Shape.ContentHeight();
			lineX3 = (Shape.placement.Adjustments.Count > 1 ? Convert.ToSingle(Shape.placement.Adjustments[1]) : -8333f) / 100000f * Shape.ContentWidth();
			lineY3 = Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000f * Shape.ContentHeight();
			lineX2 = (Shape.placement.Adjustments.Count > 3 ? Convert.ToSingle(Shape.placement.Adjustments[3]) : -16667f) / 100000f * Shape.ContentWidth();
			lineY2 = (Shape.placement.Adjustments.Count > 2 ? Convert.ToSingle(Shape.placement.Adjustments[2]) : 18750f) / 100000f * Shape.ContentHeight();
		}
		else
		{
			lineX1 = -0.46667f * Shape.ContentWidth();
			lineY1 = 1.125f * Shape.ContentHeight();
			lineX3 = -0.08333f * Shape.ContentWidth();
			lineY3 = 0.1875f * Shape.ContentHeight();
			lineX2 = -0.16667f * Shape.ContentWidth();
			lineY2 = 0.1875f * Shape.ContentHeight();
		}
		// Worked case with defaults, with content and bounds both 200 by 100: X1 = −93.3, X3 =
		// −16.7, X2 = −33.3, Y1 = 112.5 and Y2 = Y3 = 18.75. So shiftX becomes 93.3, which brings
		// the leftmost point to the box edge, overflowX stays 0, overflowY is 12.5 and shiftY
		// stays 0.
		float minX = Math.Min(lineX2, Math.Min(lineX1, lineX3));
		float maxX = Math.Max(lineX2, Math.Max(lineX1, lineX3));
		float minY = Math.Min(lineY2, Math.Min(lineY1, lineY3));
		float maxY = Math.Max(lineY2, Math.Max(lineY1, lineY3));
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			shiftX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			shiftY = -minY;
		}
		// When IsFrozen is set, the X values are mirrored within the width and the horizontal
		// shift is replaced by the right-hand overflow measured before mirroring; IsHidden does
		// the same for Y.
		if (Shape.IsFrozen())
		{
			lineX1 = width - lineX1;
			lineX3 = width - lineX3;
			lineX2 = width - lineX2;
			shiftX = overflowX;
		}
		if (Shape.IsHidden())
		{
			lineY1 = height - lineY1;
			lineY3 = height - lineY3;
			lineY2 = height - lineY2;
			shiftY = overflowY;
		}
		// The rectangle keeps its size and moves by the same shift as the line points, so the two
		// stay aligned.
		RectangleF rectangleF = new RectangleF(x + shiftX, y + shiftY, width, height);
		graphicsPath.AddRectangle(rectangleF);
		graphicsPath.AddLine(x + lineX1 + shiftX, y + lineY1 + shiftY, x + lineX2 + shiftX, y + lineY2 + shiftY);
		// StartFigure makes the second segment its own figure instead of a continuation of the
		// first.
		graphicsPath.StartFigure();
		graphicsPath.AddLine(x + lineX2 + shiftX, y + lineY2 + shiftY, x + lineX3 + shiftX, y + lineY3 + shiftY);
		return graphicsPath;
	}

	/// <summary>
	/// Recomputes the line points and shifts from the same adjustments, using OffsetX, OffsetY and
	/// the content size. It does not mirror the points, because only the shift chosen for IsFrozen
	/// or IsHidden matters for placing the text.
	/// </summary>
	internal override void RenderContent()
	{
		float left = Shape.OffsetX();
		float top = Shape.OffsetY();
		float width = Shape.ContentWidth();
		float height = Shape.ContentHeight();
		float lineX1 = 0f;
		float lineY1 = 0f;
		float lineX3 = 0f;
		float lineY3 = 0f;
		float lineX2 = 0f;
		float lineY2 = 0f;
		if (Shape.placement != null && Shape.placement.Adjustments.Count > 0)
		{
			lineX1 = (Shape.placement.Adjustments.Count > 5 ? Convert.ToSingle(Shape.placement.Adjustments[5]) : -46667f) / 100000f * Shape.ContentWidth();
			lineY1 = (Shape.placement.Adjustments.Count > 4 ? Convert.ToSingle(Shape.placement.Adjustments[4]) : 112500f) / 100000f * Shape.ContentHeight();
			lineX3 = (Shape.placement.Adjustments.Count > 1 ? Convert.ToSingle(Shape.placement.Adjustments[1]) : -8333f) / 100000f * Shape.ContentWidth();
			lineY3 = Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000f * Shape.ContentHeight();
			lineX2 = (Shape.placement.Adjustments.Count > 3 ? Convert.ToSingle(Shape.placement.Adjustments[3]) : -16667f) / 100000f * Shape.ContentWidth();
			lineY2 = (Shape.placement.Adjustments.Count > 2 ? Convert.ToSingle(Shape.placement.Adjustments[2]) : 18750f) / 100000f * Shape.ContentHeight();
		}
		else
		{
			lineX1 = -0.46667f * Shape.ContentWidth();
			lineY1 = 1.125f * Shape.ContentHeight();
			lineX3 = -0.08333f * Shape.ContentWidth();
			lineY3 = 0.1875f * Shape.ContentHeight();
			lineX2 = -0.16667f * Shape.ContentWidth();
			lineY2 = 0.1875f * Shape.ContentHeight();
		}
		float minX = Math.Min(lineX2, Math.Min(lineX1, lineX3));
		float maxX = Math.Max(lineX2, Math.Max(lineX1, lineX3));
		float minY = Math.Min(lineY2, Math.Min(lineY1, lineY3));
		float maxY = Math.Max(lineY2, Math.Max(lineY1, lineY3));
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			shiftX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			shiftY = -minY;
		}
		if (Shape.IsFrozen())
		{
			shiftX = overflowX;
		}
		if (Shape.IsHidden())
		{
			shiftY = overflowY;
		}
		RectangleF textBounds = new RectangleF(left + shiftX, top + shiftY, width, height);
		// Shrinking the rectangle by half the outline width on each side keeps the text inside the
		// stroke.
		if (!Shape.PaddingCalc().IsEmpty())
		{
			textBounds.Inflate(-(Shape.PaddingCalc().LineWidth() / 2f), -(Shape.PaddingCalc().LineWidth() / 2f));
		}
		float fontOffset = GeometryHelper3.GetTextOffset(Shape.Font());
		// Vertical alignments move the text rectangle right by the font offset and horizontal ones
		// narrow it by the same amount; other alignments leave it unchanged.
		if (Shape.Alignment() == ShapeKind2.Vertical || Shape.Alignment() == ShapeKind2.VerticalStacked)
		{
			textBounds.X += fontOffset;
		}
		else if (Shape.Alignment() == ShapeKind2.Horizontal || Shape.Alignment() == ShapeKind2.HorizontalStacked)
		{
			textBounds.Width -= fontOffset;
		}
		GeometryHelper3.DrawText(Target, Shape, textBounds, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
	}
}
