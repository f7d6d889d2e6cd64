/*
 * Outlines one nine-point polygon made of a triangular head and an L-shaped stem: a bar adj1 thick
 * runs along one horizontal edge of the box, turns into a shaft of the same thickness, and ends in
 * a head reaching adj2 either side of its tip and adj3 tall. Shape.aoop picks one of four mirrored
 * placements; cases 2, 3 and 4 are case 1 flipped vertically, both ways, and horizontally. Any
 * other aoop value leaves every point at the origin.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

	internal class CrossShape : ShapeRenderer3
	{
		internal CrossShape(Canvas context, float offsetX, float offsetY, LayoutItem item) : base(context, offsetX, offsetY, item)
		{
		}

		internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
		{
			float X = bounds.X;
			float Y = bounds.Y;
			float Width = bounds.Width;
			float Height = bounds.Height;
			float adj1;
			float adj2;
			float adj3;
			// All three adjustments scale with the shorter side, so stretching only one dimension
			// keeps the head and bar the same size.
			float minValue = Math.Min(Width, Height);
			// Adjustment values are in thousandths of a percent of the shorter side: 25000 on a
			// 200x100 box gives 25. Entries missing after the first take the defaults.
			if (Shape.placement != null && Shape.placement.kqt.Count > 0)
			{
				adj1 = minValue * (Convert.ToSingle(Shape.placement.kqt[0]) / 1E+05f);
				adj2 = minValue * (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : 25000f) / 1E+05f;
				adj3 = minValue * (Shape.placement.kqt.Count > 2 ? Convert.ToSingle(Shape.placement.kqt[2]) : 25000f) / 1E+05f;
			}
			else
			{
				adj1 = minValue * 0.25f;
				adj2 = minValue * 0.25f;
				adj3 = minValue * 0.25f;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			// fillOffSetX is the gap between the box edge and the shaft's outer side, half the
			// head width minus half the shaft width, which centres the shaft under the tip; with
			// the defaults on a 200x100 box the adjustments are 25 and this is 12.5.
			float fillOffSetX = adj2 - adj1 / 2f;
			PointF[] path = new PointF[9];
			switch (Shape.aoop)
			{
			// Case 1 traced on 200x100 with defaults: tip at (175,0), head base from x 150 to 200
			// at y 25, shaft between x 162.5 and 187.5, bar along the bottom from y 75 to 100 back
			// to x 0.
			case 1:
				path[0] = new PointF(X + (Width - 2f * adj2), Y + adj3);
				path[1] = new PointF(X + (Width - adj2), Y);
				path[2] = new PointF(X + Width, Y + adj3);
				path[3] = new PointF(X + (Width - fillOffSetX), Y + adj3);
				path[4] = new PointF(X + (Width - fillOffSetX), Y + Height);
				path[5] = new PointF(X, Y + Height);
				path[6] = new PointF(X, Y + (Height - adj1));
				path[7] = new PointF(X + (Width - adj1 - fillOffSetX), Y + (Height - adj1));
				path[8] = new PointF(X + (Width - adj1 - fillOffSetX), Y + adj3);
				break;
			case 2:
				path[0] = new PointF(X + (Width - 2f * adj2), Y + Height - adj3);
				path[1] = new PointF(X + (Width - adj2), Y + Height);
				path[2] = new PointF(X + Width, Y + Height - adj3);
				path[3] = new PointF(X + (Width - fillOffSetX), Y + Height - adj3);
				path[4] = new PointF(X + (Width - fillOffSetX), Y);
				path[5] = new PointF(X, Y);
				path[6] = new PointF(X, Y + adj1);
				path[7] = new PointF(X + (Width - adj1 - fillOffSetX), Y + adj1);
				path[8] = new PointF(X + (Width - adj1 - fillOffSetX), Y + Height - adj3);
				break;
			case 3:
				path[0] = new PointF(X + 2f * adj2, Y + Height - adj3);
				path[1] = new PointF(X + adj2, Y + Height);
				path[2] = new PointF(X, Y + Height - adj3);
				path[3] = new PointF(X + fillOffSetX, Y + Height - adj3);
				path[4] = new PointF(X + fillOffSetX, Y);
				path[5] = new PointF(X + Width, Y);
				path[6] = new PointF(X + Width, Y + adj1);
				path[7] = new PointF(X + adj1 + fillOffSetX, Y + adj1);
				path[8] = new PointF(X + adj1 + fillOffSetX, Y + Height - adj3);
				break;
			case 4:
				path[0] = new PointF(X + 2f * adj2, Y + adj3);
				path[1] = new PointF(X + adj2, Y);
				path[2] = new PointF(X, Y + adj3);
				path[3] = new PointF(X + fillOffSetX, Y + adj3);
				path[4] = new PointF(X + fillOffSetX, Y + Height);
				path[5] = new PointF(X + Width, Y + Height);
				path[6] = new PointF(X + Width, Y + Height - adj1);
				path[7] = new PointF(X + adj1 + fillOffSetX, Y + Height - adj1);
				path[8] = new PointF(X + adj1 + fillOffSetX, Y + adj3);
				break;
			}
			graphicsPath.AddPolygon(path);
			return graphicsPath;
		}
	}
