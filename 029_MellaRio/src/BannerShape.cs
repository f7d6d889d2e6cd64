/*
 * Builds a closed outline for a rectangle with one curved edge, chosen by the item's Level: levels
 * 1 and 4 curve the bottom, and levels 2 and 3 curve the top.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BannerShape : ShapeRenderer2
{
	internal BannerShape(Canvas context, float x, float y, ShapeNode node) : base(context, x, y, node)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath path = new GraphicsPath();
		PointF[] corners = new PointF[4];
		// A level outside 1 to 4 matches no case, so no lines or curves are added before
		// CloseFigure.
		int variant = this.Item.Level;
		switch (variant)
		{
		// For a rect at 0,0 sized 100 by 100, this traces (0,0) to (100,0) to (100,80), then
		// curves to (0,93) through controls (50,80) and (50,113).
		case 1:
		{
			corners[0] = new PointF(rect.X, rect.Y);
			corners[1] = new PointF(rect.X + rect.Width, rect.Y);
			corners[2] = new PointF(rect.X + rect.Width, rect.Y + 0.8f * rect.Height);
			corners[3] = new PointF(rect.X, rect.Y + 0.93f * rect.Height);
			PointF outerControl = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height * 1.13f);
			PointF innerControl = new PointF(rect.X + rect.Width / 2f, rect.Y + 0.8f * rect.Height);
			path.AddLine(corners[0], corners[1]);
			path.AddLine(corners[1], corners[2]);
			path.AddBezier(corners[2], innerControl, outerControl, corners[3]);
			path.AddLine(corners[3], corners[0]);
			break;
		}
		// The top edge runs from 7% of the height on the left to 20% on the right; the control at
		// -13% lifts the curve above the rect's top.
		case 2:
		{
			corners[0] = new PointF(rect.X, rect.Y + 0.07f * rect.Height);
			corners[1] = new PointF(rect.X + rect.Width, rect.Y + 0.2f * rect.Height);
			corners[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
			corners[3] = new PointF(rect.X, rect.Y + rect.Height);
			PointF outerControl = new PointF(rect.X + rect.Width / 2f, rect.Y - rect.Height * 0.13f);
			PointF innerControl = new PointF(rect.X + rect.Width / 2f, rect.Y + 0.2f * rect.Height);
			path.AddBezier(corners[0], outerControl, innerControl, corners[1]);
			path.AddLine(corners[1], corners[2]);
			path.AddLine(corners[2], corners[3]);
			path.AddLine(corners[3], corners[0]);
			break;
		}
		// Level 2 with its end heights swapped and its controls reversed, which mirrors it left to
		// right.
		case 3:
		{
			corners[0] = new PointF(rect.X, rect.Y + 0.2f * rect.Height);
			corners[1] = new PointF(rect.X + rect.Width, rect.Y + 0.07f * rect.Height);
			corners[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
			corners[3] = new PointF(rect.X, rect.Y + rect.Height);
			PointF outerControl = new PointF(rect.X + rect.Width / 2f, rect.Y - rect.Height * 0.13f);
			PointF innerControl = new PointF(rect.X + rect.Width / 2f, rect.Y + 0.2f * rect.Height);
			path.AddBezier(corners[0], innerControl, outerControl, corners[1]);
			path.AddLine(corners[1], corners[2]);
			path.AddLine(corners[2], corners[3]);
			path.AddLine(corners[3], corners[0]);
			break;
		}
		// Level 1 mirrored: the right end sits at 93%, the left end at 80%, and the controls are
		// reversed.
		case 4:
		{
			corners[0] = new PointF(rect.X, rect.Y);
			corners[1] = new PointF(rect.X + rect.Width, rect.Y);
			corners[2] = new PointF(rect.X + rect.Width, rect.Y + 0.93f * rect.Height);
			corners[3] = new PointF(rect.X, rect.Y + 0.8f * rect.Height);
			PointF outerControl = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height * 1.13f);
			PointF innerControl = new PointF(rect.X + rect.Width / 2f, rect.Y + 0.8f * rect.Height);
			path.AddLine(corners[0], corners[1]);
			path.AddLine(corners[1], corners[2]);
			path.AddBezier(corners[2], outerControl, innerControl, corners[3]);
			path.AddLine(corners[3], corners[0]);
			break;
		}
		}
		path.CloseFigure();
		return path;
	}
}
