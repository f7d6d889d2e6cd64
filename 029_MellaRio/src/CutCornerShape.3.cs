/*
 * Supplies the CreatePath outline of a rectangle with a square notch cut from each corner. The
 * notch size s is the first cursor token's share of 21600 of the shorter side, or 0.24 of that
 * side when there are no tokens. A size of zero or less yields a plain rectangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerShape : ShapeRenderer2
{
	internal CutCornerShape(Canvas context, Single x, Single y, ShapeNode node)
		: base(context, x, y, node)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		var path = new GraphicsPath();
		var array = new PointF[12];
		var single = 0f;
		if (Item.Cursor.Items.Count <= 0)
		{
			// Example: bounds of 200 by 100 give s = 100 * 0.24 = 24.
			single = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}
		else
		{
			// Example: a token of 5400 on 200 by 100 bounds gives s = 100 * 5400 / 21600 = 25.
			single = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600f;
		}
		// A zero or negative token value, or an empty bounds, lands here.
		if (single <= 0f)
		{
			path.AddRectangle(bounds);
			path.CloseFigure();
		}
		else
		{
			// Points start at CurrentX and CurrentY rather than bounds.X and bounds.Y, so bounds
			// supplies only the size. The twelve points run clockwise on screen from the left
			// edge, stepping in and out around each notch.
			array[0] = new PointF(CurrentX, CurrentY + single);
			array[1] = new PointF(CurrentX + single, CurrentY + single);
			array[2] = new PointF(CurrentX + single, CurrentY);
			array[3] = new PointF(CurrentX + bounds.Width - single, CurrentY);
			array[4] = new PointF(CurrentX + bounds.Width - single, CurrentY + single);
			array[5] = new PointF(CurrentX + bounds.Width, CurrentY + single);
			array[6] = new PointF(CurrentX + bounds.Width, CurrentY + bounds.Height - single);
			array[7] = new PointF(CurrentX + bounds.Width - single, CurrentY + bounds.Height - single);
			array[8] = new PointF(CurrentX + bounds.Width - single, CurrentY + bounds.Height);
			array[9] = new PointF(CurrentX + single, CurrentY + bounds.Height);
			array[10] = new PointF(CurrentX + single, CurrentY + bounds.Height - single);
			array[11] = new PointF(CurrentX, CurrentY + bounds.Height - single);
			path.AddLine(array[0], array[1]);
			path.AddLine(array[1], array[2]);
			path.AddLine(array[2], array[3]);
			path.AddLine(array[3], array[4]);
			path.AddLine(array[4], array[5]);
			path.AddLine(array[5], array[6]);
			path.AddLine(array[6], array[7]);
			path.AddLine(array[7], array[8]);
			path.AddLine(array[8], array[9]);
			path.AddLine(array[9], array[10]);
			path.AddLine(array[10], array[11]);
			path.AddLine(array[11], array[0]);
			path.CloseFigure();
		}
		return path;
	}
}
