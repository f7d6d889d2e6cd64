/*
 * Builds the outline of a rectangular frame: an outer rectangle at StartX/StartY and an inner one
 * inset on every side by the frame width, added as two separate closed figures so an alternate
 * (even-odd) fill paints only the band between them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

	internal class BeveledFrameShape : ShapeRenderer3
	{
		internal BeveledFrameShape(Canvas context, float offsetX, float offsetY, LayoutItem item) : base(context, offsetX, offsetY, item)
		{
		}

		internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] path = new PointF[8];
			// Frame width defaults to 13% of the box height; otherwise kqt[0] is read in
			// thousandths of a percent of the shorter side, so 12500 on a 200x100 box gives 12.5.
			float frameWidth = 0f;
			if (Shape.placement == null || Shape.placement.kqt.Count <= 0)
			{
				frameWidth = bounds.Height * 0.13f;
			}
			else
			{
				frameWidth = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Shape.placement.kqt[0]) / 1E+05f;
			}
			// A zero or negative width yields just the plain bounds rectangle, placed at
			// bounds.X/Y rather than at StartX/StartY.
			if (frameWidth <= 0f)
			{
				graphicsPath.AddRectangle(bounds);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			path[0] = new PointF(StartX, StartY);
			path[1] = new PointF(bounds.Width + StartX, StartY);
			path[2] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
			path[3] = new PointF(StartX, bounds.Height + StartY);
			path[4] = new PointF(frameWidth + StartX, frameWidth + StartY);
			path[5] = new PointF(bounds.Width - frameWidth + StartX, frameWidth + StartY);
			path[6] = new PointF(bounds.Width - frameWidth + StartX, bounds.Height - frameWidth + StartY);
			path[7] = new PointF(frameWidth + StartX, bounds.Height - frameWidth + StartY);
			graphicsPath.AddLine(path[0], path[1]);
			graphicsPath.AddLine(path[1], path[2]);
			graphicsPath.AddLine(path[2], path[3]);
			graphicsPath.AddLine(path[3], path[0]);
			graphicsPath.CloseFigure();
			// Closing the outer figure first keeps the inner rectangle from being joined to it by
			// a connecting line.
			graphicsPath.AddLine(path[4], path[5]);
			graphicsPath.AddLine(path[5], path[6]);
			graphicsPath.AddLine(path[6], path[7]);
			graphicsPath.AddLine(path[7], path[4]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
