using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Written (CellPainter.DrawPlus): a plus sign whose four arms are cut from the corners of the box by the
/// same inset, a share of the shorter side (the first stored value over 21600, 0.25 by default).
/// </summary>
internal class PlusShape : ShapeRenderer4
{
	internal PlusShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num;
		if (Shape.canvas.Tokens.Count <= 0)
		{
			num = Math.Min(rect.Width, rect.Height) * 0.25f;
		}
		else
		{
			num = Math.Min(rect.Width, rect.Height) * (System.Convert.ToSingle(((PathToken)Shape.canvas.Tokens[0]).Value) / 21600f);
		}
		// No inset leaves nothing to cut: the plain rectangle, as BeveledRectangleShape draws it.
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(rect);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Points run clockwise from the left end of the top arm, three at each arm.
		PointF[] array = new PointF[12];
		array[0] = new PointF(num + StartX, StartY);
		array[1] = new PointF(rect.Width - num + StartX, StartY);
		array[2] = new PointF(rect.Width - num + StartX, num + StartY);
		array[3] = new PointF(rect.Width + StartX, num + StartY);
		array[4] = new PointF(rect.Width + StartX, rect.Height - num + StartY);
		array[5] = new PointF(rect.Width - num + StartX, rect.Height - num + StartY);
		array[6] = new PointF(rect.Width - num + StartX, rect.Height + StartY);
		array[7] = new PointF(num + StartX, rect.Height + StartY);
		array[8] = new PointF(num + StartX, rect.Height - num + StartY);
		array[9] = new PointF(StartX, rect.Height - num + StartY);
		array[10] = new PointF(StartX, num + StartY);
		array[11] = new PointF(num + StartX, num + StartY);
		graphicsPath.AddPolygon(array);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
