using System.Drawing;
using System.Drawing.Drawing2D;

	/// <summary>
	/// Corners are stored in the order top-left, top-right, bottom-right, bottom-left, so
	/// AddPolygon joins them around the rectangle.
	/// </summary>
	internal class QuadShape : ShapeRenderer7
	{
		internal QuadShape(Canvas canvas, float left, float top, ShapeStyle5 style)
			: base(canvas, left, top, style)
		{
		}

		internal override GraphicsPath CreateBasePath(RectangleF bounds)
		{
			float left = bounds.X;
			float top = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			PointF[] corners = new PointF[4];
			corners[0] = new PointF(left, top);
			corners[1] = new PointF(left + width, top);
			corners[2] = new PointF(left + width, top + height);
			corners[3] = new PointF(left, top + height);
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(corners);
			return path;
		}
	}
