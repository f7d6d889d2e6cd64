/*
 * Builds a 32-point zigzag outline around an ellipse filling the bounds. Tips lie on the outer
 * ellipse every 11.25°, and valleys lie on an inner ellipse offset by 5.625°. The inner ellipse's
 * size comes from the first adjustment value, or from a default of 38542 hundred-thousandths.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

	internal class SpokedWheelShape : ShapeRenderer7
	{
		internal SpokedWheelShape(Canvas canvas, float left, float top, ShapeStyle5 style)
			: base(canvas, left, top, style)
		{
		}

		internal override GraphicsPath CreateBasePath(RectangleF bounds)
		{
			float left = bounds.X;
			float top = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			float depth = 0f;
			// Both branches scale the height, since Min picks it when width exceeds height and Max
			// picks it otherwise.
			if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
			{
				if (width > height)
				{
					depth = System.Math.Min(width, height) * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
				}
				else
				{
					depth = System.Math.Max(width, height) * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
				}
			}
			else
			{
				if (width > height)
				{
					depth = System.Math.Min(width, height) * 38542f / 100000f;
				}
				else
				{
					depth = System.Math.Max(width, height) * 38542f / 100000f;
				}
			}
			// Height 100 with the default gives depth 38.542, inset 11.458 and innerHeight 77.084;
			// the inner width keeps the bounds' aspect ratio.
			float inset = bounds.Height / 2f - depth;
			float innerHeight = height - 2f * inset;
			float innerWidth = innerHeight * width / height;
			GraphicsPath path = new GraphicsPath();
			PointF[] points = new PointF[3];
			for (int i = 0; i < 32; i++)
			{
				points[0] = new PointF((int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians((double)i * 11.25)) * (double)width / 2.0), (int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians((double)i * 11.25)) * (double)height / 2.0));
				points[2] = new PointF((int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians((double)(i + 1) * 11.25)) * (double)width / 2.0), (int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians((double)(i + 1) * 11.25)) * (double)height / 2.0));
				// Y uses the negated sine because screen y grows downward, and each point is
				// truncated to whole numbers.
				points[1] = new PointF((int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(5.625 + (double)i * 11.25)) * (double)innerWidth / 2.0), (int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(5.625 + (double)i * 11.25)) * (double)innerHeight / 2.0));
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
			}
			return path;
		}
	}
