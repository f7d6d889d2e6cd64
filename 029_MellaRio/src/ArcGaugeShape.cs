/*
 * Builds a gauge outline: one elliptical arc, closed by a straight chord back to its start. The
 * arc is sized by the rectangle but placed at OriginalLeft and OriginalTop. Its angles come from
 * the aorn list when that list has entries, and from defaults otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcGaugeShape : ShapeRenderer7
{
	internal ArcGaugeShape(Canvas A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF A_0)
	{
		float x = OriginalLeft;
		float y = OriginalTop;
		float width = A_0.Width;
		float height = A_0.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		float startAngle = 0f;
		float endAngle = 0f;
		if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
		{
			// Angles are stored in 60000ths of a degree; a missing second entry keeps the default
			// end.
			startAngle = Convert.ToSingle(Shape.aorn.ktl[0]) / 60000f;
			endAngle = Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) / 60000f : 270f;
		}
		else
		{
			startAngle = 38f;
			endAngle = 270f;
		}
		// AddArc takes a sweep rather than an end angle, so the defaults give 270 - 38 = 232
		// degrees.
		graphicsPath.AddArc(x, y, width, height, startAngle, endAngle - startAngle);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
