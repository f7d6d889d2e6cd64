/*
 * Builds a right triangle spanning the bounds with its right-angle corner cut off by a straight
 * edge. Shape.aora chooses that corner: 1 top-left, 2 bottom-left, 3 bottom-right, 4 top-right.
 * The cut size comes from the first adjustment value. Points are placed from OriginalLeft and
 * OriginalTop plus sizes from bounds, and bounds.X and bounds.Y are not read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

	internal class CutCornerShape : ShapeRenderer7
	{
		internal CutCornerShape(Canvas canvas, float left, float top, ShapeStyle5 style)
			: base(canvas, left, top, style)
		{
		}

		internal override GraphicsPath CreateBasePath(RectangleF bounds)
		{
			GraphicsPath path = new GraphicsPath();
			PointF[] corners = new PointF[4];
			float cutHeight = 0f;
			float cutWidth = 0f;
			if (Shape.aorn != null)
			{
				if (Shape.aorn.ktl.Count > 0)
				{
					// The adjustment is in hundred-thousandths of each side: with ktl[0] = 25000
					// and 200 × 100 bounds, cutWidth is 50 and cutHeight is 25.
					cutHeight = bounds.Height * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
					cutWidth = bounds.Width * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
				}
				else
				{
					// Without an adjustment value the cut defaults to half of each side.
					cutHeight = bounds.Height * 0.5f;
					cutWidth = bounds.Width * 0.5f;
				}
			}
			else
			{
				cutHeight = bounds.Height * 0.5f;
				cutWidth = bounds.Width * 0.5f;
			}
			// A zero or negative cut gives a plain triangle over the top-left, top-right and
			// bottom-left corners, whatever aora is.
			if (cutHeight <= 0f)
			{
				corners[0] = new PointF(OriginalLeft, OriginalTop);
				corners[1] = new PointF(bounds.Width + OriginalLeft, OriginalTop);
				corners[2] = new PointF(OriginalLeft, bounds.Height + OriginalTop);
				path.AddLine(corners[0], corners[1]);
				path.AddLine(corners[1], corners[2]);
				path.AddLine(corners[2], corners[0]);
				path.CloseFigure();
				return path;
			}
			switch (Shape.aora)
			{
			case 4:
				corners[0] = new PointF(OriginalLeft, OriginalTop);
				corners[1] = new PointF(bounds.Width - cutWidth + OriginalLeft, OriginalTop);
				corners[2] = new PointF(bounds.Width + OriginalLeft, cutHeight + OriginalTop);
				corners[3] = new PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
				break;
			case 3:
				corners[0] = new PointF(bounds.Width + OriginalLeft, OriginalTop);
				corners[1] = new PointF(bounds.Width + OriginalLeft, bounds.Height - cutHeight + OriginalTop);
				corners[2] = new PointF(bounds.Width - cutWidth + OriginalLeft, bounds.Height + OriginalTop);
				corners[3] = new PointF(OriginalLeft, bounds.Height + OriginalTop);
				break;
			case 2:
				corners[0] = new PointF(OriginalLeft, OriginalTop);
				corners[1] = new PointF(OriginalLeft + bounds.Width, OriginalTop + bounds.Height);
				corners[2] = new PointF(OriginalLeft + cutWidth, OriginalTop + bounds.Height);
				corners[3] = new PointF(OriginalLeft, OriginalTop + bounds.Height - cutHeight);
				break;
			case 1:
				corners[0] = new PointF(OriginalLeft, cutHeight + OriginalTop);
				corners[1] = new PointF(cutWidth + OriginalLeft, OriginalTop);
				corners[2] = new PointF(bounds.Width + OriginalLeft, OriginalTop);
				corners[3] = new PointF(OriginalLeft, bounds.Height + OriginalTop);
				break;
			}
			// Joins the four corners in array order into one closed four-sided figure.
			path.AddLine(corners[0], corners[1]);
			path.AddLine(corners[1], corners[2]);
			path.AddLine(corners[2], corners[3]);
			path.AddLine(corners[3], corners[0]);
			path.CloseFigure();
			return path;
		}
	}
