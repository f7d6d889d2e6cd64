/*
 * Builds the outline path for a rectangle with rounded corners. The corner radius is the shorter
 * side times the first aefw entry over 21600, or times 0.2 when there is none. A non-positive
 * radius gives a plain rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

internal class RoundedRectangleRenderer : ShapeRenderer4
{
	internal RoundedRectangleRenderer(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		float radius;

		if( Shape.canvas.aefw.Count > 0)
		{
			radius = Math.Min( bounds.Width, bounds.Height) * Convert.ToSingle( ((PathToken)Shape.canvas.aefw[0]).Value) / 21600f;
		}
		else
		{
			radius = Math.Min( bounds.Width, bounds.Height) * 0.2f;
		}

		if( radius <= 0f)
		{
			path.AddRectangle(bounds);
			path.CloseFigure();
			return path;
		}

		float diameter = radius * 2f;
		SizeF cornerSize = new SizeF(diameter, diameter);
		RectangleF corner = new RectangleF(bounds.Location, cornerSize);
		// Corner arcs run clockwise from the top-left at 180, 270, 0 and 90 degrees, moving one
		// square between them. For example, bounds of 100x60 with radius 12 put 24-unit squares at
		// x 0 and 76, and y 0 and 36.
		path.AddArc(corner, 180f, 90f);
		corner.X = bounds.Right - diameter;
		path.AddArc(corner, 270f, 90f);
		corner.Y = bounds.Bottom - diameter;
		path.AddArc(corner, 0f, 90f);
		corner.X = bounds.Left;
		path.AddArc(corner, 90f, 90f);
		path.CloseFigure();
		return path;
	}
}
