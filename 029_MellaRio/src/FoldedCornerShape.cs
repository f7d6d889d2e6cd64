/*
 * Builds a closed twelve-edge outline for the shape's bounds: a cross-like polygon made by cutting
 * an equal square notch from each corner. It returns the plain bounds rectangle when the notch
 * size is zero or negative. The notch size comes from the first token in the canvas's aefw list
 * when one exists, and otherwise from a fixed fraction of the shorter side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FoldedCornerShape : ShapeRenderer4
{
	internal FoldedCornerShape(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[12];
		float num = 0f;
		// With no token, the notch is 24% of the shorter side, so bounds of 100 by 50 give a notch
		// of 12.
		if (Shape.canvas.aefw.Count <= 0)
		{
			num = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}
		else
		{
			// The token value is read as a share of 21600 applied to the shorter side, so 5400 on
			// bounds of 100 by 50 gives 50 * 5400 / 21600 = 12.5.
			num = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600f;
		}
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Vertices run clockwise on screen from the left edge. They are offset by StartX and
		// StartY, not by bounds.X and bounds.Y.
		array[0] = new PointF(StartX, num + StartY);
		array[1] = new PointF(num + StartX, num + StartY);
		array[2] = new PointF(num + StartX, StartY);
		array[3] = new PointF(bounds.Width - num + StartX, StartY);
		array[4] = new PointF(bounds.Width - num + StartX, num + StartY);
		array[5] = new PointF(bounds.Width + StartX, num + StartY);
		array[6] = new PointF(bounds.Width + StartX, bounds.Height - num + StartY);
		array[7] = new PointF(bounds.Width - num + StartX, bounds.Height - num + StartY);
		array[8] = new PointF(bounds.Width - num + StartX, bounds.Height + StartY);
		array[9] = new PointF(num + StartX, bounds.Height + StartY);
		array[10] = new PointF(num + StartX, bounds.Height - num + StartY);
		array[11] = new PointF(StartX, bounds.Height - num + StartY);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[7]);
		graphicsPath.AddLine(array[7], array[8]);
		graphicsPath.AddLine(array[8], array[9]);
		graphicsPath.AddLine(array[9], array[10]);
		graphicsPath.AddLine(array[10], array[11]);
		graphicsPath.AddLine(array[11], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
