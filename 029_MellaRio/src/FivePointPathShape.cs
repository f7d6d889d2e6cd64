/*
 * Builds a closed five-sided outline inside a box of the given width and height. The box is placed
 * by StartX and StartY from the base renderer, not by the rectangle's own X and Y. Shape.level
 * chooses whether the pentagon points up or down.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FivePointPathShape : ShapeRenderer4
{
	internal FivePointPathShape(Canvas shapeType, float X, float Y, Shape shape)
		: base(shapeType, X, Y, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[5];
		int direction = Shape.level;
		switch (direction)
		{
		// Levels 1 and 4 put the apex at top centre, with the side points 24% of the half-height
		// above the middle. A 100 by 100 box at the origin gives (50,0), (100,38), (81,100),
		// (19,100), (0,38).
		case 1:
		case 4:
			array[0] = new PointF(A_0.Width / 2f + StartX, StartY);
			array[1] = new PointF(A_0.Width + StartX, A_0.Height / 2f - A_0.Height / 2f * 0.24f + StartY);
			array[2] = new PointF(A_0.Width / 2f + A_0.Width / 2f * 0.62f + StartX, A_0.Height + StartY);
			array[3] = new PointF(A_0.Width / 2f - A_0.Width / 2f * 0.62f + StartX, A_0.Height + StartY);
			array[4] = new PointF(StartX, A_0.Height / 2f - A_0.Height / 2f * 0.24f + StartY);
			break;
		// Levels 2 and 3 mirror that vertically, so the same box gives (19,0), (81,0), (100,62),
		// (50,100), (0,62).
		case 2:
		case 3:
			array[0] = new PointF(StartX + A_0.Width / 2f * 0.38f, StartY);
			array[1] = new PointF(A_0.Width / 2f + A_0.Width / 2f * 0.62f + StartX, StartY);
			array[2] = new PointF(A_0.Width + StartX, A_0.Height / 2f + A_0.Height / 2f * 0.24f + StartY);
			array[3] = new PointF(A_0.Width / 2f + StartX, StartY + A_0.Height);
			array[4] = new PointF(StartX, A_0.Height / 2f + A_0.Height / 2f * 0.24f + StartY);
			break;
		}
		// Five explicit edges run back to the first point, and CloseFigure then marks the figure
		// as closed for filling and line joins.
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
