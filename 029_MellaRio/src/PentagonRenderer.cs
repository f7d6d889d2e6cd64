/*
 * Builds a five-pointed star outline for a shape's bounds. Ten vertices alternate between an outer
 * ellipse and a smaller inner one, and the outer size is stretched so the star's points reach the
 * edges of the bounds. Levels 1 and 4 give a star with its point upward, levels 2 and 3 the same
 * star flipped vertically, and any other level an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonRenderer : ShapeRenderer4
{
	#region Constructor

	internal PentagonRenderer(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape)
	{
	}

	#endregion

	#region CallMethodRegion

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		int index;
		PointF[] array;
		GraphicsPath graphicsPath;
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float inset = height / 2f * 0.4f;
		// The outer points at 90° and 234° span height/2*(1+sin54°), so this scaling makes that
		// span equal bounds.Height; for a bounds height of 100 it gives about 110.6.
		height = (float)(2f * height / (1.0 + Math.Sin(AngleConverter4.DegreesToRadians(54d))));
		width = (float)(width / Math.Cos(AngleConverter4.DegreesToRadians(18d)));
		// The inner size is what remains after a margin on each side: for height 100, inset is 20,
		// margin 36 and innerHeight about 38.6, and innerWidth keeps the outer aspect ratio.
		float margin = bounds.Height / 2f - inset + 6f;
		float innerHeight = height - 2f * margin;
		float innerWidth = innerHeight * width / height;
		// Shifts left so the leftmost outer point, at cos162° = -cos18°, lands on bounds.X.
		x = (float)(x - width * (1.0 - Math.Cos(AngleConverter4.DegreesToRadians(18d))) / 2.0);
		graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		array = new System.Drawing.PointF[3];
		switch (Shape.level)
		{
			case 1:
			case 4:
				index = 0;
				while (index < 5)
				{
					// Outer vertices sit at 18+72i degrees and inner ones halfway between, at
					// 54+72i. The sine is negated because screen y grows downward, and each
					// coordinate is truncated to a whole pixel.
					array[0] = new System.Drawing.PointF((float)((int)(x + width / 2f + Math.Cos(AngleConverter4.DegreesToRadians(18 + index * 72)) * width / 2.0)), (float)((int)(y + height / 2f + -Math.Sin(AngleConverter4.DegreesToRadians(18 + index * 72)) * height / 2.0)));
					array[1] = new System.Drawing.PointF((float)((int)(x + width / 2f + Math.Cos(AngleConverter4.DegreesToRadians(54 + index * 72)) * innerWidth / 2.0)), (float)((int)(y + height / 2f + -Math.Sin(AngleConverter4.DegreesToRadians(54 + index * 72)) * innerHeight / 2.0)));
					array[2] = new System.Drawing.PointF((float)((int)(x + width / 2f + Math.Cos(AngleConverter4.DegreesToRadians(18 + (index + 1) * 72)) * width / 2.0)), (float)((int)(y + height / 2f + -Math.Sin(AngleConverter4.DegreesToRadians(18 + (index + 1) * 72)) * height / 2.0)));
					graphicsPath.AddLine(array[0], array[1]);
					graphicsPath.AddLine(array[1], array[2]);
					index++;
				}
				break;
			case 2:
			case 3:
				index = 0;
				while (index < 5)
				{
					// The same points mirrored within the scaled height, so the single point faces
					// down.
					array[0] = new System.Drawing.PointF((float)((int)(x + width / 2f + Math.Cos(AngleConverter4.DegreesToRadians(18 + index * 72)) * width / 2.0)), (float)((int)(y + height - (height / 2f + -Math.Sin(AngleConverter4.DegreesToRadians(18 + index * 72)) * height / 2.0))));
					array[1] = new System.Drawing.PointF((float)((int)(x + width / 2f + Math.Cos(AngleConverter4.DegreesToRadians(54 + index * 72)) * innerWidth / 2.0)), (float)((int)(y + height - (height / 2f + -Math.Sin(AngleConverter4.DegreesToRadians(54 + index * 72)) * innerHeight / 2.0))));
					array[2] = new System.Drawing.PointF((float)((int)(x + width / 2f + Math.Cos(AngleConverter4.DegreesToRadians(18 + (index + 1) * 72)) * width / 2.0)), (float)((int)(y + height - (height / 2f + -Math.Sin(AngleConverter4.DegreesToRadians(18 + (index + 1) * 72)) * height / 2.0))));
					graphicsPath.AddLine(array[0], array[1]);
					graphicsPath.AddLine(array[1], array[2]);
					index++;
				}
				break;
		}
		return graphicsPath;
	}

	#endregion
}
