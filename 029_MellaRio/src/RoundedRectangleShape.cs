/*
 * Builds a rectangle path whose corners are rounded by quarter-circle arcs. The radius comes from
 * the first preset adjustment value, or 0.2 of the shorter side when there is none.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Web;

internal class RoundedRectangleShape : ElementRenderer
{
    internal RoundedRectangleShape(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
    {
    }

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		float l_arc;
		if (this.element.Geometry.PresetAdjItems.Count > 0)
		{
			// Adjustment on a 21600 scale times the shorter side gives the radius. For example, a
			// 100×60 rectangle with 5400 gives 15, so the arc squares are 30 across.
			l_arc = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(((ShapeProperty)this.element.Geometry.PresetAdjItems[0]).GetFmla()) / 21600f;
		}
		else
			l_arc = Math.Min(rect.Width, rect.Height) * 0.2f;

		GraphicsPath path = new GraphicsPath();
		// A zero or negative radius falls back to a plain rectangle.
		if (l_arc <= 0)
		{
			path.AddRectangle(rect);
			path.CloseFigure();
			return path;
		}

		float l_dia = l_arc * 2;
		SizeF l_size = new SizeF(l_dia, l_dia);
		RectangleF l_rectf = new RectangleF(rect.Location, l_size);
		// The corners are added clockwise from top-left by moving one square. GraphicsPath joins
		// consecutive arcs with straight edges, and CloseFigure closes the left side.
		path.AddArc(l_rectf, 180, 90);
		l_rectf.X = rect.Right - l_dia;
		path.AddArc(l_rectf, 270, 90);
		l_rectf.Y = rect.Bottom - l_dia;
		path.AddArc(l_rectf, 0, 90);
		l_rectf.X = rect.Left;
		path.AddArc(l_rectf, 90, 90);
		path.CloseFigure();

		return path;
	}
}
