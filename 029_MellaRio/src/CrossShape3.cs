/*
 * Builds the outline of a four-way arrow cross as one closed 32-point polygon inside the given
 * bounds. Sizes come from the shape's adjustment list in 1/100000 units. The shaft and arrowheads
 * scale by the shorter side, and the central box scales by each side separately. Fixed defaults
 * apply when the list is absent or empty. The vertices run from the left arrow tip through the
 * top, right and bottom arrows, and AddPolygon closes the figure back to the start.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShape3 : ShapeRenderer7
{
	internal CrossShape3(Canvas canvas, float offsetX, float offsetY, ShapeStyle5 shape) : base(canvas, offsetX, offsetY, shape)
	{
	}

	internal override GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float shaftWidth = 0f;
		float headHalfWidth = 0f;
		float headLength = 0f;
		float crossHeight = 0f;
		float crossWidth = 0f;
		PointF[] points = new PointF[32];
		// Shaft and arrowhead sizes scale with the shorter side, so the arrows keep their
		// proportions on a wide or tall box; bounds of 200 by 100 give minSide 100, so the default
		// 18515 yields 18.515 for shaft width, head half-width and head length alike.
		float minSide = Math.Min(bounds.Width, bounds.Height);
		if (Shape.aorn != null)
		{
			if (Shape.aorn.ktl.Count > 0)
			{
				// Index 0 is read without a count check because this branch runs only when there
				// is at least one entry. shaftWidth is the full shaft thickness and is halved at
				// each vertex, whereas headHalfWidth is already measured from the centre line.
				shaftWidth = minSide * (Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f);
				headHalfWidth = minSide * (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : 18515f) / 100000f;
				headLength = minSide * (Shape.aorn.ktl.Count > 2 ? Convert.ToSingle(Shape.aorn.ktl[2]) : 18515f) / 100000f;
				// Index 3 sets both dimensions of the central box, each against its own side: with
				// 200 by 100 bounds and the default 48123, crossHeight is 48.123 and crossWidth is
				// 96.246, so the box is square only when the bounds are.
				crossHeight = bounds.Height * (Shape.aorn.ktl.Count > 3 ? Convert.ToSingle(Shape.aorn.ktl[3]) : 48123f) / 100000f;
				crossWidth = bounds.Width * (Shape.aorn.ktl.Count > 3 ? Convert.ToSingle(Shape.aorn.ktl[3]) : 48123f) / 100000f;
			}
			else
			{
				// These defaults match the null-list branch below; 0.18515 is the same ratio as
				// 18515/100000.
				shaftWidth = minSide * 0.18515f;
				headHalfWidth = minSide * 18515f / 100000f;
				headLength = minSide * 18515f / 100000f;
				crossHeight = bounds.Height * 48123f / 100000f;
				crossWidth = bounds.Width * 48123f / 100000f;
			}
		}
		else
		{
			shaftWidth = minSide * 0.18515f;
			headHalfWidth = minSide * 18515f / 100000f;
			headLength = minSide * 18515f / 100000f;
			crossHeight = bounds.Height * 48123f / 100000f;
			crossWidth = bounds.Width * 48123f / 100000f;
		}
		// This is the left arrow tip on the vertical centre; points 1 and 2 step in by headLength
		// to the upper barb of the head and then to the shaft edge.
		points[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
		points[1] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - headHalfWidth);
		points[2] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
		// (Width - crossWidth)/2 is the left edge of the centred box, 51.877 with the numbers
		// above; points 3 to 5 run out to that edge, up to the box's top corner and across to the
		// vertical shaft.
		points[3] = new PointF(bounds.X + (bounds.Width - crossWidth) / 2f, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
		points[4] = new PointF(bounds.X + (bounds.Width - crossWidth) / 2f, bounds.Y + (bounds.Height - crossHeight) / 2f);
		points[5] = new PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + (bounds.Height - crossHeight) / 2f);
		points[6] = new PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + headLength);
		points[7] = new PointF(bounds.X + (bounds.Width - 2f * headHalfWidth) / 2f, bounds.Y + headLength);
		// This is the top arrow tip; points 7 and 9 lie headHalfWidth either side of the centre,
		// and points 6 and 10 lie at the shaft edges.
		points[8] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
		points[9] = new PointF(bounds.X + bounds.Width / 2f + headHalfWidth, bounds.Y + headLength);
		points[10] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + headLength);
		points[11] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + (bounds.Height - crossHeight) / 2f);
		// Width - (Width - crossWidth)/2 is the right edge of the centred box, the mirror of the
		// left-edge term.
		points[12] = new PointF(bounds.X + (bounds.Width - (bounds.Width - crossWidth) / 2f), bounds.Y + (bounds.Height - crossHeight) / 2f);
		points[13] = new PointF(bounds.X + (bounds.Width - (bounds.Width - crossWidth) / 2f), bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
		points[14] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
		points[15] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - headHalfWidth);
		points[16] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		points[17] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + headHalfWidth);
		points[18] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
		points[19] = new PointF(bounds.X + (bounds.Width - (bounds.Width - crossWidth) / 2f), bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
		// Adding crossHeight to the box's top edge gives its bottom edge; from here the lower half
		// repeats the upper half mirrored.
		points[20] = new PointF(bounds.X + (bounds.Width - (bounds.Width - crossWidth) / 2f), bounds.Y + (bounds.Height - crossHeight) / 2f + crossHeight);
		points[21] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + (bounds.Height - crossHeight) / 2f + crossHeight);
		points[22] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + bounds.Height - headLength);
		points[23] = new PointF(bounds.X + bounds.Width / 2f + headHalfWidth, bounds.Y + bounds.Height - headLength);
		points[24] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
		points[25] = new PointF(bounds.X + (bounds.Width - 2f * headHalfWidth) / 2f, bounds.Y + bounds.Height - headLength);
		points[26] = new PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + bounds.Height - headLength);
		points[27] = new PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + (bounds.Height - crossHeight) / 2f + crossHeight);
		points[28] = new PointF(bounds.X + (bounds.Width - crossWidth) / 2f, bounds.Y + (bounds.Height - crossHeight) / 2f + crossHeight);
		points[29] = new PointF(bounds.X + (bounds.Width - crossWidth) / 2f, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
		points[30] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
		points[31] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + headHalfWidth);
		// Every slot from 0 to 31 is filled above, so each array entry is a real vertex of the
		// outline.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
