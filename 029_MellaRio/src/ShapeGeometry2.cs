/*
 * Builds a seven-point arrow outline with a shaft and a pointed head, sized by the given bounds
 * and placed at the renderer's original left and top. Two adjustment values set the shaft
 * thickness and where the head begins. Flip picks whether the tip faces left or right, and two
 * degenerate cases return simple line figures instead of the full outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeGeometry2 : ShapeRenderer7
{
	internal ShapeGeometry2(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	/// <summary>
	/// Only the size of bounds is used; every point is offset by OriginalLeft and OriginalTop
	/// rather than bounds.X and bounds.Y.
	/// </summary>
	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		float shaftHeight;
		float headWidth;
		PointF[] points = new PointF[7];
		GraphicsPath path = new GraphicsPath();
		if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
		{
			// The shaft thickness is a fraction of the height in units of 100000. A height of 100
			// with a value of 50000 gives 50.
			shaftHeight = bounds.Height * Convert.ToSingle(this.Shape.Adjustments.Values[0]) / 100000f;
			float ratio = bounds.Width > bounds.Height ? bounds.Width / bounds.Height : 1f;
			// The head length, Width minus headWidth, works out to min(Width, Height) times the
			// value over 100000. For a 200×100 shape with a value of 50000, the ratio is 2,
			// headWidth is 200 × (1 − 50000/200000) = 150, and the head is 50 long. With zero
			// height and positive width, the ratio is infinite and headWidth becomes the full
			// width.
			headWidth = bounds.Width * (1f - (this.Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(this.Shape.Adjustments.Values[1]) : 50000f) / (100000f * ratio));
		}
		else
		{
			shaftHeight = bounds.Height * 0.5f;
			float ratio = bounds.Width < bounds.Height ? 1f : bounds.Width / bounds.Height;
			headWidth = bounds.Width * (1f - 50000f / (100000f * ratio));
		}
		float left = this.OriginalLeft;
		float top = this.OriginalTop;
		// With no shaft and a zero-length head, three open lines meet at the right-middle point
		// instead of forming a closed outline.
		if (shaftHeight <= 0f && headWidth == bounds.Width)
		{
			points[0] = new PointF(left, bounds.Height / 2f + top);
			points[1] = new PointF(bounds.Width + left, top);
			points[2] = new PointF(bounds.Width + left, bounds.Height / 2f + top);
			points[3] = new PointF(bounds.Width + left, bounds.Height + top);
			path.AddLine(points[0], points[2]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[2], points[3]);
			return path;
		}
		// With no shaft and headWidth at or below zero, the outline is a triangle from the left
		// corners to the right-middle tip.
		if (shaftHeight <= 0f && headWidth <= 0f)
		{
			points[0] = new PointF(left, top);
			points[1] = new PointF(bounds.Width + left, bounds.Height / 2f + top);
			points[2] = new PointF(left, bounds.Height + top);
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[2], points[0]);
			return path;
		}
		// Values 1 and 2 put the tip at the left middle with the head base at Width − headWidth.
		// Values 3 and 4 put the head base at headWidth and the tip at the right middle.
		switch (this.Shape.Flip)
		{
			case 1:
			case 2:
				points[0] = new PointF(left, bounds.Height / 2f + top);
				points[1] = new PointF(bounds.Width - headWidth + left, top);
				points[2] = new PointF(bounds.Width - headWidth + left, (bounds.Height - shaftHeight) / 2f + top);
				points[3] = new PointF(bounds.Width + left, (bounds.Height - shaftHeight) / 2f + top);
				points[4] = new PointF(bounds.Width + left, (bounds.Height - shaftHeight) / 2f + shaftHeight + top);
				points[5] = new PointF(bounds.Width - headWidth + left, bounds.Height - (bounds.Height - shaftHeight) / 2f + top);
				points[6] = new PointF(bounds.Width - headWidth + left, bounds.Height + top);
				break;
			case 3:
			case 4:
				points[0] = new PointF(left, (bounds.Height - shaftHeight) / 2f + top);
				points[1] = new PointF(headWidth + left, (bounds.Height - shaftHeight) / 2f + top);
				points[2] = new PointF(headWidth + left, top);
				points[3] = new PointF(bounds.Width + left, bounds.Height / 2f + top);
				points[4] = new PointF(headWidth + left, bounds.Height + top);
				points[5] = new PointF(headWidth + left, bounds.Height - (bounds.Height - shaftHeight) / 2f + top);
				points[6] = new PointF(left, bounds.Height - (bounds.Height - shaftHeight) / 2f + top);
				break;
		}
		// The seven points are joined in sequence and then back to the first, and CloseFigure
		// marks the figure closed for filling and stroking.
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[5]);
		path.AddLine(points[5], points[6]);
		path.AddLine(points[6], points[0]);
		path.CloseFigure();
		return path;
	}
}
