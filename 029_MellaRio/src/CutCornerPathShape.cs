/*
 * Builds the outline of a rectangle with one corner cut off by a straight diagonal, and places the
 * shape's label. CreateBasePath works out a cut length from the shorter side of the bounds, picks
 * the corner from Shape.aora, and returns a closed five-point path. DrawLabel passes a layout
 * rectangle and the shape's own values to CapRenderer.DrawRotatedText.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerPathShape : ShapeRenderer7
{
	internal CutCornerPathShape(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		float cut;
		// Scaling from the shorter side gives one cut length, which is used along both edges next
		// to the corner.
		float size = Math.Min(bounds.Width, bounds.Height);

		if (Shape.aorn == null || Shape.aorn.ktl.Count <= 0)
		{
			// Used when no value is given: bounds of 100 by 50 give a size of 50 and a cut of 8.
			cut = size * 0.16f;
		}
		else
		{
			// The first value is read in units of 1/100000 of the size, so 50000 on a size of 50
			// gives a cut of 25.
			cut = size * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
		}

		// A zero or negative cut leaves a plain rectangle.
		if (cut <= 0f)
		{
			path.AddRectangle(bounds);
			path.CloseFigure();
			return path;
		}

		PointF[] points = new PointF[5];
		// Values 1 to 4 cut the top-right, bottom-right, bottom-left and top-left corner in turn,
		// with the points listed clockwise.
		switch (Shape.aora)
		{
		case 1:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right - cut, bounds.Y);
			points[2] = new PointF(bounds.Right, cut + bounds.Y);
			points[3] = new PointF(bounds.Right, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom);
			break;
		case 2:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom - cut);
			points[3] = new PointF(bounds.Right - cut, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom);
			break;
		case 3:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom);
			points[3] = new PointF(cut + bounds.X, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom - cut);
			break;
		case 4:
			points[0] = new PointF(cut + bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom);
			points[3] = new PointF(bounds.X, bounds.Bottom);
			points[4] = new PointF(bounds.X, cut + bounds.Y);
			break;
		}

		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[0]);
		path.CloseFigure();
		return path;
	}

	internal override void DrawLabel()
	{
		// The text box is shifted 10 units right of OriginalLeft and sized from Shape.aosi().
		RectangleF layoutRectangle = new RectangleF(OriginalLeft + 10f, OriginalTop, Shape.aosi().Width, Shape.aosi().Height);
		CapRenderer.DrawRotatedText(Canvas, Shape, layoutRectangle, Shape.aosw(), Shape.aosr(), Shape.aosl(), Shape.aosm(), Shape.aosn(), Shape.aoso());
	}
}
