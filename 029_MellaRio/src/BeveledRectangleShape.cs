/*
 * Outlines a rectangle with all four corners cut off by equal 45-degree bevels and returns it as a
 * closed GraphicsPath. The bevel size comes from the first token on the shape's canvas, or from a
 * default when the canvas has no tokens.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BeveledRectangleShape : ShapeRenderer4
{
	internal BeveledRectangleShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num;
		// With no tokens the bevel is 30% of the shorter side, so a 100 by 60 rectangle gives 18.
		if (Shape.canvas.Tokens.Count <= 0)
		{
			num = Math.Min(rect.Width, rect.Height) * 0.3f;
		}
		else
		{
			// Token values are on a 21600 scale, so 5400 yields a quarter of the shorter side.
			num = Math.Min(rect.Width, rect.Height) * (System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f);
		}
		// A zero or negative bevel falls back to the plain rectangle.
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(rect);
			graphicsPath.CloseFigure();
		}
		else
		{
			// Corners are placed from StartX and StartY rather than rect.X and rect.Y, and they
			// run clockwise on screen starting from the top edge.
			PointF[] array = new PointF[8];
			array[0] = new PointF(num + StartX, StartY);
			array[1] = new PointF(rect.Width - num + StartX, StartY);
			array[2] = new PointF(rect.Width + StartX, num + StartY);
			array[3] = new PointF(rect.Width + StartX, rect.Height - num + StartY);
			array[4] = new PointF(rect.Width - num + StartX, rect.Height + StartY);
			array[5] = new PointF(num + StartX, rect.Height + StartY);
			array[6] = new PointF(StartX, rect.Height - num + StartY);
			array[7] = new PointF(StartX, num + StartY);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[4]);
			graphicsPath.AddLine(array[4], array[5]);
			graphicsPath.AddLine(array[5], array[6]);
			graphicsPath.AddLine(array[6], array[7]);
			graphicsPath.AddLine(array[7], array[0]);
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}
}
