/*
 * Draws a ten-spike star inside the given bounds. Each loop pass adds two lines, from an outer
 * vertex in to an inner vertex and back out to the next outer vertex. Outer vertices are spaced 36
 * degrees apart, starting at 18 degrees, and inner vertices sit halfway between them. The first
 * geometry adjust value sets how deep the spikes reach, in units of 1/100000. Without an adjust
 * value the default is 42533.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarShape : ShapeRenderer7
{
	internal StarShape(Canvas canvas, float x, float y, ShapeStyle5 style)
		: base(canvas, x, y, style)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float inset = 0f;
		if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0)
		{
			// The base side is the shorter side when width is greater than height. Otherwise it is
			// the larger side, which also covers the square case.
			if (width > height)
			{
				inset = System.Math.Min(width, height) * System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f;
			}
			else
			{
				inset = System.Math.Max(width, height) * System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f;
			}
		}
		else if (width > height)
		{
			inset = System.Math.Min(width, height) * 42533f / 100000f;
		}
		else
		{
			inset = System.Math.Max(width, height) * 42533f / 100000f;
		}
		width = (float)(width / System.Math.Cos(AngleConverter3.ToRadians(18d)));
		float offset = bounds.Height / 2f - inset;
		// This equals 2 × inset, so the inner radius is inset. For 100×100 this gives innerHeight
		// 85.066 and innerWidth about 89.44.
		float innerHeight = height - 2f * offset;
		float innerWidth = innerHeight * width / height;
		left = (float)(left - width * (1d - System.Math.Cos(AngleConverter3.ToRadians(18d))) / 2d);
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[3];
		for (int index = 0; index < 10; index++)
		{
			// Sine is negated so that angles run counter-clockwise on a y-down surface. Each
			// coordinate is truncated to a whole number.
			points[0] = new PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(18 + index * 36)) * width / 2d), (float)(int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(18 + index * 36)) * height / 2d));
			points[2] = new PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(18 + (index + 1) * 36)) * width / 2d), (float)(int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(18 + (index + 1) * 36)) * height / 2d));
			points[1] = new PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(36 + index * 36)) * innerWidth / 2d), (float)(int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(36 + index * 36)) * innerHeight / 2d));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
