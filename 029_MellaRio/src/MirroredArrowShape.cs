/*
 * Draws a filled rectangle, a three-segment polyline through four computed points and a
 * full-height vertical line, then draws the shape's text inside. The constructor first multiplies
 * a flip onto Target's transform, chosen by Shape.aoop. The draw override derives the four points
 * from Shape.placement.kqt or from defaults, offsets everything so no point lands left of or above
 * the content origin, mirrors the points when IsFrozen or IsHidden is true, and fills and strokes
 * before calling RenderContent. RenderContent repeats the same point and shift arithmetic so the
 * text rectangle lines up with the filled rectangle.
 */
using System;

internal class MirroredArrowShape : ShapeRenderer3
{
	internal MirroredArrowShape(Canvas context, float x, float y, LayoutItem item) : base(context, x, y, item)
	{
		// Each flip maps into the draw bounds, so case 3 sends (x, y) to (W − x, H − y). Case 1
		// and any other value leave Target unchanged.
		switch (Shape.aoop)
		{
		case 3:
			System.Drawing.Drawing2D.Matrix bothFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(bothFlip);
			bothFlip.Dispose();
			break;
		case 2:
			System.Drawing.Drawing2D.Matrix verticalFlip = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(verticalFlip);
			verticalFlip.Dispose();
			break;
		case 4:
			System.Drawing.Drawing2D.Matrix horizontalFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
			Target.MultiplyTransform(horizontalFlip);
			horizontalFlip.Dispose();
			break;
		case 1:
			break;
		}
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float offsetX = Shape.OffsetX();
		float offsetY = Shape.OffsetY();
		float width = Shape.ContentWidth();
		float height = Shape.ContentHeight();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		// The defaults are fractions of the content size. For width 120 and height 80 they give
		// (−10, 15), (−20, 15), (−20, 80) and (−10, 90.37).
		if (Shape.placement == null || Shape.placement.kqt.Count <= 0)
		{
			x1 = -0.08333f * Shape.ContentWidth();
			y1 = 0.1875f * Shape.ContentHeight();
			x2 = -0.16667f * Shape.ContentWidth();
			y2 = 0.1875f * Shape.ContentHeight();
			x3 = -0.16667f * Shape.ContentWidth();
			y3 = 1f * Shape.ContentHeight();
			x4 = -0.08333f * Shape.ContentWidth();
			y4 = 1.12963f * Shape.ContentHeight();
		}
		else
		{
			// kqt holds values in 1/100000 of the content size, with y at even indexes and x at
			// odd ones. A missing entry falls back to the matching default. kqt[0] has no fallback
			// because this branch needs Count > 0.
			x1 = (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : -8333f) / 100000f * Shape.ContentWidth();
			y1 = Convert.ToSingle(Shape.placement.kqt[0]) / 100000f * Shape.ContentHeight();
			x2 = (Shape.placement.kqt.Count > 3 ? Convert.ToSingle(Shape.placement.kqt[3]) : -16667f) / 100000f * Shape.ContentWidth();
			y2 = (Shape.placement.kqt.Count > 2 ? Convert.ToSingle(Shape.placement.kqt[2]) : 18750f) / 100000f * Shape.ContentHeight();
			x3 = (Shape.placement.kqt.Count > 5 ? Convert.ToSingle(Shape.placement.kqt[5]) : -16667f) / 100000f * Shape.ContentWidth();
			y3 = (Shape.placement.kqt.Count > 4 ? Convert.ToSingle(Shape.placement.kqt[4]) : 100000f) / 100000f * Shape.ContentHeight();
			x4 = (Shape.placement.kqt.Count > 7 ? Convert.ToSingle(Shape.placement.kqt[7]) : -8333f) / 100000f * Shape.ContentWidth();
			y4 = (Shape.placement.kqt.Count > 6 ? Convert.ToSingle(Shape.placement.kqt[6]) : 112963f) / 100000f * Shape.ContentHeight();
		}
		// minX and maxX take the extremes over all four points; the inverted test on the next line
		// still picks x3 when x3 ≤ minX.
		float minX = ((x1 > x2) ? x2 : x1);
		minX = ((!(x3 > minX)) ? x3 : minX);
		minX = ((x4 > minX) ? minX : x4);
		float maxX = ((x1 < x2) ? x2 : x1);
		maxX = ((x3 < maxX) ? maxX : x3);
		maxX = ((x4 < maxX) ? maxX : x4);
		float shiftX = 0f;
		// A negative minimum pushes the rectangle and lines right by its size. With the defaults
		// above, minX = −20 gives shiftX = 20, so the leftmost point lands at offsetX.
		if (minX < 0f)
		{
			shiftX = 0f - minX;
		}
		float mirroredShiftX = 0f;
		// This is only used after a horizontal mirror. Mirroring maps maxX to width − maxX, which
		// is negative exactly when maxX > width.
		if (maxX > width)
		{
			mirroredShiftX = maxX - width;
		}
		float minY = ((y1 > y2) ? y2 : y1);
		minY = ((y3 > minY) ? minY : y3);
		minY = ((y4 > minY) ? minY : y4);
		float maxY = ((y1 < y2) ? y2 : y1);
		maxY = ((y3 < maxY) ? maxY : y3);
		maxY = ((y4 < maxY) ? maxY : y4);
		float shiftY = 0f;
		if (minY < 0f)
		{
			shiftY = 0f - minY;
		}
		float mirroredShiftY = 0f;
		if (maxY > height)
		{
			mirroredShiftY = maxY - height;
		}
		// Mirrors each x about the content width, so −10 becomes 130 for width 120. The shift is
		// then replaced because the mirrored points no longer reach left of zero.
		if (Shape.IsFrozen())
		{
			x1 = 0f - x1 + width;
			x2 = 0f - x2 + width;
			x3 = 0f - x3 + width;
			x4 = 0f - x4 + width;
			shiftX = mirroredShiftX;
		}
		// With the defaults, y4 = 90.37 mirrors to −10.37. mirroredShiftY = 90.37 − 80 = 10.37
		// moves that point back to offsetY.
		if (Shape.IsHidden())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			y3 = 0f - y3 + height;
			y4 = 0f - y4 + height;
			shiftY = mirroredShiftY;
		}
		// The rectangle keeps the content size but takes the same shift as the lines, so fill and
		// lines keep their relative placement.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(offsetX + shiftX, offsetY + shiftY, width, height);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath2.AddRectangle(bounds);
		System.Drawing.Brush brush = GeometryHelper3.mxo(Shape.LayoutHandler(), graphicsPath2);
		System.Drawing.Pen pen = GeometryHelper3.mxo(Shape.PaddingCalc());
		// When LayoutHandler().abqf() is true the fill is skipped, but the lines are still drawn.
		if (!Shape.LayoutHandler().abqf())
		{
			graphicsPath.AddRectangle(bounds);
			Target.FillPath(brush, graphicsPath);
		}
		// These three segments connect point 1 to 2, 2 to 3 and 3 to 4 in order.
		Target.DrawLine(pen, offsetX + x1 + shiftX, offsetY + y1 + shiftY, offsetX + x2 + shiftX, offsetY + y2 + shiftY);
		Target.DrawLine(pen, offsetX + x2 + shiftX, offsetY + y2 + shiftY, offsetX + x3 + shiftX, offsetY + y3 + shiftY);
		Target.DrawLine(pen, offsetX + x3 + shiftX, offsetY + y3 + shiftY, offsetX + x4 + shiftX, offsetY + y4 + shiftY);
		// This line ignores y1..y4. It spans the whole shifted content height at x1.
		Target.DrawLine(pen, offsetX + x1 + shiftX, offsetY + shiftY, offsetX + x1 + shiftX, offsetY + height + shiftY);
		graphicsPath.Dispose();
		graphicsPath2.Dispose();
		// Texture and hatch brushes are left undisposed here; any other brush and the pen are
		// disposed once drawing ends.
		if (brush != null && !(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush))
		{
			brush.Dispose();
		}
		if (pen != null)
		{
			pen.Dispose();
		}
		// The text is drawn last, so it sits on top of the fill and lines.
		RenderContent();
	}

	/// <summary>
	/// Any change to the point defaults, the shifts or the mirroring must be made here and in the
	/// draw override alike, or the text drifts off the rectangle.
	/// </summary>
	internal override void RenderContent()
	{
		float offsetX = Shape.OffsetX();
		float offsetY = Shape.OffsetY();
		float width = Shape.ContentWidth();
		float height = Shape.ContentHeight();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		if (Shape.placement == null || Shape.placement.kqt.Count <= 0)
		{
			x1 = -0.08333f * Shape.ContentWidth();
			y1 = 0.1875f * Shape.ContentHeight();
			x2 = -0.16667f * Shape.ContentWidth();
			y2 = 0.1875f * Shape.ContentHeight();
			x3 = -0.16667f * Shape.ContentWidth();
			y3 = 1f * Shape.ContentHeight();
			x4 = -0.08333f * Shape.ContentWidth();
			y4 = 1.12963f * Shape.ContentHeight();
		}
		else
		{
			x1 = (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : -8333f) / 100000f * Shape.ContentWidth();
			y1 = Convert.ToSingle(Shape.placement.kqt[0]) / 100000f * Shape.ContentHeight();
			x2 = (Shape.placement.kqt.Count > 3 ? Convert.ToSingle(Shape.placement.kqt[3]) : -16667f) / 100000f * Shape.ContentWidth();
			y2 = (Shape.placement.kqt.Count > 2 ? Convert.ToSingle(Shape.placement.kqt[2]) : 18750f) / 100000f * Shape.ContentHeight();
			x3 = (Shape.placement.kqt.Count > 5 ? Convert.ToSingle(Shape.placement.kqt[5]) : -16667f) / 100000f * Shape.ContentWidth();
			y3 = (Shape.placement.kqt.Count > 4 ? Convert.ToSingle(Shape.placement.kqt[4]) : 100000f) / 100000f * Shape.ContentHeight();
			x4 = (Shape.placement.kqt.Count > 7 ? Convert.ToSingle(Shape.placement.kqt[7]) : -8333f) / 100000f * Shape.ContentWidth();
			y4 = (Shape.placement.kqt.Count > 6 ? Convert.ToSingle(Shape.placement.kqt[6]) : 112963f) / 100000f * Shape.ContentHeight();
		}
		float minX = ((x1 > x2) ? x2 : x1);
		minX = ((!(x3 > minX)) ? x3 : minX);
		minX = ((x4 > minX) ? minX : x4);
		float maxX = ((x1 < x2) ? x2 : x1);
		maxX = ((x3 < maxX) ? maxX : x3);
		maxX = ((x4 < maxX) ? maxX : x4);
		float shiftX = 0f;
		if (minX < 0f)
		{
			shiftX = 0f - minX;
		}
		float mirroredShiftX = 0f;
		if (maxX > width)
		{
			mirroredShiftX = maxX - width;
		}
		float minY = ((y1 > y2) ? y2 : y1);
		minY = ((y3 > minY) ? minY : y3);
		minY = ((y4 > minY) ? minY : y4);
		float maxY = ((y1 < y2) ? y2 : y1);
		maxY = ((y3 < maxY) ? maxY : y3);
		maxY = ((y4 < maxY) ? maxY : y4);
		float shiftY = 0f;
		if (minY < 0f)
		{
			shiftY = 0f - minY;
		}
		float mirroredShiftY = 0f;
		if (maxY > height)
		{
			mirroredShiftY = maxY - height;
		}
		if (Shape.IsFrozen())
		{
			x1 = 0f - x1 + width;
			x2 = 0f - x2 + width;
			x3 = 0f - x3 + width;
			x4 = 0f - x4 + width;
			shiftX = mirroredShiftX;
		}
		if (Shape.IsHidden())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			y3 = 0f - y3 + height;
			y4 = 0f - y4 + height;
			shiftY = mirroredShiftY;
		}
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(offsetX + shiftX, offsetY + shiftY, width, height);
		// When aiey() is false the rectangle shrinks by half of aiff() on each side. For aiff() =
		// 4 that is 2 per side, so the width drops by 4.
		if (!Shape.PaddingCalc().aiey())
		{
			rect.Inflate(-(Shape.PaddingCalc().aiff() / 2f), -(Shape.PaddingCalc().aiff() / 2f));
		}
		float textIndent = GeometryHelper3.mxo(Shape.Font());
		// For Item007 and Item009 the left edge moves right by the font-derived indent and the
		// width stays the same. For Item000 and Item008 only the width shrinks. Other alignments
		// keep the rectangle as is.
		if (Shape.Alignment() == ShapeKind2.Item007 || Shape.Alignment() == ShapeKind2.Item009)
		{
			rect.X += textIndent;
		}
		else if (Shape.Alignment() == ShapeKind2.Item000 || Shape.Alignment() == ShapeKind2.Item008)
		{
			rect.Width -= textIndent;
		}
		GeometryHelper3.mxo(Target, Shape, rect, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
	}
}
