/*
 * Builds a closed four-sided outline in which one horizontal edge is a cubic Bézier wave and the
 * other three edges are straight. Shape.aora picks whether the wave is on the bottom (1, 4) or the
 * top (3, 2) and which way it tilts; any other value adds no segments.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

	internal class CurvedTabShape : ShapeRenderer7
	{
		internal CurvedTabShape(Canvas canvas, float left, float top, ShapeStyle5 style)
			: base(canvas, left, top, style)
		{
		}

		internal override GraphicsPath CreateBasePath(RectangleF bounds)
		{
			GraphicsPath path = new GraphicsPath();
			PointF[] corners = new PointF[4];
			int kind = Shape.aora;
			switch (kind)
			{
			// Bottom wave: the right end sits at 0.8 of the height and the left end at 0.93. The
			// far control lies below the bounds at 1.13, but the curve only leans toward it.
			// Traced at t = 0.75 it reaches about 0.994 of the height, so it stays inside the
			// bounds.
			case 1:
			{
				corners[0] = new PointF(bounds.X, bounds.Y);
				corners[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
				corners[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.8f);
				corners[3] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.93f);
				PointF farControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
				PointF nearControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
				path.AddLine(corners[0], corners[1]);
				path.AddLine(corners[1], corners[2]);
				path.AddBezier(corners[2], nearControl, farControl, corners[3]);
				path.AddLine(corners[3], corners[0]);
				break;
			}
			case 4:
			{
				corners[0] = new PointF(bounds.X, bounds.Y);
				corners[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
				corners[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.93f * bounds.Height);
				corners[3] = new PointF(bounds.X, bounds.Y + 0.8f * bounds.Height);
				PointF farControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
				PointF nearControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
				path.AddLine(corners[0], corners[1]);
				path.AddLine(corners[1], corners[2]);
				// Same wave mirrored left to right: the end heights swap and the two control
				// points are passed in the opposite order.
				path.AddBezier(corners[2], farControl, nearControl, corners[3]);
				path.AddLine(corners[3], corners[0]);
				break;
			}
			case 3:
			{
				corners[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.2f);
				corners[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.07f);
				corners[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				corners[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
				// Top-edge version, a vertical mirror of case 1: the far control lies above the
				// bounds at -0.13 of the height. The curve stays inside, coming to about 0.006 of
				// the height near the right end.
				PointF farControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
				PointF nearControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
				path.AddBezier(corners[0], nearControl, farControl, corners[1]);
				path.AddLine(corners[1], corners[2]);
				path.AddLine(corners[2], corners[3]);
				path.AddLine(corners[3], corners[0]);
				break;
			}
			case 2:
			{
				corners[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.07f);
				corners[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.2f);
				corners[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				corners[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
				PointF farControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
				PointF nearControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
				// Controls reversed relative to case 3, so the curve's closest approach to the top
				// moves to the left end.
				path.AddBezier(corners[0], farControl, nearControl, corners[1]);
				path.AddLine(corners[1], corners[2]);
				path.AddLine(corners[2], corners[3]);
				path.AddLine(corners[3], corners[0]);
				break;
			}
			}
			path.CloseFigure();
			return path;
		}
	}
