/*
 * Builds an outline that is mostly the ellipse inscribed in the bounds, with one quadrant swapped
 * for a square corner of the bounds. Shape.level picks the corner: 1 bottom-right, 2 top-right, 3
 * top-left, 4 bottom-left. Each case draws a 300-degree arc, then straight lines out to that
 * corner and back to where the arc began.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcCornerShape : ShapeRenderer4
{
	internal ArcCornerShape(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (Shape.level)
		{
		case 1:
		{
			graphicsPath.AddArc(x, y, width, height, 45f, -300f);
			// In y-down screen space this 315-degree point is the arc's 45-degree start. For
			// example, bounds (0,0,100,100) give (85.36, 85.36), so the last line closes the
			// outline where the arc began.
			double arcEndX = x + width / 2f + width / 2f * Math.Cos(AngleConverter4.DegreesToRadians(315.0));
			double arcEndY = y + height / 2f - height / 2f * Math.Sin(AngleConverter4.DegreesToRadians(315.0));
			graphicsPath.AddLine(x + width / 2f, y + height, x + width, y + height);
			graphicsPath.AddLine(x + width, y + height, x + width, (float)arcEndY);
			graphicsPath.AddLine(x + width, (float)arcEndY, (float)arcEndX, (float)arcEndY);
			break;
		}
		case 2:
		{
			graphicsPath.AddArc(x, y, width, height, -45f, 300f);
			double arcEndX = x + width / 2f + width / 2f * Math.Cos(AngleConverter4.DegreesToRadians(315.0));
			double arcEndY = y + height / 2f + height / 2f * Math.Sin(AngleConverter4.DegreesToRadians(315.0));
			graphicsPath.AddLine(x + width / 2f, y, x + width, y);
			graphicsPath.AddLine(x + width, y, x + width, (float)arcEndY);
			graphicsPath.AddLine(x + width, (float)arcEndY, (float)arcEndX, (float)arcEndY);
			break;
		}
		case 3:
		{
			graphicsPath.AddArc(x, y, width, height, 270f, 300f);
			// Here the computed point is the ellipse's 225-degree point, not the arc's 210-degree
			// end. GDI+ therefore joins the arc end to it before the lines reach the top-left
			// corner and return to the top-centre start.
			double arcEndX = x + width / 2f - width / 2f * Math.Cos(AngleConverter4.DegreesToRadians(315.0));
			double arcEndY = y + height / 2f + height / 2f * Math.Sin(AngleConverter4.DegreesToRadians(315.0));
			graphicsPath.AddLine((float)arcEndX, (float)arcEndY, x, (float)arcEndY);
			graphicsPath.AddLine(x, (float)arcEndY, x, y);
			graphicsPath.AddLine(x, y, x + width / 2f, y);
			break;
		}
		case 4:
		{
			graphicsPath.AddArc(x, y, width, height, 90f, -300f);
			double arcEndX = x + width / 2f - width / 2f * Math.Cos(AngleConverter4.DegreesToRadians(315.0));
			double arcEndY = y + height / 2f - height / 2f * Math.Sin(AngleConverter4.DegreesToRadians(315.0));
			graphicsPath.AddLine((float)arcEndX, (float)arcEndY, x, (float)arcEndY);
			graphicsPath.AddLine(x, (float)arcEndY, x, y + height);
			graphicsPath.AddLine(x, y + height, x + width / 2f, y + height);
			break;
		}
		}
		// A level outside 1 to 4 matches no case and yields an empty path.
		return graphicsPath;
	}
}
