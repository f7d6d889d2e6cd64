/*
 * Builds a six-pointed star in the same way as the seven-point badge. The first adjustment value,
 * defaulting to 28868, scales the inset from the height. The width is widened by 1/cos 30° and x
 * is shifted left to stay centered. Six passes then add tip-notch-tip lines at 60-degree steps,
 * with each notch halfway between its tips.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SixPointBadgeShape : ShapeRenderer7
{
	internal SixPointBadgeShape(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		float inset = 0f;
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
			inset = Math.Min(width, height) * 28868f / 100000f;
		}
		else
		{
			inset = Math.Max(width, height) * 28868f / 100000f;
		}
		width = (float)(width / Math.Cos(AngleConverter3.ToRadians(30d)));
		// Example: a 120 by 100 rect with the default inset of 28.868 gives width 138.56, x
		// shifted left by 9.28, margin 21.132, and a notch ellipse about 80.0 wide by 57.74 high.
		float margin = height / 2f - inset;
		float innerHeight = height - 2f * margin;
		float innerWidth = innerHeight * width / height;
		x = (float)(x - width * (1d - Math.Cos(AngleConverter3.ToRadians(30d))) / 2d);
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[3];
		for (int i = 0; i < 6; i++)
		{
			points[0] = new PointF((int)(x + width / 2f + Math.Cos(AngleConverter3.ToRadians(-30 + i * 60)) * width / 2d), (int)(y + height / 2f - Math.Sin(AngleConverter3.ToRadians(-30 + i * 60)) * height / 2d));
			points[2] = new PointF((int)(x + width / 2f + Math.Cos(AngleConverter3.ToRadians(-30 + (i + 1) * 60)) * width / 2d), (int)(y + height / 2f - Math.Sin(AngleConverter3.ToRadians(-30 + (i + 1) * 60)) * height / 2d));
			points[1] = new PointF((int)(x + width / 2f + Math.Cos(AngleConverter3.ToRadians(i * 60)) * innerWidth / 2d), (int)(y + height / 2f - Math.Sin(AngleConverter3.ToRadians(i * 60)) * innerHeight / 2d));
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
		}
		return graphicsPath;
	}
}
