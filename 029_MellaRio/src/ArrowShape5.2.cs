/*
 * Builds a parallelogram outline whose top and bottom edges are shifted against each other by an
 * adjustable offset, and draws the element's text inside trimmed bounds. The offset comes from the
 * first adjustment value, read as a share of 21600 of the width, or else from a fixed default
 * fraction. A zero or negative offset falls back to a plain rectangle. RenderShape narrows the
 * text box for stroke width and alignment, moves it by the Selection offsets, and hands drawing to
 * ChartPainter3.DrawAxisLabel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape5 : ElementRenderer
{
	internal ArrowShape5(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float offset;
		if (element.arum.aedg.Count > 0)
		{
			// For example, a width of 200 and an adjustment of 5400 give 200 * 5400 / 21600 = 50.
			offset = rect.Width * Convert.ToSingle(((ShapeProperty)element.arum.aedg[0]).vpu()) / 21600f;
		}
		else
		{
			offset = rect.Width * 0.25444445f;
		}
		// An adjustment of 0 gives an offset of 0, so the shape becomes the full rectangle.
		if (offset <= 0f)
		{
			graphicsPath.AddRectangle(rect);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		PointF[] points = new PointF[4];
		// Cases 1 and 3 place the offset on the top-left and bottom-right corners, and cases 2 and
		// 4 place it on the other pair. Any other value leaves all four points at (0,0).
		switch (element.arua)
		{
		case 1:
		case 3:
			// Only the size of rect is used here; the corners are placed from initialX and
			// initialY.
			points[0] = new PointF(offset + initialX, initialY);
			points[1] = new PointF(rect.Width + initialX, initialY);
			points[2] = new PointF(rect.Width - offset + initialX, rect.Height + initialY);
			points[3] = new PointF(initialX, rect.Height + initialY);
			break;
		case 2:
		case 4:
			points[0] = new PointF(initialX, initialY);
			points[1] = new PointF(rect.Width - offset + initialX, initialY);
			points[2] = new PointF(rect.Width + initialX, rect.Height + initialY);
			points[3] = new PointF(offset + initialX, rect.Height + initialY);
			break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void RenderShape()
	{
		canvas.__n4e07408562bedb8b60ce05c1();
		RectangleF bounds = element.Bounds();
		if (!element.Spacing().avfu())
		{
			// Both sides shrink by half of avgb, so avgb = 4 trims 2 from each edge and 4 from the
			// width.
			bounds.Inflate(-(element.Spacing().avgb() / 2f), -(element.Spacing().avgb() / 2f));
		}
		// This is a fresh, uninflated copy, so the quarter width comes from the full width: 200
		// gives 50.
		RectangleF shapeBounds = element.Bounds();
		float quarterWidth = shapeBounds.Width / 4f;
		float fontScale = ChartPainter3.GetFontScale(element.Font());
		// Alignments 7 and 9 shift the text start right and shorten the box by as much, while
		// alignments 0 and 8 shorten the box from the right only.
		if (element.Alignment() == (ShapeKind2)7 || element.Alignment() == (ShapeKind2)9)
		{
			bounds.X += fontScale + quarterWidth;
			bounds.Width -= fontScale + quarterWidth;
		}
		else if ((int)element.Alignment() == 0 || element.Alignment() == (ShapeKind2)8)
		{
			bounds.Width -= fontScale + quarterWidth;
		}
		// The Selection offsets are applied after the alignment trimming, so they move the box
		// without changing its size.
		bounds.X += (float)element.Selection().abwu();
		bounds.Y += (float)element.Selection().abww();
		ChartPainter3.DrawAxisLabel(canvas, element, bounds, element.Text(), element.Weight(), element.Font(), element.Color(), element.Alignment(), element.Anchor());
	}
}
