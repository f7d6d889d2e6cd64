/*
 * Builds the outline as one rectangle filling the given bounds, with no adjustment values or
 * orientation cases.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

	internal class RectangleShape : ShapeRenderer7
	{
		internal RectangleShape(Canvas canvas, float left, float top, ShapeStyle5 style)
			: base(canvas, left, top, style)
		{
		}

		internal override GraphicsPath CreateBasePath(RectangleF bounds)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(bounds);
			return path;
		}
	}
