/*
 * Computes a 17-point polygon for an arrow with one head at the horizontal centre and two heads
 * pointing out to the left and right edges, joined by cross-shaped shafts. Up to three adjustment
 * values, each divided by 21600, set the proportions, and fixed ratios fill any that are missing.
 * ShapeType picks the upright layout or its vertical mirror.
 */
using System;
using System.Drawing;

internal class ChevronShape2 : ElementRenderer
{
	internal ChevronShape2(Canvas context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
	{
		float num = bounds.X;
		float num2 = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float width2 = 0f;
		float width3 = 0f;
		float num5 = 0f;
		float num6 = 0f;
        float num7 = 0f;
		float num8 = 0f;
		var values = element.Adjustments.Values;
		int count = values.Count;
		// With one value, its property id picks which proportion it replaces: 327 sets num6, 328
		// sets num8, and any other id sets num7. With two values, the ids must be the pairs
		// 327/328, 327/329 or 328/329 in that order, otherwise all three stay 0.
		switch (count)
		{
			case 1:
				if (((ShapeProperty)values[0]).GetPropertyId() == 327)
				{
					num6 = width * (System.Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600f);
					num8 = width * 0.40097222f;
					num7 = height * 0.28800926f;
				}
				else if (((ShapeProperty)values[0]).GetPropertyId() == 328)
				{
					num6 = width * 0.29833335f;
					num8 = width * System.Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600f;
					num7 = height * 0.28800926f;
				}
				else
				{
					num6 = width * 0.29833335f;
					num8 = width * 0.40097222f;
					num7 = height * System.Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600f;
				}
				break;
			case 2:
				if (((ShapeProperty)values[0]).GetPropertyId() == 327 && ((ShapeProperty)values[1]).GetPropertyId() == 328)
				{
					num6 = width * (System.Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600f);
					num8 = width * System.Convert.ToSingle(((ShapeProperty)values[1]).GetValue()) / 21600f;
					num7 = height * 0.28800926f;
				}
				else if (((ShapeProperty)values[0]).GetPropertyId() == 327 && ((ShapeProperty)values[1]).GetPropertyId() == 329)
				{
					num6 = width * (System.Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600f);
					num8 = width * 0.40097222f;
					num7 = height * System.Convert.ToSingle(((ShapeProperty)values[1]).GetValue()) / 21600f;
				}
				else if (((ShapeProperty)values[0]).GetPropertyId() == 328 && ((ShapeProperty)values[1]).GetPropertyId() == 329)
				{
					num6 = width * 0.29833335f;
					num8 = width * System.Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600f;
					num7 = height * System.Convert.ToSingle(((ShapeProperty)values[1]).GetValue()) / 21600f;
				}
				break;
			// Three values are taken by position without checking their ids; no values, or more
			// than three, use the defaults.
			case 3:
				num6 = width * (System.Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600f);
				num8 = width * System.Convert.ToSingle(((ShapeProperty)values[1]).GetValue()) / 21600f;
				num7 = height * System.Convert.ToSingle(((ShapeProperty)values[2]).GetValue()) / 21600f;
				break;
			default:
				num6 = width * 0.29833335f;
				num8 = width * 0.40097222f;
				num7 = height * 0.28800926f;
				break;
		}
		// width2 is the shaft thickness, and num5 (num13) is the depth of every head, measured
		// from the top for the centre head and in from the edge for the side heads. At 100 by 100
		// with defaults: width2 = 100 - 2*40.10 = 19.81, num5 = (100 - 59.67)/2 = 20.17.
		width2 = width - num8 * 2f;
		width3 = num7;
        num5 = (width - num6 * 2f) / 2f;
        // num12 is the left x of the centre head's base, num14 is half the shaft, num15 is how far
        // a side head reaches past the shaft, and num16 is the shaft's left x; defaults at 100 by
        // 100 give 21.20, 9.90, 18.90 and 40.10. num7 is scaled by height but also offsets x here,
        // so non-square bounds change the head proportions.
        float num12 = width / 2f - width3;
        float num13 = num5;
        float num14 = width2 / 2f;
        float num15 = width3 - width2 / 2f;
        float num16 = width / 2f - num14;
        PointF[] points = new PointF[17];
		switch (element.ShapeType)
		{
			// Types 1 and 4 put the centre tip at the top, with points running clockwise, the
			// right tip at index 7 and the left tip at index 12; defaults at 100 by 100 place the
			// side tips at y = 100 - 18.90 - 9.90 = 71.2.
			case 1:
			case 4:
				points[0] = new PointF(num + num12, num2 + num13);
				points[1] = new PointF(num + width / 2f, num2);
				points[2] = new PointF(num + width - num12, num2 + num13);
				points[3] = new PointF(num + width - num16, num2 + num13);
				points[4] = new PointF(num + width - num16, num2 + height - num15 - 2f * num14);
				points[5] = new PointF(num + width - num13, num2 + height - num15 - 2f * num14);
				points[6] = new PointF(num + width - num13, num2 + height - 2f * num15 - 2f * num14);
				points[7] = new PointF(num + width, num2 + height - num15 - num14);
				points[8] = new PointF(num + width - num13, num2 + height);
				points[9] = new PointF(num + width - num13, num2 + height - num15);
				points[10] = new PointF(num + num13, num2 + height - num15);
				points[11] = new PointF(num + num13, num2 + height);
				points[12] = new PointF(num, num2 + height - num15 - num14);
				points[13] = new PointF(num + num13, num2 + height - 2f * num15 - 2f * num14);
				points[14] = new PointF(num + num13, num2 + height - num15 - 2f * num14);
				points[15] = new PointF(num + num16, num2 + height - num15 - 2f * num14);
				points[16] = new PointF(num + num16, num2 + num13);
				break;
			// Types 2 and 3 mirror this vertically, with the centre tip at the bottom and the side
			// tips num7 below the top.
			case 2:
			case 3:
				points[0] = new PointF(num + num12, num2 + height - num13);
				points[1] = new PointF(num + width / 2f, num2 + height);
				points[2] = new PointF(num + width - num12, num2 + height - num13);
				points[3] = new PointF(num + width - num16, num2 + height - num13);
				points[4] = new PointF(num + width - num16, num2 + num15 + width2);
				points[5] = new PointF(num + width - num13, num2 + num15 + width2);
				points[6] = new PointF(num + width - num13, num2 + 2f * width3);
				points[7] = new PointF(num + width, num2 + width3);
				points[8] = new PointF(num + width - num13, num2);
				points[9] = new PointF(num + width - num13, num2 + num15);
				points[10] = new PointF(num + num13, num2 + num15);
				points[11] = new PointF(num + num13, num2);
				points[12] = new PointF(num, num2 + width3);
				points[13] = new PointF(num + num13, num2 + 2f * width3);
				points[14] = new PointF(num + num13, num2 + 2f * width3 - num15);
				points[15] = new PointF(num + num16, num2 + 2f * width3 - num15);
				points[16] = new PointF(num + num16, num2 + height - num13);
				break;
		}
		// Any other ShapeType leaves all 17 points at the origin.
		System.Drawing.Drawing2D.GraphicsPath result = new System.Drawing.Drawing2D.GraphicsPath();
		result.AddPolygon(points);
		return result;
	}
}
