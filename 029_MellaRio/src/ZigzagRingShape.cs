/*
 * Builds a four-pointed star path inside the bounds. The outer tips touch the edge midpoints, and
 * the inner corners lie on a smaller ellipse sized from the canvas's first adjustment.
 */
using System;

internal class ZigzagRingShape : ShapeRenderer4
{
	internal ZigzagRingShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float depth = 0f;
		if (Shape.canvas.adjustments.Count > 0)
		{
			// The adjustment maps to a depth fraction of 1 - value / 10800, so 5400 gives 0.5 and
			// 0 gives 1; without adjustments a fixed fraction is used.
			depth = 1f - System.Convert.ToSingle(((PathToken)Shape.canvas.adjustments[0]).Value) / 10800f;
		}
		else
		{
			depth = 0.24898148f;
		}
		// With height 100, width 200 and fraction 0.5, depth is 25, inset 25, innerHeight 50 and
		// innerWidth 100. This keeps the inner ellipse in the bounds' aspect ratio.
		depth = height / 2f * depth;
		float inset = height / 2f - depth;
		float innerHeight = height - 2f * inset;
		float innerWidth = innerHeight * width / height;
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[3];
		for (int i = 0; i < 4; i++)
		{
			// Sine is negated because screen y grows downward, so rising angles step
			// counterclockwise on screen. Each pass adds two lines, from one tip through the inner
			// point at 45 degrees to the next tip.
			points[0] = new System.Drawing.PointF((float)(x + width / 2f + System.Math.Cos(AngleConverter4.DegreesToRadians(i * 90)) * width / 2.0), (float)(y + height / 2f + -System.Math.Sin(AngleConverter4.DegreesToRadians(i * 90)) * height / 2.0));
			points[1] = new System.Drawing.PointF((float)(x + width / 2f + System.Math.Cos(AngleConverter4.DegreesToRadians(45 + i * 90)) * innerWidth / 2.0), (float)(y + height / 2f + -System.Math.Sin(AngleConverter4.DegreesToRadians(45 + i * 90)) * innerHeight / 2.0));
			points[2] = new System.Drawing.PointF((float)(x + width / 2f + System.Math.Cos(AngleConverter4.DegreesToRadians((i + 1) * 90)) * width / 2.0), (float)(y + height / 2f + -System.Math.Sin(AngleConverter4.DegreesToRadians((i + 1) * 90)) * height / 2.0));
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
		}
		return graphicsPath;
	}
}
