/*
 * Builds the outline of two horizontal bars stacked one above the other, centred vertically and
 * spanning 13.5% to 86.5% of the rectangle's width. The bars are positioned from StartX/StartY
 * rather than from rect's own X and Y. Bar thickness and the gap between the bars are fractions of
 * the shorter side, read from up to two adjustments on a 100000 scale, with defaults 24562 and
 * 11760. Depending on those two values the path holds two rectangles, one collapsed line or two
 * open strokes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DoubleBarShape : ShapeRenderer3
{
	internal DoubleBarShape(Canvas pattern, float imageWidth, float imageHeight, LayoutItem shapeProperty) 
		: base(pattern, imageWidth, imageHeight, shapeProperty)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[8];
		float pt = 0;
		float pt1 = 0;

		if (Shape.placement == null)
		{
			// For a 200 x 100 rect the defaults give pt = 24.562 (bar thickness) and pt1 = 11.76
			// (gap).
			pt = Math.Min(rect.Width, rect.Height) * 0.24562f;
			pt1 = Math.Min(rect.Width, rect.Height) * 0.1176f;
		}
		else
		{
			if (Shape.placement.Adjustments.Count > 0)
			{
				pt = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000;
				pt1 = Math.Min(rect.Width, rect.Height) * (Shape.placement.Adjustments.Count > 1 ? Convert.ToSingle(Shape.placement.Adjustments[1]) : 11760f) / 100000;
			}
			else
			{
				pt = Math.Min(rect.Width, rect.Height) * 0.24562f;
				pt1 = Math.Min(rect.Width, rect.Height) * 0.1176f;
			}
		}

		// Only a zero gap or a positive thickness enters here, so the inner pt == 0 case is
		// reached only when both values are zero.
		if (pt1 == 0 || pt > 0)
		{
			if (pt != 0)
			{
				// Starting at (H - 2pt - pt1)/2 centres the block of bar, gap and bar; for 200 x
				// 100 with defaults the bars cover y 19.558 to 44.12 and 55.88 to 80.442 and x 27
				// to 173, offset by StartX/StartY.
				points[0] = new PointF(0.135f * rect.Width + StartX, (rect.Height - 2 * pt - pt1) / 2 + StartY);
				points[1] = new PointF(0.865f * rect.Width + StartX, (rect.Height - 2 * pt - pt1) / 2 + StartY);
				points[2] = new PointF(0.865f * rect.Width + StartX, (rect.Height - 2 * pt - pt1) / 2 + pt + StartY);
				points[3] = new PointF(0.135f * rect.Width + StartX, (rect.Height - 2 * pt - pt1) / 2 + pt + StartY);

				points[4] = new PointF(0.135f * rect.Width + StartX, (rect.Height - 2 * pt - pt1) / 2 + pt + pt1 + StartY);
				points[5] = new PointF(0.865f * rect.Width + StartX, (rect.Height - 2 * pt - pt1) / 2 + pt + pt1 + StartY);
				points[6] = new PointF(0.865f * rect.Width + StartX, (rect.Height - 2 * pt - pt1) / 2 + pt + pt1 + pt + StartY);
				points[7] = new PointF(0.135f * rect.Width + StartX, (rect.Height - 2 * pt - pt1) / 2 + pt + pt1 + pt + StartY);

				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[3]);
				path.AddLine(points[3], points[0]);
				// StartFigure keeps the bars as separate figures; the first one is left unclosed,
				// but its last line returns to points[0].
				path.StartFigure();
				path.AddLine(points[4], points[5]);
				path.AddLine(points[5], points[6]);
				path.AddLine(points[6], points[7]);
				path.AddLine(points[7], points[4]);
				path.CloseFigure();
			}
			else
			{
				points[0] = new PointF(0.135f * rect.Width + StartX, rect.Height / 2 + StartY);
				points[1] = new PointF(0.865f * rect.Width + StartX, rect.Height / 2 + StartY);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[0]);
				path.CloseFigure();
			}
		}
		else
		{
			// Reached with a non-positive thickness and a non-zero gap: two open strokes pt1
			// apart, centred on mid-height, with points 4 to 7 unused.
			points[0] = new PointF(0.135f * rect.Width + StartX, (rect.Height - pt1) / 2 + StartY);
			points[1] = new PointF(0.865f * rect.Width + StartX, (rect.Height - pt1) / 2 + StartY);
			points[2] = new PointF(0.135f * rect.Width + StartX, (rect.Height - pt1) / 2 + pt1 + StartY);
			points[3] = new PointF(0.865f * rect.Width + StartX, (rect.Height - pt1) / 2 + pt1 + StartY);

			path.AddLine(points[0], points[1]);
			path.StartFigure();
			path.AddLine(points[2], points[3]);
			path.StartFigure();
		}
		return path;
	}
}
