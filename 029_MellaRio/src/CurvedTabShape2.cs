/*
 * Builds a closed GraphicsPath for a rectangle with one horizontal edge replaced by a cubic Bezier
 * curve. Shape.level chooses the edge and its slant: levels 1 and 4 curve the bottom, and levels 2
 * and 3 curve the top, each pair mirroring the other. Any other level adds no segments.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class CurvedTabShape2 : ShapeRenderer4
{
	internal CurvedTabShape2(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		PointF[] corners = new PointF[4];
		// Every offset is a fraction of bounds.Height measured from bounds.Y, so the outline
		// scales with the rectangle.
		switch (Shape.level)
		{
			// With Y=0 and Height=100, the bottom runs from the right corner at 80 to the left
			// corner at 93. Controls at 80 and 113 carry the midpoint of the curve to y=94, just
			// past the left corner.
			case 1:
			{
				corners[0] = new PointF(bounds.X, bounds.Y);
				corners[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
				corners[2] = new PointF(bounds.X + bounds.Width, bounds.Y + (bounds.Height * 0.8f));
				corners[3] = new PointF(bounds.X, bounds.Y + (bounds.Height * 0.93f));
				PointF point1 = new PointF(bounds.X + (bounds.Width / 2f), bounds.Y + (bounds.Height * 1.13f));
				PointF point2 = new PointF(bounds.X + (bounds.Width / 2f), bounds.Y + (0.8f * bounds.Height));
				path.AddLine(corners[0], corners[1]);
				path.AddLine(corners[1], corners[2]);
				path.AddBezier(corners[2], point2, point1, corners[3]);
				path.AddLine(corners[3], corners[0]);
				break;
			}
			// This mirrors case 1. The right corner sits at 93%, and the 113% control comes first,
			// so the deepest sag lies near the right end.
			case 4:
			{
				corners[0] = new PointF(bounds.X, bounds.Y);
				corners[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
				corners[2] = new PointF(bounds.X + bounds.Width, bounds.Y + (bounds.Height * 0.93f));
				corners[3] = new PointF(bounds.X, bounds.Y + (bounds.Height * 0.8f));
				PointF point1 = new PointF(bounds.X + (bounds.Width / 2f), bounds.Y + (bounds.Height * 1.13f));
				PointF point2 = new PointF(bounds.X + (bounds.Width / 2f), bounds.Y + (0.8f * bounds.Height));
				path.AddLine(corners[0], corners[1]);
				path.AddLine(corners[1], corners[2]);
				path.AddBezier(corners[2], point1, point2, corners[3]);
				path.AddLine(corners[3], corners[0]);
				break;
			}
			case 2:
			{
				corners[0] = new PointF(bounds.X, bounds.Y + (bounds.Height * 0.07f));
				corners[1] = new PointF(bounds.X + bounds.Width, bounds.Y + (bounds.Height * 0.2f));
				corners[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				corners[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
				// The first control is 13% above bounds.Y. With Y=0 and Height=100, the curve's
				// midpoint lands at y=6, above the left corner at 7.
				PointF point1 = new PointF(bounds.X + (bounds.Width / 2f), bounds.Y - (bounds.Height * 0.13f));
				PointF point2 = new PointF(bounds.X + (bounds.Width / 2f), bounds.Y + (0.2f * bounds.Height));
				path.AddBezier(corners[0], point1, point2, corners[1]);
				path.AddLine(corners[1], corners[2]);
				path.AddLine(corners[2], corners[3]);
				path.AddLine(corners[3], corners[0]);
				break;
			}
			case 3:
			{
				corners[0] = new PointF(bounds.X, bounds.Y + (bounds.Height * 0.2f));
				corners[1] = new PointF(bounds.X + bounds.Width, bounds.Y + (bounds.Height * 0.07f));
				corners[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				corners[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
				PointF point1 = new PointF(bounds.X + (bounds.Width / 2f), bounds.Y - (bounds.Height * 0.13f));
				PointF point2 = new PointF(bounds.X + (bounds.Width / 2f), bounds.Y + (0.2f * bounds.Height));
				path.AddBezier(corners[0], point2, point1, corners[1]);
				path.AddLine(corners[1], corners[2]);
				path.AddLine(corners[2], corners[3]);
				path.AddLine(corners[3], corners[0]);
				break;
			}
		}
		// Every case already returns to corners[0]. CloseFigure marks the figure as closed, so the
		// final join is drawn as a corner.
		path.CloseFigure();
		return path;
	}
}
