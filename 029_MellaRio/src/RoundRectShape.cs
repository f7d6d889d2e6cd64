/*
 * Supplies a rounded-rectangle outline of four quarter arcs of radius r at the corners of bounds;
 * GraphicsPath joins consecutive arcs with straight lines. The radius r is the first cursor
 * token's share of 21600 of the shorter side, or 0.2 of it by default. An r of zero or less gives
 * a plain rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundRectShape : ShapeRenderer2
{
	internal RoundRectShape(Canvas context, Single x, Single y, ShapeNode node)
		: base(context, x, y, node)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		bool flag = Item.Cursor.Items.Count > 0;
		Single single;
		if (flag)
		{
			single = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600f;
		}
		else
		{
			single = Math.Min(bounds.Width, bounds.Height) * 0.2f;
		}
		if (single <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
		}
		else
		{
			// Arcs run clockwise from the top-left, with rect moved to each next corner. Example:
			// 100 by 60 bounds with no token give r 12 and 24 by 24 corner squares.
			Single single2 = single * 2f;
			var size = new SizeF(single2, single2);
			var rect = new RectangleF(bounds.Location, size);
			graphicsPath.AddArc(rect, 180f, 90f);
			rect.X = bounds.Right - single2;
			graphicsPath.AddArc(rect, 270f, 90f);
			rect.Y = bounds.Bottom - single2;
			graphicsPath.AddArc(rect, 0f, 90f);
			rect.X = bounds.Left;
			graphicsPath.AddArc(rect, 90f, 90f);
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}
}
