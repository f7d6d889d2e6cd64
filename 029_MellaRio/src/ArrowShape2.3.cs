/*
 * Builds a closed polygon for a left-right arrow with a full-height box in the middle, where two
 * arrowheads feed a horizontal shaft that passes through a rectangle centred across the width.
 * Shaft thickness, head half-spread and head length are fractions, in 1/100000, of the smaller
 * side. The box width is a fraction of the full width, and every fraction comes from the
 * adjustment values or from defaults.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape2 : ShapeBase
{
	internal ArrowShape2(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float shaft = 0f;
		float headSpread = 0f;
		float headLength = 0f;
		float middle = 0f;
		float size = Math.Min(bounds.Width, bounds.Height);
		// When adjustments exist, entries missing after the first take the defaults.
		if (ShapeContext.acwr != null && ShapeContext.acwr.lop.Count > 0)
		{
			shaft = size * (Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f);
			headSpread = size * (ShapeContext.acwr.lop.Count > 1 ? Convert.ToSingle(ShapeContext.acwr.lop[1]) : 25000f) / 100000f;
			headLength = size * (ShapeContext.acwr.lop.Count > 2 ? Convert.ToSingle(ShapeContext.acwr.lop[2]) : 25000f) / 100000f;
			middle = bounds.Width * (ShapeContext.acwr.lop.Count > 3 ? Convert.ToSingle(ShapeContext.acwr.lop[3]) : 48123f) / 100000f;
		}
		else
		{
			// 0.25 equals 25000/100000, so with no adjustments the shaft, head spread and head
			// length all come out as a quarter of the smaller side.
			shaft = size * 0.25f;
			headSpread = size * 25000f / 100000f;
			headLength = size * 25000f / 100000f;
			middle = bounds.Width * 48123f / 100000f;
		}
		// Points run from the left tip along the upper edge to the right tip and back along the
		// lower edge, where "- shaft / 2 + shaft" is mid-height plus half the shaft. For bounds
		// 0,0,200,100 with defaults, size is 100, shaft 25, headLength 25 and middle about 96.25,
		// so the box spans x 51.88 to 148.12 and the shaft spans y 37.5 to 62.5.
		PointF[] points = new PointF[18]
		{
			new PointF(bounds.X, bounds.Y + bounds.Height / 2f),
			new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - headSpread),
			new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaft / 2f),
			new PointF(bounds.X + (bounds.Width - middle) / 2f, bounds.Y + bounds.Height / 2f - shaft / 2f),
			new PointF(bounds.X + (bounds.Width - middle) / 2f, bounds.Y),
			new PointF(bounds.X + (bounds.Width - middle) / 2f + middle, bounds.Y),
			new PointF(bounds.X + (bounds.Width - middle) / 2f + middle, bounds.Y + bounds.Height / 2f - shaft / 2f),
			new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaft / 2f),
			new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - headSpread),
			new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f),
			new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + headSpread),
			new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaft / 2f + shaft),
			new PointF(bounds.X + (bounds.Width - middle) / 2f + middle, bounds.Y + bounds.Height / 2f - shaft / 2f + shaft),
			new PointF(bounds.X + (bounds.Width - middle) / 2f + middle, bounds.Y + bounds.Height),
			new PointF(bounds.X + (bounds.Width - middle) / 2f, bounds.Y + bounds.Height),
			new PointF(bounds.X + (bounds.Width - middle) / 2f, bounds.Y + bounds.Height / 2f - shaft / 2f + shaft),
			new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaft / 2f + shaft),
			new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + headSpread)
		};
		// AddPolygon closes the figure back to the left tip.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
