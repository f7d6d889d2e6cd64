/*
 * Computes a 24-point polygon for a four-way arrow, with heads at the midpoints of the top, right,
 * bottom and left edges, joined by a cross-shaped shaft. Up to three adjustment values, each
 * divided by 21600, set the proportions; fixed ratios fill any that are missing.
 */
using System;
using System.Drawing;

internal class PolygonShape2 : ElementRenderer
{		
	internal PolygonShape2(Canvas context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
	{
		float posX = bounds.X;
		float posY = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float wid2 = 0;
		float wid3 = 0;
		float sideHgt = wid2;
		float topitemWid = wid2;
		float sideWid = wid2;
		// One value replaces the proportion its property id picks (327, 328, or any other id). Two
		// values must carry the id pairs 327/328, 327/329 or 328/329, or all three stay 0. Three
		// values are taken by position.
		var values = element.Adjustments.Values;
		int count = values.Count;
		switch (count)
		{
			case 1:
				if (((ShapeProperty)values[0]).GetPropertyId() == 327)
				{
					topitemWid = width * (Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600);
					wid3 = width * 0.40097222f;
					sideHgt = height * 0.20166667f;
				}
				else if (((ShapeProperty)values[0]).GetPropertyId() == 328)
				{
					topitemWid = width * 0.29833335f;
					wid3 = width * Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600;
					sideHgt = height * 0.20166667f;
				}
				else
				{
					topitemWid = width * 0.29833335f;
					wid3 = width * 0.40097222f;
					sideHgt = height * Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600;
				}
				break;
			case 2:
				if (((ShapeProperty)values[0]).GetPropertyId() == 327 && ((ShapeProperty)values[1]).GetPropertyId() == 328)
				{
					topitemWid = width * (Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600);
					wid3 = width * Convert.ToSingle(((ShapeProperty)values[1]).GetValue()) / 21600;
					sideHgt = height * 0.20166667f;
				}
				else if (((ShapeProperty)values[0]).GetPropertyId() == 327 && ((ShapeProperty)values[1]).GetPropertyId() == 329)
				{
					topitemWid = width * (Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600);
					wid3 = width * 0.40097222f;
					sideHgt = height * Convert.ToSingle(((ShapeProperty)values[1]).GetValue()) / 21600;
				}
				else if (((ShapeProperty)values[0]).GetPropertyId() == 328 && ((ShapeProperty)values[1]).GetPropertyId() == 329)
				{
					topitemWid = width * 0.29833335f;
					wid3 = width * Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600;
					sideHgt = height * Convert.ToSingle(((ShapeProperty)values[1]).GetValue()) / 21600;
				}
				break;
			case 3:
				topitemWid = width * (Convert.ToSingle(((ShapeProperty)values[0]).GetValue()) / 21600);
				wid3 = width * Convert.ToSingle(((ShapeProperty)values[1]).GetValue()) / 21600;
				sideHgt = height * Convert.ToSingle(((ShapeProperty)values[2]).GetValue()) / 21600;
				break;
			default:
				// This branch, for no values or more than three, uses slightly different width
				// ratios from the one- and two-value fallbacks.
				topitemWid = width * 0.30203703f;
				wid3 = width * 0.40814814f;
				sideHgt = height * 0.20166667f;
				break;
		}
		// sideWid is the shaft thickness and wid2 is each head's half-width. At 100 by 100 with
		// defaults: sideWid = 100 - 2*40.815 = 18.37, wid2 = (100 - 60.41)/2 = 19.80.
		sideWid = width - wid3 * 2;
		wid2 = (width - topitemWid * 2) / 2;
		float num6 = sideHgt;
		// num7 is the left x of the top head's base, num8 is the depth of every head, num9 is half
		// the shaft, num10 is how far a head extends past the shaft on each side, and num11 is the
		// shaft's left x. Defaults at 100 by 100 give num7 = 30.20, num10 = 10.61 and num11 =
		// 40.82. num8 comes from height but also sets the side heads' horizontal depth.
		float num7 = width / 2 - wid2;
		float num8 = num6;
		float num9 = sideWid / 2;
		float num10 = wid2 - sideWid / 2;
		float num11 = width / 2 - num9;
		PointF[] points = new PointF[24];
		// Points run clockwise from the top head's left base, with tips at indices 1 (top), 7
		// (right), 13 (bottom) and 19 (left) and the shaft's inner corners at 4, 10, 16 and 22.
		points[0] = new PointF(posX + num7, posY + num8);
		points[1] = new PointF(posX + width / 2, posY);
		points[2] = new PointF(posX + (width - num7), posY + num8);
		points[3] = new PointF(posX + (width - num11), posY + num8);
		points[4] = new PointF(posX + (width - num11), posY + height / 2 - num9);
		points[5] = new PointF(posX +(width - num8), posY + height / 2 - num9);
		points[6] = new PointF(posX +(width - num8), posY + height / 2 - num9 - num10);
		points[7] = new PointF(posX + width, posY + height / 2);
		points[8] = new PointF(posX + (width - num8), posY + height / 2 + num9 + num10);
		points[9] = new PointF(posX + (width - num8), posY + height / 2 + num9);
		points[10] =  new PointF(posX + (width - num11), posY + height / 2 + num9);
		points[11] =  new PointF(posX + (width - num11), posY + height - num8);
		points[12] =  new PointF(posX + (width - num7), posY + height - num8);
		points[13] =  new PointF(posX + width / 2, posY + height);
		points[14] =  new PointF(posX + num7, posY + height - num8);
		points[15] =  new PointF(posX + num7 + num10, posY + height - num8);
		points[16] =  new PointF(posX + num7 + num10, posY + height / 2 + num9);
		points[17] =  new PointF(posX + num8, posY + height / 2 + num9);
		points[18] =  new PointF(posX + num8, posY + height / 2 + num9 + num10);
		points[19] =  new PointF(posX, posY + height / 2);
		points[20] =  new PointF(posX + num8, posY + height / 2 - num9 - num10);
		points[21] =  new PointF(posX + num8, posY + height / 2 - num9);
		points[22] =  new PointF(posX + num7 + num10, posY + height / 2 - num9);
		points[23] =  new PointF(posX + num7 + num10, posY + num8);
		System.Drawing.Drawing2D.GraphicsPath result = new System.Drawing.Drawing2D.GraphicsPath();
		result.AddPolygon(points);			

		return result;
	}
}
