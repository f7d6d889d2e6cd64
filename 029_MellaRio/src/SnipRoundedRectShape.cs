/*
 * Builds the outline of a rectangle with one corner replaced by a quarter arc. The radius comes
 * from the first geometry adjustment, read in 1/100000 of the shorter side, or defaults to 16
 * percent of it. The context's Variant picks the corner, and a non-positive radius gives a plain
 * rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SnipRoundedRectShape : ShapeBase
{
	internal SnipRoundedRectShape(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float radius = 0f;
		float diameter = 0f;
		GraphicsPath result = new GraphicsPath();
		if (ShapeContext.Geometry == null)
		{
			radius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
		}
		else if (ShapeContext.Geometry.Adjustments.Count <= 0)
		{
			radius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
		}
		else
		{
			// Example: bounds of 200 by 100 with adjustment 25000 give 100 * 25000 / 100000 = 25.
			radius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeContext.Geometry.Adjustments[0]) / 100000f;
		}
		if (radius <= 0f)
		{
			result.AddRectangle(bounds);
			result.CloseFigure();
			return result;
		}
		diameter = radius * 2f;
		SizeF size = new SizeF(diameter, diameter);
		// Bounding box of the arc's ellipse, placed at the top-left corner; each case moves it to
		// the corner it rounds.
		RectangleF rectangleF = new RectangleF(bounds.Location, size);
		PointF[] points = new PointF[5];
		// GraphicsPath joins each added segment to the end of the previous one, and CloseFigure
		// draws the last side back to the start, so each case adds only the arc and the lines
		// those joins don't cover. Variants 1 to 4 round the top-right, bottom-right, bottom-left
		// and top-left corners, and any other value leaves the path empty.
		switch (ShapeContext.Variant)
		{
		case 1:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right - radius, bounds.Y);
			points[2] = new PointF(bounds.Right, radius + bounds.Y);
			points[3] = new PointF(bounds.Right, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom);
			rectangleF.X = bounds.Right - diameter;
			result.AddArc(rectangleF, 270f, 90f);
			result.AddLine(points[3], points[4]);
			result.AddLine(points[4], points[0]);
			break;
		case 2:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom - radius);
			points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom);
			result.AddLine(points[0], points[1]);
			rectangleF.X = bounds.Right - diameter;
			rectangleF.Y = bounds.Bottom - diameter;
			result.AddArc(rectangleF, 0f, 90f);
			result.AddLine(points[4], points[0]);
			break;
		case 3:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom);
			points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom - radius);
			result.AddLine(points[0], points[1]);
			result.AddLine(points[1], points[2]);
			rectangleF.X = bounds.Right - diameter;
			rectangleF.Y = bounds.Bottom - diameter;
			rectangleF.X = bounds.Left;
			result.AddArc(rectangleF, 90f, 90f);
			break;
		case 4:
			points[0] = new PointF(radius + bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom);
			points[3] = new PointF(bounds.X, bounds.Bottom);
			points[4] = new PointF(bounds.X, radius + bounds.Y);
			result.AddArc(rectangleF, 180f, 90f);
			result.AddLine(points[1], points[2]);
			result.AddLine(points[2], points[3]);
			break;
		}
		result.CloseFigure();
		return result;
	}
}
