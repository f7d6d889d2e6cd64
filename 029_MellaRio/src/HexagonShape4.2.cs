/*
 * Builds a closed six-sided outline: the left and right corners sit at mid-height, and the top and
 * bottom edges are pulled in from each side by an inset. The inset comes from the first geometry
 * adjustment or a default, and a plain rectangle is used when the inset is not positive.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonShape4 : ElementRenderer
{
	internal HexagonShape4(Canvas A_0, float A_1, float A_2, DiagramShape A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num = 0f;
		// The inset is a fraction of the shorter side: 0.24 by default, otherwise the adjustment
		// divided by 21600. A 100x50 box with no adjustments gives 50*0.24 = 12.
		num = ((element.Geometry.Adjustments.Count <= 0) ? (Math.Min(A_0.Width, A_0.Height) * 0.24f) : (Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(((ShapeProperty)element.Geometry.Adjustments[0]).Value()) / 21600f));
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(A_0);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Corners are offset from initialX and initialY, and A_0 supplies only the width and
		// height.
		PointF[] array = new PointF[6]
		{
			new PointF(num + initialX, initialY),
			new PointF(A_0.Width - num + initialX, initialY),
			new PointF(A_0.Width + initialX, A_0.Height / 2f + initialY),
			new PointF(A_0.Width - num + initialX, A_0.Height + initialY),
			new PointF(num + initialX, A_0.Height + initialY),
			new PointF(initialX, A_0.Height / 2f + initialY)
		};
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
