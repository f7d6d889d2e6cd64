/// <summary>
/// Builds the outline of a rectangle with straight cuts across its corners, as a new GDI+ path for
/// the base renderer. When Shape.aorn is null, two opposite corners are cut by a fixed 16% of the
/// shorter side. Otherwise two cut sizes come from the first two entries of Shape.aorn.ktl, each
/// scaled per 100000 of the shorter side. Shape.aora picks which diagonal pair of corners takes
/// each cut. One nonzero size yields a hexagon, two yield an octagon, and none yields the plain
/// rectangle.
/// </summary>
internal class ChamferedShapeGeometry : ShapeRenderer7
{
	/// <summary>
	/// Passes every argument to the base renderer and adds no setup of its own.
	/// </summary>
	internal ChamferedShapeGeometry(Canvas canvas, float x, float y, ShapeStyle5 style)
		: base(canvas, x, y, style)
	{
	}

	/// <summary>
	/// Each call allocates a new GraphicsPath, a disposable GDI+ object, and returns it to the
	/// caller.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
	{
		// Both cut lengths are in the same units as bounds and start at zero, so a cut that is
		// never set stays off.
		float inset1 = 0f;
		float inset2 = 0f;
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// Both vertex arrays are made up front, but only the one matching the number of nonzero
		// cuts is filled; an aora value outside 1 to 4 leaves every entry at (0,0).
		System.Drawing.PointF[] hexagon = new System.Drawing.PointF[6];
		System.Drawing.PointF[] octagon = new System.Drawing.PointF[8];
		if (Shape.aorn == null)
		{
			// Example: bounds at (10,20) sized 100×50 give min 50 and a cut of 8, so case 1 yields
			// (10,20), (102,20), (110,28), (110,70), (18,70), (10,62).
			inset2 = System.Math.Min(bounds.Width, bounds.Height) * 0.16f;
			switch (Shape.aora)
			{
			// Cases 1 and 3 cut the top-right and bottom-left corners, listing vertices clockwise
			// from the top-left.
			case 1:
			case 3:
				hexagon[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
				hexagon[1] = new System.Drawing.PointF(bounds.Right - inset2, bounds.Y);
				hexagon[2] = new System.Drawing.PointF(bounds.Right, inset2 + bounds.Y);
				hexagon[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
				hexagon[4] = new System.Drawing.PointF(inset2 + bounds.X, bounds.Bottom);
				hexagon[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - inset2);
				break;
			// Cases 2 and 4 mirror that and cut the top-left and bottom-right corners instead.
			case 2:
			case 4:
				hexagon[0] = new System.Drawing.PointF(inset2 + bounds.X, bounds.Y);
				hexagon[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
				hexagon[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - inset2);
				hexagon[3] = new System.Drawing.PointF(bounds.Right - inset2, bounds.Bottom);
				hexagon[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
				hexagon[5] = new System.Drawing.PointF(bounds.X, inset2 + bounds.Y);
				break;
			}
			// Consecutive AddLine calls join into one figure, and the last segment returns to the
			// first vertex.
			graphicsPath.AddLine(hexagon[0], hexagon[1]);
			graphicsPath.AddLine(hexagon[1], hexagon[2]);
			graphicsPath.AddLine(hexagon[2], hexagon[3]);
			graphicsPath.AddLine(hexagon[3], hexagon[4]);
			graphicsPath.AddLine(hexagon[4], hexagon[5]);
			graphicsPath.AddLine(hexagon[5], hexagon[0]);
		}
		else
		{
			// An empty ktl leaves both cuts at zero, which falls through to the plain rectangle.
			if (Shape.aorn.ktl.Count > 0)
			{
				// Example: bounds 100×50 and ktl[0] of 25000 give 50 × 25000 / 100000 = 12.5, so
				// 100000 would equal the whole shorter side.
				inset1 = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
				// The second entry is read only when the list holds one.
				inset2 = Shape.aorn.ktl.Count > 1 ? System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Shape.aorn.ktl[1]) / 100000f : 0f;
			}
			else
			{
				inset1 = 0f;
				inset2 = 0f;
			}
			// With only the first cut set, cases 1 and 3 cut the top-left and bottom-right
			// corners, and cases 2 and 4 the other diagonal; this is the reverse of the pairing
			// that the second cut uses.
			if (inset1 != 0f && inset2 == 0f)
			{
				switch (Shape.aora)
				{
				case 1:
					hexagon[0] = new System.Drawing.PointF(inset1 + bounds.X, bounds.Y);
					hexagon[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
					hexagon[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - inset1);
					hexagon[3] = new System.Drawing.PointF(bounds.Right - inset1, bounds.Bottom);
					hexagon[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
					hexagon[5] = new System.Drawing.PointF(bounds.X, inset1 + bounds.Y);
					break;
				case 2:
				case 4:
					hexagon[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
					hexagon[1] = new System.Drawing.PointF(bounds.Right - inset1, bounds.Y);
					hexagon[2] = new System.Drawing.PointF(bounds.Right, inset1 + bounds.Y);
					hexagon[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
					hexagon[4] = new System.Drawing.PointF(inset1 + bounds.X, bounds.Bottom);
					hexagon[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - inset1);
					break;
				case 3:
					hexagon[0] = new System.Drawing.PointF(inset1 + bounds.X, bounds.Y);
					hexagon[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
					hexagon[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - inset1);
					hexagon[3] = new System.Drawing.PointF(bounds.Right - inset1, bounds.Bottom);
					hexagon[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
					hexagon[5] = new System.Drawing.PointF(bounds.X, inset1 + bounds.Y);
					break;
				}
				graphicsPath.AddLine(hexagon[0], hexagon[1]);
				graphicsPath.AddLine(hexagon[1], hexagon[2]);
				graphicsPath.AddLine(hexagon[2], hexagon[3]);
				graphicsPath.AddLine(hexagon[3], hexagon[4]);
				graphicsPath.AddLine(hexagon[4], hexagon[5]);
				graphicsPath.AddLine(hexagon[5], hexagon[0]);
			}
			else if (inset1 == 0f && inset2 != 0f)
			{
				switch (Shape.aora)
				{
				case 1:
				case 3:
					hexagon[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
					hexagon[1] = new System.Drawing.PointF(bounds.Right - inset2, bounds.Y);
					hexagon[2] = new System.Drawing.PointF(bounds.Right, inset2 + bounds.Y);
					hexagon[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
					hexagon[4] = new System.Drawing.PointF(inset2 + bounds.X, bounds.Bottom);
					hexagon[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - inset2);
					break;
				case 2:
				case 4:
					hexagon[0] = new System.Drawing.PointF(inset2 + bounds.X, bounds.Y);
					hexagon[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
					hexagon[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - inset2);
					hexagon[3] = new System.Drawing.PointF(bounds.Right - inset2, bounds.Bottom);
					hexagon[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
					hexagon[5] = new System.Drawing.PointF(bounds.X, inset2 + bounds.Y);
					break;
				}
				graphicsPath.AddLine(hexagon[0], hexagon[1]);
				graphicsPath.AddLine(hexagon[1], hexagon[2]);
				graphicsPath.AddLine(hexagon[2], hexagon[3]);
				graphicsPath.AddLine(hexagon[3], hexagon[4]);
				graphicsPath.AddLine(hexagon[4], hexagon[5]);
				graphicsPath.AddLine(hexagon[5], hexagon[0]);
			}
			else if (inset1 != 0f && inset2 != 0f)
			{
				switch (Shape.aora)
				{
				case 1:
					octagon[0] = new System.Drawing.PointF(inset1 + bounds.X, bounds.Y);
					octagon[1] = new System.Drawing.PointF(bounds.Right - inset2, bounds.Y);
					octagon[2] = new System.Drawing.PointF(bounds.Right, inset2 + bounds.Y);
					octagon[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - inset1);
					octagon[4] = new System.Drawing.PointF(bounds.Right - inset1, bounds.Bottom);
					octagon[5] = new System.Drawing.PointF(inset2 + bounds.X, bounds.Bottom);
					octagon[6] = new System.Drawing.PointF(bounds.X, bounds.Bottom - inset2);
					octagon[7] = new System.Drawing.PointF(bounds.X, inset1 + bounds.Y);
					break;
				case 2:
				case 4:
					octagon[0] = new System.Drawing.PointF(inset2 + bounds.X, bounds.Y);
					octagon[1] = new System.Drawing.PointF(bounds.Right - inset1, bounds.Y);
					octagon[2] = new System.Drawing.PointF(bounds.Right, inset1 + bounds.Y);
					octagon[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - inset2);
					octagon[4] = new System.Drawing.PointF(bounds.Right - inset2, bounds.Bottom);
					octagon[5] = new System.Drawing.PointF(inset1 + bounds.X, bounds.Bottom);
					octagon[6] = new System.Drawing.PointF(bounds.X, bounds.Bottom - inset1);
					octagon[7] = new System.Drawing.PointF(bounds.X, inset2 + bounds.Y);
					break;
				case 3:
					octagon[0] = new System.Drawing.PointF(inset1 + bounds.X, bounds.Y);
					octagon[1] = new System.Drawing.PointF(bounds.Right - inset2, bounds.Y);
					octagon[2] = new System.Drawing.PointF(bounds.Right, inset2 + bounds.Y);
					octagon[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - inset1);
					octagon[4] = new System.Drawing.PointF(bounds.Right - inset1, bounds.Bottom);
					octagon[5] = new System.Drawing.PointF(inset2 + bounds.X, bounds.Bottom);
					octagon[6] = new System.Drawing.PointF(bounds.X, bounds.Bottom - inset2);
					octagon[7] = new System.Drawing.PointF(bounds.X, inset1 + bounds.Y);
					break;
				}
				// The eight segments trace the octagon clockwise from the top edge and end back at
				// octagon[0].
				graphicsPath.AddLine(octagon[0], octagon[1]);
				graphicsPath.AddLine(octagon[1], octagon[2]);
				graphicsPath.AddLine(octagon[2], octagon[3]);
				graphicsPath.AddLine(octagon[3], octagon[4]);
				graphicsPath.AddLine(octagon[4], octagon[5]);
				graphicsPath.AddLine(octagon[5], octagon[6]);
				graphicsPath.AddLine(octagon[6], octagon[7]);
				graphicsPath.AddLine(octagon[7], octagon[0]);
			}
			else
			{
				graphicsPath.AddRectangle(bounds);
			}
		}
		// Marks the figure closed so that fills and strokes join the final vertex to the first.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
