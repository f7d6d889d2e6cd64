/*
 * Builds a diamond outline through the midpoints of the bounding rectangle's four edges. An open
 * horizontal line joins the left and right vertices, so a stroke of the path also draws that
 * diagonal.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Web;

internal class DiamondShape3 : ElementRenderer
{
    internal DiamondShape3(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
    {
    }

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		float l_X = rect.X;
		float l_Y = rect.Y;
		float l_W = rect.Width;
		float l_H = rect.Height;

		PointF[] l_points = new PointF[]
			{
				new PointF(l_X + l_W / 2.0f, l_Y),
				new PointF(l_X + l_W, l_Y + l_H / 2.0f),
				new PointF(l_X + l_W / 2.0f, l_Y + l_H),
				new PointF(l_X, l_Y + l_H / 2.0f),				
			};

		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(l_points);
		// This line is not part of the closed polygon; it runs from the left vertex to the right
		// vertex at half the height.
		path.AddLine(l_X, l_Y + l_H / 2.0f, l_X + l_W, l_Y + l_H / 2.0f);
		return path;
	}
}
