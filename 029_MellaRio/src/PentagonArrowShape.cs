/*
 * Builds a five-point arrow outline inside the given bounds, pointing right for orientation 1 or 2
 * and left for 3 or 4. Any other orientation returns an empty path. The tip depth is derived from
 * the first adjustment value measured against 21600, or from a fixed ratio when there are no
 * adjustments.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonArrowShape : ElementRenderer
{
	internal PentagonArrowShape(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float num = bounds.X;
		float num2 = bounds.Y;
		float num3 = bounds.Width;
		float num4 = bounds.Height;
		float num5 = 0f;

		if (element.Adjustments.Items.Count > 0)
		{
			// Example: width 100 and adjustment 16200 give num5 = 100 - 100 * 0.75 = 25, so the
			// shoulders sit at x + 75 and the tip at x + 100.
			num5 = num3 - num3 * (Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f);
		}
		else
		{
			num5 = num3 - num3 * 0.73583335f;
		}

		GraphicsPath result = new GraphicsPath();
		PointF[] array = new PointF[5];

		switch (element.Orientation)
		{
		case 1:
		case 2:
			array[0] = new PointF(num, num2);
			array[1] = new PointF(num + num3 - num5, num2);
			array[2] = new PointF(num + num3, num2 + num4 / 2f);
			array[3] = new PointF(num + num3 - num5, num2 + num4);
			array[4] = new PointF(num, num2 + num4);
			result.AddPolygon(array);
			break;
		case 3:
		case 4:
			array[0] = new PointF(num + num3, num2);
			array[1] = new PointF(num + num5, num2);
			array[2] = new PointF(num, num2 + num4 / 2f);
			array[3] = new PointF(num + num5, num2 + num4);
			array[4] = new PointF(num + num3, num2 + num4);
			// The left-pointing outline is built from five lines, the last of which returns to the
			// first point.
			result.AddLine(array[0], array[1]);
			result.AddLine(array[1], array[2]);
			result.AddLine(array[2], array[3]);
			result.AddLine(array[3], array[4]);
			result.AddLine(array[4], array[0]);
			break;
		}

		return result;
	}
}
