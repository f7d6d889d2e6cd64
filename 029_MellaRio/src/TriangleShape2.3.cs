/*
 * Supplies a right-triangle outline that fills the size of bounds, anchored at CurrentX and
 * CurrentY. Item.Direction picks the right-angle corner: 1 bottom-left, 2 top-left, 3 top-right, 4
 * bottom-right.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape2 : ShapeRenderer2
{
	internal TriangleShape2(Canvas context, Single x, Single y, ShapeNode node)
		: base(context, x, y, node)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		var path = new GraphicsPath();
		var array = new PointF[3];
		// Any other Direction leaves all three points at the default (0, 0), so the lines below
		// collapse to a single point at the origin.
		switch (Item.Direction)
		{
			case 1:
				array[0] = new PointF(CurrentX, CurrentY);
				array[1] = new PointF(bounds.Width + CurrentX, bounds.Height + CurrentY);
				array[2] = new PointF(CurrentX, bounds.Height + CurrentY);
				break;
			case 2:
				array[0] = new PointF(CurrentX, CurrentY);
				array[1] = new PointF(bounds.Width + CurrentX, CurrentY);
				array[2] = new PointF(CurrentX, bounds.Height + CurrentY);
				break;
			case 3:
				array[0] = new PointF(CurrentX, CurrentY);
				array[1] = new PointF(bounds.Width + CurrentX, CurrentY);
				array[2] = new PointF(bounds.Width + CurrentX, bounds.Height + CurrentY);
				break;
			case 4:
				array[0] = new PointF(bounds.Width + CurrentX, CurrentY);
				array[1] = new PointF(bounds.Width + CurrentX, bounds.Height + CurrentY);
				array[2] = new PointF(CurrentX, bounds.Height + CurrentY);
				break;
		}
		path.AddLine(array[0], array[1]);
		path.AddLine(array[1], array[2]);
		path.AddLine(array[2], array[0]);
		path.CloseFigure();
		return path;
	}
}
