/*
 * Outlines a six-point corner piece: two arms along adjoining edges of the box, dx thick along the
 * horizontal edge and dy thick along the vertical one, with their inner ends cut along the
 * diagonal joining the two far corners. Shape.aoop picks the corner: 1 top-left, 2 bottom-left, 3
 * bottom-right, 4 top-right. A zero or negative dx gives the plain bounds rectangle, and entries
 * summing to 100000 give a fixed right triangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

	internal class HexagonShape : ShapeRenderer3
	{
		internal HexagonShape(Canvas context, float offsetX, float offsetY, LayoutItem item) : base(context, offsetX, offsetY, item)
		{
		}

		internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] path = new PointF[6];
			float dx = 0f;
			float dy = 0f;
			// adj holds the raw sum of both entries; it stays 0 when there are none, so the
			// default shape never takes the triangle branch.
			float adj = 0f;
			float minValue = Math.Min(bounds.Width, bounds.Height);
			if (Shape.placement == null || Shape.placement.kqt.Count <= 0)
			{
				dx = minValue * 0.33333f;
				dy = minValue * 0.33333f;
			}
			else
			{
				// A missing second entry takes the default third.
				dx = minValue * Convert.ToSingle(Shape.placement.kqt[0]) / 1E+05f;
				dy = minValue * (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : 33333f) / 1E+05f;
				adj = Convert.ToSingle(Shape.placement.kqt[0]) + (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : 33333f);
			}
			if (dx <= 0f)
			{
				graphicsPath.AddRectangle(bounds);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			// Entries summing to 100000 draw the triangle with corners top-left, top-right and
			// bottom-left whatever aoop is; on a 100x100 box with 40000 and 60000 the inner points
			// would all meet at (60,40) on the diagonal, leaving that triangle.
			if (adj == 100000f)
			{
				path[0] = new PointF(StartX, StartY);
				path[1] = new PointF(bounds.Width + StartX, StartY);
				path[2] = new PointF(StartX, bounds.Height + StartY);
				graphicsPath.AddLine(path[0], path[1]);
				graphicsPath.AddLine(path[1], path[2]);
				graphicsPath.AddLine(path[2], path[0]);
				return graphicsPath;
			}
			// innerX is where the line from the top-right to the bottom-left corner crosses height
			// dx, W*(H-dx)/H; innerY is where it crosses x = dy. On 200x100 with default thirds
			// (dx = dy = 33.33) they are 133.33 and 83.33.
			float innerX = (bounds.Height - dx) * bounds.Width / bounds.Height;
			float innerY = (bounds.Width - dy) * bounds.Height / bounds.Width;
			int orientation = Shape.aoop;
			switch (orientation)
			{
			case 1:
				path[0] = new PointF(StartX, StartY);
				path[1] = new PointF(bounds.Width + StartX, StartY);
				path[2] = new PointF(innerX + StartX, dx + StartY);
				path[3] = new PointF(dy + StartX, dx + StartY);
				path[4] = new PointF(dy + StartX, innerY + StartY);
				path[5] = new PointF(StartX, bounds.Height + StartY);
				break;
			case 2:
				path[0] = new PointF(StartX, StartY);
				path[1] = new PointF(dy + StartX, bounds.Height - innerY + StartY);
				path[2] = new PointF(dy + StartX, bounds.Height - dx + StartY);
				path[3] = new PointF(innerX + StartX, bounds.Height - dx + StartY);
				path[4] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
				path[5] = new PointF(StartX, bounds.Height + StartY);
				break;
			case 3:
				path[0] = new PointF(StartX + bounds.Width, StartY);
				path[1] = new PointF(bounds.Width + StartX, StartY + bounds.Height);
				path[2] = new PointF(StartX, bounds.Height + StartY);
				path[3] = new PointF(bounds.Width - innerX + StartX, bounds.Height - dx + StartY);
				path[4] = new PointF(bounds.Width - dy + StartX, bounds.Height - dx + StartY);
				path[5] = new PointF(StartX + bounds.Width - dy, bounds.Height - innerY + StartY);
				break;
			case 4:
				path[0] = new PointF(StartX, StartY);
				path[1] = new PointF(bounds.Width + StartX, StartY);
				path[2] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
				path[3] = new PointF(bounds.Width - dy + StartX, innerY + StartY);
				path[4] = new PointF(bounds.Width - dy + StartX, dx + StartY);
				path[5] = new PointF(bounds.Width - innerX + StartX, dx + StartY);
				break;
			}
			graphicsPath.AddLine(path[0], path[1]);
			graphicsPath.AddLine(path[1], path[2]);
			graphicsPath.AddLine(path[2], path[3]);
			graphicsPath.AddLine(path[3], path[4]);
			graphicsPath.AddLine(path[4], path[5]);
			graphicsPath.AddLine(path[5], path[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
