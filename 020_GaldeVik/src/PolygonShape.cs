/*
 * Holds a polygon as its own copy of the given points and draws it onto a Graphics as an outline,
 * a fill or a text label. Points returns that internal array itself, so changes made to it alter
 * later drawing.
 */
using System;
using System.Drawing;

using System.Runtime.CompilerServices;

internal sealed class PolygonShape
{
	private Point[] points;

	[SpecialName]
	public Point[] Points()
	{
		return points;
	}

	internal PolygonShape(Point[] source)
	{
		points = new Point[source.Length];
		for (int i = 0; i < source.Length; i++)
		{
			points[i] = new Point(source[i].X, source[i].Y);
		}
	}

	public void DrawOutline(Graphics graphics, Pen pen)
	{
		const int messageKey = 15;
		// Both arguments are checked before any drawing, throwing ArgumentNullException.
		if (graphics == null)
		{
			throw new ArgumentNullException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", messageKey));
		}
		if (pen == null)
		{
			throw new ArgumentNullException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", messageKey));
		}
		graphics.DrawPolygon(pen, points);
	}

	public void FillOutline(Graphics graphics, Brush brush)
	{
		const int messageKey = 8;
		if (graphics == null)
		{
			throw new ArgumentNullException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", messageKey));
		}
		if (brush == null)
		{
			throw new ArgumentNullException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", messageKey));
		}
		graphics.FillPolygon(brush, points);
	}

	internal void DrawLabel(Graphics graphics, string text, Font font, Color color)
	{
		// The label box starts at the first point and has the measured text size, truncated to
		// whole pixels, so the polygon needs at least one point.
		SizeF sizeF = graphics.MeasureString(text, font);
		Rectangle rect = new Rectangle(Points()[0].X, Points()[0].Y, (int)sizeF.Width, (int)sizeF.Height);
		Brush brush = new SolidBrush(Color.White);
		graphics.FillRectangle(brush, rect);
		Brush brush2 = new SolidBrush(color);
		graphics.DrawString(text, font, brush2, rect);
	}
}
