/*
 * Builds the outline of a block arrow inside a bounding rectangle as a GraphicsPath. The point
 * where the head starts and the thickness of the shaft come from the canvas adjustment tokens,
 * each read as a fraction of 21600 of the width or height, with fixed fractions used when no
 * tokens apply. Shape.level picks whether the tip sits on the right edge (levels 1, 2) or the left
 * edge (levels 3, 4), and a shaft of zero or negative height switches to simpler outlines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class ArrowShape8 : ShapeRenderer4
{
	internal ArrowShape8(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float shaftHeight = 1f;
		float headOffset = 1f;
		PointF[] points = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		int count = Shape.canvas.Adjustments.Count;
		if (count == 1)
		{
			// With one token, code 327 marks it as the head position and the shaft keeps its
			// default thickness; any other code treats it as the inset of the shaft from the top
			// and the bottom. Example: value 10800 on a 200-wide box gives headOffset 100.
			if (((PathToken)Shape.canvas.Adjustments[0]).Code == 327)
			{
				headOffset = System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f * bounds.Width;
				shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
			}
			else
			{
				headOffset = bounds.Width * 0.74703705f;
				// Example: value 5400 on a height of 100 gives an inset of 25 on each side, so
				// shaftHeight is 50.
				shaftHeight = bounds.Height - 2f * (System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f * bounds.Height);
			}
		}
		else if (count == 2)
		{
			headOffset = System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f * bounds.Width;
			shaftHeight = bounds.Height - 2f * (System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f * bounds.Height);
		}
		else
		{
			shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
			headOffset = bounds.Width * 0.74703705f;
		}

		// A shaft with no height has two special outlines. A head at the full width gives three
		// open lines: the midline plus the right edge. A head at or before zero gives a closed
		// triangle. Any other offset falls through to the general path.
		if (shaftHeight <= 0f)
		{
			if (headOffset == bounds.Width)
			{
				points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
				points[3] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddLine(points[0], points[2]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				return graphicsPath;
			}
			if (headOffset <= 0f)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
				points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[0]);
				return graphicsPath;
			}
		}

		// The shaft edges are centred vertically: height 100, shaftHeight 50 and Y 0 give shaftTop
		// 25 and shaftBottom 75.
		float shaftTop = (bounds.Height - shaftHeight) / 2f + bounds.Y;
		float shaftBottom = bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y;
		// In levels 3 and 4, headOffset is measured back from the right edge. Levels outside 1 to
		// 4 leave all seven points at the origin.
		switch (Shape.level)
		{
		case 1:
		case 2:
			points[0] = new PointF(bounds.X, shaftTop);
			points[1] = new PointF(headOffset + bounds.X, shaftTop);
			points[2] = new PointF(headOffset + bounds.X, bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
			points[4] = new PointF(headOffset + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF(headOffset + bounds.X, shaftBottom);
			points[6] = new PointF(bounds.X, shaftBottom);
			break;
		case 3:
		case 4:
			points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
			points[1] = new PointF(bounds.Width - headOffset + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width - headOffset + bounds.X, shaftTop);
			points[3] = new PointF(bounds.Width + bounds.X, shaftTop);
			// This y equals shaftBottom, written in a different form.
			points[4] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + shaftHeight + bounds.Y);
			points[5] = new PointF(bounds.Width - headOffset + bounds.X, shaftBottom);
			points[6] = new PointF(bounds.Width - headOffset + bounds.X, bounds.Height + bounds.Y);
			break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
