/*
 * Builds a 24-tooth sawtooth ring. The outer vertices sit every 15 degrees on the ellipse that
 * fills the bounds, and each tooth dips to a smaller concentric ellipse sized by the first
 * adjustment value, in 1/100000 of the height, or by a default of 38542.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape2 : ShapeBase
{
	internal ArcShape2(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float depth;
		if (ShapeContext.acwr != null && ShapeContext.acwr.lop.Count > 0)
		{
			// Both branches end with side equal to the height: it is the minimum when width is
			// greater and the maximum otherwise.
			if (width > height)
			{
				float side = Math.Min(width, height);
				depth = side * Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f;
			}
			else
			{
				float side = Math.Max(width, height);
				depth = side * Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f;
			}
		}
		else if (width > height)
		{
			float side = Math.Min(width, height);
			depth = side * 38542f / 100000f;
		}
		else
		{
			float side = Math.Max(width, height);
			depth = side * 38542f / 100000f;
		}
		// innerHeight works out to 2 × depth; for example, height 100, width 200 and default depth
		// 38.542 give margin 11.458, innerHeight 77.084 and innerWidth 154.168.
		float margin = bounds.Height / 2f - depth;
		float innerHeight = height - 2f * margin;
		float innerWidth = innerHeight * width / height;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		for (int i = 0; i < 24; i++)
		{
			// Sine is negated so that angles run counterclockwise on screen, where y grows
			// downward, and the int casts truncate each coordinate to whole pixels.
			array[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians(i * 15)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter.ToRadians(i * 15))) * (double)(height / 2f)));
			array[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians((i + 1) * 15)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter.ToRadians((i + 1) * 15))) * (double)(height / 2f)));
			// The inner vertex lies at the half-step angle 7.5 + 15i degrees, between the two
			// outer vertices.
			array[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians(7.5 + (double)i * 15.0)) * (double)(innerWidth / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter.ToRadians(7.5 + (double)i * 15.0))) * (double)(innerHeight / 2f)));
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
		}
		return graphicsPath;
	}
}
