/*
 * Builds one open figure: a 300-degree arc of the ellipse inside rect, then three straight
 * segments that square off one corner of rect and end back at the arc's start point. Shape.Flip
 * picks the corner: 2 is top-right, 1 bottom-right, 3 top-left and 4 bottom-left. Any other value
 * returns an empty path. GraphicsPath joins each added segment to the end of the previous one.
 */
using MellaRio;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcFrameShape2 : ShapeRenderer7
{
	internal ArcFrameShape2(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (Shape.Flip)
		{
		case 2:
			graphicsPath.AddArc(x, y, width, height, -45f, 300f);
			// num3 and num4 are the arc's start point at 315 degrees. For a rect at 0,0 of width
			// 100, num3 is 50 + 50 × 0.7071 ≈ 85.36, so the last segment meets the arc.
			double num3 = x + width / 2f + width / 2f * Math.Cos(AngleConverter3.ToRadians(315.0));
			double num4 = y + height / 2f + height / 2f * Math.Sin(AngleConverter3.ToRadians(315.0));
			graphicsPath.AddLine(x + width / 2f, y, x + width, y);
			graphicsPath.AddLine(x + width, y, x + width, (float)num4);
			graphicsPath.AddLine(x + width, (float)num4, (float)num3, (float)num4);
			break;
		case 4:
			graphicsPath.AddArc(x, y, width, height, 90f, -300f);
			// Subtracting both terms reflects the 315-degree point through the centre to 135
			// degrees, just past where this counter-clockwise arc stops.
			double num5 = x + width / 2f - width / 2f * Math.Cos(AngleConverter3.ToRadians(315.0));
			double num6 = y + height / 2f - height / 2f * Math.Sin(AngleConverter3.ToRadians(315.0));
			graphicsPath.AddLine((float)num5, (float)num6, x, (float)num6);
			graphicsPath.AddLine(x, (float)num6, x, y + height);
			graphicsPath.AddLine(x, y + height, x + width / 2f, y + height);
			break;
		case 3:
			graphicsPath.AddArc(x, y, width, height, 270f, 300f);
			double num = x + width / 2f - width / 2f * Math.Cos(AngleConverter3.ToRadians(315.0));
			double num2 = y + height / 2f + height / 2f * Math.Sin(AngleConverter3.ToRadians(315.0));
			graphicsPath.AddLine((float)num, (float)num2, x, (float)num2);
			graphicsPath.AddLine(x, (float)num2, x, y);
			graphicsPath.AddLine(x, y, x + width / 2f, y);
			break;
		case 1:
			graphicsPath.AddArc(x, y, width, height, 45f, -300f);
			double num7 = x + width / 2f + width / 2f * Math.Cos(AngleConverter3.ToRadians(315.0));
			double num8 = y + height / 2f - height / 2f * Math.Sin(AngleConverter3.ToRadians(315.0));
			graphicsPath.AddLine(x + width / 2f, y + height, x + width, y + height);
			graphicsPath.AddLine(x + width, y + height, x + width, (float)num8);
			graphicsPath.AddLine(x + width, (float)num8, (float)num7, (float)num8);
			break;
		}
		return graphicsPath;
	}
}
