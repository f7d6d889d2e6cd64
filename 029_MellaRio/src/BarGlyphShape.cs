/*
 * Builds the outline of two equal horizontal bars separated by a gap, spanning 13.5% to 86.5% of
 * the width and centred vertically in the bounds. Bar thickness and gap come from the first two
 * adjustment values as fractions of 100000 of the smaller side, with fixed fractions when there
 * are none. Zero or negative thickness with a non-zero gap gives two open lines instead, and zero
 * thickness with a zero gap gives one line.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BarGlyphShape : ShapeBase
{
	internal BarGlyphShape(Canvas context, float x, float y, ShapeStyle style) : base(context, x, y, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[8];
		float barHeight;
		float gap;
		// Both values scale by the smaller side. For 200×100 bounds, size is 100, so the defaults
		// give bars 24.562 thick and a gap of 11.76.
		float size = Math.Min(bounds.Width, bounds.Height);
		if (ShapeContext.Adjustments == null || ShapeContext.Adjustments.Values.Count <= 0)
		{
			barHeight = size * 0.24562f;
			gap = size * 0.1176f;
		}
		else
		{
			barHeight = size * Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 100000f;
			// With only one adjustment value, the gap falls back to 11760, which is the same
			// 0.1176 fraction the default branch uses.
			gap = size * (ShapeContext.Adjustments.Values.Count > 1 ? Convert.ToSingle(ShapeContext.Adjustments.Values[1]) : 11760f) / 100000f;
		}
		float left = 0.135f * bounds.Width + OffsetX;
		float right = 0.865f * bounds.Width + OffsetX;
		if (barHeight <= 0f && gap != 0f)
		{
			float lineTop = (bounds.Height - gap) / 2f;
			points[0] = new PointF(left, lineTop + OffsetY);
			points[1] = new PointF(right, lineTop + OffsetY);
			points[2] = new PointF(left, lineTop + gap + OffsetY);
			points[3] = new PointF(right, lineTop + gap + OffsetY);
			graphicsPath.AddLine(points[0], points[1]);
			// StartFigure keeps the two lines as separate open figures, so they are not joined
			// into one stroke.
			graphicsPath.StartFigure();
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.StartFigure();
			return graphicsPath;
		}
		if (barHeight == 0f && gap == 0f)
		{
			points[0] = new PointF(left, bounds.Height / 2f + OffsetY);
			points[1] = new PointF(right, bounds.Height / 2f + OffsetY);
			graphicsPath.AddLine(points[0], points[1]);
			// Tracing the line there and back gives CloseFigure a closed but zero-area figure.
			graphicsPath.AddLine(points[1], points[0]);
			graphicsPath.CloseFigure();
		}
		else
		{
			// The top margin centres the pair. With the 200×100 defaults, top is (100 − 49.124 −
			// 11.76) / 2 = 19.558, and x runs from 27 to 173 plus OffsetX.
			float top = (bounds.Height - 2f * barHeight - gap) / 2f;
			points[0] = new PointF(left, top + OffsetY);
			points[1] = new PointF(right, top + OffsetY);
			points[2] = new PointF(right, top + barHeight + OffsetY);
			points[3] = new PointF(left, top + barHeight + OffsetY);
			points[4] = new PointF(left, top + barHeight + gap + OffsetY);
			points[5] = new PointF(right, top + barHeight + gap + OffsetY);
			points[6] = new PointF(right, top + barHeight + gap + barHeight + OffsetY);
			points[7] = new PointF(left, top + barHeight + gap + barHeight + OffsetY);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.AddLine(points[3], points[0]);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(points[4], points[5]);
			graphicsPath.AddLine(points[5], points[6]);
			graphicsPath.AddLine(points[6], points[7]);
			graphicsPath.AddLine(points[7], points[4]);
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}
}
