/*
 * Builds an open path of eight straight segments, two per quadrant, that zig-zag between an outer
 * ellipse filling the bounds and a smaller inner ellipse. Each quadrant runs from the outer point
 * at a multiple of 90 degrees, in to the inner point 45 degrees further on, and back out to the
 * next outer point. The inner size comes from the first value in Shape.aorn.ktl divided by 100000,
 * or from 13542 when there is none.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

    internal class ArcLinesShape : ShapeRenderer7
	{
		internal ArcLinesShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
		{
		}
		internal override GraphicsPath CreateBasePath(RectangleF bounds)
		{
			float inset = 0f;
			float left = bounds.X;
			float top = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			// In both branches, size works out to the height: min(width, height) when wider,
			// max(width, height) otherwise.
			if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
			{
				if (width > height)
				{
					float size = Math.Min(width, height);
					inset = size * System.Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
				}
				else
				{
					float size = Math.Max(width, height);
					inset = size * System.Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
				}
			}
			else
			{
				if (width > height)
				{
					float size = Math.Min(width, height);
					inset = size * 13542f / 100000f;
				}
				else
				{
					float size = Math.Max(width, height);
					inset = size * 13542f / 100000f;
				}
			}
			// innerHeight reduces to 2 * inset. For example, with height 100, width 200 and the
			// default: inset = 13.542, halfGap = 36.458, innerHeight = 27.084, and innerWidth =
			// 54.168, which keeps the bounds' aspect ratio.
			float halfGap = height / 2f - inset;
			float innerHeight = height - 2f * halfGap;
			float innerWidth = innerHeight * width / height;
			GraphicsPath path = new GraphicsPath();
			PointF[] points = new PointF[3];
			for (int i = 0; i < 4; i++)
			{
				// Y is negated because screen Y grows downward, so increasing angles go
				// counterclockwise on screen.
				points[0] = new PointF((float)((double)(left + width / 2f) + Math.Cos(AngleConverter3.ToRadians(i * 90)) * (double)width / 2.0), (float)((double)(top + height / 2f) + -Math.Sin(AngleConverter3.ToRadians(i * 90)) * (double)height / 2.0));
				points[1] = new PointF((float)((double)(left + width / 2f) + Math.Cos(AngleConverter3.ToRadians(45 + i * 90)) * (double)innerWidth / 2.0), (float)((double)(top + height / 2f) + -Math.Sin(AngleConverter3.ToRadians(45 + i * 90)) * (double)innerHeight / 2.0));
				points[2] = new PointF((float)((double)(left + width / 2f) + Math.Cos(AngleConverter3.ToRadians((i + 1) * 90)) * (double)width / 2.0), (float)((double)(top + height / 2f) + -Math.Sin(AngleConverter3.ToRadians((i + 1) * 90)) * (double)height / 2.0));
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
			}
			return path;
		}
	}
