/*
 * Builds an arrow made of a rectangular stem and a triangular head spanning the full width. Stem
 * width is a fraction of the width, and the stem's length is derived from the height with an
 * aspect-ratio correction. Two degenerate cases with no stem width return early as a T of three
 * lines or as a bare triangle. Otherwise Shape.aora picks a head at the bottom (1 or 4) or a head
 * at the top (2 or 3), and seven points are joined into a closed figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

    internal class StepShape : ShapeRenderer7
	{
		internal StepShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
		{
		}
		internal override GraphicsPath CreateBasePath(RectangleF bounds)
		{
			float stemWidth = 1f;
			float stemLength = 1f;
			if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
			{
				// Adjustment values are parts per 100000, so 50000 gives half the width.
				stemWidth = bounds.Width * System.Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
				float ratio = 1f;
				// When the shape is taller than wide, ratio stretches the head length so it stays
				// proportional to the width instead of the height.
				if (bounds.Height > bounds.Width)
				{
					ratio = bounds.Height / bounds.Width;
				}
				// The head length is height - stemLength. For example, width 100, height 200 and
				// the default 50000: ratio = 2, stemLength = 200 * (1 - 0.25) = 150, so the head
				// is 50 tall, half the width.
				stemLength = bounds.Height * (1f - (Shape.aorn.ktl.Count > 1 ? System.Convert.ToSingle(Shape.aorn.ktl[1]) : 50000f) / (100000f * ratio));
			}
			else
			{
				stemWidth = bounds.Width * 0.5f;
				float ratio = 1f;
				if (bounds.Height > bounds.Width)
				{
					ratio = bounds.Height / bounds.Width;
				}
				stemLength = bounds.Height * (1f - 50000f / (100000f * ratio));
			}
			PointF[] points = new PointF[7];
			GraphicsPath graphicsPath = new GraphicsPath();
			// With no stem width, only the two cases below return early; any other stem length
			// falls through to the normal seven-point arrow.
			if (stemWidth <= 0f)
			{
				// This exact float match happens when the second adjustment is 0: the top edge is
				// split at its middle, with a vertical line from there down to the bottom.
				if (stemLength == bounds.Height)
				{
					points[0] = new PointF(bounds.X, bounds.Y);
					points[1] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
					points[2] = new PointF(bounds.Width + bounds.X, bounds.Y);
					points[3] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
					graphicsPath.AddLine(points[1], points[3]);
					return graphicsPath;
				}
				// With no stem left, the head fills the bounds as a triangle whose apex is at the
				// top centre, drawn back to its start.
				if (stemLength <= 0f)
				{
					points[0] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
					points[1] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
					points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
					graphicsPath.AddLine(points[2], points[0]);
					return graphicsPath;
				}
			}
			// Any aora value other than 1 to 4 leaves every point at the origin (0, 0).
			switch (Shape.aora)
			{
			// Head at the bottom: the points trace the stem's top, down its right side, out to the
			// right edge, to the tip at bottom centre, then across to the left edge and back in.
			case 1:
			{
				points[0] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Y);
				points[1] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Y);
				points[2] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, stemLength + bounds.Y);
				points[3] = new PointF(bounds.Width + bounds.X, stemLength + bounds.Y);
				points[4] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
				points[5] = new PointF(bounds.X, stemLength + bounds.Y);
				points[6] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, stemLength + bounds.Y);
				break;
			}
			// Head at the top: the head base lies at Height - stemLength, and the stem runs from
			// there down to the bottom edge.
			case 2:
			{
				points[0] = new PointF(bounds.X, bounds.Height - stemLength + bounds.Y);
				points[1] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Height - stemLength + bounds.Y);
				points[3] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Height - stemLength + bounds.Y);
				points[4] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Height + bounds.Y);
				points[5] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Height - stemLength + bounds.Y);
				break;
			}
			case 3:
			{
				points[0] = new PointF(bounds.X, bounds.Height - stemLength + bounds.Y);
				points[1] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Height - stemLength + bounds.Y);
				points[3] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Height - stemLength + bounds.Y);
				points[4] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Height + bounds.Y);
				points[5] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Height - stemLength + bounds.Y);
				break;
			}
			case 4:
			{
				points[0] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Y);
				points[1] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Y);
				points[2] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, stemLength + bounds.Y);
				points[3] = new PointF(bounds.Width + bounds.X, stemLength + bounds.Y);
				points[4] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
				points[5] = new PointF(bounds.X, stemLength + bounds.Y);
				points[6] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, stemLength + bounds.Y);
				break;
			}
			}
			// The seven segments trace the outline in point order, and the last one returns to the
			// first point before the figure is closed.
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.AddLine(points[3], points[4]);
			graphicsPath.AddLine(points[4], points[5]);
			graphicsPath.AddLine(points[5], points[6]);
			graphicsPath.AddLine(points[6], points[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
