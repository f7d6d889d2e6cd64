/*
 * Builds the closed GraphicsPath for a rectangle with some corners cut off diagonally, for use by
 * the ShapeRenderer3 base. The method picks cut sizes from the shape's placement data, or a
 * default when there is none. Shape.aoop chooses which diagonal pair of corners is cut. AddOutline
 * joins the chosen corner points into the path, and the path is closed before it is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerCutGeometry : ShapeRenderer3
{
	internal CornerCutGeometry(Canvas A_0, float A_1, float A_2, LayoutItem A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	/// <summary>
	/// Cut lengths scale with the shorter side of A_0, so the cuts stay in proportion to the shape.
	/// One cut length gives a six-point outline with two opposite corners cut, and two lengths give
	/// eight points with all four corners cut. When both lengths are zero, the result is the plain
	/// rectangle.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
	{
		// a and b stay zero unless set below, and the branches choose the outline from that. A
		// zero means that pair of corners is not cut.
		float a = 0f;
		float b = 0f;
		GraphicsPath path = new GraphicsPath();
		// One array holds the six points for two cut corners and the other holds eight points for
		// four.
		PointF[] polyBottom = new PointF[6];
		PointF[] polyHexagon = new PointF[8];

		if (Shape.placement == null)
		{
			// With no placement, the cut is 16% of the shorter side. For a 100×50 rectangle, b =
			// 50 × 0.16 = 8.
			b = Math.Min(A_0.Width, A_0.Height) * 0.16f;
			// Cases 1 and 3 cut the top-right and bottom-left corners, and cases 2 and 4 cut the
			// top-left and bottom-right.
			switch (Shape.aoop)
			{
				case 1:
				case 3:
					polyBottom[0] = new PointF(A_0.X, A_0.Y);
					polyBottom[1] = new PointF(A_0.Right - b, A_0.Y);
					polyBottom[2] = new PointF(A_0.Right, b + A_0.Y);
					polyBottom[3] = new PointF(A_0.Right, A_0.Bottom);
					polyBottom[4] = new PointF(b + A_0.X, A_0.Bottom);
					polyBottom[5] = new PointF(A_0.X, A_0.Bottom - b);
					break;
				case 2:
				case 4:
					polyBottom[0] = new PointF(b + A_0.X, A_0.Y);
					polyBottom[1] = new PointF(A_0.Right, A_0.Y);
					polyBottom[2] = new PointF(A_0.Right, A_0.Bottom - b);
					polyBottom[3] = new PointF(A_0.Right - b, A_0.Bottom);
					polyBottom[4] = new PointF(A_0.X, A_0.Bottom);
					polyBottom[5] = new PointF(A_0.X, b + A_0.Y);
					break;
			}
			AddOutline(path, polyBottom);
		}
		else
		{
			if (Shape.placement.kqt.Count > 0)
			{
				// The stored value is read as a fraction with a scale of 100000 and applied to the
				// shorter side. For a 100×50 rectangle with kqt[0] = 20000, a = 50 × 20000 /
				// 100000 = 10.
				a = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
				// A second value, when present, sets b the same way. With only one value, b stays
				// zero and only the a branch can run.
				if (Shape.placement.kqt.Count > 1)
					b = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(Shape.placement.kqt[1]) / 100000f;
			}

			// With only a set, the corner pairs are the opposite of the b-only layout. Cases 1 and
			// 3 cut the top-left and bottom-right, and cases 2 and 4 cut the top-right and
			// bottom-left.
			if (a != 0f && b == 0f)
			{
				switch (Shape.aoop)
				{
					case 1:
						polyBottom[0] = new PointF(a + A_0.X, A_0.Y);
						polyBottom[1] = new PointF(A_0.Right, A_0.Y);
						polyBottom[2] = new PointF(A_0.Right, A_0.Bottom - a);
						polyBottom[3] = new PointF(A_0.Right - a, A_0.Bottom);
						polyBottom[4] = new PointF(A_0.X, A_0.Bottom);
						polyBottom[5] = new PointF(A_0.X, a + A_0.Y);
						break;
					case 2:
					case 4:
						polyBottom[0] = new PointF(A_0.X, A_0.Y);
						polyBottom[1] = new PointF(A_0.Right - a, A_0.Y);
						polyBottom[2] = new PointF(A_0.Right, a + A_0.Y);
						polyBottom[3] = new PointF(A_0.Right, A_0.Bottom);
						polyBottom[4] = new PointF(a + A_0.X, A_0.Bottom);
						polyBottom[5] = new PointF(A_0.X, A_0.Bottom - a);
						break;
					case 3:
						polyBottom[0] = new PointF(a + A_0.X, A_0.Y);
						polyBottom[1] = new PointF(A_0.Right, A_0.Y);
						polyBottom[2] = new PointF(A_0.Right, A_0.Bottom - a);
						polyBottom[3] = new PointF(A_0.Right - a, A_0.Bottom);
						polyBottom[4] = new PointF(A_0.X, A_0.Bottom);
						polyBottom[5] = new PointF(A_0.X, a + A_0.Y);
						break;
				}
				AddOutline(path, polyBottom);
			}
			else if (a == 0f && b != 0f)
			{
				switch (Shape.aoop)
				{
					case 1:
					case 3:
						polyBottom[0] = new PointF(A_0.X, A_0.Y);
						polyBottom[1] = new PointF(A_0.Right - b, A_0.Y);
						polyBottom[2] = new PointF(A_0.Right, b + A_0.Y);
						polyBottom[3] = new PointF(A_0.Right, A_0.Bottom);
						polyBottom[4] = new PointF(b + A_0.X, A_0.Bottom);
						polyBottom[5] = new PointF(A_0.X, A_0.Bottom - b);
						break;
					case 2:
					case 4:
						polyBottom[0] = new PointF(b + A_0.X, A_0.Y);
						polyBottom[1] = new PointF(A_0.Right, A_0.Y);
						polyBottom[2] = new PointF(A_0.Right, A_0.Bottom - b);
						polyBottom[3] = new PointF(A_0.Right - b, A_0.Bottom);
						polyBottom[4] = new PointF(A_0.X, A_0.Bottom);
						polyBottom[5] = new PointF(A_0.X, b + A_0.Y);
						break;
				}
				AddOutline(path, polyBottom);
			}
			else if (a != 0f && b != 0f)
			{
				// With both lengths set, all four corners are cut. For cases 1 and 3, a sizes the
				// bottom-right and left-edge cuts and b sizes the top-right and bottom-left cuts.
				// Cases 2 and 4 swap a and b.
				switch (Shape.aoop)
				{
					case 1:
					case 3:
						polyHexagon[0] = Shape.aoop == 1 ? new PointF(a + A_0.X, A_0.Y) : new PointF(b + A_0.X, A_0.Y);
						polyHexagon[1] = new PointF(A_0.Right - b, A_0.Y);
						polyHexagon[2] = new PointF(A_0.Right, b + A_0.Y);
						polyHexagon[3] = new PointF(A_0.Right, A_0.Bottom - a);
						polyHexagon[4] = new PointF(A_0.Right - a, A_0.Bottom);
						polyHexagon[5] = new PointF(b + A_0.X, A_0.Bottom);
						polyHexagon[6] = new PointF(A_0.X, A_0.Bottom - b);
						polyHexagon[7] = new PointF(A_0.X, a + A_0.Y);
						break;
					case 2:
					case 4:
						polyHexagon[0] = new PointF(b + A_0.X, A_0.Y);
						polyHexagon[1] = new PointF(A_0.Right - a, A_0.Y);
						polyHexagon[2] = new PointF(A_0.Right, a + A_0.Y);
						polyHexagon[3] = new PointF(A_0.Right, A_0.Bottom - b);
						polyHexagon[4] = new PointF(A_0.Right - b, A_0.Bottom);
						polyHexagon[5] = new PointF(a + A_0.X, A_0.Bottom);
						polyHexagon[6] = new PointF(A_0.X, A_0.Bottom - a);
						polyHexagon[7] = new PointF(A_0.X, b + A_0.Y);
						break;
				}
				AddOutline(path, polyHexagon);
			}
			else if (a == 0f && b == 0f)
			{
				// With both lengths zero, nothing is cut and the unchanged rectangle is added.
				path.AddRectangle(A_0);
			}
		}

		// Closes the figure so that later figures added to this path start a new outline.
		path.CloseFigure();
		return path;
	}

	/// <summary>
	/// Adds one segment from each point to the next. The modulo joins the last point back to the
	/// first, so a six-point array gives six edges.
	/// </summary>
	private static void AddOutline(GraphicsPath path, PointF[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			path.AddLine(points[i], points[(i + 1) % points.Length]);
		}
	}
}
