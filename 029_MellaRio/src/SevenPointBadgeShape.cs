/*
 * Builds a seven-pointed star outline whose inner notch radius grows with the shape's first
 * adjustment value. The outer ellipse is stretched beyond rect and shifted left. Each of seven
 * passes then adds a line from a tip to a notch and on to the next tip, with coordinates truncated
 * to whole units.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SevenPointBadgeShape : ShapeRenderer7
{
	internal SevenPointBadgeShape(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		float inset = 0f;
		// Both branches resolve to the height, because a wide shape takes the smaller side and a
		// tall or square one takes the larger. The default 35591 on a rect 100 high gives an inset
		// of 35.591.
		if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
		{
			if (width > height)
			{
				inset = Math.Min(width, height) * Convert.ToSingle(this.Shape.Adjustments.Values[0]) / 100000f;
			}
			else
			{
				inset = Math.Max(width, height) * Convert.ToSingle(this.Shape.Adjustments.Values[0]) / 100000f;
			}
		}
		else if (width > height)
		{
			inset = Math.Min(width, height) * 35591f / 100000f;
		}
		else
		{
			inset = Math.Max(width, height) * 35591f / 100000f;
		}
		height = (float)(2f * height / (1d + Math.Sin(AngleConverter3.ToRadians(64.28571428571429))));
		width = (float)(width / Math.Cos(AngleConverter3.ToRadians(12.857142857142858)));
		float margin = rect.Height / 2f - inset;
		// Continuing that example, height grows to about 105.21, margin is 14.409, and the notch
		// ellipse is about 76.39 high.
		float innerHeight = height - 2f * margin;
		float innerWidth = innerHeight * width / height;
		x = (float)(x - width * (1d - Math.Cos(AngleConverter3.ToRadians(12.857142857142858))) / 2d);
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[3];
		for (int i = 0; i < 7; i++)
		{
			// The expression i * 360 / 7 uses integer division, so tips step by 51 or 52 degrees,
			// and the seventh pass ends at 348 degrees, back at the first tip.
			points[0] = new PointF((int)(x + width / 2f + Math.Cos(AngleConverter3.ToRadians(-12 + i * 360 / 7)) * width / 2d), (int)(y + height / 2f - Math.Sin(AngleConverter3.ToRadians(-12 + i * 360 / 7)) * height / 2d));
			points[2] = new PointF((int)(x + width / 2f + Math.Cos(AngleConverter3.ToRadians(-12 + (i + 1) * 360 / 7)) * width / 2d), (int)(y + height / 2f - Math.Sin(AngleConverter3.ToRadians(-12 + (i + 1) * 360 / 7)) * height / 2d));
			points[1] = new PointF((int)(x + width / 2f + Math.Cos(AngleConverter3.ToRadians(12 + i * 360 / 7)) * innerWidth / 2d), (int)(y + height / 2f - Math.Sin(AngleConverter3.ToRadians(12 + i * 360 / 7)) * innerHeight / 2d));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
