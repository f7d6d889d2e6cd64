/*
 * Outlines a right triangle filling half the box, with the right angle at the corner chosen by
 * Shape.aoop: 1 bottom-left, 2 top-left, 3 top-right, 4 bottom-right.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

	internal class TriangleShape3 : ShapeRenderer3
	{
		internal TriangleShape3(Canvas context, float offsetX, float offsetY, LayoutItem item) : base(context, offsetX, offsetY, item)
		{
		}

		internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] path = new PointF[3];
			int orientation = Shape.aoop;
			// Values outside 1 to 4 leave all three points at the origin, giving an empty
			// triangle.
			switch (orientation)
			{
			case 1:
				// Points are placed from StartX/StartY rather than bounds.X/Y, so only the width
				// and height of bounds are used here.
				path[0] = new PointF(StartX, StartY);
				path[1] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
				path[2] = new PointF(StartX, bounds.Height + StartY);
				break;
			case 2:
				path[0] = new PointF(StartX, StartY);
				path[1] = new PointF(bounds.Width + StartX, StartY);
				path[2] = new PointF(StartX, bounds.Height + StartY);
				break;
			case 3:
				path[0] = new PointF(StartX, StartY);
				path[1] = new PointF(bounds.Width + StartX, StartY);
				path[2] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
				break;
			case 4:
				path[0] = new PointF(bounds.Width + StartX, StartY);
				path[1] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
				path[2] = new PointF(StartX, bounds.Height + StartY);
				break;
			}
			graphicsPath.AddLine(path[0], path[1]);
			graphicsPath.AddLine(path[1], path[2]);
			graphicsPath.AddLine(path[2], path[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
