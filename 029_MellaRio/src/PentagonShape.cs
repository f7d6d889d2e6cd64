/*
 * Outlines a pentagon inside the box, pointing up for Shape.aoop 1 or 4 and down for 2 or 3; other
 * values leave all five points at the origin.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

	internal class PentagonShape : ShapeRenderer3
	{
		internal PentagonShape(Canvas context, float offsetX, float offsetY, LayoutItem item) : base(context, offsetX, offsetY, item)
		{
		}

		internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] path = new PointF[5];
			int orientation = Shape.aoop;
			switch (orientation)
			{
			case 1:
			case 4:
				// Side corners sit 12% of the height above the middle and base corners 31% of the
				// width either side of centre, so on a 100x100 box they fall at y 38 and at x 19
				// and 81.
				path[0] = new PointF(bounds.Width / 2f + StartX, StartY);
				path[1] = new PointF(bounds.Width + StartX, bounds.Height / 2f - bounds.Height / 2f * 0.24f + StartY);
				path[2] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + StartX, bounds.Height + StartY);
				path[3] = new PointF(bounds.Width / 2f - bounds.Width / 2f * 0.62f + StartX, bounds.Height + StartY);
				path[4] = new PointF(StartX, bounds.Height / 2f - bounds.Height / 2f * 0.24f + StartY);
				break;
			case 2:
			case 3:
				// The downward form mirrors those proportions: 0.38 of the half-width puts the
				// first top corner at 19% of the width, and the side corners drop to 62% of the
				// height.
				path[0] = new PointF(StartX + bounds.Width / 2f * 0.38f, StartY);
				path[1] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + StartX, StartY);
				path[2] = new PointF(bounds.Width + StartX, bounds.Height / 2f + bounds.Height / 2f * 0.24f + StartY);
				path[3] = new PointF(bounds.Width / 2f + StartX, StartY + bounds.Height);
				path[4] = new PointF(StartX, bounds.Height / 2f + bounds.Height / 2f * 0.24f + StartY);
				break;
			}
			graphicsPath.AddLine(path[0], path[1]);
			graphicsPath.AddLine(path[1], path[2]);
			graphicsPath.AddLine(path[2], path[3]);
			graphicsPath.AddLine(path[3], path[4]);
			graphicsPath.AddLine(path[4], path[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
